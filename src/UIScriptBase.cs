/*
 * Base MonoBehaviour for UI scripts that own one panel object. _LoadPrefab fills m_PanelGameObject
 * once, and ShowUI and HideUI toggle it, doing nothing while it is null.
 */
using UnityEngine;

public class UIScriptBase : MonoBehaviour
{
	const string LOG_SCOP = "UIScriptBase";

	protected const string m_sBackBtnEventBase = "CancelButton";
	
	protected bool m_bInit = false;

	protected GameObject m_PanelGameObject = null;
	
	private bool m_bDebugLogBase = false;
	
	public virtual void ShowUI()
	{
		if (m_PanelGameObject != null)
		{
			m_PanelGameObject.SetActive(true);
		}
	}
	
	public virtual void HideUI()
	{
		if (m_PanelGameObject != null)
		{
			m_PanelGameObject.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Awake ()
	{
		EditorLog.Log( LOG_SCOP, "Awake" );
	}
	
	void Start ()
	{
	}
	
	void OnDestroy ()
	{
	}
	 
	protected bool _LoadPrefab( string sName )
	{
		return _LoadPrefab(string.Empty, sName);
	}
	
	protected bool _LoadPrefabAtMain( string sName )
	{
		return _LoadPrefab("Main/UI", sName);
	}
	
	/// <summary>
	/// Returns true only when this call assigns the panel; if a panel is already held, it returns
	/// false without reloading. When EditorLog.CheckEditorMode() is true, the panel is found in the
	/// scene by sName instead of being opened through Game.OpenUI.
	/// </summary>
	protected bool _LoadPrefab( string sAttachObjName, string sName )
	{
		if (EditorLog.CheckEditorMode())
		{
			if (null == m_PanelGameObject)
			{
				if (!UIPageBase.FindObject(out m_PanelGameObject, sName))
				{
					return false;
				}
				return true;
			}
			return false;
		}
		if (null == m_PanelGameObject)
		{
			if (m_bDebugLogBase)
			{
				EditorLog.Log( LOG_SCOP, "_LoadPrefab: sName="+sName );
			}
			// An empty attach name selects the two-argument OpenUI; _LoadPrefabAtMain passes
			// Main/UI here instead.
			if (sAttachObjName == string.Empty)
			{
				m_PanelGameObject = Game.OpenUI( sName, true );
			}
			else
			{
				m_PanelGameObject = Game.OpenUI(sAttachObjName, sName, true);
			}
			if ( null == m_PanelGameObject)
			{
				EditorLog.Log( LOG_SCOP, "_LoadPrefab, m_PanelGameObject is null" );
				return false;
			}
			return true;
		}
		return false;
	}
	
	
	void OnGUI()
	{		
	}
}
