// Stand-in for the Unity engine (UnityEngine.dll): only what the game's code calls.
namespace UnityEngine
{
	/// <summary>Unity's Debug: writes to the console.</summary>
	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
	}
}
