// Stand-in for NGUI, the UI kit the game's screens are built with (global namespace, as the code
// uses it): widgets hold what the code sets and reads, toggles keep their group and fire onChange,
// UIGrid orders its children, UICamera carries a touch to its object, tweens and springs reach their
// end value. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback m_Callback;
	public EventDelegate(Callback Call) { m_Callback = Call; }
	public void Execute() { if (m_Callback != null) m_Callback(); }

	public static void Execute(List<EventDelegate> List)
	{
		if (List == null) return;
		foreach (EventDelegate D in List.ToArray()) D.Execute();
	}
	public static void Add(List<EventDelegate> List, Callback Call)
	{
		foreach (EventDelegate D in List) if (D.m_Callback == Call) return;
		List.Add(new EventDelegate(Call));
	}
	public static void Set(List<EventDelegate> List, Callback Call) { List.Clear(); List.Add(new EventDelegate(Call)); }
	public static bool Remove(List<EventDelegate> List, Callback Call) { return List.RemoveAll(D => D.m_Callback == Call) > 0; }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject Parent)
	{
		GameObject Go = new GameObject("GameObject");
		if (Parent != null) { Go.transform.parent = Parent.transform; Go.layer = Parent.layer; }
		return Go;
	}
	/// <summary>A copy of the prefab under the parent, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject Parent, GameObject Prefab)
	{
		GameObject Go = (GameObject)UnityEngine.Object.Instantiate(Prefab);
		Go.name = Prefab.name;
		if (Parent != null)
		{
			Go.transform.parent = Parent.transform;
			Go.transform.localPosition = Vector3.zero;
			Go.transform.localRotation = Quaternion.identity;
			Go.transform.localScale = Vector3.one;
			Go.layer = Parent.layer;
		}
		return Go;
	}
	public static void SetActive(GameObject Go, bool State)
	{
		if (Go == null) return;
		Go.SetActive(State);
		if (State) SetActiveChildren(Go, true);
	}
	public static void SetActiveChildren(GameObject Go, bool State)
	{
		foreach (Transform Child in Go.transform) SetActive(Child.gameObject, State);
	}
	public static bool GetActive(GameObject Go) { return Go != null && Go.activeInHierarchy; }
	public static bool GetActive(Behaviour B) { return B != null && B.isActiveAndEnabled; }
	public static void Destroy(UnityEngine.Object Obj)
	{
		if (Obj == null) return;
		GameObject Go = Obj as GameObject;
		if (Go != null) Go.transform.parent = null;
		UnityEngine.Object.Destroy(Obj);
	}
	public static T FindInParents<T>(GameObject Go) where T : Component { return Go == null ? null : Go.GetComponentInParent<T>(); }
}

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color m_Color = Color.white;
	public Color color { get { return m_Color; } set { m_Color = value; } }
	public float alpha { get { return m_Color.a; } set { m_Color.a = value; } }
	public int width = 100;
	public int height = 100;
	public int depth;
	public void MarkAsChanged() { }
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string m_Text = "";
	public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	public UIFont font;
	public int lineWidth;
	public int maxLineCount;
	/// <summary>Each character counts as one unit wide and each line one unit high.</summary>
	public Vector2 relativeSize
	{
		get
		{
			string[] Lines = m_Text.Split('\n');
			int Widest = 0;
			foreach (string Line in Lines) Widest = Math.Max(Widest, Line.Length);
			return new Vector2(Widest, Lines.Length);
		}
	}
	public Vector2 printedSize { get { return Vector2.Scale(relativeSize, transform.localScale); } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}

/// <summary>A placeholder atlas: the art is not here, so every named sprite is a blank one.</summary>
public class UIAtlas : MonoBehaviour
{
	public class Sprite { public string name; }
	public Sprite GetSprite(string Name) { return string.IsNullOrEmpty(Name) ? null : new Sprite { name = Name }; }
}

public class UIFont : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public float alpha = 1f;
	public Transform cachedTransform { get { return transform; } }
	public void Refresh() { }
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public GameObject tweenTarget;
	public Color defaultColor = Color.white;
	/// <summary>A disabled button has its collider turned off and takes no clicks.</summary>
	public bool isEnabled
	{
		get { Collider C = (Collider)gameObject.Get(typeof(Collider)); return enabled && (C == null || C.enabled); }
		set { Collider C = (Collider)gameObject.Get(typeof(Collider)); if (C != null) C.enabled = value; else enabled = value; }
	}
	public void UpdateColor(bool ShouldBeEnabled, bool Immediate) { }
	void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

/// <summary>A check box, or one of a group of radio buttons (same group number, or same radioButtonRoot).</summary>
public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> s_All = new List<UIToggle>();
	public static UIToggle current;
	public int group;
	public Transform radioButtonRoot;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool m_Value;
	bool m_Started;

	public bool value
	{
		get { return m_Started ? m_Value : startsActive; }
		set { if (!m_Started) startsActive = value; else if (value || optionCanBeNone || (group == 0 && radioButtonRoot == null)) Set(value); }
	}
	public bool isChecked { get { return value; } set { this.value = value; } }

	void OnEnable() { s_All.Add(this); }
	void OnDisable() { s_All.Remove(this); }
	void Start()
	{
		if (m_Started) return;
		m_Started = true;
		if (startsActive) { m_Value = false; Set(true); }
	}
	void OnClick() { if (enabled) value = !value; }

	bool InGroupWith(UIToggle Other)
	{
		if (Other == this) return false;
		if (group != 0) return Other.group == group;
		return radioButtonRoot != null && Other.radioButtonRoot == radioButtonRoot;
	}
	void Set(bool State)
	{
		bool Grouped = group != 0 || radioButtonRoot != null;
		if (m_Value == State) return;
		if (State && Grouped)
			foreach (UIToggle Other in s_All.ToArray()) if (InGroupWith(Other) && Other.m_Value) Other.Set(false);
		m_Value = State;
		UIToggle Previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = Previous;
	}
}

public class UISlider : MonoBehaviour
{
	public static UISlider current;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float m_Value = 1f;
	public float value
	{
		get { return m_Value; }
		set
		{
			float V = Mathf.Clamp01(value);
			if (numberOfSteps > 1) V = Mathf.RoundToInt(V * (numberOfSteps - 1)) / (float)(numberOfSteps - 1);
			if (V == m_Value) return;
			m_Value = V;
			UISlider Previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = Previous;
		}
	}
	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIScrollBar : UISlider
{
	public float barSize = 1f;
	public float scrollValue { get { return value; } set { this.value = value; } }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public Color activeTextColor = Color.white;
	public string defaultText = "";
	public int characterLimit;
	public bool isSelected;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string m_Value = "";
	/// <summary>The typed text; the label shows it.</summary>
	public string value
	{
		get { return m_Value; }
		set
		{
			m_Value = value ?? "";
			if (characterLimit > 0 && m_Value.Length > characterLimit) m_Value = m_Value.Substring(0, characterLimit);
			if (label != null) label.text = m_Value;
		}
	}
	public string text { get { return value; } set { this.value = value; } }
	/// <summary>An input of a placeholder screen has the label that its prefab would have held.</summary>
	void Awake()
	{
		if (label != null || !gameObject.m_Placeholder) return;
		GameObject Child = new GameObject("Label", false) { m_Placeholder = true };
		Child.transform.SetParentSilently(transform);
		label = Child.AddComponent<UILabel>();
	}
}

/// <summary>Lays its children out in cells, sorted by name when asked, maxPerLine to a row.</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public void Reposition()
	{
		List<Transform> Children = new List<Transform>();
		foreach (Transform Child in transform)
			if (!hideInactive || Child.gameObject.activeSelf) Children.Add(Child);
		if (sorted) Children.Sort((A, B) => string.CompareOrdinal(A.name, B.name));
		int X = 0, Y = 0;
		foreach (Transform Child in Children)
		{
			Child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * X, -cellHeight * Y, Child.localPosition.z)
				: new Vector3(cellWidth * Y, -cellHeight * X, Child.localPosition.z);
			if (++X >= maxPerLine && maxPerLine > 0) { X = 0; ++Y; }
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();
	public OnDragFinished onDragFinished;
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public Vector3 currentMomentum;
	public float momentumAmount = 35f;
	public UIScrollBar verticalScrollBar;
	public UIScrollBar horizontalScrollBar;
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public void ResetPosition() { }
	public void SetDragAmount(float X, float Y, bool UpdateScrollbars) { }
	/// <summary>The panel moves by the drag's distance in its dragging directions.</summary>
	public void MoveRelative(Vector3 Relative)
	{
		transform.localPosition += Vector3.Scale(Relative, scale);
	}
	/// <summary>The end of a drag, as the touch is released.</summary>
	public void Press(bool Pressed) { if (!Pressed && onDragFinished != null) onDragFinished(); }
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
	void OnDrag(Vector2 Delta) { if (draggablePanel != null) draggablePanel.MoveRelative(Delta); }
	void OnPress(bool Pressed) { if (draggablePanel != null) draggablePanel.Press(Pressed); }
}

public class UIAnchor : MonoBehaviour { public Camera uiCamera; }
public class UIStretch : MonoBehaviour { public Camera uiCamera; }
public class UIButtonOffset : MonoBehaviour { }

/// <summary>Moves a panel to a target position, then calls onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public OnFinished onFinished;
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject Go, Vector3 Position, float Strength)
	{
		SpringPanel Spring = (SpringPanel)Go.Get(typeof(SpringPanel)) ?? Go.AddComponent<SpringPanel>();
		Spring.target = Position;
		Spring.strength = Strength;
		Spring.enabled = true;
		return Spring;
	}
	void Update()
	{
		transform.localPosition = target;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }
	public static UITweener current;
	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float m_Start = -1f;
	bool m_Forward = true;

	protected abstract void OnUpdate(float Factor);

	public void Play(bool Forward) { m_Forward = Forward; m_Start = -1f; enabled = true; }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void ResetToBeginning() { m_Start = -1f; Sample(m_Forward ? 0f : 1f); }
	public void Reset() { ResetToBeginning(); }
	public void Sample(float Factor) { OnUpdate(Factor); }

	void Update()
	{
		if (m_Start < 0f) m_Start = Time.time + delay;
		if (Time.time < m_Start) return;
		float Elapsed = duration <= 0f ? 1f : (Time.time - m_Start) / duration;
		if (style == Style.Once && Elapsed >= 1f)
		{
			Sample(m_Forward ? 1f : 0f);
			enabled = false;
			m_Start = -1f;
			UITweener Previous = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = Previous;
			return;
		}
		float F = style == Style.PingPong ? 1f - Math.Abs(Elapsed % 2f - 1f) : Elapsed % 1f;
		Sample(m_Forward ? F : 1f - F);
	}

	protected static T Begin<T>(GameObject Go, float Duration) where T : UITweener
	{
		T Tween = (T)Go.Get(typeof(T)) ?? Go.AddComponent<T>();
		Tween.style = Style.Once;
		Tween.duration = Duration;
		Tween.delay = 0f;
		Tween.m_Forward = true;
		Tween.m_Start = -1f;
		Tween.enabled = true;
		return Tween;
	}
}

/// <summary>Fades the widget or panel on its object from one alpha to another.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public float alpha
	{
		get { UIWidget W = (UIWidget)gameObject.Get(typeof(UIWidget)); UIPanel P = (UIPanel)gameObject.Get(typeof(UIPanel)); return W != null ? W.alpha : P != null ? P.alpha : m_Alpha; }
		set { m_Alpha = value; UIWidget W = (UIWidget)gameObject.Get(typeof(UIWidget)); UIPanel P = (UIPanel)gameObject.Get(typeof(UIPanel)); if (W != null) W.alpha = value; if (P != null) P.alpha = value; }
	}
	float m_Alpha = 1f;
	protected override void OnUpdate(float Factor) { alpha = Mathf.Lerp(from, to, Factor); }
	public static TweenAlpha Begin(GameObject Go, float Duration, float Alpha)
	{
		TweenAlpha Tween = Begin<TweenAlpha>(Go, Duration);
		Tween.from = Tween.alpha;
		Tween.to = Alpha;
		if (Duration <= 0f) { Tween.Sample(1f); Tween.enabled = false; }
		return Tween;
	}
}

/// <summary>Colours the widget on its object from one colour to another.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	public Color color
	{
		get { UIWidget W = (UIWidget)gameObject.Get(typeof(UIWidget)); return W != null ? W.color : m_Color; }
		set { m_Color = value; UIWidget W = (UIWidget)gameObject.Get(typeof(UIWidget)); if (W != null) W.color = value; }
	}
	Color m_Color = Color.white;
	protected override void OnUpdate(float Factor)
	{
		color = new Color(Mathf.Lerp(from.r, to.r, Factor), Mathf.Lerp(from.g, to.g, Factor), Mathf.Lerp(from.b, to.b, Factor), Mathf.Lerp(from.a, to.a, Factor));
	}
}

/// <summary>Plays the tweens of its target (and the target's children when asked).</summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public void Play(bool Forward)
	{
		GameObject Target = tweenTarget != null ? tweenTarget : gameObject;
		UITweener[] Tweens = includeChildren ? Target.GetComponentsInChildren<UITweener>(true) : Target.GetComponents<UITweener>();
		foreach (UITweener Tween in Tweens)
			if (Tween.tweenGroup == tweenGroup) Tween.Play(Forward);
	}
}

/// <summary>Carries touches to the objects they land on: each event goes to the object and to genericEventHandler.</summary>
public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }
	public class MouseOrTouch
	{
		public Vector2 pos, delta, totalDelta;
		public GameObject current, pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}
	public static GameObject genericEventHandler;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static RaycastHit lastHit;
	public static Camera currentCamera;

	public static void Notify(GameObject Go, string Function, object Value)
	{
		if (Go == null) return;
		Go.SendMessage(Function, Value, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != Go)
			genericEventHandler.SendMessage(Function, Value, SendMessageOptions.DontRequireReceiver);
	}

	static void Touch(GameObject Go)
	{
		currentTouchID = -1;
		currentTouch = new MouseOrTouch { current = Go, pressed = Go };
		hoveredObject = Go;
	}

	/// <summary>A tap on the object: pressed, released, selected and clicked, in NGUI's order.</summary>
	public static void Click(GameObject Go) { Press(Go); Release(Go, true); }

	/// <summary>A finger down on the object: it is selected and pressed.</summary>
	public static void Press(GameObject Go)
	{
		Touch(Go);
		PlayerLoop.s_Touched = Go;
		Select(Go);
		Notify(Go, "OnPress", true);
		PlayerLoop.s_Touched = null;
	}

	/// <summary>The finger up again; a touch that did not move is a click.</summary>
	public static void Release(GameObject Go, bool Clicked)
	{
		if (currentTouch == null) Touch(Go);
		PlayerLoop.s_Touched = Go;
		Notify(Go, "OnPress", false);
		if (Clicked) Notify(Go, "OnClick", null);
		PlayerLoop.s_Touched = null;
		currentTouch = null;
	}

	/// <summary>A finger put on the object and moved by the delta, in a few steps, then lifted.</summary>
	public static void Drag(GameObject Go, Vector2 Delta)
	{
		if (currentCamera == null) currentCamera = UnityEngine.Object.FindObjectOfType<Camera>();
		lastHit = new RaycastHit();
		Press(Go);
		Touch(Go);
		PlayerLoop.s_Touched = Go;
		Vector2 Step = Delta * 0.2f;
		for (int i = 0; i < 5; i++)
		{
			currentTouch.delta = Step;
			currentTouch.totalDelta += Step;
			currentTouch.pos += Step;
			Notify(Go, "OnDrag", Step);
		}
		PlayerLoop.s_Touched = null;
		Release(Go, false);
	}

	/// <summary>The selection moves: the old object hears OnSelect(false) while it is still selected.</summary>
	public static void Select(GameObject Go)
	{
		if (selectedObject == Go) return;
		GameObject Old = selectedObject;
		GameObject Touched = PlayerLoop.s_Touched;
		PlayerLoop.s_Touched = Old;
		Notify(Old, "OnSelect", false);
		PlayerLoop.s_Touched = Touched;
		selectedObject = Go;
		Notify(Go, "OnSelect", true);
	}
}
