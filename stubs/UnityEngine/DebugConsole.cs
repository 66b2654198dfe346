// Stand-in for DebugConsole, an outside in-game console script: called members only.
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
	static DebugConsole s_Instance;
	public static DebugConsole GetInstance()
	{
		if (s_Instance == null) s_Instance = new GameObject("DebugConsole").AddComponent<DebugConsole>();
		return s_Instance;
	}
	public static void RegisterWatchVar(string Name, object Var) { }
}
