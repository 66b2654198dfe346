/*
 * Drives the level-selection screen. It finds and caches its NGUI widgets over several frames and
 * refreshes player stats every frame. It builds a scrollable list of chapter, map or level entries
 * from LevelSelectSystem data, chosen by LevelStage's current LevelSelectUIType. Clicks on
 * entries, the back button and the three difficulty buttons change that UI type or step back, and
 * write the chosen MapID, LevelID, SubjectLV and difficulty into LevelSelectSystem. The last step
 * asks the TownComponent to select a map or game mode and locks the UI until a timeout or
 * UnLockUI. A static flag chooses between the older grid widgets and a SelectLevelUIPanel fed by
 * the same selection code, TrainManager tutorial hooks can block or redirect any step, and the
 * click handlers exist only between Register (called by Start) and UnRegister (called by
 * OnDestroy).
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Peldevio;
using Deadlight;
using EntityLibrary;
using LevelSelect;
using ClientComponents;
using Rank;

//*****************************************************************************
//*****************************************************************************
public class LevelSeletUI : MonoBehaviour
{
    //*************************************************************************
    private const string LOG_SCOPE = "LevelSeletUI ";
    
    /// <summary>
    /// SetMenuUI reads this flag once and clears it. When it is set while the sub-level list is
    /// current, under ECV_TAIWAN or the ELV_ALVIRO login, the subject's chapter list is rebuilt
    /// instead of the sub-level list. The field is static, so it must be set before the SetMenuUI
    /// call it should affect.
    /// </summary>
    public static bool m_bIsExitingFight = false;
    /// <summary>
    /// When true, content goes to the SelectLevelUIPanel. When false, it goes to the grid, title
    /// sprites and back panel cached here. The field is static and outlives any one instance.
    /// OnNewBackButton clears it, and the F2 debug key flips it.
    /// </summary>
    public static bool m_bUseNewSelectLevelUI = false;

    /// <summary>
    /// Zero-based index of the entry last clicked in the current list. CreateSubjectLevelLVGrid
    /// later reads it as the map index, and CreateAdventureTypeLVGrid as the event index, when the
    /// next list is built. ClearLevelGrid resets it to 0.
    /// </summary>
    public int m_SelectNumber = 0;
    /// <summary>
    /// One-shot request that Update polls after initialization. When it is true, HandleUpdateMenuUI
    /// runs once and the flag is cleared in the same frame.
    /// </summary>
    public bool m_SetMenuUIRequestion = false;

    /// <summary>
    /// Becomes true only after InitUI has found every widget. Until then Update keeps retrying
    /// InitUI each frame and SetMenuUI returns without doing anything.
    /// </summary>
    private bool m_bInit = false;

    /// <summary>
    /// UI roots that OnDestroy closes and Start destroys if they are set. InitUI opens only the 2D
    /// one (and the select-level one below) through Game.OpenUI.
    /// </summary>
    private GameObject m_LevelSelet2DUIGameObject = null;
    private GameObject m_LevelSelet3DUIGameObject = null;
    private GameObject m_LogoUIGameObject = null;

    /// <summary>
    /// Player-info labels found by name in InitUI. Each is blanked on first lookup and then
    /// rewritten every frame by UpdatePlayerInfo.
    /// </summary>
    private UILabel m_PlayerInfoEnergyUILabel;
    private UILabel m_PlayerInfoEnergyMaxUILabel;
    private UILabel m_PlayerInfoLVUILabel;
    private UILabel m_PlayerInfoNameUILabel;
    private UILabel m_PlayerInfoClassNameUILabel;
    private UILabel m_PlayerInfoTimeLabelUILabel;

    /// <summary>
    /// Old-layout panels. HandleUpdateMenuUI hides them when the new select-level panel is in use
    /// and shows them otherwise.
    /// </summary>
    private UIPanel m_LevelPanel;
    private UIPanel m_BackBtnPanel;
    /// <summary>
    /// Title and level-badge sprites used only by SetTitleUI in the old layout. InitUI deactivates
    /// both, and SetTitleUI activates each one only when it has a value to show.
    /// </summary>
    private UISprite m_TitleUISprite;
    private UISprite m_LevelLVUISprite;
    /// <summary>
    /// Object named PlayerAnchor. Update attaches an AvatarManage to it once AvatarManage reports
    /// it is ready, and dresses it from the town player entity.
    /// </summary>
    private GameObject m_PlayerAnchorObject = null;
    private AvatarManage m_PlayerAvatarManage = null;

    /// <summary>
    /// Parent object whose children are the cloned list entries, with its UIGrid layout component.
    /// The grid is repositioned after every clear and rebuild.
    /// </summary>
    private GameObject m_Grid = null;
    private UIGrid m_UIGrid = null;
    /// <summary>
    /// Hidden prototype entry. CreateLevelGrid clones it once for each non-null item.
    /// </summary>
    private GameObject m_ItemTemplate = null;
    /// <summary>
    /// Vertical scroll bar of the list. Its value is set to 0 after each rebuild so the list starts
    /// at the top.
    /// </summary>
    private UIScrollBar m_UIScrollBar = null;
    /// <summary>
    /// Difficulty chooser overlay. While it is active, both back handlers only close it. Choosing
    /// an unlocked level opens it, and choosing a locked one hides it.
    /// </summary>
    private GameObject m_SelectDifficulty= null;
    private UISprite m_BackgroundSlicedSprite = null;

	/// <summary>
	/// Both are fetched from LevelStage in InitUI. The town component supplies LeaveRoom,
	/// SelectMap, SelectGameMode and GetPlayerEntity. The player entity supplies energy limits, bag
	/// state and the stats shown on screen.
	/// </summary>
	private TownComponent m_TownComponent = null;
    private TownPlayerEntity m_TownPlayerEntity = null;

    /// <summary>
    /// LockUI sets this after a map or game mode has been requested, and every click handler then
    /// returns early. Update adds frame time to m_LockUITimer. Once the timer exceeds m_LockUITime
    /// (30 seconds), Update unlocks the UI and leaves the room.
    /// </summary>
    private bool m_bLockUI = false;
    private const float m_LockUITime = 30f;
    private float m_LockUITimer = 0f;

    /// <summary>
    /// Instance of SelectLevelUIPrefab and the SelectLevelUIPanel component found on the panel
    /// named SelectLevelUIPanel. All new-layout titles and lists are delegated to this component.
    /// </summary>
    private GameObject m_SelectLevelUIGameObject = null;
    private SelectLevelUIPanel m_MainPanel = null;

    /// <summary>
    /// Maps each cloned entry to its position in the item array it was built from, so
    /// OnClickLevelTemplate can turn the touched object back into an index. It is emptied whenever
    /// the grid is cleared.
    /// </summary>
    private Dictionary<GameObject, int> m_GridItemMap = new Dictionary<GameObject, int>();

    /// <summary>
    /// When true, lifecycle and navigation steps are written to the log. Errors and a few lock
    /// messages are logged either way.
    /// </summary>
    private bool m_ShowLog = false;
    //*************************************************************************
    //Debug
    //*************************************************************************
    private bool m_bDebugEnableKeyControl = false;
    /// <summary>
    /// Enables the OnGUI overlay drawn by _ShowDebugInfo. When debug key control is on, F5 toggles
    /// it.
    /// </summary>
    private bool m_bDebugShowInfo = false;
    //*************************************************************************
    // Interface
    //*************************************************************************
    private static LevelSeletUI m_Instance = null;

    /// <summary>
    /// Returns the cached instance if there is one. Otherwise it takes the component from the
    /// object named UICamera, adding one if that object has none. With no UICamera object the
    /// result is null, and the next call searches again. A destroyed cached component compares
    /// equal to null under Unity's object comparison, so it also triggers a fresh lookup.
    /// </summary>
    public static LevelSeletUI GetInstance()
    {
        if (null != m_Instance)
        {
            return m_Instance;
        }
        
        GameObject       _UICamera     = GameObject.Find("UICamera");
        
        if (_UICamera)
        {
            m_Instance = _UICamera.GetComponent<LevelSeletUI>();

            if (null != m_Instance)
            {
                return m_Instance;
            }

            // Adding the component runs its Awake at once and its Start before its first Update,
            // so the click handlers get registered.
            m_Instance = _UICamera.AddComponent<LevelSeletUI>();
            
            if (null == m_Instance)
            {
                PeldevioDebug.Error(LOG_SCOPE, "GetInstance: m_Instance is null");
                return null;
            }
        }
        return m_Instance;
    }
    //*************************************************************************
    // Public Methods
    //*************************************************************************
    public void OnDestroy()
    {
        // Closes each UI root this screen holds, using CloseUI for 2D roots and Close3DUI for the
        // 3D one. It then detaches every click handler so this object stops receiving shared UI
        // events.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnDestroy"); }
        if (m_LevelSelet2DUIGameObject)
        {
            Game.CloseUI(m_LevelSelet2DUIGameObject);
        }

        if (m_LevelSelet3DUIGameObject)
        {
            Game.Close3DUI(m_LevelSelet3DUIGameObject);
        }

        if (m_LogoUIGameObject)
        {
            Game.CloseUI(m_LogoUIGameObject);
        }

        if (m_SelectLevelUIGameObject)
        {
            Game.CloseUI(m_SelectLevelUIGameObject);
        }
        
        UnRegister();
    }
    //*************************************************************************
    public void Register()
    {
        // Attaches handlers to shared NGUI click events looked up by a key made of a panel name
        // and an object name. Calling this twice attaches every handler twice, which is why Start
        // is its only caller here.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "Register"); }

        UIEventManager.OnClickEvent.GetEvent("BackButtonPanel.BackButton").OnEvent += new UIEvent.OnEventHandler(OnBackButton);
        // CreateLevelGrid names its clones Item_0, Item_1 and so on, so this one handler is
        // attached to the first 100 such names. An entry at index 100 or higher has no click
        // handler.
        for (int i = 0; i < 100; ++i)
        {
            UIEventManager.OnClickEvent.GetEvent("SeletLevelVirticalClipViewPanel.Item_" + i).OnEvent += new UIEvent.OnEventHandler(OnClickLevelTemplate);
        }
        UIEventManager.OnClickEvent.GetEvent("SelectDifficulty.LevelButton1").OnEvent += new UIEvent.OnEventHandler(OnLevelDifficultyButton1);
        UIEventManager.OnClickEvent.GetEvent("SelectDifficulty.LevelButton2").OnEvent += new UIEvent.OnEventHandler(OnLevelDifficultyButton2);
        UIEventManager.OnClickEvent.GetEvent("SelectDifficulty.LevelButton3").OnEvent += new UIEvent.OnEventHandler(OnLevelDifficultyButton3);
        UIEventManager.OnClickEvent.GetEvent("PlayerInfoPanel.LevelEnergyButton").OnEvent += new UIEvent.OnEventHandler(OnClickBuyActionBtn);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNIconUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNIconUINoButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.YesButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNRankUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.NoButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNRankUINoButton);
        _TrainRegister();
    }
    //*************************************************************************
    public void UnRegister()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "UnRegister"); }
        // A new delegate instance can remove the earlier one because C# delegates compare equal
        // when they wrap the same method on the same target. The names and the count of 100 must
        // match Register exactly.
        UIEventManager.OnClickEvent.GetEvent("BackButtonPanel.BackButton").OnEvent -= new UIEvent.OnEventHandler(OnBackButton);
        for (int i = 0; i < 100; ++i)
        {
            UIEventManager.OnClickEvent.GetEvent("SeletLevelVirticalClipViewPanel.Item_" + i).OnEvent -= new UIEvent.OnEventHandler(OnClickLevelTemplate);
        }
        UIEventManager.OnClickEvent.GetEvent("SelectDifficulty.LevelButton1").OnEvent -= new UIEvent.OnEventHandler(OnLevelDifficultyButton1);
        UIEventManager.OnClickEvent.GetEvent("SelectDifficulty.LevelButton2").OnEvent -= new UIEvent.OnEventHandler(OnLevelDifficultyButton2);
        UIEventManager.OnClickEvent.GetEvent("SelectDifficulty.LevelButton3").OnEvent -= new UIEvent.OnEventHandler(OnLevelDifficultyButton3);
        UIEventManager.OnClickEvent.GetEvent("PlayerInfoPanel.LevelEnergyButton").OnEvent -= new UIEvent.OnEventHandler(OnClickBuyActionBtn);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNIconUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNIconUINoButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.YesButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNRankUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.NoButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNRankUINoButton);
        _TrainUnRegister();
    }
    //*************************************************************************
    public void Update()
    {
        // Debug keys are read before the init check so the toggles work while widgets are still
        // being looked up.
        DebugKeyControl();

        // InitUI may stop part way when a widget is missing or a scene is loading. The frame then
        // ends here, and the next frame resumes at the first reference that is still null.
        if (!(m_bInit))
        {
            InitUI();
            return;
        }

        UpdatePlayerInfo();

        // The avatar is set up only once, because m_PlayerAvatarManage stays assigned after the
        // first success. The GetComponent check avoids adding a second AvatarManage if the anchor
        // already has one.
        if (null != m_PlayerAnchorObject)
        {
            if (null == m_PlayerAvatarManage && AvatarManage.GetReadyToUse())
            { 
                if (null == m_PlayerAnchorObject.GetComponent("AvatarManage"))
                {
                    m_PlayerAnchorObject.AddComponent<AvatarManage>();
                }

                m_PlayerAvatarManage = m_PlayerAnchorObject.GetComponent<AvatarManage>();
                if (null != m_TownComponent.GetPlayerEntity() && AvatarManage.GetReadyToUse())
                {
                    m_PlayerAvatarManage.ChangeAvatar(m_TownComponent.GetPlayerEntity().CastTo<TownPlayerEntity>());
                }
            }
        }

        // Handled only after init, because HandleUpdateMenuUI uses the cached panels. The flag is
        // cleared afterwards so one request builds the menu exactly once.
        if (true == m_SetMenuUIRequestion)
        {
            HandleUpdateMenuUI();
            m_SetMenuUIRequestion = false;
        }

        // Timeout for the lock set in SelectDifficulty. The comparison is strict, so the unlock
        // happens on the first frame after the accumulated time passes 30 seconds. For example, at
        // 60 frames per second that is about frame 1801. Leaving the room also happens only when a
        // town component is cached.
        if (m_bLockUI)
        {
            if (m_LockUITimer > m_LockUITime)
            {
                UnLockUI();
                if (null != m_TownComponent)
                {
                    m_TownComponent.LeaveRoom();
                }
            }
            else
            {
                m_LockUITimer += Time.deltaTime;
            }
        }
    }
    //*************************************************************************
    public void ShowSelectLevelUI(bool bShow)
    {
        // Shows or hides the whole new-layout object. If InitUI has not opened it yet, the method
        // logs an error and changes nothing.
        if (null == m_SelectLevelUIGameObject)
        {
            PeldevioDebug.Error(LOG_SCOPE, "ShowSelectLevelUI: m_SelectLevelUIGameObject null");
            return;
        }
        m_SelectLevelUIGameObject.SetActive(bShow);
    }
    //*************************************************************************
    private void HandleUpdateMenuUI()
    {
        // Makes the matching layout visible before SetMenuUI runs. SetTitleUI and the grid
        // builders then check the same static flag and write into the layout the player can see.
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "HandleUpdateMenuUI");
        }

        if (m_bUseNewSelectLevelUI)
        {
            m_LevelPanel.gameObject.SetActive(false);
            m_BackBtnPanel.gameObject.SetActive(false);
            ShowSelectLevelUI(true);
            SetMenuUI();
        }
        else
        {
            ShowSelectLevelUI(false);
            m_LevelPanel.gameObject.SetActive(true);
            m_BackBtnPanel.gameObject.SetActive(true);
            SetMenuUI();
        }
    }
    //*************************************************************************
    public void OnGUI()
    {
        // Only draws the debug overlay. _ShowDebugInfo returns at once unless F5 has turned it on.
        _ShowDebugInfo();
    }
    //*************************************************************************
    // SelectLevelUI
    //*************************************************************************
    public void OnBackButton()
    {
        // Back navigation for the old layout. Checks run in this order. A locked UI ignores the
        // press. With no difficulty overlay cached yet, the player goes straight to the town
        // stage. An open overlay is closed and nothing else happens. Otherwise the current UI type
        // chooses between the chapter stage, the town stage, or one step back to
        // BeforeLevelSelectUIType.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnBackButton"); }

        if (m_bLockUI)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnBackButtonLockUI");
            return;
        }
        if (null == m_SelectDifficulty)
        {
			// 離開關別回砦
            Game.GetInstance().ChangeStage(TownStage.GetStage());
            return;
        }
        if (m_SelectDifficulty.activeSelf)
        {
			// 關閉應有的難度畫面
            NGUITools.SetActive(m_SelectDifficulty, false);
        }
        else
        {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnBackButton, _LevelSelectUIType:" + LevelStage.GetStage().LevelSelectUIType.ToString()); }

            // Subject chapter lists return to the chapter stage. Before the stage changes, the
            // room is left and m_SelectGameRequest is set. While that flag stays set,
            // SelectDifficulty sends SelectGameMode(0) instead of a map.
            switch (LevelStage.GetStage().LevelSelectUIType)
			{
				case ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI:
				case ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI:
				case ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI:
				case ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI:
				case ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI:
                    {
                        m_TownComponent.LeaveRoom();
						LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
                        Game.GetInstance().ChangeStage(ChapterStage.GetStage());
                        break;
                    }
				// 返回至上一個狀態
				case ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI:
					{
                        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnBackButton, _BeforeLevelSelectUIType:" + LevelStage.GetStage().BeforeLevelSelectUIType); }

						// ELSUT_NONE and ELSUT_MAX both mean there is no usable previous list, so
						// the player leaves for town. Any other stored type becomes current again
						// and the menu is rebuilt in place. For example, after
						// SetMenuUIFightBackSubLev has stored the mathematics chapter type, back
						// returns to the mathematics chapter list.
						if (LevelStage.GetStage().BeforeLevelSelectUIType == ELevelSelectUIType.ELSUT_NONE || LevelStage.GetStage().BeforeLevelSelectUIType == ELevelSelectUIType.ELSUT_MAX)
						{
							// 上一個狀態為無或最大指標，離開關別回砦
							m_TownComponent.LeaveRoom();
							LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
                            Game.GetInstance().ChangeStage(TownStage.GetStage());
						}
						else
						{
							LevelStage.GetStage().LevelSelectUIType = LevelStage.GetStage().BeforeLevelSelectUIType;
							SetMenuUI();
						}
						break;
					}
				// 離開關別回砦
				case ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI:
				case ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI:
				case ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI:
				case ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI:
				{
					// These lists have no parent list on this screen, so back always leaves for
					// town. It does the same room exit and request flag as ReturnToTown.
					m_TownComponent.LeaveRoom();
					LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
                    Game.GetInstance().ChangeStage(TownStage.GetStage());
					break;
				}
				// The event level list follows the same previous-type rule as the sub-level list
				// above.
				case ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI:
				{
                        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnBackButton, _BeforeLevelSelectUIType:" + LevelStage.GetStage().BeforeLevelSelectUIType); }

						// 返回至上一個狀態
						if (LevelStage.GetStage().BeforeLevelSelectUIType == ELevelSelectUIType.ELSUT_NONE || LevelStage.GetStage().BeforeLevelSelectUIType == ELevelSelectUIType.ELSUT_MAX)
						{
							// 上一個狀態為無或最大指標，離開關別回砦
							m_TownComponent.LeaveRoom();
							LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
                            Game.GetInstance().ChangeStage(TownStage.GetStage());
						}
						else
						{
							LevelStage.GetStage().LevelSelectUIType = LevelStage.GetStage().BeforeLevelSelectUIType;
							SetMenuUI();
						}
						break;
					}
				default:
				{
					// An unhandled UI type is only logged, and the screen stays as it is.
					PeldevioDebug.Error(LOG_SCOPE, LevelStage.GetStage().LevelSelectUIType.ToString() + " is not exist");
					break;
				}
			}
        }
    }
    //*************************************************************************
    public void OnNewBackButton()
    {
        // Back navigation for the new panel. The lock and overlay checks are the same as in
        // OnBackButton. Past them, it clears m_bUseNewSelectLevelUI, so any later menu build uses
        // the old layout. It also groups the sub-level type with the subject chapter types, so
        // both return to the chapter stage.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnNewBackButton"); }

        if (m_bLockUI)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnNewBackButtonLockUI");
            return;
        }
        if (null == m_SelectDifficulty)
        {
			// 離開關別回砦
            Game.GetInstance().ChangeStage(TownStage.GetStage());
            return;
        }
        if (m_SelectDifficulty.activeSelf)
        {
            // 關閉應有的難度畫面
            NGUITools.SetActive(m_SelectDifficulty, false);
        }
        else
        {
            // 回復為舊版
            m_bUseNewSelectLevelUI = false;
            

            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnNewBackButton, _LevelSelectUIType:" + LevelStage.GetStage().LevelSelectUIType.ToString()); }

            switch (LevelStage.GetStage().LevelSelectUIType)
            {
                case ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI:
                case ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI:
                    {
                        m_TownComponent.LeaveRoom();
                        LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
                        Game.GetInstance().ChangeStage(ChapterStage.GetStage());
                        break;
                    }
                case ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI:
                case ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI:
                case ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI:
                case ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI:
                    {
                        m_TownComponent.LeaveRoom();
                        LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
                        Game.GetInstance().ChangeStage(TownStage.GetStage());
                        break;
                    }
                // For the event level list, a valid previous type is written back as the current
                // type. This method makes no SetMenuUI call afterwards.
                case ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI:
                    {
                        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnNewBackButton, _BeforeLevelSelectUIType:" + LevelStage.GetStage().BeforeLevelSelectUIType); }

                        // 返回至上一個狀態
                        if (LevelStage.GetStage().BeforeLevelSelectUIType == ELevelSelectUIType.ELSUT_NONE || LevelStage.GetStage().BeforeLevelSelectUIType == ELevelSelectUIType.ELSUT_MAX)
                        {
                            // 上一個狀態為無或最大指標，離開關別回砦
                            m_TownComponent.LeaveRoom();
                            LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
                            Game.GetInstance().ChangeStage(TownStage.GetStage());
                        }
                        else
                        {
                            LevelStage.GetStage().LevelSelectUIType = LevelStage.GetStage().BeforeLevelSelectUIType;
                        }
                        break;
                    }
                default:
                    {
                        PeldevioDebug.Error(LOG_SCOPE, LevelStage.GetStage().LevelSelectUIType.ToString() + " is not exist");
                        break;
                    }
            }
        }
    }
    //*************************************************************************
    public void OnClickLevelTemplate()
    {
        // Shared handler for every grid clone. UICamera.currentTouch.current is the object under
        // the active touch or click, and m_GridItemMap turns it into the entry's index. Objects
        // that the current grid did not build are ignored.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate"); }

        int LevelNumber = 0;
        if (!m_GridItemMap.TryGetValue(UICamera.currentTouch.current, out LevelNumber))
        {
			if (m_ShowLog) { PeldevioDebug.Error(LOG_SCOPE, "OnClickLevelTemplate, OnClickLevelTemplate: None Value"); }
            return;
        }
        OnClickLevelTemplate(LevelNumber);
    }
    //*************************************************************************
    public void OnClickLevelTemplate(int nLevelNumber)
    {
        // Old-layout selection of one entry. First come the lock and tutorial checks. Then the
        // current UI type picks one of four paths and the data to read. Finally, a locked entry
        // shows a reason, while an unlocked one either moves on to the next list or opens the
        // difficulty overlay.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate"); }

        if (m_bLockUI)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplateLockUI");
            return;
        }

        // Stored before the tutorial check, because _HandleTrainButton reads m_SelectNumber to let
        // only the first entry through.
        m_SelectNumber = nLevelNumber;
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, SelectNumber:" + m_SelectNumber + 
            ", LevelSelectUIType:" + LevelStage.GetStage().LevelSelectUIType.ToString() + 
            ", SubjectType" + LevelSelectSystem.GetInstance().SubjectType.ToString()); }

        // While the tutorial is active, every click except the expected one stops here.
        if (_HandleTrainButton())
        {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate: train block"); }
            return;
        }

        // The switch below sets at most one of these four flags. For an unknown UI type it sets
        // none, so nothing after the switch runs.
        ELevelSelectUIType eNextLevelSelectUIType = ELevelSelectUIType.ELSUT_NONE;
        ItemTemplateParameter _ItemTemplateParameter = null;
        bool _bSubjectsLVSelectUI = false;
        bool _bSubjectSelectUI = false;
        bool _bAdventureLVSelectUI = false;
        bool _bAdventureSelectUI = false;
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate: check LevelSelectUIType"); }
        switch (LevelStage.GetStage().LevelSelectUIType)
        {
            case ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI:
                {
                    // In a subject's chapter list each entry is a map. Picking an unlocked one
                    // leads to that map's sub-level list.
                    _bSubjectsLVSelectUI = true;
                    eNextLevelSelectUIType = ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI;
                    break;
                }
            case ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI:
                {
                    // In the sub-level list, the entry is a level inside the map already stored in
                    // LevelSelectSystem.MapID.
                    _bSubjectSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetSubjectLevelLVData(LevelSelectSystem.GetInstance().MapID, m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetActivityLevelData(m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI:
                {
                    // In the event type list, the index is stored as CurrentEventType, and picking
                    // an entry leads to that event's level list.
                    _bAdventureLVSelectUI = true;
                    LevelSelectSystem.GetInstance().CurrentEventType = m_SelectNumber;
                    eNextLevelSelectUIType = ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI;
                    break;
                }
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetLevelData(LevelSelectSystem.GetInstance().MapID, m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetFunnyLevelData(m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetVerificationLevelData(m_SelectNumber);
                    break;
                }
            default:
                {
                    PeldevioDebug.Error(LOG_SCOPE, LevelStage.GetStage().LevelSelectUIType.ToString() + " is not exist");
                    break;
                }
        }

        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate: check _bSubjectsLVSelectUI"); }

        // Locked chapter. If its energy cost is above the player's maximum energy, the energy
        // message is shown. Otherwise the lock message names the map whose MapID is one lower,
        // found by scanning the level table and stopping at the first row with that MapID. For
        // example, a locked entry with MapID 13 names the first row whose MapID is 12.
        if (_bSubjectsLVSelectUI)
		{
			ItemTemplateParameter _SubjectLVItemTemplateParameter = LevelSelectSystem.GetInstance().GetSubjectLVItemData (LevelSelectSystem.GetInstance().SubjectType, m_SelectNumber);
			if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, LevelState:" + _SubjectLVItemTemplateParameter.LevelState.ToString()); }
			if (_SubjectLVItemTemplateParameter.LevelState == ELevelStateType.ELST_LOCK)
			{
                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock"); }
				if (_SubjectLVItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
				{
                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 1");}
																						
					LevelStage.GetStage().OnLevelStateIsLockEnergyNotEnough();
				}
				else
				{
					foreach (KeyValuePair<TableKey, Level> _Data in TableManager.GetLevelTable().m_Container)
					{
						Level _Level = _Data.Value;
						if ((_SubjectLVItemTemplateParameter.MapID - 1).Equals(_Level.MapID))
						{
                            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 2"); }
							LevelStage.GetStage().OnLevelStateIsLock(_Level.MapName);
							break;
						}
					}
				}
			}
			else
			{
				// Unlocked chapter. The map becomes current, and SubjectLV takes the MapID's last
				// decimal digit: MapID 23 gives SubjectLV 3, which SetTitleUI later shows as the
				// BG_LV3 badge. The list then switches to the sub-level type and is rebuilt.
				LevelSelectSystem.GetInstance().MapID = _SubjectLVItemTemplateParameter.MapID;
				LevelSelectSystem.GetInstance().SubjectLV = _SubjectLVItemTemplateParameter.MapID % 10;
				LevelStage.GetStage().LevelSelectUIType = eNextLevelSelectUIType;
				SetMenuUI();
			}
		}
        else if (_bSubjectSelectUI)
        {
			// Locked level. The message names the level in the same map whose LevelID is one
			// lower; for example, level 4 of map 23 names level 3 of map 23. Both lock cases also
			// hide the difficulty overlay.
			if (_ItemTemplateParameter.LevelState == ELevelStateType.ELST_LOCK)
			{
                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock"); }

				if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
				{
                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 1"); }
					
					LevelStage.GetStage().OnLevelStateIsLockEnergyNotEnough();
				}
				else
				{
					foreach (KeyValuePair<TableKey, Level> _Data in TableManager.GetLevelTable().m_Container)
					{
						Level _Level = _Data.Value;
                        if (_ItemTemplateParameter.MapID.Equals(_Level.MapID))
                        {
                            if ((_ItemTemplateParameter.LevelID - 1).Equals(_Level.LevelID))
                            {
                                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 2"); }
                                LevelStage.GetStage().OnLevelStateIsLock(_Level.LevelName);
                                break;
                            }
						}
					}
				}
                NGUITools.SetActive(m_SelectDifficulty, false);
			}
			else
			{
				// 可玩就開啟難度畫面
				LevelSelectSystem.GetInstance().MapID = _ItemTemplateParameter.MapID;
				LevelSelectSystem.GetInstance().LevelID = _ItemTemplateParameter.LevelID;

				// The overlay opens only after MapID and LevelID are stored, because the
				// difficulty buttons read LevelSelectSystem.MapID when they send the request.
				NGUITools.SetActive(m_SelectDifficulty, true);
			}
		}
		else if (_bAdventureLVSelectUI)
		{
			// Event type entries are looked up with the current AdventureType, not with
			// CurrentEventType. They follow the same lock and unlock rules as subject chapters,
			// including SubjectLV = MapID % 10.
			ItemTemplateParameter _AdventureTypeItemTemplateParameter = LevelSelectSystem.GetInstance().GetAdventureTypeItemData(LevelSelectSystem.GetInstance().AdventureType, m_SelectNumber);
			if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, LevelState:" + _AdventureTypeItemTemplateParameter.LevelState.ToString()); }
			if (_AdventureTypeItemTemplateParameter.LevelState == ELevelStateType.ELST_LOCK)
			{
                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock"); }	
				if (_AdventureTypeItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
				{
                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 1"); }
					
					LevelStage.GetStage().OnLevelStateIsLockEnergyNotEnough();
				}
				else
				{
					foreach (KeyValuePair<TableKey, Level> _Data in TableManager.GetLevelTable().m_Container)
					{
						Level _Level = _Data.Value;

                        if ((_AdventureTypeItemTemplateParameter.MapID - 1).Equals(_Level.MapID))
						{
                            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 2"); }

							LevelStage.GetStage().OnLevelStateIsLock(_Level.MapName);
							break;
						}
					}
				}
			}
			else
			{
				LevelSelectSystem.GetInstance().MapID = _AdventureTypeItemTemplateParameter.MapID;
				LevelSelectSystem.GetInstance().SubjectLV = _AdventureTypeItemTemplateParameter.MapID % 10;
				LevelStage.GetStage().LevelSelectUIType = eNextLevelSelectUIType;
				SetMenuUI();
			}
		}
		else if (_bAdventureSelectUI)
		{
			// Event levels and the activity, funny and verification entries share the sub-level
			// rules. A locked entry gets a message naming LevelID - 1 in the same map. An unlocked
			// one stores MapID and LevelID and opens the difficulty overlay.
			if (_ItemTemplateParameter.LevelState == ELevelStateType.ELST_LOCK)
			{
                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock"); }

				if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
				{
                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 1"); }
					
					LevelStage.GetStage().OnLevelStateIsLockEnergyNotEnough();
				}
				else
				{
					foreach (KeyValuePair<TableKey, Level> _Data in TableManager.GetLevelTable().m_Container)
					{
						Level _Level = _Data.Value;
						if (_ItemTemplateParameter.MapID.Equals(_Level.MapID))
						{
                            if ((_ItemTemplateParameter.LevelID - 1).Equals(_Level.LevelID))
							{
                                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickLevelTemplate, lock 2"); }
                                LevelStage.GetStage().OnLevelStateIsLock(_Level.LevelName);
								break;
							}
						}
					}
				}
                NGUITools.SetActive(m_SelectDifficulty, false);
			}
			else
			{
				// 可玩就開啟難度畫面
				LevelSelectSystem.GetInstance().MapID = _ItemTemplateParameter.MapID;
				LevelSelectSystem.GetInstance().LevelID = _ItemTemplateParameter.LevelID;
                NGUITools.SetActive(m_SelectDifficulty, true);
			}
		}
    }
    //*************************************************************************
    public void OnClickNewLevelTemplate(int nLevelNumber, out bool bStop)
    {
        // Selection path for the new panel. It writes the same LevelSelectSystem state as
        // OnClickLevelTemplate but never rebuilds the menu. Through bStop it tells the caller to
        // stop: that happens when the UI is locked or when a locked level was picked.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickNewLevelTemplate"); }

        bStop = false;

        if (m_bLockUI)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnClickNewLevelTemplateLockUI");
            bStop = true;
            return;
        }

        // This path has no tutorial check of its own; OnReceiveClickSelectBtn runs
        // _HandleTrainSelectLevel before calling in.
        m_SelectNumber = nLevelNumber;

        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickNewLevelTemplate, SelectNumber:" + m_SelectNumber +
            ", LevelSelectUIType:" + LevelStage.GetStage().LevelSelectUIType.ToString() +
            ", SubjectType" + LevelSelectSystem.GetInstance().SubjectType.ToString()); }

        ELevelSelectUIType eNextLevelSelectUIType = ELevelSelectUIType.ELSUT_NONE;
        ItemTemplateParameter _ItemTemplateParameter = null;
        bool _bSubjectsLVSelectUI = false;
        bool _bSubjectSelectUI = false;
        bool _bAdventureLVSelectUI = false;
        bool _bAdventureSelectUI = false;
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickNewLevelTemplate: check LevelSelectUIType"); }
        switch (LevelStage.GetStage().LevelSelectUIType)
        {
            case ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI:
            case ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI:
                {
                    _bSubjectsLVSelectUI = true;
                    eNextLevelSelectUIType = ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI;
                    break;
                }
            case ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI:
                {
                    _bSubjectSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetSubjectLevelLVData(LevelSelectSystem.GetInstance().MapID, m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetActivityLevelData(m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI:
                {
                    _bAdventureLVSelectUI = true;
                    LevelSelectSystem.GetInstance().CurrentEventType = m_SelectNumber;
                    eNextLevelSelectUIType = ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI;
                    break;
                }
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetLevelData(LevelSelectSystem.GetInstance().MapID, m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetFunnyLevelData(m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI:
                {
                    _bAdventureSelectUI = true;
                    _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetVerificationLevelData(m_SelectNumber);
                    break;
                }
            default:
                {
                    PeldevioDebug.Error(LOG_SCOPE, LevelStage.GetStage().LevelSelectUIType.ToString() + " is not exist");
                    break;
                }
        }

        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickNewLevelTemplate: check _bSubjectsLVSelectUI=" + _bSubjectsLVSelectUI + ", _bSubjectSelectUI=" + _bSubjectSelectUI + 
            ", _bAdventureLVSelectUI=" + _bAdventureLVSelectUI + ", _bAdventureSelectUI=" + _bAdventureSelectUI); }

        // Chapter and event type entries are accepted with no lock check. The map becomes current
        // and the UI type moves forward, while bStop stays false so a second call can pick a level
        // inside that map.
        if (_bSubjectsLVSelectUI)
        {
            ItemTemplateParameter _SubjectLVItemTemplateParameter = LevelSelectSystem.GetInstance().GetSubjectLVItemData(LevelSelectSystem.GetInstance().SubjectType, m_SelectNumber);
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickNewLevelTemplate, LevelState:" + _SubjectLVItemTemplateParameter.LevelState.ToString()); }

            LevelSelectSystem.GetInstance().MapID = _SubjectLVItemTemplateParameter.MapID;
            LevelSelectSystem.GetInstance().SubjectLV = _SubjectLVItemTemplateParameter.MapID % 10;
            LevelStage.GetStage().LevelSelectUIType = eNextLevelSelectUIType;
        }
        else if (_bSubjectSelectUI)
        {
            // Levels go through _SelectSubLevelBtn, which sets bStop when the entry is locked.
            _SelectSubLevelBtn(_ItemTemplateParameter, out bStop);
        }
        else if (_bAdventureLVSelectUI)
        {
            ItemTemplateParameter _AdventureTypeItemTemplateParameter = LevelSelectSystem.GetInstance().GetAdventureTypeItemData(LevelSelectSystem.GetInstance().AdventureType, m_SelectNumber);
			if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickNewLevelTemplate, LevelState:" + _AdventureTypeItemTemplateParameter.LevelState.ToString()); }

            LevelSelectSystem.GetInstance().MapID = _AdventureTypeItemTemplateParameter.MapID;
            LevelSelectSystem.GetInstance().SubjectLV = _AdventureTypeItemTemplateParameter.MapID % 10;
            LevelStage.GetStage().LevelSelectUIType = eNextLevelSelectUIType;
        }
        else if (_bAdventureSelectUI)
        {
            _SelectSubLevelBtn(_ItemTemplateParameter, out bStop);
        }
    }
    //*************************************************************************
    private void _SelectSubLevelBtn(ItemTemplateParameter _ItemTemplateParameter, out bool bStop)
    {
        // Handles one level entry for the new panel. It either rejects the entry with a message
        // and bStop = true, or stores MapID and LevelID and opens the difficulty overlay.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_SelectSubLevelBtn"); }

        bStop = false;
        if (_ItemTemplateParameter.LevelState == ELevelStateType.ELST_LOCK)
        {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_SelectSubLevelBtn, lock"); }

            if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
            {
                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_SelectSubLevelBtn, lock 1"); }

                LevelStage.GetStage().OnLevelStateIsLockEnergyNotEnough();
                bStop = true;
                NGUITools.SetActive(m_SelectDifficulty, false);
                return;
            }
            else
            {
                // The lock message gets a two-digit number. The tens digit is the map's last digit
                // minus one, and the units digit is LevelID minus one. For example, MapID 23 with
                // LevelID 4 gives LV 2, Index 3 and LVIndex 2 * 10 + 3 = 23, which is passed as
                // the argument of SELECT_LEVEL_LOCK_PREV.
                uint LV = _ItemTemplateParameter.MapID % 10 - 1;
                uint Index = _ItemTemplateParameter.LevelID - 1;
                uint LVIndex = LV * 10 + Index;
                string strContent = StringTranslator.GetText("SELECT_LEVEL_LOCK_PREV", LVIndex.ToString());
                LevelStage.GetStage().OnLevelStateIsLockNew(strContent);
                bStop = true;
                NGUITools.SetActive(m_SelectDifficulty, false);
            }
        }
        else
        {
            LevelSelectSystem.GetInstance().MapID = _ItemTemplateParameter.MapID;
            LevelSelectSystem.GetInstance().LevelID = _ItemTemplateParameter.LevelID;
            NGUITools.SetActive(m_SelectDifficulty, true);
        }
    }
    //*************************************************************************
    // SelectLevelUIPanel
    //*************************************************************************
    public void OnReceiveClickSelectBtn(int nLevel, int nIndex)
    {
        // Entry point from the new panel, with 1-based numbers: nLevel picks the chapter or event
        // entry, and nIndex picks the level within it. The tutorial check can stop the click
        // before anything changes.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnReceiveClickSelectBtn"); }

        if (_HandleTrainSelectLevel(nLevel, nIndex))
        {
            if (m_ShowLog) { EditorLog.Log(LOG_SCOPE, "OnReceiveClickSelectBtn: _HandleTrainSelectLevel block"); }
            return;
        }

        switch (LevelStage.GetStage().LevelSelectUIType)
        {
            case ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI:
            case ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI:
                {
                    bool bStop = false;
                    // Funny and activity lists are flat, so only nIndex - 1 is used and nLevel is
                    // ignored.
                    OnClickNewLevelTemplate(nIndex - 1, out bStop);
                    break;
                }
            default:
                {
                    // If the sub-level type is still current, the previous list type is restored
                    // first so nLevel is read against the chapter list again. Two selections then
                    // run in turn. For example, nLevel 2 and nIndex 3 first pick entry 1, which
                    // stores that map and switches to the sub-level type. They then pick entry 2
                    // of that map, which opens the difficulty overlay if it is unlocked. The
                    // second call is skipped when the first one set bStop.
                    if (LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI &&
                        LevelStage.GetStage().BeforeLevelSelectUIType != ELevelSelectUIType.ELSUT_NONE &&
                        LevelStage.GetStage().BeforeLevelSelectUIType != ELevelSelectUIType.ELSUT_MAX)
                    {
                        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnReceiveClickSelectBtn: restore, LevelSelectUIType=" + LevelStage.GetStage().LevelSelectUIType + " => " + LevelStage.GetStage().BeforeLevelSelectUIType); }
                        LevelStage.GetStage().LevelSelectUIType = LevelStage.GetStage().BeforeLevelSelectUIType;
                    }
                    bool bStop = false;
                    OnClickNewLevelTemplate(nLevel - 1, out bStop);
                    if (!bStop)
                    {
                        OnClickNewLevelTemplate(nIndex - 1, out bStop);
                    }
                    break;
                }
        }
    }
    //*************************************************************************
    public void OnLevelDifficultyButton1()
    {
        // Each difficulty button passes its own number, 1 to 3, as the difficulty value.
        SelectDifficulty(1);
    }
    //*************************************************************************
    public void OnLevelDifficultyButton2()
    {
        SelectDifficulty(2);
    }
    //*************************************************************************
    public void OnLevelDifficultyButton3()
    {
        SelectDifficulty(3);
    }
    //*************************************************************************
    private void SelectDifficulty(uint LevelDifficulty)
    {
        // Final step of a selection, and the order of checks matters. A locked UI and the tutorial
        // redirect come first. A missing town component or a full bag stops the step. Only then is
        // the difficulty stored and the request sent, after which the UI locks until Update's
        // timeout or an UnLockUI call.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SelectDifficulty, LevelDifficulty:" + LevelDifficulty); }

        if (m_bLockUI)
        {
            PeldevioDebug.Log(LOG_SCOPE, "SelectDifficultyLockUI");
            return;
        }

        if (_HandleTrainSelectDifficulty(LevelDifficulty))
        {
            return;
        }

        if (null == m_TownComponent)
        {
            PeldevioDebug.Error(LOG_SCOPE, "SelectDifficulty, m_TownComponent == null");
            return;
        }

        // When the bag is full, a message box is queued and nothing is requested, so the player
        // can choose again later.
        if (m_TownPlayerEntity.GetBagsFull())
        {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnLevelDifficultyButton3: bag is full"); }
            CommonUIManager.GetInstance().AddMessageBoxQueue(
                MsgBoxUI.EFunctionType.EFT_NOTHING,
                MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                StringTranslator.GetText("BAG_FULL_TITLE"),
                StringTranslator.GetText("BAG_FULL_CONTENT"),
                0);
            return;
        }

        // SelectDifficulty
        LevelSelectSystem.GetInstance().LevelDifficulty = LevelDifficulty;
        
        // While m_SelectGameRequest is set, the request is SelectGameMode(0). Otherwise the
        // current MapID is sent, and the cast to ushort keeps only its low 16 bits.
        if (LevelSelectSystem.GetInstance().m_SelectGameRequest)
        {
            PeldevioDebug.Log(LOG_SCOPE, "SelectDifficulty, SelectGameMode:" + 0);
            m_TownComponent.SelectGameMode(0);
        }
        else
        {
            PeldevioDebug.Log(LOG_SCOPE, "SelectDifficulty, SelectMap:" + (ushort)LevelSelectSystem.GetInstance().MapID);
            m_TownComponent.SelectMap((ushort)LevelSelectSystem.GetInstance().MapID);
        }

        LockUI();
    }
    //*************************************************************************
    public void OnClickBuyActionBtn()
    {
        // Opens the buy-energy UI in its level gem-confirm mode, unless the UI is locked.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "OnClickBuyActionBtn"); }

        if (m_bLockUI)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnClickBuyActionBtnLockUI");
            return;
        }

        CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM);
    }
    //*************************************************************************
    //*************************************************************************
    public static bool IsUseNewSelectLevelUI()
    {
        // Returns true for ECV_TAIWAN. For ECV_CHINA it returns true only with the ELVCOOLGW or
        // ELV_ALVIRO login version, and every other combination returns false. The result is not
        // stored here.
        switch (Client.GetCountryVersion()) 
        { 
            case Client.ECountryVersion.ECV_CHINA:
                switch (Client.GetLoginVersion())
                {
                    case ELoginVersion.ELVCOOLGW:
                    case ELoginVersion.ELV_ALVIRO:
                        return true;
                }
                break;
            case Client.ECountryVersion.ECV_TAIWAN:
                return true;
        }
        return false;
    }
    //*************************************************************************
    public static bool IsUse3ChapterUI()
    {
        // Returns true only for ECV_TAIWAN.
        switch (Client.GetCountryVersion())
        {
            case Client.ECountryVersion.ECV_TAIWAN:
                return true;
        }
        return false;
    }
    
    public void SetMenuUI()
    {
        // Rebuilds the title and list for LevelStage's current LevelSelectUIType, and does nothing
        // before InitUI has finished. Subject chapter types are handled by
        // SetMenuUINormalQuestion, and activity, event, funny and verification types by
        // SetMenuUIOtherQuestion. Each returns true when it handled the type, so only the
        // sub-level and fight-back types reach the switch below.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetMenuUI, m_LevelSelectUIType:" + LevelStage.GetStage().LevelSelectUIType.ToString() + ", m_BeforeLevelSelectUIType:" + LevelStage.GetStage().BeforeLevelSelectUIType);}
        
        if (!m_bInit)
        {
            return;
        }

        if (SetMenuUINormalQuestion()) { return; }
        if (SetMenuUIOtherQuestion()) { return; }

        switch (LevelStage.GetStage().LevelSelectUIType)
        {
            case ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI:
                { 
                    // The client decides which builder runs. ELVCOOLGW and other ECV_CHINA logins
                    // build the sub-level list. ECV_TAIWAN and ELV_ALVIRO build the chapter list
                    // once after a fight, clearing m_bIsExitingFight as they do. Other country
                    // versions match no case and build nothing here.
                    switch (Client.GetCountryVersion())
                    {
                        case Client.ECountryVersion.ECV_CHINA:
                            switch (Client.GetLoginVersion())
                            {
                                case ELoginVersion.ELVCOOLGW:
                                    SetMenuUISubLevel();
                                break;
                                case ELoginVersion.ELV_ALVIRO:
                                    if (m_bIsExitingFight)
                                    {
                                        m_bIsExitingFight = false;
                                        SetMenuUISubLevelTW();
                                    }
                                    else
                                    {
                                        SetMenuUISubLevel();
                                    }
                                break;
                                default:
                                    SetMenuUISubLevel();
                                break;
                            }
                        break;
                        case Client.ECountryVersion.ECV_TAIWAN:
                            if (m_bIsExitingFight)
                            {
                                m_bIsExitingFight = false;
                                SetMenuUISubLevelTW();
                            }
                            else
                            {
                                SetMenuUISubLevel();
                            }
                        break;
                    }
                    break;
                }
            // Fight-back puts back the list that was open before a fight; see SetMenuUIFightBack.
            case ELevelSelectUIType.ELSUT_FIGHT_BACK:
                {
                    SetMenuUIFightBack();
                    break;
                }
            default:
                {
                    Debug.LogError("LevelSeletUI SetMenuUI, LevelSelectUIType=" + LevelStage.GetStage().LevelSelectUIType);
                    break;
                }
        }
    }
    //*************************************************************************
    private bool SetMenuUINormalQuestion()
    {
        // For each subject chapter type, it sets the subject's title with no level badge, stores
        // EAT_SUBJECT and the subject in LevelSelectSystem, and builds the chapter list. All four
        // OTHER types use the BG_HISTORY title. Any other type returns false so SetMenuUI tries
        // the next helper.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetMenuUINormalQuestion"); }

        bool bResult = true;
        switch (LevelStage.GetStage().LevelSelectUIType)
        {
            case ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_LANGUAGE", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.EST_LITERATURE;
                    CreateSubjectLVGrid(ESubjecType.EST_LITERATURE);
                    break;
                }
            case ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_MATH", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.EST_MATHEMATICS;
                    CreateSubjectLVGrid(ESubjecType.EST_MATHEMATICS);
                    break;
                }
            case ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_SCIENCE", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.EST_SCIENCE;
                    CreateSubjectLVGrid(ESubjecType.EST_SCIENCE);
                    break;
                }
            case ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_GEOGRAPHY", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.EST_GEOGRAPHY;
                    CreateSubjectLVGrid(ESubjecType.EST_GEOGRAPHY);
                    break;
                }
            case ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_HISTORY", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.EST_HISTORY;
                    CreateSubjectLVGrid(ESubjecType.EST_HISTORY);
                    break;
                }
            case ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("文化科", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.ELSUT_CULTURE;
                    CreateSubjectLVGrid(ESubjecType.ELSUT_CULTURE);
                    break;
                }
            case ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_HISTORY", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.ELSUT_OTHER_2_SUBJECT;
                    CreateSubjectLVGrid(ESubjecType.ELSUT_OTHER_2_SUBJECT);
                    break;
                }
            case ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_HISTORY", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.ELSUT_OTHER_3_SUBJECT;
                    CreateSubjectLVGrid(ESubjecType.ELSUT_OTHER_3_SUBJECT);
                    break;
                }
            case ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_HISTORY", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.ELSUT_OTHER_4_SUBJECT;
                    CreateSubjectLVGrid(ESubjecType.ELSUT_OTHER_4_SUBJECT);
                    break;
                }
            case ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI:
                {
                    SetTitleUI("BG_HISTORY", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_SUBJECT;
                    LevelSelectSystem.GetInstance().SubjectType = ESubjecType.ELSUT_OTHER_5_SUBJECT;
                    CreateSubjectLVGrid(ESubjecType.ELSUT_OTHER_5_SUBJECT);
                    break;
                }
            default:
                {
                    bResult = false;
                    break;
                }
        }
        return bResult;
    }
    //*************************************************************************
    private bool SetMenuUIOtherQuestion()
    {
        // Same pattern for the non-subject lists. The event level list is the only case that
        // leaves AdventureType unchanged. It passes m_SelectNumber, the event index picked in the
        // previous list, to choose which event's levels to list.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetMenuUIOtherQuestion"); }

        bool bResult = true;
        switch (LevelStage.GetStage().LevelSelectUIType)
        {
            case ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI:
                {
                    SetTitleUI("ActivityTown", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_ACTIVITY;
                    CreateActivityGrid();
                    break;
                }
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI:
                {
                    SetTitleUI("CurrentEvent", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_CURRENT_EVENT;
                    CreateAdventureTypeGrid(EAdventureType.EAT_CURRENT_EVENT);
                    break;
                }
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI:
                {
                    SetTitleUI("CurrentEvent", 0);
                    CreateAdventureTypeLVGrid(EAdventureType.EAT_CURRENT_EVENT, m_SelectNumber);
                    break;
                }
            case ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI:
                {
                    SetTitleUI("Funny", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_FUNNY;
                    CreateFunnyGrid();
                    break;
                }
            case ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI:
                {
                    SetTitleUI("BG_VERIFICATION", 0);
                    LevelSelectSystem.GetInstance().AdventureType = EAdventureType.EAT_VERIFICATION;
                    CreateTestGrid();
                    break;
                }
            default:
                {
                    bResult = false;
                    break;
                }
        }
        return bResult;
    }
    //*************************************************************************
    private void SetMenuUISubLevel()
    {
        // Sets the subject's title with the SubjectLV badge, then builds the level list for the
        // map at index m_SelectNumber. The OTHER_2 to OTHER_5 subjects reuse the math, science,
        // geography and history titles in turn. An unknown subject logs an error, but the list is
        // still built.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetMenuUISubLevel"); }

        switch (LevelSelectSystem.GetInstance().SubjectType)
        {
            case ESubjecType.EST_LITERATURE:
                {
                    SetTitleUI("BG_LANGUAGE", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.EST_MATHEMATICS:
                {
                    SetTitleUI("BG_MATH", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.EST_SCIENCE:
                {
                    SetTitleUI("BG_SCIENCE", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.EST_GEOGRAPHY:
                {
                    SetTitleUI("BG_GEOGRAPHY", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.EST_HISTORY:
                {
                    SetTitleUI("BG_HISTORY", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.ELSUT_CULTURE:
                {
                    SetTitleUI("文化科", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.ELSUT_OTHER_2_SUBJECT:
                {
                    SetTitleUI("BG_MATH", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.ELSUT_OTHER_3_SUBJECT:
                {
                    SetTitleUI("BG_SCIENCE", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.ELSUT_OTHER_4_SUBJECT:
                {
                    SetTitleUI("BG_GEOGRAPHY", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            case ESubjecType.ELSUT_OTHER_5_SUBJECT:
                {
                    SetTitleUI("BG_HISTORY", LevelSelectSystem.GetInstance().SubjectLV);
                    break;
                }
            default:
                {
                    Debug.LogError("LevelSeletUI SetMenuUISubLevel, subject=" + LevelSelectSystem.GetInstance().SubjectType);
                    break;
                }
        }

        CreateSubjectLevelLVGrid(LevelSelectSystem.GetInstance().SubjectType, m_SelectNumber);
    }
    //*************************************************************************
    private void SetMenuUISubLevelTW()
    {
        // Shows the subject's chapter list while keeping the SubjectLV badge. Only literature,
        // mathematics and science are handled; any other subject logs an error and the list is
        // left as it was.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetMenuUISubLevelTW"); }

        switch (LevelSelectSystem.GetInstance().SubjectType)
        {
            case ESubjecType.EST_LITERATURE:
                {
                    SetTitleUI("BG_LANGUAGE", LevelSelectSystem.GetInstance().SubjectLV);
                    CreateSubjectLVGrid(ESubjecType.EST_LITERATURE);
                    break;
                }

            case ESubjecType.EST_MATHEMATICS:
                {
                    SetTitleUI("BG_MATH", LevelSelectSystem.GetInstance().SubjectLV);
                    CreateSubjectLVGrid(ESubjecType.EST_MATHEMATICS);
                    break;
                }

            case ESubjecType.EST_SCIENCE:
                {
                    SetTitleUI("BG_SCIENCE", LevelSelectSystem.GetInstance().SubjectLV);
                    CreateSubjectLVGrid(ESubjecType.EST_SCIENCE);
                    break;
                }
            default:
                {
                    Debug.LogError("LevelSeletUI SetMenuUISubLevelTW, subject=" + LevelSelectSystem.GetInstance().SubjectType);
                    break;
                }
        }
    }
    //*************************************************************************
    private void SetMenuUIFightBack()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetMenuUIFightBack"); }

        // Turns the list type stored before a fight back into the current type. Top-level lists
        // simply become current again. The event level list also sets its previous type to the
        // event type list, so back returns there. The sub-level list has its own routine, and the
        // menu is rebuilt here only in the old layout.
        switch (LevelStage.GetStage().BeforeLevelSelectUIType)
        { 
            case ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI:
                { 
                    SetMenuUIFightBackSubLev(); 
                    return;
                }
            case ELevelSelectUIType.ELSUT_ACTIVITY_SELECT_UI:
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI:
            case ELevelSelectUIType.ELSUT_FUNNY_SELECT_UI:
            case ELevelSelectUIType.ELSUT_VERIFICATION_SELECT_UI:
                {
                    LevelStage.GetStage().LevelSelectUIType = LevelStage.GetStage().BeforeLevelSelectUIType;
                    break;
                }
            case ELevelSelectUIType.ELSUT_CURRENT_EVENT_LV_SELECT_UI:
                {
                    LevelStage.GetStage().LevelSelectUIType = LevelStage.GetStage().BeforeLevelSelectUIType;
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI;
                    break;
                }
            default:
                {
                    Debug.LogError("LevelSeletUI SetMenuUISubLevelTW, BeforeLevelSelectUIType=" + LevelStage.GetStage().BeforeLevelSelectUIType);
                    return;
                }
        }

        if (m_bUseNewSelectLevelUI == false)
        {
            SetMenuUI();
        }
    }
    //*************************************************************************
    private void SetMenuUIFightBackSubLev()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetMenuUIFightBackSubLev"); }

        // Rebuilds the sub-level state after a fight. m_SelectNumber becomes the chapter index
        // from SubjectLV, so SubjectLV 3 gives index 2. The sub-level type becomes current, and
        // BeforeLevelSelectUIType is set to the subject's chapter type, so a later back press
        // returns to the chapter list.
        m_SelectNumber = (int)LevelSelectSystem.GetInstance().SubjectLV - 1;
        LevelStage.GetStage().LevelSelectUIType = LevelStage.GetStage().BeforeLevelSelectUIType;
        switch (LevelSelectSystem.GetInstance().SubjectType)
        {
            case ESubjecType.EST_LITERATURE:
                {
                    SetTitleUI("BG_LANGUAGE", LevelSelectSystem.GetInstance().SubjectLV);
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI;
                    break;
                }

            case ESubjecType.EST_MATHEMATICS:
                {
                    SetTitleUI("BG_MATH", LevelSelectSystem.GetInstance().SubjectLV);
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI;
                    break;
                }

            case ESubjecType.EST_SCIENCE:
                {
                    SetTitleUI("BG_SCIENCE", LevelSelectSystem.GetInstance().SubjectLV);
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI;
                    break;
                }

            // From geography on, the title is set without a badge, and the OTHER subjects set no
            // title at all.
            case ESubjecType.EST_GEOGRAPHY:
                {
                    SetTitleUI("BG_GEOGRAPHY", 0);
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI;
                    break;
                }

            case ESubjecType.EST_HISTORY:
                {
                    SetTitleUI("BG_HISTORY", 0);
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI;
                    break;
                }

            case ESubjecType.ELSUT_CULTURE:
                {
                    SetTitleUI("文化科", 0);
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI;
                    break;
                }
            case ESubjecType.ELSUT_OTHER_2_SUBJECT:
                {
                    LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI;
                    break;
                }
            case ESubjecType.ELSUT_OTHER_3_SUBJECT:
                {
                	LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI;
                	break;
                }
            case ESubjecType.ELSUT_OTHER_4_SUBJECT:
                {
                	LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI;
                	break;
                }
            case ESubjecType.ELSUT_OTHER_5_SUBJECT:
                {
                	LevelStage.GetStage().BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI;
                	break;
                }
            default:
            {
                Debug.LogError("LevelSeletUI SetMenuUIFightBackSubLev subject=" + LevelSelectSystem.GetInstance().SubjectType);
                break;
            }
		}

        // The new panel builds the subject's whole list itself. The old layout goes back through
        // SetMenuUI, which now sees the sub-level type.
        if (m_bUseNewSelectLevelUI)
        {
            m_MainPanel.CreateSubjectAllLevelGrid(LevelSelectSystem.GetInstance().SubjectType);
        }
        else
        { 
            SetMenuUI(); 
        }
    }
    //*************************************************************************
    // Public
    //*************************************************************************
    public void LockUI()
    {
        // Only sets the flag. Update counts up from whatever m_LockUITimer holds, and Start and
        // UnLockUI reset it to zero.
        m_bLockUI = true;
    }
    //*************************************************************************
    public void UnLockUI()
    {
        // Clears the lock and resets the timer, so the next LockUI again gets the full 30 seconds.
        m_bLockUI = false;
        m_LockUITimer = 0f;
    }
    /// <summary>
    /// Read-only access to the player entity cached by InitUI. It is null until InitUI has fetched
    /// it.
    /// </summary>
    public EntityLibrary.TownPlayerEntity TownPlayer { get { return m_TownPlayerEntity; } }
    //*************************************************************************
    // Private
    //*************************************************************************
    private void Awake()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "Awake"); }
    }
    //*************************************************************************
    private void Start()
    {
        // Runs once before the first Update. Destroys any UI roots already referenced, resets the
        // lock timer and attaches the click handlers. InitUI then opens fresh UI during Update.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "Start"); }

        if (m_LogoUIGameObject)
        {
            Destroy(m_LogoUIGameObject);
        }
        
        if (m_LevelSelet2DUIGameObject)
        {
            Destroy(m_LevelSelet2DUIGameObject);
        }

        if (m_LevelSelet3DUIGameObject)
        {
            Destroy(m_LevelSelet3DUIGameObject);
        }

        if (m_SelectLevelUIGameObject)
        {
            Destroy(m_SelectLevelUIGameObject);
        }

        m_LockUITimer = 0f;
        Register();
    }
    //*************************************************************************
    private void SetTitleUI(string TitleName, uint LV)
    {
        // In the old layout, an empty title hides the title sprite and LV 0 hides the badge.
        // Otherwise the sprites are shown and named, with the badge named BG_LV plus the number,
        // so LV 3 gives BG_LV3. The new layout receives both values as they are.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetTitleUI, TitleName:" + TitleName + ", LV:" + LV.ToString()); }

        if (m_bUseNewSelectLevelUI)
        {
            m_MainPanel.SetTitleUI(TitleName, LV);
        }
        else
        {
            if (TitleName.Equals(string.Empty))
            {
                NGUITools.SetActive(m_TitleUISprite.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(m_TitleUISprite.gameObject, true);
                m_TitleUISprite.spriteName = TitleName;
            }

            if (LV.Equals(0))
            {
                NGUITools.SetActive(m_LevelLVUISprite.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(m_LevelLVUISprite.gameObject, true);
                m_LevelLVUISprite.spriteName = "BG_LV" + LV.ToString();
            }
        }
    }
    //*************************************************************************
    private void CreateSubjectLVGrid(ESubjecType _ESubjecType)
    {
        // Builds a subject's chapter list. Entries show map names because bLevelName is passed as
        // false.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateSubjectLVGrid, ESubjecType:" + _ESubjecType.ToString()); }

        if (m_bUseNewSelectLevelUI)
        {
            m_MainPanel.CreateSubjectAllLevelGrid(_ESubjecType);
        }
        else
        {
            int _Count = LevelSelectSystem.GetInstance().GetSubjectLVCount(_ESubjecType);
            System.Collections.ArrayList _ItemDataArray = new System.Collections.ArrayList();
            bool bFindNew = false;
            // After LevelSelectSystem has set each state, only the first NEW entry stays NEW, and
            // even that one turns LOCK if its energy cost is above the player's maximum energy.
            // Every later NEW entry becomes LOCK. For example, states CLEAR, NEW, NEW end as
            // CLEAR, NEW, LOCK, so only one new chapter is offered at a time.
            for (int index = 0; index < _Count; ++index)
            {
                ItemTemplateParameter _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetSubjectLVItemData(_ESubjecType, index);
                _ItemDataArray.Add(_ItemTemplateParameter);
                LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter);
                if (_ItemTemplateParameter.LevelState == ELevelStateType.ELST_NEW)
                {
                    if (bFindNew)
                    {
                        LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                    }
                    else
                    {
                        if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
                        {
                            LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                        }
                        bFindNew = true;
                    }
                }
				if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateSubjectLVGrid, LevelState:" + _ItemTemplateParameter.LevelState.ToString()); }
            }
            CreateLevelGrid(_ItemDataArray, false);
        }
    }
    //*************************************************************************
    private void CreateSubjectLevelLVGrid(ESubjecType SubjecType, int Number)
    {
        // Old layout only. Finds the map at index Number of the subject and stores it as the
        // current MapID, which later clicks and SelectDifficulty use. It then lists that map's
        // levels by level name with the same one-NEW rule.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateSubjectLevelLVGrid, SubjecType:" + SubjecType.ToString() + ", Number:" + Number); }

        if (m_bUseNewSelectLevelUI)
        {
            return;
        }

        uint _MapID = LevelSelectSystem.GetInstance().GetSubjectLVMapID(SubjecType, Number);
        LevelSelectSystem.GetInstance().MapID = _MapID;
        System.Collections.ArrayList _ItemDataArray = new System.Collections.ArrayList();
        int _Count = LevelSelectSystem.GetInstance().GetSubjectLevelLVCount(_MapID);
        bool bFindNew = false;
        for (int index = 0; index < _Count; ++index)
        {
            ItemTemplateParameter _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetSubjectLevelLVData(_MapID, index);
            _ItemDataArray.Add(_ItemTemplateParameter);
            LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter);
            if (_ItemTemplateParameter.LevelState == ELevelStateType.ELST_NEW)
            { 
                if (bFindNew)
                {
                    LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                }
                else
                {
                    if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy) 
                    {
                        LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                    }
                    bFindNew = true;
                }
            }
        }
        CreateLevelGrid(_ItemDataArray);
    }
    //*************************************************************************
    private void CreateAdventureTypeGrid(EAdventureType myEAdventureType)
    {
        // Lists the maps of an adventure type by map name.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateCurrectEventGrid"); }

        if (m_bUseNewSelectLevelUI)
        {
            m_MainPanel.CreateAdventureAllLevelGrid(myEAdventureType);
        }
        else
        {
            int _Count = LevelSelectSystem.GetInstance().GetAdventureTypeListMapCount(myEAdventureType);
            System.Collections.ArrayList _ItemDataArray = new System.Collections.ArrayList();
            bool bFindNew = false;
            for (int index = 0; index < _Count; ++index)
            {
                ItemTemplateParameter _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetAdventureTypeItemData(myEAdventureType, index);
                _ItemDataArray.Add(_ItemTemplateParameter);
                LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter);
                // EAT_CURRENT_EVENT keeps the states LevelSelectSystem assigned. Every other type
                // gets the one-NEW rule and the energy lock.
                switch (myEAdventureType)
                {
                    case EAdventureType.EAT_CURRENT_EVENT:
                        {
                            break;
                        }
                    default:
                        {
                            if (_ItemTemplateParameter.LevelState == ELevelStateType.ELST_NEW)
                            {
                                if (bFindNew)
                                {
                                    LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                                }
                                else
                                {
                                    if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
                                    {
                                        LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                                    }
                                    bFindNew = true;
                                }
                            }
                            break;
                        }
                }
                if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateCurrectEventGrid, LevelState:" + _ItemTemplateParameter.LevelState.ToString()); }
            }
            CreateLevelGrid(_ItemDataArray, false);
        }
    }
    //*************************************************************************
    private void CreateAdventureTypeLVGrid(EAdventureType myEAdventureType, int Number)
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateCurrectEventLVGrid, EAdventureType:" + myEAdventureType.ToString() + ", Number:" + Number); }

        // Level list of the map at index Number in the adventure type. That map becomes the
        // current MapID, the one-NEW rule applies, and the result always goes to the old grid.
        uint _MapID = LevelSelectSystem.GetInstance().GeAdventureTypeMapID(myEAdventureType, Number);
        LevelSelectSystem.GetInstance().MapID = _MapID;
        System.Collections.ArrayList _ItemDataArray = new System.Collections.ArrayList();
        int _Count = LevelSelectSystem.GetInstance().GetLevelsCount(_MapID);
        bool bFindNew = false;
        for (int index = 0; index < _Count; ++index)
        {
            ItemTemplateParameter _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetLevelData(_MapID, index);
            _ItemDataArray.Add(_ItemTemplateParameter);
            LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter);
            if (_ItemTemplateParameter.LevelState == ELevelStateType.ELST_NEW)
            {
                if (bFindNew)
                {
                    LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                }
                else
                {
                    if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
                    {
                        LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                    }
                    bFindNew = true;
                }
            }
        }
        CreateLevelGrid(_ItemDataArray);
    }
    //*************************************************************************
    private void CreateFunnyGrid()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateCurrectEventGrid"); }

        // Funny levels have no one-NEW rule. Each one is locked if its energy cost is above the
        // player's maximum energy, and otherwise LevelSelectSystem sets its state. An empty list
        // sets TownStage's IsFunnyLevelNoFound before CreateLevelGrid sends the player back to
        // town.
        if (m_bUseNewSelectLevelUI)
        {
            m_MainPanel.CreateFunnyAllLevelGrid();
        }
        else
        {
            System.Collections.ArrayList _ItemDataArray = new System.Collections.ArrayList();
            int _Count = LevelSelectSystem.GetInstance().GetFunnyLevelCount();
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateCurrectEventGrid, _Count:" + _Count); }
            for (int index = 0; index < _Count; ++index)
            {
                ItemTemplateParameter _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetFunnyLevelData(index);
                _ItemDataArray.Add(_ItemTemplateParameter);
                if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
                {
                    LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                }
                else
                {
                    LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter);
                }
            }
            if (_ItemDataArray.Count == 0)
            {
                TownStage.GetStage().IsFunnyLevelNoFound = true;
            }
            CreateLevelGrid(_ItemDataArray);
        }
    }
    //*************************************************************************
    private void CreateActivityGrid()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateActivityGrid"); }
        
        // Activity levels follow the same energy rule as funny levels. An empty list sends the
        // player back to town through CreateLevelGrid, without setting any flag.
        if (m_bUseNewSelectLevelUI)
        {
            m_MainPanel.CreateActivityAllLevelGrid();
        }
        else
        {
            System.Collections.ArrayList _ItemDataArray = new System.Collections.ArrayList();
            int _Count = LevelSelectSystem.GetInstance().GetActivityLevelCount();
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateActivityGrid, _Count:" + _Count); }
            for (int index = 0; index < _Count; ++index)
            {
                ItemTemplateParameter _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetActivityLevelData(index);
                _ItemDataArray.Add(_ItemTemplateParameter);
                if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
                {
                    LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
                }
                else
                {
                    LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter);
                }
            }
            CreateLevelGrid(_ItemDataArray);
        }
    }
    //*************************************************************************
    private void CreateTestGrid()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateTestGrid"); }

        // Verification list, built with the energy rule only and always into the old grid,
        // whichever layout is active.
        System.Collections.ArrayList _ItemDataArray = new System.Collections.ArrayList();
        int _Count = LevelSelectSystem.GetInstance().GetVerificationLevelCount();
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateTestGrid, _Count:" + _Count); }
        for (int index = 0; index < _Count; ++index)
        {
            ItemTemplateParameter _ItemTemplateParameter = LevelSelectSystem.GetInstance().GetVerificationLevelData(index);
            _ItemDataArray.Add(_ItemTemplateParameter);
            if (_ItemTemplateParameter.Energy > m_TownPlayerEntity.MaxEnergy)
            {
                LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter, ELevelStateType.ELST_LOCK);
            }
            else
            {
                LevelSelectSystem.GetInstance().SetLevelState(_ItemTemplateParameter);
            }
        }
        CreateLevelGrid(_ItemDataArray);
    }
    //*************************************************************************
    private void InitUI()
    {
        // Fills the cached references one at a time, each behind its own null check. A return on
        // any failure keeps earlier results, and the next Update resumes at the first reference
        // still missing. m_bInit becomes true only after every lookup, including the
        // SelectLevelUIPanel component, has succeeded. Nothing is tried while a scene is loading.
        if (Application.isLoadingLevel)
        {
            return;
        }

        // The town component and player entity are both taken from LevelStage.
        if (null == m_TownComponent)
        {
            m_TownComponent = LevelStage.GetStage().m_TownComponent;
            if (null == m_TownComponent)
            {
                return;
            }

            m_TownPlayerEntity = LevelStage.GetStage().m_TownPlayerEntity;
            if (null == m_TownPlayerEntity)
            {
                return;
            }
        }

        if (null == m_LevelSelet2DUIGameObject)
        {
            // The widgets searched for below by name are expected in this 2D UI. GameObject.Find
            // returns only active objects, so each one must be cached before it is hidden.
            m_LevelSelet2DUIGameObject = Game.OpenUI("LevelSelect2DUIIPrefab", true);

            if (null == m_LevelSelet2DUIGameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_LevelSelet2DUIGameObject is null");
                return;
            }
        }

		if (null == m_PlayerAnchorObject)
		{
			m_PlayerAnchorObject = GameObject.Find("PlayerAnchor");
			if (null == m_PlayerAnchorObject)
			{
				PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_PlayerAnchorObject is null");
				return;
			}
		}
        

        if (null == m_Grid)
        {
            m_Grid = GameObject.Find("SeletLevelVirticalClipViewPanel/UIGrid");

            if (null == m_Grid)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_Grid is null");
                return;
            }
        }

        if (null == m_UIGrid)
        {
            m_UIGrid = m_Grid.GetComponent<UIGrid>();

            if (null == m_UIGrid)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_UIGrid is null");
                return;
            }
        }

        // Found while it is still active, then hidden so the prototype never appears as an entry.
        // CreateLevelGrid activates each clone separately.
        if (null == m_ItemTemplate)
        {
            m_ItemTemplate = GameObject.Find("LevelTemplate");

            if (null == m_ItemTemplate)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_ItemTemplate is null");
                return;
            }

            NGUITools.SetActive(m_ItemTemplate, false);
        }
        
        if (null == m_UIScrollBar)
        {
            GameObject _GameObject = GameObject.Find("SeletLevellVScrollBar");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _ScrollBar is null");
                return;
            }

            m_UIScrollBar = _GameObject.GetComponent<UIScrollBar>();
            if (null == m_UIScrollBar)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_UIScrollBar is null");
                return;
            }
        }

        if (null == m_PlayerInfoEnergyUILabel)
        {
            GameObject _GameObject = GameObject.Find("EnergyLabel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }

            m_PlayerInfoEnergyUILabel = _GameObject.GetComponent<UILabel>();
            if (null == m_PlayerInfoEnergyUILabel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_PlayerInfoEnergyUILabel is null");
                return;
            }
            m_PlayerInfoEnergyUILabel.text = string.Empty;
        }

        if (null == m_PlayerInfoEnergyMaxUILabel)
        {
            GameObject _GameObject = GameObject.Find("EnergyMaxLabel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }

            m_PlayerInfoEnergyMaxUILabel = _GameObject.GetComponent<UILabel>();
            if (null == m_PlayerInfoEnergyMaxUILabel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_PlayerInfoEnergyMaxUILabel is null");
                return;
            }
            m_PlayerInfoEnergyMaxUILabel.text = string.Empty;
        }

        if (null == m_PlayerInfoLVUILabel)
        {
            GameObject _GameObject = GameObject.Find("LVLabel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }

            m_PlayerInfoLVUILabel = _GameObject.GetComponent<UILabel>();
            if (null == m_PlayerInfoLVUILabel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_PlayerInfoLVUILabel is null");
                return;
            }
            m_PlayerInfoLVUILabel.text = string.Empty;
        }

        if (null == m_PlayerInfoNameUILabel)
        {
            GameObject _GameObject = GameObject.Find("PlayerNameLabel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }

            m_PlayerInfoNameUILabel = _GameObject.GetComponent<UILabel>();
            if (null == m_PlayerInfoNameUILabel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_PlayerInfoNameUILabel is null");
                return;
            }
            m_PlayerInfoNameUILabel.text = string.Empty;
        }

        if (null == m_PlayerInfoClassNameUILabel)
        {
            GameObject _GameObject = GameObject.Find("ClassNameLabel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }

            m_PlayerInfoClassNameUILabel = _GameObject.GetComponent<UILabel>();
            if (null == m_PlayerInfoClassNameUILabel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_PlayerInfoClassNameUILabel is null");
                return;
            }
            m_PlayerInfoClassNameUILabel.text = string.Empty;
        }

        if (null == m_PlayerInfoTimeLabelUILabel)
        {
            GameObject _GameObject = GameObject.Find("TimeLabel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }

            m_PlayerInfoTimeLabelUILabel = _GameObject.GetComponent<UILabel>();
            if (null == m_PlayerInfoTimeLabelUILabel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_PlayerInfoTimeLabelUILabel is null");
                return;
            }
            m_PlayerInfoTimeLabelUILabel.text = string.Empty;
        }

        if (null == m_SelectDifficulty)
        {
            // The overlay is cached first and then hidden, so it starts closed and can still be
            // reopened through the cached reference.
            m_SelectDifficulty = GameObject.Find("SelectDifficulty");
            if (null == m_SelectDifficulty)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_SelectDifficulty is null");
                return;
            }
            NGUITools.SetActive(m_SelectDifficulty, false);
        }

        if (null == m_LevelPanel)
        {
            GameObject _GameObject = GameObject.Find("LevelSelectUIPanel/CenterAnchor/LevelsPanel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_LevelPanel _GameObject is null");
                return;
            }

            m_LevelPanel = _GameObject.GetComponent<UIPanel>();
            if (null == m_LevelPanel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_LevelPanel is null");
                return;
            }
        }
        if (null == m_BackBtnPanel)
        {
            GameObject _GameObject = GameObject.Find("LevelSelectUIPanel/BottomRightAnchor/BackButtonPanel");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_BackBtnPanel _GameObject is null");
                return;
            }

            m_BackBtnPanel = _GameObject.GetComponent<UIPanel>();
            if (null == m_BackBtnPanel)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_BackBtnPanel is null");
                return;
            }
        }

        if (null == m_TitleUISprite)
        {
            GameObject _GameObject = GameObject.Find("TitleSprite");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }
            // Deactivated straight after lookup. The cached component still works, and SetTitleUI
            // reactivates it when there is a title to show.
            _GameObject.SetActive(false);

            m_TitleUISprite = _GameObject.GetComponent<UISprite>();
            if (null == m_TitleUISprite)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_TitleUISprite is null");
                return;
            }
        }

        if (null == m_LevelLVUISprite)
        {
            GameObject _GameObject = GameObject.Find("LevelLVSprite");

            if (null == _GameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, _GameObject is null");
                return;
            }
            _GameObject.SetActive(false);

            m_LevelLVUISprite = _GameObject.GetComponent<UISprite>();
            if (null == m_LevelLVUISprite)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_LevelLVUISprite is null");
                return;
            }
        }

        if (null == m_SelectLevelUIGameObject)
        {
            // The new-layout UI is opened next to the old one; HandleUpdateMenuUI decides which is
            // visible.
            m_SelectLevelUIGameObject = Game.OpenUI("SelectLevelUIPrefab", true);

            if (null == m_SelectLevelUIGameObject)
            {
                PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_SelectLevelUIGameObject is null");
                return;
            }
        }

        UIPanel _parentPanel = null;
        // The SelectLevelUIPanel component is taken from the panel found by name, not from the
        // object OpenUI returned.
        if (!UIPageBase.FindPanel(out _parentPanel, "SelectLevelUIPanel"))
        {
            PeldevioDebug.Error(LOG_SCOPE, "InitUI, _Panel is null");
            return;
        }
        m_MainPanel = _parentPanel.gameObject.GetComponent<SelectLevelUIPanel>();
        if (null == m_MainPanel)
        {
            PeldevioDebug.Error(LOG_SCOPE, "InitUI, m_MainPanel is null");
            return;
        }
        m_bInit = true;
    }
    //*************************************************************************
    private void SetLevelSelectInfo()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "SetLevelSelectInfo"); }
    }
    //*************************************************************************
    private void UpdatePlayerInfo()
    {
        // Runs every frame after init. The level is padded to three digits, so 7 shows as 007. A
        // scholarship of 0 shows no class name, and any other value shows that scholarship's table
        // name.
        if (null != m_TownPlayerEntity)
        {
            m_PlayerInfoEnergyUILabel.text = m_TownPlayerEntity.Energy.ToString();
            m_PlayerInfoEnergyMaxUILabel.text = m_TownPlayerEntity.MaxEnergy.ToString();
            m_PlayerInfoLVUILabel.text = string.Format("{0:000}", m_TownPlayerEntity.Level);
            m_PlayerInfoNameUILabel.text = m_TownPlayerEntity.PlayerName;
            if (m_TownPlayerEntity.Scholarship.Equals((ushort)0))
            {
                m_PlayerInfoClassNameUILabel.text = string.Empty;
            }
            else
            {
                m_PlayerInfoClassNameUILabel.text = TableManager.GetScholarship(m_TownPlayerEntity.Scholarship).Name;
            }

            // The energy timer is split into whole minutes and the remaining seconds using
            // TimeHelper.SECOND_IN_MINUTE, then shown as mm:ss. If that constant is 60, 125.4
            // seconds shows as 02:05. When both parts are zero the label is blank.
            float fTime = LevelSelectSystem.GetInstance().GetNextEnergyGenerationTime();
            uint Min = (uint)(fTime / TimeHelper.SECOND_IN_MINUTE);
            uint Sec = (uint)(fTime % TimeHelper.SECOND_IN_MINUTE);
            if (Min.Equals(0) && Sec.Equals(0))
            {
                m_PlayerInfoTimeLabelUILabel.text = string.Empty;
            }
            else
            {
                string _MinString = string.Format("{0:00}", Min);
                string _SecString = string.Format("{0:00}", Sec);
                m_PlayerInfoTimeLabelUILabel.text = _MinString + ":" + _SecString;
            }
        }
    }
    //*************************************************************************
    public void ReturnToTown()
    {
        // Leaves the room, sets m_SelectGameRequest and switches to the town stage.
        // CreateLevelGrid uses it when a list comes out empty.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "ReturnToTown"); }

        m_TownComponent.LeaveRoom();
        LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
        Game.GetInstance().ChangeStage(TownStage.GetStage());
    }
    //*************************************************************************
    #region Grid
    //*************************************************************************
    private void CreateLevelGrid(System.Collections.ArrayList ItemDataArray, bool bLevelName = true)
    {
        // Rebuilds the old grid from ItemTemplateParameter entries. An empty array means there is
        // nothing to choose, so the player is sent back to town before anything is cleared.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateLevelGrid, Count:" + ItemDataArray.Count); }

        if (ItemDataArray.Count == 0)
        {
            PeldevioDebug.Warning(LOG_SCOPE, "CreateLevelGrid, count=0");
            ReturnToTown();
            return;
        }

        // Clearing also empties m_GridItemMap and resets m_SelectNumber to 0, so an index from the
        // previous list cannot be reused.
        ClearLevelGrid();

        if (null == m_Grid)
        {
            PeldevioDebug.Error(LOG_SCOPE, "CreateLevelGrid,  CreateLevelGrid: _Grid is null");
            return;
        }

        if (null == m_ItemTemplate)
        {
            PeldevioDebug.Error(LOG_SCOPE, "CreateLevelGrid,  CreateLevelGrid: _Template is null");
            return;
        }

        for (int index = 0; index < ItemDataArray.Count; ++index)
        {
            
            ItemTemplateParameter _ItemData = (ItemTemplateParameter)ItemDataArray[index];
            // A null entry is skipped but still uses up its index. Clone names and map values
            // therefore always match the position in ItemDataArray, which is what the click
            // handlers pass to the data lookups.
            if (_ItemData == null)
            {   
                // 有可能因為版編開啟關卡導致為null
				if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateLevelGrid, _ItemData == null"); }
            }
            else
            {
                // If a clone cannot be created, the build stops at once and the entries already
                // cloned remain.
                GameObject _Clone = NGUITools.AddChild(m_Grid, m_ItemTemplate);
                if (null == _Clone)
                {
                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateLevelGrid, CreateLevelGrid: _Clone is null"); }
                    return;
                }

                NGUITools.SetActive(_Clone, true);
                // The name Item_index matches one of the event keys attached in Register, and the
                // map entry lets the shared click handler recover the index.
                _Clone.name = "Item_" + index;
                m_GridItemMap.Add(_Clone, index);

                UILabel[] _LabelArray = _Clone.GetComponentsInChildren<UILabel>();
                foreach (UILabel UILabel in _LabelArray)
                {
                    if (UILabel.name.Equals("NameLabel"))
                    {
                        // bLevelName true shows level names, used for level lists. False shows map
                        // names, used for chapter and event type lists.
                        if (bLevelName)
                        {
                            UILabel.text = _ItemData.LevelName;
                        }
                        else
                        {
                            UILabel.text = _ItemData.MapName;
                        }
                        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateLevelGrid, NameLabel:" + UILabel.text); }
                    }

                    if (UILabel.name.Equals("EnergyConsumptionLabel"))
                    {
                        // The energy cost label is blank when the cost is zero, and on every
                        // subject chapter list and the event type list whatever the cost. The icon
                        // check further down uses the same condition, so label and icon always
                        // hide together.
                        if (_ItemData.Energy.Equals(0) || LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI
                            )
                        {
                            UILabel.text = string.Empty;
                        }
                        else
                        {
                            UILabel.text = _ItemData.Energy.ToString();
                            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateLevelGrid, EnergyConsumptionLabel:" + UILabel.text); }
                        }
                    }

                    if (UILabel.name.Equals("StatusTimeLabel"))
                    {
                        // 關卡時間顯示
                        string _String = string.Empty;
                        // Remaining time uses the largest unit that is at least one. For example,
                        // 1 day 5 hours shows 1 with the DAYS text, and 5 hours 40 minutes shows 5
                        // with HOURS. Less than one minute, including no countdown at all, leaves
                        // the label empty.
                        if (_ItemData.Countdown.Days >= 1)
                        {
                            int value = (int)_ItemData.Countdown.TotalDays;
                            _String = StringTranslator.GetText("REMAINING_TIME") + " " + value.ToString() + " " + StringTranslator.GetText("DAYS");
                        }
                        else if (_ItemData.Countdown.TotalHours >= 1)
                        {
                            int value = (int)_ItemData.Countdown.TotalHours;
                            _String = StringTranslator.GetText("REMAINING_TIME") + " " + value.ToString() + " " + StringTranslator.GetText("HOURS");
                        }
                        else if (_ItemData.Countdown.TotalMinutes >= 1)
                        {
                            int value = (int)_ItemData.Countdown.TotalMinutes;
                            _String = StringTranslator.GetText("REMAINING_TIME") + " " + value.ToString() + " " + StringTranslator.GetText("MINUTES");
                        }
                        UILabel.text = _String;
                        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateLevelGrid, StatusTimeLabel:" + _String); }
                    }
                }

                UISprite[] _UISpriteArray = _Clone.GetComponentsInChildren<UISprite>();
                foreach (UISprite UISprite in _UISpriteArray)
                {
                    if (UISprite.name.Equals("StatusSprite"))
                    {
                        // CLEAR, LOCK and NEW each show their own badge sprite; any other state
                        // hides the status sprite.
                        switch (_ItemData.LevelState)
                        {
                            case ELevelStateType.ELST_CLEAR:
                                {
                                    NGUITools.SetActive(UISprite.gameObject, true);
                                    UISprite.spriteName = "BG_CLEAR";
                                    break;
                                }
                            case ELevelStateType.ELST_LOCK:
                                {
                                    NGUITools.SetActive(UISprite.gameObject, true);
                                    UISprite.spriteName = "BG_LOCK";
                                    break;
                                }
                            case ELevelStateType.ELST_NEW:
                                {
                                    NGUITools.SetActive(UISprite.gameObject, true);
                                    UISprite.spriteName = "BG_NEW";
                                    break;
                                }
                            default:
                                {
                                    NGUITools.SetActive(UISprite.gameObject, false);
                                    break;
                                }
                        }
                    }

                    if (UISprite.name.Equals("EnergyConsumptionIcon"))
                    {
                        if (_ItemData.Energy.Equals(0) || LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI ||
                            LevelStage.GetStage().LevelSelectUIType == ELevelSelectUIType.ELSUT_CURRENT_EVENT_SELECT_UI
                            )
                        {
                            NGUITools.SetActive(UISprite.gameObject, false);
                        }
                        else
                        {
                            NGUITools.SetActive(UISprite.gameObject, true);
                        }
                    }
                }

                // Local position and scale are reset after cloning. UIGrid.Reposition below then
                // lays the entries out in child order.
                _Clone.transform.localPosition = new Vector3(10, 0, 0);
                _Clone.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        m_UIGrid.Reposition();
        // Setting the scroll bar value to 0 brings the list back to its start after each rebuild.
        m_UIScrollBar.value = 0;
    }
    //*************************************************************************
    private void ClearLevelGrid()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "ClearLevelGrid"); }
        // The map and selection index are reset before the null checks, so they are cleared even
        // when the grid has not been found.
        m_GridItemMap.Clear();
        m_SelectNumber = 0;

        if (null == m_Grid)
        {
            PeldevioDebug.Error(LOG_SCOPE, "ClearLevelGrid,  ClearLevelGrid: m_Grid is null");
            return;
        }

        if (null == m_UIGrid)
        {
            PeldevioDebug.Error(LOG_SCOPE, "ClearLevelGrid,  ClearLevelGrid: m_UIGrid is null");
            return;
        }

        // Always removes child 0. The loop ends only because each NGUITools.Destroy call takes the
        // child out of the grid's transform straight away.
        while (m_Grid.transform.childCount > 0)
        {
            GameObject _GameObject = m_Grid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(_GameObject);
        }

        m_UIGrid.Reposition();
    }
    //*************************************************************************
    #endregion
    //*************************************************************************
    private void CreateCharacter()
    {
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "CreateCharacter"); }
    }
    //*************************************************************************
    private void _OnClickYNIconUIYesButton()
    {
        // Yes on the icon message box. For achievement or scholarship completion, and only when
        // ChooseFacebookLogin is set and a town player exists, it posts a feed entry. The entry's
        // title combines the player name with the box's content text. Any other function does
        // nothing.
        MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNIconUIFunction();
        switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_ACHIVEMENT_COMPLETE:
				{
					PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNIconUIYesButton, EFT_ACHIVEMENT_COMPLETE");
					if (LoginStage.GetStage().ChooseFacebookLogin == false) { return; }
					if (LevelStage.GetStage().m_TownPlayerEntity == null) { return; }
                    MsgBoxUI.SShowMsgBoxArgu _ShowMsgBoxArgu = CommonUIManager.GetInstance().GetMsgBoxUI().ShowMsgBoxArgu;
					string name = StringTranslator.GetText("ACHIVEMENT_FB_FEED_TITLE", LevelStage.GetStage().m_TownPlayerEntity.PlayerName, _ShowMsgBoxArgu.m_sContent);
					string caption = StringTranslator.GetText("ACHIVEMENT_FB_FEED_CONTENT", LevelStage.GetStage().m_TownPlayerEntity.PlayerName);
					FacebookInterface.Feed(name, caption);
					break;
				}
			case MsgBoxUI.EFunctionType.EFT_SCHOLARSHIP_COMPLETE:
				{
					PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNIconUIYesButton, EFT_SCHOLARSHIP_COMPLETE");
					if (LoginStage.GetStage().ChooseFacebookLogin == false) { return; }
					if (LevelStage.GetStage().m_TownPlayerEntity == null) { return; }
                    MsgBoxUI.SShowMsgBoxArgu _ShowMsgBoxArgu = CommonUIManager.GetInstance().GetMsgBoxUI().ShowMsgBoxArgu;
					string name = StringTranslator.GetText("SCHOLARSHIP_FB_FEED_TITLE", LevelStage.GetStage().m_TownPlayerEntity.PlayerName, _ShowMsgBoxArgu.m_sContent);
					string caption = StringTranslator.GetText("SCHOLARSHIP_FB_FEED_CONTENT", LevelStage.GetStage().m_TownPlayerEntity.PlayerName);
					FacebookInterface.Feed(name, caption);
					break;
				}
		}
	}
    //*************************************************************************
    private void _OnClickYNIconUINoButton()
    {
    }
    //*************************************************************************
    private void _OnClickYNRankUIYesButton()
    {
        // Yes on the rank message box. For EFT_RANK, under the same login and player checks, the
        // feed title comes from RankSystem using the rank, score and rank type the message box was
        // shown with.
        MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNRankUIFunction();
		if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNRankUIYesButton, _eFunction=" + eFunction); }
		switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_RANK:
				{
					PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNRankUIYesButton, EFT_RANK");
					if (LoginStage.GetStage().ChooseFacebookLogin == false) { return; }
					if (LevelStage.GetStage().m_TownPlayerEntity == null) { return; }
                    MsgBoxUI.SShowMsgBoxArgu _ShowMsgBoxArgu = CommonUIManager.GetInstance().GetMsgBoxUI().ShowMsgBoxArgu;
                    string name = RankSystem.GetInstance().GetFBFeedTitle(LevelStage.GetStage().m_TownPlayerEntity.PlayerName, _ShowMsgBoxArgu.m_nRank, _ShowMsgBoxArgu.m_nScore, _ShowMsgBoxArgu.m_eRankType);
					string caption = StringTranslator.GetText("RANK_FB_FEED_CONTENT", LevelStage.GetStage().m_TownPlayerEntity.PlayerName);
					FacebookInterface.Feed(name, caption);
					break;
				}
		}
    }
    //*************************************************************************
    private void _OnClickYNRankUINoButton()
    {
        // The No button on the rank box only logs the pending function.
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNRankUINoButton, func=" + CommonUIManager.GetInstance().GetMsgBoxUI().GetYNRankUIFunction()); }
    }
    //*************************************************************************
    // Train
    //*************************************************************************
    private void _TrainRegister()
    {
        // Tutorial click handler on the screen event board, attached and removed together with the
        // other handlers.
        UIEventManager.OnClickEvent.GetEvent("ScreenEventBoard.ScreenEventBoard").OnEvent += new UIEvent.OnEventHandler(_OnClickScreenEventBoard);
    }
    private void _TrainUnRegister()
    {
        UIEventManager.OnClickEvent.GetEvent("ScreenEventBoard.ScreenEventBoard").OnEvent -= new UIEvent.OnEventHandler(_OnClickScreenEventBoard);
    }
    //*************************************************************************
    private bool _HandleTrainButton()
    {
        // Returns true to block a click. With the tutorial off, nothing is blocked. With it on,
        // only the first entry (m_SelectNumber 0) of the geography chapter list or of a sub-level
        // list gets through, and each sets the tutorial's next step flag. Every other click and
        // list type is blocked.
        if (!TrainManager.GetInstance().IsEnable())
        {
            return false;
        }

        switch (LevelStage.GetStage().LevelSelectUIType)
        {
            case ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI:
                {
                    if (m_SelectNumber != 0) { return true; }

                    TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_LEVEL);
                    return false;
                }
            case ELevelSelectUIType.ELSUT_SUBJECT_LEVEL_LV_SELECT_UI:
                {
                    if (m_SelectNumber != 0) { return true; }

                    TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_SUB_LEVEL);
                    return false;
                }
        }

        return true;
    }
    //*************************************************************************
    private bool _HandleTrainSelectDifficulty(uint LevelDifficulty)
    {
        // With the tutorial on, only difficulty 1 is accepted. It sets the step flag (sub-level
        // click in the new layout, difficulty click in the old), passes the current MapID to
        // TrainManager and switches to the training fight stage. Both tutorial outcomes return
        // true, so SelectDifficulty never sends a real request during the tutorial.
        if (!TrainManager.GetInstance().IsEnable())
        {
            return false;
        }

        if (LevelDifficulty != 1)
        {
            return true;
        }

        if (m_bUseNewSelectLevelUI)
        {
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_SUB_LEVEL);
        }
        else
        {
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_DIFFICULT);
        }
        if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_HandleTrainSelectDifficulty: MapID=" + LevelSelectSystem.GetInstance().MapID); }
        TrainManager.GetInstance().SetTrainFightMapID(LevelSelectSystem.GetInstance().MapID);
        Game.GetInstance().ChangeStage(TrainFightStage.GetStage());
        return true;
    }
    //*************************************************************************
    private void _OnClickScreenEventBoard()
    {
        // Only logs the click when tracing is on.
        if (m_ShowLog) { EditorLog.Log(LOG_SCOPE, "_OnClickScreenEventBoard"); }
    }
    //*************************************************************************
    private bool _HandleTrainSelectLevel(int nLevel, int nIndex)
    {
        // With the tutorial on, a panel click gets through only while TrainManager waits for
        // EPFT_CLICK_CHAPTER and the click is nLevel 1, nIndex 1. It then moves the wait on to
        // EPFT_CLICK_LEVEL, and anything else is blocked.
        if (!TrainManager.GetInstance().IsEnable())
        {
            return false;
        }

        if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_CLICK_CHAPTER)
        {
            return true;
        }

        if (nLevel != 1 || nIndex != 1)
        {
            return true;
        }

        TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_LEVEL);
        return false;
    }
    //*************************************************************************
    // Debug
    //*************************************************************************
    private void _ShowDebugInfo()
    {
        // Draws a 300 by 600 box and one label reporting m_bUseNewSelectLevelUI, placed at y = 70
        // after the 20-pixel shift.
        if (!m_bDebugShowInfo)
        {
            return;
        }

        Rect _Rect = new Rect(10, 50, 300, 60);
        GUIStyle _Style = new GUIStyle();
        _Style.alignment = TextAnchor.MiddleLeft;
        GUI.Box(new Rect(0, 0, 300, 600), string.Empty);

        _Rect.y += 20;
        GUI.Label(_Rect, "Normal LevelSelect=" + m_bUseNewSelectLevelUI);
    }

    private void DebugKeyControl()
    {
        // Runs only when key control is enabled. F2 flips the layout flag and F5 flips the
        // overlay, and because each branch returns, at most one toggle happens per frame. Flipping
        // the layout flag does not rebuild the menu by itself.
        if (!m_bDebugEnableKeyControl)
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.F2))
        {
            NumberFunction.InverseBool(ref m_bUseNewSelectLevelUI);
            return;
        }

        if (Input.GetKeyUp(KeyCode.F5))
        {
            NumberFunction.InverseBool(ref m_bDebugShowInfo);
            return;
        }
    }
	//*************************************************************************
}

//*****************************************************************************
//*****************************************************************************
