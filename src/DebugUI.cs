/*
 * When m_ShowContinueLog is on, the five static fields are logged every frame as one bracketed
 * line, so other code can write values into them and watch them change. m_ShowLog gates only the
 * one-time messages at start and destroy. Both flags are private and start false, so nothing is
 * logged unless their initial values are edited.
 */
using UnityEngine;
using Peldevio;
//------------------------------------
// For Debug Use. 
//------------------------------------
public class DebugUI : MonoBehaviour {

    private const string LOG_SCOP = "DebugUI";
    /// <summary>
    /// Public and static, so any code can set these without a reference to this component.
    /// </summary>
    public static string m_sLogField1 = string.Empty;
    public static string m_sLogField2 = string.Empty;
    public static string m_sLogField3 = string.Empty;
    public static string m_sLogField4 = string.Empty;
    public static string m_sLogField5 = string.Empty;
    private bool m_ShowContinueLog = false;   
    private bool m_ShowLog = false;
    
	// Use this for initialization
	void Start () {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "Start");
        }
	}
	
	void OnDestroy () {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, " OnDestroy");
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (!m_ShowContinueLog)
        {
            return;
        }

        string sLog = string.Empty;
        
        sLog += "[" + m_sLogField1 + "] ";     
        sLog += "[" + m_sLogField2 + "] ";
        sLog += "[" + m_sLogField3 + "] ";
        sLog += "[" + m_sLogField4 + "] ";
        sLog += "[" + m_sLogField5 + "] ";
        
        PeldevioDebug.Log(LOG_SCOP, " Update: _sLog=" + sLog);
	}
}
