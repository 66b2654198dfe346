/*
 * Adds optional debug hooks to the login screen's UI events and answers test button presses by
 * opening common UI panels with fixed test data. A set of private boolean flags, all false as
 * initialized, decides which hooks exist. Register subscribes click and long-press handlers by
 * widget path for each enabled flag, and UnRegister removes the same ones, so both must run with
 * the same flag values. The three DebugBy methods test the flags in a fixed order and let the
 * first enabled one act. The message-box handlers re-queue boxes to form a chain, and m_nDebugStep
 * is one counter shared by the tip cycle, the message-box cycle and the long-press handler.
 */
using Peldevio;
using UI;
using EntityLibrary;

/// <summary>
/// An instance holds only its flags and step counter. Every UI action goes through
/// CommonUIManager.GetInstance() or the static UIEventManager and UIManager, and nothing in this
/// class assigns the private flags after initialization, so turning a feature on means editing its
/// initializer.
/// </summary>
public class LoginDebug
{
	//LOG
	private const string LOG_SCOP = "LoginDebug";

	//================
	//Log
	private bool m_bDebugLog = false;

	//================
	//MsgBox
	private bool m_bIsDebugMsgBox = false;

	//Menu
	private bool m_bIsDebugMenu = false;

	//SystemSetting
	private bool m_bIsDebuSystemSetting = false;

	//================
	//TipUI
	private bool m_bIsDebugTip = false;

	//================
	//BuyActionUI
	private bool m_bIsDebugBuyAP = false;

	//================
	//BuyCoinUI
	private bool m_bIsDebugBuyCoin = false;

	//================
	//SoundManager
	private bool m_bIsDebugSound = false;

	//================
	//TrainManager
	private bool m_bIsDebugTrain = false;

	//================
	//FightResult
	public static bool m_bIsDebugFightResult = false;

	//================
	//WaitUI
	private bool m_bIsDebugWaitUI = false;

	//================
	// debug step
	private int	m_nDebugStep;

	//////////////////////////////////////////////////////////////////////////
	//init
	public void Init()
	{

	}

	//deinit
	public void DeInit()
	{
	}

	//================
	// register
	public void Register()
	{
		// All logging in this class is gated by m_bDebugLog, including the PeldevioDebug.Error
		// calls in the default cases further down, so with it off those unexpected values pass
		// silently.
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "Register, start");
		}

		//msgbox
		if (m_bIsDebugMsgBox)
		{
			// Each GetEvent key is a panel name and a widget name joined by a dot. The same key
			// and handler pairs appear in UnRegister, so a key changed in one place but not the
			// other would leave a handler attached after UnRegister.
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.CancelButton").OnEvent += _OnClickOKUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.OKButton").OnEvent += _OnClickOKUIOkButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKBigUIPanel.CancelButton").OnEvent += _OnClickOKBigUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKBigUIPanel.OKButton").OnEvent += _OnClickOKBigUIOkButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKIconUIPanel.CancelButton").OnEvent += _OnClickOKIconUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKIconUIPanel.OKButton").OnEvent += _OnClickOKIconUIOkButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.CancelButton").OnEvent += _OnClickYNUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += _OnClickYNUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += _OnClickYNUINoButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNBigUIPanel.CancelButton").OnEvent += _OnClickYNBigUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNBigUIPanel.YesButton").OnEvent += _OnClickYNBigUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNBigUIPanel.NoButton").OnEvent += _OnClickYNBigUINoButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.CancelButton").OnEvent += _OnClickYNIconUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent += _OnClickYNIconUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent += _OnClickYNIconUINoButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.CancelButton").OnEvent += _OnClickYNRankUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.YesButton").OnEvent += _OnClickYNRankUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.NoButton").OnEvent += _OnClickYNRankUINoButton;
		}

		//menu
		if (m_bIsDebugMenu)
		{
			// ClipViewPanel.CloneItem is a list item shared by every menu page, so the one option
			// handler receives taps for all menus and tells them apart by the current menu type
			// and the touched item's custom data id.
			UIEventManager.OnClickEvent.GetEvent("CommonMenuUIPanel.CancelButton").OnEvent += _OnClickMenuUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("ClipViewPanel.CloneItem").OnEvent += _OnClickMenuUIOptionButton;
		}

		//setting
		if (m_bIsDebuSystemSetting)
		{
			UIEventManager.OnClickEvent.GetEvent("SystemSettingUIPanel.CancelButton").OnEvent += _OnClickSettingUIBackButton;
		}

		//buyap
		if (m_bIsDebugBuyAP)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent += _OnClickBuyApUIBackButton;
		}

		//buycoin
		if (m_bIsDebugBuyCoin)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyCoinUIBtnPanel.CancelButton").OnEvent += _OnClickBuyCoinUIBackButton;
		}

		//tip
		if (m_bIsDebugTip)
		{
			// Both a long press and a plain click are hooked on the same login button. The long
			// press drives the tip cycle through m_nDebugStep, while the click only logs.
			UIEventManager.OnLongPressEvent.GetEvent("LoginUIPanel.FBButton").OnEvent += _OnLongPressSignUpButton;
			UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.FBButton").OnEvent += _OnClickSignUpButton;
		}

		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "Register, end");
		}
	}

	/// <summary>
	/// Mirrors Register block for block, using -= with the same keys and handlers. It detaches
	/// exactly what Register attached only if every flag still holds the value it had when Register
	/// ran.
	/// </summary>
	public void UnRegister()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "UnRegister, start");
		}

		//msgbox
		if (m_bIsDebugMsgBox)
		{
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.CancelButton").OnEvent -= _OnClickOKUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.OKButton").OnEvent -= _OnClickOKUIOkButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKBigUIPanel.CancelButton").OnEvent -= _OnClickOKBigUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKBigUIPanel.OKButton").OnEvent -= _OnClickOKBigUIOkButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKIconUIPanel.CancelButton").OnEvent -= _OnClickOKIconUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxOKIconUIPanel.OKButton").OnEvent -= _OnClickOKIconUIOkButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.CancelButton").OnEvent -= _OnClickYNUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= _OnClickYNUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= _OnClickYNUINoButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNBigUIPanel.CancelButton").OnEvent -= _OnClickYNBigUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNBigUIPanel.YesButton").OnEvent -= _OnClickYNBigUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNBigUIPanel.NoButton").OnEvent -= _OnClickYNBigUINoButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.CancelButton").OnEvent -= _OnClickYNIconUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent -= _OnClickYNIconUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent -= _OnClickYNIconUINoButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.CancelButton").OnEvent -= _OnClickYNRankUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.YesButton").OnEvent -= _OnClickYNRankUIYesButton;
			UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.NoButton").OnEvent -= _OnClickYNRankUINoButton;
		}

		//menu
		if (m_bIsDebugMenu)
		{
			UIEventManager.OnClickEvent.GetEvent("CommonMenuUIPanel.CancelButton").OnEvent -= _OnClickMenuUIBackButton;
			UIEventManager.OnClickEvent.GetEvent("ClipViewPanel.CloneItem").OnEvent -= _OnClickMenuUIOptionButton;
		}

		//setting
		if (m_bIsDebuSystemSetting)
		{
			UIEventManager.OnClickEvent.GetEvent("SystemSettingUIPanel.CancelButton").OnEvent -= _OnClickSettingUIBackButton;
		}

		//buyap
		if (m_bIsDebugBuyAP)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyActionUIBtnPanel.CancelButton").OnEvent -= _OnClickBuyApUIBackButton;
		}

		//buycoin
		if (m_bIsDebugBuyCoin)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyCoinUIBtnPanel.CancelButton").OnEvent -= _OnClickBuyCoinUIBackButton;
		}

		//tip
		if (m_bIsDebugTip)
		{
			UIEventManager.OnLongPressEvent.GetEvent("LoginUIPanel.FBButton").OnEvent -= _OnLongPressSignUpButton;
			UIEventManager.OnClickEvent.GetEvent("LoginUIPanel.FBButton").OnEvent -= _OnClickSignUpButton;
		}

		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "UnRegister, end");
		}
	}

	//================
	// debug function
	public bool DebugByCancelButton()
	{
		// Flags are tested in a fixed order and only the first enabled one acts. With several
		// flags on, the tip branch wins, and the message-box cycle below never runs from this
		// button.
		if (m_bIsDebugTip)
		{
			// m_nDebugStep walks 0, 1, 2 and then wraps, so every fourth press shows nothing.
			// Trace from 0: the item tip (counter becomes 1), the equip tip (2), the second equip
			// tip (3), then nothing while the default resets it (back to 0).
			switch (m_nDebugStep)
			{
				case 0:
					{
						// The equip tips here take other ids than the long-press handler passes
						// for the same three tips.
						CommonUIManager.GetInstance().GetTipUI().ShowItemTipUI(1);
					}
					break;
				case 1:
					{
						CommonUIManager.GetInstance().GetTipUI().ShowEquipTipUI(201);
					}
					break;
				case 2:
					{
						CommonUIManager.GetInstance().GetTipUI().ShowEquip2TipUI(3, 4);
					}
					break;
				default:
					{
						// The value is -1 rather than 0 because the increment after the switch
						// always runs, and it brings the counter back to 0.
						m_nDebugStep = -1;
					}
					break;
			}

			// This counter is shared with _OnLongPressSignUpButton, so Cancel presses and long
			// presses advance the same cycle.
			m_nDebugStep++;

			return true;
		}

		//msgbox
		if (m_bIsDebugMsgBox)
		{
			// This is the same 0 to 2 cycle with a blank fourth press, reusing the shared counter.
			// Each step queues a YES/NO icon box, and the steps differ only in their icon names
			// and the last argument (0, 32, 64).
			switch (m_nDebugStep)
			{
				case 0:
					{
						CommonUIManager.GetInstance().AddIconMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON, "test title", "test content", "HM01_BY01T01", "HM01_BY01T01", "test name", "icon", 0);
					}
					break;
				case 1:
					{
						CommonUIManager.GetInstance().AddIconMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON, "test title", "test content", "IC_Arche01", "IC_Arche06", "test name", "icon", 32);
					}
					break;
				case 2:
					{
						// Step 2 passes string.Empty for the second icon name while the first is
						// set.
						CommonUIManager.GetInstance().AddIconMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON, "test title", "test content", "IC_Degree01", string.Empty, "test name", "icon", 64);
					}
					break;
				default:
					{
						m_nDebugStep = -1;
					}
					break;
			}

			m_nDebugStep++;

			return true;
		}

		//menu
		if (m_bIsDebugMenu)
		{
			// Menu, setting, buy-AP and buy-coin open their panel on every press with no step
			// counter. The menu and setting panels open at their EMT_MAIN page.
			CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_MAIN);
			return true;
		}

		//setting
		if (m_bIsDebuSystemSetting)
		{
			CommonUIManager.GetInstance().GetSettingUI().ShowMenuUI(SystemSettingUI.EMenuType.EMT_MAIN);
			return true;
		}

		//buy ap
		if (m_bIsDebugBuyAP)
		{
			CommonUIManager.GetInstance().GetBuyActionUI().ShowUI();
			return true;
		}

		//buy coin
		if (m_bIsDebugBuyCoin)
		{
			CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI();
			return true;
		}

		//sound
		if (m_bIsDebugSound)
		{
			// Sound and train claim the press and return true without acting, which still stops
			// the flags after them from being tested.
			return true;
		}

		//train
		if (m_bIsDebugTrain)
		{
			return true;
		}

		// False means none of the flags tested above is set. This method never reads
		// m_bIsDebugWaitUI or m_bIsDebugFightResult.
		return false;
	}

	/// <summary>
	/// The test order here is tip, msgbox, menu, buy-AP, buy-coin, sound, train, fight result, then
	/// wait UI. The system setting flag is not tested, so with only that flag set the method
	/// returns false.
	/// </summary>
	public bool DebugByEnterButton()
	{
		if (m_bIsDebugTip)
		{
			return true;
		}

		if (m_bIsDebugMsgBox)
		{
			// Starts the EFT_LOGIN_LOOP chain. Each OK or Yes handler that reads EFT_LOGIN_LOOP
			// from its box's function getter queues the next style with the same function type.
			// Trace: OK, big OK, YES/NO, big YES/NO, icon YES/NO, rank YES/NO, then OK again. The
			// chain only ends when a Back or No button is pressed, because those handlers queue
			// nothing.
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, "test title", "test content", 0);
			return true;
		}

		//menu
		if (m_bIsDebugMenu)
		{
			return true;
		}

		//buy ap
		if (m_bIsDebugBuyAP)
		{
			return true;
		}

		//buy coin
		if (m_bIsDebugBuyCoin)
		{
			return true;
		}

		//sound
		if (m_bIsDebugSound)
		{
			return true;
		}

		//train
		if (m_bIsDebugTrain)
		{
			// On Enter, the train flag only enables training. The sign-up button sets the program
			// flag instead.
			TrainManager.GetInstance().EnableTrain(true);
			return true;
		}

		// This branch has no return, so after queuing the nine ids control moves on to the wait-UI
		// test. Unless that flag is also set, the method returns false even though entries were
		// added. The flag is public and static, so code outside an instance can switch it.
		if (m_bIsDebugFightResult)
		{
			// Ids 1 to 3 are added to each of the scholarship, item and achievement lists, in that
			// order.
			CommonUIManager.GetInstance().AddMsgboxScholarshipIDList(1);
			CommonUIManager.GetInstance().AddMsgboxScholarshipIDList(2);
			CommonUIManager.GetInstance().AddMsgboxScholarshipIDList(3);
			CommonUIManager.GetInstance().AddMsgboxItemIDList(1);
			CommonUIManager.GetInstance().AddMsgboxItemIDList(2);
			CommonUIManager.GetInstance().AddMsgboxItemIDList(3);
			CommonUIManager.GetInstance().AddMsgboxAchievementIDList(1);
			CommonUIManager.GetInstance().AddMsgboxAchievementIDList(2);
			CommonUIManager.GetInstance().AddMsgboxAchievementIDList(3);
		}

		if (m_bIsDebugWaitUI)
		{
			// The wait UI is null-checked before ShowUI, and the press is claimed whether or not
			// it exists.
			if (null != CommonUIManager.GetInstance().GetWaitUI())
			{
				CommonUIManager.GetInstance().GetWaitUI().ShowUI();
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// The test order here is tip, msgbox, menu, buy-AP, buy-coin, sound, then train. The setting,
	/// fight-result and wait-UI flags are not tested, so any of them alone yields false.
	/// </summary>
	public bool DebugBySignUpButton()
	{
		if (m_bIsDebugTip)
		{
			return true;
		}

		if (m_bIsDebugMsgBox)
		{
			//OK
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, "test title", "一二三四五六七八一二三四五六七八一二三四五六七八一二三四五六七八", 0);
			// One press queues twelve boxes: plain, big and icon OK, then plain, big and icon
			// YES/NO plus rank, all with last argument 0. Next come a plain OK box with 0 and the
			// four YES/NO styles again with 16. Every box uses EFT_NOTHING, so the EFT_LOGIN_LOOP
			// cases in the handlers below queue nothing for them.
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG, "test title", "test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 0);
			// Icon boxes on this path pass string.Empty for the seventh argument, where
			// DebugByCancelButton passes a name.
			CommonUIManager.GetInstance().AddIconMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_ICON, "test title", "一二三四五六七八一二三四五六七八一二三四五六七八一二三四五六七八", "BTN_N07", "BTN_N07", string.Empty, "icon", 0);

			//YN
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, "test title", "一二三四五六七八一二三四五六七八一二三四五六七八一二三四五六七八", 0);
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_BIG, "test title", "test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 0);
			CommonUIManager.GetInstance().AddIconMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON, "test title", "一二三四五六七八", "BTN_N07", "BTN_N07", string.Empty, "icon", 0);
			// 12u and 34566 are fixed test values for the rank box. The u suffix makes the first
			// one an unsigned literal for that parameter.
			CommonUIManager.GetInstance().AddRankMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK, "test title", 12u, 34566, ERankType.ERT_SINGLE_PLAYER_SCORE, 0);

			//OK_32
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, "test title", "一二三四五六七八一二三四五六七八一二三四五六七八一二三四五六七八", 0);
			//YN_32
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, "test title", "一二三四五六七八一二三四五六七八一二三四五六七八一二三四五六七八", 16);
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_BIG, "test title", "test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 16);
			CommonUIManager.GetInstance().AddIconMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON, "test title", "一二三四五六七八", "BTN_N07", "BTN_N07", string.Empty, "icon", 16);
			CommonUIManager.GetInstance().AddRankMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK, "test title", 12u, 34566, ERankType.ERT_SINGLE_PLAYER_SCORE, 16);

			return true;
		}

		//menu
		if (m_bIsDebugMenu)
		{
			return true;
		}

		//buy ap
		if (m_bIsDebugBuyAP)
		{
			return true;
		}

		//buy coin
		if (m_bIsDebugBuyCoin)
		{
			return true;
		}

		//sound
		if (m_bIsDebugSound)
		{
			return true;
		}

		//train
		if (m_bIsDebugTrain)
		{
			// On the sign-up button, the train flag sets the EPFT_TEST program flag rather than
			// enabling training as Enter does.
			TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_TEST);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reports whether any feature flag is set, checking the static fight-result flag first.
	/// m_bDebugLog is not counted, so logging alone leaves this false.
	/// </summary>
	public bool IsDebug()
	{
		if (m_bIsDebugFightResult)
		{
			return true;
		}

		// Every flag that has a branch in the three DebugBy methods appears here, so IsDebug is
		// true exactly when at least one of those branches could run.
		if (m_bIsDebugMsgBox
		    || m_bIsDebugMenu
		    || m_bIsDebuSystemSetting
		    || m_bIsDebugTip
		    || m_bIsDebugBuyAP
		    || m_bIsDebugBuyCoin
		    || m_bIsDebugSound
		    || m_bIsDebugTrain
			|| m_bIsDebugWaitUI)
		{
			return true;
		}

		return false;
	}

	//////////////////////////////////////////////////////////////////////////
	//debug function for msgbox
	private void _OnClickOKUIBackButton()
	{
		// The Back handlers read the function type only to log it and queue nothing, which is what
		// lets Back end an EFT_LOGIN_LOOP chain.
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKUIBackButton, _eFunction=" + eFunction);
		}
	}

	private void _OnClickOKUIOkButton()
	{
		// The function type is read from the plain OK box's getter at click time. Only
		// EFT_LOGIN_LOOP leads to any action, and other types pass the switch untouched.
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKUIOkButton, _eFunction=" + eFunction);
		}

		//OK
		switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP:
				{
					// Chain link: the plain OK box leads to the big OK box.
					CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG, "test title", "test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 0);
				}
				break;
		}
	}

	private void _OnClickOKBigUIBackButton()
	{
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKBigUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKBigUIBackButton, _eFunction=" + eFunction);
		}
	}

	private void _OnClickOKBigUIOkButton()
	{
		// This reads the big OK box's own getter, so whether the chain advances depends on the
		// function type stored for the box type that was actually clicked.
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKBigUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKUIOkButton, _eFunction=" + eFunction);
		}

		//OK
		switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP:
				{
					// Chain link: the big OK box leads to the plain YES/NO box.
					CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, "test title", "test content", 0);
				}
				break;
		}
	}

	private void _OnClickOKIconUIBackButton()
	{
		// The icon OK box is not part of the EFT_LOGIN_LOOP chain. Both of its handlers only log
		// and read no function type.
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKIconUIOkButton");
		}
	}

	private void _OnClickOKIconUIOkButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKIconUIOkButton");
		}
	}

	private void _OnClickYNUIBackButton()
	{
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUIBackButton, _eFunction=" + eFunction);
		}
	}

	private void _OnClickYNUIYesButton()
	{
		// The plain YES/NO box's Yes reads the YES/NO getter, and on EFT_LOGIN_LOOP leads to the
		// big YES/NO box.
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUIYesButton, _eFunction=" + eFunction);
		}

		//OK
		switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP:
				{
					CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_BIG, "test title", "test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 0);
				}
				break;
		}
	}

	private void _OnClickYNUINoButton()
	{
		// The No handlers read the function type only inside the log call, so with logging off
		// they do nothing at all.
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUINoButton, func=" + CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction());
		}
	}

	private void _OnClickYNBigUIBackButton()
	{
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNBigUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNBigUIBackButton, _eFunction=" + eFunction);
		}
	}

	private void _OnClickYNBigUIYesButton()
	{
		// On EFT_LOGIN_LOOP, Yes on the big YES/NO box leads to the icon YES/NO box. That box
		// passes the same icon name twice and string.Empty for the seventh argument.
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNBigUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNBigUIYesButton, _eFunction=" + eFunction);
		}

		//OK
		switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP:
				{
					CommonUIManager.GetInstance().AddIconMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON, "test title", "test content", "BTN_N07", "BTN_N07", string.Empty, "icon", 0);
				}
				break;
		}
	}

	private void _OnClickYNBigUINoButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNBigUINoButton, func=" + CommonUIManager.GetInstance().GetMsgBoxUI().GetYNBigUIFunction());
		}
	}

	private void _OnClickYNIconUIBackButton()
	{
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNIconUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUIBackButton, _eFunction=" + eFunction);
		}
	}

	private void _OnClickYNIconUIYesButton()
	{
		// On EFT_LOGIN_LOOP, Yes on the icon box leads to the rank box, with the same fixed test
		// values the sign-up button uses.
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNIconUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUIYesButton, _eFunction=" + eFunction);
		}

		//OK
		switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP:
				{
					CommonUIManager.GetInstance().AddRankMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK, "test title", 12u, 34566, ERankType.ERT_SINGLE_PLAYER_SCORE, 0);
				}
				break;
		}
	}

	private void _OnClickYNIconUINoButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUINoButton, func=" + CommonUIManager.GetInstance().GetMsgBoxUI().GetYNIconUIFunction());
		}
	}

	private void _OnClickYNRankUIBackButton()
	{
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNRankUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUIBackButton, _eFunction=" + eFunction);
		}
	}

	private void _OnClickYNRankUIYesButton()
	{
		// Yes on the rank box closes the loop by queuing the plain OK box with EFT_LOGIN_LOOP,
		// whose OK handler starts the sequence again.
		MsgBoxUI.EFunctionType eFunction = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNRankUIFunction();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUIYesButton, _eFunction=" + eFunction);
		}

		//OK
		switch (eFunction)
		{
			case MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP:
				{
					CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LOGIN_LOOP, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, "test title", "test content", 0);
				}
				break;
		}
	}

	private void _OnClickYNRankUINoButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUINoButton, func=" + CommonUIManager.GetInstance().GetMsgBoxUI().GetYNRankUIFunction());
		}
	}

	//////////////////////////////////////////////////////////////////////////
	//debug function for sub menu
	private void _OnClickMenuUIBackButton()
	{
		// On Back in the common menu, only EMT_MAIN is matched, and even that does nothing. Any
		// other menu type logs an error and returns.
		CommonMenuUI.EMenuType eMenuType = CommonUIManager.GetInstance().GetMenuUI().GetMenuType();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickMenuUIBackButton, eMenuType=" + eMenuType);
		}

		switch (eMenuType)
		{
			case CommonMenuUI.EMenuType.EMT_MAIN:
				{
				}
				break;
			default:
				{
					if (m_bDebugLog)
					{
						PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, eMenuType error, eMenuType=" + eMenuType);
					}
					return;
				}
		}
	}

	private void _OnClickMenuUIOptionButton()
	{
		CommonMenuUI.EMenuType eMenuType = CommonUIManager.GetInstance().GetMenuUI().GetMenuType();
		// The option id comes from the custom data of the touched clone item, not from the event
		// itself, so this handler depends on UIManager still holding that touch when it runs.
		int nOptionType = UIManager.GetCurrentTouchCustomDataID();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickMenuUIOptionButton, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
		}

		switch (eMenuType)
		{
			case CommonMenuUI.EMenuType.EMT_MAIN:
				{
					//check
					switch ((CommonMenuUI.EOptionTypeMain)nOptionType)
					{
						// Casting the int to the option enum of each menu never throws, and ids
						// with no case fall to default, which logs and returns. Account bind
						// queues a big YES/NO box with EFT_ACCOUT_BIND, and no handler here acts
						// on that type.
						case CommonMenuUI.EOptionTypeMain.EOTM_ACCOUNT_BIND:
							{
								//set data
								CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_ACCOUT_BIND, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_BIG, "test title", "帳號綁定test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 0);
							}
							break;
						// The logout option, like contact under EMT_OTHER, is matched but does
						// nothing.
						case CommonMenuUI.EOptionTypeMain.EOTM_LOGOUT:
							{
							}
							break;
						// Other opens the EMT_OTHER menu, whose item taps come back through this
						// same handler under the next case.
						case CommonMenuUI.EOptionTypeMain.EOTM_OTHER:
							{
								//set data
								CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_OTHER);
							}
							break;
						default:
							{
								if (m_bDebugLog)
								{
									PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, _nOptionType error, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
								}
								return;
							}
					}
				}
				break;
			case CommonMenuUI.EMenuType.EMT_OTHER:
				{
					switch ((CommonMenuUI.EOptionTypeOther)nOptionType)
					{
						// Help opens EMT_HELP, whose items are handled one case further down.
						case CommonMenuUI.EOptionTypeOther.EOTO_HELP:
							{
								//set data
								CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_HELP);
							}
							break;
						case CommonMenuUI.EOptionTypeOther.EOTO_CONTACT:
							{
							}
							break;
						case CommonMenuUI.EOptionTypeOther.EOTO_PRIVATE:
							{
								//set data
								CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG, "test title", "隱私條款test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 0);
							}
							break;
						case CommonMenuUI.EOptionTypeOther.EOTO_CAST:
							{
								//set data
								CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG, "test title", "開發人員test content 1\n 2\n3\n4\n5\n6\n7\n8\n9\n10\n1\n2\n3\n4\n5\n6\n7\n8\n9\n10", 0);
							}
							break;
						default:
							{
								if (m_bDebugLog)
								{
									PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, _nOptionType error, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
								}
								return;
							}
					}
				}
				break;
			case CommonMenuUI.EMenuType.EMT_HELP:
				{
					switch ((CommonMenuUI.EOptionTypeHelp)nOptionType)
					{
						// All eight help options share one path. TransHelpSubMenuType converts the
						// option id into an int, which is then cast to EMenuType and shown as the
						// next menu.
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_1:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_2:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_3:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_4:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_5:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_6:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_7:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_8:
							{
								//set data
								int nNewType = CommonUIManager.GetInstance().GetMenuUI().TransHelpSubMenuType(nOptionType);
								if (m_bDebugLog)
								{
									PeldevioDebug.Log(LOG_SCOP, "_OnClickMenuUIBackButton, _nNewType=" + nNewType);
								}
								CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI((CommonMenuUI.EMenuType)nNewType);
							}
							break;
						default:
							{
								if (m_bDebugLog)
								{
									PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, _nOptionType error, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
								}
								return;
							}
					}

				}
				break;
			// Inside any of the eight help sub menus, a tapped item calls ShowHelpUI with the
			// current menu type and the raw option id rather than opening another menu.
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_1:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_2:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_3:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_4:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_5:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_6:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_7:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_8:
				{
					//test
					CommonUIManager.GetInstance().GetMenuUI().ShowHelpUI(eMenuType, nOptionType);
				}
				break;
			// Menu types with no case here log an error and return without changing any UI.
			default:
				{
					if (m_bDebugLog)
					{
						PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIOptionButton, eMenuType error, eMenuType=" + eMenuType);
					}
					return;
				}
		}
	}

	private void _OnClickSettingUIBackButton()
	{
		// Back on the system setting main page reopens the common main menu, the same menu
		// DebugByCancelButton opens for the menu flag. Other setting pages only log an error.
		SystemSettingUI.EMenuType eMenuType =  CommonUIManager.GetInstance().GetSettingUI().GetMenuType();
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickSettingUIBackButton, eMenuType=" + eMenuType);
		}

		switch (eMenuType)
		{
			case SystemSettingUI.EMenuType.EMT_MAIN:
				{
					CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_MAIN);
				}
				break;
			default:
				{
					if (m_bDebugLog)
					{
						PeldevioDebug.Error(LOG_SCOP, "_OnClickSettingUIBackButton, eMenuType error, eMenuType=" + eMenuType);
					}
					return;
				}
		}
	}

	/// <summary>
	/// The buy-AP and buy-coin Back handlers only log and change no state.
	/// </summary>
	private void _OnClickBuyApUIBackButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickBuyApUIBackButton");
		}
	}

	private void _OnClickBuyCoinUIBackButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickBuyCoinUIBackButton");
		}
	}

	//////////////////////////////////////////////////////////////////////////
	//debug function for button
	private void _OnLongPressSignUpButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnLongPressSignUpButton");
		}

		// Runs the same three-tip cycle as the tip branch of DebugByCancelButton and shares its
		// counter, so long presses and Cancel presses interleave in one sequence. With the counter
		// at 1, a long press shows the equip tip with id 1 and moves it to 2. A following Cancel
		// then shows the second equip tip with 3 and 4.
		switch (m_nDebugStep)
		{
			case 0:
				{
					CommonUIManager.GetInstance().GetTipUI().ShowItemTipUI(1);
				}
				break;
			case 1:
				{
					CommonUIManager.GetInstance().GetTipUI().ShowEquipTipUI(1);
				}
				break;
			case 2:
				{
					CommonUIManager.GetInstance().GetTipUI().ShowEquip2TipUI(1, 1);
				}
				break;
			default:
				{
					m_nDebugStep = -1;
				}
				break;
		}

		m_nDebugStep++;

	}

	/// <summary>
	/// A plain click on the same button only logs; only the long press advances the tip cycle.
	/// </summary>
	private void _OnClickSignUpButton()
	{
		if (m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickSignUpButton");
		}
	}
}
