/// <summary>
/// Forwards Peldevio log messages to the Unity console, dropping messages below LogLevel.
/// </summary>
class LogBridge
{
    /// <summary>
    /// Being static, this field and the OnLog subscription are shared by every LogBridge instance.
    /// </summary>
    static bool m_Enable;
    public LogBridge()
    {
        // Constructing an instance subscribes OnLog and sets the threshold to ELL_ERROR.
        Enable = true;
        LogLevel = Peldevio.ELogLevel.ELL_ERROR;
    }

    public static bool Enable
    {
        get { return m_Enable; }
        set
        {
            // Each assignment adds or removes OnLog on PeldevioDebug.OnLog to match the new value.
            m_Enable = value;
            if (m_Enable)
            {
                Peldevio.PeldevioDebug.OnLog += OnLog;
            }
            else
            {
                Peldevio.PeldevioDebug.OnLog -= OnLog;
            }
        }
    }

    public static Peldevio.ELogLevel LogLevel
    {
        get; set;
    }

    public static void OnLog(Peldevio.ELogLevel Level, string Scope, string Text)
    {
        if (!Enable) return;
        // Messages whose level compares below LogLevel by enum order are dropped.
        if (Level < LogLevel) return;
        string Time = StringFunction.GetTimeString();

        switch (Level)
        {
            case Peldevio.ELogLevel.ELL_DETAIL: UnityEngine.Debug.Log(Time + Scope + " : " + Text); break;
            case Peldevio.ELogLevel.ELL_LOG: UnityEngine.Debug.Log(Time + Scope + " : " + Text); break;
            case Peldevio.ELogLevel.ELL_WARNING: UnityEngine.Debug.LogWarning(Time + Scope + " : " + Text); break;
            case Peldevio.ELogLevel.ELL_ERROR: UnityEngine.Debug.LogError(Time + Scope + " : " + Text); break;
            case Peldevio.ELogLevel.ELL_FATAL:
                UnityEngine.Debug.LogError(Time + Scope + " : " + Text);
                // A fatal message is logged as an error, and Debug.DebugBreak is then called.
                UnityEngine.Debug.DebugBreak();
                break;
        }
    }
}
