/*
 * Drives the account sign-up screen as a single shared game stage. OnEnter releases old state,
 * loads the "SignUp" scene and subscribes the create-account callback and two button clicks. After
 * loading, OnUpdate opens the email sign-up prefab, and for ELVCOOLGW it also hooks the
 * ServerProtocolImpl on the "Main" object. The confirm button validates the form and sends it
 * through the game client (ELVMOGU) or ServerProtocolImpl (ELVCOOLGW); OnCreateAccount or
 * OnServerReceiveUserRegister then logs in or shows an error.
 */
using UnityEngine;
using static Peldevio.Client;
using System.Text.RegularExpressions;
using System;
using LitJson;

public class SignUpStage : IGameStage
{
    private const string LOG_SCOPE = "SignUpStage";
	private GameObject m_SignUpUIGameObject;
    private GameObject m_LogoUIGameObject;
    /// <summary>
    /// Credentials from the last form that passed validation, kept so OnCreateAccount can log in
    /// with them once the account exists.
    /// </summary>
    private string m_strAccount;
    private string m_strPassword;
    private string m_strEmail;
	/// <summary>
	/// When false, the PeldevioDebug.Log calls guarded by it are skipped. Warnings and errors are
	/// logged regardless.
	/// </summary>
	private bool m_ShowLog = false;
    /// <summary>
    /// Found lazily in OnUpdate for ELVCOOLGW only. A non-null value means
    /// OnServerReceiveUserRegister is subscribed, and Release relies on that to unsubscribe once
    /// before clearing it.
    /// </summary>
    private ServerProtocolImpl m_ServerProtocolImpl = null;

    public SignUpStage(){}
    static SignUpStage s_Instance = new SignUpStage();
    public static SignUpStage GetStage()
    {
        return s_Instance;
    }

    /// <summary>
    /// Unsubscribes from ServerProtocolImpl before dropping it, then closes each UI object that
    /// still exists. The client and click subscriptions are left to UnRegister.
    /// </summary>
    public void Release()
	{
        if (m_ServerProtocolImpl != null)
        {
            m_ServerProtocolImpl.OnServerReceiveUserRegister -= new ServerProtocolImpl.OnReceiveUserRegister(OnServerReceiveUserRegister);
            m_ServerProtocolImpl = null;
        }
		if(m_SignUpUIGameObject)
		{
			Game.CloseUI(m_SignUpUIGameObject);
		}
		if(m_LogoUIGameObject)
		{
			Game.CloseUI(m_LogoUIGameObject);
		}
	}

    public void OnEnter()
	{
		if (m_ShowLog == true)
		{
			Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnEnter");
		}
		// Release comes before the scene load so handlers and UI from a previous visit are gone
		// first.
		Release();
		UnityEngine.Application.LoadLevel("SignUp");	
		if(m_LogoUIGameObject)
		{
			GameObject.Destroy(m_LogoUIGameObject);
		}
		if(m_SignUpUIGameObject)
		{
			GameObject.Destroy(m_SignUpUIGameObject);
		}	
		// Register runs on every entry and must be matched by UnRegister in OnLeave; otherwise
		// handlers would pile up and fire more than once per event.
		Register();
	}

    public void Register()
	{
		Game.GetInstance().GetGameClient().OnCreateAccount += new OnCreateAccountHandler(OnCreateAccount);
		UIEventManager.OnClickEvent.GetEvent("CreateIDUIPanel.CancelButton").OnEvent += new UIEvent.OnEventHandler(OnCancelButton);
        UIEventManager.OnClickEvent.GetEvent("CreateIDUIPanel.ConfirmButton").OnEvent += new UIEvent.OnEventHandler(OnEnterButton);
	}

    public void UnRegister()
	{
        Game.GetInstance().GetGameClient().OnCreateAccount -= new OnCreateAccountHandler(OnCreateAccount);
        UIEventManager.OnClickEvent.GetEvent("CreateIDUIPanel.CancelButton").OnEvent -= new UIEvent.OnEventHandler(OnCancelButton);
        UIEventManager.OnClickEvent.GetEvent("CreateIDUIPanel.ConfirmButton").OnEvent -= new UIEvent.OnEventHandler(OnEnterButton);
	}

    /// <summary>
    /// On result 1 it logs in with the stored account and password; both send paths set that
    /// account to the email. Result 0 shows the repeat-account box. Any other value is ignored
    /// without feedback.
    /// </summary>
    public void OnCreateAccount(int nResoult)
	{
		if (m_ShowLog == true)
		{
			Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnCreateAccount");
		}
		if(nResoult.Equals(1))
		{
			Game.GetInstance().GetGameClient().Login(m_strAccount, m_strPassword);
		}
		else if(nResoult.Equals(0))
		{	
			 CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, 
		                                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, 
		                                        StringTranslator.GetText("SIGNUP_REPEAT_ACCOUNT_TITLE"), 
		                                        StringTranslator.GetText("SIGNUP_REPEAT_ACCOUNT"), 
		                                        0);
		}
	}

    public void OnLeave()
	{
		if (m_ShowLog == true)
		{
			Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnLeave");
		}
		UnRegister();
		Release();
	}

    public void OnLevelLoaded()
	{
	}

    /// <summary>
    /// After the scene has loaded, ELVCOOLGW opens the prefab and finds ServerProtocolImpl, while
    /// ELVMOGU only opens the prefab. Any other login version opens nothing here.
    /// </summary>
    public void OnUpdate()
	{
		if(UnityEngine.Application.isLoadingLevel)
		{
			return;
		}
		switch( Client.GetLoginVersion() )
		{
			case ELoginVersion.ELVCOOLGW:
            if (m_SignUpUIGameObject == null)
            {
                m_SignUpUIGameObject = Game.OpenUI("SignUpUIPrefab_Email", true);
            }
            if (m_ServerProtocolImpl == null)
            {
                m_ServerProtocolImpl = GameObject.Find("Main").GetComponent<ServerProtocolImpl>();
                // A missing component is retried next frame. The handler is added only after a
                // component is found, so it is subscribed once.
                if (m_ServerProtocolImpl == null)
                {
                    Debug.LogError("SignUpStageOnLevelLoaded: m_ServerProtocolImpl = null");
                    return;
                }                
                m_ServerProtocolImpl.OnServerReceiveUserRegister += new ServerProtocolImpl.OnReceiveUserRegister(OnServerReceiveUserRegister);
            }
			break;
			case ELoginVersion.ELVMOGU:
            if (m_SignUpUIGameObject == null)
            {
                m_SignUpUIGameObject = Game.OpenUI("SignUpUIPrefab_Email", true);
            }
			break;
		}
    }

    public void OnGUI()
	{	
	}

    public void OnCancelButton()
    {
        Game.GetInstance().ChangeStage(LoginStage.GetStage());
    }

    /// <summary>
    /// Reads the four inputs by object name and resets each to white, which clears earlier error
    /// highlights. It then validates in a fixed order and stops at the first failure, showing a
    /// message box and turning the failing field red.
    /// </summary>
    public void OnEnterButton()
    {
        if (m_ShowLog == true)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnEnterButton");
        }
        string _strAccount = string.Empty;
        string _strPassword = string.Empty;
        string _strRetypePassword = string.Empty;
        string _strEmail = string.Empty;
        UIInput inputContentAccount = null;
        UIInput inputContentPassword = null;
        UIInput inputContentRetypePassword = null;
        UIInput inputContentEmail = null;
        // Inputs with other names are ignored. A named input that is absent leaves its string
        // empty.
        foreach (UIInput input in m_SignUpUIGameObject.GetComponentsInChildren<UIInput>())
        {
            if (input.name.Equals("AccountInput") == true)
            {
                _strAccount = input.value;
                inputContentAccount = input;
                input.activeTextColor = Color.white;
                input.label.color = Color.white;
            }
            else if (input.name.Equals("PasswordInput") == true)
            {
                _strPassword = input.value;
                inputContentPassword = input;
                input.activeTextColor = Color.white;
                input.label.color = Color.white;
            }
            else if (input.name.Equals("RetypePasswordInput") == true)
            {
                _strRetypePassword = input.value;
                inputContentRetypePassword = input;
                input.activeTextColor = Color.white;
                input.label.color = Color.white;
            }
            else if (input.name.Equals("EmailInput") == true)
            {
                _strEmail = input.value;
                inputContentEmail = input;
                input.activeTextColor = Color.white;
                input.label.color = Color.white;
            }
        }
        // The 4 to 16 character account rule applies only to versions other than ELVMOGU and
        // ELVCOOLGW; those two replace the account with the email further down. Example: "abc" (3)
        // fails, "abcd" (4) passes.
        switch (Client.GetLoginVersion())
        {            
            case ELoginVersion.ELVMOGU:
            case ELoginVersion.ELVCOOLGW:
                break;
            default:
                if (_strAccount.Length < 4 || _strAccount.Length > 16)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SIGNUP_ACCOUNT_FORMAT_TITLE"), StringTranslator.GetText("SIGNUP_ACCOUNT_FORMAT"), 0);
                    Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_strAccount.Length:" + _strAccount.Length);
                    inputContentAccount.activeTextColor = Color.red;
                    inputContentAccount.label.color = Color.red;
                    return;
                }
                break;
        }
        // Password length must be 6 to 20 inclusive: 6 passes, while 5 or 21 fail.
        if (_strPassword.Length < 6 || _strPassword.Length > 20)
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SIGNUP_PASSWORD_FORMAT_TITLE"), StringTranslator.GetText("SIGNUP_PASSWORD_FORMAT"), 0);
            Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_strPassword.Length:" + _strPassword.Length);
            inputContentPassword.activeTextColor = Color.red;
            inputContentPassword.label.color = Color.red;
            return;
        }
        // The retype field gets the same length rule but shows the no-match text. This check runs
        // before the contents are compared.
        if (_strRetypePassword.Length < 6 || _strRetypePassword.Length > 20)
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SIGNUP_PASSWORD_FORMAT_TITLE"), StringTranslator.GetText("SIGNUP_PASSWORD_NO_MATCH"), 0);
            Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_strRetypePassword.Length:" + _strRetypePassword.Length);
            inputContentRetypePassword.activeTextColor = Color.red;
            inputContentRetypePassword.label.color = Color.red;
            return;
        }
        // string.Equals compares ordinally, so the passwords must match exactly, including case.
        if (_strPassword.Equals(_strRetypePassword) == false)
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SIGNUP_PASSWORD_FORMAT_TITLE"), StringTranslator.GetText("SIGNUP_PASSWORD_NO_MATCH"), 0);
            Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_strPassword and _strRetypePassword do not match");
            inputContentPassword.activeTextColor = Color.red;
            inputContentRetypePassword.activeTextColor = Color.red;
            inputContentRetypePassword.label.color = Color.red;
            return;
        }
        // Email must be 5 to 50 characters and pass isValidEmail. The length test comes first, so
        // the regex is not run on out-of-range input.
        if (_strEmail.Length < 5 || _strEmail.Length > 50 || isValidEmail(_strEmail) == false)
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SIGNUP_EMAIL_FORMAT_TITLE"), StringTranslator.GetText("SIGNUP_EMAIL_FORMAT"), 0);
            Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_strEmail.Length:" + _strEmail.Length);
            inputContentEmail.activeTextColor = Color.red;
            inputContentEmail.label.color = Color.red;
            return;
        }
        // Only a fully valid form reaches this point. The stored values are what OnCreateAccount
        // later logs in with.
        m_strAccount = _strAccount;
        m_strPassword = _strPassword;
        m_strEmail = _strEmail;
        // For versions other than these two, nothing is sent after validation passes.
        switch (Client.GetLoginVersion())
        {                        
            case ELoginVersion.ELVMOGU:
                m_strAccount = _strEmail;
                if (m_ShowLog == true)
                {
                    Peldevio.PeldevioDebug.Log(LOG_SCOPE, "SignUp m_strAccount:" + m_strAccount);
                }
                Game.GetInstance().GetGameClient().CreateAccount(m_strAccount, _strPassword);
                break;
            case ELoginVersion.ELVCOOLGW:
                m_strAccount = _strEmail;
                // The reply arrives through OnServerReceiveUserRegister, which OnUpdate
                // subscribed.
                m_ServerProtocolImpl.UserRegister(m_strAccount, _strPassword);
                break;
        }
    }
    static public bool isValidEmail(string inputEmail)
    {
        string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
              @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
              @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        Regex re = new Regex(strRegex);
        if (re.IsMatch(inputEmail))
            return (true);
        else
            return (false);
    }
    /// <summary>
    /// Parses sText as JSON. On success it logs in with the "tokenCode" value. Otherwise it maps
    /// "errorCode" to a translation key, hides the wait UI and queues a box titled SIGNUP_TITLE.
    /// </summary>
    public void OnServerReceiveUserRegister(string sText, bool bSuccess)
    {
        Debug.Log("SignUpStageOnServerReceiveUserRegister bSuccess:" + bSuccess);
        JsonData jData = JsonHandler.JsonToObject<JsonData>(sText);
        if (bSuccess)
        {
            Game.GetInstance().GetGameClient().LoginToken(jData["tokenCode"].ToString());
        }
        else
        {
            // int.Parse throws if the value is not an integer string. The success code and
            // unlisted codes leave sMsg as string.Empty, and the box is still queued.
            int nErrorCode = int.Parse(jData["errorCode"].ToString());
            string sMsg = string.Empty;
            switch (nErrorCode)
            {
                case (int)EntityLibrary.ESignUpServerErrorCode.SUSEC_SUCCESSFUL:                    
                break;
                case (int)EntityLibrary.ESignUpServerErrorCode.SUSEC_INVALID_EMAIL:
                    sMsg = "SIGNUP_EMAIL_FORMAT";
                break;
                case (int)EntityLibrary.ESignUpServerErrorCode.SUSEC_UNMATCH_PASSWORD:
                    sMsg = "SIGNUP_PASSWORD_NO_MATCH";
                break;
                case (int)EntityLibrary.ESignUpServerErrorCode.SUSEC_REPEAT_MAIL:
                    sMsg = "SIGNUP_REPEAT_MAIL_TITLE";
                break;
            }
            if ( CommonUIManager.GetInstance().GetWaitUI() != null )
			{
				CommonUIManager.GetInstance().GetWaitUI().HideUI();
			}
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING,
                                                MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                                                StringTranslator.GetText("SIGNUP_TITLE"),
                                                StringTranslator.GetText(sMsg), 
                                                0);
        }
    }
}
