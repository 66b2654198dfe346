/*
 * Runs the chapter-selection screen as a game stage, using one shared instance. OnEnter clears
 * leftovers, subscribes to the town component's map-select result and to named UI click events,
 * and loads the "Chapter" scene; OnLeave removes the same subscriptions and releases state. Once
 * the scene has loaded, OnUpdate opens the chapter UI prefab and finds scene objects by name,
 * retrying until they exist; when the player entity is available it also starts the player info
 * panel and the avatar, and refreshes the labels on each call. When a chapter is centered in the
 * drag panel, its object name is stored in m_strCurrentChapterName. The function-button handlers
 * match that name by digit to pick a level-select UI type before switching to LevelStage, unless
 * TrainManager (the tutorial) is enabled.
 */
using System;
using UnityEngine;
using Peldevio;

public class ChapterStage : IGameStage
{
    //==========================================================================================
    // 常數與變數
    //==========================================================================================
    private const string LOG_SCOP = "ChapterStage";
    /// <summary>
    /// Chapter UI prefab instance, opened in OnUpdate and closed in Release; OnUpdate opens a new
    /// one whenever this compares equal to null.
    /// </summary>
    private GameObject m_ChapterUIGameObject = null;
    /// <summary>
    /// The UICenterOnMoveChild found under the chapter UI, or the last one if there are several;
    /// its centered object's name becomes the current chapter name.
    /// </summary>
    private UICenterOnMoveChild m_UICenterOnChild = null;
    private GameObject m_AvatarAnchorObject = null;
    private GameObject m_ChapterNameGroupObject = null;
    /// <summary>
    /// The "SeletionGrid" object; the sprites under its UIGrid are toggled so only the centered
    /// chapter's sprite shows.
    /// </summary>
    private GameObject m_ChapterSeletionObject = null;
    /// <summary>
    /// AvatarManage on the "AvatarAnchor" object, set once per visit in OnUpdate and released with
    /// Leave() in Release.
    /// </summary>
    private AvatarManage m_PlayerAvatarManage = null;
    private ClientComponents.TownComponent m_TownComponent = null;
    /// <summary>
    /// Gates only the log line in OnClickBuyActionBtn.
    /// </summary>
    private bool m_ShowLog = false;
    /// <summary>
    /// Created once with the stage and reused across visits; Release only clears its references
    /// through Leave, so Begin must run again after each entry.
    /// </summary>
    private PlayerInfo m_PlayerInfo = new PlayerInfo();
    /// <summary>
    /// Empty means no chapter has been centered yet; while it stays empty, OnUpdate keeps asking
    /// the centering component to recenter.
    /// </summary>
    private string m_strCurrentChapterName = String.Empty;

    //==========================================================================================
    // 介面函數
    //==========================================================================================
    // 建構函數
    public ChapterStage()
    {

    }


    /// <summary>
    /// The same instance is handed out on every visit, so fields survive between visits and OnEnter
    /// calls Release first.
    /// </summary>
    static ChapterStage s_Instance = new ChapterStage();

    public static ChapterStage GetStage()
    {
        return s_Instance;
    }

	/// <summary>
	/// Called at the start of OnEnter and at the end of OnLeave, so each step checks for an
	/// already-cleared field before acting.
	/// </summary>
	public void Release()
	{
        m_strCurrentChapterName = String.Empty;
        if (m_ChapterUIGameObject)
        {
            Game.CloseUI(m_ChapterUIGameObject);
        }

		if (m_PlayerAvatarManage != null) {
			m_PlayerAvatarManage.Leave();
			m_PlayerAvatarManage = null;
		}

		if (m_PlayerInfo != null) {
			m_PlayerInfo.Leave ();
		}
	}
	
	public void OnEnter()
	{
        // Drops state left from an earlier visit of this shared instance before anything new is
        // set up.
        Release();

        // The handler added here is removed in OnLeave with an equivalent delegate (same target
        // and method); without that removal, each re-entry would add another map-result handler.
        m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.TownComponent>((int)ClientComponents.EClientComponentID.ECCID_TOWN);
        m_TownComponent.OnSelectMapResult += new ClientComponents.TownComponent.OnSuccessHandler(OnSelectMapResult);
        PeldevioDebug.Log(LOG_SCOP, "OnEnter");
        // OnUpdate does nothing while Application.isLoadingLevel is true, so all scene lookups
        // wait for this load.
        Application.LoadLevel("Chapter");
        // If a chapter UI from an earlier visit still tests as alive after Release, it is
        // destroyed so OnUpdate builds a fresh one.
        if (m_ChapterUIGameObject)
        {
            GameObject.Destroy(m_ChapterUIGameObject);
        }

        // Picks which of the two handlers the ten function buttons use. OnLeave reads the flag
        // again to unbind, so it must return the same value for the whole visit, or the handlers
        // bound here stay attached.
        bool bUse3ChapterUI = LevelSeletUI.IsUse3ChapterUI();
        if (true == bUse3ChapterUI)
        {
            for (int i = 1; i <= 10; ++i)
            {
                // Event names are padded to two digits: i = 1 gives
                // "ChapterDragUIPanel.Function01" and i = 10 gives "Function10". All ten share one
                // handler, so the chapter is taken from m_strCurrentChapterName, not from which
                // button was pressed.
                UIEventManager.OnClickEvent.GetEvent("ChapterDragUIPanel.Function" + (String.Format("{0:00}", i))).OnEvent += OnFunctionButtonTW;
            }
        }
        else
        {
            for (int i = 1; i <= 10; ++i)
            {
                UIEventManager.OnClickEvent.GetEvent("ChapterDragUIPanel.Function" + (String.Format("{0:00}", i))).OnEvent += OnFunctionButton;
            }
        }
        // Each subscription from here down has a matching removal in OnLeave; add or remove them
        // in pairs.
        UIEventManager.OnClickEvent.GetEvent("ChapterOtherUIPanel.BackButton").OnEvent += OnBackButton;
        UIEventManager.OnClickEvent.GetEvent("PlayerInfoPanel.ChapterEnergyButton").OnEvent += OnClickBuyActionBtn;
        UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent += _OnClickBuyActionUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent += _OnClickBuyDiamondUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += _OnClickYNUINoButton;

        _TrainRegister();
    }


	public void OnLeave()
	{
        // Undoes OnEnter in the same order. It relies on m_TownComponent having been set by
        // OnEnter.
        m_TownComponent.OnSelectMapResult -= new ClientComponents.TownComponent.OnSuccessHandler(OnSelectMapResult);
        bool bUse3ChapterUI = LevelSeletUI.IsUse3ChapterUI();
        if (true == bUse3ChapterUI)
        {
            for (int i = 1; i <= 10; ++i)
            {
                UIEventManager.OnClickEvent.GetEvent("ChapterDragUIPanel.Function" + (String.Format("{0:00}", i))).OnEvent -= OnFunctionButtonTW;
            }
        }
        else
        {
            for (int i = 1; i <= 10; ++i)
            {
                UIEventManager.OnClickEvent.GetEvent("ChapterDragUIPanel.Function" + (String.Format("{0:00}", i))).OnEvent -= OnFunctionButton;
            }
        }
        UIEventManager.OnClickEvent.GetEvent("ChapterOtherUIPanel.BackButton").OnEvent -= OnBackButton;
        UIEventManager.OnClickEvent.GetEvent("PlayerInfoPanel.ChapterEnergyButton").OnEvent -= OnClickBuyActionBtn;
        UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent -= _OnClickBuyActionUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent -= _OnClickBuyDiamondUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= _OnClickYNUINoButton;

        _TrainUnRegister();

        // Release runs only after every handler is detached, so no click can reach a half-cleared
        // stage.
        Release();
        PeldevioDebug.Log(LOG_SCOP, "OnLeave");
    }


    /// <summary>
    /// Opens the buy-action UI in chapter mode. The Yes/No and cancel handlers below continue that
    /// flow according to the mode each shared UI reports.
    /// </summary>
    void OnClickBuyActionBtn()
    {
        if (m_ShowLog == true)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickBuyActionBtn");
        }
        CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM);
    }


	/// <summary>
	/// Each step is guarded by a null or readiness check, so repeated calls finish the setup bit by
	/// bit and then only refresh the labels.
	/// </summary>
	public void OnUpdate()
	{
        if (Application.isLoadingLevel == true)
        {
            return;
        }

        if (m_ChapterUIGameObject == null)
        {
            bool bUse3ChapterUI = LevelSeletUI.IsUse3ChapterUI();
            if (true == bUse3ChapterUI)
            {
                // The prefab chosen here matches the handler set that OnEnter bound for the same
                // flag.
                m_ChapterUIGameObject = Game.OpenUI("ChapterUIPrefabTW", true);
            }
            else
            {
                m_ChapterUIGameObject = Game.OpenUI("ChapterUIPrefab", true);
            } 

            // The field is still null here, so the next OnUpdate call tries to open the UI again.
            if (null == m_ChapterUIGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "GetCurrentCommand: m_ChapterUIGameObject=null");
                return;
            }

            // Every centering component gets OnCenteredFinished as its callback; if none is found,
            // m_UICenterOnChild stays as it was.
            UICenterOnMoveChild[] CenterOnChildGroup = m_ChapterUIGameObject.GetComponentsInChildren<UICenterOnMoveChild>();
            foreach (UICenterOnMoveChild myUICenterOnChild in CenterOnChildGroup)
            {
                m_UICenterOnChild = myUICenterOnChild;
                m_UICenterOnChild.onOnCenteredFinished = OnCenteredFinished;
            }
        }

		// Begin runs only once the panel is in the scene and the town player entity exists; after
		// that, m_PlayerInfoGameObject is set, so later calls skip it.
		if (m_PlayerInfo.m_PlayerInfoGameObject == null && GameObject.Find ("PlayerInfoPanel") != null && m_TownComponent != null && m_TownComponent.GetPlayerEntity () != null) {
            m_PlayerInfo.Begin(m_TownComponent);
        }

		// Labels are rewritten on each call, so energy and the regeneration countdown stay
		// current.
		if (m_PlayerInfo != null && m_PlayerInfo.m_PlayerInfoGameObject != null) {
            m_PlayerInfo.UpdatePlayerInfo ();
		}

        if (m_AvatarAnchorObject == null)
        {
            m_AvatarAnchorObject = GameObject.Find("AvatarAnchor");
        }

        if (m_ChapterNameGroupObject == null)
        {
            m_ChapterNameGroupObject = GameObject.Find("NameGroup");
        }

        // After the grid lookup, OnCenteredFinished is called at once to set the first chapter
        // name and highlight. It reads both m_UICenterOnChild and this grid object, and runs again
        // on every call while the grid is not found.
        if (m_ChapterSeletionObject == null)
        {
            m_ChapterSeletionObject = GameObject.Find("SeletionGrid");
            OnCenteredFinished();
        }

        // Keeps recentering until a centered callback supplies a chapter name.
        if (m_strCurrentChapterName == String.Empty && m_UICenterOnChild)
        {
            m_UICenterOnChild.Recenter();
        }



        // The avatar is built once per visit, after AvatarManage reports ready and the player
        // entity exists; the component is added to the anchor only if it is missing.
        if (m_PlayerAvatarManage == null && AvatarManage.GetReadyToUse() && m_TownComponent != null && m_TownComponent.GetPlayerEntity () != null) {
            if (m_AvatarAnchorObject && m_AvatarAnchorObject.GetComponent("AvatarManage") == null)
            {
                m_AvatarAnchorObject.AddComponent<AvatarManage>();
            }
            m_PlayerAvatarManage = m_AvatarAnchorObject.GetComponent<AvatarManage>();
            m_PlayerAvatarManage.ChangeAvatar(m_TownComponent.GetPlayerEntity ().CastTo<EntityLibrary.TownPlayerEntity>());
        }

        // Passes the cached player entity to the shared buy-action UI on each call.
        if (null != m_PlayerInfo.m_TownPlayerEntity && null != CommonUIManager.GetInstance().GetBuyActionUI())
        {
            CommonUIManager.GetInstance().GetBuyActionUI().SetTownPlayerEntity(m_PlayerInfo.m_TownPlayerEntity);
        }
	}


	public void OnGUI()
	{

	}


    public void OnLevelLoaded()
	{

	}

    /// <summary>
    /// Back returns to the town stage.
    /// </summary>
    public void OnBackButton()
    {
        Game.GetInstance().ChangeStage(TownStage.GetStage());
    }


    /// <summary>
    /// Maps the centered chapter's name to a level-select UI type by substring. "10" is tested
    /// first because a name containing "10" also contains "1": "Chapter10" would otherwise open the
    /// literature select. Tests run in order, so a name such as "12" matches "1". A name with none
    /// of these digits does nothing.
    /// </summary>
    public void OnFunctionButton()
    {
        PeldevioDebug.Log(LOG_SCOP, "OnFunctionButton, chapter=" + m_strCurrentChapterName);
        EnableNewSelectUI();

        if (true == m_strCurrentChapterName.Contains("10"))
        {
            // While the tutorial is enabled, this returns true and the stage change is skipped.
            if (true == _HandleTrainFunctionButton( 10 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("1"))
        {
            if (true == _HandleTrainFunctionButton( 1 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("2"))
        {
            if (true == _HandleTrainFunctionButton( 2 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("3"))
        {
            if (true == _HandleTrainFunctionButton( 3 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_HISTORY_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("4"))
        {
            if (true == _HandleTrainFunctionButton( 4 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("5"))
        {
            if (true == _HandleTrainFunctionButton( 5 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_CULTURE_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("6"))
        {
            if (true == _HandleTrainFunctionButton( 6 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("7"))
        {
            if (true == _HandleTrainFunctionButton( 7 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("8"))
        {
            if (true == _HandleTrainFunctionButton( 8 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
        else if (true == m_strCurrentChapterName.Contains("9"))
        {
            if (true == _HandleTrainFunctionButton( 9 ))
            {
                return;
            }
            LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI;
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
    }

	/// <summary>
	/// Variant for the three-chapter UI. Only digits 1 to 3 are handled, and the mapping differs: 2
	/// opens mathematics and 3 opens science. Any other name does nothing.
	/// </summary>
	public void OnFunctionButtonTW()
	{
        PeldevioDebug.Log(LOG_SCOP, "OnFunctionButtonTW, chapter=" + m_strCurrentChapterName);
        EnableNewSelectUI();

		if (true == m_strCurrentChapterName.Contains("1")) {
			if (true == _HandleTrainFunctionButton( 1 ))
            {
                return;
            }
			LevelStage.GetStage ().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI;
			Game.GetInstance ().ChangeStage (LevelStage.GetStage ());
		}else if (true == m_strCurrentChapterName.Contains("2")) {
			if (true == _HandleTrainFunctionButton( 2 ))
            {
                return;
            }
			LevelStage.GetStage ().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI;
			Game.GetInstance ().ChangeStage (LevelStage.GetStage ());
		}else if (true == m_strCurrentChapterName.Contains("3")) {
			if (true == _HandleTrainFunctionButton( 3 ))
            {
                return;
            }
			LevelStage.GetStage ().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI;
			Game.GetInstance ().ChangeStage (LevelStage.GetStage ());
		}
	}


    /// <summary>
    /// Copies the current IsUseNewSelectLevelUI result into the static flag, so the flag matches it
    /// at the moment the stage switch that follows takes place.
    /// </summary>
    void EnableNewSelectUI ()
	{
        PeldevioDebug.Log(LOG_SCOP, "EnableNewSelectUI");

        bool bUseNewSelectLevelUI = LevelSeletUI.IsUseNewSelectLevelUI();
        if (true == bUseNewSelectLevelUI)
        {
            LevelSeletUI.m_bUseNewSelectLevelUI = true;
        }
        else
        {
            LevelSeletUI.m_bUseNewSelectLevelUI = false;
        }
    }


    /// <summary>
    /// Stores the centered object's name as the current chapter, then highlights its sprite and
    /// feeds the tutorial hook. Only digits 1 to 5 are handled, tested in order, so a name
    /// containing "10" is treated as chapter 1.
    /// </summary>
    void OnCenteredFinished()
    {
        m_strCurrentChapterName = m_UICenterOnChild.centeredObject.name;
        PeldevioDebug.Log(LOG_SCOP, "OnCenteredFinished: chapter=" + m_strCurrentChapterName);
        // If the grid has no UIGrid, only the name is stored and no sprite is changed.
        if (m_ChapterSeletionObject.GetComponent<UIGrid>())
        {
            UIGrid SeletionGridTable = m_ChapterSeletionObject.GetComponent<UIGrid>();

            if (true == m_strCurrentChapterName.Contains("1"))
            {
                ShowOneSprite(SeletionGridTable.gameObject, "1");
                _HandleTrainCenteredFinished( 1 );
            }
            else if (true == m_strCurrentChapterName.Contains("2"))
            {
                ShowOneSprite(SeletionGridTable.gameObject, "2");
                _HandleTrainCenteredFinished( 2 );
            }
            else if (true == m_strCurrentChapterName.Contains("3"))
            {
                ShowOneSprite(SeletionGridTable.gameObject, "3");
                _HandleTrainCenteredFinished( 3 );
            }
            else if (true == m_strCurrentChapterName.Contains("4"))
            {
                ShowOneSprite(SeletionGridTable.gameObject, "4");
                _HandleTrainCenteredFinished( 4 );
            }
            else if (true == m_strCurrentChapterName.Contains("5"))
            {
                ShowOneSprite(SeletionGridTable.gameObject, "5");
                _HandleTrainCenteredFinished( 5 );
            }
        }
    }


    /// <summary>
    /// Enables every sprite under the object whose name contains ShowName and disables all the
    /// others; with ShowName "1", a sprite whose name contains "10" is also shown.
    /// </summary>
    void ShowOneSprite(GameObject MyGameObject, string ShowName)
    {
        UISprite[] NodeGroup = MyGameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite IndexNode in NodeGroup)
        {
            if (true == IndexNode.name.Contains(ShowName))
            {
                IndexNode.enabled = true;
            }
            else
            {
                IndexNode.enabled = false;
            }
        }
    }


    void OnCenteredMoveFinished()
    {
    }


    /// <summary>
    /// A successful map selection switches to LevelStage; a failure is ignored and the stage stays.
    /// </summary>
    private void OnSelectMapResult(bool Success)
    {
        if (Success == true)
        {
            Game.GetInstance().ChangeStage(LevelStage.GetStage());
        }
    }

    /// <summary>
    /// The message box is shared, so only the chapter buy-action confirm type is acted on; Yes
    /// moves on to the diamond purchase UI.
    /// </summary>
    void _OnClickYNUIYesButton()
    {
        MsgBoxUI.EFunctionType EType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
       switch (EType)
       {
            case MsgBoxUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM:     // 儲值
                CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(BuyDiamondUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM);
            break;
      }
    }

    /// <summary>
    /// No on the chapter confirm returns to the buy-action UI.
    /// </summary>
    void _OnClickYNUINoButton()
    {
        MsgBoxUI.EFunctionType EType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
        switch (EType)
        {
            case MsgBoxUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM:
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI( BuyActionUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM);
                break;
        }
    }

    /// <summary>
    /// Cancelling the chapter buy-action UI takes no further step here.
    /// </summary>
    void _OnClickBuyActionUIBackButton()
    {
        BuyActionUI.EFunctionType EType = CommonUIManager.GetInstance().GetBuyActionUI().GetFunction();
        switch (EType)
        {
            case BuyActionUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM:     // 取消
                break;
        }
    }

    /// <summary>
    /// Backing out of the diamond purchase in chapter mode reopens the buy-action UI, returning the
    /// player to the previous step.
    /// </summary>
    void _OnClickBuyDiamondUIBackButton()
    {
        BuyDiamondUI.EFunctionType EType = CommonUIManager.GetInstance().GetBuyDiamondUI().GetFunction();
        PeldevioDebug.Log(LOG_SCOP, "_OnClickBuyDiamondUIBackButton, eType=" + EType);

        switch (EType)
        {
            case BuyDiamondUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM:     // 取消
                CommonUIManager.GetInstance().GetBuyActionUI().ShowUI(BuyActionUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM);
                break;
        }
    }

    /// <summary>
    /// Caches the player info panel's labels, found by object name, and writes the town player's
    /// stats into them.
    /// </summary>
    private class PlayerInfo
    {
        public GameObject m_PlayerInfoGameObject = null;
        private UILabel m_PlayerInfoEnergyUILabel = null;
        private UILabel m_PlayerInfoEnergyMaxUILabel = null;
        private UILabel m_PlayerInfoLVUILabel = null;
        private UILabel m_PlayerInfoNameUILabel = null;
        private UILabel m_PlayerInfoClassNameUILabel = null;
        private UILabel m_PlayerInfoTimeLabelUILabel = null;
        public EntityLibrary.TownPlayerEntity m_TownPlayerEntity = null;

        /// <summary>
        /// Clears every cached reference so that the next Begin looks the labels up again in the
        /// newly loaded scene.
        /// </summary>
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
        /// Each label is looked up only while its field is null. Find and then GetComponent require
        /// each named object to exist in the scene.
        /// </summary>
        public void Begin(ClientComponents.TownComponent MyTownComponent)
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

            // The entity is cast once and the labels are filled at once, without waiting for the
            // next update.
            if (m_TownPlayerEntity == null)
            {
                m_TownPlayerEntity = MyTownComponent.GetPlayerEntity().CastTo<EntityLibrary.TownPlayerEntity>();
                UpdatePlayerInfo();
            }
        }


        /// <summary>
        /// Does nothing until Begin has set the entity; the labels must have been found by then.
        /// </summary>
        public void UpdatePlayerInfo()
        {
            if (m_TownPlayerEntity != null)
            {
                m_PlayerInfoEnergyUILabel.text = m_TownPlayerEntity.Energy.ToString();
                m_PlayerInfoEnergyMaxUILabel.text = m_TownPlayerEntity.MaxEnergy.ToString();
                // The level is padded to three digits, so level 7 shows "007".
                m_PlayerInfoLVUILabel.text = String.Format("{0:000}", m_TownPlayerEntity.Level);
                m_PlayerInfoNameUILabel.text = m_TownPlayerEntity.PlayerName;

                // A scholarship of 0 leaves the class name blank; any other value is looked up in
                // the scholarship table.
                if (m_TownPlayerEntity.Scholarship.Equals(0))
                {
                    m_PlayerInfoClassNameUILabel.text = String.Empty;
                }
                else
                {
                    m_PlayerInfoClassNameUILabel.text = EntityLibrary.TableManager.GetScholarship(m_TownPlayerEntity.Scholarship).Name;
                }

                // If SECOND_IN_MINUTE is 60, 125.5 seconds gives min 2 and sec 5 (the remainder
                // 5.5 truncated), shown as "02:05"; anything under one second gives 0 and 0, which
                // blanks the label.
                float fSecond = LevelSelect.LevelSelectSystem.GetInstance().GetNextEnergyGenerationTime();
                uint min = (uint)(fSecond / TimeHelper.SECOND_IN_MINUTE);
                uint sec = (uint)(fSecond % TimeHelper.SECOND_IN_MINUTE);

                if (min.Equals(0) && sec.Equals(0))
                {
                    m_PlayerInfoTimeLabelUILabel.text = String.Empty;
                }
                else
                {
                    string strMin = String.Format("{0:00}", min);
                    string strSec = String.Format("{0:00}", sec);
                    m_PlayerInfoTimeLabelUILabel.text = strMin + ":" + strSec;
                }
            }
        }
    }

    // 在前導劇情時, 移動到選大關卡, 彈手指
    public void HandleTrainGeoButton()
    {
        // Tutorial path: sets the click-chapter program flag, then follows the same steps as the
        // normal geography button.
        TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_CHAPTER);
        EnableNewSelectUI();

        LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI;
        Game.GetInstance().ChangeStage(LevelStage.GetStage());
    }


    // 在前導劇情時, 移動到選大關卡, 彈手指
    public void HandleTrainMathButton()
    {
        // Same as the geography path above, but opens the mathematics select.
        TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_CHAPTER);
        EnableNewSelectUI();

        LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI;
        Game.GetInstance().ChangeStage(LevelStage.GetStage());
    } 
    /// <summary>
    /// Paired with _TrainUnRegister, which OnLeave calls to remove this handler.
    /// </summary>
    void _TrainRegister()
    {
         UIEventManager.OnClickEvent.GetEvent("ScreenEventBoard.ScreenEventBoard").OnEvent += _OnClickScreenEventBoard;
    } 
    void _TrainUnRegister()
    {
        UIEventManager.OnClickEvent.GetEvent("ScreenEventBoard.ScreenEventBoard").OnEvent -= _OnClickScreenEventBoard;

    }

    /// <summary>
    /// Returns true whenever the tutorial is enabled, whatever the chapter index, so the
    /// function-button handlers skip their stage change.
    /// </summary>
    bool _HandleTrainFunctionButton( int nChapterIndex )
    {
        if ( false == TrainManager.GetInstance().IsEnable() )
        {
            return false;
        }
        return true;
    }    
    /// <summary>
    /// Acts only when the tutorial is enabled and is waiting for the slide-chapter flag. Chapter 1
    /// shows the slide-right arrow, chapters 3 and 4 hide it, chapter 2 sets the awaited flag, and
    /// any other index leaves the arrow as it is.
    /// </summary>
    void _HandleTrainCenteredFinished(int nIndex)
    {
        if ( false == TrainManager.GetInstance().IsEnable() )
        {
            return;
        }
        if ( CTrainCommand.EProgramFlagType.EPFT_SLIDE_CHAPTER != TrainManager.GetInstance().GetCurrentWaitProgramFlag() )
        {
            return;
        }

        switch ( nIndex)
        {
            case 1:
                CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(true);
                break;
            case 3:
                CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(false);
                break;
            case 4:
                CommonUIManager.GetInstance().GetTrainEffectUI().ShowSlideRightArrow(false);
                break;            
        }

        if ( 2 == nIndex)
        {
            TrainManager.GetInstance().SetProgramFlag( CTrainCommand.EProgramFlagType.EPFT_SLIDE_CHAPTER );            
        }
    }
    /// <summary>
    /// Only logs the click.
    /// </summary>
    void _OnClickScreenEventBoard()
    {
        EditorLog.Log(LOG_SCOP, "_OnClickScreenEventBoard");
    }
}
