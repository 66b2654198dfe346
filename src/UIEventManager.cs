/*
 * Provides named UI events that are created on first lookup. UIEventTrigger maps a UI name to a
 * parameterless UIEvent, and UIEventOneParameter<T>.EventTrigger does the same for events that
 * carry one value. UIEventManager holds one static registry per input kind. Callers subscribe
 * through GetEvent(name).OnEvent, and the input side fires handlers through TriggerEvent(name).
 */
using UnityEngine;

/// <summary>
/// example:
///		XXX.OnClickEvent.GetEvent("ProjectUIPanel").OnEvent += delegate ()
///		{
///			// do something
///		}
///		or
///		XXX.OnClickEvent.GetEvent("ProjectUIPanel").OnEvent += new UIEvent.OnEventHandler(XXX);
///		
///		XXX.OnClickEvent.GetEvent("ProjectUIPanel").OnEvent -= new UIEvent.OnEventHandler(XXX);
/// </summary>
public class UIEvent
{
	private const string LOG_SCOP = "UIEvent";
	public delegate void OnEventHandler();
	
	public event OnEventHandler m_Event;
	private int m_nEventCount = 0;			// 用于检测重复注册
	/// <summary>
	/// Set by UIEventTrigger.GetEvent just before callers use OnEvent, so a warning from that
	/// accessor names the event being registered.
	/// </summary>
	public static string s_sDebugUIName = string.Empty;
	public static bool m_EnableDebugEvent = false;

	public event OnEventHandler OnEvent
	{
		add
		{
			// Removing before adding keeps at most one copy of a given delegate, so registering
			// the same method on the same instance twice leaves one subscription and one removal
			// clears it.
			m_Event -= value;
			m_Event += value;

			// debug event
			if (m_EnableDebugEvent == true)
			{
				// The warning fires on any second add while debugging is on, even though the
				// delegate itself was not duplicated.
				if (m_nEventCount > 0)
				{
					string strWarning = "GetEvent: repeat register, forget unregister or  multi callback), UIName=["+ s_sDebugUIName + "]";
					Peldevio.PeldevioDebug.Warning(LOG_SCOP, strWarning);
				}
				
				// 记录事件注册次数
				m_nEventCount++;
			}
		}
		remove
		{
			m_Event -= value;

			// debug event
			if (m_EnableDebugEvent == true)
			{
				// 当没有事件时出现卸载
				if (m_nEventCount <= 0)
				{
					string strWarning = "GetEvent: unregister not found, UIName=[" + s_sDebugUIName + "]";
					Peldevio.PeldevioDebug.Warning(LOG_SCOP, strWarning);
				}
				
				m_nEventCount--;
			}
		}
	}

	/// <summary>
	/// Handlers run synchronously in subscription order. Nothing catches exceptions, so a throwing
	/// handler stops the handlers after it.
	/// </summary>
	public void Trigger()
	{
		if (m_Event != null)
		{
			m_Event();
		}
	}
}

public class UIEventTrigger
{
	System.Collections.Generic.Dictionary<string, UIEvent> m_EventContainer = new System.Collections.Generic.Dictionary<string, UIEvent>();

	public UIEvent GetEvent(string UIName)
	{
		if (UIEvent.m_EnableDebugEvent == true)
		{
			UIEvent.s_sDebugUIName = UIName;
		}
		
		UIEvent temp = null;

		// An unknown name creates and stores a new empty event, so handlers can subscribe before
		// any UI fires it, and the same name always returns the same instance.
		if (m_EventContainer.TryGetValue(UIName, out temp))
		{
			return temp;
		}
		else
		{
			temp = new UIEvent();
			m_EventContainer.Add(UIName, temp);
			return temp;
		}
	}

	/// <summary>
	/// Uses TryGetValue rather than GetEvent, so firing a name nobody looked up neither creates an
	/// entry nor throws.
	/// </summary>
	public void TriggerEvent(string UIName)
	{
		UIEvent temp = null;

		if (m_EventContainer.TryGetValue(UIName, out temp))
		{
			temp.Trigger();
		}
	}
	
}

/// <summary>
/// 带单个参数的事件接口
/// </summary>
public class UIEventOneParameter<T>
{
	public class EventTrigger
	{
		System.Collections.Generic.Dictionary<string, UIEventOneParameter<T>> m_EventContainer = new System.Collections.Generic.Dictionary<string, UIEventOneParameter<T>>();

		public UIEventOneParameter<T> GetEvent(string UIName)
		{
			UIEventOneParameter<T> temp = null;

			if (m_EventContainer.TryGetValue(UIName, out temp))
			{
				return temp;
			}
			else
			{
				temp = new UIEventOneParameter<T>();
				m_EventContainer.Add(UIName, temp);
				return temp;
			}
		}

		public void TriggerEvent(string UIName, T Value)
		{
			UIEventOneParameter<T> temp = null;

			if (m_EventContainer.TryGetValue(UIName, out temp))
			{
				temp.Trigger(Value);
			}
		}
	}

	public delegate void OnEventHandler(T Value);

	public event OnEventHandler m_Event;

	public event OnEventHandler OnEvent
	{
		add
		{
			// Same remove-then-add rule as UIEvent.OnEvent, without the debug counting.
			m_Event -= value;
			m_Event += value;
		}
		remove
		{
			m_Event -= value;
		}
	}

	public void Trigger(T Value)
	{
		if (m_Event != null)
		{
			m_Event(Value);
		}
	}
}

/// <summary>
/// Key events go through a single UIEventOneParameter&lt;KeyCode&gt; shared by all listeners, while
/// click and long press use name-keyed parameterless registries and the other one-value kinds are
/// keyed by UI name.
/// </summary>
public class UIEventManager
{
	// Click事件
	static public UIEventTrigger OnClickEvent = new UIEventTrigger();
	// LongPress事件
	static public UIEventTrigger OnLongPressEvent = new UIEventTrigger();
	// Key事件
	static public UIEventOneParameter<KeyCode> OnKeyEvent = new UIEventOneParameter<KeyCode>();
	// Text事件
	static public UIEventOneParameter<string>.EventTrigger OnTextEvent = new UIEventOneParameter<string>.EventTrigger();
	// Select事件
	static public UIEventOneParameter<bool>.EventTrigger OnSelectEvent = new UIEventOneParameter<bool>.EventTrigger();
	// Press事件
	static public UIEventOneParameter<bool>.EventTrigger OnPressEvent = new UIEventOneParameter<bool>.EventTrigger();
	// Hover事件
	static public UIEventOneParameter<bool>.EventTrigger OnHoverEvent = new UIEventOneParameter<bool>.EventTrigger();
	// CheckBox事件
	static public UIEventOneParameter<bool>.EventTrigger OnCheckBoxEvent = new UIEventOneParameter<bool>.EventTrigger();
	// SliderUpdate事件
	static public UIEventOneParameter<float>.EventTrigger OnSliderUpdateEvent = new UIEventOneParameter<float>.EventTrigger();
	// Drag事件
	static public UIEventOneParameter<Vector2>.EventTrigger OnDragEvent = new UIEventOneParameter<Vector2>.EventTrigger();
}
