/*
 * Runs the town screen as a singleton game stage. OnEnter loads the Town scene and hooks
 * TownComponent and click events. Each frame, OnUpdate finds scene objects lazily, starts the
 * nested panels, binds the player entity and scrolls the backgrounds. OnLeave unhooks everything
 * and calls Release. Dragging the town selector sets m_strCurrentTownName, and the three menu
 * buttons branch on the digit that name contains. The nested PlayerInfo, SellBuyUI, StoreBuyUI and
 * BagUI classes follow a Begin/Leave cycle over cached widgets and TownComponent events, while an
 * enabled TrainManager can swallow button presses and advances its program flags as towns are
 * centered.
 */
using System;
using System.Collections.Generic;
using Peldevio;
using Peldevio.IO;
using Peldevio.IO.NER;
using Peldevio.IO.NERG;
using EntityLibrary;
using ClientComponents;
using MessageLibrary;
using QuamezoMessageLibrary;
using UI;
using UnityEngine;

public class TownStage : IGameStage
{
    /// <summary>
    /// Tag passed to the PeldevioDebug calls of this class and of SellBuyUI, which uses it without
    /// declaring its own; StoreBuyUI and BagUI shadow it with their own constant.
    /// </summary>
    const string LOG_SCOP = "TownStage";

    /// <summary>
    /// Period in seconds between rechecks of whether activity and verification levels exist;
    /// OnUpdate adds Time.deltaTime to m_ActivityButtonTimer and m_VerificationButtonTimer and
    /// compares them against these values.
    /// </summary>
    private const float ACTIVITY_TIME = 10.0f;
    private const float VERIFICATION_TIME = 10.0f;

    /// <summary>
    /// Gates the log line in OnCenteredFinished; it is off by default.
    /// </summary>
    private bool m_ShowLog = false;
    /// <summary>
    /// Created once at type initialization and returned by GetStage, so every field survives
    /// between visits to the town and Release has to reset per-visit state on each enter and leave.
    /// </summary>
    static TownStage s_Instance = new TownStage();
    
    //NGUI UI Object
    private GameObject m_MainMenuBRPanel;
    private GameObject m_MainMenuRPanel;
    /// <summary>
    /// ShowMainMenu hides the avatar by moving this anchor far along x rather than by deactivating
    /// it.
    /// </summary>
    private GameObject m_AvatarShowHideAnchor;
    //Main UI Object
    private GameObject m_FarBackGroundAnchor;
    /// <summary>
    /// ShowMainMenu toggles these anchors together; m_MaskAnchor is always set to the opposite of
    /// the other four and is made inactive when OnUpdate first finds it.
    /// </summary>
    private GameObject m_FarUIAnchor;
    private GameObject m_NearBackAnchor;
    private GameObject m_NearUIAnchor;
    private GameObject m_MaskAnchor;

    /// <summary>
    /// Root of the TownUIPrefab that OnUpdate opens once; its child draggable panels drive town
    /// selection.
    /// </summary>
    private GameObject m_TownUIGameObject;

    private GameObject m_AvatarAnchorObject;
    /// <summary>
    /// Title sprite whose spriteName OnCenteredFinished switches to match the centered town.
    /// </summary>
    private UISprite TownNameSlicedSprite;
    private GameObject m_MenuButtonsObject;
    private GameObject m_TownSeletionObject;
    /// <summary>
    /// Each button starts hidden when found and is shown only while LevelSelectSystem reports at
    /// least one level of the matching kind.
    /// </summary>
    private GameObject m_ActivityButton;
    private GameObject m_VerificationButton;

    //Database
    private TownPlayerEntity m_TownPlayerEntity = null;

    /// <summary>
    /// Holds the last MyUIDraggablePanel found under the town UI; OnCenteredFinished reads its
    /// centered object and StopDragTownUI locks it.
    /// </summary>
    MyUIDraggablePanel m_MyUIDraggablePanel = null;
    /// <summary>
    /// Set to 0 before every level selection; OnSelectGameModeResult switches stages only while it
    /// is 0.
    /// </summary>
    private byte m_GameMode = 0; 
    /// <summary>
    /// True while a drag is in progress. OnDragTown sets it and OnCenteredFinished clears it. While
    /// it holds, OnUpdate scrolls the near background and the avatar plays RUN.
    /// </summary>
    private bool m_bMoveBackGround = false;
    /// <summary>
    /// Texture offsets in UV units for the three background layers; each is negated before being
    /// written to mainTextureOffset.
    /// </summary>
    private float m_CurrentNearRotateAngle = 0;
    private float m_CurrentFarRotateAngle = 0;
    private float m_CurrentCloudRotateAngle = 0;
    /// <summary>
    /// Horizontal delta of the last OnDragTown call; only its sign is used, to choose the near
    /// layer's scroll direction.
    /// </summary>
    private float m_fDelta = 0;
    /// <summary>
    /// Name of the centered selector object. The digit it contains, 1 to 6, decides what each main
    /// menu button does.
    /// </summary>
    private string m_strCurrentTownName = string.Empty;
    GameObject m_FarBackGroundObject = null;
    GameObject m_NearBackGroundObject = null;
    GameObject m_CloudBackGroundObject = null;
    TownUI m_TownUI = new TownUI();
    public MailUIManager m_MailUIManager = new MailUIManager();
    SocietyUIManager m_SocietyUIManager = new SocietyUIManager();
    ScholarshipUIManager m_ScholarshipUIManager = new ScholarshipUIManager();
    AchievementUIManager m_AchievementUIManager = new AchievementUIManager();
    AvatarManage m_PlayerAvatarManage = null;
    ClientComponents.TownComponent m_TownComponent = null;
	TownDebug m_TownDebug = new TownDebug();
    RankUI m_RankUI = null;
    /// <summary>
    /// PlayerInfo, BagUI, SellBuyUI and StoreBuyUI are created once with the stage instance and
    /// reused. Release calls their Leave so that the next Begin from OnUpdate looks up widgets
    /// again in the newly loaded scene.
    /// </summary>
    PlayerInfo m_PlayerInfo = new PlayerInfo();
    BagUI m_BagUI = new BagUI();
    SellBuyUI m_StoreSellUI = new SellBuyUI();
    StoreBuyUI m_StoreBuyUI = new StoreBuyUI();
    /// <summary>
    /// Becomes true once GemGroup.SetGem succeeds after the player entity is bound; OnUpdate
    /// retries each frame until then, and Release clears it.
    /// </summary>
    bool m_bInitGem = false;
    /// <summary>
    /// Written through the IsFunnyLevelNoFound setter; OnUpdate shows a one-time message and clears
    /// it.
    /// </summary>
    bool m_bIsFunnyLevelNoFound = false;

    float m_ActivityButtonTimer = 0.0f;
    float m_VerificationButtonTimer = 0.0f;

    public TownStage()
    {

    }

    /// <summary>
    /// Request to show the PVP score ranking; OnUpdate retries each frame until RankUI.Show returns
    /// true, then hides the main menu and clears the request.
    /// </summary>
    public bool ShowPVPRank { get; set; }
    public TownPlayerEntity TownPlayerEntity    //m_TownPlayerEntity
    {
        get
        {
            return m_TownPlayerEntity;
        }
    }
    public bool IsFunnyLevelNoFound
    {
        set 
        {
            m_bIsFunnyLevelNoFound = value;
        }
    }

    public static TownStage GetStage()
    {
        return s_Instance;
    }

    /// <summary>
    /// Tears down per-visit state: it deinitializes the helpers, destroys the background objects,
    /// closes the town UI and tells the nested UIs to Leave. OnEnter calls it first, so leftovers
    /// from an earlier visit are cleared, and OnLeave calls it after unhooking events.
    /// </summary>
    public void Release()
    {
        m_bInitGem = false;
        m_TownUI.DeInit();
        m_TownDebug.DeInit();
        m_TownPlayerEntity = null;
        m_strCurrentTownName = string.Empty;

        // Unity's implicit bool conversion on objects skips references that are null or already
        // destroyed.
        if (m_FarBackGroundObject)
        {
            UnityEngine.Object.Destroy(m_FarBackGroundObject);
        }
        if (m_NearBackGroundObject)
        {
            UnityEngine.Object.Destroy(m_NearBackGroundObject);
        }

        if (m_TownUIGameObject)
        {
            Game.CloseUI(m_TownUIGameObject);
        }
        if (m_PlayerAvatarManage != null)
        {
            // Leave runs before the reference is cleared; on the next visit OnUpdate finds or adds
            // a fresh AvatarManage on the avatar anchor.
            m_PlayerAvatarManage.Leave();
            m_PlayerAvatarManage = null;
        }
        if (m_BagUI != null)
            m_BagUI.Leave();
        if (m_PlayerInfo != null)
            m_PlayerInfo.Leave();
        if (m_StoreBuyUI != null)
            m_StoreBuyUI.Leave();
        if (m_StoreSellUI != null)
            m_StoreSellUI.Leave();
    }
    /// <summary>
    /// Order matters. Client data is saved and read back, Release clears leftovers, and the helpers
    /// and level selection are initialized. The TownComponent is then fetched and its events hooked
    /// before the Town scene load is requested, so results arriving during the load still reach
    /// this stage. Click handlers are registered by string keys, and OnUpdate does the
    /// scene-dependent work once loading ends.
    /// </summary>
    public void OnEnter()
    {
        UserData.GetInstance().SaveClientData();
        UserData.GetInstance().ReadClientData();
        Release();
        m_TownUI.Init();
        m_TownDebug.Init();
        m_StoreBuyUI.m_TownStage = this;
        LevelSelect.LevelSelectSystem.GetInstance().OnInit();
        // Every later use of m_TownComponent, including in OnUpdate and OnLeave, assumes this
        // lookup returned the town component.
        m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);
        // These three subscriptions are matched by the removals in OnLeave. Delegates compare
        // equal by target and method, so the new delegate instances created there remove these
        // ones.
        m_TownComponent.OnSelectGameModeResult += new TownComponent.OnSuccessHandler(this.OnSelectGameModeResult);
        m_TownComponent.OnLevelUpEvent += new TownComponent.OnEventHandler(this.OnLevelUp);
        m_TownComponent.OnUpdateTownPlayerEntityGem += new TownComponent.OnUpdateEntity(this.UpdatePlayerGem);
        m_GameMode = 0;
        PeldevioDebug.Log(LOG_SCOP, "OnEnter");

        // The scene finishes loading later; OnUpdate returns early while
        // Application.isLoadingLevel is true and does its scene lookups only afterwards.
        Application.LoadLevel("Town");       
        Register();
        m_TownUI.Register();
        m_TownDebug.Register();
        m_SocietyUIManager.OnEnterStage();
        m_MailUIManager.OnEnterStage();
        m_ScholarshipUIManager.OnEnterStage();
        m_AchievementUIManager.OnEnterStage();
        // The Main object and its Client component must exist, since the lookup is chained
        // straight into PlayBackSound.
        GameObject.Find("Main").GetComponent<Client>().PlayBackSound("2"); 

    }

    /// <summary>
    /// Handler for the buy panel's sell button: it opens the sell panel on the hair tab and closes
    /// the buy panel, so the two panels swap places.
    /// </summary>
    public void OnBuySellButton()
    {
        m_StoreSellUI.SetActive(true);
        m_StoreSellUI.OnChangeItemType(EItemType.EIT_HAIR);
        
        m_StoreBuyUI.OnUICloseButton();
        m_ScholarshipUIManager.OnEnterStage();
    }

    /// <summary>
    /// Reverse of OnBuySellButton, for the sell panel's buy button.
    /// </summary>
    public void OnSellBuyButton()
    {
        m_StoreBuyUI.SetActive(true);
        m_StoreBuyUI.OnChangeItemType(EItemType.EIT_HAIR);
        m_StoreSellUI.OnUICloseButton();
    }

    /// <summary>
    /// Runs after a scene finishes loading. It hides any waiting overlay. If TrainManager flagged a
    /// finished fight, it clears that flag before calling FightFinish, so FightFinish runs once per
    /// flag.
    /// </summary>
    public void OnLevelLoaded()
    {
        if (CommonUIManager.GetInstance().GetWaitUI() != null)
        {
            CommonUIManager.GetInstance().GetWaitUI().HideUI();
        }

        if (TrainManager.GetInstance().m_bFightFinish)
        {
            TrainManager.GetInstance().m_bFightFinish = false;
            TrainManager.GetInstance().FightFinish();
        }
    }

    public TownUI GetTownUI()
    {
        return m_TownUI;
    }

    public TownPlayerEntity GetTownPlayerEntity()
    {
        return m_TownPlayerEntity;
    }

    /// <summary>
    /// Per-frame driver that does nothing while a level is loading. It looks up each scene object
    /// not yet cached, so a missing one is searched for again every frame. It starts the nested UIs
    /// once their panels and the player entity exist, refreshes the avatar, scrolls the
    /// backgrounds, polls ranking and level-button state, then binds the player entity. Until the
    /// entity arrives it returns before the PVP rank and funny-level checks at its end.
    /// </summary>
    public void OnUpdate()
    {
        if (Application.isLoadingLevel)
        {
            return;
        }

        // This block has to run before the lookups below that call OnCenteredFinished, which
        // dereferences m_MyUIDraggablePanel. Each draggable panel gets OnCenteredFinished as its
        // drag-finished callback, and the field ends up holding the last panel found.
        if (m_TownUIGameObject == null)
        {
            m_TownUIGameObject = Game.OpenUI("TownUIPrefab", true);
            MyUIDraggablePanel[] MyUIDraggablePanels = m_TownUIGameObject.GetComponentsInChildren<MyUIDraggablePanel>();
            foreach (MyUIDraggablePanel iter in MyUIDraggablePanels)
            {
                m_MyUIDraggablePanel = iter;
                m_MyUIDraggablePanel.onDragFinished = OnCenteredFinished;
                // Syncs m_strCurrentTownName and the selector visuals with the panel's initial
                // centered object.
                OnCenteredFinished();
            }
        }
        // Both level buttons start hidden with their timers preset to the full period, so the
        // first frame with a bound player entity checks the level counts at once.
        if (m_ActivityButton == null)
        {
            m_ActivityButton = GameObject.Find("ActivityButton");
            NGUITools.SetActive(m_ActivityButton, false);
            m_ActivityButtonTimer = ACTIVITY_TIME;
        }
        if (m_VerificationButton == null)
        {
            m_VerificationButton = GameObject.Find("VerificationButton");
            NGUITools.SetActive(m_VerificationButton, false);
            m_VerificationButtonTimer = VERIFICATION_TIME;
        }
        if (m_AvatarShowHideAnchor == null)
        {
            m_AvatarShowHideAnchor = GameObject.Find("AvatarShowHideAnchor");
        }
        if (m_AvatarAnchorObject == null)
        {
            m_AvatarAnchorObject = GameObject.Find("AvatarAnchor");
        }
        if (m_TownSeletionObject == null)
        {
            m_TownSeletionObject = GameObject.Find("TownSeletionGrid");
            // Each of these three lookups reruns OnCenteredFinished, so the grid sprites, the
            // title sprite and the menu buttons show the current town as soon as each widget
            // exists.
            OnCenteredFinished();
        }
        if (TownNameSlicedSprite == null)
        {
            // A null result from Find makes the chained GetComponent throw, so
            // TownNameSlicedSprite must be present once the level has loaded.
            TownNameSlicedSprite = GameObject.Find("TownNameSlicedSprite").GetComponent<UISprite>();
            OnCenteredFinished();
        }
        if (m_MenuButtonsObject == null)
        {
            m_MenuButtonsObject = GameObject.Find("MenuButtons");
            OnCenteredFinished();
        }
        if (m_FarBackGroundObject == null)
        {
            m_FarBackGroundObject = GameObject.Find("FarBackGround");
        }
        if (m_NearBackGroundObject == null)
        {
            m_NearBackGroundObject = GameObject.Find("NearBackGround");
        }
        if (m_CloudBackGroundObject == null)
        {
            m_CloudBackGroundObject = GameObject.Find("CloudGround");
        }
        // AvatarManage is added to the avatar anchor if the anchor has none; the anchor needs to
        // have been found by the time this first runs.
        if (m_PlayerAvatarManage == null)
        {
            if (m_AvatarAnchorObject &&
                m_AvatarAnchorObject.GetComponent("AvatarManage") == null)
            {
                m_AvatarAnchorObject.AddComponent<AvatarManage>();
            }

            m_PlayerAvatarManage = m_AvatarAnchorObject.GetComponent<AvatarManage>();
        }

		if (m_MainMenuBRPanel == null)
		{
			m_MainMenuBRPanel = GameObject.Find("MainMenuBRPanel");
		}
		if (m_MainMenuRPanel == null)
		{
			m_MainMenuRPanel = GameObject.Find("MainMenuRPanel");
		}

		if (m_FarBackGroundAnchor == null)
		{
			m_FarBackGroundAnchor = GameObject.Find("FarBackGroundAnchor");
		}
		if (m_FarUIAnchor == null)
		{
			m_FarUIAnchor = GameObject.Find("FarUIAnchor");
		}
		if (m_NearBackAnchor == null)
		{
			m_NearBackAnchor = GameObject.Find("NearBackAnchor");
		}
		if (m_NearUIAnchor == null)
		{
			m_NearUIAnchor = GameObject.Find("NearUIAnchor");
		}
		if (m_MaskAnchor == null)
		{
			m_MaskAnchor = GameObject.Find("MaskAnchor");
			// The mask starts hidden; ShowMainMenu shows it whenever the main menu is hidden.
			if (m_MaskAnchor != null)
			{
				m_MaskAnchor.SetActive(false);
			}
		}
        // Each nested UI starts only when its panel is in the scene and the player entity exists,
        // and its cached root object then prevents further Begin calls. The bag, buy and sell
        // panels are started hidden.
        if (m_BagUI.m_BagUIGameObject == null && GameObject.Find("BagWindowsPanel") != null &&
            m_TownComponent != null && m_TownComponent.GetPlayerEntity() != null)
        {
            m_BagUI.Begin(m_TownComponent);
            m_BagUI.SetActive(false);
        }
        if (m_PlayerInfo.m_PlayerInfoGameObject == null && GameObject.Find("PlayerInfoPanel") != null &&
            m_TownComponent != null && m_TownComponent.GetPlayerEntity() != null)
        {
            m_PlayerInfo.Begin(m_TownComponent);
        }
        // Once the info panel is bound, its energy, level and regeneration countdown labels are
        // rewritten every frame.
        if (m_PlayerInfo != null && m_PlayerInfo.m_PlayerInfoGameObject != null)
        {
            m_PlayerInfo.UpdatePlayerInfo();
        }
        if (m_StoreBuyUI.m_BuyUIGameObject == null && GameObject.Find("BuyWindowsPanel") != null &&
            m_TownComponent != null && m_TownComponent.GetPlayerEntity() != null)
        {
            m_StoreBuyUI.Begin(m_TownComponent);
            m_StoreBuyUI.SetActive(false);
        }
        if (m_StoreSellUI.m_SellUIGameObject == null && GameObject.Find("SellWindowsPanel") != null &&
            m_TownComponent != null && m_TownComponent.GetPlayerEntity() != null)
        {
            m_StoreSellUI.Begin(m_TownComponent);
            m_StoreSellUI.SetActive(false);
        }

        // Reapplies the player's look to the town avatar each frame once AvatarManage reports it
        // is ready.
        if (m_TownComponent.GetPlayerEntity() != null)
        {
            if (AvatarManage.GetReadyToUse())
                m_PlayerAvatarManage.ChangeAvatar(m_TownComponent.GetPlayerEntity().CastTo<EntityLibrary.TownPlayerEntity>());
        }

        // Scroll rates worked through at 50 frames per second (Delta 0.02): while dragging, the
        // near layer moves 0.008 UV per frame; the far layer moves 0.0002 and the clouds 0.000002.
        float Delta = Time.deltaTime;
        
        if (m_bMoveBackGround == true)
        {
            // A positive drag delta lowers the near angle, which the negation below turns into a
            // growing texture offset; a zero or negative delta scrolls the other way.
            if (m_fDelta > 0)
            {
                m_CurrentNearRotateAngle -= 0.4f * Delta;
            }
            else
            {
                m_CurrentNearRotateAngle += 0.4f * Delta;
            }

            // The near layer scrolls only while dragging; the avatar plays RUN during the drag and
            // IDLE01 otherwise.
            m_NearBackGroundObject.renderer.material.mainTextureOffset = new Vector2(-m_CurrentNearRotateAngle, 0.0f);
            m_PlayerAvatarManage.PlayAnimation("RUN", true);
        }
        else
        {
            if (m_PlayerAvatarManage != null)
            {
                m_PlayerAvatarManage.PlayAnimation("IDLE01", true);
            }
        }

        if (m_FarBackGroundObject)
        {
            // The far layer drifts by itself. At 0.01 per second the angle passes -1 after 100
            // seconds and is reset to 0, a shift of one whole texture width, which looks the same
            // for a repeating texture.
            m_CurrentFarRotateAngle -= (0.01f) * Delta;

            if (m_CurrentFarRotateAngle < -1)
            {
                m_CurrentFarRotateAngle = 0;
            }
            m_FarBackGroundObject.renderer.material.mainTextureOffset = new Vector2(-m_CurrentFarRotateAngle, 0.0f);
        }
        if (m_CloudBackGroundObject)
        {
            // The cloud angle grows without a reset; at 0.0001 per second it takes 10000 seconds
            // to move one texture width.
            m_CurrentCloudRotateAngle += (0.0001f) * Delta;
            m_CloudBackGroundObject.renderer.material.mainTextureOffset = new Vector2(-m_CurrentCloudRotateAngle, 0.0f);
        }
        

        // RankUI lives on the UICamera object and is added there if it is absent; the lookup
        // repeats each frame until UICamera exists.
        if (m_RankUI == null)
        {
            GameObject RankGameObject = GameObject.Find("UICamera");
            if (RankGameObject)
            {
                m_RankUI = RankGameObject.GetComponent<RankUI>();
                if (m_RankUI == null)
                {
                    m_RankUI = RankGameObject.AddComponent<RankUI>();
                }
            }
        }

        // Rank change notices are processed only while a message box UI exists, so until then the
        // request flag stays set. The flag is cleared even when Value1 is 0, so such a change is
        // dropped rather than deferred.
        if (CommonUIManager.GetInstance().GetMsgBoxUI())
        { 
            if (Rank.RankSystem.GetInstance().GetScoreRankChangedRequestion)
            {
                string strMsg = StringTranslator.GetText("TOP_CHANGE");
                uint uRank = Rank.RankSystem.GetInstance().GetPlayerRankInfo().m_Rank;
                ulong uValue1 = Rank.RankSystem.GetInstance().GetPlayerRankInfo().m_SRankInfo.Value1;
                //新登入就可以得到排名榮譽榜0名，如拿這個當變化通知會一直跳變化通知
                if (!uValue1.Equals((ulong)0))
                {
                    EntityLibrary.ERankType rankType = (EntityLibrary.ERankType)Rank.RankSystem.GetInstance().GetRankType;
                    CommonUIManager.GetInstance().AddRankMessageBoxQueue
                        (MsgBoxUI.EFunctionType.EFT_RANK, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK, strMsg, uRank, uValue1, rankType, 16);
                }
                Rank.RankSystem.GetInstance().SetScoreRankChangedRequestion = false;
            }
        }

        // Level button visibility is rechecked once per period. The timer counts up by
        // Time.deltaTime; once it reaches 10 seconds, the button is shown if any such levels
        // exist, hidden otherwise, and the timer restarts at 0.
        if (m_TownPlayerEntity != null)
        {
            //Activity Level Button
            if (m_ActivityButtonTimer >= ACTIVITY_TIME)
            {
                if (LevelSelect.LevelSelectSystem.GetInstance().GetActivityLevelCount() > 0)
                {
                    NGUITools.SetActive(m_ActivityButton, true);
                }
                else
                {
                    NGUITools.SetActive(m_ActivityButton, false);
                }
                m_ActivityButtonTimer = 0.0f;
            }
            else
            {
                m_ActivityButtonTimer += Time.deltaTime;
            }

            //Verification Level Button
            if (m_VerificationButtonTimer >= VERIFICATION_TIME)
            {
                if (LevelSelect.LevelSelectSystem.GetInstance().GetVerificationLevelCount() > 0)
                {
                    NGUITools.SetActive(m_VerificationButton, true);
                }
                else
                {
                    NGUITools.SetActive(m_VerificationButton, false);
                }
                m_VerificationButtonTimer = 0.0f;
            }
            else
            {
                m_VerificationButtonTimer += Time.deltaTime;
            }
        }

        // The four managers are updated every frame, whether or not the player entity is bound.
        m_SocietyUIManager.OnUpdate();
        m_MailUIManager.OnUpdate();
        m_ScholarshipUIManager.OnUpdate();
        m_AchievementUIManager.OnUpdate();

        // Binds the player entity on the first frame the town component has one. It requests font
        // preloading for the player's name and hands the entity to TrainManager, enabling
        // TrainManager if it is not enabled yet. If the component has no entity yet, the method
        // returns here and skips the rest of the frame.
        if (m_TownPlayerEntity == null)
        {
            Entity NewEnt = m_TownComponent.GetPlayerEntity();
            if (NewEnt != null)
            {
                // If the cast gives null, m_TownPlayerEntity stays null, the rest of this frame
                // still runs, and binding is tried again next frame.
                TownPlayerEntity NewTownPlayerEntity = NewEnt.CastTo<TownPlayerEntity>();
                if (NewTownPlayerEntity != null)
                {
                    m_TownPlayerEntity = NewTownPlayerEntity;
                    GameObject.Find("Main").GetComponent<PreLoadFont>().OnRequest(m_TownPlayerEntity.PlayerName);
                    TrainManager.GetInstance().SetTownPlayerEntity(m_TownPlayerEntity);
                    if (!TrainManager.GetInstance().IsEnable())
                    {
                        TrainManager.GetInstance().EnableTrain(true);
                    }
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            // Once the entity is bound, the shared buy dialogs are handed it every frame, and the
            // diamond dialog also the town component.
            if (CommonUIManager.GetInstance().GetBuyActionUI() != null)
            {
                CommonUIManager.GetInstance().GetBuyActionUI().SetTownPlayerEntity(m_TownPlayerEntity);
            }
            if (CommonUIManager.GetInstance().GetBuyCoinUI() != null)
            {
                CommonUIManager.GetInstance().GetBuyCoinUI().SetTownPlayerEntity(m_TownPlayerEntity);
            }
            if (CommonUIManager.GetInstance().GetBuyDiamondUI() != null)
            {
                CommonUIManager.GetInstance().GetBuyDiamondUI().SetTownPlayerEntity(m_TownPlayerEntity);
                CommonUIManager.GetInstance().GetBuyDiamondUI().SetTownComponent(m_TownComponent);
            }

            // Sets the initial gem display, retried every frame until GemGroup.SetGem reports
            // success; later changes arrive through UpdatePlayerGem via the
            // OnUpdateTownPlayerEntityGem event.
            if (m_bInitGem == false)
            {
                if (UpdatePlayerGemByInit())
                    m_bInitGem = true;
            }
        }

        // Show reports whether the ranking was really displayed; on false the request stays set
        // and is retried next frame.
        if (ShowPVPRank && m_RankUI != null)
        {
            bool Real = m_RankUI.Show(ERankType.ERT_PK_SCORE);
            if (Real)
            {
                ShowMainMenu(false);
                ShowPVPRank = false;
            }
        }


        // The flag is cleared before the message is queued, so each setter call yields one
        // message.
        if (m_bIsFunnyLevelNoFound)
        { 
            m_bIsFunnyLevelNoFound = false;
            string strMessage = StringFunction.ReplaceNewLineChar(StringTranslator.GetText("FUNNY_LEVEL_NOFOUND"));

            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG,
                StringTranslator.GetText("FUNNY_LEVEL_TITLE"), strMessage, 0);
        }
    }

    /// <summary>
    /// Mirror of OnEnter. UI and TownComponent handlers are removed before Release runs. The
    /// CommonUIManager entity that PlayerInfo.Begin set is cleared at the end, so the shared
    /// dialogs no longer hold this visit's entity.
    /// </summary>
    public void OnLeave()
    {
        m_TownUI.UnRegister();
        m_TownDebug.UnRegister();
        m_TownComponent.OnSelectGameModeResult -= new TownComponent.OnSuccessHandler(this.OnSelectGameModeResult);
        m_TownComponent.OnLevelUpEvent -= new TownComponent.OnEventHandler(this.OnLevelUp);
        m_TownComponent.OnUpdateTownPlayerEntityGem -= new TownComponent.OnUpdateEntity(this.UpdatePlayerGem);
        UnRegister();
        Release();
        m_SocietyUIManager.OnLeaveStage();
        m_MailUIManager.OnLeaveStage();
        m_ScholarshipUIManager.OnLeaveStage();
        m_AchievementUIManager.OnLeaveStage();
        CommonUIManager.GetInstance().SetTownPlayerEntity(null);
        PeldevioDebug.Log(LOG_SCOP, "OnLeave");
    }

    /// <summary>
    /// Binds click and drag handlers by "Panel.Object" keys; UnRegister lists the same pairs. The
    /// Yes and No buttons of the yes/no message box each get two handlers, StoreBuyUI's first and
    /// then this stage's, and each handler reads the box's function type and ignores types it does
    /// not handle.
    /// </summary>
    public void Register()
    {
        
		UIEventManager.OnClickEvent.GetEvent("BagWindowsPanel.BagBackButton").OnEvent += new UIEvent.OnEventHandler(m_BagUI.OnUICloseButton);
        UIEventManager.OnClickEvent.GetEvent("BuyWindowsPanel.BuyBagBackButton").OnEvent += new UIEvent.OnEventHandler(m_StoreBuyUI.OnUICloseButton);
        UIEventManager.OnClickEvent.GetEvent("BuyWindowsPanel.BuySellButton").OnEvent += new UIEvent.OnEventHandler(OnBuySellButton);
        UIEventManager.OnClickEvent.GetEvent("SellWindowsPanel.SellBagBackButton").OnEvent += new UIEvent.OnEventHandler(m_StoreSellUI.OnUICloseButton);
        UIEventManager.OnClickEvent.GetEvent("SellWindowsPanel.SellBuyButton").OnEvent += new UIEvent.OnEventHandler(OnSellBuyButton);
        UIEventManager.OnClickEvent.GetEvent("MainMenuBRPanel.Button1").OnEvent += new UIEvent.OnEventHandler(this.OnFunction1Button);
        UIEventManager.OnClickEvent.GetEvent("MainMenuBRPanel.Button2").OnEvent += new UIEvent.OnEventHandler(this.OnFunction2Button);
        UIEventManager.OnClickEvent.GetEvent("MainMenuBRPanel.Button3").OnEvent += new UIEvent.OnEventHandler(this.OnFunction3Button);
        UIEventManager.OnClickEvent.GetEvent("MainMenuRPanel.ActivityButton").OnEvent += new UIEvent.OnEventHandler(this.OnActivityButton);
        UIEventManager.OnClickEvent.GetEvent("MainMenuRPanel.VerificationButton").OnEvent += new UIEvent.OnEventHandler(this.OnVerificationButton);
        UIEventManager.OnClickEvent.GetEvent("PlayerInfoPanel.EnergyButton").OnEvent += new UIEvent.OnEventHandler(OnClickBuyActionBtn);
        UIEventManager.OnClickEvent.GetEvent("BagWindowsPanel.MoneyButton").OnEvent += new UIEvent.OnEventHandler(OnClickBuyCoinBtnByBag);
        UIEventManager.OnClickEvent.GetEvent("BuyWindowsPanel.BuyMoneyButton").OnEvent += new UIEvent.OnEventHandler(m_StoreBuyUI.OnClickBuyCoinBtn);
        // All six town sprites share OnDragTown, so a drag on any of them starts the near
        // background scroll.
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite1").OnEvent += new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite2").OnEvent += new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite3").OnEvent += new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite4").OnEvent += new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite5").OnEvent += new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite6").OnEvent += new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent += new UIEvent.OnEventHandler(this._OnClickBuyActionUIBackButton);
        UIEventManager.OnClickEvent.GetEvent("BuyCoinUIBtnPanel.CancelButton").OnEvent += new UIEvent.OnEventHandler(this._OnClickBuyCoinUIBackButton);
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent += new UIEvent.OnEventHandler(this._OnClickBuyDiamondUIBackButton);
        // The close callback of BuyCoinUI is hooked only if that UI exists at registration time;
        // UnRegister applies the same check.
        if (CommonUIManager.GetInstance().GetBuyCoinUI() != null)
        {
            CommonUIManager.GetInstance().GetBuyCoinUI().OnSendCloseUI += new BuyCoinUI.SendCloseUI(OnReceiveCloseCoinUI);
        }
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += new UIEvent.OnEventHandler(m_StoreBuyUI._OnClickYNUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += new UIEvent.OnEventHandler(m_StoreBuyUI._OnClickYNUINoButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += new UIEvent.OnEventHandler(this._OnClickYNUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += new UIEvent.OnEventHandler(this._OnClickYNUINoButton);
    }

    public void UnRegister()
    {
        
		UIEventManager.OnClickEvent.GetEvent("BagWindowsPanel.BagBackButton").OnEvent -= new UIEvent.OnEventHandler(m_BagUI.OnUICloseButton);
        UIEventManager.OnClickEvent.GetEvent("BuyWindowsPanel.BuyBagBackButton").OnEvent -= new UIEvent.OnEventHandler(m_StoreBuyUI.OnUICloseButton);
        UIEventManager.OnClickEvent.GetEvent("BuyWindowsPanel.BuySellButton").OnEvent -= new UIEvent.OnEventHandler(OnBuySellButton);
        UIEventManager.OnClickEvent.GetEvent("SellWindowsPanel.SellBagBackButton").OnEvent -= new UIEvent.OnEventHandler(m_StoreSellUI.OnUICloseButton);
        UIEventManager.OnClickEvent.GetEvent("SellWindowsPanel.SellBuyButton").OnEvent -= new UIEvent.OnEventHandler(OnSellBuyButton);
        UIEventManager.OnClickEvent.GetEvent("MainMenuBRPanel.Button1").OnEvent -= new UIEvent.OnEventHandler(this.OnFunction1Button);
        UIEventManager.OnClickEvent.GetEvent("MainMenuBRPanel.Button2").OnEvent -= new UIEvent.OnEventHandler(this.OnFunction2Button);
        UIEventManager.OnClickEvent.GetEvent("MainMenuBRPanel.Button3").OnEvent -= new UIEvent.OnEventHandler(this.OnFunction3Button);
        UIEventManager.OnClickEvent.GetEvent("MainMenuRPanel.ActivityButton").OnEvent -= new UIEvent.OnEventHandler(this.OnActivityButton);
        UIEventManager.OnClickEvent.GetEvent("MainMenuRPanel.VerificationButton").OnEvent -= new UIEvent.OnEventHandler(this.OnVerificationButton);
        UIEventManager.OnClickEvent.GetEvent("PlayerInfoPanel.EnergyButton").OnEvent -= new UIEvent.OnEventHandler(OnClickBuyActionBtn);
        UIEventManager.OnClickEvent.GetEvent("BagWindowsPanel.MoneyButton").OnEvent -= new UIEvent.OnEventHandler(OnClickBuyCoinBtnByBag);
        UIEventManager.OnClickEvent.GetEvent("BuyWindowsPanel.BuyMoneyButton").OnEvent -= new UIEvent.OnEventHandler(m_StoreBuyUI.OnClickBuyCoinBtn);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite1").OnEvent -= new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite2").OnEvent -= new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite3").OnEvent -= new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite4").OnEvent -= new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite5").OnEvent -= new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnDragEvent.GetEvent("FarUIPanel.TownSlicedSprite6").OnEvent -= new UIEventOneParameter<Vector2>.OnEventHandler(this.OnDragTown);
        UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent -= new UIEvent.OnEventHandler(this._OnClickBuyActionUIBackButton);
        UIEventManager.OnClickEvent.GetEvent("BuyCoinUIBtnPanel.CancelButton").OnEvent -= new UIEvent.OnEventHandler(this._OnClickBuyCoinUIBackButton);
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent -= new UIEvent.OnEventHandler(this._OnClickBuyDiamondUIBackButton);
        if(CommonUIManager.GetInstance().GetBuyCoinUI() != null)
        {
            CommonUIManager.GetInstance().GetBuyCoinUI().OnSendCloseUI -= new BuyCoinUI.SendCloseUI(OnReceiveCloseCoinUI);
        }
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= new UIEvent.OnEventHandler(m_StoreBuyUI._OnClickYNUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= new UIEvent.OnEventHandler(m_StoreBuyUI._OnClickYNUINoButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= new UIEvent.OnEventHandler(this._OnClickYNUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= new UIEvent.OnEventHandler(this._OnClickYNUINoButton);

    }

    public void OnGUI()
    {

    }

    /// <summary>
    /// Hides or shows the town view around full-screen panels. In case 1, the four town anchors
    /// follow bShow and the mask takes the opposite; if any of the five is missing, each missing
    /// one is logged and none is toggled. The avatar is hidden by moving its anchor to x 10000 and
    /// shown again at x 0.
    /// </summary>
    public void ShowMainMenu(bool bShow)
    {
        int Test = 1;
        switch (Test)
        {
            case 1:
                {
                    if (m_FarBackGroundAnchor == null || m_FarUIAnchor == null || m_NearBackAnchor == null ||
                        m_NearUIAnchor == null || m_MaskAnchor == null)
                    {
                        if (m_FarBackGroundAnchor == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenu, m_FarBackGroundAnchor == null");
                        if (m_FarUIAnchor == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenu, m_FarUIAnchor == null");
                        if (m_NearBackAnchor == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenu, m_NearBackAnchor == null");
                        if (m_NearUIAnchor == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenu, m_NearUIAnchor == null");
                        if (m_MaskAnchor == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenu, m_MaskAnchor == null");
                    }
                    else
                    {
                        NGUITools.SetActive(m_FarBackGroundAnchor, bShow);
                        NGUITools.SetActive(m_FarUIAnchor, bShow);
                        NGUITools.SetActive(m_NearBackAnchor, bShow);
                        NGUITools.SetActive(m_NearUIAnchor, bShow);
                        NGUITools.SetActive(m_MaskAnchor, !bShow);
                    }

                }
                break;
            case 2:
                {
                    if (m_MainMenuBRPanel == null || m_MainMenuRPanel == null)
                    {
                        if (m_MainMenuBRPanel == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenum_MainMenuBRPanel == null");
                        if (m_MainMenuRPanel == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenum_MainMenuRPanel == null");

                    }
                    else
                    {
                        UIManager.ShowUIPanel(m_MainMenuBRPanel, bShow);
                        UIManager.ShowUIPanel(m_MainMenuRPanel, bShow);
                    }
                    if(m_PlayerInfo == null || m_PlayerInfo.m_PlayerInfoGameObject == null)
                    {
                        if(m_PlayerInfo == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenum_PlayerInfo == null");
                        else if(m_PlayerInfo.m_PlayerInfoGameObject == null)
                            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenum_PlayerInfo.m_PlayerInfoGameObject == null");
                    }
                    else
                    {
                        NGUITools.SetActive(m_PlayerInfo.m_PlayerInfoGameObject, bShow);
                    }
                }
                break;
        }

        if (m_AvatarShowHideAnchor == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "ShowMainMenum_AvatarShowHideAnchor == null");
        }
        else
        {
            Vector3 Temp = m_AvatarShowHideAnchor.transform.localPosition;
            if (bShow == true)
            {
                Temp.x = 0;
            }
            else
            {
                Temp.x = 10000;
            }
            m_AvatarShowHideAnchor.transform.localPosition = Temp;
        }

        // Menu buttons are refreshed with the current town name only when showing.
        GameObject MenuButtonsObject = GameObject.Find("MenuButtons");
        if (bShow == true &&
            null != MenuButtonsObject)
        {
            TownMeunButton MyTownMeunButton = MenuButtonsObject.GetComponent<TownMeunButton>();
            MyTownMeunButton.UpdateButton(m_strCurrentTownName);
        }

    }

    /// <summary>
    /// Used by the TrainManager flow to freeze the town selector once the awaited town is centered.
    /// </summary>
    public void StopDragTownUI(bool bStop)
    {
        m_MyUIDraggablePanel.m_bStopDrag = bStop;
    }

    /// <summary>
    /// Stage-side Yes handler on the shared yes/no box. For the three gem-confirm function types it
    /// opens the diamond purchase UI with the matching type; other types, such as the store money
    /// prompt that StoreBuyUI handles, fall through.
    /// </summary>
    public void _OnClickYNUIYesButton()
    {
        MsgBoxUI.EFunctionType eFunctionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();

        switch (eFunctionType)
        {
            case MsgBoxUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(
                    BuyDiamondUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM);
                break;
            case MsgBoxUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(
                    BuyDiamondUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM);
                break;
            case MsgBoxUI.EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI
                    (BuyDiamondUI.EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM);
                break;
        }
    }
    /// <summary>
    /// No on a gem confirm steps back: to the coin purchase UI for the bag and store types, or to
    /// the action purchase UI for the town energy type, which is opened with the LEVEL variant of
    /// its type.
    /// </summary>
    public void _OnClickYNUINoButton()
    {
        MsgBoxUI.EFunctionType eFunctionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
        switch (eFunctionType)
        {
            case MsgBoxUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(
                    BuyCoinUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM);
                break;
            case MsgBoxUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(
                    BuyCoinUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM);
                break;
            case MsgBoxUI.EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI
                    (BuyActionUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM);
                break;
        }
    }

    /// <summary>
    /// Button 1 by town: in debug mode TownDebug takes over, then TrainManager may swallow the
    /// press. Otherwise town 1 opens subject adventure levels, 2 shows a disabled notice, 3 the
    /// bag, 4 scholarship, 5 society and 6 the system menu. The Contains checks run in order, so a
    /// name containing both 1 and 3 takes the town 1 action.
    /// </summary>
    void OnFunction1Button()
    {
        if (m_TownDebug.IsDebug())
        {
            m_TownDebug.OnFunction1Button();
            return;
        }

        if (_HandleTrainFunctionButton1())
            return;

        if (m_strCurrentTownName.Contains("1"))
        {
            m_GameMode = 0;
            LevelSelect.LevelSelectSystem.GetInstance().AdventureType = LevelSelect.EAdventureType.EAT_SUBJECT;
            ChangeLevelStage();
        }
        //PK
        else if (m_strCurrentTownName.Contains("2"))
        {
            // 功能暫時鎖住，顯示訊息。
            CommonUIManager.GetInstance().AddMessageBoxQueue(
                MsgBoxUI.EFunctionType.EFT_NOTHING,
                MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"),
                StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION"),0);
        }
        else if (m_strCurrentTownName.Contains("3"))
        {
            ShowMainMenu(false);
			m_BagUI.SetActive(true);

        }
        else if (m_strCurrentTownName.Contains("4"))
        {
            ShowMainMenu(false);
			m_ScholarshipUIManager.ToggleUI(true);
        }
        else if (m_strCurrentTownName.Contains("5"))
        {
            ShowMainMenu(false);
			m_SocietyUIManager.ToggleUI(true);
        }
		else if (m_strCurrentTownName.Contains("6"))
		{

			ShowMainMenu(false);
			CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_MAIN);
			
		}
    }

    /// <summary>
    /// Button 2 is swallowed whenever TrainManager is enabled. Town 1 opens current-event levels, 2
    /// switches to the PVP chapter stage, 3 opens the buy store, 4 achievements and 5 mail; town 6
    /// has no action here.
    /// </summary>
    void OnFunction2Button()
    {
        if (m_TownDebug.IsDebug())
        {
            m_TownDebug.OnFunction2Button();
            return;
        }

        if (_HandleTrainFunctionButton2())
            return;

        if (m_strCurrentTownName.Contains("1"))
        {
            m_GameMode = 0;
            LevelSelect.LevelSelectSystem.GetInstance().AdventureType = LevelSelect.EAdventureType.EAT_CURRENT_EVENT;
            ChangeLevelStage();
        }
        else if (m_strCurrentTownName.Contains("2"))
        {
            Game.GetInstance().ChangeStage(PVPChapterStage.GetStage());
        }
        else if (m_strCurrentTownName.Contains("3"))
        {
            m_StoreBuyUI.SetActive(true);
            m_StoreBuyUI.OnChangeItemType(EItemType.EIT_HAIR);
            ShowMainMenu(false);
        }
        else if (m_strCurrentTownName.Contains("4"))
        {
            m_AchievementUIManager.ToggleUI(true);
            ShowMainMenu(false);
        }
        else if (m_strCurrentTownName.Contains("5"))
        {
            m_MailUIManager.TogglelUI(true);
            ShowMainMenu(false);
        }
    }

    /// <summary>
    /// Button 3 is swallowed whenever TrainManager is enabled. Town 1 opens funny levels, town 3
    /// shows the disabled notice, and town 4 opens the ranking UI if RankUI was found, otherwise it
    /// logs a warning.
    /// </summary>
    public void OnFunction3Button()
    {
        if (m_TownDebug.IsDebug())
        {
            m_TownDebug.OnFunction3Button();
            return;
        }

        if (_HandleTrainFunctionButton3())
            return;

        if (m_strCurrentTownName.Contains("1"))
        {
            m_GameMode = 0;
            LevelSelect.LevelSelectSystem.GetInstance().AdventureType = LevelSelect.EAdventureType.EAT_FUNNY;
            ChangeLevelStage();
        }
        else if (m_strCurrentTownName.Contains("2"))
        {
        }
        if (m_strCurrentTownName.Contains("3"))
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(
                MsgBoxUI.EFunctionType.EFT_NOTHING,
                MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"),
                StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION"), 0);
        }
        else if (m_strCurrentTownName.Contains("4"))
        {
            if (m_RankUI != null)
            {
                m_RankUI.Show(true);
                ShowMainMenu(false);
            }
            else
            {
                PeldevioDebug.Warning(LOG_SCOP, "OnFunction3Button, m_RankUI == null");
            }
        }
    }

    /// <summary>
    /// Ignored while TrainManager is enabled; otherwise enters activity level selection.
    /// </summary>
    public void OnActivityButton()
    {
        if (TrainManager.GetInstance().IsEnable())
        {
            return;
        }

        m_GameMode = 0;
        LevelSelect.LevelSelectSystem.GetInstance().AdventureType = LevelSelect.EAdventureType.EAT_ACTIVITY;
        ChangeLevelStage();
    }

    /// <summary>
    /// Enters verification level selection without consulting TrainManager.
    /// </summary>
    public void OnVerificationButton()
    {
        m_GameMode = 0;
        LevelSelect.LevelSelectSystem.GetInstance().AdventureType = LevelSelect.EAdventureType.EAT_VERIFICATION;
        ChangeLevelStage();
    }

    /// <summary>
    /// Opens the energy purchase UI from the player info panel with the town gem-confirm type,
    /// which the back handlers use to return to the right place.
    /// </summary>
    private void OnClickBuyActionBtn()
    {
        CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM);
    }

    /// <summary>
    /// The bag is hidden first; _OnClickBuyCoinUIBackButton reopens it because the coin UI carries
    /// the bag type.
    /// </summary>
    private void OnClickBuyCoinBtnByBag()
    {
        m_BagUI.SetActive(false);
        CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(BuyCoinUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM);
    }

    private void _OnClickBuyActionUIBackButton()
    {
        BuyActionUI.EFunctionType eFunctionType = CommonUIManager.GetInstance().GetBuyActionUI().GetFunction();
    }

    /// <summary>
    /// Back from the coin purchase UI restores whichever panel was hidden to open it: the bag for
    /// the bag type, the buy store for the store type, and nothing for EFT_NOTHING.
    /// </summary>
    private void _OnClickBuyCoinUIBackButton()
    {
        BuyCoinUI.EFunctionType eFunctionType = CommonUIManager.GetInstance().GetBuyCoinUI().GetFunction();
        switch (eFunctionType)
        {
            case BuyCoinUI.EFunctionType.EFT_NOTHING:
                break;
            case BuyCoinUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM:
                m_BagUI.SetActive(true);
                break;
            case BuyCoinUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM:
                m_StoreBuyUI.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Back from the diamond UI steps one level back, reusing the type the diamond UI was opened
    /// with: bag and store purchases return to the coin UI, town energy to the action UI.
    /// </summary>
    private void _OnClickBuyDiamondUIBackButton()
    {
        BuyDiamondUI.EFunctionType eType = CommonUIManager.GetInstance().GetBuyDiamondUI().GetFunction();
        PeldevioDebug.Log(LOG_SCOP, "_OnClickBuyDiamondUIBackButton, eType=" + eType);
        switch (eType)
        {
            case BuyDiamondUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(
                    BuyCoinUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM);
                break;
            case BuyDiamondUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(
                    BuyCoinUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM);
                break;
            case BuyDiamondUI.EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(
                    BuyActionUI.EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM);
                break;
        }
    }

    /// <summary>
    /// When the coin UI reports closing with the bag or store type, it is shown again with that
    /// same type; other types are ignored.
    /// </summary>
    private void OnReceiveCloseCoinUI(BuyCoinUI.EFunctionType eType)
    {
        switch (eType)
        {
            case BuyCoinUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM:
            case BuyCoinUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(eType);
                break;
        }
    }

/// <summary>
/// Drag-finished callback of the town selector. It stores the centered object's name in
/// m_strCurrentTownName, stops the background scroll, then updates three widgets if present. The
/// grid shows only the sprite for the town's index (0 for Begin, 7 for End) and the TrainManager
/// hook runs with that index. The menu buttons are refreshed, and the title gets the town's sprite
/// or is hidden when no digit 1 to 6 matched. The checks are independent ifs, so with several
/// digits the last match wins.
/// </summary>
private void OnCenteredFinished()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnCenteredFinished");
        }
        m_bMoveBackGround = false;
        // Requires m_MyUIDraggablePanel to be set; OnUpdate sets it before any of its other
        // lookups that call this method.
        m_strCurrentTownName = m_MyUIDraggablePanel.centeredObject.name;
        
        if (m_TownSeletionObject && m_TownSeletionObject.GetComponent<UIGrid>())
        {
            UIGrid MyUIGrid = m_TownSeletionObject.GetComponent<UIGrid>();
            //向上按鈕顯示開啟
            if (m_strCurrentTownName.Contains("1"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "1");
                _HandleTrainCenteredFinished(1);
            }
            if (m_strCurrentTownName.Contains("2"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "2");
                _HandleTrainCenteredFinished(2);
            }
            if (m_strCurrentTownName.Contains("3"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "3");
                _HandleTrainCenteredFinished(3);
            }
            if (m_strCurrentTownName.Contains("4"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "4");
                _HandleTrainCenteredFinished(4);
            }
            if (m_strCurrentTownName.Contains("5"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "5");
                _HandleTrainCenteredFinished(5);
            }
            if (m_strCurrentTownName.Contains("6"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "6");
                _HandleTrainCenteredFinished(6);
            }
            if (m_strCurrentTownName.Contains("Begin"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "0");
                _HandleTrainCenteredFinished(0);
            }
            if (m_strCurrentTownName.Contains("End"))
            {
                ShowOneSprite(MyUIGrid.gameObject, "7");
                _HandleTrainCenteredFinished(7);
            }
        }

        if (m_MenuButtonsObject && m_MenuButtonsObject.GetComponent<TownMeunButton>())
        {
            TownMeunButton MyTownMeunButton = m_MenuButtonsObject.GetComponent<TownMeunButton>();
            MyTownMeunButton.UpdateButton(m_strCurrentTownName);
        }

        //向下按鈕標題
        if (TownNameSlicedSprite)
        {
            TownNameSlicedSprite.gameObject.SetActive(true);
            bool bIsFind = false;
            if (m_strCurrentTownName.Contains("1"))
            {
                TownNameSlicedSprite.spriteName = "AdventureTown";
                bIsFind = true;
            }
            if (m_strCurrentTownName.Contains("2"))
            {
                TownNameSlicedSprite.spriteName = "PKTown";
                bIsFind = true;
            }
            if (m_strCurrentTownName.Contains("3"))
            {
                TownNameSlicedSprite.spriteName = "HeroTown";
                bIsFind = true;
            }
            if (m_strCurrentTownName.Contains("4"))
            {
                TownNameSlicedSprite.spriteName = "HonorTown";
                bIsFind = true;
            }
            if (m_strCurrentTownName.Contains("5"))
            {
                TownNameSlicedSprite.spriteName = "CommunityTown";
                bIsFind = true;
            }
            if (m_strCurrentTownName.Contains("6"))
            {
                TownNameSlicedSprite.spriteName = "SystemTown";
                bIsFind = true;
            }

            if (bIsFind == false)
            {
                TownNameSlicedSprite.gameObject.SetActive(false);
            }
        }
    }

    private void OnCenteredMoveFinished()
    {

    }

    /// <summary>
    /// Drag handler shared by the six town sprites: it records the horizontal delta and keeps the
    /// background scrolling until OnCenteredFinished.
    /// </summary>
    private void OnDragTown(Vector2 detl)
    {
        m_fDelta = detl.x;
        m_bMoveBackGround = true;
    }

    /// <summary>
    /// Server result of a game-mode selection. On success with m_GameMode 0 it switches stages with
    /// the same mapping as ChangeLevelStage; on failure it queues a failure message.
    /// </summary>
    private void OnSelectGameModeResult(bool Success)
    {
        if (Success)
        {
            if (m_GameMode == 0)
            {
                switch (LevelSelect.LevelSelectSystem.GetInstance().AdventureType)
                {
                    case LevelSelect.EAdventureType.EAT_SUBJECT:
                        Game.GetInstance().ChangeStage(ChapterStage.GetStage());
                        break;
                    case LevelSelect.EAdventureType.EAT_CURRENT_EVENT:
                        LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI;
                        Game.GetInstance().ChangeStage(LevelStage.GetStage());
                        break;
                    case LevelSelect.EAdventureType.EAT_FUNNY:
                        LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI;
                        Game.GetInstance().ChangeStage(LevelStage.GetStage());
                        break;
                    case LevelSelect.EAdventureType.EAT_ACTIVITY:
                        LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI;
                        Game.GetInstance().ChangeStage(LevelStage.GetStage());
                        break;
                    case LevelSelect.EAdventureType.EAT_VERIFICATION:
                        LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI;
                        Game.GetInstance().ChangeStage(LevelStage.GetStage());
                        break;
                }
            }
        }
        else
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(
                    MsgBoxUI.EFunctionType.EFT_NOTHING,
                    MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                    StringTranslator.GetText("TOWN_TITLE"), StringTranslator.GetText("TOWN_SELECTGAME_FAIL"), 0);
        }
    }

    /// <summary>
    /// Subject adventures go to ChapterStage. The other four adventure types go to LevelStage, with
    /// LevelSelectUIType set first so it is in place before the stage switch.
    /// </summary>
    void ChangeLevelStage()
    {
        switch (LevelSelect.LevelSelectSystem.GetInstance().AdventureType)
        {
            case LevelSelect.EAdventureType.EAT_SUBJECT:
                Game.GetInstance().ChangeStage(ChapterStage.GetStage());
                break;
            case LevelSelect.EAdventureType.EAT_CURRENT_EVENT:
                LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI;
                Game.GetInstance().ChangeStage(LevelStage.GetStage());
                break;
            case LevelSelect.EAdventureType.EAT_FUNNY:
                LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI;
                Game.GetInstance().ChangeStage(LevelStage.GetStage());
                break;
            case LevelSelect.EAdventureType.EAT_ACTIVITY:
                LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI;
                Game.GetInstance().ChangeStage(LevelStage.GetStage());
                break;
            case LevelSelect.EAdventureType.EAT_VERIFICATION:
                LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI;
                Game.GetInstance().ChangeStage(LevelStage.GetStage());
                break;
        }
    }

    /// <summary>
    /// Level-up event: looks up the new level's attributes and queues their level-up message.
    /// Events of another type are ignored, and a missing table row is logged.
    /// </summary>
    void OnLevelUp(Peldevio.EntityEvent Evt)
    {
        GameNotifyLevelUpEvent _Event = Evt.CastTo<GameNotifyLevelUpEvent>();
        if (_Event == null)
        {
            return;
        }
        PlayerAttribute _Data = TableManager.GetPlayerAttribute(_Event.Level);
        if (_Data == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "OnLevelUp: _Data is null");
            return;
        }
        CommonUIManager.GetInstance().AddMessageBoxQueue(
                            MsgBoxUI.EFunctionType.EFT_NOTHING,
                            MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                            StringTranslator.GetText("SYSTEM_LEVEL_UP_TITLE"),
                            _Data.LevelUpMessege, 0);
    }

    void OnClickAvatar()
    {
    }

    /// <summary>
    /// Handler for OnUpdateTownPlayerEntityGem; it does nothing before the entity is bound, which
    /// is why OnUpdate also pushes the initial value.
    /// </summary>
    private void UpdatePlayerGem()
    {
        if (m_TownPlayerEntity != null)
        {
            GemGroup.SetGem(m_TownPlayerEntity.Gem);
        }
    }
    /// <summary>
    /// Same update as UpdatePlayerGem, but it returns GemGroup.SetGem's result, and false while no
    /// entity is bound.
    /// </summary>
    private bool UpdatePlayerGemByInit()
    {
        if (m_TownPlayerEntity != null)
        {
            return GemGroup.SetGem(m_TownPlayerEntity.Gem);
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// TrainManager gate for button 1. It returns false, letting the normal action run, when
    /// TrainManager is off, or when TrainManager waits for the adventure click in town 1 or the
    /// player click in town 3, in which case the awaited flags are set first. In every other case
    /// it returns true and the press is swallowed.
    /// </summary>
    private bool _HandleTrainFunctionButton1()
    {
        if (!TrainManager.GetInstance().IsEnable())
            return false;

        if ((m_strCurrentTownName.Contains("1")) && TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_CLICK_ADVENTURE)
        {
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_ADVENTURE);
            return false;
        }
        else if ((m_strCurrentTownName.Contains("3")) && TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_CLICK_PLAYER)
        {
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_PLAYER);
            // The equip-ready flag is set together with the player click; the normal town 3 action
            // that follows opens the bag.
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_EQUIP_UI_READY);

            return false;
        }

        return true;
    }
    /// <summary>
    /// Buttons 2 and 3 are swallowed entirely while TrainManager is enabled.
    /// </summary>
    private bool _HandleTrainFunctionButton2()
    {
        if (!TrainManager.GetInstance().IsEnable())
            return false;

        return true;
    }
    private bool _HandleTrainFunctionButton3()
    {
        if (!TrainManager.GetInstance().IsEnable())
            return false;

        return true;
    }
    /// <summary>
    /// TrainManager hook for town centering. The first switch shows the slide-right arrow when the
    /// centered town is left of the awaited town and hides it when it is right of it. Waiting on
    /// EPFT_SLIDE_HONOR (town 4), index 2 shows the arrow, 6 hides it and 4 leaves it unchanged.
    /// The second switch completes the step once the awaited town is centered by setting its flag
    /// and locking the drag.
    /// </summary>
    private void _HandleTrainCenteredFinished(int nTownIndex)
    {
        if (!TrainManager.GetInstance().IsEnable())
            return;

        switch (TrainManager.GetInstance().GetCurrentWaitProgramFlag())
        {
            case CTrainCommand.EProgramFlagType.EPFT_SLIDE_ADV_GIFT:
                switch (nTownIndex)
                {
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(false);
                        break;
                    default:
                        break;
                }
                break;
            case CTrainCommand.EProgramFlagType.EPFT_SLIDE_PLAYER:
                switch (nTownIndex)
                {
                    case 1:
                    case 2:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(true);
                        break;
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(false);
                        break;
                    default:
                        break;
                }
                break;
            case CTrainCommand.EProgramFlagType.EPFT_SLIDE_HONOR:
                switch (nTownIndex)
                {
                    case 1:
                    case 2:
                    case 3:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(true);
                        break;
                    case 5:
                    case 6:
                    case 7:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(false);
                        break;
                    default:
                        break;
                }
                break;
            case CTrainCommand.EProgramFlagType.EPFT_SLIDE_SOCIETY:
                switch (nTownIndex)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(true);
                        break;
                    case 6:
                    case 7:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(false);
                        break;
                    default:
                        break;
                }
                break;
            case CTrainCommand.EProgramFlagType.EPFT_SLIDE_SYSTEM:
                switch (nTownIndex)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(true);
                        break;
                    case 7:
                        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(false);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        // Towns 2, 0 (Begin) and 7 (End) complete no step.
        switch (nTownIndex)
        {
            case 1:
                if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_SLIDE_ADV_GIFT)
                    break;

                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_SLIDE_ADV_GIFT);
                StopDragTownUI(true);
                break;
            case 3:
                if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_SLIDE_PLAYER)
                    break;

                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_SLIDE_PLAYER);
                StopDragTownUI(true);
                break;
            case 4:
                if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_SLIDE_HONOR)
                    break;

                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_SLIDE_HONOR);
                StopDragTownUI(true);
                break;
            case 5:
                if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_SLIDE_SOCIETY)
                    break;

                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_SLIDE_SOCIETY);
                StopDragTownUI(true);
                break;
            case 6:
                if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_SLIDE_SYSTEM)
                    break;

                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_SLIDE_SYSTEM);
                StopDragTownUI(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Enables every UISprite under the object whose name contains ShowName and disables the rest;
    /// matching is by substring, so "1" also matches a name containing "10".
    /// </summary>
    void ShowOneSprite(GameObject MyGameObject, string ShowName)
    {
        UISprite[] MyUISprites = MyGameObject.GetComponentsInChildren<UISprite>();
        foreach(UISprite iter in MyUISprites)
            {
                if (iter.name.Contains(ShowName))
                {
                    iter.enabled = true;
                }
                else
                {
                    iter.enabled = false;
                }
            }
    }

    #region PlayerInfo
    /// <summary>
    /// Binds the player-info panel. Begin caches its labels and binds the player entity once per
    /// visit, and UpdatePlayerInfo, called every frame from OnUpdate, writes energy, level, name,
    /// scholarship title and the energy regeneration countdown.
    /// </summary>
    class PlayerInfo
    {
        public GameObject m_PlayerInfoGameObject = null;
        UILabel m_PlayerInfoEnergyUILabel = null;
        UILabel m_PlayerInfoEnergyMaxUILabel = null;
        UILabel m_PlayerInfoLVUILabel = null;
        UILabel m_PlayerInfoNameUILabel = null;
        UILabel m_PlayerInfoClassNameUILabel = null;
        UILabel m_PlayerInfoTimeLabelUILabel = null;
        public TownPlayerEntity m_TownPlayerEntity = null;

        public PlayerInfo()
        {

        }

        public void Leave()
        {
            m_TownPlayerEntity = null;
            m_PlayerInfoGameObject = null;
            m_PlayerInfoEnergyUILabel = null;
            m_PlayerInfoEnergyMaxUILabel = null;
            m_PlayerInfoLVUILabel = null;
            m_PlayerInfoNameUILabel = null;
            m_PlayerInfoClassNameUILabel = null;
            m_PlayerInfoTimeLabelUILabel = null;
        }
        /// <summary>
        /// Each named label must exist in the scene, since a null result makes the chained
        /// GetComponent throw. The entity is bound once per visit, at which point the labels are
        /// filled and the entity is shared with CommonUIManager; Leave resets it for the next
        /// visit.
        /// </summary>
        public void Begin(TownComponent MyTownComponent)
        {
            if (m_PlayerInfoGameObject == null)
            {
                m_PlayerInfoGameObject = GameObject.Find("PlayerInfoPanel");
            }

            if (m_PlayerInfoEnergyUILabel == null)
            {
                m_PlayerInfoEnergyUILabel = GameObject.Find("EnergyLabel").GetComponent<UILabel>();
            }
            if (m_PlayerInfoEnergyMaxUILabel == null)
            {
                m_PlayerInfoEnergyMaxUILabel = GameObject.Find("EnergyMaxLabel").GetComponent<UILabel>();
            }
            if (m_PlayerInfoLVUILabel == null)
            {
                m_PlayerInfoLVUILabel = GameObject.Find("LVLabel").GetComponent<UILabel>();
            }
            if (m_PlayerInfoNameUILabel == null)
            {
                m_PlayerInfoNameUILabel = GameObject.Find("PlayerNameLabel").GetComponent<UILabel>();
            }
            if (m_PlayerInfoClassNameUILabel == null)
            {
                m_PlayerInfoClassNameUILabel = GameObject.Find("ClassNameLabel").GetComponent<UILabel>();
            }
            if (m_PlayerInfoTimeLabelUILabel == null)
            {
                m_PlayerInfoTimeLabelUILabel = GameObject.Find("TimeLabel").GetComponent<UILabel>();
            }

            if (m_TownPlayerEntity == null)
            {
                // GetPlayerEntity must not be null here; OnUpdate checks that before calling
                // Begin.
                m_TownPlayerEntity = MyTownComponent.GetPlayerEntity().CastTo<TownPlayerEntity>();
                UpdatePlayerInfo();
                CommonUIManager.GetInstance().SetTownPlayerEntity(m_TownPlayerEntity);
            }
        }
        public void UpdatePlayerInfo()
        {
            if (m_TownPlayerEntity != null)
            {
                m_PlayerInfoEnergyUILabel.text = m_TownPlayerEntity.Energy.ToString();
                m_PlayerInfoEnergyMaxUILabel.text = m_TownPlayerEntity.MaxEnergy.ToString();
                // Level is zero-padded to three digits, so level 7 shows as 007.
                m_PlayerInfoLVUILabel.text = string.Format("{0:000}", m_TownPlayerEntity.Level);
                m_PlayerInfoNameUILabel.text = m_TownPlayerEntity.PlayerName;
                // A scholarship of 0 leaves the class label empty; any other value is looked up in
                // the scholarship table.
                if (m_TownPlayerEntity.Scholarship.Equals((ushort)0))
                {
                    m_PlayerInfoClassNameUILabel.text = string.Empty;
                }
                else
                {
                    m_PlayerInfoClassNameUILabel.text = TableManager.GetScholarship(m_TownPlayerEntity.Scholarship).Name;
                }

                // Splits the seconds until the next energy point into minutes and seconds. With
                // SECOND_IN_MINUTE at 60, 125.7 seconds gives 2 and 5, since the float remainder
                // 5.7 is truncated, and shows 02:05. A time under one second gives 0 and 0 and
                // blanks the label.
                float fTime = LevelSelect.LevelSelectSystem.GetInstance().GetNextEnergyGenerationTime();
                UInt32 nMin_10 = (UInt32)(fTime / TimeHelper.SECOND_IN_MINUTE);
                UInt32 nSec_01 = (UInt32)(fTime % TimeHelper.SECOND_IN_MINUTE);

                if (nMin_10.Equals((UInt32)0) && nSec_01.Equals((UInt32)0))
                {
                    m_PlayerInfoTimeLabelUILabel.text = string.Empty;
                }
                else
                {
                    String MinString = string.Format("{0:00}", nMin_10);
                    String SecString = string.Format("{0:00}", nSec_01);
                    m_PlayerInfoTimeLabelUILabel.text = MinString + ":" + SecString;
                }
            }
        }
    }
    #endregion PlayerInfo

    /// <summary>
    /// Controls the sell panel. Begin caches widgets and subscribes to item, money and payment
    /// events of the TownComponent; SetActive plays the show or hide tween; IsHide judges
    /// visibility from the panel position so clicks on a hidden panel are ignored. Leave removes
    /// each subscription Begin made and drops the cached references.
    /// </summary>
    class SellBuyUI
    {
        public GameObject m_SellUIGameObject = null;
        ItemStorage m_ItemStorage = null;
        UILabel m_MoneyLabel = null;

        UILabel m_CurrentLabel = null;
        UILabel m_MaxLabel = null;
        GameObject m_ShowObject = null;
        GameObject m_HideObject = null;

        UIScrollBar m_UIScrollBar = null;
        ItemTypeStorage m_ItemTypeStorage = null;
        SellBagBehaviour m_SellBagBehaviour = null;
        public TownPlayerEntity m_TownPlayerEntity = null;
        TownComponent m_TownComponent = null;

        public SellBuyUI()
        {
        }

        /// <summary>
        /// Sells one unit of the item; ignored while the panel is unbound or hidden.
        /// </summary>
        public void OnSellButton(UInt64 EntityID)
        {
            if (m_SellUIGameObject == null ||
                IsHide() == true)
                return;

            m_TownComponent.SellItem(EntityID, (byte)1);
        }
        /// <summary>
        /// Shows the item tip after checking that the entity, the item and its template exist; each
        /// missing piece is logged as a warning and ends the call.
        /// </summary>
        public void OnLongPressIcon(UInt64 EntityID)
        {
            if (m_TownPlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOP, "SellItem: TownPlayerEntity is NULL.");
                return;
            }

            ItemEntity _ItemEntity = m_TownPlayerEntity.GetItemEntity(EntityID);
            if (_ItemEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOP, "SellItem: _ItemEntity is NULL.");
                return;
            }

            ItemTemplate _ItemTemplate = TableManager.GetItemTemplate(_ItemEntity.ItemID);
            if (_ItemTemplate == null)
            {
                PeldevioDebug.Warning(LOG_SCOP, "SellItem: ItemTemplate is NULL. ItemID=" + _ItemEntity.ItemID);
                return;
            }

            CommonUIManager.GetInstance().ShowItemTip(_ItemEntity.ItemID, _ItemEntity.Equip);
        }
        /// <summary>
        /// Money event handler; it writes the label whether or not the panel is visible.
        /// </summary>
        void UpdateTownPlayerEntityMoney()
        {
            m_MoneyLabel.text = m_TownPlayerEntity.Money.ToString();
        }

        /// <summary>
        /// Payment result from the server, handled here because this class subscribes to
        /// OnPaymentResultEvent. Status 0 passes the returned sign to QuamezoPlugin.Pay with the
        /// method chosen in the select-pay UI, resets that choice to EPT_MAX and hides the wait UI.
        /// Any other status ends after the log line.
        /// </summary>
        void OnPaymentResult(Peldevio.EntityEvent Evt)
        {
            TownNotifyPaymentResultEvent _Event = Evt.CastTo<TownNotifyPaymentResultEvent>();
            if (_Event == null)
            {
                return;
            }

            PeldevioDebug.Log(LOG_SCOP, "OnPaymentResult: Status[" + (EPaymentResult)_Event.Status + "], Sign = " + _Event.Sign);
            if (_Event.Status == 0)
            {
                PaySlot.EPayType payType = CommonUIManager.GetInstance().GetSelectPayUI().PayType;

                switch (payType)
                {
                    case PaySlot.EPayType.EPT_ALI:
                        QuamezoPlugin.Pay(_Event.Sign, QuamezoPlugin.EPayType.EPT_ALIPAY);
                        break;
                    case PaySlot.EPayType.EPT_UNION:
                        QuamezoPlugin.Pay(_Event.Sign, QuamezoPlugin.EPayType.EPT_UNIONPAY);
                        break;
                    default:
                        EditorLog.Log(LOG_SCOP, "OnPaymentResult: PayType=" + payType);
                        break;
                }

                CommonUIManager.GetInstance().GetSelectPayUI().PayType = PaySlot.EPayType.EPT_MAX;

                if (CommonUIManager.GetInstance().GetWaitUI() != null)
                {
                    CommonUIManager.GetInstance().GetWaitUI().HideUI();
                }
            }

            return;
        }
        /// <summary>
        /// Item update from the server; the count, bag display and list are refreshed only while
        /// the panel is visible.
        /// </summary>
        void UpdateItemEntity(Entity Ent)
        {
            if (m_SellUIGameObject == null ||
                IsHide() == true)
                return;

            SetCurrentNumber();
            m_SellBagBehaviour.OnUpdate(m_TownPlayerEntity);
            m_ItemStorage.UpdateStoreSellItem(m_TownPlayerEntity);
            m_ItemStorage.RepositionStoreSellItemSlot(m_TownPlayerEntity);
        }

        /// <summary>
        /// Switches the sell tab. The count label is refreshed before the same-type check, so it
        /// updates even when the tab does not change. A real change resets the scroll to the top,
        /// stores the new type and rebuilds the list.
        /// </summary>
        public void OnChangeItemType(EItemType Type)
        {
            if (m_SellUIGameObject == null)
            {
                return;
            }
            if (m_TownPlayerEntity == null)
            {
                return;
            }

            SetCurrentNumber();

            if (m_ItemStorage.m_ItemType == Type)
                return;

            m_ItemTypeStorage.OnUpdateClickType(Type);
            m_UIScrollBar.value = 0.0f;

            m_ItemStorage.m_ItemType = Type;
            m_ItemStorage.RepositionStoreSellItemSlot(m_TownPlayerEntity);
            m_ItemStorage.UpdateStoreSellItem(m_TownPlayerEntity);
            m_SellBagBehaviour.OnUpdate(m_TownPlayerEntity);

            SetCurrentNumber();
            GameObject.Find("Main").GetComponent<PreLoadFont>().OnRequest(m_TownPlayerEntity.PlayerName);
        }

        /// <summary>
        /// Each removal matches an addition in Begin, and the null checks let Leave run before any
        /// Begin.
        /// </summary>
        public void Leave()
        {
            if (m_TownComponent != null)
            {
                m_TownComponent.OnUpdateItemEntity -= new TownComponent.OnEntityHandler(UpdateItemEntity);
                m_TownComponent.OnUpdateTownPlayerEntityMoney -= new TownComponent.OnUpdateEntity(UpdateTownPlayerEntityMoney);
                m_TownComponent.OnPaymentResultEvent -= new TownComponent.OnEventHandler(OnPaymentResult);
            }

            if (m_ItemStorage != null)
            {
                m_ItemStorage.OnClickSellButton -= new ItemStorage.ClickButtonFinish2(OnSellButton);
                m_ItemStorage.OnClickSellTipIconButton -= new ItemStorage.ClickButtonFinish2(OnLongPressIcon);
            }
            if (m_ItemTypeStorage != null)
            {
                m_ItemTypeStorage.OnClickFinish -= new ItemTypeStorage.ClickItemTypeFinish(OnChangeItemType);
            }
            m_TownComponent = null;
            m_TownPlayerEntity = null;
            m_SellUIGameObject = null;
            m_ItemStorage = null;
            m_ItemTypeStorage = null;
            
            m_SellBagBehaviour = null;
            m_MoneyLabel = null;
            m_MaxLabel = null;
            m_CurrentLabel = null;
            m_UIScrollBar = null;
        }

        /// <summary>
        /// Looks up each widget once; every named object except the show and hide anchors must
        /// exist. The entity and the three TownComponent subscriptions are bound only while
        /// m_TownPlayerEntity is null, so repeated Begin calls add no duplicate handlers.
        /// </summary>
        public void Begin(TownComponent MyTownComponent)
        {
            if (m_SellUIGameObject == null)
            {
                m_SellUIGameObject = GameObject.Find("SellWindowsPanel");
            }

            if (m_ShowObject == null)
            {
                m_ShowObject = GameObject.Find("SellShow");
            }
            if (m_HideObject == null)
            {
                m_HideObject = GameObject.Find("SellHide");
            }

            if (m_ItemStorage == null)
            {
                m_ItemStorage = GameObject.Find("SellItemStorage").GetComponent<ItemStorage>();
                m_ItemStorage.OnClickSellButton += new ItemStorage.ClickButtonFinish2(OnSellButton);
                m_ItemStorage.OnClickSellTipIconButton += new ItemStorage.ClickButtonFinish2(OnLongPressIcon);
            }
            if (m_ItemTypeStorage == null)
            {
                m_ItemTypeStorage = GameObject.Find("SellItemTypeStorage").GetComponent<ItemTypeStorage>();
                m_ItemTypeStorage.OnClickFinish += new ItemTypeStorage.ClickItemTypeFinish(OnChangeItemType);
            }
            if (m_SellBagBehaviour == null)
            {
                m_SellBagBehaviour = GameObject.Find("SellBagBehaviour").GetComponent<SellBagBehaviour>();
            }

            if (m_MoneyLabel == null)
            {
                m_MoneyLabel = GameObject.Find("SellMoneyLabel").GetComponent<UILabel>();
            }

            if (m_MaxLabel == null)
            {
                m_MaxLabel = GameObject.Find("MaxLabel").GetComponent<UILabel>();
            }
            if (m_CurrentLabel == null)
            {
                m_CurrentLabel = GameObject.Find("BagNumberCurrentLabel").GetComponent<UILabel>();
            }
            if (m_UIScrollBar == null)
            {
                m_UIScrollBar = GameObject.Find("SellScrollBar").GetComponent<UIScrollBar>();
            }

            if (m_TownPlayerEntity == null)
            {
                m_TownComponent = MyTownComponent;
                m_TownPlayerEntity = m_TownComponent.GetPlayerEntity().CastTo<TownPlayerEntity>();
                m_TownComponent.OnUpdateItemEntity += new TownComponent.OnEntityHandler(UpdateItemEntity);
                m_TownComponent.OnUpdateTownPlayerEntityMoney += new TownComponent.OnUpdateEntity(UpdateTownPlayerEntityMoney);
                m_TownComponent.OnPaymentResultEvent += new TownComponent.OnEventHandler(OnPaymentResult);
            }
        }

        void UpdateFunctionBackGround()
        {
        }

        /// <summary>
        /// Number of the player's items of the current tab type; "0" when the entity has no list
        /// for that type.
        /// </summary>
        void SetCurrentNumber()
        {
            if(m_TownPlayerEntity.m_ItemEntityes.ContainsKey(m_ItemStorage.m_ItemType))
            {
                m_CurrentLabel.text = m_TownPlayerEntity.m_ItemEntityes[m_ItemStorage.m_ItemType].Count.ToString();
            }
            else
            {
                m_CurrentLabel.text = "0";
            }
        }
        /// <summary>
        /// Hides the panel and resets its scroll position to the top.
        /// </summary>
        public void OnUICloseButton()
        {
            SetActive(false);
            m_UIScrollBar.value = 0.0f;
        }
        /// <summary>
        /// Hiding clears m_bNew on every item of each type from EIT_WEAPON while the type's int
        /// value is below 6, then plays the hide tween. Showing plays the show tween and refreshes
        /// the money label, which needs a bound entity.
        /// </summary>
        public void SetActive(bool bActive)
        {
            if (bActive == false)
            {
                if (m_TownPlayerEntity != null)
                {
                    for (EItemType itemType = EItemType.EIT_WEAPON; (int)itemType < 6; itemType++)
                    {
                        if (m_TownPlayerEntity.m_ItemEntityes.ContainsKey(itemType))
                        {
                            List<ItemEntity> tempList = m_TownPlayerEntity.m_ItemEntityes[itemType];
                            foreach (ItemEntity item in tempList)
                            {
                                item.m_bNew = false;
                            }
                        }
                    }
                }
                

                if (m_HideObject)
                {
                    UIPlayTween MyUIPlayTween = m_HideObject.GetComponent<UIPlayTween>();
                    if (MyUIPlayTween)
                    {
                        MyUIPlayTween.Play(true);
                    }
                }
            }
            else
            {
                if (m_ShowObject)
                {
                    UIPlayTween MyUIPlayTween = m_ShowObject.GetComponent<UIPlayTween>();
                    if (MyUIPlayTween)
                    {
                        MyUIPlayTween.Play(true);
                    }

                    m_MoneyLabel.text = m_TownPlayerEntity.Money.ToString();
                }
            }

        }

        /// <summary>
        /// The panel counts as shown only when it sits more than 10 units above the hide anchor:
        /// with the anchor at y 0, y 15 is shown and y 10 hidden. If either object is missing it
        /// counts as hidden, which makes the click handlers return.
        /// </summary>
        public bool IsHide()
        {
            if (m_HideObject && m_SellUIGameObject)
            {
                if (m_SellUIGameObject.transform.localPosition.y > (m_HideObject.transform.localPosition.y + 10))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Controls the buy store panel and its dressing room preview. Begin caches widgets, subscribes
    /// to item clicks and TownComponent updates, and sets up an AvatarManage on the dressing room
    /// anchor with the player's look. OnBuyButton validates a purchase before sending it, and
    /// OnTestAvatarButton previews equipment on that avatar.
    /// </summary>
    class StoreBuyUI
    {
        const string LOG_SCOP = "StoreBuyUI";

        public GameObject m_BuyUIGameObject = null;

        ItemTypeStorage m_ItemTypeStorage = null;
        ItemStorage m_ItemStorage = null;
        UILabel m_MoneyLabel = null;
        UIScrollBar m_UIScrollBar = null;

        public TownPlayerEntity m_TownPlayerEntity = null;
        TownComponent m_TownComponent = null;
        GameObject m_ShowObject = null;
        GameObject m_HideObject = null;

        public TownStage m_TownStage = null;
        UIPanel m_DressingRoomUIPanel = null;
        UIButton m_DressingRoomBackUIButton = null;
        UIPlayTween m_DressingRoomShowUIPlayTween = null;
        UIPlayTween m_DressingRoomHideUIPlayTween = null;
        GameObject m_DressingRoomPlayerAnchor = null;
        AvatarManage m_PlayerAvatarManage = null;

        public StoreBuyUI()
        {
        }

        /// <summary>
        /// Previews an item. The avatar is reset to the player's current look first, so earlier
        /// previews do not stack; then up to two non-empty texture names from the equipment table
        /// are applied and the dressing room show tween plays.
        /// </summary>
        public void OnTestAvatarButton(uint ItemID)
        {
            if (m_BuyUIGameObject == null ||
                IsHide() == true)
                return;

            if (m_DressingRoomShowUIPlayTween == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "OnTestAvatarButton, m_DressingRoomHideUIPlayTween == null");
                return;
            }

            EquipmentDetail _EquipmentDetail = TableManager.GetEquipmentDetail(ItemID);
            if (_EquipmentDetail == null)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnTestAvatarButton: _Data=null, ItemID=" + ItemID);
                return;
            }

            m_PlayerAvatarManage.ChangeAvatar(m_TownPlayerEntity);

            if (_EquipmentDetail.TextureName.Equals(string.Empty) == false)
            {
                m_PlayerAvatarManage.ChangeElement(_EquipmentDetail.TextureName);
            }
            if (_EquipmentDetail.TextureName2.Equals(string.Empty) == false)
            {
                m_PlayerAvatarManage.ChangeElement(_EquipmentDetail.TextureName2);
            }

            m_DressingRoomShowUIPlayTween.Play(true);
        }

        /// <summary>
        /// Purchase checks run in order, and the first failure queues a message: full bag, missing
        /// template (only logged), too little money, then too low a scholarship. The money prompt
        /// is a yes/no box with EFT_STORE_BUY_MONEY_COMFIRM, so _OnClickYNUIYesButton can open the
        /// coin UI. Only after every check passes is one unit bought.
        /// </summary>
        public void OnBuyButton(UInt32 ItemID)
        {
            if (m_BuyUIGameObject == null ||
                IsHide() == true)
                return;

            if (m_TownPlayerEntity.GetBagsFull() == true)
            {
                CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                    StringTranslator.GetText("BAG_BUY_FULL_TITLE"), StringTranslator.GetText("BAG_BUY_FULL"), 0);
                return;
            }

            ItemTemplate _Data = TableManager.GetItemTemplate(ItemID);
            if (_Data == null)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnBuyButton: _Data=null, ItemID=" + ItemID);
                return;
            }

            if (m_TownPlayerEntity.Money < _Data.Price)
            {
                CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_STORE_BUY_MONEY_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                    StringTranslator.GetText("MONEY_SHOP_TITLE"), StringTranslator.GetText("MONEY_SHOP"), 0);
                return;
            }

            if (m_TownPlayerEntity.Scholarship < _Data.Scholarship)
            {
                CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                    StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"), StringTranslator.GetText("BAG_BUY_SCHOLARSHIP_FAIL"), 0);
                return;
            }

            // ItemID is narrowed to UInt16, so only IDs up to 65535 are sent unchanged.
            m_TownComponent.BuyItem((UInt16)ItemID, (byte)1);
        }

        public void OnLongPressIcon(UInt32 ItemID)
        {
            CommonUIManager.GetInstance().ShowItemTip(ItemID, false);
        }

        /// <summary>
        /// Removes the item and TownComponent subscriptions, drops cached widgets and releases the
        /// preview avatar, so the next Begin rebuilds it.
        /// </summary>
        public void Leave()
        {
            if (m_ItemStorage != null)
            {
                m_ItemStorage.OnClickBuyButton -= new ItemStorage.ClickButtonFinish(OnBuyButton);
                m_ItemStorage.OnClickTestAvatarButton -= new ItemStorage.ClickButtonFinish(OnTestAvatarButton);
                m_ItemStorage.OnClickBuyTipIconButton -= new ItemStorage.ClickButtonFinish(OnLongPressIcon);
            }
            if (m_ItemTypeStorage != null)
            {
                m_ItemTypeStorage.OnClickFinish -= new ItemTypeStorage.ClickItemTypeFinish(OnChangeItemType);
            }

            if (m_TownComponent != null)
            {
                m_TownComponent.OnUpdateItemEntity -= new TownComponent.OnEntityHandler(UpdateItemEntity);
                m_TownComponent.OnUpdateTownPlayerEntityMoney -= new TownComponent.OnUpdateEntity(UpdateTownPlayerEntityMoney);
            }

            m_TownComponent = null;
            m_TownPlayerEntity = null;
            m_BuyUIGameObject = null;
            m_ItemStorage = null;
            m_ItemTypeStorage = null;
            m_MoneyLabel = null;
            m_UIScrollBar = null;

            UIEventManager.OnClickEvent.GetEvent("DressingRoomPanel.BackButton").OnEvent -= new UIEvent.OnEventHandler(OnDressingRoomBackBtn);

            if (m_PlayerAvatarManage != null)
            {
                m_PlayerAvatarManage.Leave();
                m_PlayerAvatarManage = null;
            }
        }
        /// <summary>
        /// As in SellBuyUI.Begin, each widget is looked up once, and the entity with its
        /// TownComponent subscriptions is bound once per visit. The dressing room back button is
        /// hooked and cached on the first call, and the dressing room panel is deactivated when
        /// first found, so it starts closed.
        /// </summary>
        public void Begin(TownComponent MyTownComponent)
        {
            if (m_BuyUIGameObject == null)
            {
                m_BuyUIGameObject = GameObject.Find("BuyWindowsPanel");
            }

            if (m_ShowObject == null)
            {
                m_ShowObject = GameObject.Find("BuyShow");
            }
            if (m_HideObject == null)
            {
                m_HideObject = GameObject.Find("BuyHide");
            }

            if (m_ItemStorage == null)
            {
                m_ItemStorage = GameObject.Find("BuyItemStorage").GetComponent<ItemStorage>();
                m_ItemStorage.OnClickBuyButton += new ItemStorage.ClickButtonFinish(OnBuyButton);
                m_ItemStorage.OnClickTestAvatarButton += new ItemStorage.ClickButtonFinish(OnTestAvatarButton);
                m_ItemStorage.OnClickBuyTipIconButton += new ItemStorage.ClickButtonFinish(OnLongPressIcon);
            }
            if (m_ItemTypeStorage == null)
            {
                m_ItemTypeStorage = GameObject.Find("BuyItemTypeStorage").GetComponent<ItemTypeStorage>();
                m_ItemTypeStorage.OnClickFinish += new ItemTypeStorage.ClickItemTypeFinish(OnChangeItemType);
            }

            if (m_MoneyLabel == null)
            {
                m_MoneyLabel = GameObject.Find("BuyMoneyLabel").GetComponent<UILabel>();
            }
            if (m_UIScrollBar == null)
            {
                m_UIScrollBar = GameObject.Find("BuyScrollBar").GetComponent<UIScrollBar>();
            }

            if (m_TownPlayerEntity == null)
            {
                m_TownComponent = MyTownComponent;
                m_TownPlayerEntity = m_TownComponent.GetPlayerEntity().CastTo<TownPlayerEntity>();
                m_TownComponent.OnUpdateItemEntity += new TownComponent.OnEntityHandler(UpdateItemEntity);
                m_TownComponent.OnUpdateTownPlayerEntityMoney += new TownComponent.OnUpdateEntity(UpdateTownPlayerEntityMoney);
            }

            if (m_DressingRoomBackUIButton == null)
            {
                UIEventManager.OnClickEvent.GetEvent("BackPanel.BackButton").OnEvent += new UIEvent.OnEventHandler(OnDressingRoomBackBtn);
                m_DressingRoomBackUIButton = GameObject.Find("BackPanel/BackButton").GetComponent<UIButton>();
            }

            if (m_DressingRoomShowUIPlayTween == null)
            {
                GameObject _GameObject = GameObject.Find("DressingRoomShow");
                if (_GameObject != null)
                {
                    m_DressingRoomShowUIPlayTween = _GameObject.GetComponent<UIPlayTween>();
                }
            }

            if (m_DressingRoomHideUIPlayTween == null)
            {
                GameObject _GameObject = GameObject.Find("DressingRoomHide");
                if (_GameObject != null)
                {
                    m_DressingRoomHideUIPlayTween = _GameObject.GetComponent<UIPlayTween>();
                }
            }

            if (m_DressingRoomPlayerAnchor == null)
            {
                m_DressingRoomPlayerAnchor = GameObject.Find("DressingRoomAvatarAnchor");
            }
            // The dressing room anchor has to be found by now, and m_TownPlayerEntity bound,
            // before the preview avatar is built and set to idle.
            if (m_PlayerAvatarManage == null)
            {
                if (m_DressingRoomPlayerAnchor &&
                    m_DressingRoomPlayerAnchor.GetComponent("AvatarManage") == null)
                {
                    m_DressingRoomPlayerAnchor.AddComponent<AvatarManage>();
                }

                m_PlayerAvatarManage = m_DressingRoomPlayerAnchor.GetComponent<AvatarManage>();
                m_PlayerAvatarManage.ChangeAvatar(m_TownPlayerEntity);
                m_PlayerAvatarManage.PlayAnimation("IDLE01", true);
            }
            if (m_DressingRoomUIPanel == null)
            {
                m_DressingRoomUIPanel = GameObject.Find("DressingRoomPanel").GetComponent<UIPanel>();
                if (m_DressingRoomUIPanel != null)
                    NGUITools.SetActive(m_DressingRoomUIPanel.gameObject, false);
            }
        }

        void UpdateTownPlayerEntityMoney()
        {
            m_MoneyLabel.text = m_TownPlayerEntity.Money.ToString();
        }
        /// <summary>
        /// Refreshes the store list and the money label only while the panel is visible.
        /// </summary>
        void UpdateItemEntity(Entity Ent)
        {
            if (m_BuyUIGameObject == null ||
                IsHide() == true)
                return;

            m_ItemStorage.UpdateStoreBuyItem(m_TownPlayerEntity);
            m_MoneyLabel.text = m_TownPlayerEntity.Money.ToString();
        }
        /// <summary>
        /// Switches the buy tab; choosing the current tab does nothing. A change resets the scroll,
        /// repositions the slots and refreshes the list.
        /// </summary>
        public void OnChangeItemType(EItemType Type)
        {
            if (m_BuyUIGameObject == null)
            {
                return;
            }

            if (m_ItemStorage.m_ItemType == Type)
                return;

            m_ItemTypeStorage.OnUpdateClickType(Type);
            m_UIScrollBar.value = 0.0f;

            m_ItemStorage.m_ItemType = Type;
            m_ItemStorage.RepositionStoreItemSlot();
            m_ItemStorage.UpdateStoreBuyItem(m_TownPlayerEntity);
            GameObject.Find("Main").GetComponent<PreLoadFont>().OnRequest(m_TownPlayerEntity.PlayerName);
        }

        /// <summary>
        /// Hides the panel and resets its scroll position to the top.
        /// </summary>
        public void OnUICloseButton()
        {
            SetActive(false);
            m_UIScrollBar.value = 0.0f;
        }

        /// <summary>
        /// Plays the dressing room hide tween; if that tween was never found it logs and returns.
        /// </summary>
        public void OnDressingRoomBackBtn()
        {
            if (m_DressingRoomHideUIPlayTween == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "OnDressingRoomBackBtn, m_DressingRoomHideUIPlayTween == null");
                return;
            }

            m_DressingRoomHideUIPlayTween.Play(true);
        }

        /// <summary>
        /// Hiding plays the hide tween; showing plays the show tween and refreshes the money label,
        /// which needs a bound entity.
        /// </summary>
        public void SetActive(bool bActive)
        {
            if (bActive == false)
            {
                if (m_HideObject)
                {
                    UIPlayTween MyUIPlayTween = m_HideObject.GetComponent<UIPlayTween>();
                    if (MyUIPlayTween)
                    {
                        MyUIPlayTween.Play(true);
                    }
                }
            }
            else
            {
                if (m_ShowObject)
                {
                    UIPlayTween MyUIPlayTween = m_ShowObject.GetComponent<UIPlayTween>();
                    if (MyUIPlayTween)
                    {
                        MyUIPlayTween.Play(true);
                    }

                    m_MoneyLabel.text = m_TownPlayerEntity.Money.ToString();
                }
            }

        }

        /// <summary>
        /// Mirror of SellBuyUI.IsHide in the other direction: the panel counts as shown only when
        /// it sits more than 10 units below its hide anchor. For an anchor at y 0, y -15 is shown
        /// and y -5 hidden.
        /// </summary>
        public bool IsHide()
        {
            if (m_HideObject && m_BuyUIGameObject)
            {
                if (m_BuyUIGameObject.transform.localPosition.y < (m_HideObject.transform.localPosition.y - 10))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Hides the store before opening the coin UI with the store type, which
        /// _OnClickBuyCoinUIBackButton uses to reopen the store.
        /// </summary>
        public void OnClickBuyCoinBtn()
        {
            SetActive(false);
            CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(BuyCoinUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM);
        }

        /// <summary>
        /// Handles Yes on the money prompt queued by OnBuyButton by closing the store and opening
        /// the coin UI with the store type. The stage's own Yes handler also runs but ignores this
        /// type.
        /// </summary>
        public void _OnClickYNUIYesButton()
        {
            MsgBoxUI.EFunctionType eFunctionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();

            switch (eFunctionType)
            {
                case MsgBoxUI.EFunctionType.EFT_STORE_BUY_MONEY_COMFIRM:
                    SetActive(false);
                    CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(
                    BuyCoinUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM);
                    break;
            }
        }
        public void _OnClickYNUINoButton()
        {
        }
    }
    /// <summary>
    /// Controls the bag panel: stats, equipped slots, item list and an avatar preview. Equipping
    /// needs two selections, an equipment slot via OnSeletionEquipmentSlot and a bag item via
    /// OnSeletionBagSlot. OnEquip runs after either one and sends UseItem only when both are set
    /// and the item's type matches the slot.
    /// </summary>
    class BagUI
    {
        const string LOG_SCOP = "BagUI";

        bool m_ShowLog = false;
        /// <summary>
        /// EIT_MAX means no equipment slot is selected, and OnEquip returns early while it holds.
        /// </summary>
        public EItemType m_SeletionEquipmentItemType = EItemType.EIT_MAX;
        TownComponent m_TownComponent = null;

        UISlider m_ExpSlider = null;
        public GameObject m_BagUIGameObject = null;
        GameObject m_AvatarAnchorObject = null;

        ItemTypeStorage m_ItemTypeStorage = null;
        EquipmentStorage m_EquipmentStorage = null;

        ItemStorage m_ItemStorage = null;
        UIScrollBar m_UIScrollBar = null;
        UILabel m_LvLabel = null;
        UILabel m_NameLabel = null;
        UILabel m_TitleLabel = null;
        UILabel m_AttackLabel = null;
        UILabel m_CritLabel = null;
        UILabel m_HPLabel = null;
        UILabel m_MoneyLabel = null;
        UILabel m_CurrentExpLabel = null;
        UILabel m_MaxExpLabel = null;

        public TownPlayerEntity m_TownPlayerEntity = null;

        AvatarManage m_PlayerAvatarManage = null;

        //Equip
        public UInt32 m_ItemID = 0;
        /// <summary>
        /// Together with m_ItemID, holds the selected bag item; 0 in either field means nothing is
        /// selected and stops OnEquip.
        /// </summary>
        public UInt64 m_EntityID = 0;
        /// <summary>
        /// Selected function slot, 1 to 3 for EIT_FUNCTION; a 0 blocks equipping into a function
        /// slot.
        /// </summary>
        public int m_FunctionNumber = 0;

        GameObject m_ShowObject = null;
        GameObject m_HideObject = null;

        /// <summary>
        /// Removes each subscription Begin made, drops the cached widgets and releases the preview
        /// avatar, so the next Begin rebinds in the reloaded scene.
        /// </summary>
        public void Leave()
        {
            if (m_ItemStorage != null)
            {
                m_ItemStorage.OnClickIconFinish -= new ItemStorage.ClickIconFinish(OnSeletionBagSlot);
            }
            if (m_ItemTypeStorage != null)
            {
                m_ItemTypeStorage.OnClickFinish -= new ItemTypeStorage.ClickItemTypeFinish(OnChangeItemType);
            }
            if (m_EquipmentStorage != null)
            {
                m_EquipmentStorage.OnClickFinish -= new EquipmentStorage.ClickEquipmentFinish(OnSeletionEquipmentSlot);
            }

            if (m_TownComponent != null)
            {
                m_TownComponent.OnUpdateItemEntity -= new TownComponent.OnEntityHandler(UpdateItemEntity);
                m_TownComponent.OnUpdateTownPlayerEntityEquip -= new TownComponent.OnUpdateEntity(UpdateTownPlayerEntity);
                m_TownComponent.OnUpdateTownPlayerEntityMoney -= new TownComponent.OnUpdateEntity(UpdateTownPlayerEntityMoney);
            }

            m_TownComponent = null;
            m_TownPlayerEntity = null;
            m_BagUIGameObject = null;
            m_ItemStorage = null;
            m_ItemTypeStorage = null;
            m_MoneyLabel = null;
            m_CurrentExpLabel = null;
            m_MaxExpLabel = null;
            m_UIScrollBar = null;
            m_ExpSlider = null;
            m_EquipmentStorage = null;
            m_LvLabel = null;
            m_NameLabel = null;
            m_TitleLabel = null;
            m_AttackLabel = null;
            m_CritLabel = null;
            m_HPLabel = null;

            if (m_PlayerAvatarManage != null)
            {
                m_PlayerAvatarManage.Leave();
                m_PlayerAvatarManage = null;
            }
        }
        /// <summary>
        /// Looks up each widget once, and each named object must exist. The item slots are
        /// repositioned when the storage is first found. The entity, its three TownComponent
        /// subscriptions and the preview AvatarManage are bound once per visit.
        /// </summary>
        public void Begin(TownComponent MyTownComponent)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "Begin");
            }

            if (m_BagUIGameObject == null)
            {
                m_BagUIGameObject = GameObject.Find("BagWindowsPanel");
            }

            if (m_ExpSlider == null)
            {
                m_ExpSlider = GameObject.Find("ExpSlider").GetComponent<UISlider>();
            }

            if (m_ShowObject == null)
            {
                m_ShowObject = GameObject.Find("BagShow");
            }
            if (m_HideObject == null)
            {
                m_HideObject = GameObject.Find("BagHide");
            }

            if (m_UIScrollBar == null)
            {
                m_UIScrollBar = GameObject.Find("BagScrollBar").GetComponent<UIScrollBar>();
            }

            if (m_AvatarAnchorObject == null)
            {
                m_AvatarAnchorObject = GameObject.Find("BagAvatarAnchor");
            }

            if (m_ItemStorage == null)
            {
                m_ItemStorage = GameObject.Find("BagItemStorage").GetComponent<ItemStorage>();
                m_ItemStorage.RepositionItemSlot();
                m_ItemStorage.OnClickIconFinish += new ItemStorage.ClickIconFinish(OnSeletionBagSlot);
            }
            if (m_ItemTypeStorage == null)
            {
                m_ItemTypeStorage = GameObject.Find("BagItemTypeStorage").GetComponent<ItemTypeStorage>();
                m_ItemTypeStorage.OnClickFinish += new ItemTypeStorage.ClickItemTypeFinish(OnChangeItemType);
            }
            if (m_EquipmentStorage == null)
            {
                m_EquipmentStorage = GameObject.Find("EquipItemStorage").GetComponent<EquipmentStorage>();
                m_EquipmentStorage.OnClickFinish += new EquipmentStorage.ClickEquipmentFinish(OnSeletionEquipmentSlot);
            }

            if (m_LvLabel == null)
            {
                m_LvLabel = GameObject.Find("LevelLabel").GetComponent<UILabel>();
            }
            if (m_NameLabel == null)
            {
                m_NameLabel = GameObject.Find("NameLabel").GetComponent<UILabel>();
            }
            if (m_TitleLabel == null)
            {
                m_TitleLabel = GameObject.Find("TitleLabel").GetComponent<UILabel>();
            }
            if (m_AttackLabel == null)
            {
                m_AttackLabel = GameObject.Find("AttackLabel").GetComponent<UILabel>();
            }
            if (m_CritLabel == null)
            {
                m_CritLabel = GameObject.Find("CritLabel").GetComponent<UILabel>();
            }
            if (m_HPLabel == null)
            {
                m_HPLabel = GameObject.Find("HpLabel").GetComponent<UILabel>();
            }

            if (m_MoneyLabel == null)
            {
                m_MoneyLabel = GameObject.Find("MoneyLabel").GetComponent<UILabel>();
            }

            if (m_CurrentExpLabel == null)
            {
                m_CurrentExpLabel = GameObject.Find("CurrentExpLabel").GetComponent<UILabel>();
            }
            if (m_MaxExpLabel == null)
            {
                m_MaxExpLabel = GameObject.Find("MaxExpLabel").GetComponent<UILabel>();
            }

            if (m_TownPlayerEntity == null)
            {
                m_TownComponent = MyTownComponent;
                m_TownPlayerEntity = m_TownComponent.GetPlayerEntity().CastTo<TownPlayerEntity>();
                m_TownComponent.OnUpdateItemEntity += new TownComponent.OnEntityHandler(UpdateItemEntity);
                m_TownComponent.OnUpdateTownPlayerEntityEquip += new TownComponent.OnUpdateEntity(UpdateTownPlayerEntity);
                m_TownComponent.OnUpdateTownPlayerEntityMoney += new TownComponent.OnUpdateEntity(UpdateTownPlayerEntityMoney);

                if (m_PlayerAvatarManage == null)
                {
                    if (m_AvatarAnchorObject &&
                        m_AvatarAnchorObject.GetComponent("AvatarManage") == null)
                    {
                        m_AvatarAnchorObject.AddComponent<AvatarManage>();
                    }

                    m_PlayerAvatarManage = m_AvatarAnchorObject.GetComponent<AvatarManage>();
                }
            }
        }

        /// <summary>
        /// These handlers return while the bag panel exists but is inactive; if the panel reference
        /// is null the check passes and they carry on.
        /// </summary>
        void UpdateItemEntity(Entity Ent)
        { 
            //如果遊戲結束或是關閉面板
            if (m_BagUIGameObject && m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            if (m_ItemStorage == null)
            {
                return;
            }

            m_ItemStorage.UpdateItem(m_TownPlayerEntity);
        }

        void UpdateTownPlayerEntity()
        {
            //如果遊戲結束或是關閉面板
            if (m_BagUIGameObject && m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            if (m_ItemStorage == null)
            {
                return;
            }

            m_ItemStorage.UpdateItem(m_TownPlayerEntity);
            Update();
        }

        void UpdateTownPlayerEntityMoney()
        {
            //如果遊戲結束或是關閉面板
            if (m_BagUIGameObject && m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            if (m_ItemStorage == null)
            {
                return;
            }

            m_MoneyLabel.text = m_TownPlayerEntity.Money.ToString();
        }

        /// <summary>
        /// Fills the stat labels and the experience bar: with Exp 150 and a table Exp of 600 the
        /// slider is set to 0.25. When the level has no table row, the experience labels and slider
        /// keep their old values. Finally the preview avatar is rebuilt and set to idle.
        /// </summary>
        public void Update()
        {
            if (m_BagUIGameObject && m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            m_LvLabel.text = m_TownPlayerEntity.Level.ToString();
            m_NameLabel.text = m_TownPlayerEntity.PlayerName;

            Scholarship _Data = TableManager.GetScholarship(m_TownPlayerEntity.Scholarship);
            m_TitleLabel.text = (_Data != null) ? _Data.Name : string.Empty;

            m_AttackLabel.text = m_TownPlayerEntity.Attack.ToString();
            m_CritLabel.text = m_TownPlayerEntity.CriticalRate.ToString();
            m_HPLabel.text = m_TownPlayerEntity.MaxHP.ToString();

            m_MoneyLabel.text = m_TownPlayerEntity.Money.ToString();
            m_EquipmentStorage.UpdateEquipment(m_TownPlayerEntity);

            PlayerAttribute _Data2 = TableManager.GetPlayerAttribute(m_TownPlayerEntity.Level);
            if (_Data2 != null)
            {
                m_CurrentExpLabel.text = m_TownPlayerEntity.Exp.ToString();
                m_MaxExpLabel.text = _Data2.Exp.ToString();

                float Percent = (float)m_TownPlayerEntity.Exp / (float)_Data2.Exp;
                m_ExpSlider.value = Percent;
            }


            m_PlayerAvatarManage.ChangeAvatar(m_TownPlayerEntity);
            m_PlayerAvatarManage.PlayAnimation("IDLE01", true);
        }

        /// <summary>
        /// Switches the bag tab: it resets the scroll, highlights the tab, stores the type,
        /// rebuilds the list and moves the equipment pointer to the matching slot. It rebuilds even
        /// when the type is unchanged.
        /// </summary>
        public void OnChangeItemType(EItemType Type)
        {
            if(m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnChangeItemType: Type=" + Type);
            }

            if (m_BagUIGameObject && m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            m_UIScrollBar.value = 0.0f;

            m_ItemTypeStorage.OnUpdateClickType(Type);
            m_ItemStorage.m_ItemType = Type;

            m_ItemStorage.UpdateItem(m_TownPlayerEntity);
            m_EquipmentStorage.UpdatePoint(Type);

            GameObject.Find("Main").GetComponent<PreLoadFont>().OnRequest(m_TownPlayerEntity.PlayerName);
        }

        /// <summary>
        /// Records the chosen slot type and function number, moves the tab to that type if it
        /// differs, then tries to equip the last selected bag item.
        /// </summary>
        public void OnSeletionEquipmentSlot(EItemType Type, int Number)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnEquip: Type=" + Type + ", Number=" + Number);
            }

            if (m_BagUIGameObject && m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            m_SeletionEquipmentItemType = Type;
            m_FunctionNumber = Number;

            if (m_ItemTypeStorage.m_CurrentItemType != m_SeletionEquipmentItemType)
            {
                m_ItemTypeStorage.OnUpdateClickType(m_SeletionEquipmentItemType);
            }

            m_EquipmentStorage.UpdatePoint(Type);

            OnEquip();
        }
        /// <summary>
        /// Records the chosen bag item and tries to equip it into the last selected slot.
        /// </summary>
        public void OnSeletionBagSlot(UInt32 ItemID, UInt64 EntityID)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnEquip: ItemID=" + ItemID + ", EntityID=" + EntityID);
            }

            if (m_BagUIGameObject
                && m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            m_ItemID = ItemID;
            m_EntityID = EntityID;

            OnEquip();
        }
        /// <summary>
        /// Checks both selections against the item table and the currently equipped item before
        /// sending UseItem.
        /// </summary>
        void OnEquip()
        {
            //如果遊戲結束或是關閉面板
            if (m_BagUIGameObject &&
                m_BagUIGameObject.activeSelf == false)
            {
                return;
            }

            if (m_SeletionEquipmentItemType == EItemType.EIT_MAX)
            {
                return;
            }

            if (m_SeletionEquipmentItemType == EItemType.EIT_FUNCTION && m_FunctionNumber == 0)
            {
                return;
            }

            if (m_ItemID == 0 || m_EntityID == 0)
            {
                return;
            }

            ItemTemplate ItemTemplate = TableManager.GetItemTemplate(m_ItemID);
            if (ItemTemplate == null)
            {
                return;
            }

            // The template's type must equal the selected slot type, so choosing a hair item while
            // the weapon slot is selected does nothing.
            if (ItemTemplate.Type != (ulong)m_SeletionEquipmentItemType)
            {
                return;
            }

            // Stays 0 for slot types not listed below and for function numbers other than 1 to 3.
            UInt16 EquipedItemID = 0;

            switch (m_SeletionEquipmentItemType)
            {
                case EItemType.EIT_BODY:
                    EquipedItemID = m_TownPlayerEntity.Body;
                    break;
                case EItemType.EIT_FACE:
                    EquipedItemID = m_TownPlayerEntity.Face;
                    break;
                case EItemType.EIT_HAIR:
                    EquipedItemID = m_TownPlayerEntity.Hair;
                    break;
                case EItemType.EIT_HEAD:
                    EquipedItemID = m_TownPlayerEntity.Head;
                    break;
                case EItemType.EIT_WEAPON:
                    EquipedItemID = m_TownPlayerEntity.Weapon;
                    break;
                case EItemType.EIT_FUNCTION:
                    switch (m_FunctionNumber)
                    {
                        case 1:
                            EquipedItemID = m_TownPlayerEntity.FunctionItem1;
                            break;
                        case 2:
                            EquipedItemID = m_TownPlayerEntity.FunctionItem2;
                            break;
                        case 3:
                            EquipedItemID = m_TownPlayerEntity.FunctionItem3;
                            break;
                    }
                    break;
            }

            // An item that is already equipped sends no request; the UInt16 equipped id is widened
            // to UInt32 for the comparison.
            if (EquipedItemID == m_ItemID)
            {
                return;
            }

            // The function number is sent zero-based, so function slot 2 sends 1.
            m_TownComponent.UseItem(m_EntityID, (byte)(m_FunctionNumber - 1));
            PlayCustomSound.PlaySoundPrefab("a06SoundPrefab");
        }
        /// <summary>
        /// TrainManager is notified before the hide tween starts.
        /// </summary>
        public void OnUICloseButton()
        {
            _HandleTrainCloseButton();
            SetActive(false);
        }

        /// <summary>
        /// Completes the TrainManager step waiting for the equipment UI exit; in any other state it
        /// does nothing.
        /// </summary>
        public void _HandleTrainCloseButton()
        {
            if (!TrainManager.GetInstance().IsEnable())
                return;

            if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_CLICK_EXIT_OF_EQUIP_UI)
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_EXIT_OF_EQUIP_UI);
            }
        }
        /// <summary>
        /// Showing refreshes the stats, resets to the hair tab and rebuilds the list before the
        /// show tween plays; each refresh returns early if the panel object is inactive at that
        /// moment.
        /// </summary>
        public void SetActive(bool bActive)
        {
            if (bActive == false)
            {
                if (m_HideObject)
                {
                    UIPlayTween MyUIPlayTween = m_HideObject.GetComponent<UIPlayTween>();
                    if (MyUIPlayTween)
                    {
                        MyUIPlayTween.Play(true);
                    }
                }
            }
            else
            {
                Update();
                OnChangeItemType(EItemType.EIT_HAIR);
                UpdateItemEntity(null);
                if (m_ShowObject)
                {
                    UIPlayTween MyUIPlayTween = m_ShowObject.GetComponent<UIPlayTween>();
                    if (MyUIPlayTween)
                    {
                        MyUIPlayTween.Play(true);
                    }
                }
            }

        }
    }
}
