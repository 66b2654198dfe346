/*
 * Named debug watch values: each subclass holds one float, int or bool and returns it boxed
 * through GetValue, so a console can read any of them through the base type. The base constructor
 * registers each instance with DebugConsole as soon as it is created.
 */
using System;

public abstract class WatchVar
{
    public abstract object GetValue();

    private string _name = "Default WatchVar";

    public WatchVar(string name)
    {
        _name = name;

        DebugConsole.RegisterWatchVar(_name, this);
    }

    public string Name
    {
        get { return _name; }
        // Renaming changes only the stored name; the registration made in the constructor used the
        // earlier name.
        set { _name = value; }
    }
}

public class WatchFloat : WatchVar
{
    private float _value;

    public WatchFloat(string name)
        : base(name)
    {
    }

    public float Value
    {
        get { return _value; }

        set { _value = value; }
    }

    public override object GetValue()
    {
        return _value;
    }
}

public class WatchInt : WatchVar
{
    private int _value;

    public WatchInt(string name)
        : base(name)
    {
    }

    public int Value
    {
        get { return _value; }

        set { _value = value; }
    }

    public override object GetValue()
    {
        return _value;
    }
}

public class WatchBool : WatchVar
{
    private Boolean _value;

    public WatchBool(string name)
        : base(name)
    {
    }

    public bool Value
    {
        get { return _value; }

        set { _value = value; }
    }

    public override object GetValue()
    {
        return _value;
    }
}
