/*
 * Runs the login screen as a single shared game stage. OnEnter resets its flags, loads the "Login"
 * scene and subscribes UI handlers. OnUpdate then runs each frame: one-time panel setup, a
 * countdown that lifts the Enter-button lock, lazy hookup of the ServerProtocolImpl reply event,
 * and then auto or manual login, the timeout timer, plugin token polling and a connection-failure
 * check, in that order. Login goes out through the game client, ServerProtocolImpl, the
 * QuamezoPlugin or Facebook, depending on Client.GetLoginVersion(). Replies and client failure
 * states become queued message boxes whose buttons retry the connection or shut the game down.
 * Three flags are shared by all these paths: m_bUILock, the one-shot m_bDirtyShowMsgbox gate and
 * m_bStopByFatelError.
 */
using UnityEngine;
using LitJson;
using Peldevio;
using Peldevio.UI.Event;

//---------------------------------------------------------------------------------------------
public class LoginStage : IGameStage
{

    // -----------------------------------------------------------------------------------------
    public enum EFacebookLoginResult
    {
        /// <summary>
        /// Result passed to FacebookLoginCallback: success forwards the token to the game client,
        /// player cancel shows a notice, and fail halts the stage.
        /// </summary>
        EFLR_SUCCESS,
        EFLR_PLAYER_CANCEL,
        EFLR_FAIL,
        EFLR_MAX,
    }

    // -----------------------------------------------------------------------------------------
    public enum EAlviRoLoginResult
    {
        /// <summary>
        /// The only value AlviRoLoginCallback acts on; _HendleAlviRoLogin passes it once the plugin
        /// reports a non-empty token and MID.
        /// </summary>
        EDLR_SUCCESS,
    	
	    EDLR_MAX,
    };

    // -----------------------------------------------------------------------------------------
    private const bool TEST_FB_LOGIN = false;

    private const string LOG_SCOPE = "LoginStage";
    /// <summary>
    /// Seconds that OnEnterButton ignores presses after an attempt. OnUpdate adds Time.deltaTime
    /// until the sum exceeds this, unless a reply or failure handler clears m_bUILock first.
    /// </summary>
    private const float m_fUILockTime = 10.0f;
    /// <summary>
    /// Translation key for the title of every failure box queued here.
    /// </summary>
    private const string m_sSystemFailTitle = "SYSTEM_FAIL_TITLE";
    /// <summary>
    /// Evaluates to 60.0f and is handed to m_bCheckAlviRoTimer in AlviRoLoginCallback.
    /// </summary>
    private const float m_fCheckAlviRoTimerSec = 60 * 1.0f;

    /// <summary>
    /// While m_bAotoLoginRequestion is true, setting this makes _ManuelOrAutoLogin show the manual
    /// form instead of auto login; OnEnterButton clears it.
    /// </summary>
    public bool m_bAccountLogout;
    private GameObject m_LoginUIGameObject;
    private UIToggle m_UIToggle;
    private UIInput m_IDUIInput;
    private UIInput m_PWDUIInput;
    /// <summary>
    /// Once true, OnUpdate returns at its top every frame, and Enter presses and both fail handlers
    /// do nothing. Nothing in this class clears it.
    /// </summary>
    private bool m_bStopByFatelError;
    /// <summary>
    /// Set outside this class; true sends _ManuelOrAutoLogin down the auto path. Login failure
    /// replies and both fail handlers reset it to false.
    /// </summary>
    public bool m_bAotoLoginRequestion;
    /// <summary>
    /// While true, the auto path calls _SendLoginRequestion every frame. A branch that actually
    /// sends resets it, as do failure replies and fail states.
    /// </summary>
    public bool m_bSendLoginRequestion;
    /// <summary>
    /// Set after an Enter press sends; OnUpdate clears it after m_fUILockTime, and failure handling
    /// clears it at once.
    /// </summary>
    private bool m_bUILock;
    /// <summary>
    /// Accumulated seconds while locked; it is zeroed on every unlocked frame, so each lock counts
    /// from zero.
    /// </summary>
    private float m_fUILockTimer;
    /// <summary>
    /// These three init flags are reset in OnEnter, so each entry redoes the one-time panel and
    /// plugin setup in OnUpdate.
    /// </summary>
    private bool m_bInitOtherLogin;
    private bool m_bInitLoginPanel;
    private bool m_bInitAlviRoUI;
    /// <summary>
    /// Only the ChooseFacebookLogin property reads or writes this; OnEnter resets it to false.
    /// </summary>
    private bool m_bChooseFacebookLogin;
    /// <summary>
    /// Found lazily on the "Main" object in OnUpdate. Release unsubscribes and nulls it, so the
    /// next OnUpdate subscribes exactly once again.
    /// </summary>
    private ServerProtocolImpl m_ServerProtocolImpl;
    /// <summary>
    /// While true, _HendleAlviRoLogin polls the plugin every frame; it is set right before each
    /// QuamezoPlugin.OpenAlviRoLogin call.
    /// </summary>
    private bool m_bCheckAlviRoLoginToken;
    /// <summary>
    /// When true, an ELV_ALVIRO Enter press takes the _LoginByDalvebex credential path instead of
    /// opening the plugin login.
    /// </summary>
    private bool m_bDebugSkipAlviroLogin;
    private bool m_bFBLogin = true;
    /// <summary>
    /// When IsDebug() is true, the Cancel, Enter and Sign-up buttons are handed to this object
    /// instead of their normal action.
    /// </summary>
    private LoginDebug m_LoginDebug = new LoginDebug();
    /// <summary>
    /// One-shot gate that _CheckDirtyMsgBox consumes. OnEnter, Release and each sending Enter press
    /// re-arm it, so at most one failure box is raised per attempt.
    /// </summary>
    private bool m_bDirtyShowMsgbox = true;
    /// <summary>
    /// One-shot timeout started after the plugin login is sent and ticked by
    /// _OnTickCheckAlviRoTimer.
    /// </summary>
    private UI.UITimer m_bCheckAlviRoTimer = new UI.UITimer();
        
    /// <summary>
    /// Created when the type initializes and reused on every entry. Fields keep their values
    /// between visits, which is why OnEnter resets its flags by hand.
    /// </summary>
    private static LoginStage s_Instance = new LoginStage();
    /// <summary>
    /// Gates the verbose logs, some of which print login tokens and MIDs.
    /// </summary>
    private static bool m_ShowLog = false;

    public static LoginStage GetStage()
    {
        return s_Instance;
    }

    // -----------------------------------------------------------------------------------------
    public bool ChooseFacebookLogin
    {
        get { return m_bChooseFacebookLogin; }
        set { m_bChooseFacebookLogin = value; }
    }

    // -----------------------------------------------------------------------------------------
    public void Release()
    {
        // Called from OnEnter before the new scene loads and from OnLeave, so each step checks for
        // null and tolerates a stage that never finished entering.
        m_LoginDebug.DeInit();
        // Re-arms the failure-box gate so the next visit can show one box again.
        m_bDirtyShowMsgbox = true;
        
        // Unity's bool conversion is false for null or destroyed objects, so this only closes a
        // live UI.
        if (m_LoginUIGameObject)
        {
            Game.CloseUI(m_LoginUIGameObject);
        }

        if (m_ServerProtocolImpl != null)
        {
            // Without this, the subscription made again in OnUpdate would stack up, and each
            // server reply would run OnServerReceiveUserLogin once per earlier visit.
            m_ServerProtocolImpl.OnServerReceiveUserLogin -= OnServerReceiveUserLogin;
        }
        m_ServerProtocolImpl = null;

        PeldevioDebug.Log(LOG_SCOPE, "Release");
    }

    // -----------------------------------------------------------------------------------------
    public void OnEnter()
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnEnter");
        // Clears leftovers from a previous visit before anything new is created.
        Release();
        
        // OnUpdate skips every frame while Application.isLoadingLevel is true, so no panel lookups
        // run against a half-loaded scene.
        Application.LoadLevel("Login");

        m_LoginDebug.Init();
        m_bDirtyShowMsgbox = true;
        // Resetting these makes OnUpdate redo panel setup and the plugin launch for this visit.
        m_bUILock = false;
        m_bInitOtherLogin = false;
        m_bInitLoginPanel = false;
        m_bInitAlviRoUI = false;
        m_bChooseFacebookLogin = false;

        // Unity's overloaded null check makes a destroyed object compare equal to null, so
        // _SetManuelLoginData later opens a fresh LoginUIPrefab and finds its controls again.
        if (m_LoginUIGameObject)
        {
            Object.Destroy(m_LoginUIGameObject);
        }

        // Handlers are added on every entry and removed only in OnLeave; entering twice without
        // leaving would subscribe them twice.
        _Register();

        GameObject.Find("Main").GetComponent<Client>().PlayBackSound("1");
        TrainManager.GetInstance().DeInit();
    }

    public void OnLeave()
    {        
        PeldevioDebug.Log(LOG_SCOPE, "OnLeave");
        // Stops the timeout so a later visit does not resume an old countdown.
        m_bCheckAlviRoTimer.Enable(false, 0.0f, false);
        // Unsubscribes before Release closes the UI, so no handler runs against the panel being
        // torn down.
        _UnRegister();
        Release();
    }

    // -----------------------------------------------------------------------------------------
    private void _Register()
    {
        // Event keys are "Panel.Control" strings and must match those in _UnRegister exactly, or
        // the handlers stay attached.
        PeldevioDebug.Log(LOG_SCOPE, "_Register");
        UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.CancelButton").OnEvent += OnCancelButton;
        UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.EnterButton").OnEvent += OnEnterButton;
        UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.SignUpButton").OnEvent += OnSignUpButton;
        UIEventManager.OnTextEvent.GetEvent("LoginUIPanel.PasswordInput").OnEvent += OnPasswordInput;
        UIEventManager.OnTextEvent.GetEvent("LoginUIPanel.AccountInput").OnEvent += OnAccountInput;
        UIEventManager.OnCheckBoxEvent.GetEvent("LoginUIPanel.CheckboxButton").OnEvent += OnCheckboxButton;

        // The message-box buttons are shared by every box. Each handler reads the box's function
        // type and acts only on the types this stage queues.
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += _OnClickYNUINoButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.OKButton").OnEvent += _OnClickOKUIOkButton;

        m_LoginDebug.Register();

        PeldevioDebug.Log(LOG_SCOPE, "_Register end");
    }

    // -----------------------------------------------------------------------------------------
    private void _UnRegister()
    {
        PeldevioDebug.Log(LOG_SCOPE, "_UnRegister");
        UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.CancelButton").OnEvent -= OnCancelButton;
        UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.EnterButton").OnEvent -= OnEnterButton;
        UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.SignUpButton").OnEvent -= OnSignUpButton;
        UIEventManager.OnTextEvent.GetEvent("LoginUIPanel.PasswordInput").OnEvent -= OnPasswordInput;
        UIEventManager.OnTextEvent.GetEvent("LoginUIPanel.AccountInput").OnEvent -= OnAccountInput;
        UIEventManager.OnCheckBoxEvent.GetEvent("LoginUIPanel.CheckboxButton").OnEvent -= OnCheckboxButton;

        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= _OnClickYNUINoButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.OKButton").OnEvent -= _OnClickOKUIOkButton;

        m_LoginDebug.UnRegister();

        PeldevioDebug.Log(LOG_SCOPE, "_UnRegister end");
    }

    // -----------------------------------------------------------------------------------------
	public void OnUpdate()
	{
        if (Application.isLoadingLevel)        
            return;

        if (m_bStopByFatelError)        
            return;

        // SwitchOtherLoginUI returns false until its group instance exists, so this retries every
        // frame until the scene has built it.
        if (!m_bInitOtherLogin)
        {
            if (SwitchOtherLoginUI())
            {
                m_bInitOtherLogin = true;
            }            
        }
        // Retried every frame the same way, until LoginPanel has an instance.
        if (!m_bInitLoginPanel)
        {
            if (SwitchLoginPanel())
            {
                m_bInitLoginPanel = true;
            }            
        }
        // Runs once per visit whatever the version. Only ELV_ALVIRO acts: it shows the wait
        // overlay with no time limit, arms the token poll and opens the plugin login.
        if (!m_bInitAlviRoUI)
        {
            ELoginVersion eLoginVersion = Client.GetLoginVersion();
            switch (eLoginVersion)
            {
            case ELoginVersion.ELVMOGU:
                break;
            case ELoginVersion.ELVCOOLGW:
                break;
            case ELoginVersion.ELV_ALVIRO:
                if (CommonUIManager.GetInstance().GetWaitUI() != null)
                {
                    CommonUIManager.GetInstance().GetWaitUI().ShowUIForever();
                }
                // Set before the plugin opens, so _HendleAlviRoLogin, further down this same
                // OnUpdate, starts polling at once.
                m_bCheckAlviRoLoginToken = true;
                QuamezoPlugin.OpenAlviRoLogin();
                break;
            default:
                break;
            }

            m_bInitAlviRoUI = true;
        }

        // 鎖定邏輯        
        if (m_bUILock)
        {
            // Example: at 60 fps about 16.7 ms is added per frame, so the sum first exceeds 10.0
            // after about 601 frames and the lock lifts.
            m_fUILockTimer += Time.deltaTime;
            if (m_fUILockTimer > m_fUILockTime)
            {
                m_bUILock = false;
                m_fUILockTimer = 0.0f;
            }
        }
        else
        {
            m_fUILockTimer = 0.0f;
        }

        // 檢查登入Auth訊息
        if (m_ServerProtocolImpl == null)
        {
            // If "Main" lacks the component, the error is logged and the rest of this frame's
            // steps are skipped; the lookup repeats on the next frame.
            m_ServerProtocolImpl = GameObject.Find("Main").GetComponent<ServerProtocolImpl>();
            if (m_ServerProtocolImpl == null)
            {
                Debug.LogError("LoginStageOnUpdate: m_ServerProtocolImpl = null");
                return;
            }

            // Reached only right after a non-null assignment, so there is one subscription per
            // lookup, which Release removes.
            m_ServerProtocolImpl.OnServerReceiveUserLogin += OnServerReceiveUserLogin;
        }

        // 如果是第一次進來遊戲，而且有call過一次aotoLogin，而m_bAotoLoginRequestion會決定要aotoLogin還是要handAutoLogin
        _ManuelOrAutoLogin();
        // These steps run after the login-mode choice on every frame. A timeout, token arrival or
        // connection failure is noticed within one frame.
        _OnTickCheckAlviRoTimer();
        // 尚未呼叫AlviRo Login         
        _HendleAlviRoLogin();
        _HandleFailStateByStart();
	}
    #region Login主程序
    /// <summary>
    /// Decision table: no auto-login request gives the manual form; a request plus m_bAccountLogout
    /// gives the manual form; a request without logout gives auto login. Runs every frame, but the
    /// manual branch creates UI only while its fields are still null.
    /// </summary>
    private void _ManuelOrAutoLogin()
    {        
        if (!m_bAotoLoginRequestion)                    // 如果是第一次進來遊戲
        {
            _SetManuelLoginData();
        }
        else
        {
            if (m_bAccountLogout)                       //  m_bAotoLoginRequestion == true       
            {
                _SetManuelLoginData();
            }
            else
            {
                _HandleAutoLoginAfterRestart();
                return;
            }
        }
    }
    public void OnGUI()
    {
    }
    // -----------------------------------------------------------------------------------------
    void _SendLoginRequestion()
    {
        // Uses the saved UserData credentials, not the text fields. Each branch that sends clears
        // m_bSendLoginRequestion, so one request goes out per time the flag is set. A ELVCOOLGW
        // call with no protocol yet, or a version without a case such as ELV_ALVIRO, sends nothing
        // and leaves the flag set, so this runs again next frame.
        Debug.Log("LoginStage_SendLoginRequestion");
        Game.Address addr = Game.GetInstance().GetGatewayAddress();
        PeldevioDebug.Log(LOG_SCOPE, "OnEnterButton: server ip=" + addr.IP + ", port=" + addr.Port);

        // Facebook wins whenever it is enabled and the saved login used it; the result arrives
        // later through FacebookLoginCallback.
        if (Client.GetFacebookLogin() && UserData.GetInstance().m_bAutoLoginByFacebook)           // facebook
        {
            GetStage().m_bSendLoginRequestion = false;
            FacebookInterface.Login();
            return ;
        }

        string _strAccount = UserData.GetInstance().m_UserID;
        string _strPassword = UserData.GetInstance().m_UserPwd;
        PeldevioDebug.Log(LOG_SCOPE, "_SendLoginRequestion: _strAccount:" + _strAccount);

        switch (Client.GetLoginVersion())
        {
            case ELoginVersion.ELVMOGU:
                Game.GetInstance().GetGameClient().Login(_strAccount, _strPassword);

                GetStage().m_bSendLoginRequestion = false;
                break;
            case ELoginVersion.ELVCOOLGW:
                if(m_ServerProtocolImpl!=null)
                {
                    m_ServerProtocolImpl.UserLogin(_strAccount, _strPassword);

                    GetStage().m_bSendLoginRequestion = false;
                }
                break;
        }
    }

    // -----------------------------------------------------------------------------------------
    void _HendleAlviRoLogin()
    {
        // Polled every frame from OnUpdate. Each early return leaves the flag set, so the check
        // simply repeats until the plugin has a result.
        if (!m_bCheckAlviRoLoginToken)
            return;

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "_HendleAlviRoLogin: bLogin=[" + QuamezoPlugin.IsAlviRoLogin() + "]: sLoginToken=[" + QuamezoPlugin.GetAlviRoLoginToken() + "], sMID=[" + QuamezoPlugin.GetAlviRoMID() + "]");
        }

        // A cancel in the plugin login shuts the whole game down instead of returning to a form,
        // because ELV_ALVIRO hides the credential fields.
        if (QuamezoPlugin.IsAlviRoCancel())
        {
            Game.GetInstance().Shutdown();
            return;
        }

        // Both strings must be non-empty before going on; the plugin may report a login before its
        // token or MID is filled in.
        if (!QuamezoPlugin.IsAlviRoLogin())
            return;

        string sLoginToken = QuamezoPlugin.GetAlviRoLoginToken();
        if (string.Empty == sLoginToken)
            return;

        string sMID = QuamezoPlugin.GetAlviRoMID();
        if (string.Empty == sMID)
            return;

        // Cleared before the callback, so the login is sent once even though this method runs
        // every frame.
        m_bCheckAlviRoLoginToken = false;
        AlviRoLoginCallback(EAlviRoLoginResult.EDLR_SUCCESS, sLoginToken, sMID);        
    }

    // -----------------------------------------------------------------------------------------
    void _OnTickCheckAlviRoTimer()
    {
        // Fires once, after AlviRoLoginCallback has started the timer and OnLeave has not disabled
        // it.
        if (m_bCheckAlviRoTimer.TickTimer())
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOPE, "_OnTickCheckAlviRoTimer, run");
            }

            // Hides the overlay that OnUpdate or OnEnterButton opened with no time limit, then
            // queues the timeout box.
            if (CommonUIManager.GetInstance().GetWaitUI() != null)
            {
                CommonUIManager.GetInstance().GetWaitUI().HideUI();
            }
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                StringTranslator.GetText("LOGIN_ALVIRO_TIME_OUT_TITLE"),
                StringTranslator.GetText("LOGIN_ALVIRO_TIME_OUT"), 0);
        }
    }

    // -----------------------------------------------------------------------------------------
    public void AlviRoLoginCallback(EAlviRoLoginResult eResult, string sLoginToken, string sMID)
    {        
        // Called by _HendleAlviRoLogin and reachable from outside through its public access. Only
        // EDLR_SUCCESS does anything.
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "AlviRoLoginCallback: sLoginToken=[" + sLoginToken + "], sMID=[" + sMID + "]");
        }

        switch (eResult)
        {
            case EAlviRoLoginResult.EDLR_SUCCESS:
                // The first LoginAlviro argument is true only when running on Android; the MID and
                // token are passed as given.
                if (Application.platform == RuntimePlatform.Android)
                {
                    Game.GetInstance().GetGameClient().LoginAlviro(true, sMID, sLoginToken);
                }
                else
                {
                    Game.GetInstance().GetGameClient().LoginAlviro(false, sMID, sLoginToken);
                }

                // Starts a one-shot 60 second timeout after the login is sent; if it fires,
                // _OnTickCheckAlviRoTimer shows a message box whose OK button exits the game.
                m_bCheckAlviRoTimer.Enable(true, m_fCheckAlviRoTimerSec, false);

                break;
        }
    }

    // -----------------------------------------------------------------------------------------
    void _HandleAutoLogin()
    {
        // A fatal stop blocks any further automatic request.
        if (m_bStopByFatelError)
        {
            Debug.Log("LoginStage_HandleAutoLogin: m_bStopGame");
            return;
        }

        // m_bSendLoginRequestion is set outside this class; _SendLoginRequestion clears it when a
        // request is sent.
        if (m_bSendLoginRequestion)                 
        {
            Debug.Log("LoginStage_HandleAutoLogin: 2");
            _SendLoginRequestion();
        }
    }
    /// <summary>
    /// Only forwards to _HandleAutoLogin; it is the auto branch of _ManuelOrAutoLogin.
    /// </summary>
    void _HandleAutoLoginAfterRestart()
    {
        _HandleAutoLogin();
    }
    // -----------------------------------------------------------------------------------------
    void _SetManuelLoginData()
    {

        // GameObject.Find only sees active objects in loaded scenes, so each lookup below returns
        // null until the prefab exists. Each field is filled once and then skipped, and a
        // destroyed component reads as null, so a new scene makes them found again.
        if (m_LoginUIGameObject == null)        
        {            
            m_LoginUIGameObject = Game.OpenUI("LoginUIPrefab", true);
        }

        if (m_UIToggle == null)
        {
            GameObject go = GameObject.Find("CheckboxButton");
            if (go != null)
            {
                m_UIToggle = go.GetComponent<UIToggle>();
                if (m_UIToggle != null)
                {
                    // The checkbox starts from the saved auto-login choice; OnCheckboxButton
                    // writes changes back.
                    m_UIToggle.value = UserData.GetInstance().m_bAutoLogin;
                }
            }
        }
        if (m_IDUIInput == null)
        {
            GameObject go = GameObject.Find("AccountInput");
            if (go != null)
            {
                m_IDUIInput = go.GetComponent<UIInput>();
                if (m_IDUIInput != null)
                {
                    // Fields are prefilled only when a value was saved; otherwise the prefab's own
                    // text stays.
                    if (UserData.GetInstance().m_UserID != string.Empty)
                    {
                        m_IDUIInput.value = UserData.GetInstance().m_UserID;
                    }
                }
            }
        }
        if (m_PWDUIInput == null)
        {
            GameObject go = GameObject.Find("PasswordInput");
            if (go != null)
            {
                m_PWDUIInput = go.GetComponent<UIInput>();
                if (m_PWDUIInput != null)
                {
                    if (UserData.GetInstance().m_UserPwd != string.Empty)
                    {
                        m_PWDUIInput.value = UserData.GetInstance().m_UserPwd;
                    }
                }
            }
        }
    }
    #endregion
    
    #region 使用者操作流程
    public void OnCancelButton()
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnCancelButton");

        // In debug mode the button is handed to LoginDebug and the game keeps running.
        if (m_LoginDebug.IsDebug())
        {
            m_LoginDebug.DebugByCancelButton();
            return;
        }

        // A normal cancel quits the game.
        Game.GetInstance().Shutdown();
    }

    // -----------------------------------------------------------------------------------------
    public void OnEnterButton()
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnEnterButton");

        // Repeat presses within m_fUILockTime of a sent attempt are dropped, unless a reply or
        // failure has already unlocked.
        if (m_bUILock)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnEnterButton: UILock");
            return;
        }

        if (m_bStopByFatelError)
        {
            Debug.Log("LoginStageOnEnterButton: m_bStopGame");
            return;
        }

        if (m_LoginDebug.IsDebug())
        {
            Debug.Log("LoginStageOnEnterButton: m_LoginDebug.IsDebug()");
            m_LoginDebug.DebugByEnterButton();
            return;
        }

        Debug.Log("CurrentState:"+Game.GetInstance().GetGameClient().CurrentState.ToString());
        // Only a connected client, or one sitting in an auth-failure or login state, may try
        // again. Any other state queues a Yes/No box whose Yes reconnects to the gateway and whose
        // No shuts down.
        switch (Game.GetInstance().GetGameClient().CurrentState)
        {
            case Peldevio.Client.EClientState.ECS_CONNECTED:
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_FAIL:
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_FROZEN:
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_LOCK:
            case Peldevio.Client.EClientState.ECS_LOGIN:
                break;
            default:
                {
                    Debug.Log("LoginStageOnEnterButton: state=" + Game.GetInstance().GetGameClient().CurrentState);
                    if (null != CommonUIManager.GetInstance().GetWaitUI())
                    {
                        CommonUIManager.GetInstance().GetWaitUI().HideUI();
                    }
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_CONNECT_SERVER_FAIL")
                        + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                    return;
                }
        }

        // A manual press ends logout mode, so _ManuelOrAutoLogin can take the auto path again
        // later.
        m_bAccountLogout = false;
        Game.Address addr = Game.GetInstance().GetGatewayAddress();
        PeldevioDebug.Log(LOG_SCOPE, "OnEnterButton: server ip=" + addr.IP + ", port=" + addr.Port);
        // Reads m_IDUIInput and m_PWDUIInput, so it needs _SetManuelLoginData to have found both
        // inputs first.
        string _strAccount = m_IDUIInput.value;
        string _strPassword = m_PWDUIInput.value;
        string _strEmail    = string.Empty;
        UserData.GetInstance().m_UserID  = m_IDUIInput.value;
        UserData.GetInstance().m_UserPwd = m_PWDUIInput.value;
        // Marks the saved credentials as password-based, so _SendLoginRequestion does not take the
        // Facebook path for them.
        UserData.GetInstance().m_bAutoLoginByFacebook = false;
        PeldevioDebug.Log(LOG_SCOPE, "OnEnterButton, _strAccount:" + _strAccount);

        switch (Client.GetLoginVersion())
        {
            case ELoginVersion.ELVMOGU:
                _strEmail = _strAccount;                // 硬上                
                // The account must be an e-mail address of 5 to 50 characters; the same check is
                // repeated in _LoginByDalvebex.
                if (_strEmail.Length < 5 || _strEmail.Length > 50 || !SignUpStage.isValidEmail(_strEmail))
                {
                    if (null != CommonUIManager.GetInstance().GetWaitUI())
                    {
                        CommonUIManager.GetInstance().GetWaitUI().HideUI();
                    }
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, 
                        StringTranslator.GetText("SIGNUP_EMAIL_FORMAT_TITLE"),
                        StringTranslator.GetText("SIGNUP_EMAIL_FORMAT"), 0);

                    PeldevioDebug.Warning(LOG_SCOPE, "OnEnterButton_strEmail.Length:" + _strEmail.Length);
                    return;
                }
                else
                {
                    Game.GetInstance().GetGameClient().Login(_strAccount, _strPassword);
                }
                break;
            case ELoginVersion.ELVCOOLGW:            
                // _LoginByDalvebex returns true when nothing was sent; returning here skips the
                // lock and the wait overlay.
                if (_LoginByDalvebex(_strAccount, _strPassword))
                {
                    return;
                }
                break;
            case ELoginVersion.ELV_ALVIRO:
                // The debug switch reuses the email and password path instead of the plugin.
                if (m_bDebugSkipAlviroLogin)
                {
                    if (_LoginByDalvebex(_strAccount, _strPassword))
                    {
                        return;
                    }
                }
                else
                {
                    // Armed before opening, so the next _HendleAlviRoLogin poll picks up the
                    // result.
                    m_bCheckAlviRoLoginToken = true;
                    
                    QuamezoPlugin.OpenAlviRoLogin();
                }
                break;
            default:
                // An unknown version logs an error, then still falls through to the lock and the
                // overlay below.
                PeldevioDebug.Error(LOG_SCOPE, "OnEnterButton. GetLoginVersion=" + Client.GetLoginVersion());
                break;
        }

        // Re-arms the gate and locks input. The overlay stays until a reply, a failure handler or
        // the timeout hides it.
        m_bDirtyShowMsgbox = true;
        m_bUILock = true;
        if (CommonUIManager.GetInstance().GetWaitUI() != null)
        {
            CommonUIManager.GetInstance().GetWaitUI().ShowUIForever();
        }
    }

    // -----------------------------------------------------------------------------------------
    bool _LoginByDalvebex(string sAccount, string sPassword)
    {
        string _strEmail = sAccount;                   // 硬上 
        if (_strEmail.Length < 5 || _strEmail.Length > 50 || !SignUpStage.isValidEmail(_strEmail))
        {
            if (null != CommonUIManager.GetInstance().GetWaitUI())
            {
                CommonUIManager.GetInstance().GetWaitUI().HideUI();
            }
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                StringTranslator.GetText("SIGNUP_EMAIL_FORMAT_TITLE"),
                StringTranslator.GetText("SIGNUP_EMAIL_FORMAT"), 0);

            PeldevioDebug.Warning(LOG_SCOPE, "_LoginByDalvebex_strEmail.Length:" + _strEmail.Length);
            return true;
        }
        else
        {
            if (m_ServerProtocolImpl == null)
            {
                PeldevioDebug.Error(LOG_SCOPE, "_LoginByDalvebex, m_ServerProtocolImpl == null");
                return true;
            }
            
            // The reply comes back through OnServerReceiveUserLogin, which OnUpdate subscribed.
            m_ServerProtocolImpl.UserLogin(sAccount, sPassword);
        }

        return false;
    }

    // -----------------------------------------------------------------------------------------
    public void OnSignUpButton()
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnSignUpButton");

        if (m_LoginDebug.IsDebug())
        {
            m_LoginDebug.DebugBySignUpButton();
            return;
        }

        // Leaves this stage; OnLeave then unregisters the handlers and releases the UI.
        Game.GetInstance().ChangeStage(SignUpStage.GetStage());
    }
    #endregion    

    #region Input event
    public void OnPasswordInput(string str)
    {
    }
    // -----------------------------------------------------------------------------------------
    public void OnAccountInput(string str)
    {
    }
    // -----------------------------------------------------------------------------------------
    public void OnLevelLoaded()
    {
    }
    #endregion        

    #region Toggle event
    public void OnCheckboxButton(bool Check)
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnCheckboxButton, Check:" + Check);
        // Updates the saved auto-login choice straight away, without needing a successful login.
        UserData.GetInstance().m_bAutoLogin = Check;
    }
    #endregion

    // -----------------------------------------------------------------------------------------
    public void OnServerReceiveUserLogin(string sText, bool bSuccess)
    {
        // Handles UserLogin replies from ServerProtocolImpl. The text is parsed as JSON: success
        // reads "tokenCode" and passes it to the game client's LoginToken; failure reads
        // "errorCode".
        Debug.Log("LoginStageOnServerReceiveUserLogin text:" + sText + ", bSuccess:" + bSuccess);

        LitJson.JsonData jsData = JsonHandler.JsonToObject<LitJson.JsonData>(sText);
        if (bSuccess)
        {
            Game.GetInstance().GetGameClient().LoginToken(jsData["tokenCode"].ToString());
        }
        else
        {
            // Unlocks at once, so the user can retry without waiting out m_fUILockTime.
            m_bUILock = false;

            // int.Parse throws if "errorCode" does not hold an integer string.
            int iErrorCode = int.Parse(jsData["errorCode"].ToString());
            string sKey = string.Empty;

            // Mapping: 1 gives LOGIN_PASSWORD, 2 gives LOGIN_ACCOUNT_NOT_EXIST, 3 gives
            // SYSTEM_ACCOUNT_INPUT_ERROR. For 0 or any other code, sKey stays string.Empty.
            switch (iErrorCode)
            {
                // LOGIN_SUCCEED = 0;
                case 0:
                    break;

                // ERROR_PASSWORD = 1;
                case 1:
                    sKey = "LOGIN_PASSWORD";
                    break;

                // ERROR_ACCOUNT = 2;
                case 2:
                    sKey = "LOGIN_ACCOUNT_NOT_EXIST";
                    break;
                // ERROR_LOCK = 3; //帳號被鎖定
                case 3:
                    sKey = "SYSTEM_ACCOUNT_INPUT_ERROR";
                    break;
            }

            if (CommonUIManager.GetInstance().GetWaitUI() != null)
            {
                CommonUIManager.GetInstance().GetWaitUI().HideUI();
            }

            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, 
                StringTranslator.GetText(m_sSystemFailTitle), StringTranslator.GetText(sKey), 0);
            // Stops the auto path from resending the rejected saved credentials every frame.
            GetStage().m_bAotoLoginRequestion = false;
            GetStage().m_bSendLoginRequestion = false;
        }
    }

    // -----------------------------------------------------------------------------------------
    public void FacebookLoginCallback(EFacebookLoginResult eResult, string sFBMessage, string sLoginToken)
    {
        PeldevioDebug.Log(LOG_SCOPE, "FacebookLoginCallback: eResult=" + eResult + ", sFBMessage=[" + sFBMessage + "], sLoginToken=" + sLoginToken + "]");
        switch (eResult)
        {
            case EFacebookLoginResult.EFLR_SUCCESS:
                // The login result then shows up as a game-client state, which HandleFailState
                // checks.
                Game.GetInstance().GetGameClient().LoginFacebook(sLoginToken);
                break;
            case EFacebookLoginResult.EFLR_PLAYER_CANCEL:                
                // A cancel only informs; m_bUILock stays as it was.
                if (CommonUIManager.GetInstance().GetWaitUI() != null)
                {
                    CommonUIManager.GetInstance().GetWaitUI().HideUI();
                }
                CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                    StringTranslator.GetText("LOGIN_FB_PLAYER_CANCEL_TITLE"),
                    StringTranslator.GetText("LOGIN_FB_PLAYER_CANCEL"), 0);
                break;
            case EFacebookLoginResult.EFLR_FAIL:
                // A Facebook failure halts the stage: OnUpdate returns at its top from now on, and
                // the box shows the provider's message appended.
                m_bStopByFatelError = true;
                if (null != CommonUIManager.GetInstance().GetWaitUI())
                {
                    CommonUIManager.GetInstance().GetWaitUI().HideUI();
                }
                CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                    StringTranslator.GetText("LOGIN_FB_FAIL_TITLE"),
                    StringTranslator.GetText("LOGIN_FB_FAIL") + sFBMessage, 0);
                break;
        }
    }
    #region UI
    // -----------------------------------------------------------------------------------------
    public static void LogoutAlviRo()
    {
        // Static so it can be called without the stage; it is the last step of HandleFailState.
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "LogoutAlviRo");
        }

        ELoginVersion eLoginVersion = Client.GetLoginVersion();
        switch (eLoginVersion)
        {
            case ELoginVersion.ELVMOGU:
                break;
            case ELoginVersion.ELVCOOLGW:
                break;
            // Only the plugin version has a session to close; the other versions do nothing.
            case ELoginVersion.ELV_ALVIRO:
                QuamezoPlugin.OpenAlviRoLogout();
                break;
            default:
                break;
        }
    }

    // -----------------------------------------------------------------------------------------
    private bool SwitchOtherLoginUI()
    {
        // Returns false until the group instance exists, which makes OnUpdate retry. It returns
        // true once the buttons are set.
        if (null == OtherLoginGroup.GetInstance())
            return false;

        // The background and Facebook button show only when Facebook login is enabled; the other
        // two buttons are always hidden.
        if (Client.GetFacebookLogin())
        {
            OtherLoginGroup.ShowBGSprite(true);
            OtherLoginGroup.ShowFacebookBtn(true);
            OtherLoginGroup.ShowOtherBtn2(false);
            OtherLoginGroup.ShowOtherBtn3(false);            
        }
        else
        {            
            OtherLoginGroup.ShowBGSprite(false);
            OtherLoginGroup.ShowFacebookBtn(false);
            OtherLoginGroup.ShowOtherBtn2(false);
            OtherLoginGroup.ShowOtherBtn3(false);
        }

        return true;
    }
    
    // -----------------------------------------------------------------------------------------
    private bool SwitchLoginPanel()
    {
        // Same retry contract as SwitchOtherLoginUI, for LoginPanel.
        if (null == LoginPanel.GetInstance())
            return false;

        // ELV_ALVIRO hides every credential control and the sign-up button, because the plugin
        // login takes the place of the form.
        if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)        
        {
            LoginPanel.ShowAccountGroup(false);
            LoginPanel.ShowPasswordGroup(false);
            LoginPanel.ShowRememberGroup(false);
            LoginPanel.ShowLoginBtn(false);            
            LoginPanel.ShowSignupBtn(false);
        }
        else
        {
            LoginPanel.ShowAccountGroup(true);
            LoginPanel.ShowPasswordGroup(true);
            LoginPanel.ShowRememberGroup(true);
            LoginPanel.ShowLoginBtn(true);
            LoginPanel.ShowSignupBtn(true);
        }
        
        return true;
    }
    #endregion   

    // -----------------------------------------------------------------------------------------
    bool _CheckFailState(Peldevio.Client.EClientState FailType)
    {
        // True for the nine states below. Any other state, such as ECS_CONNECTED or ECS_LOGIN,
        // returns false, and HandleFailState then does nothing.
        switch (FailType)
        {
            case Peldevio.Client.EClientState.ECS_DISCONNECTED:
            case Peldevio.Client.EClientState.ECS_CONNECTION_FAIL:
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_FAIL:
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_FROZEN:
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_LOCK:
            case Peldevio.Client.EClientState.ECS_MULTI_LOGIN:
            case Peldevio.Client.EClientState.ECS_INVALID_VERSION:
            case Peldevio.Client.EClientState.ECS_OPEN_ID_FAIL:
            case Peldevio.Client.EClientState.ECS_AUTH_SERVER_FAIL:
                return true;
            default:
                return false;
        }
    }

    // -----------------------------------------------------------------------------------------
    private void _HandleFailStateByStart()
    {
        // Handles only ECS_CONNECTION_FAIL, which is checked every frame from OnUpdate. It
        // consumes the gate, hides the overlay, clears both login flags and unlocks, but queues no
        // box.
        if (m_bStopByFatelError)
            return;

        if(Game.GetInstance().GetGameClient().CurrentState != Peldevio.Client.EClientState.ECS_CONNECTION_FAIL)
            return;
        
        // Shares the gate with HandleFailState. Once this consumes it, HandleFailState shows
        // nothing until OnEnter, Release or an Enter press re-arms it.
        if (!_CheckDirtyMsgBox())
            return;

        PeldevioDebug.Log(LOG_SCOPE, "_HandleFailStateByStart, state=" + Game.GetInstance().GetGameClient().CurrentState);

        if (null != CommonUIManager.GetInstance().GetWaitUI())
        {
            CommonUIManager.GetInstance().GetWaitUI().HideUI();
        }

        // Also hides town UI that may still be open when the player returns to this stage.
        CommonUIManager.GetInstance().HideUIByExitTown();        
        GetStage().m_bAotoLoginRequestion = false;
        GetStage().m_bSendLoginRequestion = false;

        switch (Game.GetInstance().GetGameClient().CurrentState)
        {
            case Peldevio.Client.EClientState.ECS_CONNECTION_FAIL:
                break;
        }
        m_bUILock = false;
    }

    // -----------------------------------------------------------------------------------------
    public void HandleFailState()
    {
        // Public, with no caller in this class. It turns the client state into at most one box per
        // armed gate.
        if (m_bStopByFatelError)
            return;

        if (!_CheckFailState(Game.GetInstance().GetGameClient().CurrentState))
            return;

        if (!_CheckDirtyMsgBox())
            return;

        if (null != CommonUIManager.GetInstance().GetWaitUI())
        {
            CommonUIManager.GetInstance().GetWaitUI().HideUI();
        }

        CommonUIManager.GetInstance().HideUIByExitTown();
        GetStage().m_bAotoLoginRequestion = false;
        GetStage().m_bSendLoginRequestion = false;

        // Pattern for each case: ELV_ALVIRO queues an OK box with EFT_FAIL_STAGE_EXIT, whose OK
        // shuts down. Other versions queue a Yes/No box with the confirm-login text appended,
        // where Yes reconnects and No shuts down. ECS_CONNECTION_FAIL queues nothing here.
        switch (Game.GetInstance().GetGameClient().CurrentState)
        {
            case Peldevio.Client.EClientState.ECS_CONNECTION_FAIL:
                break;
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_FAIL:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_ACCOUNT_NOT_EXIST"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_ACCOUNT_NOT_EXIST") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }
                break;
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_FROZEN:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_ACCOUNT_FROZEN"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_ACCOUNT_FROZEN") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }
                break;
            case Peldevio.Client.EClientState.ECS_AUTHENTICATION_LOCK:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_ACCOUNT_LOCK"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_ACCOUNT_LOCK") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }
                break;
            case Peldevio.Client.EClientState.ECS_MULTI_LOGIN:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_MULTI_LOGIN"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_MULTI_LOGIN") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }
                break;
            case Peldevio.Client.EClientState.ECS_DISCONNECTED:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)                
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_CONNECT_SERVER_FAIL"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_CONNECT_SERVER_FAIL") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }                 
                break;
            // A version mismatch always exits for every login version, and it halts the stage so
            // no retry is offered.
            case Peldevio.Client.EClientState.ECS_INVALID_VERSION:
                CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_INVALID_VERSION"), 0);
                m_bStopByFatelError = true;                 
                break;
            case Peldevio.Client.EClientState.ECS_OPEN_ID_FAIL:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_OPEN_ID_FAIL"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_OPEN_ID_FAIL") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }
                break;
            case Peldevio.Client.EClientState.ECS_AUTH_SERVER_FAIL:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_AUTH_SERVER_FAIL"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_AUTH_SERVER_FAIL") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }
                break;            
            default:
                if (Client.GetLoginVersion() == ELoginVersion.ELV_ALVIRO)
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT,
                        MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_DEFAULT_FAIL"), 0);
                }
                else
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN,
                        MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                        StringTranslator.GetText(m_sSystemFailTitle),
                        StringTranslator.GetText("SYSTEM_DEFAULT_FAIL") + StringTranslator.GetText("SYSTEM_CONFIRM_LOGIN"), 0);
                }
                break;
        }       
        
        // Unlocks so a Yes/No retry can lead to a new Enter press right away.
        m_bUILock = false;

        // Runs for every handled state; it does something only in the plugin version.
        LogoutAlviRo();
    }

    // -----------------------------------------------------------------------------------------
    bool _CheckDirtyMsgBox()
    {        
        // Consume-once: the first call after re-arming returns true, and later calls return false
        // until a re-arm sets the flag again.
        if (!m_bDirtyShowMsgbox)
            return false;

        m_bDirtyShowMsgbox = false;
        return true;
    }

    // -----------------------------------------------------------------------------------------
    private void _OnClickYNUIYesButton()
    {
        // Reads which function the open Yes/No box was queued with; only EFT_FAIL_STAGE_YN boxes
        // are handled here.
        MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUIYesButton, _eFunction=" + eFunction);
        }

        switch (eFunction)
        {
            case MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN:
                // Reconnects to the gateway only if not already connected, and hides the box
                // first.
                if (Game.GetInstance().GetGameClient().CurrentState != Peldevio.Client.EClientState.ECS_CONNECTED)
                {
                    if (m_ShowLog)
                    {
                        PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUIYesButton: try connect");
                    }
                    CommonUIManager.GetInstance().GetMsgBoxUI().HideUI();
                    Game.Address addr = Game.GetInstance().GetGatewayAddress();
                    Game.GetInstance().GetGameClient().Reconnect(addr.IP, addr.Port);
                }
                break;
        }
    }

    // -----------------------------------------------------------------------------------------
    private void _OnClickYNUINoButton()
    {
        // No on a failure box hides it and quits the game.
        MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUINoButton, func=" + eFunction);
        }

        switch (eFunction)
        {
            case MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_YN:
                if (m_ShowLog)
                {
                    PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUINoButton: Shutdown");
                }
                CommonUIManager.GetInstance().GetMsgBoxUI().HideUI();
                Game.GetInstance().Shutdown();
                break;
        }
    }

    // -----------------------------------------------------------------------------------------
    private void _OnClickOKUIOkButton()
    {
        // OK acts only on EFT_FAIL_STAGE_EXIT boxes: the ELV_ALVIRO failures, the invalid-version
        // box and the plugin timeout. It quits the game.
        MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKUIFunction();
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "_OnClickOKUIOkButton, _eFunction=" + eFunction);
        }

        switch (eFunction)
        {
            case MsgBoxUI.EFunctionType.EFT_FAIL_STAGE_EXIT:
                if (m_ShowLog)
                {
                    PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUINoButton: Shutdown");
                }
                CommonUIManager.GetInstance().GetMsgBoxUI().HideUI();
                Game.GetInstance().Shutdown();
                break;
        }
    }
}
