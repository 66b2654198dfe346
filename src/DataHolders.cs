using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main asset of a data bundle: the names of the assets it holds.
/// </summary>
public class TableHolder : ScriptableObject
{
    public List<string> m_Content = new List<string>();
}

/// <summary>
/// Main asset of VersionDatabase: the version of each asset bundle.
/// </summary>
public class VersionHolder : ScriptableObject
{
    public List<VersionDate> m_Content = new List<VersionDate>();
}

[Serializable]
public class VersionDate
{
    public string m_strFilNameName;
    public int m_nVersion;
}

/// <summary>
/// A list of strings kept as an asset (an avatar element's bone names).
/// </summary>
public class StringHolder : ScriptableObject
{
    public string[] content = new string[0];
}
