/*
 * A Unity component for a group of alternative login buttons. Static methods find the component on
 * the scene object named OtherLogin, cache it, and switch the background and the three buttons on
 * or off. The Facebook click handler checks that Facebook login is enabled, sets the login flags,
 * shows the wait UI and starts the Facebook login. Start checks that all four inspector references
 * are assigned and logs the first one that is missing.
 */
using UnityEngine;
using Peldevio;
//其他登陆方式按钮

public class OtherLoginGroup : MonoBehaviour {

	/// <summary>
	/// Log scope used for every message from this class.
	/// </summary>
	const string LOG_SCOP = "OtherLoginGroup";  
    public UISprite              m_BGSprite;         //背景
	public UIButton              m_FacebookBtn;      //Facebook按钮
	public UIButton              m_OtherBtn2;        //其他方式按钮2
	public UIButton              m_OtherBtn3;        //其他方式按钮3

	/// <summary>
	/// Cached component found by GetInstance and shared by all the static Show methods.
	/// </summary>
	private static OtherLoginGroup m_Instance;

	/// <summary>
	/// When true, each public method logs its call before doing its work.
	/// </summary>
	private static bool m_ShowLog = true;

	/// <summary>
	/// Returns the cached instance when one exists. Unity compares destroyed components as equal to
	/// null, so after the object is destroyed the next call searches the scene again.
	/// </summary>
	public static OtherLoginGroup   GetInstance()
	{
		if(m_Instance != null)
		{
			return m_Instance;
		}

		// GameObject.Find returns only active objects, so an inactive OtherLogin object makes this
		// method return null.
		GameObject ObjOtherGroup = GameObject.Find("OtherLogin");
		if(ObjOtherGroup == null) 
		{
			return null;
		}

		// The result is cached even when it is null. The check below then returns null, and the
		// next call searches again.
		m_Instance = ObjOtherGroup.GetComponent<OtherLoginGroup>();
		if(m_Instance == null)
		{
			return null;
		}

		return m_Instance;
	}

	/// <summary>
	/// Each Show method toggles the active state of one referenced object. If no instance is found,
	/// it logs an error and does nothing.
	/// </summary>
	public static void  ShowBGSprite(bool bShow)
	{
		if(m_ShowLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "ShowBGSprite. bShow=" + bShow);
		}
		
		OtherLoginGroup _Group = GetInstance();
		if(_Group == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowBGSprite. _Group null");
			return;
		}
		
		_Group.m_BGSprite.gameObject.SetActive(bShow);
	}

	public static void  ShowFacebookBtn(bool bShow)
	{
		if(m_ShowLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "ShowFacebookBtn. bShow=" + bShow);
		}
		
		OtherLoginGroup _Group = GetInstance();
		if(_Group == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowFacebookBtn. _Group null");
			return;
		}
		
		_Group.m_FacebookBtn.gameObject.SetActive(bShow);
	}

	public static void  ShowOtherBtn2(bool bShow)
	{
		if(m_ShowLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "ShowOtherBtn2. bShow=" + bShow);
		}
		
		OtherLoginGroup _Group = GetInstance();
		if(_Group == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowOtherBtn2. _Group null");
			return;
		}
		
		_Group.m_OtherBtn2.gameObject.SetActive(bShow);
	}

	public static void  ShowOtherBtn3(bool bShow)
	{
		if(m_ShowLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "ShowOtherBtn3. bShow=" + bShow);
		}
		
		OtherLoginGroup _Group = GetInstance();
		if(_Group == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowOtherBtn3. _Group null");
			return;
		}
		
		_Group.m_OtherBtn3.gameObject.SetActive(bShow);
	}


	//点击Facebook按钮
	public void     OnClickFacebookBtn()
	{
		if(m_ShowLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "OnClickFacebookBtn");
		}

        // Returns early unless the client reports that Facebook login is enabled, so no flags are
        // set in that case.
        if (!Client.GetFacebookLogin())
        {
            return;
        }

        // Both Facebook flags are set before the login call below starts.
        LoginStage.GetStage().ChooseFacebookLogin = true;

		if(UserData.GetInstance().m_bAutoLogin)
		{
		}

		UserData.GetInstance().m_bAutoLoginByFacebook = true;
		
		// The wait UI is optional. When present, it is shown with ShowUIForever before the login
		// begins.
		if(CommonUIManager.GetInstance().GetWaitUI() != null)
		{
			CommonUIManager.GetInstance().GetWaitUI().ShowUIForever();
		}
        
		FacebookInterface.Login();
	}

	//点击其他登陆方式按钮2
	public void     OnClickOtherBtn2()
	{
		if(m_ShowLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "OnClickOtherBtn2");
		}
	}

	//点击其他登陆方式按钮3
	public void     OnClickOtherBtn3()
	{
		if(m_ShowLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "OnClickOtherBtn3");
		}
	}


	// Use this for initialization
	void    Start()
	{
		// _CheckArgument only reports problems. A missing reference is logged, but the component
		// stays enabled.
		if(!_CheckArgument())
		{
			return;
		}
	}

	/// <summary>
	/// Checks the four references in declaration order and returns false at the first null, so at
	/// most one error is logged per call.
	/// </summary>
	bool    _CheckArgument()
	{
		if(null == m_BGSprite)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_BGSprite null.");
			return false;
		}

		if(null == m_FacebookBtn)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_FacebookBtn null.");
			return false;
		}

		if(null == m_OtherBtn2)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_OtherBtn2 null.");
			return false;
		}

		if(null == m_OtherBtn3)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_OtherBtn3 null.");
			return false;
		}

		return true;
	}
}
