/*
 * Runs the debug aids on the login screen. Once BaseDataManager reports ready and no level is
 * loading, Update matches the visibility of the show-log button, the quick-input button and the
 * version label to Client's debug switches on every frame. The quick-input button fills the login
 * inputs from a rotating set of fixed test IDs and one fixed password. Clicking the show-log
 * button enough times turns on DebugConsole and shows the quick-input button, whatever the Client
 * switch says. Start checks that all five inspector references are set before it calls Register.
 */
using UnityEngine;
using Peldevio;

public class DebugLogin : MonoBehaviour 
{
	const string LOG_SCOP = "DebugLogin";
	/// <summary>
	/// This is the click count reached before the next click unlocks the console, as traced in
	/// OnClickShowLogBtn.
	/// </summary>
	const int MAX_SHOW_LOG_BTN_TIMES = 10;
	
	public	UIButton	m_QuickInputBtn  		   = null;
	public	UIInput		m_LoginIDInput  		   = null;
	public UIInput		m_LoginPWInput  		   = null;
	public	UILabel		m_VersionNameLabel  	   = null;
	public	UIButton	m_ShowLogBtn  			   = null;	
	
	private bool 		m_bInit 				   = false;	
	/// <summary>
	/// Index of the next test ID to write. It cycles from 0 to 5.
	/// </summary>
	private int 		m_nQuickInputFlag 		   = 0;	
	private int 		m_nClickShowLogTimes 	   = 0;	
	/// <summary>
	/// DebugKeyControl reacts to keys only while this is true.
	/// </summary>
	private bool		m_bDebugEnableKeyControl   = false;	
	
	/// ------------------------- Event Func -------------------------
	public void OnClickQuickInputBtn() 
	{
		EditorLog.Log(LOG_SCOP, "OnClickQuickInputBtn");
		
		// Each click writes the ID for the current index, sets the password, then advances the
		// index. For example, index 5 writes the sixth ID, becomes 6 and wraps to 0, so the
		// seventh click starts over at the first ID.
		switch (m_nQuickInputFlag) 
		{
		case 0:
			m_LoginIDInput.value = "tester003@test.example";
			break;
		case 1:
			m_LoginIDInput.value = "tester013@test.example";
			break;
		case 2:
			m_LoginIDInput.value = "tester023@test.example";
			break;
		case 3:
			m_LoginIDInput.value = "tester001@test.example";
			break;
		case 4:
			m_LoginIDInput.value = "tester002@test.example";
			break;
		case 5:
			m_LoginIDInput.value = "tester004@test.example";
			break;
		default:
			break;
		}
		
		m_LoginPWInput.value = "PASSWORD_PLACEHOLDER";
		
		m_nQuickInputFlag++;
		
		if(m_nQuickInputFlag >= 6)
		{
			m_nQuickInputFlag = 0;
		}
	}
	
	public void OnClickShowLogBtn() 
	{
		EditorLog.Log(LOG_SCOP, "OnClickShowLogBtn");
		
		if (m_nClickShowLogTimes > MAX_SHOW_LOG_BTN_TIMES) 
		{
			return;
		}
		
		// Clicks 1 to 10 only raise the count to 10. From the eleventh click on, the count stays
		// at 10, so each click enables DebugConsole and activates the quick-input button again.
		if (m_nClickShowLogTimes < MAX_SHOW_LOG_BTN_TIMES)
		{
			m_nClickShowLogTimes++;
		}
		else 
		{
			DebugConsole.GetInstance().enabled = true;
			
			m_QuickInputBtn.gameObject.SetActive(true);
		}
	}
	/// ------------------------- Event Func -------------------------
	
	void Start()
	{
		if (!_CheckArgument())
			return;
		
		Register();
	}
	void OnDestroy()
	{
		UnRegister();
	}
	
	private bool _CheckArgument()
	{
		if(m_QuickInputBtn == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_QuickInputBtn null.");
			return false;
		}	
		if(m_LoginIDInput == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_LoginIDInput null.");
			return false;
		}
		if(m_LoginPWInput == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_LoginPWInput null.");
			return false;
		}
		if(m_VersionNameLabel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_VersionNameLabel null.");
			return false;
		}
		if(m_ShowLogBtn == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_ShowLogBtn null.");
			return false;
		}
		
		return true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Init can decline while a level is loading, so this retries every frame. The handlers
		// below first run on the frame after Init succeeds.
		if (!m_bInit)
		{
			if (!BaseDataManager.GetInstance().GetReadyToUse())
				return;
				
			Init();
			return;
		}		
		
		_HandleShowLogBtn();
		
		_HandleDebugBtn();
		
		_HandleVersionName();
		
		DebugKeyControl();
	}
	
	private void Register()
	{
		
	}
	void UnRegister()
	{
		
	}
	
	private void Init()
	{
		EditorLog.Log(LOG_SCOP, "Init");
		
		if (Application.isLoadingLevel)
			return;
		
		m_bInit = true;
	}
	
	/// -------------------------  Extern Module  -------------------------
	// ----------------------  Show Log Btn Begin  ----------------------
	private void _HandleShowLogBtn()
	{
		if (Client.IsDebugShowLogBtn())
		{
			if (!m_ShowLogBtn.gameObject.activeSelf)
				m_ShowLogBtn.gameObject.SetActive(true);
		}
		else
		{
			if (m_ShowLogBtn.gameObject.activeSelf)
				m_ShowLogBtn.gameObject.SetActive(false);
		}
	}
	// ----------------------  Show Log Btn End  ----------------------
	
	// ----------------------  Debug Btn Begin  ----------------------
	private void _HandleDebugBtn()
	{
		// This only ever activates the button. Turning the Client switch off later does not hide
		// it.
		if(Client.IsDebugQuickInput())
		{
			if (!m_QuickInputBtn.gameObject.activeSelf)
				m_QuickInputBtn.gameObject.SetActive(true);
		}
	}	
	// ----------------------  Debug Btn End  ----------------------
	
	// ----------------------  Show Version Name Begin  ----------------------
	private void _HandleVersionName()
	{
		// When the switch is off, the label is hidden. When it is on, the text is refreshed every
		// frame but the label is not activated here, so it shows only if it is already active.
		if (!Client.IsDebugShowVersionName())
		{
			if (m_VersionNameLabel.gameObject.activeSelf)
				m_VersionNameLabel.gameObject.SetActive(false);
		}		
		else
		{
			m_VersionNameLabel.text = Client.GetDebugVersionName();
		}		
	}
	// ----------------------  Show Version Name End  ----------------------
	
	// ----------------------  Debug Key Control Begin  ----------------------
	private void DebugKeyControl()
	{
		if (!m_bDebugEnableKeyControl)
			return;
			
		if (Input.GetKeyUp(KeyCode.F2))
		{
			
			return;
		}
	}	
	// ----------------------  Debug Key Control End  ----------------------
	/// -------------------------  Extern Module  -------------------------
}
