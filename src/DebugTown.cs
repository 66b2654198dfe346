/*
 * Drives a debug-only log button. After base data is ready, each frame shows or hides m_ShowLogBtn
 * to match Client.IsDebugShowLogBtn, and enough clicks on that button switch on the DebugConsole.
 * Update holds all work back until BaseDataManager reports ready and Init has run outside a level
 * load, so the button check and key handling never run before that.
 */
using UnityEngine;
using Peldevio.Mariana.Game;
using EntityLibrary;
using Peldevio;


public class DebugTown : MonoBehaviour
{
	//------------------------------------------------------------------------------
	//資料成員	
	//------------------------------------------------------------------------------
    //測試Log
    private const string LOG_SCOP = "DebugTown";
	public UIButton m_ShowLogBtn;
	
    private bool    m_bInit;

    private int     m_nQuickInputFlag;

    private const int MAX_SHOW_LOG_BTN_TIMES = 10;

    /// <summary>
    /// Counts clicks on the log button; it rises to MAX_SHOW_LOG_BTN_TIMES and then stays there.
    /// </summary>
    private int	m_nClickShowLogTimes = 0;
	private bool m_bDebugEnableKeyControl = false;

	/// <summary>
	/// The first ten clicks only raise the count from 0 to 10. The eleventh click, and every click
	/// after it because the count stays at 10, falls into the else branch and enables the
	/// DebugConsole component.
	/// </summary>
	public void OnClickShowLogBtn()
	{
		EditorLog.Log(LOG_SCOP, "OnClickShowLogBtn");
		if (m_nClickShowLogTimes > MAX_SHOW_LOG_BTN_TIMES)
		{
			return;
		}

		if (m_nClickShowLogTimes < MAX_SHOW_LOG_BTN_TIMES)
		{
			++m_nClickShowLogTimes;
		}
		else
		{
			DebugConsole.GetInstance().enabled = true;
		}
	}
	//------------------------------------------------------------------------------
	//函式成員	
	//------------------------------------------------------------------------------
	// Use this for initialization
	void Start () 
    {
		// Register is reached only when the button reference is assigned.
		if (!_CheckArgument())
		{
			return;
		}
	
        Register();
	}

    void OnDestroy()
    {
        UnRegister();
    }

	//繪入argument確認
	private bool _CheckArgument()
	{
		if (m_ShowLogBtn == null)
		{
			PeldevioDebug.Error(LOG_SCOP ,"_CheckArgument. m_ShowLogBtn null.");
			return false;
		}

		return true;

	}
    // Update is called once per frame
    void Update()
    {
        if (!m_bInit)
        {
            if (!BaseDataManager.GetInstance().GetReadyToUse())
            {
                return;
            }
            else
            {
                // Returning after Init means button and key handling start on the next frame at
                // the earliest.
                Init();
                return;
            }
        }
		_HandleShowLogBtn();
		DebugKeyControl();
    }

    //------------------------------------------------------------------------------
    //private-functions

    private void Register()
    {
        
    }

    private void UnRegister()
    {
        
    }

    private void Init()
    {
        EditorLog.Log(LOG_SCOP, "Init");
        // While a level is loading m_bInit stays false, so Update calls Init again on the next
        // frame.
        if (Application.isLoadingLevel)
        {
            return;
        }
        m_bInit = true;
    }

	private void _HandleShowLogBtn()
	{
		if (Client.IsDebugShowLogBtn())
		{
			// Checking activeSelf first means SetActive is called only when the state actually
			// changes, not every frame.
			if (!m_ShowLogBtn.gameObject.activeSelf)
			{
				m_ShowLogBtn.gameObject.SetActive(true);
			}
		}
		else
		{
			if (m_ShowLogBtn.gameObject.activeSelf)
			{
				m_ShowLogBtn.gameObject.SetActive(false);
			}
		}
	}

	//按鈕偵測
	private void DebugKeyControl()
	{
		// Key handling stays off unless m_bDebugEnableKeyControl is true; it starts false.
		if (!m_bDebugEnableKeyControl)
		{
			return;
		}
		//F2
		if (Input.GetKeyUp(KeyCode.F2))
		{			
			return;
		}	
	}

}
