// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): the members the game's code calls, with Unity's ordinary behaviour:
// a hierarchy of objects, components found by type, messages sent to methods by name, the script
// callbacks called as Unity calls them, Instantiate as a deep copy, Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int s_NextID;
		readonly int m_InstanceID = ++s_NextID;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return m_InstanceID; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object Other) { return ReferenceEquals(this, Other); }
		public override int GetHashCode() { return m_InstanceID; }

		static bool IsNull(Object Obj) { return ReferenceEquals(Obj, null) || Obj.m_Destroyed; }
		public static bool operator ==(Object A, Object B)
		{
			if (IsNull(A) || IsNull(B)) return IsNull(A) && IsNull(B);
			return ReferenceEquals(A, B);
		}
		public static bool operator !=(Object A, Object B) { return !(A == B); }
		public static implicit operator bool(Object Obj) { return !IsNull(Obj); }

		public static void Destroy(Object Obj) { Destroy(Obj, 0f); }
		public static void Destroy(Object Obj, float Delay) { if (!IsNull(Obj)) PlayerLoop.Destroy(Obj, Delay); }
		public static void DestroyImmediate(Object Obj) { if (!IsNull(Obj)) PlayerLoop.DestroyNow(Obj); }
		public static void DontDestroyOnLoad(Object Obj)
		{
			GameObject Go = Obj as GameObject ?? (Obj as Component)?.gameObject;
			if (Go != null) Go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object Original) { return PlayerLoop.Clone(Original, null); }
		public static Object Instantiate(Object Original, Vector3 Position, Quaternion Rotation)
		{
			Object Copy = PlayerLoop.Clone(Original, null);
			Transform T = (Copy as GameObject)?.transform ?? (Copy as Component)?.transform;
			if (T != null) { T.position = Position; T.rotation = Rotation; }
			return Copy;
		}
		public static T Instantiate<T>(T Original) where T : Object { return (T)PlayerLoop.Clone(Original, null); }

		public static Object FindObjectOfType(Type ObjType)
		{
			foreach (Object Obj in FindObjectsOfType(ObjType)) return Obj;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type ObjType)
		{
			List<Object> Found = new List<Object>();
			foreach (GameObject Go in PlayerLoop.AllObjects())
			{
				if (!Go.activeInHierarchy) continue;
				if (ObjType.IsInstanceOfType(Go)) Found.Add(Go);
				foreach (Component C in Go.m_Components)
					if (ObjType.IsInstanceOfType(C)) Found.Add(C);
			}
			return Found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		/// <summary>Part of a scene or prefab whose asset is not here: what the code looks up in it comes into being.</summary>
		internal bool m_Placeholder;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string Name) : this(Name, true) { }
		public GameObject(string Name, params Type[] Components) : this(Name, true)
		{
			foreach (Type T in Components) AddComponent(T);
		}
		internal GameObject(string Name, bool Register)
		{
			name = Name;
			m_Transform = new Transform();
			m_Transform.Attach(this);
			m_Components.Add(m_Transform);
			if (Register) PlayerLoop.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool Value)
		{
			if (m_ActiveSelf == Value) return;
			bool Before = activeInHierarchy;
			m_ActiveSelf = Value;
			if (Before != activeInHierarchy) PlayerLoop.ActiveChanged(this, !Before);
		}
		public void SetActiveRecursively(bool Value)
		{
			SetActive(Value);
			foreach (Transform Child in m_Transform) Child.gameObject.SetActiveRecursively(Value);
		}

		public Component AddComponent(Type ComponentType)
		{
			Component C = (Component)Activator.CreateInstance(ComponentType, true);
			C.Attach(this);
			m_Components.Add(C);
			PlayerLoop.ComponentAdded(C);
			return C;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component Get(Type T)
		{
			foreach (Component C in m_Components) if (T.IsInstanceOfType(C) && !C.m_Destroyed) return C;
			return null;
		}
		public Component GetComponent(Type T) { return Get(T) ?? PlayerLoop.PadComponent(this, T); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string TypeName)
		{
			foreach (Component C in m_Components) if (C.GetType().Name == TypeName && !C.m_Destroyed) return C;
			return null;
		}
		public Component[] GetComponents(Type T) { return Collect(T, false, true).ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), false, true)); }
		public Component GetComponentInChildren(Type T)
		{
			foreach (Component C in Collect(T, true, false)) return C;
			return PlayerLoop.PadComponent(this, T);
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type T) { return Collect(T, true, false).ToArray(); }
		public Component[] GetComponentsInChildren(Type T, bool IncludeInactive) { return Collect(T, true, IncludeInactive).ToArray(); }
		public T[] GetComponentsInChildren<T>() { return Cast<T>(Collect(typeof(T), true, false)); }
		public T[] GetComponentsInChildren<T>(bool IncludeInactive) { return Cast<T>(Collect(typeof(T), true, IncludeInactive)); }
		/// <summary>
		/// Inactive parents are searched here too, while Unity's GetComponentInParent with no
		/// includeInactive argument skips components on inactive GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform T1 = m_Transform; T1 != null; T1 = T1.parent)
			{
				object C = T1.gameObject.Get(typeof(T));
				if (C != null) return (T)C;
			}
			return default(T);
		}
		public T[] GetComponentsInParent<T>()
		{
			List<Component> Found = new List<Component>();
			// Every call passes IncludeInactive as true, so inactive ancestors always count,
			// unlike Unity's GetComponentsInParent<T>() with no argument, which leaves out
			// inactive objects.
			for (Transform T1 = m_Transform; T1 != null; T1 = T1.parent) Found.AddRange(T1.gameObject.Collect(typeof(T), false, true));
			return Cast<T>(Found);
		}

		internal List<Component> Collect(Type T, bool Children, bool IncludeInactive)
		{
			List<Component> Found = new List<Component>();
			if (!IncludeInactive && !activeInHierarchy && Children) return Found;
			foreach (Component C in m_Components) if (T.IsInstanceOfType(C) && !C.m_Destroyed) Found.Add(C);
			if (Children)
				foreach (Transform Child in m_Transform)
					if (IncludeInactive || Child.gameObject.m_ActiveSelf) Found.AddRange(Child.gameObject.Collect(T, true, IncludeInactive));
			return Found;
		}
		static T[] Cast<T>(List<Component> List)
		{
			T[] Result = new T[List.Count];
			for (int i = 0; i < List.Count; i++) Result[i] = (T)(object)List[i];
			return Result;
		}

		public void SendMessage(string Method) { SendMessage(Method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string Method, object Value) { SendMessage(Method, Value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string Method, SendMessageOptions Options) { SendMessage(Method, null, Options); }
		public void SendMessage(string Method, object Value, SendMessageOptions Options)
		{
			bool Received = false;
			// Only enabled MonoBehaviours receive the message in this stub, while Unity also calls
			// the method on disabled MonoBehaviours.
			foreach (Component C in m_Components.ToArray())
				if (C is MonoBehaviour && C.m_Enabled) Received |= PlayerLoop.Invoke(C, Method, Value, true);
			if (!Received && Options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + Method + " has no receiver on " + name);
		}
		public void BroadcastMessage(string Method) { BroadcastMessage(Method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string Method, object Value) { BroadcastMessage(Method, Value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string Method, SendMessageOptions Options) { BroadcastMessage(Method, null, Options); }
		public void BroadcastMessage(string Method, object Value, SendMessageOptions Options)
		{
			if (!activeInHierarchy) return;
			SendMessage(Method, Value, SendMessageOptions.DontRequireReceiver);
			// Options is ignored and every call down the tree passes DontRequireReceiver, so no
			// error is logged when nothing in the hierarchy has the method; Unity logs one for
			// RequireReceiver.
			foreach (Transform Child in m_Transform) Child.gameObject.BroadcastMessage(Method, Value, SendMessageOptions.DontRequireReceiver);
		}
		public void SendMessageUpwards(string Method, object Value, SendMessageOptions Options)
		{
			// Options is ignored and always replaced by DontRequireReceiver, so a missing receiver
			// is never reported, unlike Unity with RequireReceiver.
			for (Transform T = m_Transform; T != null; T = T.parent) T.gameObject.SendMessage(Method, Value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>An active object by name, or by a path of names ("Panel/Button"; "/Main/UI" from a root).</summary>
		public static GameObject Find(string Name)
		{
			string[] Parts = Name.TrimStart('/').Split('/');
			foreach (GameObject Go in PlayerLoop.AllObjects())
				if (Go.activeInHierarchy && PathMatches(Go.transform, Parts, Name.StartsWith("/"))) return Go;
			return PlayerLoop.PadObject(Parts);
		}
		internal static bool PathMatches(Transform T, string[] Parts, bool FromRoot)
		{
			for (int i = Parts.Length - 1; i >= 0; i--, T = T.parent)
				if (T == null || T.name != Parts[i]) return false;
			return !FromRoot || T == null;
		}
		public static GameObject FindWithTag(string Tag) { return FindGameObjectWithTag(Tag); }
		public static GameObject FindGameObjectWithTag(string Tag)
		{
			foreach (GameObject Go in FindGameObjectsWithTag(Tag)) return Go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string Tag)
		{
			List<GameObject> Found = new List<GameObject>();
			// A tag that is not defined just matches no object in this stub, unlike Unity, which
			// throws a UnityException for an undefined tag.
			foreach (GameObject Go in PlayerLoop.AllObjects()) if (Go.tag == Tag && Go.activeInHierarchy) Found.Add(Go);
			return Found.ToArray();
		}
	}

	public class Component : Object
	{
		GameObject m_GameObject;
		internal bool m_Enabled = true;

		internal void Attach(GameObject Go) { m_GameObject = Go; }
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Animation animation { get { return m_GameObject.animation; } }

		public Component GetComponent(Type T) { return m_GameObject.GetComponent(T); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string TypeName) { return m_GameObject.GetComponent(TypeName); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type T) { return m_GameObject.GetComponentInChildren(T); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool IncludeInactive) { return m_GameObject.GetComponentsInChildren<T>(IncludeInactive); }
		public Component[] GetComponentsInChildren(Type T) { return m_GameObject.GetComponentsInChildren(T); }
		public Component[] GetComponentsInChildren(Type T, bool IncludeInactive) { return m_GameObject.GetComponentsInChildren(T, IncludeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }
		public void SendMessage(string Method) { m_GameObject.SendMessage(Method); }
		public void SendMessage(string Method, object Value) { m_GameObject.SendMessage(Method, Value); }
		public void SendMessage(string Method, object Value, SendMessageOptions Options) { m_GameObject.SendMessage(Method, Value, Options); }
		public void SendMessage(string Method, SendMessageOptions Options) { m_GameObject.SendMessage(Method, Options); }
		public void BroadcastMessage(string Method) { m_GameObject.BroadcastMessage(Method); }
		public void BroadcastMessage(string Method, object Value) { m_GameObject.BroadcastMessage(Method, Value); }
		public void BroadcastMessage(string Method, object Value, SendMessageOptions Options) { m_GameObject.BroadcastMessage(Method, Value, Options); }
		public void BroadcastMessage(string Method, SendMessageOptions Options) { m_GameObject.BroadcastMessage(Method, Options); }
	}

	public class Behaviour : Component
	{
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject.activeInHierarchy && this is MonoBehaviour) PlayerLoop.Invoke(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine
	{
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Waiting;
		internal bool m_Done;
		internal string m_Name;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float[]>> m_Invokes = new List<KeyValuePair<string, float[]>>();

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator Routine) { return PlayerLoop.StartCoroutine(this, Routine, null); }
		public Coroutine StartCoroutine(string Method) { return StartCoroutine(Method, null); }
		public Coroutine StartCoroutine(string Method, object Value)
		{
			MethodInfo M = PlayerLoop.FindMethod(GetType(), Method);
			object[] Args = M.GetParameters().Length == 0 ? null : new[] { Value };
			return PlayerLoop.StartCoroutine(this, (IEnumerator)M.Invoke(this, Args), Method);
		}
		public void StopCoroutine(string Method) { foreach (Coroutine C in m_Coroutines) if (C.m_Name == Method) C.m_Done = true; }
		public void StopCoroutine(Coroutine Routine) { if (Routine != null) Routine.m_Done = true; }
		public void StopCoroutine(IEnumerator Routine) { foreach (Coroutine C in m_Coroutines) if (C.m_Stack.Contains(Routine)) C.m_Done = true; }
		public void StopAllCoroutines() { foreach (Coroutine C in m_Coroutines) C.m_Done = true; }

		public void Invoke(string Method, float Time) { m_Invokes.Add(new KeyValuePair<string, float[]>(Method, new[] { UnityEngine.Time.time + Time, -1f })); }
		public void InvokeRepeating(string Method, float Time, float Repeat) { m_Invokes.Add(new KeyValuePair<string, float[]>(Method, new[] { UnityEngine.Time.time + Time, Repeat })); }
		public void CancelInvoke() { m_Invokes.Clear(); }
		public void CancelInvoke(string Method) { m_Invokes.RemoveAll(I => I.Key == Method); }
		public bool IsInvoking(string Method) { return m_Invokes.Exists(I => I.Key == Method); }
		public bool IsInvoking() { return m_Invokes.Count > 0; }
		public static void print(object Message) { Debug.Log(Message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value); }
		}
		public void SetParent(Transform Parent) { SetParent(Parent, true); }
		public void SetParent(Transform Parent, bool WorldPositionStays)
		{
			if (m_Parent == Parent) return;
			bool Before = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else PlayerLoop.Unroot(gameObject);
			m_Parent = Parent;
			if (Parent != null) Parent.m_Children.Add(this);
			else PlayerLoop.Register(gameObject);
			if (Before != gameObject.activeInHierarchy) PlayerLoop.ActiveChanged(gameObject, !Before);
		}
		internal void SetParentSilently(Transform Parent)
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = Parent;
			if (Parent != null) Parent.m_Children.Add(this);
		}
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int Index) { return m_Children[Index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }
		public bool IsChildOf(Transform Parent) { for (Transform T = this; T != null; T = T.m_Parent) if (T == Parent) return true; return false; }
		public void DetachChildren() { foreach (Transform Child in m_Children.ToArray()) Child.parent = null; }
		public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

		/// <summary>A child by name, or a descendant by a path of names ("Panel/Button").</summary>
		public Transform Find(string Path)
		{
			Transform Current = this;
			foreach (string Part in Path.Split('/'))
			{
				if (Part.Length == 0) continue;
				Transform Next = null;
				foreach (Transform Child in Current.m_Children) if (Child.name == Part) { Next = Child; break; }
				if (Next == null) Next = PlayerLoop.PadChild(Current, Part);
				if (Next == null) return null;
				Current = Next;
			}
			return Current;
		}
		public Transform FindChild(string Path) { return Find(Path); }

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		/// <summary>
		/// The point is scaled by lossyScale and then rotated, so under rotated parents with
		/// non-uniform scale this gives another result than Unity's localToWorldMatrix, which keeps
		/// the skew that lossyScale leaves out.
		/// </summary>
		public Vector3 TransformPoint(Vector3 Point) { return position + rotation * Vector3.Scale(lossyScale, Point); }
		public Vector3 InverseTransformPoint(Vector3 Point)
		{
			Vector3 S = lossyScale;
			Vector3 Local = Quaternion.Inverse(rotation) * (Point - position);
			return new Vector3(S.x == 0 ? 0 : Local.x / S.x, S.y == 0 ? 0 : Local.y / S.y, S.z == 0 ? 0 : Local.z / S.z);
		}
		public Vector3 TransformDirection(Vector3 Direction) { return rotation * Direction; }
		/// <summary>
		/// The move is added straight to localPosition in the parent's axes, while Unity's
		/// Translate without a Space argument moves along the object's own rotated axes
		/// (Space.Self).
		/// </summary>
		public void Translate(Vector3 Move) { localPosition += Move; }
		public void Translate(float X, float Y, float Z) { localPosition += new Vector3(X, Y, Z); }
		public void Rotate(Vector3 Euler) { localRotation = localRotation * Quaternion.Euler(Euler); }
		public void Rotate(float X, float Y, float Z) { Rotate(new Vector3(X, Y, Z)); }
		public void LookAt(Transform Target) { LookAt(Target.position); }
		public void LookAt(Vector3 Target) { rotation = Quaternion.LookRotation(Target - position); }
	}
}
