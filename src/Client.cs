/*
 * A Unity component that boots the game, drives the per-frame update of several singleton systems
 * and turns NGUI input callbacks into named UIEventManager events. Awake starts the Game
 * singleton, keeps this object across scene loads and registers it as
 * UICamera.genericEventHandler, so NGUI also sends its UI events to the OnClick, OnPress and
 * similar methods below. Start reads client data and initializes the common UI, train and, if
 * enabled, Facebook. Update shows loading progress until BaseDataManager reports ready, then runs
 * a one-time setup of tables, translator, rank and level select before the normal update chain,
 * which OnDestroy later releases. Static getters read MainConfig flags and fall back to fixed
 * values when no config instance exists.
 */
using UnityEngine;
using Peldevio;
using Rank;
using LevelSelect;



public class Client : MonoBehaviour
{
    /// <summary>
    /// Minimum seconds from press-down to click for the click to count as a long press; e.g. a
    /// press at 2.0 s and a click at 2.35 s gives 0.35 &gt;= 0.3, so OnClick fires a long-press
    /// event instead of a click.
    /// </summary>
    private const float m_fLongPressIntervalTime = 0.3f;

    /// <summary>
    /// While false, LogUIEvent writes nothing, so UI event tracing is off by default.
    /// </summary>
    private bool m_TraceUIEvent = false;

    public GUIStyle myGUIStyle;

    /// <summary>
    /// Holds the last name built by GetUIObjectName; each call overwrites it.
    /// </summary>
    string m_CurentPanelName = string.Empty;
    
    /// <summary>
    /// Becomes true after Update runs the one-time initialization that waits for base data; until
    /// then Update returns early.
    /// </summary>
    private bool m_InitDate = false;
    
    private OpeningTextureControler OpeningCtrl;

    public UIScrollBar LoadingBar;
    public AudioSource C01AudioSource;
    public AudioSource C02AudioSource;
    /// <summary>
    /// GetCountryVersion returns ECV_MAX when no MainConfig instance exists.
    /// </summary>
    public enum ECountryVersion
    {
        ECV_CHINA = 0,
        ECV_TAIWAN = 1,

        ECV_MAX
    }

    public UIAnchor NetworkUIAnchor;

    //回傳音效
    public void PlayBackSound(string name)
    {
        if (name == "0")
        {
            if (C02AudioSource != null)
            {
                C02AudioSource.GetComponent<AudioSource>().Stop();
            }

            if (C01AudioSource != null)
            {
                C01AudioSource.GetComponent<AudioSource>().Stop();
            }
        }
        else if (name == "1")
        {
            if (C02AudioSource != null)
            {
                C02AudioSource.GetComponent<AudioSource>().Stop();
            }

            if (C01AudioSource != null && !C01AudioSource.isPlaying)
            {
                C01AudioSource.GetComponent<AudioSource>().Play();
            }
        }
        else if (name == "2")
        {
            if (C01AudioSource != null)
            {
                C01AudioSource.GetComponent<AudioSource>().Stop();
            }

            if (C02AudioSource != null && !C02AudioSource.isPlaying)
            {
                C02AudioSource.GetComponent<AudioSource>().Play();
            }
        }
    }
       
    void Awake()
    {
        LogBridge.Enable = true;

        // Initialize the game
        Game.GetInstance().Startup();

        // Keeps this object alive across scene loads, so Update, OnLevelWasLoaded and the UI
        // handlers keep running in every scene.
        DontDestroyOnLoad(this);

        UICamera.genericEventHandler = this.gameObject;

        // Handle the client command
        Game.GetInstance().GetGameClient().OnClientCommand += OnClientCommand;
    }

    // Use this for initialization
    void Start()
    {

        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        // The Opening child is optional; without it OpeningCtrl stays null and Update treats the
        // opening as finished.
        Transform OpeningObj = transform.FindChild("Opening");
        if ((bool)OpeningObj)
        {
            OpeningCtrl = OpeningObj.GetComponent<OpeningTextureControler>();;
        }

        // Falls back to the first UIScrollBar among the children; the bar starts hidden and Update
        // shows it only while data is still loading and the opening is done.
        if (null == LoadingBar)
        {
            LoadingBar = gameObject.GetComponentInChildren<UIScrollBar>();
        }

        if (null != LoadingBar)
        {
            LoadingBar.gameObject.SetActive(false);
        }
        // ready to read datatable
        UserData.GetInstance().ReadClientData();

        // init common ui manager
        CommonUIManager.GetInstance().Init();

        // init train
        TrainManager.GetInstance().Init();

        // init facebook
        if (GetFacebookLogin() == true)
        {
            FacebookInterface.FBInit();
        }
        
    }

    /// <summary>
    /// Cache filled by GetClient.
    /// </summary>
    static Client m_Client = null;

    /// <summary>
    /// Picks one of three toggles from the ping time: under 500 selects Toggle1, 500 to 1499
    /// selects Toggle2, 1500 or more selects Toggle3; e.g. 800 selects Toggle2. It returns early
    /// when the anchor is missing or inactive, so no toggle lookup happens while the indicator is
    /// hidden.
    /// </summary>
    void OnPingResponseTimeHandler(long ResponseTime)
    {

        if (NetworkUIAnchor == null)
        {
            return;
        }
        
        if (!NetworkUIAnchor.gameObject.activeSelf)
        {
            return;
		}

        if (ResponseTime < 500)
		{
            UIToggle toggle1 = GameObject.Find("Toggle1").GetComponent<UIToggle>();
            toggle1.value = true;
        }
		else if (ResponseTime < 1500)
        {
            UIToggle toggle2 = GameObject.Find("Toggle2").GetComponent<UIToggle>();
            toggle2.value = true;
        }
		else
		{
            UIToggle toggle3 = GameObject.Find("Toggle3").GetComponent<UIToggle>();
            toggle3.value = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_InitDate)
        {
            if (!BaseDataManager.GetInstance().GetReadyToUse())
            {
                if (null != LoadingBar)
                {
                    if (null == OpeningCtrl || OpeningCtrl.Finished)
                    {
                        LoadingBar.gameObject.SetActive(true);
                        // The bar size follows BaseDataManager's config loading progress.
                        LoadingBar.barSize = BaseDataManager.GetInstance().GetCurrentConfigProgress();
                    }
                }

                // Nothing else updates until base data is ready, not even fades or audio.
                return;
            }


            // init table lookup
            GameInit.InitTable(Game.GetInstance());

            // init string translator
            StringTranslator.OnInit();

            // init rank system
            RankSystem.GetInstance().OnInit();

            // init LevelSelect system
            LevelSelectSystem.GetInstance().OnInit();

            // Set before the remaining steps; the flag keeps this whole block to a single run.
            m_InitDate = true;

            GameObject Main = GameObject.Find("Main");
            // Needs a scene object named "Main" carrying PreLoadFont.
            Main.GetComponent<PreLoadFont>().OnRequest(string.Empty);

            CommonUIManager.GetInstance().InitUIScript();

            // The ping handler is attached only after the UI scripts are initialized, then the
            // version check starts.
            Game.GetInstance().GetGameClient().OnPingResponseTime += OnPingResponseTimeHandler;
            Game.GetInstance().GetGameClient().VerifyVersion();
        }

        if (null != LoadingBar)
        {
            LoadingBar.gameObject.SetActive(false);
        }

        // Fades and audio update even during the opening; the systems after the next check wait
        // for it to finish.
        MyFadeinoutSystem.GetInstance().OnUpdate();
        Audio.AudioManager.GetInstance().Update();

        if (null != OpeningCtrl && !OpeningCtrl.Finished)
        {
            return;
        }

        BaseDataManager.GetInstance().Update();
        FX.FXManager.GetInstance().Update();

        Game.GetInstance().Update();

        LevelSelectSystem.GetInstance().OnUpdate();

        // Looks the anchor up by name once; the lookup expects "NetworkGameObject" to exist.
        if (NetworkUIAnchor == null)
        {
            GameObject obj = GameObject.Find("NetworkGameObject");
            NetworkUIAnchor = obj.GetComponent<UIAnchor>();
        }
        
        // The network indicator is hidden in the PK select, PVP chapter and login stages;
        // elsewhere it shows only when no mask fade runs or a fade-out has finished, and hides
        // during any other fade. The activeSelf checks call SetActive only on a real change.
        if (Game.GetInstance().GetGameStage() == PKSelect.GetStage()
			|| Game.GetInstance().GetGameStage() == PVPChapterStage.GetStage()
			|| Game.GetInstance().GetGameStage() == LoginStage.GetStage() )
        {
            if (NetworkUIAnchor.gameObject.activeSelf)
            {
                NetworkUIAnchor.gameObject.SetActive(false);
            }
		}
		else if (MyFadeinoutSystem.GetInstance().GetMaskFadeinoutType == EMaskFadeinoutType.EFT_NONE
            || MyFadeinoutSystem.GetInstance().GetMaskFadeinoutType == EMaskFadeinoutType.EFT_MASK_FADE_OUT_FINISH)
        {
            if (!NetworkUIAnchor.gameObject.activeSelf)
            {
                NetworkUIAnchor.gameObject.SetActive(true);
            }
        }
        else
        {
            if (NetworkUIAnchor.gameObject.activeSelf)
            {
                NetworkUIAnchor.gameObject.SetActive(false);
            }
        }

        // While a level is loading the camera lookup is skipped; afterwards the anchor gets the
        // "UICamera" camera again if it has none.
        if (Application.isLoadingLevel == false)
        {
            if (NetworkUIAnchor && NetworkUIAnchor.uiCamera == null)
            {
                GameObject obj = GameObject.Find("UICamera");
                NetworkUIAnchor.uiCamera = obj.GetComponent<Camera>();
            }
        }
    }

    /// <summary>
    /// Subscribed in Awake; client commands arrive here and are ignored.
    /// </summary>
    public void OnClientCommand(Peldevio.Client Cnt, string[] CmdStringArray)
    {
    }

    void OnGUI()
    {
        Game.GetInstance().GUI();
    }

    /// <summary>
    /// Releases the systems set up in Start and Update, with Game.Shutdown last.
    /// </summary>
    void OnDestroy()
    {

        LevelSelectSystem.GetInstance().OnRelease();
        RankSystem.GetInstance().OnRelease();
        // release string translator
        StringTranslator.OnRelease();
        FX.FXManager.GetInstance().Release();
        Audio.AudioManager.GetInstance().Release();
        MyFadeinoutSystem.GetInstance().OnRelease();

        CommonUIManager.GetInstance().DeInit();
        TrainManager.GetInstance().DeInit();
        Game.GetInstance().Shutdown();
    }

    void OnLevelWasLoaded(int LevelID)
    {
        Game.GetInstance().OnLevelWasLoaded(LevelID);
    }

    private void LogUIEvent(string Tag, string Info)
    {
        if (m_TraceUIEvent)
        {
            PeldevioDebug.Log("UIEvent", "[" + Tag + "] " + Info);
        }
    }

    /// <summary>
    /// Returns "Panel.Object" when the object sits under a UIPanel, otherwise the object name, and
    /// an empty string for null; e.g. a button "Ok" under panel "Shop" gives "Shop.Ok". These names
    /// are the keys passed to UIEventManager.
    /// </summary>
    private string GetUIObjectName(GameObject UIObject)
    {
        if (null != UIObject)
        {

            UIPanel panel = NGUITools.FindInParents<UIPanel>(UIObject);
            if (null != panel)
            {
                m_CurentPanelName = panel.gameObject.name + "." + UIObject.name;
            }
            else
            {
                m_CurentPanelName = UIObject.name;
            }
        }
        else
        {
            m_CurentPanelName = string.Empty;
        }

        return m_CurentPanelName;
    }

    /// <summary>
    /// A click on a long-press-enabled object held 0.3 s or more fires only the long-press event.
    /// Otherwise it fires a click event, plus a checkbox event with the toggle value when the
    /// selected object has a UIToggle.
    /// </summary>
    void OnClick()
    {
        if (HandleLongPress(false))
        {
            return;
        }

        LogUIEvent("OnClick", "Target = " + GetUIObjectName(UICamera.currentTouch.current));
        UIEventManager.OnClickEvent.TriggerEvent(GetUIObjectName(UICamera.currentTouch.current));

        UIToggle toggle = UICamera.selectedObject.GetComponent<UIToggle>();
        if (toggle)
        {
            LogUIEvent("UIToggle", "Target = " + GetUIObjectName(UICamera.currentTouch.current) + " Value = " + toggle.value);
            UIEventManager.OnCheckBoxEvent.TriggerEvent(GetUIObjectName(UICamera.currentTouch.current), toggle.value);
        }
    }

    void OnSelect(bool Selected)
    {
        LogUIEvent("OnSelect", "Target = " + GetUIObjectName(UICamera.selectedObject) + " Value = " + Selected);
        UIEventManager.OnSelectEvent.TriggerEvent(GetUIObjectName(UICamera.selectedObject), Selected);

        // Losing selection on a UIInput sends its text, so text is reported when focus leaves the
        // field.
        UIInput input = UICamera.selectedObject.GetComponent<UIInput>();
        if (input && Selected == false)
        {
            UIEventManager.OnTextEvent.TriggerEvent(GetUIObjectName(UICamera.selectedObject), input.value);
        }
    }

    void OnHover(bool Hover)
    {
        LogUIEvent("OnHover", "Target = " + GetUIObjectName(UICamera.hoveredObject) + " Value = " + Hover);
        UIEventManager.OnHoverEvent.TriggerEvent(GetUIObjectName(UICamera.hoveredObject), Hover);
    }

    /// <summary>
    /// Pressing a slider sends a slider update instead of a press event; other presses send a press
    /// event, and a press-down starts the long-press timer.
    /// </summary>
    void OnPress(bool Press)
    {
        LogUIEvent("OnPress", "Target = " + GetUIObjectName(UICamera.currentTouch.pressed) + " Value = " + Press);

        UISlider slider = UICamera.currentTouch.pressed.GetComponent<UISlider>();
        if (slider && Press)
        {
            LogUIEvent("OnSliderUpdate", "Target = " + GetUIObjectName(UICamera.currentTouch.pressed) + " Value = " + slider.value);
            UIEventManager.OnSliderUpdateEvent.TriggerEvent(GetUIObjectName(UICamera.currentTouch.pressed), slider.value);
        }
        else
        {
            UIEventManager.OnPressEvent.TriggerEvent(GetUIObjectName(UICamera.currentTouch.pressed), Press);

            if (Press)
            {
                HandleLongPress(true);
            }
        }
    }

    void OnDrag(Vector2 Delta)
    {
        LogUIEvent("OnDrag", "Target = " + UICamera.currentTouch.pressed.name + " Value = " + Delta.ToString());
        UIEventManager.OnDragEvent.TriggerEvent(GetUIObjectName(UICamera.currentTouch.pressed), Delta);

        // A drag on a slider's child reports the parent slider's value under the parent's plain
        // name, not the panel-prefixed name from GetUIObjectName.
        if (null != UICamera.currentTouch.pressed.transform.parent)
        {
            UISlider slider = UICamera.currentTouch.pressed.transform.parent.GetComponent<UISlider>();
            if (slider)
            {
                LogUIEvent("OnSliderUpdate", "Target = " + UICamera.currentTouch.pressed.transform.parent.name + " Value = " + slider.value);
                UIEventManager.OnSliderUpdateEvent.TriggerEvent(UICamera.currentTouch.pressed.transform.parent.name, slider.value);
            }
        }
    }

    /// <summary>
    /// Time of the last press-down on a long-press-enabled object, read when the click arrives.
    /// </summary>
    float m_fLongPressStartTime;
    /// <summary>
    /// With true it records the press time and returns false; with false it returns true only when
    /// the elapsed time reaches the interval. Objects for which UIManager disallows long press
    /// always return false.
    /// </summary>
    bool HandleLongPress(bool bStart)
    {
        GameObject TriggerObject = UICamera.currentTouch.current;

        if (!UI.UIManager.IsEnableLongPress(TriggerObject))
        {
            return false;
        }

        if (bStart)
        {
            m_fLongPressStartTime = Time.time;
        }
        else // FOR LONG PRESS
        {
            float CurrTime = Time.time;
            if (CurrTime - m_fLongPressStartTime >= m_fLongPressIntervalTime)
            {
                LogUIEvent("HandleLongPress", "Target = " + GetUIObjectName(TriggerObject));
                UIEventManager.OnLongPressEvent.TriggerEvent(GetUIObjectName(TriggerObject));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Caches the Client found on "Main"; returns null without caching when that object does not
    /// exist, so a later call tries again.
    /// </summary>
    static Client GetClient()
    {
        if (null != m_Client)
        {
            return m_Client;
        }
        GameObject MainObject = GameObject.Find("Main");
        if (null == MainObject)
        {
            return null;
        }
        m_Client = MainObject.GetComponent<Client>();
        return m_Client;
    }

    /// <summary>
    /// Each config getter returns a MainConfig field, or a fallback when GetInstance returns null:
    /// false for flags, an empty string for the version name.
    /// </summary>
    public static bool IsDebugQuickInput()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return false;
        }
        return Config.m_DebugQuickInputAccount;
    }

    public static bool IsDebugShowVersionName()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return false;
        }
        return Config.m_DebugShowVersionName;
    }

    public static string GetDebugVersionName()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return string.Empty;
        }
        return Config.m_DebugVersionName;
    }

    public static bool IsDebugShowLogBtn()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return false;
        }
        return Config.m_DebugShowLogBtn;
    }

    /// <summary>
    /// Falls back to ECV_MAX, which matches no real country.
    /// </summary>
    public static ECountryVersion GetCountryVersion()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return ECountryVersion.ECV_MAX;
        }
        return Config.m_CountryVersion;
    }

    /// <summary>
    /// Falls back to ELVMOGU.
    /// </summary>
    public static ELoginVersion GetLoginVersion()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return ELoginVersion.ELVMOGU;
        }
        return Config.m_LoginVersion;
    }

    /// <summary>
    /// Falls back to ECV_QUAMEZO_INSIDE.
    /// </summary>
    public static EConfigVersion GetConfigVersion()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return EConfigVersion.ECV_QUAMEZO_INSIDE;
        }
        return Config.m_ConfigVersion;
    }

    /// <summary>
    /// Start calls FBInit only when this returns true.
    /// </summary>
    public static bool GetFacebookLogin()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return false;
        }
        return Config.m_FacebookLogin;
    }

    public static bool GetDownloadAsset()
    {
        MainConfig Config = MainConfig.GetInstance();
        if (null == Config)
        {
            return false;
        }
        return Config.m_DownloadAsset;
    }
}
