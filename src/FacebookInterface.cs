/*
 * These static Facebook calls only log, and only when m_bDebugLog is true. Feed also returns early
 * unless LoginStage has recorded the Facebook login choice, which LoginPanel.OnClickFacebookBtn
 * sets before it calls Login.
 */
using UnityEngine;
using Peldevio;

// ----------------------------------  Facebook SDK  ----------------------------------
public class FacebookInterface : MonoBehaviour 
{ 
	const string LOG_SCOPE = "FacebookInterface";
	static private bool		m_bFBInit = false;	
	
	/// ------------------------- Call Func -------------------------
	static public void FBInit() 
	{
		Debug.Log("FBInit");		
	}
	
	
	static private bool		m_bDebugLog = false;
	static public void Login() 
	{
		if (m_bDebugLog) 
			PeldevioDebug.Log(LOG_SCOPE, "Login");		
	}
	
	
	static public void Logout() 
	{
		if (m_bDebugLog)
			PeldevioDebug.Log(LOG_SCOPE, "Logout");		
	}	
	
	static public void Feed(string sTitle, string sContent) 
	{
		if (m_bDebugLog)
			PeldevioDebug.Log(LOG_SCOPE, "Feed: sTitle="+sTitle+", sContent="+sContent);
		
		if (!LoginStage.GetStage().ChooseFacebookLogin) 
		{
			PeldevioDebug.Log(LOG_SCOPE, "Feed: skip, not fb login");
			return;
		}				
	}	
}
