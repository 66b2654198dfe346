/*
 * Controls the login screen's account, password and remember groups and its login and signup
 * buttons through static show and hide calls. Each call resolves the single panel component lazily
 * through GetInstance. The Facebook button handler records the Facebook choice in LoginStage and
 * UserData, shows the wait UI with no time limit, then calls FacebookInterface.Login. Start only
 * checks that the five inspector references are set and logs the first one that is missing.
 */
using UnityEngine;
using Peldevio;

public class LoginPanel : MonoBehaviour 
{	
	const string LOG_SCOP = "LoginPanel";
	static bool	m_ShowLog = true;
	
	public	GameObject 	m_AccountGroup = null;
	public	GameObject 	m_PasswordGroup = null;
	public	GameObject 	m_RememberGroup = null;
	public UIButton		m_LoginBtn = null;
	public UIButton 	m_SignupBtn = null;
	
	static private LoginPanel m_Instance = null;
	
	/// <summary>
	/// Caches the LoginPanel component found on the scene object named LoginUIPanel. If the object
	/// or the component is missing, it returns null without caching, so a later call searches
	/// again. Unity's null check on a destroyed component also returns true, so the cache is
	/// rebuilt after the panel is destroyed.
	/// </summary>
	static public LoginPanel GetInstance()
	{
		if (m_Instance != null)
			return m_Instance;
		
		GameObject _LoginUIPanel = GameObject.Find("LoginUIPanel");
		if(_LoginUIPanel == null)
			return null;
		
		m_Instance = _LoginUIPanel.GetComponent<LoginPanel>();
		if(m_Instance == null)
			return null;
		
		return m_Instance;
	}	
	static public void ShowAccountGroup(bool bShow)
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "ShowAccountGroup. bShow="+bShow);
		
		// Each Show call logs an error and changes nothing when no panel exists in the scene.
		LoginPanel _LoginPanel = GetInstance();
		if(_LoginPanel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowAccountGroup. _Group null");
			return;
		}
		
		_LoginPanel.m_AccountGroup.SetActive(bShow);
	}
	static public void ShowPasswordGroup(bool bShow)
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "ShowPasswordGroup. bShow="+bShow);
		
		LoginPanel _LoginPanel = GetInstance();
		if(_LoginPanel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowPasswordGroup. _Group null");
			return;
		}
		
		_LoginPanel.m_PasswordGroup.SetActive(bShow);
	}	
	static public void ShowRememberGroup(bool bShow)
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "ShowRememberGroup. bShow="+bShow);
		
		LoginPanel _LoginPanel = GetInstance();
		if(_LoginPanel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowRememberGroup. _Group null");
			return;
		}
		
		_LoginPanel.m_RememberGroup.SetActive(bShow);
	}		
	
	static public void ShowLoginBtn(bool bShow)
	{
		if (m_ShowLog) 
			PeldevioDebug.Log(LOG_SCOP, "ShowFacebookBtn. bShow="+bShow);
		
		LoginPanel _LoginPanel = GetInstance();
		if(_LoginPanel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowFacebookBtn. _Group null");
			return;
		}
		
		// The button's whole GameObject is toggled, not just the button component.
		_LoginPanel.m_LoginBtn.gameObject.SetActive(bShow);					
	}
	
	static public void ShowSignupBtn(bool bShow)
	{
		if (m_ShowLog) 
			PeldevioDebug.Log(LOG_SCOP, "ShowSignupBtn. bShow="+bShow);
		
		LoginPanel _LoginPanel = GetInstance();
		if(_LoginPanel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowSignupBtn. _Group null");
			return;
		}
		
		_LoginPanel.m_SignupBtn.gameObject.SetActive(bShow);					
	}
	
	
	/// ------------------------- Event Func -------------------------	
	
	public void OnClickFacebookBtn()
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "OnClickFacebookBtn");
		
		// When Client.GetFacebookLogin returns false, the handler stops here and leaves every flag
		// unchanged.
		if (!Client.GetFacebookLogin()) 
			return;
		
		// This is set before Login so that FacebookInterface.Feed sees the Facebook choice.
		// Nothing in this class resets it.
		LoginStage.GetStage().ChooseFacebookLogin = true;
		
		UserData.GetInstance().m_bAutoLoginByFacebook = true;
		
		// The wait UI is shown only if CommonUIManager has one, and nothing in this handler hides
		// it again.
		if (CommonUIManager.GetInstance().GetWaitUI() != null)
			CommonUIManager.GetInstance().GetWaitUI().ShowUIForever();
		FacebookInterface.Login();
	}
	
	/// ------------------------- Event Func -------------------------
	
	void Start () 
	{		
		if (!_CheckArgument())
			return;
	}
	
	private bool _CheckArgument()
	{
		if (null == m_AccountGroup)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_AccountGroup null.");
			return false;
		}
		if (null == m_PasswordGroup)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_PasswordGroup null.");
			return false;
		}
		if (null == m_RememberGroup)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_RememberGroup null.");
			return false;
		}
		if (null == m_LoginBtn)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_LoginBtn null.");
			return false;
		}
		if (null == m_SignupBtn)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_SignupBtn null.");
			return false;
		}
		return true;
	}
}
