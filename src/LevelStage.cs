/*
 * Runs the level-select stage through one shared instance. OnEnter clears cached references,
 * subscribes to six TownComponent events and four dialog button click events, then loads the
 * "Level" scene; OnLeave removes the same subscriptions. OnUpdate waits until loading finishes,
 * then attaches LevelSeletUI to the UICamera object and caches the player entity. Choosing a game
 * is a chain of replies: a successful game mode result requests the map, the map result requests
 * the level, and the level result requests the difficulty. A successful difficulty result switches
 * to FightingStage, and a failure at any step aborts the chain.
 */
using UnityEngine;
using Peldevio;
using ClientComponents;
using System;
using EntityLibrary;
using LevelSelect;

public class LevelStage : IGameStage
{
    /// <summary>
    /// Scope tag passed to every PeldevioDebug call in this class.
    /// </summary>
    const string LOG_SCOPE = "LevelStage";
    public LevelStage()
    {
    }

    /// <summary>
    /// Created once when the type loads and returned by GetStage, so its fields carry over from one
    /// visit to the next; this is why OnEnter calls Release before doing anything else.
    /// </summary>
    private static LevelStage s_Instance = new LevelStage();
    public static LevelStage GetStage()
    {
        return s_Instance;
    }

    /// <summary>
    /// Drops the cached UI component and player entity so that OnUpdate looks them up again.
    /// m_TownComponent and the two selection-type fields are kept.
    /// </summary>
    public void Release()
    {
        m_LevelSeletUI = null;
        m_TownPlayerEntity = null;
    }

    public void OnEnter()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnEnter");
        }

        // Clears references left from an earlier visit to the shared instance, which point at
        // objects from the previous scene load.
        Release();

        // 註冊comonent 事件
        m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);//current active component ,activea component list
        // Each handler added here must be removed in OnLeave from the same component. If it stays
        // attached, a later OnEnter adds it again, and one reply then runs the handler twice.
        m_TownComponent.OnEnergyNotEnoughEvent += OnEnergyNotEnoughEvent;
        m_TownComponent.OnSelectGameModeResult += OnSelectGameModeResult;
        m_TownComponent.OnSelectMapResult += OnSelectMapResult;
        m_TownComponent.OnSelectLevelResult += OnSelectLevelResult;
        m_TownComponent.OnSelectDifficultyResult += OnSelectDifficultyResult;
        m_TownComponent.OnLevelUpEvent += OnLevelUp;

        // 註冊UI事件
        UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent += _OnClickBuyActionUIBackButton;
        // Click events are looked up by "Panel.Button" name strings, and OnLeave must use the
        // identical strings to detach these handlers.
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent += _OnClickBuyDiamondUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += _OnClickYNUINoButton;

        // Town場景
        Application.LoadLevel("Level");
    }

	public void OnLeave()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnLeave");
        }

        // 反註冊comonent 事件
        m_TownComponent.OnEnergyNotEnoughEvent -= OnEnergyNotEnoughEvent;        
        m_TownComponent.OnSelectGameModeResult -= OnSelectGameModeResult;
        m_TownComponent.OnSelectMapResult -= OnSelectMapResult;
        m_TownComponent.OnSelectLevelResult -= OnSelectLevelResult;
        m_TownComponent.OnSelectDifficultyResult -= OnSelectDifficultyResult;
        m_TownComponent.OnLevelUpEvent -= OnLevelUp;

        // 反註冊UI事件
        UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent -= _OnClickBuyActionUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent -= _OnClickBuyDiamondUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= _OnClickYNUINoButton;

        Release();
        
        // Re-arms LevelSelectSystem's m_SelectGameRequest flag. Every failed selection reply below
        // performs the same reset.
        LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
    }

    public void OnLevelLoaded()
    {

    }

    /// <summary>
    /// Runs every frame. It returns early while a scene is still loading, because the Level scene's
    /// UICamera object may not exist yet.
    /// </summary>
    public void OnUpdate()
    {
        if (Application.isLoadingLevel)
            return;

        // 場景上的按鈕偵應事件
        if (m_LevelSeletUI == null)
        {
            // The select UI is added as a new component on the object named "UICamera". While that
            // object is missing, this error is logged on every frame until it appears.
            GameObject _SelectLevelUI = GameObject.Find("UICamera");

            if (null == _SelectLevelUI)
            {
                Debug.LogError("LevelStageOnUpdate: SelectLevelUI = null");
                return;
            }

            m_LevelSeletUI = _SelectLevelUI.AddComponent<LevelSeletUI>();

            if (null == m_LevelSeletUI)
            {
                Debug.LogError("LevelStageOnUpdate: m_LevelSeletUI = null");
                return;
            }

            // This flag is raised only once, right after the component is created, because later
            // frames skip this block while m_LevelSeletUI is non-null.
            m_LevelSeletUI.m_SetMenuUIRequestion = true;
        }

        // Retries every frame until TownComponent returns an entity that casts to
        // TownPlayerEntity. If m_TownComponent itself is null, nothing is logged. Once the entity
        // is cached, the else branch hands it to the buy-action dialog on every frame.
        if (m_TownPlayerEntity == null)
        {
            if (m_TownComponent != null)
            {
                Entity _Entity = m_TownComponent.GetPlayerEntity();

                if (_Entity != null)
                {
                    TownPlayerEntity _TownPlayerEntity = _Entity.CastTo<TownPlayerEntity>();

                    if (_TownPlayerEntity != null)
                    {
                        m_TownPlayerEntity = _TownPlayerEntity;
                    }
                    else
                    {
                        PeldevioDebug.Error(LOG_SCOPE, "m_TownPlayerEntity == null");
                    }
                }
                else
                {
                    PeldevioDebug.Error(LOG_SCOPE, "m_TownPlayerEntity == null");
                }
            }
        }
        else
        {
            if (CommonUIManager.GetInstance().GetBuyActionUI() != null)
            {
                CommonUIManager.GetInstance().GetBuyActionUI().SetTownPlayerEntity(m_TownPlayerEntity);
            }
        }
        // A rank message is shown only when the message box UI exists and RankSystem has a pending
        // change. The flag is cleared right away, so each change is shown once.
        if (CommonUIManager.GetInstance().GetMsgBoxUI() != null && Rank.RankSystem.GetInstance().GetScoreRankChangedRequestion == true)
        {
            Rank.RankSystem.GetInstance().ShowMessage();
            Rank.RankSystem.GetInstance().SetScoreRankChangedRequestion = false;
        }
        // While m_bTestRankMeassagr is on, a pending rank change is raised after more than 10
        // seconds of summed frame time, and the timer then restarts from zero. At 60 fps that
        // takes a little over 600 frames.
        if (m_bTestRankMeassagr == true)
        {
            if (m_TestRankTimer > 10.0f)
            {
                Rank.RankSystem.GetInstance().SetScoreRankChangedRequestion = true;
                m_TestRankTimer = 0.0f;
            }
            else
            {
                m_TestRankTimer += Time.deltaTime;
            }
        }
    }

	public void OnGUI()
	{
	}

    #region 事件回傳

    /// <summary>
    /// First step of the selection chain. On success it asks TownComponent to select
    /// LevelSelectSystem.MapID, narrowed to ushort.
    /// </summary>
    public void OnSelectGameModeResult(bool Success)
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnSelectGameModeResult,Success:" + Success);
        if (Success)
        {
            PeldevioDebug.Log(LOG_SCOPE, ", OnSelectGameModeResult, SelectMap:" + LevelSelectSystem.GetInstance().MapID);
            m_TownComponent.SelectMap((ushort)LevelSelectSystem.GetInstance().MapID);
        }
        else
        {
            // Failure path shared by all four selection replies: unlock the buttons, leave the
            // room, re-arm the select request, then queue a message box. Only the text key
            // differs, and this step uses TOWN_SELECTGAME_FAIL.
            m_LevelSeletUI.UnLockUI();// 解除30秒內，按鈕無法按的狀況 !
            m_TownComponent.LeaveRoom();
            LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), StringTranslator.GetText("TOWN_SELECTGAME_FAIL"));
        }
    }

    /// <summary>
    /// Second step of the chain. It runs once the map is accepted and requests
    /// LevelSelectSystem.LevelID.
    /// </summary>
    public void OnSelectMapResult(bool Success)
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnSelectMapResult,Success:" + Success);
        if (Success)
        {
            PeldevioDebug.Log(LOG_SCOPE, ", OnSelectMapResult, SelectLevel:" + LevelSelectSystem.GetInstance().LevelID);
            m_TownComponent.SelectLevel((ushort)LevelSelectSystem.GetInstance().LevelID);
        }
        else
        {
            m_LevelSeletUI.UnLockUI();// 解除30秒內，按鈕無法按的狀況 !
            m_TownComponent.LeaveRoom();
            LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), StringTranslator.GetText("LEVEL_SELECT_ERROR_SELECT_LEVEL"));
        }
    }

    /// <summary>
    /// Third step of the chain. It requests the difficulty held in
    /// LevelSelectSystem.LevelDifficulty.
    /// </summary>
    public void OnSelectLevelResult(bool Success)
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnSelectLevelResult,Success:" + Success);
        if (Success)
        {
            PeldevioDebug.Log(LOG_SCOPE, ", OnSelectLevelResult, LevelDifficulty:" + LevelSelectSystem.GetInstance().LevelDifficulty);
            m_TownComponent.SelectDifficulty((ushort)LevelSelectSystem.GetInstance().LevelDifficulty);
        }
        else
        {
            m_LevelSeletUI.UnLockUI();// 解除30秒內，按鈕無法按的狀況 !
            m_TownComponent.LeaveRoom();
            LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), StringTranslator.GetText("LEVEL_SELECT_ERROR_SELECT_LEVEL"));
        }
    }

    /// <summary>
    /// Final step of the chain. On success it changes to FightingStage and shows the wait UI if one
    /// exists. When TrainManager reports a train fight, a success does nothing here.
    /// </summary>
    public void OnSelectDifficultyResult(bool Success)
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnSelectDifficultyResult,Success:" + Success);
        if (Success)
        {
            if (!TrainManager.GetInstance().IsUseTrainFight())
            {
                Game.GetInstance().ChangeStage(FightingStage.GetStage());
                if (CommonUIManager.GetInstance().GetWaitUI() != null)
                {
                    CommonUIManager.GetInstance().GetWaitUI().ShowUI();
                }
            }
        }
        else
        {
            m_LevelSeletUI.UnLockUI();// 解除30秒內，按鈕無法按的狀況 !
            m_TownComponent.LeaveRoom();
            LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), StringTranslator.GetText("LEVEL_SELECT_ERROR_SELECT_LEVEL"));
        }
    }

    /// <summary>
    /// Returns quietly if the cast yields null. It then looks up the new level's PlayerAttribute
    /// row, whose LevelUpMessege becomes the message body. A level missing from the table logs an
    /// error and shows no box.
    /// </summary>
    public void OnLevelUp(EntityEvent Evt)
    {
        //玩家等級提昇通知
        GameNotifyLevelUpEvent _Data = Evt.CastTo<GameNotifyLevelUpEvent>();
        if (_Data == null)
            return;

        PlayerAttribute _LevelData = TableManager.GetPlayerAttribute(_Data.Level);

        if (_LevelData == null)
        {

            PeldevioDebug.Error(LOG_SCOPE, "OnLevelUp: _Data is null");

            return;

        }

        CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SYSTEM_LEVEL_UP_TITLE"), _LevelData.LevelUpMessege);
    }

    /// <summary>
    /// Queues a yes/no/cancel box tagged EFT_LEVEL_BUY_ENERGY_COMFIRM. _OnClickYNUIYesButton reads
    /// that tag back to open the buy-action dialog.
    /// </summary>
    public void OnEnergyNotEnoughEvent()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnEnergyNotEnoughEvent");
        }

        CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LEVEL_BUY_ENERGY_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("LEVEL_SELECT_ERROR_ENERGY"), StringTranslator.GetText("LEVEL_ENERGY_NO_ENOUGH"));
    }

    /// <summary>
    /// sMessage must not be null, because Equals is called on it. With no argument or an empty
    /// string, the generic lock text is shown; otherwise sMessage fills the
    /// LEVEL_SELECT_ERROR_SELECT_LEVEL_LOCK_2 text.
    /// </summary>
    public void OnLevelStateIsLock(string sMessage = "")
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnLevelStateIsLock sMessage:" + sMessage);
        if (sMessage.Equals(string.Empty) == true)
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), StringTranslator.GetText("LEVEL_SELECT_ERROR_SELECT_LEVEL_LOCK"));
        }
        else
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), StringTranslator.GetText("LEVEL_SELECT_ERROR_SELECT_LEVEL_LOCK_2", sMessage));
        }
    }

    /// <summary>
    /// Shows sMessage itself as the message body. An empty string is logged as an error, and no box
    /// is queued.
    /// </summary>
    public void OnLevelStateIsLockNew(string sMessage)
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnLevelStateIsLock sMessage:" + sMessage);
        if (sMessage.Equals(string.Empty) == true)
        {
            PeldevioDebug.Error(LOG_SCOPE, "OnLevelUp: _Data is null");
            return;
        }

        CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), sMessage);
    }

    /// <summary>
    /// Uses the same title as the other lock messages, with the energy error text as the body.
    /// </summary>
    public void OnLevelStateIsLockEnergyNotEnough()
    {
        PeldevioDebug.Log(LOG_SCOPE, "OnLevelStateIsLockEnergyNotEnough");
        CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("LEVEL_SELECT_TITLE"), StringTranslator.GetText("LEVEL_SELECT_ERROR_ENERGY"));
    }

    public LevelSeletUI GetLevelSeletUI()
    {
        return m_LevelSeletUI;
    }
    #endregion

    #region UI事件處理

    /// <summary>
    /// Routes a Yes click by the function tag stored in the shared message box. An energy confirm
    /// opens the buy-action dialog, and each gem confirm opens the buy-diamond dialog with the
    /// matching tag; other tags are ignored.
    /// </summary>
    private void _OnClickYNUIYesButton()
    {
        MsgBoxUI.EFunctionType _EFunctionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();

        switch (_EFunctionType)
        {
            case MsgBoxUI.EFunctionType.EFT_LEVEL_BUY_ENERGY_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM);
                break;
            case MsgBoxUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(BuyDiamondUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM);
                break;
            case MsgBoxUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(BuyDiamondUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// On a No click, the two gem confirms fall back to the buy-action dialog with the matching
    /// tag. An energy confirm answered No does nothing.
    /// </summary>
    private void _OnClickYNUINoButton()
    {
        MsgBoxUI.EFunctionType _EFunctionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();

        switch (_EFunctionType)
        {
            case MsgBoxUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM);
                break;
            case MsgBoxUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM);
                break;
            default:
                break;
        }
    }

    private void _OnClickBuyActionUIBackButton()
    {
        BuyActionUI.EFunctionType _EFunctionType = CommonUIManager.GetInstance().GetBuyActionUI().GetFunction();

        switch (_EFunctionType)
        {
            case BuyActionUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM:
                break;
            case BuyActionUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Backing out of the diamond purchase reopens the buy-action dialog with the same purpose tag,
    /// which returns the player one step back.
    /// </summary>
    private void _OnClickBuyDiamondUIBackButton()
    {
        BuyDiamondUI.EFunctionType _EFunctionType = CommonUIManager.GetInstance().GetBuyDiamondUI().GetFunction();

        switch (_EFunctionType)
        {
            case BuyDiamondUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM);
                break;
            case BuyDiamondUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM);
                break;
            default:
                break;
        }
    }
    #endregion

    #region 教學
    /// <summary>
    /// Shows the slide-right arrow only when training is enabled and the training script is waiting
    /// for a chapter click.
    /// </summary>
    private void _HandleTrainUIForTW()
    {
        if (!TrainManager.GetInstance().IsEnable())
        {
            return;
        }

        if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_CLICK_CHAPTER)
        {
            return;
        }

        CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(true);
    }
    #endregion

    /// <summary>
    /// Set in OnEnter and kept by Release, so OnLeave detaches from the same component instance.
    /// </summary>
    public TownComponent m_TownComponent
    {
        get;
        set;
    }

    /// <summary>
    /// Cached by OnUpdate. It is null until the player entity is available, and null again after
    /// Release.
    /// </summary>
    public TownPlayerEntity m_TownPlayerEntity
    {
        get;
        set;
    }

    public LevelSelect.ELevelSelectUIType LevelSelectUIType
    {
        get
        {
            return m_LevelSelectUIType;
        }

        set
        {
            // Before switching, the current type is recorded as the previous one unless it is
            // ELSUT_FIGHT_BACK, so this setter never records FIGHT_BACK as the previous type.
            // Example: with current A, setting FIGHT_BACK makes previous A and current FIGHT_BACK;
            // setting C next leaves previous A and makes current C.
            if (m_LevelSelectUIType != LevelSelect.ELevelSelectUIType.ELSUT_FIGHT_BACK && BeforeLevelSelectUIType != m_LevelSelectUIType)
            {
                BeforeLevelSelectUIType = m_LevelSelectUIType;
            }

            // This check is reached only when current and previous are both already FIGHT_BACK,
            // which can happen through the public BeforeLevelSelectUIType setter. It logs an error
            // and still assigns the new value.
            if (m_LevelSelectUIType == BeforeLevelSelectUIType && BeforeLevelSelectUIType == LevelSelect.ELevelSelectUIType.ELSUT_FIGHT_BACK)
            {
                PeldevioDebug.Error(LOG_SCOPE, "LevelSelectUIType, set, m_LevelSelectUIType = BeforeLevelSelectUIType = ELevelSelectUIType.ELSUT_FIGHT_BACK");
            }

            m_LevelSelectUIType = value;
        }
    }
    
    /// <summary>
    /// A plain stored value with no checks. Inside this class, only the LevelSelectUIType setter
    /// writes it.
    /// </summary>
    public LevelSelect.ELevelSelectUIType BeforeLevelSelectUIType
    {
        get
        {
            return m_BeforeLevelSelectUIType;
        }

        set
        {
            m_BeforeLevelSelectUIType = value;
        }
    }

    /// <summary>
    /// Added to UICamera by OnUpdate. The selection failure handlers call UnLockUI on it.
    /// </summary>
    private LevelSeletUI m_LevelSeletUI;





    private LevelSelect.ELevelSelectUIType m_LevelSelectUIType;
    private LevelSelect.ELevelSelectUIType m_BeforeLevelSelectUIType;
    /// <summary>
    /// When true, OnEnter, OnLeave and OnEnergyNotEnoughEvent also log through PeldevioDebug. The
    /// other log calls in this class always run.
    /// </summary>
    private bool m_ShowLog = false;
    private bool m_bTestRankMeassagr = false;
    /// <summary>
    /// Frame time summed toward the 10-second rank trigger in OnUpdate.
    /// </summary>
    private float m_TestRankTimer = 0.0f;
}
