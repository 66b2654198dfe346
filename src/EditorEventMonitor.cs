/*
 * Turns NGUI clicks into keyed UI events: Start registers this GameObject as NGUI's generic event
 * handler, and OnClick fires UIEventManager.OnClickEvent with a key naming the clicked object.
 */
using UnityEngine;


public class EditorEventMonitor : MonoBehaviour
{
    private const string LOG_SCOP = "EditorEventMonitor";

	void Start () {
        UICamera.genericEventHandler = this.gameObject;
	}

    void OnDestroy()
    {
    }
	
	void Update () {
		
	}
	
	void OnClick()
	{
        EditorLog.Log( LOG_SCOP , "OnClick" );
        GameObject _Go = UICamera.currentTouch.current;                
        string _Key = string.Empty;
        // The key is "Panel.Object", e.g. "Menu.Play"; with no parent panel it is the bare object
        // name, and with no object it is empty.
        if( _Go != null )
        {
            UIPanel _UIPanel = NGUITools.FindInParents<UIPanel>(_Go);            
            if( _UIPanel != null )
            {
                _Key = _UIPanel.gameObject.name + "." + _Go.name;
            }
            else
            {
                _Key = _Go.name;
            }
        }
        else
        {
            _Key = string.Empty;
        }

        UIEventManager.OnClickEvent.TriggerEvent( _Key );
	}
}
