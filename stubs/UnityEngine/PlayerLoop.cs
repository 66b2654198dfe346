// Stand-in for the Unity player's scene and frame loop: the objects of the scene, the script
// callbacks in Unity's order (Awake, OnEnable, Start, Update, coroutines and Invoke, LateUpdate,
// OnGUI, OnDisable, OnDestroy), Destroy at the end of the frame, Instantiate, and level loads.
// The host program calls Frame() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static readonly List<GameObject> s_Placeholders = new List<GameObject>();
		static string s_PendingLevel;

		/// <summary>The panel that an object of this name sits in, from the game's event keys; set by the host.</summary>
		public static Func<string, string> PanelOf;
		/// <summary>Whether an object of this name is a panel, from the game's event keys; set by the host.</summary>
		public static Func<string, bool> IsPanel;
		/// <summary>The names of the objects that listed prefabs hold: such an object is found where its prefab is opened, not made up elsewhere.</summary>
		internal static readonly HashSet<string> s_Listed = new HashSet<string>();
		/// <summary>The object a touch is being delivered to: the code probes what it is, so nothing is added to it.</summary>
		internal static GameObject s_Touched;

		internal static void Register(GameObject Go) { if (!s_Roots.Contains(Go)) s_Roots.Add(Go); }
		internal static void Unroot(GameObject Go) { s_Roots.Remove(Go); }
		public static GameObject[] Roots() { return s_Roots.ToArray(); }
		public static List<GameObject> AllObjects()
		{
			List<GameObject> All = new List<GameObject>();
			foreach (GameObject Root in s_Roots.ToArray()) AddTree(Root.transform, All);
			return All;
		}
		static void AddTree(Transform T, List<GameObject> All)
		{
			All.Add(T.gameObject);
			foreach (Transform Child in T.m_Children.ToArray()) AddTree(Child, All);
		}

		internal static MethodInfo FindMethod(Type T, string Name)
		{
			string Key = T.FullName + ":" + Name;
			MethodInfo M;
			if (s_Methods.TryGetValue(Key, out M)) return M;
			for (Type Cur = T; Cur != null && M == null; Cur = Cur.BaseType)
				foreach (MethodInfo Candidate in Cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Candidate.Name == Name && Candidate.GetParameters().Length <= 1 && !Candidate.IsGenericMethod) { M = Candidate; break; }
			s_Methods[Key] = M;
			return M;
		}

		/// <summary>Calls a script method by name, as Unity calls callbacks and messages; false when there is none.</summary>
		internal static bool Invoke(Component Target, string Name, object Value, bool IsMessage)
		{
			MethodInfo M = FindMethod(Target.GetType(), Name);
			if (M == null) return false;
			object Result = null;
			try
			{
				object[] Args = M.GetParameters().Length == 0 ? null : new[] { Value };
				Result = M.Invoke(Target, Args);
			}
			catch (TargetInvocationException E) { Debug.LogException(E.InnerException); }
			catch (ArgumentException E) { if (!IsMessage) throw; Debug.LogException(E); }
			IEnumerator Routine = Result as IEnumerator;
			if (Routine != null && Target is MonoBehaviour) StartCoroutine((MonoBehaviour)Target, Routine, Name);
			return true;
		}

		internal static void ComponentAdded(Component C)
		{
			MonoBehaviour B = C as MonoBehaviour;
			if (B == null || !C.gameObject.activeInHierarchy) return;
			B.m_Awoken = true;
			Invoke(B, "Awake", null, false);
			if (B.m_Enabled && !B.m_Destroyed) Invoke(B, "OnEnable", null, false);
		}

		internal static void ActiveChanged(GameObject Go, bool BecameActive)
		{
			foreach (Component C in Go.m_Components.ToArray())
			{
				MonoBehaviour B = C as MonoBehaviour;
				if (B == null || B.m_Destroyed) continue;
				if (BecameActive)
				{
					if (!B.m_Awoken) { B.m_Awoken = true; Invoke(B, "Awake", null, false); }
					if (B.m_Enabled) Invoke(B, "OnEnable", null, false);
				}
				else
				{
					B.m_Coroutines.Clear();
					if (B.m_Enabled && B.m_Awoken) Invoke(B, "OnDisable", null, false);
				}
			}
			foreach (Transform Child in Go.transform.m_Children.ToArray())
				if (Child.gameObject.m_ActiveSelf) ActiveChanged(Child.gameObject, BecameActive);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour Owner, IEnumerator Routine, string Name)
		{
			Coroutine C = new Coroutine();
			C.m_Name = Name;
			C.m_Stack.Push(Routine);
			Owner.m_Coroutines.Add(C);
			Step(C);
			return C;
		}

		static float s_WaitUntil;
		static void Step(Coroutine C)
		{
			while (C.m_Stack.Count > 0 && !C.m_Done)
			{
				IEnumerator Top = C.m_Stack.Peek();
				bool More;
				try { More = Top.MoveNext(); }
				catch (Exception E) { Debug.LogException(E); C.m_Done = true; return; }
				if (!More) { C.m_Stack.Pop(); continue; }
				object Current = Top.Current;
				if (Current is IEnumerator) { C.m_Stack.Push((IEnumerator)Current); continue; }
				WaitForSeconds Wait = Current as WaitForSeconds;
				if (Wait != null) Wait.m_Until = Time.time + Wait.m_Seconds;
				C.m_Waiting = Current;
				return;
			}
			C.m_Done = true;
		}
		static bool Ready(object Waiting)
		{
			if (Waiting is WaitForSeconds) return Time.time >= ((WaitForSeconds)Waiting).m_Until;
			if (Waiting is WWW) return ((WWW)Waiting).isDone;
			if (Waiting is Coroutine) return ((Coroutine)Waiting).m_Done;
			if (Waiting is AsyncOperation) return ((AsyncOperation)Waiting).isDone;
			return true;
		}

		internal static void Destroy(Object Obj, float Delay) { s_Destroys.Add(new KeyValuePair<Object, float>(Obj, Time.time + Delay)); }

		internal static void DestroyNow(Object Obj)
		{
			if (Obj.m_Destroyed) return;
			GameObject Go = Obj as GameObject;
			Component C = Obj as Component;
			if (C is Transform) return;
			if (Go != null)
			{
				foreach (Transform Child in Go.transform.m_Children.ToArray()) DestroyNow(Child.gameObject);
				foreach (Component Each in Go.m_Components.ToArray()) if (!(Each is Transform)) DestroyNow(Each);
				Go.transform.SetParentSilently(null);
				Unroot(Go);
				Go.transform.m_Destroyed = true;
				Go.m_Destroyed = true;
				return;
			}
			MonoBehaviour B = C as MonoBehaviour;
			if (B != null)
			{
				B.m_Coroutines.Clear();
				if (B.m_Awoken && B.m_Enabled && B.gameObject.activeInHierarchy) Invoke(B, "OnDisable", null, false);
				if (B.m_Awoken) Invoke(B, "OnDestroy", null, false);
			}
			if (C != null) C.gameObject.m_Components.Remove(C);
			Obj.m_Destroyed = true;
		}

		/// <summary>The scene or prefab whose asset is not here that came last and is still on screen.</summary>
		static GameObject LatestPlaceholder()
		{
			s_Placeholders.RemoveAll(Go => Go.m_Destroyed);
			for (int i = s_Placeholders.Count - 1; i >= 0; i--)
				if (s_Placeholders[i].activeInHierarchy) return s_Placeholders[i];
			return null;
		}
		static Transform FindBelow(Transform T, string Name)
		{
			foreach (Transform Child in T.m_Children)
			{
				if (Child.name == Name) return Child;
				Transform Found = FindBelow(Child, Name);
				if (Found != null) return Found;
			}
			return null;
		}

		/// <summary>A child that the code looks up in a placeholder comes into being, blank.</summary>
		internal static Transform PadChild(Transform Parent, string Name)
		{
			if (!Parent.gameObject.m_Placeholder) return null;
			GameObject Go = new GameObject(Name, false);
			Go.m_Placeholder = true;
			Go.transform.SetParentSilently(Parent);
			if (IsPanel != null && IsPanel(Name)) Go.AddComponent<UIPanel>();
			return Go.transform;
		}

		/// <summary>An object that GameObject.Find finds nowhere comes into being in the latest placeholder,
		/// in the panel the game's event keys place it in; not one that a listed prefab holds and the keys place nowhere.</summary>
		internal static GameObject PadObject(string[] Path)
		{
			GameObject Root = LatestPlaceholder();
			if (Root == null) return null;
			List<GameObject> Below = new List<GameObject>();
			AddTree(Root.transform, Below);
			foreach (GameObject Go in Below) if (GameObject.PathMatches(Go.transform, Path, false)) return null;
			string Panel = Path.Length == 1 && PanelOf != null ? PanelOf(Path[0]) : null;
			if (Path.Length == 1 && Panel == null && s_Listed.Contains(Path[0]) && (IsPanel == null || !IsPanel(Path[0]))) return null;
			string First = Panel ?? Path[0];
			Transform T = FindBelow(Root.transform, First) ?? PadChild(Root.transform, First);
			for (int i = Panel != null ? 0 : 1; i < Path.Length; i++) T = T.Find(Path[i]);
			return T.gameObject;
		}

		/// <summary>A component that the code asks of a placeholder object comes into being, blank; a script of
		/// the game gets its object fields wired to blank children, as the asset would have wired them.</summary>
		internal static Component PadComponent(GameObject Go, Type T)
		{
			if (!Go.m_Placeholder || Go == s_Touched || T.IsAbstract || !typeof(Component).IsAssignableFrom(T)) return null;
			Component C = (Component)Activator.CreateInstance(T, true);
			C.Attach(Go);
			if (T.Assembly != typeof(Object).Assembly)
				for (Type Cur = T; Cur != typeof(MonoBehaviour) && Cur != null; Cur = Cur.BaseType)
					foreach (FieldInfo F in Cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool Serialized = F.IsPublic || F.IsDefined(typeof(SerializeField), false);
						bool Wired = F.FieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(F.FieldType) && !F.FieldType.IsAbstract);
						if (!Serialized || !Wired || F.GetValue(C) as Object != null) continue;
						Transform Child = Go.transform.Find(F.Name);
						F.SetValue(C, F.FieldType == typeof(GameObject) ? (object)Child.gameObject : Child.gameObject.GetComponent(F.FieldType));
					}
			Go.m_Components.Add(C);
			ComponentAdded(C);
			return C;
		}

		internal static void LoadLevel(string Name) { s_PendingLevel = Name; }
		public static bool IsLoadingLevel { get { return s_PendingLevel != null; } }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> All = new List<MonoBehaviour>();
			foreach (GameObject Go in AllObjects())
			{
				if (!Go.activeInHierarchy) continue;
				foreach (Component C in Go.m_Components)
					if (C is MonoBehaviour && C.m_Enabled) All.Add((MonoBehaviour)C);
			}
			return All;
		}
		static bool Alive(MonoBehaviour B) { return !B.m_Destroyed && B.m_Enabled && B.gameObject.activeInHierarchy; }

		/// <summary>One frame of the player: the callbacks of every active script, then destroys and level loads. The
		/// host's input is handled after the Starts, as Unity's input reaches only started scripts.</summary>
		public static void Frame(Action HandleInput = null)
		{
			Time.Advance();
			foreach (MonoBehaviour B in Behaviours())
				if (!B.m_Started && Alive(B)) { B.m_Started = true; Invoke(B, "Start", null, false); }
			if (HandleInput != null) HandleInput();
			foreach (MonoBehaviour B in Behaviours()) if (Alive(B) && B.m_Started) Invoke(B, "Update", null, false);
			foreach (MonoBehaviour B in Behaviours())
			{
				foreach (KeyValuePair<string, float[]> Call in B.m_Invokes.ToArray())
				{
					if (Call.Value[0] > Time.time || !Alive(B)) continue;
					if (Call.Value[1] < 0) B.m_Invokes.Remove(Call);
					else Call.Value[0] = Time.time + Call.Value[1];
					Invoke(B, Call.Key, null, false);
				}
				foreach (Coroutine C in B.m_Coroutines.ToArray())
					if (!C.m_Done && Ready(C.m_Waiting)) Step(C);
				B.m_Coroutines.RemoveAll(C => C.m_Done);
			}
			foreach (MonoBehaviour B in Behaviours()) if (Alive(B) && B.m_Started) Invoke(B, "LateUpdate", null, false);
			foreach (MonoBehaviour B in Behaviours()) if (Alive(B) && B.m_Started) Invoke(B, "OnGUI", null, false);

			Input.EndFrame();
			foreach (KeyValuePair<Object, float> D in s_Destroys.ToArray())
				if (D.Value <= Time.time) { s_Destroys.Remove(D); DestroyNow(D.Key); }

			if (s_PendingLevel != null)
			{
				string Level = s_PendingLevel;
				foreach (GameObject Root in s_Roots.ToArray()) if (!Root.m_DontDestroy) DestroyNow(Root);
				Application.loadedLevelName = Level;
				Application.loadedLevel++;
				GameObject SceneRoot = new GameObject(Level);
				SceneRoot.m_Placeholder = true;
				s_Placeholders.Add(SceneRoot);
				s_PendingLevel = null;
				foreach (MonoBehaviour B in Behaviours()) Invoke(B, "OnLevelWasLoaded", Application.loadedLevel, false);
			}
		}

		/// <summary>A copy of an object's tree: its components, with their serialized fields, references inside the tree remapped.
		/// A copy of a placeholder asset is the latest placeholder; a copy of a part of the scene (a template) is not.</summary>
		internal static Object Clone(Object Original, Transform Parent)
		{
			GameObject Source = Original as GameObject ?? ((Component)Original).gameObject;
			bool FromScene = s_Roots.Contains(Source.transform.root.gameObject);
			Dictionary<Object, Object> Map = new Dictionary<Object, Object>();
			GameObject Copy = CloneTree(Source, Map);
			foreach (KeyValuePair<Object, Object> Pair in Map)
				if (Pair.Key is Component && !(Pair.Key is Transform))
				{
					CopyFields(Pair.Key, Pair.Value, Map);
					List<Action<Component>> SceneValues;
					if (AssetFiles.s_SceneValues.TryGetValue((Component)Pair.Key, out SceneValues)) foreach (Action<Component> Set in SceneValues) Set((Component)Pair.Value);
				}
			Copy.name = Source.name + "(Clone)";
			Copy.transform.SetParentSilently(Parent);
			if (Parent == null) Register(Copy);
			if (Copy.m_Placeholder && !FromScene) s_Placeholders.Add(Copy);
			if (Copy.activeInHierarchy) ActiveChanged(Copy, true);
			return Map[Original];
		}
		static GameObject CloneTree(GameObject Source, Dictionary<Object, Object> Map)
		{
			GameObject Copy = new GameObject(Source.name, false);
			Map[Source] = Copy;
			Map[Source.transform] = Copy.transform;
			Copy.m_ActiveSelf = Source.m_ActiveSelf;
			Copy.m_Placeholder = Source.m_Placeholder;
			Copy.tag = Source.tag;
			Copy.layer = Source.layer;
			Copy.transform.localPosition = Source.transform.localPosition;
			Copy.transform.localRotation = Source.transform.localRotation;
			Copy.transform.localScale = Source.transform.localScale;
			foreach (Component C in Source.m_Components)
			{
				if (C is Transform) continue;
				Component New = (Component)Activator.CreateInstance(C.GetType(), true);
				New.Attach(Copy);
				New.m_Enabled = C.m_Enabled;
				Copy.m_Components.Add(New);
				Map[C] = New;
			}
			foreach (Transform Child in Source.transform.m_Children)
				CloneTree(Child.gameObject, Map).transform.SetParentSilently(Copy.transform);
			return Copy;
		}
		static void CopyFields(Object From, Object To, Dictionary<Object, Object> Map)
		{
			for (Type T = From.GetType(); T != typeof(Component) && T != typeof(Behaviour) && T != typeof(MonoBehaviour); T = T.BaseType)
				foreach (FieldInfo F in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool Serialized = (F.IsPublic && !F.IsDefined(typeof(NonSerializedAttribute), false)) || F.IsDefined(typeof(SerializeField), false);
					if (!Serialized || F.IsInitOnly || typeof(Delegate).IsAssignableFrom(F.FieldType)) continue;
					F.SetValue(To, Remap(F.GetValue(From), Map));
				}
		}
		static object Remap(object Value, Dictionary<Object, Object> Map)
		{
			Object Obj = Value as Object;
			if (!ReferenceEquals(Obj, null)) { Object Mapped; return Map.TryGetValue(Obj, out Mapped) ? Mapped : Obj; }
			if (Value is Array)
			{
				Array Copy = (Array)((Array)Value).Clone();
				for (int i = 0; i < Copy.Length; i++) Copy.SetValue(Remap(Copy.GetValue(i), Map), i);
				return Copy;
			}
			IList List = Value as IList;
			if (List != null && Value.GetType().IsGenericType)
			{
				IList Copy = (IList)Activator.CreateInstance(Value.GetType());
				foreach (object Item in List) Copy.Add(Remap(Item, Map));
				return Copy;
			}
			return Value;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float m_Seconds;
		internal float m_Until;
		public WaitForSeconds(float Seconds) { m_Seconds = Seconds; }
	}
	public class WaitForEndOfFrame { }
	public class WaitForFixedUpdate { }

	public class AsyncOperation
	{
		public virtual bool isDone { get { return true; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}
}
