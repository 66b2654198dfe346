/*
 * Runs the client's main loop as a single shared Game instance. Startup reads the gateway list
 * from an XML config, creates and connects the game client, registers game systems and starts the
 * move to the login stage. Stage changes go through a screen mask: ChangeStage records the target
 * and starts a fade-in, and Update swaps stages once the mask has covered the screen. Update then
 * waits for level loading to finish before fading back out. Client state changes arrive through
 * OnStateChange and turn into stage changes. Static helpers create NGUI prefabs under a named
 * parent and point their anchors and stretches at that parent's camera.
 */
using Common_Wrap;
using FX;
using ClientComponents;
using EntityLibrary;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System;

#region : Class Game System
/// <summary>
/// Lifecycle contract for a game system. Game calls OnStartUp and OnShutdown on every registered
/// system. It calls OnUpdate, OnGUI and OnEnterStage only while Active is true. OnLeaveStage is
/// called during a stage swap on systems that were active, after Active has been cleared.
/// </summary>
public abstract class IGameSystem
{
    // Event
    public abstract void OnStartUp();
    public abstract void OnUpdate();
    public abstract void OnShutdown();
    public abstract void OnGUI();
    public abstract void OnEnterStage();
    public abstract void OnLeaveStage();

    // Spec
    public bool Active { get; set; }
}
#endregion

/// <summary>
/// Empty stage that Game holds before the first real stage is entered, so m_CurrentStage is never
/// null. Shutdown also switches to it.
/// </summary>
internal class NullGameStage : IGameStage
{
    // Event
    public NullGameStage()
    {
    }
    public void OnEnter()
    {
    }
    public void OnUpdate()
    {
    }
    public void OnLeave()
    {
    }
    public void OnGUI()
    {
    }
    public void OnLevelLoaded()
    {
    }
}

public class Game
{
    #region : Spec
    /// <summary>
    /// Index of the next free slot in m_GameSystemArray. Slots at or past this index stay null,
    /// which is why every loop over the array checks for null.
    /// </summary>
    int m_GameSystemCounter = 0;
    const int MAX_GAME_SYSTEM_SIZE = 32;

    /// <summary>
    /// Fixed capacity: AddGameSystem does not check bounds, so registering a 33rd system throws
    /// IndexOutOfRangeException.
    /// </summary>
    IGameSystem[] m_GameSystemArray = new IGameSystem[MAX_GAME_SYSTEM_SIZE];
    IGameStage m_CurrentStage;
    /// <summary>
    /// Stage requested by the last ChangeStage call. It becomes m_CurrentStage only when the
    /// fade-in mask reports it is finished.
    /// </summary>
    IGameStage m_WaitStage;
    NullGameStage m_NullGameStage = new NullGameStage();
    GameClient m_GameClient;

    /// <summary>
    /// Last failure-type state seen by OnStateChange. The initial ECS_MAX matches none of the
    /// failure states, so the first disconnect is never suppressed.
    /// </summary>
    public Peldevio.Client.EClientState m_CurrentStateName = Peldevio.Client.EClientState.ECS_MAX;

    public class Address
    {
        public string IP { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// Filled in XML order by LoadConfig. Only the first entry is ever read, by GetGatewayAddress.
    /// </summary>
    List<Address> m_GatewayAddressContainer = new List<Address>();

    /// <summary>
    /// FADEIN means Game is waiting for the mask to cover the screen before swapping stages.
    /// FADEOUT means it is waiting for level loading and the fade system before uncovering. NONE is
    /// a normal frame.
    /// </summary>
    private enum EChangeStageFadeinoutType
    {
        ECSFT_FADEIN = 0,
        ECSFT_FADEOUT = 1,
        ECSFT_NONE = 2,
    }

    EChangeStageFadeinoutType m_CurrectFadeinoutType = EChangeStageFadeinoutType.ECSFT_NONE;
    #endregion

    public Game()
    {
        // Start from the empty stage so Update, GUI and OnLevelWasLoaded can call stage methods
        // before Startup has chosen a real stage.
        m_CurrentStage = m_NullGameStage;
    }

    /// <summary>
    /// Returns the first configured gateway. If the config produced none, it logs and returns an
    /// Address whose IP is null and Port is 0, and Startup then passes these to Connect.
    /// </summary>
    public Address GetGatewayAddress()
    {
        if(m_GatewayAddressContainer.Count>0)
        {
            return m_GatewayAddressContainer[0];
        }

        Debug.LogError("GatewayAddress container is empty!");
        return new Address();
    }

    #region : Interface
    public IGameStage GetGameStage()
    {
        return m_CurrentStage;
    }
    public ClientComponents.GameClient GetGameClient()
    {
        return m_GameClient;
    }
    #endregion

    #region : Singleton
    /// <summary>
    /// Created when the class is first used, so GetInstance never returns null. All static UI
    /// helpers and game systems reach the running game through it.
    /// </summary>
    static Game s_Instance = new Game();
    public static Game GetInstance()
    {
        return s_Instance;
    }
    #endregion

    #region : UI Utility
    /// <summary>
    /// Attaches the UI under the object named "UICamera".
    /// </summary>
    public static GameObject OpenUI(string strFileName, bool bVisible)
    {
        return OpenUI("UICamera", strFileName, bVisible);
    }

    public static GameObject OpenUIAtMain(string strFileName, bool bVisible)
    {
        return OpenUI("Main/UI", strFileName, bVisible);
    }

    /// <summary>
    /// Returns null if the parent cannot be found, if the prefab fails to load (this case is
    /// logged), or if instantiation yields nothing. GameObject.Find only returns active objects, so
    /// an inactive parent counts as missing. The cast throws InvalidCastException if the loaded
    /// asset is not a GameObject.
    /// </summary>
    public static GameObject OpenUI(
        string sAttachObjName, 
        string strFileName, 
        bool bVisible)
    {
        GameObject UIAttachedObj = GameObject.Find(sAttachObjName);
        // The asset is loaded before the parent check, so a missing parent still costs a load.
        UnityEngine.Object UIObject = BaseDataManager.GetInstance().GetUI(strFileName);

        if (UIAttachedObj == null || UIAttachedObj.transform == null)
            return null;

        if (UIObject != null)
        {
            GameObject GameObject = (GameObject)UnityEngine.Object.Instantiate(UIObject);

            if (GameObject && GameObject.transform)
            {
                // Setting transform.parent keeps the world transform, which is why local position
                // and scale are reset further down.
                GameObject.transform.parent = UIAttachedObj.transform;

                UIAnchor uiAnchor = GameObject.GetComponent<UIAnchor>();
                if ( null != uiAnchor )
                {
                    // NGUI anchors and stretches compute placement from a camera. The parent's
                    // Camera component is used, and this can be null if the parent has none.
                    uiAnchor.uiCamera = UIAttachedObj.GetComponent<Camera>();
                }

                // Any scene object named "BagUIAnchor" is re-pointed at this parent's camera every
                // time any UI is opened, not only when the bag UI is opened.
                GameObject uiAnchorFoBagEntryButton = GameObject.Find("BagUIAnchor");
                if(null != uiAnchorFoBagEntryButton)
                {
                    UIAnchor uiAnchorOfBag = uiAnchorFoBagEntryButton.GetComponent<UIAnchor>();
                    if ( null != uiAnchorOfBag )
                    {
                        uiAnchorOfBag.uiCamera = UIAttachedObj.GetComponent<Camera>();
                    }                   
                }
                
                GameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                GameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                UIStretch[] uiStrecthes = GameObject.GetComponentsInChildren<UIStretch>();
                foreach ( UIStretch uistrech in uiStrecthes )
                {
                    uistrech.uiCamera = UIAttachedObj.GetComponent<Camera>();
                }

                // SetActive is called only when the state differs, so a prefab already in the
                // requested state is left untouched.
                if (NGUITools.GetActive(GameObject) != bVisible)
                    NGUITools.SetActive(GameObject, bVisible);

                return GameObject;
            }
        }
        else
        {
            Debug.LogError("Game OpenUI() Resources Load " + strFileName + " UI fail");
        }

        return null;
    }

    /// <summary>
    /// 3D variant: the UI is parented under "Main Camera" with only its local position reset. Its
    /// scale and rotation stay as the prefab had them, and no NGUI anchors are wired. Visibility
    /// uses plain SetActive rather than NGUITools.
    /// </summary>
    public static GameObject Open3DUI(string strFileName, bool bVisible)
    {
        GameObject UICameraObj = GameObject.Find("Main Camera");

        if (UICameraObj == null)
            return null;

        UnityEngine.Object UIObject = BaseDataManager.GetInstance().GetUI(strFileName);

        if (UIObject)
        {
            GameObject UIObject3d = (GameObject)UnityEngine.Object.Instantiate(UIObject);

            if (UIObject3d)
            {
                UIObject3d.transform.parent = UICameraObj.transform;
                UIObject3d.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

                if (UIObject3d.activeSelf != bVisible)
                    UIObject3d.SetActive(bVisible);

                return UIObject3d;
            }
        }
        else
        {
            Debug.LogError("Game Open3DUI() Resources Load " + strFileName + " UI fail");
        }

        return null;
    }

    /// <summary>
    /// Finds the target by GameObject name through GameObject.Find. That only sees active objects,
    /// so a hidden UI is not found and false is returned.
    /// </summary>
    public static bool CloseUI(string strFileName)
    {
        GameObject UIObject = GameObject.Find(strFileName);

        if (UIObject == null)
            return false;

        NGUITools.Destroy(UIObject);
        return true;
    }

    /// <summary>
    /// Destroys through NGUITools, matching OpenUI. The 3D variant below uses plain Object.Destroy.
    /// </summary>
    public static bool CloseUI(GameObject UIGameObject )
    {
        if ( null == UIGameObject )
            return false;

        NGUITools.Destroy(UIGameObject);
        return true;
    }

    public static bool Close3DUI(GameObject UIGameObject)
    {
        if ( null == UIGameObject )
            return false;

        UnityEngine.Object.Destroy(UIGameObject);
        return true;
    }

    /// <summary>
    /// Returns false only for a null object. Otherwise it returns true whether or not the state
    /// changed.
    /// </summary>
    public static bool VisibleUI(GameObject UIGameObject, bool bVisible)
    {
        if ( null == UIGameObject )
            return false;

        NGUITools.SetActive( UIGameObject, bVisible );
        return true;
    }

    public static bool IsVisibleUI(GameObject UIGameObject)
    {
        if (null == UIGameObject)
            return false;

        return NGUITools.GetActive(UIGameObject);
    }
    #endregion

    /// <summary>
    /// Chooses the config resource by login version, then by config version. Any combination not
    /// listed keeps "Config.xml". Each Gateway element must have IP and Port attributes: a missing
    /// one makes GetNamedItem return null and the Value access throws, and a non-numeric Port makes
    /// int.Parse throw FormatException. Calling this twice would append the same gateways again.
    /// </summary>
    private void LoadConfig()
    {
		string XMLFileName = "Config.xml";
		switch (Client.GetLoginVersion())
		{
			case ELoginVersion.ELVMOGU:
				{
					switch (Client.GetConfigVersion())
					{
						case EConfigVersion.ECV_QUAMEZO_INSIDE:
							XMLFileName = "Quamezo_Quamezo03_InsideConfig.xml";
							break;
						case EConfigVersion.ECV_QUAMEZO_OUTSIDE:
							XMLFileName = "Quamezo_Quamezo03_OutsideConfig.xml";
							break;
						case EConfigVersion.ECV_OPERATOR_OUTSIDE:
							XMLFileName = "Quamezo_Operator_OutsideConfig.xml";
							break;
					}
				}
				break;
			case ELoginVersion.ELVCOOLGW:
				{
					switch (Client.GetConfigVersion())
					{
						case EConfigVersion.ECV_QUAMEZO_INSIDE:
							XMLFileName = "Coolgw_Quamezo03_InsideConfig.xml";
							break;
						case EConfigVersion.ECV_QUAMEZO_OUTSIDE:
							XMLFileName = "Coolgw_Quamezo03_OutsideConfig.xml";
							break;
						case EConfigVersion.ECV_OPERATOR_OUTSIDE:
							XMLFileName = "Coolgw_Operator_OutsideConfig.xml";
							break;
					}
				}
				break;
			case ELoginVersion.ELV_ALVIRO:
				{
					switch (Client.GetConfigVersion())
					{
						case EConfigVersion.ECV_QUAMEZO_INSIDE:
							XMLFileName = "Config/AlviRo/Quamezo03/Inside/Config.xml";
							break;
						case EConfigVersion.ECV_QUAMEZO_OUTSIDE:
							XMLFileName = "Config/AlviRo/Quamezo03/Outside/Config.xml";
							break;
						case EConfigVersion.ECV_OPERATOR_OUTSIDE:
							XMLFileName = "Config/AlviRo/Operator/Outside/Config.xml";
							break;
					}
				}
				break;
			default:
				break;
		}
		TextAsset TextAsset = Resources.Load(XMLFileName) as TextAsset;

		// On a missing resource the gateway list stays empty. Startup still continues and connects
		// with GetGatewayAddress's empty Address.
		if (TextAsset == null)
        {
            Debug.LogError("Config.xml load error!");
            return;
        }

        XmlDocument XMLDocument = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the XML are not fetched.
        XMLDocument.XmlResolver = null;
        XMLDocument.LoadXml(TextAsset.text);

        XmlNodeList XMLGatewayNodeList = XMLDocument.SelectNodes("Config/GatewayList/Gateway");

        foreach (XmlNode XMLNode in XMLGatewayNodeList)
        {
            Address ServerAddress = new Address();
            ServerAddress.IP = XMLNode.Attributes.GetNamedItem("IP").Value;
            ServerAddress.Port = int.Parse( XMLNode.Attributes.GetNamedItem("Port").Value );

            m_GatewayAddressContainer.Add(ServerAddress);
        }
    }

    #region : GameSystem
    /// <summary>
    /// Registers the system inactive. Each system activates itself later, for example in OnStartUp.
    /// Systems are never removed, and the same instance can be added twice.
    /// </summary>
    public void AddGameSystem(IGameSystem GameSys)
    {
        GameSys.Active = false;
        m_GameSystemArray[m_GameSystemCounter] = GameSys;
        m_GameSystemCounter++;
    }
    #endregion

    /// <summary>
    /// Maps client state changes to game actions. Failure-type states are recorded in
    /// m_CurrentStateName. A disconnect that follows an already recorded failure returns early, so
    /// HandleFailState is not called again. For example, AUTHENTICATION_FAIL then DISCONNECTED
    /// leaves m_CurrentStateName at AUTHENTICATION_FAIL and skips the second handling.
    /// CONNECTION_FAIL is recorded but also skips HandleFailState.
    /// </summary>
    private void OnStateChange(Peldevio.Client ClientInst, Peldevio.Client.EClientState State)
    {
        Debug.Log( "GameStateChange " + State.ToString() );

        if (State == Peldevio.Client.EClientState.ECS_CONNECTED)
        {
            Peldevio.PeldevioDebug.Log("Game", "Try login!");
        }

        if (State == Peldevio.Client.EClientState.ECS_AUTHENTICATION_SUCCESS)
        {
            // temp, end welcome scene
            ClientInst.SelectCharacter();
        }

        if (State == Peldevio.Client.EClientState.ECS_CREATE_CHARACTER)
        {
            ChangeStage(CharacterCreateStage.GetStage());
        }

        if (State == Peldevio.Client.EClientState.ECS_LOGIN)
        {
            ChangeStage(TownStage.GetStage());
        }

        if (State == Peldevio.Client.EClientState.ECS_CONNECTION_FAIL ||
            State == Peldevio.Client.EClientState.ECS_DISCONNECTED ||
            State == Peldevio.Client.EClientState.ECS_MULTI_LOGIN ||
            State == Peldevio.Client.EClientState.ECS_AUTHENTICATION_FAIL ||
            State == Peldevio.Client.EClientState.ECS_AUTHENTICATION_FROZEN ||
            State == Peldevio.Client.EClientState.ECS_AUTHENTICATION_LOCK)
        {
            // HACK:ECS_DISCONNECTED、ECS_CONNECTION_FAIL在后发生时不提示 
            if (State == Peldevio.Client.EClientState.ECS_DISCONNECTED)
            {
                if(m_CurrentStateName == Peldevio.Client.EClientState.ECS_CONNECTION_FAIL || 
                    m_CurrentStateName == Peldevio.Client.EClientState.ECS_MULTI_LOGIN ||
                    m_CurrentStateName == Peldevio.Client.EClientState.ECS_AUTHENTICATION_FAIL ||
                    m_CurrentStateName == Peldevio.Client.EClientState.ECS_AUTHENTICATION_FROZEN ||
                    m_CurrentStateName == Peldevio.Client.EClientState.ECS_AUTHENTICATION_LOCK)
                {
                    return;
                }
            }

            // Reached for every listed failure state, and for a disconnect only when the previous
            // recorded state was not one of the listed failures.
            m_CurrentStateName = State;
        }

        // This branch runs for every state except ECS_CONNECTION_FAIL, success states included,
        // unless the disconnect check above returned first.
        if (State!=Peldevio.Client.EClientState.ECS_CONNECTION_FAIL)
        {
            LoginStage.GetStage().HandleFailState();
        }
    }

    /// <summary>
    /// Order matters here. The config must load before GetGatewayAddress reads it. The state
    /// handler is attached before Init and Connect, so their state changes reach OnStateChange.
    /// Systems are registered before the OnStartUp loop, and that loop runs after m_GameClient is
    /// set because HonorGameSystem reads it. ChangeStage only starts the fade, so
    /// LoginStage.OnEnter runs in a later Update.
    /// </summary>
    public void Startup()
    {
        LoadConfig();

        EntityLibrary.Initialization.Init();
        m_GameClient = ClientComponents.ClientFactory.CreateGameClient();
        m_GameClient.OnStateChange += OnStateChange;
        m_GameClient.Init();

        Address ServerAddress = GetGatewayAddress();
        m_GameClient.Connect(ServerAddress.IP, ServerAddress.Port);

        GameInit.InitGameSystem(this);

        ChangeStage(LoginStage.GetStage());

        foreach (IGameSystem GameSys in m_GameSystemArray)
        {
            if (GameSys != null)
                GameSys.OnStartUp();
        }
    }

    /// <summary>
    /// Each call runs one phase. During fade-in, nothing changes until the mask reports finished.
    /// After fade-in, the stage swap happens. During fade-out, Game waits for level loading and the
    /// fade system. Only when the type is NONE do the stage and systems update. The client updates
    /// on every frame except the swap frame and the frame that starts fade-out, both of which
    /// return early.
    /// </summary>
    public void Update()
    {
        // MaskFadeinout        
        if (m_CurrectFadeinoutType == EChangeStageFadeinoutType.ECSFT_FADEIN)
        {
            if (MyFadeinoutSystem.GetInstance().GetMaskFadeinoutType == EMaskFadeinoutType.EFT_MASK_FADE_IN_FINISH)
            {
                // old stage game sys leave
                foreach (IGameSystem GameSys in m_GameSystemArray)
                {
                    if (GameSys != null && GameSys.Active)
                    {
                        GameSys.Active = false;
                        // Active is cleared before OnLeaveStage. A system that wants OnEnterStage
                        // must set itself active again during OnLeaveStage, as HonorGameSystem
                        // does, or the enter loop below skips it.
                        GameSys.OnLeaveStage();
                    }
                }

                // old stage leave.
                m_CurrentStage.OnLeave();

                // when change stage, fadeout!
                if (m_WaitStage == FailStage.GetStage())
                {
                    // Entering FailStage skips the fade-out phase, so no fade-out is requested for
                    // it.
                    m_CurrectFadeinoutType = EChangeStageFadeinoutType.ECSFT_NONE;
                }
                else
                {
                    m_CurrectFadeinoutType = EChangeStageFadeinoutType.ECSFT_FADEOUT;
                }

                // enter stage
                m_CurrentStage = m_WaitStage;
                // The new stage is entered in the same frame the old one left, while the mask
                // still covers the screen.
                m_CurrentStage.OnEnter();

                // new stage game sys enter
                foreach (IGameSystem GameSys in m_GameSystemArray)
                {
                    // Only systems that set Active again during their own OnLeaveStage, or during
                    // the new stage's OnEnter, get here, because the leave loop cleared every
                    // active flag.
                    if (GameSys != null && GameSys.Active)
                    {
                        GameSys.OnEnterStage();
                    }
                }

                return;
            }
        }
        else if (m_CurrectFadeinoutType == EChangeStageFadeinoutType.ECSFT_FADEOUT)
        {
            // Fade-out is held back while a level is still loading, so a scene loaded by the new
            // stage's OnEnter is not revealed half-built.
            if (!Application.isLoadingLevel)
            {
                if (MyFadeinoutSystem.GetInstance().GetReadToUse())
                {
                    MyFadeinoutSystem.GetInstance().SetMaskFadeinoutType(EMaskFadeinoutType.EFT_MASK_FADE_OUT);
                    m_CurrectFadeinoutType = EChangeStageFadeinoutType.ECSFT_NONE;

                    return;
                }
            }
        }

        // end

        m_GameClient.Update();

        // While any fade is pending, stages and systems do not update, but the client above still
        // processes network state.
        if (m_CurrectFadeinoutType != EChangeStageFadeinoutType.ECSFT_NONE)
            return;

        m_CurrentStage.OnUpdate();

        foreach (IGameSystem GameSys in m_GameSystemArray)
        {
            if (GameSys != null && GameSys.Active)
                GameSys.OnUpdate();
        }

        if (Application.isLoadingLevel == false)
        {
            // Automatic return to login after a disconnect. Because this sits after the fade
            // check, it cannot fire again while its own ChangeStage fade is in progress.
            if (GetGameClient().CurrentState == Peldevio.Client.EClientState.ECS_DISCONNECTED && LoginStage.GetStage() != m_CurrentStage)
            {
                ChangeStage(LoginStage.GetStage());
            }
        }
    }

    /// <summary>
    /// Not gated by the fade state, so the current stage and active systems draw GUI even during a
    /// fade.
    /// </summary>
    public void GUI()
    {
        m_CurrentStage.OnGUI();

        foreach (IGameSystem GameSys in m_GameSystemArray)
        {
            if (GameSys != null && GameSys.Active)
                GameSys.OnGUI();
        }
    }

    /// <summary>
    /// ChangeStage only queues the null stage and starts the fade. The current stage's OnLeave and
    /// the systems' OnLeaveStage run only in a later Update. OnShutdown is called on every
    /// registered system whether or not it is active.
    /// </summary>
    public void Shutdown()
    {
        GameInit.DeInitGameSystem();
        ChangeStage(m_NullGameStage);

        foreach (IGameSystem GameSys in m_GameSystemArray)
        {
            if (GameSys != null)
                GameSys.OnShutdown();
        }

        m_GameClient.Close();

         Application.Quit();
    }

    /// <summary>
    /// A second call before the fade-in finishes replaces m_WaitStage, so only the last requested
    /// stage is entered. A null argument throws at ToString. Effects are released immediately,
    /// before the screen is covered.
    /// </summary>
    public void ChangeStage(IGameStage GameStage)
    {
        Debug.Log("Game ChangeStage:" + GameStage.ToString());

        FXManager.GetInstance().Release();

        m_WaitStage = GameStage;
        MyFadeinoutSystem.GetInstance().SetMaskFadeinoutType(EMaskFadeinoutType.EFT_MASK_FADE_IN);
        m_CurrectFadeinoutType = EChangeStageFadeinoutType.ECSFT_FADEIN;
    }

    /// <summary>
    /// The level index is not used. During a fade the notification goes to the stage still current,
    /// which may be the one being left.
    /// </summary>
    public void OnLevelWasLoaded(int LevelID)
    {
        m_CurrentStage.OnLevelLoaded();
    }
}

/// <summary>
/// Static setup helpers used by Game: table loading and game system registration.
/// </summary>
public class GameInit
{
    /// <summary>
    /// Loads each table on its own. A failed load is logged and loading goes on with the next
    /// table, so later code may run with some tables missing.
    /// </summary>
    public static void InitTable(Game GameInstance)
    {
        if (!EntityLibrary.TableManager.LoadNpcTable(TableLoader.GetTableMemoryStream("Npc")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadNpcTable fail");
        }

        if (!EntityLibrary.TableManager.LoadParameterTable(TableLoader.GetTableMemoryStream("Parameter")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadParameterTable fail");
        }

        if (!EntityLibrary.TableManager.LoadAvatarEventsTable(TableLoader.GetTableMemoryStream("AvatarEvents")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadAvatarEventsTable fail");
        }

        if (!EntityLibrary.TableManager.LoadEquipmentDetailTable(TableLoader.GetTableMemoryStream("EquipmentDetail")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadEquipmentDetailTable fail");
        }

        if (!EntityLibrary.TableManager.LoadItemTemplateTable(TableLoader.GetTableMemoryStream("ItemTemplate")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadItemTemplateTable fail");
        }

		if (!EntityLibrary.TableManager.LoadCreateCharacterTable(TableLoader.GetTableMemoryStream("CreateCharacter")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadCreateCharacterTable fail");
		}

        if (!EntityLibrary.TableManager.LoadPlayerAttributeTable(TableLoader.GetTableMemoryStream("PlayerAttribute")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadPlayerAttributeTable fail");
        }

		if (!EntityLibrary.TableManager.LoadLevelTable(TableLoader.GetTableMemoryStream("Level")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadLevelTable fail");
		}

		if (!EntityLibrary.TableManager.LoadMapTable(TableLoader.GetTableMemoryStream("Map")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadMapTable fail");
		}

		if (!EntityLibrary.TableManager.LoadStaticStringTable(TableLoader.GetTableMemoryStream("StaticString")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadStaticStringTable fail");
		}

		if (!EntityLibrary.TableManager.LoadGuideTable(TableLoader.GetTableMemoryStream("Guide")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadGuideTable fail");
		}

		if (!EntityLibrary.TableManager.LoadSocietyGiftTable(TableLoader.GetTableMemoryStream("SocietyGift")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadSocietyGiftTable fail");
		}

		if (!EntityLibrary.TableManager.LoadScholarshipTable(TableLoader.GetTableMemoryStream("Scholarship")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadScholarshipTable fail");
		}

		if (!EntityLibrary.TableManager.LoadUIEvaluateTable(TableLoader.GetTableMemoryStream("UIEvaluate")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadUIEvaluateTable fail");
		}

		if (!EntityLibrary.TableManager.LoadAchievementTemplateTable(TableLoader.GetTableMemoryStream("AchievementTemplate")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadAchievementTemplateTable fail");
		}

		if (!EntityLibrary.TableManager.LoadCurrencyTable(TableLoader.GetTableMemoryStream("Currency")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadCurrencyTable fail");
		}

		if (!EntityLibrary.TableManager.LoadEnergyPriceTable(TableLoader.GetTableMemoryStream("EnergyPrice")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadEnergyPriceTable fail");
		}

		if (!EntityLibrary.TableManager.LoadGemPriceTable(TableLoader.GetTableMemoryStream("GemPrice")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadGemPriceTable fail");
		}

		if (!EntityLibrary.TableManager.LoadRandomnameTable(TableLoader.GetTableMemoryStream("Randomname")))
		{
			Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadRandomnameTable fail");
		}
        if (!EntityLibrary.TableManager.LoadLoginGiftTable(TableLoader.GetTableMemoryStream("LoginGift")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadLoginGiftTable fail");
        }

        if (!EntityLibrary.TableManager.LoadFilteringTable(TableLoader.GetTableMemoryStream("Filtering")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadFilteringTable fail");
        }

        if (!EntityLibrary.TableManager.LoadTrainQuestionTable(TableLoader.GetTableMemoryStream("TrainQuestion")))
        {
            Peldevio.PeldevioDebug.Error("GameInit", "InitTable, LoadTrainQuestionTable fail");
        }
    }

    #region : GameSystem Init
    /// <summary>
    /// Calls OnInit on the three fight stages, then registers two systems, leaving thirty of the
    /// thirty-two slots free.
    /// </summary>
    public static void InitGameSystem(Game GameInstance)
    {    
        FightingStage.GetStage().OnInit();
        TrainFightStage.GetStage().OnInit();
        PKFightingStage.GetStage().OnInit();

        GameInstance.AddGameSystem(new HonorGameSystem());
        GameInstance.AddGameSystem(new LoginGiftUISystem());
    }

    /// <summary>
    /// Calls the stage de-init hooks in the same order as InitGameSystem. The registered systems
    /// stay in Game's array.
    /// </summary>
    public static void DeInitGameSystem()
    {
        FightingStage.GetStage().OnDeInit();
        TrainFightStage.GetStage().OnDeInit();
        PKFightingStage.GetStage().OnDeInit();
    }
    #endregion
}

#region: HonorGameSystem
/// <summary>
/// Listens to the town's achievement-complete event from startup to shutdown and queues each
/// achievement ID for a message box.
/// </summary>
public class HonorGameSystem : IGameSystem
{
    /// <summary>
    /// Prefix passed to PeldevioDebug.Log for this system's messages.
    /// </summary>
    private const string LOG_SCOPE = "HornorGameSystem ";
    public List<Peldevio.EntityEvent> EventList = new List<Peldevio.EntityEvent>();

    /// <summary>
    /// Runs after GetGameClient is set in Startup, so Town can be read here. Setting Active makes
    /// the system eligible for stage enter calls.
    /// </summary>
    public override void OnStartUp()
    {
        Active = true;

        Game.GetInstance().GetGameClient().Town.OnCompleteAchievementEvent += OnCompleteAchivementEvent;
    }

    public override void OnUpdate()
    {
    }

    /// <summary>
    /// Unsubscribes the same handler that OnStartUp attached, so the client does not keep calling
    /// into this system after shutdown.
    /// </summary>
    public override void OnShutdown()
    {
        Game.GetInstance().GetGameClient().Town.OnCompleteAchievementEvent -= OnCompleteAchivementEvent;
    }

    public override void OnGUI()
    {
    }

    public override void OnEnterStage()
    {
        Register();
    }

    public override void OnLeaveStage()
    {
        // Re-activating here keeps the system active across stage swaps, because Game clears
        // Active just before calling this method.
        Active = true;
        UnRegister();
    }

    private void Register()
    {
        
    }

    private void UnRegister()
    {
        
    }

    // 成就
    private void OnCompleteAchivementEvent(Peldevio.EntityEvent EntEvent)
    {
        // If the cast yields null, the event is ignored; otherwise only its AchievementID is
        // passed on.
        EntityLibrary.TownNotifyCompleteAchievementEvent TownCompleteAchievementEvent =
            EntEvent.CastTo<EntityLibrary.TownNotifyCompleteAchievementEvent>();

        if (TownCompleteAchievementEvent == null)
        {
            return;
        }

        // add msgbox achievement ID.
        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnCompleteAchivementEvent: AchievementID=" + TownCompleteAchievementEvent.AchievementID);
        // The ID is added to CommonUIManager's achievement message box list.
        CommonUIManager.GetInstance().AddMsgboxAchievementIDList(TownCompleteAchievementEvent.AchievementID);
        
    }

    // 天梯
    private void OnRankEvent(Peldevio.EntityEvent EntEvent)
    {
    }

    // 奖学
    private void OnScholarshipEvent(Peldevio.EntityEvent EntEvent)
    {
    }
}
#endregion
