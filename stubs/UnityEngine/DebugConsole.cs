// Stand-in for DebugConsole, an outside in-game console script: called members only, and the line the
// player types into it while it is enabled.
using System;
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
	static DebugConsole s_Instance;
	/// <summary>Where the words of a typed line go (the game client's commands); the host sets it.</summary>
	public static Action<string[]> s_Command;

	/// <summary>The console, off until a script enables it; it stays across level loads.</summary>
	public static DebugConsole GetInstance()
	{
		if (s_Instance == null)
		{
			s_Instance = new GameObject("DebugConsole").AddComponent<DebugConsole>();
			s_Instance.enabled = false;
			DontDestroyOnLoad(s_Instance.gameObject);
		}
		return s_Instance;
	}
	public static void RegisterWatchVar(string Name, object Var) { }

	/// <summary>A typed line, its words split by spaces, handed on; false while the console is not enabled. A failing
	/// command is logged, as Unity logs an exception in a script.</summary>
	public bool Enter(string Line)
	{
		if (!enabled) return false;
		try { s_Command(Line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); }
		catch (Exception E) { Debug.LogException(E); }
		return true;
	}
}
