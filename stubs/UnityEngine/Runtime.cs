// Stand-in for Unity's runtime services: Time, Application (a standalone player unless the host sets its platform), Debug (to the
// console), PlayerPrefs (kept in a file), Resources and TextAsset (files under dataPath/Resources),
// ScriptableObject, WWW (file:// reads, asset bundles read from a folder, http(s) sent for real, to
// a local stand-in where the host redirects an address),
// AssetBundle, Input (keys pressed by the host), Screen, and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static double s_Last;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return time; } }
		internal static void Advance()
		{
			double Now = s_Clock.Elapsed.TotalSeconds;
			deltaTime = (float)(Now - s_Last) * timeScale;
			s_Last = Now;
			time += deltaTime;
			frameCount++;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>A standalone player unless the host says otherwise.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		/// <summary>The player's data folder; the host sets it.</summary>
		public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data");
		public static string persistentDataPath { get { return dataPath; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isLoadingLevel { get { return PlayerLoop.IsLoadingLevel; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; }
		/// <summary>Set by Quit; the host ends its loop.</summary>
		public static bool HasQuit { get; private set; }
		public static void Quit() { HasQuit = true; }
		public static void LoadLevel(string Name) { PlayerLoop.LoadLevel(Name); }
		public static AsyncOperation LoadLevelAsync(string Name) { PlayerLoop.LoadLevel(Name); return new LevelLoad(); }
		public static void OpenURL(string Url) { Debug.Log("OpenURL " + Url); }
		class LevelLoad : AsyncOperation { public override bool isDone { get { return !PlayerLoop.IsLoadingLevel; } } }
	}

	public static class Debug
	{
		public static void Log(object Message) { Console.Error.WriteLine(Message); }
		public static void LogWarning(object Message) { Console.Error.WriteLine("Warning: " + Message); }
		public static void LogError(object Message) { Console.Error.WriteLine("Error: " + Message); }
		public static void LogException(Exception E) { Console.Error.WriteLine("Exception: " + E); }
		public static void DebugBreak() { }
	}

	/// <summary>Kept in PlayerPrefs.txt in the data folder, one "key type value" line each.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string Line in File.ReadAllLines(FilePath))
					{
						string[] P = Line.Split(new[] { '\t' }, 3);
						if (P.Length < 3) continue;
						s_Values[P[0]] = P[1] == "int" ? int.Parse(P[2]) : P[1] == "float" ? (object)float.Parse(P[2], System.Globalization.CultureInfo.InvariantCulture) : P[2];
					}
				return s_Values;
			}
		}
		public static int GetInt(string Key) { return GetInt(Key, 0); }
		public static int GetInt(string Key, int Default) { object V; return Values.TryGetValue(Key, out V) && V is int ? (int)V : Default; }
		public static float GetFloat(string Key) { object V; return Values.TryGetValue(Key, out V) && V is float ? (float)V : 0f; }
		public static string GetString(string Key) { return GetString(Key, ""); }
		public static string GetString(string Key, string Default) { object V; return Values.TryGetValue(Key, out V) && V is string ? (string)V : Default; }
		public static void SetInt(string Key, int Value) { Values[Key] = Value; }
		public static void SetFloat(string Key, float Value) { Values[Key] = Value; }
		public static void SetString(string Key, string Value) { Values[Key] = Value ?? ""; }
		public static bool HasKey(string Key) { return Values.ContainsKey(Key); }
		public static void DeleteKey(string Key) { Values.Remove(Key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			StringBuilder Text = new StringBuilder();
			foreach (KeyValuePair<string, object> P in Values)
			{
				string Type = P.Value is int ? "int" : P.Value is float ? "float" : "string";
				string Value = P.Value is float ? ((float)P.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : P.Value.ToString();
				Text.Append(P.Key).Append('\t').Append(Type).Append('\t').Append(Value.Replace("\n", " ")).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, Text.ToString());
		}
		/// <summary>Forgets what was read, so the next read comes from the file again.</summary>
		public static void Reload() { s_Values = null; }
	}

	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string Name, byte[] Bytes) { name = Name; bytes = Bytes; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	/// <summary>Assets read from files: text and bytes become TextAssets, "*.json" a serialized object of the named type,
	/// "*.prefab" a prefab (see Prefab), anything else a blank asset of the asked type.</summary>
	static class AssetFiles
	{
		internal static Object Load(string FilePath, Type Wanted)
		{
			string Name = Path.GetFileNameWithoutExtension(FilePath);
			string Ext = Path.GetExtension(FilePath).ToLowerInvariant();
			Object Asset;
			if (Ext == ".json") Asset = FromJson(File.ReadAllText(FilePath));
			else if (Ext == ".prefab") Asset = Prefab(Name, File.ReadAllLines(FilePath));
			else if (Wanted == null || Wanted == typeof(Object) || typeof(TextAsset).IsAssignableFrom(Wanted)) Asset = new TextAsset(Name, File.ReadAllBytes(FilePath));
			else if (Wanted == typeof(GameObject)) Asset = new GameObject(Name, false);
			else Asset = (Object)Activator.CreateInstance(Wanted, true);
			Asset.name = Name;
			return Wanted == null || Wanted.IsInstanceOfType(Asset) ? Asset : null;
		}

		/// <summary>An empty file is a placeholder: what the code looks up in it comes into being. Otherwise each line
		/// is an object below the root by its path of names (none: the root) and, after a colon, the components it
		/// carries, engine or game scripts, e.g. ": SkinnedMeshRenderer Animation" or "Bip01/Bip01 Head", and values
		/// as member=value, set on the last component so far of the object that has the member (a Transform's
		/// localPosition=x,y,z too): a number, true/false, an enum's name, a vector x,y,z, a word, or the path below
		/// the root of an object or of its component, or after a "/" the name (or end of path) of an object of the scene, active
		/// or not, found each time the prefab is copied (a town's object for a screen opened in the town); "inactive"
		/// (or active=False) leaves the object inactive. A line "..." keeps
		/// the prefab a placeholder for what it does not list; a path ending in "..." keeps that object one, a path ending in "!"
		/// makes its object hold only what the line lists. No script of the
		/// asset itself wakes.</summary>
		static GameObject Prefab(string Name, string[] Lines)
		{
			bool Partial = Array.Exists(Lines, Line => Line.Trim() == "...");
			GameObject Root = new GameObject(Name, false) { m_Placeholder = Lines.Length == 0 || Partial, m_ActiveSelf = false };
			List<Action> Values = new List<Action>();
			HashSet<GameObject> Complete = new HashSet<GameObject>();
			foreach (string Line in Lines)
			{
				if (Line.Trim() == "...") continue;
				string[] Parts = Line.Split(new[] { ':' }, 2);
				bool Open = Parts[0].TrimEnd().EndsWith("...");
				bool Whole = Parts[0].TrimEnd().EndsWith("!");
				GameObject Go = Below(Root, Open || Whole ? Parts[0].TrimEnd().Substring(0, Parts[0].TrimEnd().Length - (Open ? 3 : 1)) : Parts[0], true);
				if (Whole) Complete.Add(Go);
				Go.m_Placeholder = Partial || Open;
				foreach (string Each in Parts.Length > 1 ? Parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0])
				{
					string[] Pair = Each.Split(new[] { '=' }, 2);
					if (Each == "inactive" || Each == "active=False") { Go.m_ActiveSelf = false; continue; }
					if (Pair.Length == 1) { Go.AddComponent(GameType(Each)); continue; }
					Component Target = Go.m_Components.FindLast(C => Member(C.GetType(), Pair[0]) != null);
					MemberInfo M = Member(Target.GetType(), Pair[0]);
					Type T = M is FieldInfo ? ((FieldInfo)M).FieldType : ((PropertyInfo)M).PropertyType;
					Action<Component> Set = On =>
					{
						object V = Parse(T, Pair[1], Root);
						if (M is FieldInfo) ((FieldInfo)M).SetValue(On, V); else ((PropertyInfo)M).SetValue(On, V);
					};
					if (!Pair[1].StartsWith("/")) { Values.Add(() => Set(Target)); continue; }
					if (!s_SceneValues.ContainsKey(Target)) s_SceneValues[Target] = new List<Action<Component>>();
					s_SceneValues[Target].Add(Set);
				}
			}
			foreach (Action Set in Values) Set();
			if (Partial) foreach (Transform Each in Root.GetComponentsInChildren<Transform>(true)) Each.gameObject.m_Placeholder = !Complete.Contains(Each.gameObject);
			Root.m_ActiveSelf = true;
			return Root;
		}
		static GameObject Below(GameObject Root, string Path, bool Make)
		{
			Transform T = Root.transform;
			foreach (string Child in Path.Trim().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Transform Next = T.m_Children.Find(Each => Each.name == Child);
				if (Next == null && !Make) throw new ArgumentException("no object " + Path + " in prefab " + Root.name);
				if (Next == null) { Next = new GameObject(Child, false).transform; Next.SetParentSilently(T); PlayerLoop.s_Listed.Add(Child); }
				T = Next;
			}
			return T.gameObject;
		}
		/// <summary>An engine or NGUI component of this stand-in first, else a game script.</summary>
		static Type GameType(string Name)
		{
			Type T = typeof(Object).Assembly.GetType("UnityEngine." + Name) ?? typeof(Object).Assembly.GetType(Name);
			foreach (Assembly A in AppDomain.CurrentDomain.GetAssemblies()) T = T ?? A.GetType(Name);
			return T ?? throw new ArgumentException("no component type " + Name);
		}
		static MemberInfo Member(Type T, string Name)
		{
			for (; T != null; T = T.BaseType)
			{
				MemberInfo M = (MemberInfo)T.GetField(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					?? T.GetProperty(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (M != null) return M;
			}
			return null;
		}
		/// <summary>Members whose value names a scene object ("/NAME"), by prefab component: set on each copy (PlayerLoop.Clone).</summary>
		internal static readonly Dictionary<Component, List<Action<Component>>> s_SceneValues = new Dictionary<Component, List<Action<Component>>>();
		/// <summary>An object of the scene, active or not, by its name or the end of its path.</summary>
		static GameObject InScene(string Path)
		{
			string[] Parts = Path.Substring(1).Split('/');
			return PlayerLoop.AllObjects().Find(Go => GameObject.PathMatches(Go.transform, Parts, false));
		}
		static object Parse(Type T, string Text, GameObject Root)
		{
			if (T == typeof(GameObject)) return Text.StartsWith("/") ? InScene(Text) : Below(Root, Text, false);
			if (typeof(Component).IsAssignableFrom(T)) return Below(Root, Text, false).Get(T);
			if (T.IsEnum) return Enum.Parse(T, Text);
			if (T != typeof(Vector3)) return Convert.ChangeType(Text, T, System.Globalization.CultureInfo.InvariantCulture);
			float[] V = Array.ConvertAll(Text.Split(','), Each => float.Parse(Each, System.Globalization.CultureInfo.InvariantCulture));
			return new Vector3(V[0], V[1], V.Length > 2 ? V[2] : 0f);
		}

		/// <summary>{"type": "ClassName", "field": value...}: an instance of the class with those fields set.</summary>
		static Object FromJson(string Json)
		{
			using (JsonDocument Doc = JsonDocument.Parse(Json))
			{
				return (Object)Read(Doc.RootElement, Named(Doc.RootElement.GetProperty("type").GetString()));
			}
		}
		/// <summary>A type of the engine, of NGUI or of the game, by its full name.</summary>
		static Type Named(string TypeName)
		{
			Type T = null;
			foreach (Assembly A in AppDomain.CurrentDomain.GetAssemblies()) T = T ?? A.GetType(TypeName);
			return T;
		}
		/// <summary>A value of the type from JSON: objects field by field, arrays as lists or arrays.</summary>
		static object Read(JsonElement E, Type T)
		{
			if (E.ValueKind == JsonValueKind.Null) return null;
			if (T == typeof(string)) return E.GetString();
			if (T.IsEnum) return Enum.ToObject(T, E.GetInt64());
			if (T.IsPrimitive) return Convert.ChangeType(E.ValueKind == JsonValueKind.True || E.ValueKind == JsonValueKind.False ? (object)E.GetBoolean() : E.GetDouble(), T);
			if (E.ValueKind == JsonValueKind.Array)
			{
				Type Item = T.IsArray ? T.GetElementType() : T.GetGenericArguments()[0];
				System.Collections.IList List = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(Item));
				foreach (JsonElement Each in E.EnumerateArray()) List.Add(Read(Each, Item));
				if (!T.IsArray) return List;
				Array Result = Array.CreateInstance(Item, List.Count);
				List.CopyTo(Result, 0);
				return Result;
			}
			object Obj = T.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(T, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(T);
			foreach (JsonProperty P in E.EnumerateObject())
			{
				FieldInfo F = T.GetField(P.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (F != null) F.SetValue(Obj, Read(P.Value, F.FieldType));
			}
			return Obj;
		}
	}

	public static class Resources
	{
		static string Find(string Path1)
		{
			string Dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(Path1) ?? "");
			if (!Directory.Exists(Dir)) return null;
			string Name = Path.GetFileName(Path1);
			foreach (string F in Directory.GetFiles(Dir))
				if (Path.GetFileNameWithoutExtension(F) == Name) return F;
			return null;
		}
		public static Object Load(string Path1) { return Load(Path1, typeof(Object)); }
		public static Object Load(string Path1, Type T)
		{
			string F = Find(Path1);
			return F == null ? null : AssetFiles.Load(F, T);
		}
		public static T Load<T>(string Path1) where T : Object { return (T)Load(Path1, typeof(T)); }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>A bundle is a folder "Name.assetbundle": one file an asset; "mainAsset.json" (or ".prefab") is the main asset,
	/// which bears the bundle's name.</summary>
	public class AssetBundle : Object
	{
		readonly string m_Folder;
		Object m_MainAsset;
		internal AssetBundle(string Folder) { m_Folder = Folder; name = Path.GetFileNameWithoutExtension(Folder); }

		public Object mainAsset
		{
			get
			{
				string[] F = Directory.GetFiles(m_Folder, "mainAsset.*");
				if (m_MainAsset == null && F.Length > 0) { m_MainAsset = AssetFiles.Load(F[0], null); m_MainAsset.name = name; }
				return m_MainAsset;
			}
		}
		public Object Load(string Name) { return Load(Name, typeof(Object)); }
		public Object Load(string Name, Type T)
		{
			foreach (string F in Directory.GetFiles(m_Folder))
				if (Path.GetFileNameWithoutExtension(F) == Name) return AssetFiles.Load(F, T);
			return null;
		}
		public AssetBundleRequest LoadAsync(string Name, Type T) { return new AssetBundleRequest { asset = Load(Name, T) }; }
		public Object[] LoadAll(Type T)
		{
			List<Object> All = new List<Object>();
			foreach (string F in Directory.GetFiles(m_Folder))
			{
				if (Path.GetFileNameWithoutExtension(F) == "mainAsset") continue;
				Object Asset = AssetFiles.Load(F, T);
				if (Asset != null) All.Add(Asset);
			}
			return All.ToArray();
		}
		public Object[] LoadAll() { return LoadAll(typeof(Object)); }
		public void Unload(bool UnloadAllLoadedObjects) { }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string Name, string Value) { m_Fields.Add(new KeyValuePair<string, string>(Name, Value)); }
		public void AddField(string Name, int Value) { AddField(Name, Value.ToString()); }
	}

	/// <summary>A file:// or jar:file:// read (a folder ending in .assetbundle is an asset bundle), or an http(s) request sent for real.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient();
		/// <summary>Address prefix to local prefix, filled by the host: a request to an address that starts with a
		/// key is sent to the value followed by the rest of the address.</summary>
		public static readonly Dictionary<string, string> Redirects = new Dictionary<string, string>();
		readonly Task m_Task;
		AssetBundle m_Bundle;

		public WWW(string Url) : this(Url, null) { }
		public WWW(string Url, WWWForm Form)
		{
			url = Url;
			bytes = new byte[0];
			// An Android player's "jar:file://APK!/assets/..." is read from the unpacked APK, its data folder.
			if (Url.StartsWith("jar:file://")) Url = Url.Substring(4).Replace("!/", "/");
			if (Url.StartsWith("file://"))
			{
				string Local = Url.Substring("file://".Length);
				if (Directory.Exists(Local) && Local.EndsWith(".assetbundle")) m_Bundle = new AssetBundle(Local);
				else if (File.Exists(Local)) bytes = File.ReadAllBytes(Local);
				else error = "Couldn't open file " + Local;
				return;
			}
			foreach (KeyValuePair<string, string> Redirect in Redirects)
				if (Url.StartsWith(Redirect.Key)) { Url = Redirect.Value + Url.Substring(Redirect.Key.Length); break; }
			m_Task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage Response = Form == null ? await s_Http.GetAsync(Url) : await s_Http.PostAsync(Url, new FormUrlEncodedContent(Form.m_Fields));
					bytes = await Response.Content.ReadAsByteArrayAsync();
					if (!Response.IsSuccessStatusCode) error = (int)Response.StatusCode + " " + Response.ReasonPhrase;
				}
				catch (Exception E) { error = E.Message; }
			});
		}
		public static WWW LoadFromCacheOrDownload(string Url, int Version) { return new WWW(Url); }

		public string url { get; private set; }
		public bool isDone { get { return m_Task == null || m_Task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return isDone ? Encoding.UTF8.GetString(bytes) : ""; } }
		public AssetBundle assetBundle { get { return m_Bundle; } }
		public void Dispose() { }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, S = 115, Z = 122, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu = 319 }

	/// <summary>Keys and taps come from the host, each lasting one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
		static int s_PressedFrame = -1;
		/// <summary>The host presses a key: down and up during the next frame.</summary>
		public static void Press(KeyCode Key) { s_Pressed.Add(Key); s_PressedFrame = Time.frameCount + 1; }
		static bool Now { get { return Time.frameCount == s_PressedFrame; } }
		public static bool GetKeyDown(KeyCode Key) { return Now && s_Pressed.Contains(Key); }
		public static bool GetKeyUp(KeyCode Key) { return Now && s_Pressed.Contains(Key); }
		public static bool GetKey(KeyCode Key) { return Now && s_Pressed.Contains(Key); }
		public static bool anyKeyDown { get { return Now && s_Pressed.Count > 0; } }
		public static bool GetMouseButtonUp(int Button) { return false; }
		public static bool GetMouseButtonDown(int Button) { return false; }
		public static bool GetMouseButton(int Button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		internal static void EndFrame() { if (Time.frameCount >= s_PressedFrame) s_Pressed.Clear(); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string Menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type T) { } }
}
