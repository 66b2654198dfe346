/*
 * Holds a page's root panel for show, hide and visibility checks, and offers static helpers that
 * locate scene objects and their widget components. Every helper follows one pattern: clear the
 * out value, reject an empty id, locate the object, fetch the component, and at the first missing
 * step log and return false. Callers test the bool and use the out value only on true. The Find*
 * helpers search the whole scene through GameObject.Find, while the FindChild* helpers search only
 * below a given parent through Transform.FindChild, with the id as a relative path.
 */
using UnityEngine;
using EntityLibrary;

//---------------------------------
// UI Page 
//---------------------------------

public class UIPageBase
{
	const string LOG_SCOP = "UIPageBase";
	/// <summary>
	/// Subclasses assign this. Until they do, ShowUI, HideUI and IsVisible log an error and change
	/// nothing, and IsVisible reports false.
	/// </summary>
	protected UIPanel m_BasePanel;
	
	/// <summary>
	/// Zero-based slot of this page among sibling rows; -1 means unset. Derived pages turn it into
	/// name suffixes and table ids.
	/// </summary>
	protected int m_nCommonIndex = -1;
	
	public virtual void ShowUI()
	{
		if (null == m_BasePanel)
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "ShowUI: m_BasePanel=null");
			return;
		}
		m_BasePanel.gameObject.SetActive(true);
	}
	
	public virtual void HideUI()
	{
		if (null == m_BasePanel)
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "HideUI: m_BasePanel=null");
			return;
		}
		m_BasePanel.gameObject.SetActive(false);
	}
	
	public virtual bool IsVisible()
	{
		if (null == m_BasePanel)
		{
			Peldevio.PeldevioDebug.Error(LOG_SCOP, "IsVisible: m_BasePanel=null");
			return false;
		}
		// activeSelf reflects only this object's own flag, so a page whose parent is inactive can
		// still report visible.
		return m_BasePanel.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Scene-wide search through GameObject.Find, which finds only active objects; the id may be a
	/// name or a slash-separated path.
	/// </summary>
	static public bool FindObject( out GameObject TargetUI, string sID )
	{
		// The out value is cleared first so that it is null on every false return.
		TargetUI = null;
		// Only an exact empty string is rejected here; every other id goes straight to the search.
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindObject: sID is empty");
			return false;
		}
		TargetUI = GameObject.Find(sID);
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindObject: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Same lookup as FindObject, then requires a UIPanel component on the found object; an object
	/// without one also yields false.
	/// </summary>
	static public bool FindPanel( out UIPanel TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindPanel: sID is empty");
			return false;
		}
		GameObject _TargetObj = GameObject.Find(sID);
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindPanel: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UIPanel>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindPanel: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Same steps as FindPanel, but requires a UILabel component.
	/// </summary>
	static public bool FindLabel( out UILabel TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindLabel: sID is empty");
			return false;
		}
		GameObject _TargetObj = GameObject.Find(sID);
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindLabel: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UILabel>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindLabel: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Same steps as FindPanel, but requires a UISprite component.
	/// </summary>
	static public bool FindSprite( out UISprite TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindSprite: sID is empty");
			return false;
		}
		GameObject _TargetObj = GameObject.Find(sID);
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindSprite: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UISprite>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindSprite: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Unlike its siblings, this writes a log line with the id before any check, even for an empty
	/// id.
	/// </summary>
	static public bool FindButton( out UIButton TargetUI, string sID )
	{
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "FindButton: sID="+sID);
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindButton: sID is empty");
			return false;
		}
		GameObject _TargetObj = GameObject.Find(sID);
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindButton: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UIButton>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindButton: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Searches only the parent's descendants along the relative path sID, so unlike the scene-wide
	/// helpers it can also reach inactive children.
	/// </summary>
	static public bool FindChildObject( UIPanel ParentUI, out GameObject TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindChildObject: sID is empty");
			return false;
		}
		if (null == ParentUI)
		{
			Debug.LogError("UIPageBaseFindChildObject: ParentUI is null");
			return false;
		}
		// A missing child gives a null transform, which is mapped to a null object so that the
		// single check below covers both cases.
		Transform _ChildTrans = ParentUI.transform.FindChild(sID);
		TargetUI = (null == _ChildTrans) ? null : _ChildTrans.gameObject;
		
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindChildObject: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}

	static public bool FindChildPanel( UIPanel ParentUI, out UIPanel TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindChildPanel: sID is empty");
			return false;
		}
		if (null == ParentUI)
		{
			Debug.LogError("UIPageBaseFindChildPanel: ParentUI is null");
			return false;
		}
		Transform _ChildTrans = ParentUI.transform.FindChild(sID);
		GameObject _TargetObj = (null == _ChildTrans) ? null : _ChildTrans.gameObject;
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindChildPanel: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UIPanel>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindChildPanel: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Forwards through the panel's gameObject, so from there on it behaves exactly like the
	/// GameObject overload.
	/// </summary>
	static public bool FindChildLabel( UIPanel ParentUI, out UILabel TargetUI, string sID )
	{
		return FindChildLabel(ParentUI.gameObject, out TargetUI, sID);
	}

	static public bool FindChildSprite( UIPanel ParentUI, out UISprite TargetUI, string sID )
	{
		return FindChildSprite(ParentUI.gameObject, out TargetUI, sID);
	}

	/// <summary>
	/// Same steps as FindChildPanel, but requires a UIButton on the child.
	/// </summary>
	static public bool FindChildButton( UIPanel ParentUI, out UIButton TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindChildButton: sID is empty");
			return false;
		}
		if (null == ParentUI)
		{
			Debug.LogError("UIPageBaseFindChildButton: ParentUI is null");
			return false;
		}
		Transform _ChildTrans = ParentUI.transform.FindChild(sID);
		GameObject _TargetObj = (null == _ChildTrans) ? null : _ChildTrans.gameObject;
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindChildButton: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UIButton>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindChildButton: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}

	/// <summary>
	/// GameObject-parent form, called directly or through the UIPanel overload; it lets callers
	/// search under objects that carry no panel.
	/// </summary>
	static public bool FindChildLabel( GameObject ParentUI, out UILabel TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindChildLabel: sID is empty");
			return false;
		}
		if (null == ParentUI)
		{
			Debug.LogError("UIPageBaseFindChildLabel: ParentUI is null");
			return false;
		}
		Transform _ChildTrans = ParentUI.transform.FindChild(sID);
		GameObject _TargetObj = (null == _ChildTrans) ? null : _ChildTrans.gameObject;
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindChildLabel: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UILabel>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindChildLabel: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Sprite counterpart of the GameObject-parent label search, with the same checks and false
	/// returns.
	/// </summary>
	static public bool FindChildSprite( GameObject ParentUI, out UISprite TargetUI, string sID )
	{
		TargetUI = null;
		if (string.Empty == sID)
		{
			Debug.LogError("UIPageBaseFindChildSprite: sID is empty");
			return false;
		}
		if (null == ParentUI)
		{
			Debug.LogError("UIPageBaseFindChildSprite: ParentUI is null");
			return false;
		}
		Transform _ChildTrans = ParentUI.transform.FindChild(sID);
		GameObject _TargetObj = (null == _ChildTrans) ? null : _ChildTrans.gameObject;
		if (null == _TargetObj)
		{
			Debug.LogError("UIPageBaseFindChildSprite: _TargetObj is null, sID=" + sID);
			return false;
		}
		TargetUI = _TargetObj.GetComponent<UISprite>();
		if (null == TargetUI)
		{
			Debug.LogError("UIPageBaseFindChildSprite: TargetUI is null, sID=" + sID);
			return false;
		}

		return true;
	}
	
}
