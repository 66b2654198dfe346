/*
 * Runs the tutorial overlay layer: dialogue pages, hint texts, arrows, flying elves, light frames,
 * black boards, input blockers and a full-screen click board, all found by indexed path inside one
 * loaded prefab. Update calls Init every frame until the prefab loads and every indexed child is
 * found. Only after that does it tick the message fade-in each frame. The Show/Hide methods index
 * a fixed array by nType, and on an out-of-range index or unfilled slot they log and return. A
 * click on the screen board or the next button hides the dialogue and asks TrainManager for the
 * next command, except that a screen-board click during a running fade only finishes the fade.
 */
using UnityEngine;


public class TrainEffectUI: UIScriptBase
{
	/// <summary>
	/// Uses the same "panel.widget" form as TrainMessagePage.m_sNextBtnEventID, and Register and
	/// UnRegister use it as the key for the click event.
	/// </summary>
	public const string m_sScreenEventBoardEventID = "ScreenEventBoard.ScreenEventBoard"; // 全屏点击事件区

	static string LOG_SCOP = "TrainEffectUI";
	/// <summary>
	/// Page i looks up "MessageGroup/TrainMessagePanel" + i, so the prefab must hold panels 0 to 9
	/// or InitChild fails.
	/// </summary>
	const int m_nTrainMessagePageMaxNum = 10;
	/// <summary>
	/// Only the timer's enabled state is checked by _OnTickMessageFadeinTimer, so the reveal
	/// advances once per Update while enabled, and its speed comes from each page's deltaTime math.
	/// </summary>
	float m_fMessageFadeInTimerPerSec = 0.01f;
	/// <summary>
	/// Each of these counts is both an array size and a loop bound in InitChild and HideAllEffect.
	/// Every index from 0 to count-1 must exist as a child in the prefab.
	/// </summary>
	const int m_nTextPanelMaxNum = 10; // 文字提示框数目
	const int m_nArrowPanelMaxNum = 34; // 箭头数目
	const int m_nFlyElfPanelMaxNum = 5; // 小精灵框数目
	const int m_nLightFramePanelMaxNum = 47; // 白光框框数目
	const int m_nBlackBoardPanelMaxNum = 2; // 黑幕数目
	const int m_nBlockInputPanelMaxNum = 39; // 禁用输入区数目

	const string m_sPrefabID = "TrainEffectUIPrefab";
	const string m_sPanelID = "TrainEffectUIPanel"; // 总panel
	/// <summary>
	/// InitChild appends the index to these paths, so index 3 resolves to
	/// "TrainEffectUIPanel/TextGroup/TextPanel3".
	/// </summary>
	const string m_sTextPanelID = m_sPanelID + "/TextGroup/TextPanel";
	const string m_sArrowPanelID = m_sPanelID + "/ArrowGroup/ArrowPanel";
	const string m_sFlyElfPanelID = m_sPanelID + "/ElfGroup/FlyElfPanel";
	const string m_sLightFramePanelID = m_sPanelID + "/LightFrameGroup/LightFramePanel";
	const string m_sBlackBoardPanelID = m_sPanelID + "/BlackBoardGroup/BlackBoardPanel";
	const string m_sBlockInputPanelID = m_sPanelID + "/BlockInputBoardGroup/BlockInputBoardPanel";
	const string m_sScreenEventBoardID = m_sPanelID + "/ScreenEventBoard";
	
	UIPanel m_ScreenEventBoard = null;
	bool m_bDebugLog = false;

	/// <summary>
	/// The slots stay null until InitChild runs, which is why every message method checks for null
	/// before use.
	/// </summary>
	TrainMessagePage[] m_TrainMessagePageList = new TrainMessagePage[m_nTrainMessagePageMaxNum];

	UI.UITimer m_MessageFadeInTimer = new UI.UITimer();
	
	/// <summary>
	/// True selects the page's clip-range reveal (MessageFadeinByPixel), and false selects the
	/// label-width reveal (MessageFadeinByChar).
	/// </summary>
	bool m_bEnableFadeinByPixel = true;
	
	// 文字提示框列表
	UIPanel[] m_TextPanelList = new UIPanel[m_nTextPanelMaxNum];
	UIPanel[] m_ArrowPanelList = new UIPanel[m_nArrowPanelMaxNum];
	UIPanel[] m_FlyElfPanelList = new UIPanel[m_nFlyElfPanelMaxNum];
	UIPanel[] m_LightFramePanelList = new UIPanel[m_nLightFramePanelMaxNum];
	UIPanel[] m_BlackBoardPanelList = new UIPanel[m_nBlackBoardPanelMaxNum];
	UIPanel[] m_BlockInputPanelList = new UIPanel[m_nBlockInputPanelMaxNum];
	
	public enum EFunctionType
	{
		EFT_NOTHING		= 0,
		EFT_BAG			= 1,		// 包包
		EFT_STORE		= 2,		// 商店
		
		EFT_MAX			= 3,	
	}
	
	/// <summary>
	/// The values are indices into m_ArrowPanelList, so they must stay below 34.
	/// </summary>
	public enum EArrowType
	{
		EAT_SLIDE_TO_RIGHT = 1,	                // 向右滑动指引
		EAT_SLIDE_TO_LEFT = 19,	                // 向左滑动指引
	}
	
	public TrainEffectUI()
	{
	}

	//--对话
	public void ShowMessage(int nType, string sTitle, string sContent)
	{
		if (m_bDebugLog) {
			EditorLog.Log(LOG_SCOP, "ShowMessage: [" + nType + "] sTitle=" + sTitle + ", sContent=" + sContent);
		}
		// Valid types are 0 to 9, one per message page.
		if ((nType < 0) || (nType >= m_TrainMessagePageList.Length)) {
			EditorLog.Error(LOG_SCOP, "ShowMessage: nType fail, nType=" + nType + ", sContent=" + sContent);
			return;
		}
		
		TrainMessagePage Page = m_TrainMessagePageList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "ShowMessage: _Page=null, nType=" + nType + ", sContent=" + sContent);
			return;
		}

		// 显示UI
		Page.ShowUI();
		
		// 内容
		string message = string.Empty;
		// In editor mode the title is shown as given; otherwise it is looked up as a translation
		// key. The content is passed on untranslated in both cases.
		if(EditorLog.CheckEditorMode()){
			message = sTitle;
		}else{
			message = StringTranslator.GetText(sTitle);
		}
		Page.UpdateMessage(message, sContent);
		// 启动渐显示
		m_MessageFadeInTimer.EnableTimer(true, m_fMessageFadeInTimerPerSec, true);
	}

	// 隐藏消息框
	public void HideMessage(int nType)
	{
		if ((nType < 0) || (nType >= m_TrainMessagePageList.Length)) {
			EditorLog.Error(LOG_SCOP, "HideMessage: nType fail, nType=" + nType);
			return;
		}
		TrainMessagePage Page = m_TrainMessagePageList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "HideMessage: _Page=null, nType=" + nType);
			return;
		}
		
		Page.HideUI();
	}
	
	// 隐藏所有的消息框
	public void HideAllMessage()
	{
		// Before init every page is null, so each of the ten calls logs an error and returns.
		for (int i = 0; i < m_nTrainMessagePageMaxNum; ++i) {
			HideMessage(i);
		}
	}

	// 显示提示性文字
	public void ShowText(int nType, string sContent)
	{
		if ((nType < 0) || (nType >= m_TextPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "ShowText: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_TextPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "ShowText: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(true);
		
		UILabel pLabel;
		// This repeats the Label check InitChild already made, so it only fails if the label was
		// removed after init.
		if (!UIPageBase.FindChildLabel(Page, out pLabel, "Label")) {
			EditorLog.Error(LOG_SCOP, "ShowText: _Label=null, nType=" + nType);
			return;
		}
		if (pLabel != null) {
			string message = string.Empty;
			// The hint content is translated the same way ShowMessage treats titles.
			if(EditorLog.CheckEditorMode()){
				message = sContent;
			}else{
				message = StringTranslator.GetText(sContent);
			}
			pLabel.text = message;
		}
	}
	
	// 隐藏提示性文字
	public void HideText(int nType)
	{
		if ((nType < 0) || (nType >= m_TextPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "HideText: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_TextPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "HideText: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(false);
	}
	
	// 显示箭头
	public void ShowArrow(int nType)
	{
		if ((nType < 0) || (nType >= m_ArrowPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "ShowArrow: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_ArrowPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "ShowArrow: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(true);
	}
	
	// 隐藏箭头
	public void HideArrow(int nType)
	{
		if ((nType < 0) || (nType >= m_ArrowPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "HideArrow: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_ArrowPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "HideArrow: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(false);
	}

	// 显示向右/左滑动指引, reverse为true表示显示反向滑动方式
	public void ShowSlideRightArrow(bool bReverse)
	{
		// Indices 1 and 19 are toggled as a pair, so only one swipe direction is visible after the
		// call.
		if (bReverse) {
			HideArrow((int)EArrowType.EAT_SLIDE_TO_RIGHT);
			ShowArrow((int)EArrowType.EAT_SLIDE_TO_LEFT);
		} else {
			HideArrow((int)EArrowType.EAT_SLIDE_TO_LEFT);
			ShowArrow((int)EArrowType.EAT_SLIDE_TO_RIGHT);
		}
	}
	
	// 显示小精灵
	public void ShowFlyElf(int nType)
	{
		if ((nType < 0) || (nType >= m_FlyElfPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "ShowFlyElf: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_FlyElfPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "ShowFlyElf: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(true);
	}
	
	// 隐藏小精灵
	public void HideFlyElf(int nType)
	{
		if ((nType < 0) || (nType >= m_FlyElfPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "HideFlyElf: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_FlyElfPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "HideFlyElf: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(false);
	}
	
	// 显示白光框
	public void ShowLightFrame(int nType)
	{
		if ((nType < 0) || (nType >= m_LightFramePanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "ShowLightFrame: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_LightFramePanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "ShowLightFrame: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(true);
	}
	
	// 隐藏白光框
	public void HideLightFrame(int nType)
	{
		if ((nType < 0) || (nType >= m_LightFramePanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "HideLightFrame: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_LightFramePanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "HideLightFrame: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(false);
	}
	
	// 显示黑幕
	public void ShowBlackBoard(int nType)
	{
		if ((nType < 0) || (nType >= m_BlackBoardPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "ShowBlackBoard: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_BlackBoardPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "ShowBlackBoard: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(true);
	}
	
	// 隐藏黑幕
	public void HideBlackBoard(int nType)
	{
		if ((nType < 0) || (nType >= m_BlackBoardPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "HideBlackBoard: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_BlackBoardPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "HideBlackBoard: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(false);
	}
	
	// 显示禁止输入区
	public void ShowBlockInputBoard(int nType)
	{
		if ((nType < 0) || (nType >= m_BlockInputPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "ShowBlockInputBoard: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_BlockInputPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "ShowBlockInputBoard: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(true);
	}
	
	// 隐藏禁止输入区
	public void HideBlockInputBoard(int nType)
	{
		if ((nType < 0) || (nType >= m_BlockInputPanelList.Length)) {
			EditorLog.Error(LOG_SCOP, "HideBlockInputBoard: nType fail, nType=" + nType);
			return;
		}
		UIPanel Page = m_BlockInputPanelList[nType];
		if (Page == null) {
			EditorLog.Error(LOG_SCOP, "HideBlockInputBoard: _Page=null, nType=" + nType);
			return;
		}
		Page.gameObject.SetActive(false);
	}

	// 显示全屏事件
	public void ShowScreenEventBoard()
	{
		// The board is null until InitChild finds it, so calls made before init only log.
		if (m_ScreenEventBoard == null) {
			EditorLog.Error(LOG_SCOP, "ShowScreenEventBoard: m_ScreenEventBoard=null");
			return;
		}
		m_ScreenEventBoard.gameObject.SetActive(true);
	}

	// 隐藏全屏事件
	public void HideScreenEventBoard()
	{
		if (m_ScreenEventBoard == null) {
			EditorLog.Error(LOG_SCOP, "HideScreenEventBoard: m_ScreenEventBoard=null");
			return;
		}
		m_ScreenEventBoard.gameObject.SetActive(false);
	}

	
	// 隐藏所有提示框
	public void HideAllEffect()
	{
		// Every index of every group is walked, so before init this logs one error per slot.
		HideAllMessage();
		for (int i= 0; i < m_nTextPanelMaxNum; i++) {
			HideText(i);
		}
		for (int i = 0; i < m_nArrowPanelMaxNum; ++i) {
			HideArrow(i);
		}
		for (int i = 0; i < m_nFlyElfPanelMaxNum; ++i) {
			HideFlyElf(i);
		}
		for (int i = 0; i < m_nLightFramePanelMaxNum; ++i) {
			HideLightFrame(i);
		}
		for (int i = 0; i < m_nBlackBoardPanelMaxNum; ++i) {
			HideBlackBoard(i);
		}
		for (int i = 0; i < m_nBlockInputPanelMaxNum; ++i) {
			HideBlockInputBoard(i);
		}
		HideScreenEventBoard();
	}

	public void OnLevelLoaded()
	{
	}
	
	
	void Awake()
	{
	}

	void Start()
	{
		EditorLog.Log(LOG_SCOP, "Start");
		// Subscribing in Start must stay matched with UnRegister, which removes the same two
		// handlers in OnDestroy.
		Register();
	}

	void OnDestroy()
	{
		UnRegister();
	}

	void Register()
	{
		UIEventManager.OnClickEvent.GetEvent(m_sScreenEventBoardEventID).OnEvent += _OnClickScreenEventBoard;
		UIEventManager.OnClickEvent.GetEvent(TrainMessagePage.m_sNextBtnEventID).OnEvent += _OnClickMessageNextBtn;
	}

	void UnRegister()
	{
		UIEventManager.OnClickEvent.GetEvent(m_sScreenEventBoardEventID).OnEvent -= _OnClickScreenEventBoard;
		UIEventManager.OnClickEvent.GetEvent(TrainMessagePage.m_sNextBtnEventID).OnEvent -= _OnClickMessageNextBtn;
	}

	void Update()
	{
		// Until m_bInit is set, each frame retries Init and skips the fade tick. Init leaves the
		// flag false while a level is loading or InitUI fails, so the retry continues on the next
		// frame.
		if (!m_bInit) {
			Init();
			return;
		}
		
		_OnTickMessageFadeinTimer();
	}

	void InitFromResource()
	{
	}

	void Init()
	{
		if (Application.isLoadingLevel) {
			return;
		}

		if (!InitUI()) {
			return;
		}
		
		m_bInit = true;
	}
	
	bool InitUI()
	{
		// A false result from any step leaves m_bInit false, so the next Update repeats the whole
		// sequence, including the prefab load. On success the root object is deactivated.
		if (_LoadPrefabAtMain(m_sPrefabID)) {
			// 查找控件
			if (!InitChild()) {
				return false;
			}
			UIPanel pPanel;
			if (!UIPageBase.FindPanel(out pPanel, m_sPanelID)) {
				return false;
			}
			m_PanelGameObject.SetActive(false);
		} else {
			return false;
		}

		return true;
	}

	// 初始化子元素
	bool InitChild()
	{
		// New pages are created on every call, so a retry after a partial failure replaces the
		// pages made the last time.
		for (int i = 0; i < m_nTrainMessagePageMaxNum; ++i) {
			m_TrainMessagePageList[i] = new TrainMessagePage(i);
			if (!m_TrainMessagePageList[i].Init()) {
				return false;
			}
		}

		// 提示性文字
		for (int i = 0; i < m_nTextPanelMaxNum; ++i) {
			// Each text panel must also own a "Label" child, because ShowText writes into it.
			string sPageID = m_sTextPanelID + i;
			// An early return leaves later arrays partly filled, with the rest still null.
			if (!UIPageBase.FindPanel(out m_TextPanelList[i], sPageID)) {
				return false;
			}

			UILabel pLabel;
			if (!UIPageBase.FindChildLabel(m_TextPanelList[i], out pLabel, "Label")) {
				EditorLog.Error(LOG_SCOP, "InitChild: _Label=null, i=" + i);
				return false;
			}
		}

		// 箭头
		for (int i = 0; i < m_nArrowPanelMaxNum; ++i) {
			string sPageID = m_sArrowPanelID + i;
			if (!UIPageBase.FindPanel(out m_ArrowPanelList[i], sPageID)) {
				return false;
			}
		}
		
		// 小精灵
		for (int i = 0; i < m_nFlyElfPanelMaxNum; ++i) {
			string sPageID = m_sFlyElfPanelID + i;
			if (!UIPageBase.FindPanel(out m_FlyElfPanelList[i], sPageID)) {
				return false;
			}
		}
		
		// 白光框框
		for (int i = 0; i < m_nLightFramePanelMaxNum; ++i) {
			string sPageID = m_sLightFramePanelID + i;
			if (!UIPageBase.FindPanel(out m_LightFramePanelList[i], sPageID)) {
				return false;
			}
		}
		
		// 黑幕
		for (int i = 0; i < m_nBlackBoardPanelMaxNum; ++i) {
			string sPageID = m_sBlackBoardPanelID + i;
			if (!UIPageBase.FindPanel(out m_BlackBoardPanelList[i], sPageID)) {
				return false;
			}
		}
		
		// 禁用输入区
		for (int i = 0; i < m_nBlockInputPanelMaxNum; ++i) {
			string sPageID = m_sBlockInputPanelID + i;
			if (!UIPageBase.FindPanel(out m_BlockInputPanelList[i], sPageID)) {
				return false;
			}
		}
		
		// 全屏事件
		if (!UIPageBase.FindPanel(out m_ScreenEventBoard, m_sScreenEventBoardID)) {
			return false;
		}
		
		return true;
	}
	
	void OnGUI()
	{

	}
	
	// 对话框单击
	void _OnClickScreenEventBoard()
	{
		if (m_bDebugLog) {
			EditorLog.Log(LOG_SCOP, "_OnClickScreenEventBoard");
		}
		
		// Traced through a click mid-fade: _ForceFinishFadein sets each page's flag, and the next
		// tick fills the lines, shows the next button and disables the timer. Only a later click
		// reaches the hide-and-advance path below.
		if (_IsShowMessage() && m_MessageFadeInTimer.IsEnable()) {
			_ForceFinishFadein();
			return;
		}
		
		// The dialogue and the board are hidden before NextCommand so that the next command starts
		// from a cleared overlay.
		HideAllMessage();
		HideScreenEventBoard();
		TrainManager.GetInstance().NextCommand();
	}

	// 是否显示全屏事件
	bool _IsShowScreenEventBoard()
	{
		// This reads m_ScreenEventBoard without a null check, so it relies on InitChild having
		// found it.
		return m_ScreenEventBoard.gameObject.activeSelf;
	}
	
	// 对话淡入定时器
	void _OnTickMessageFadeinTimer()
	{
		// Every page is asked to advance, but the fade methods return false for a page whose panel
		// is inactive, so only shown pages progress.
		if (m_MessageFadeInTimer.IsEnable())
		{
			// 逐个消息框淡入
			for (int i = 0; i < m_nTrainMessagePageMaxNum; ++i) {
				TrainMessagePage Page = m_TrainMessagePageList[i];
				if (Page == null) {
					// A null page ends the whole tick rather than skipping that page.
					return;
				}
				
				// 进度条已满
				bool bFinish = false;
				if (m_bEnableFadeinByPixel)
				{
					// The first page that reports completion disables the timer. The loop still
					// finishes the remaining pages in this tick.
					bFinish = Page.MessageFadeinByPixel();
				} else {
					bFinish = Page.MessageFadeinByChar();
				}
				if (bFinish) {
					m_MessageFadeInTimer.EnableTimer(false, 0f, false);
					
					// debug自动点击下一步
					if (TrainManager.GetInstance().m_bDebugAutoPlay) {
						if (m_bDebugLog) {
							EditorLog.Log(LOG_SCOP, "_OnTickMessageFadeinTimer: m_bDebugAutoPlay");
						}
						// Auto-play advances as if the next button were pressed, which hides every
						// page, so later pages in this loop see inactive panels and return false.
						_OnClickMessageNextBtn();
					}
				}
			}
		}
	}
	
	// 单击下一步按钮
	void _OnClickMessageNextBtn()
	{
		EditorLog.Log(LOG_SCOP, "_OnClickMessageNextBtn");
		
		// The board is hidden only if it is active. The messages are hidden and the next command
		// is requested either way.
		if (_IsShowScreenEventBoard()) {
			HideScreenEventBoard();
		}
		
		HideAllMessage();
		TrainManager.GetInstance().NextCommand();
	}
	
	// 强制完成淡入
	void _ForceFinishFadein()
	{
		// This only sets each page's flag. The lines are actually filled in on the next fade tick.
		for (int i = 0; i < m_nTrainMessagePageMaxNum; ++i) {
			TrainMessagePage Page = m_TrainMessagePageList[i];
			if (Page == null) {
				EditorLog.Error(LOG_SCOP, "_ForceFinishFadein: _Page=null, i=" + i);
				return;
			}
			
			Page.ForceFinishFadein();
		}
	}
	
	// 有消息框显示？
	bool _IsShowMessage()
	{
		// The result is true as soon as any page reports visible. A null slot logs and returns
		// false.
		for (int i = 0; i < m_nTrainMessagePageMaxNum; ++i) {
			TrainMessagePage Page = m_TrainMessagePageList[i];
			if (Page == null) {
				EditorLog.Error(LOG_SCOP, "_IsShowMessage: _Page=null, i=" + i);
				return false;
			}
			
			if (Page.IsVisible()) {
				return true;
			}
		}
		return false;
	}
}
