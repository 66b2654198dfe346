/*
 * Routes clicks in the town scene's shared menu, settings panel and message boxes to navigation
 * and account actions. Register subscribes each private handler to a named click event in
 * UIEventManager, and UnRegister removes the same set, so the two lists must stay paired. Each
 * handler reads either the open menu type or the function type stored on its message box variant.
 * It then switches on that value to open another menu, queue a message box, post a Facebook feed,
 * advance a training step, or log out and reconnect. The only state carried between handlers is
 * the help page type remembered when a help entry is chosen.
 */
using UnityEngine;
using Peldevio;
using UI;
using EntityLibrary;

//-----------------------------------------------------------------------------
public class TownUI
{
	/// <summary>
	/// Tag passed to every PeldevioDebug call here so log lines from this class can be filtered
	/// together.
	/// </summary>
	private const string LOG_SCOP = "TownUI";
	/// <summary>
	/// Menu type of the help page picked from the help list, converted from the touched option ID
	/// by TransHelpSubMenuType. _OnClickOKBigUIOkButton reopens this page when an EFT_SYSTEM_HELP
	/// box is dismissed. It starts at 0, so that path casts 0 to EMenuType if no help page has been
	/// picked yet.
	/// </summary>
	private int m_nHelpMenuTypeTemp = 0;
	/// <summary>
	/// Gates only the verbose per-click logs; error logs and the logs at the top of several
	/// handlers are written regardless.
	/// </summary>
	private bool m_bDebugLog = false;
	/// <summary>
	/// While false, DebugKeyControl returns at once and the F2 test messages are never queued.
	/// </summary>
	private bool m_bDebugEnableKeyControl = false;
	
	//-------------------------------------------------------------------------
	public TownUI()
	{
	}
	
	//-------------------------------------------------------------------------
	public void Init()
	{
	}
	
	//-------------------------------------------------------------------------
	public void DeInit()
	{
	}
	
	//-------------------------------------------------------------------------
	public void Register()
	{
		// menu ui
		UIEventManager.OnClickEvent.GetEvent("CommonMenuUIPanel.CancelButton").OnEvent += new UIEvent.OnEventHandler(_OnClickMenuUIBackButton);
		// All cloned option items share this one event name; which option was touched is read
		// later from the touch's custom data ID, not from the event itself.
		UIEventManager.OnClickEvent.GetEvent("ClipViewPanel.CloneItem").OnEvent += new UIEvent.OnEventHandler(_OnClickMenuUIOptionButton);
		
		// setting ui
		UIEventManager.OnClickEvent.GetEvent("SystemSettingUIPanel.CancelButton").OnEvent += new UIEvent.OnEventHandler(_OnClickSettingUIBackButton);
		
		// msqbox ui
		UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.OKButton").OnEvent += new UIEvent.OnEventHandler(_OnClickOKUIOkButton);
		// Each message box variant has its own event name and handler because each stores its
		// function type separately, read back through GetOKUIFunction, GetOKBigUIFunction and the
		// like.
		UIEventManager.OnClickEvent.GetEvent("MsgBoxOKBigUIPanel.OKButton").OnEvent += new UIEvent.OnEventHandler(_OnClickOKBigUIOkButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxOKIconUIPanel.OKButton").OnEvent += new UIEvent.OnEventHandler(_OnClickOKIconUIOkButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNUIYesButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNUINoButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNIconUIYesButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNIconUINoButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.YesButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNRankUIYesButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.NoButton").OnEvent += new UIEvent.OnEventHandler(_OnClickYNRankUINoButton);
		
	}
	
	//-------------------------------------------------------------------------
	public void UnRegister()
	{
		// menu ui
		UIEventManager.OnClickEvent.GetEvent("CommonMenuUIPanel.CancelButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickMenuUIBackButton);
		// Removal works with a freshly created delegate because C# delegates for the same method
		// on the same instance compare equal, and UIEvent's remove accessor subtracts it from the
		// underlying event.
		UIEventManager.OnClickEvent.GetEvent("ClipViewPanel.CloneItem").OnEvent -= new UIEvent.OnEventHandler(_OnClickMenuUIOptionButton);
		
		// setting ui
		UIEventManager.OnClickEvent.GetEvent("SystemSettingUIPanel.CancelButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickSettingUIBackButton);
		
		// msqbox ui
		UIEventManager.OnClickEvent.GetEvent("MsgBoxOKUIPanel.OKButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickOKUIOkButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxOKBigUIPanel.OKButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickOKBigUIOkButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxOKIconUIPanel.OKButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickOKIconUIOkButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNUIYesButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNUINoButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNIconUIYesButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNIconUINoButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.YesButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNRankUIYesButton);
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNRankUIPanel.NoButton").OnEvent -= new UIEvent.OnEventHandler(_OnClickYNRankUINoButton);
	}
	
	//-------------------------------------------------------------------------
	public void Update()
	{
		// debug key control
		DebugKeyControl();
	}
	
	//-------------------------------------------------------------------------
	/// menu ui
	//-------------------------------------------------------------------------
	private void _OnClickMenuUIBackButton()
	{
		// get menu type
		CommonMenuUI.EMenuType eMenuType = CommonUIManager.GetInstance().GetMenuUI().GetMenuType();
		PeldevioDebug.Log(LOG_SCOP, "_OnClickMenuUIBackButton, eMenuType=" + eMenuType);
		
		// trans type
		switch (eMenuType)
		{
			// Back from the main menu leaves the menu system through TownStage. Every other case
			// climbs one level: other goes to main, help goes to other, and any help page goes to
			// help.
			case CommonMenuUI.EMenuType.EMT_MAIN:
				TownStage.GetStage().ShowMainMenu(true);
				break;
			case CommonMenuUI.EMenuType.EMT_OTHER:
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_MAIN);
				break;
			case CommonMenuUI.EMenuType.EMT_HELP:
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_OTHER);
				break;
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_1:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_2:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_3:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_4:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_5:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_6:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_7:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_8:
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_HELP);
				break;
			// Any menu type not listed here is logged as an error, and the back press changes
			// nothing.
			default:
				PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, eMenuType error, eMenuType=" + eMenuType);
				break;
		}
	}
	
	
	//-------------------------------------------------------------------------
	private void _OnClickMenuUIOptionButton()
	{
		// get menu type
		CommonMenuUI.EMenuType eMenuType = CommonUIManager.GetInstance().GetMenuUI().GetMenuType();
		
		// get option type
		int nOptionType = UIManager.GetCurrentTouchCustomDataID();
		
		PeldevioDebug.Log(LOG_SCOP, "_OnClickMenuUIOptionButton, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
		
		// trans type
		switch (eMenuType)
		{
			case CommonMenuUI.EMenuType.EMT_MAIN:
				{
					// The same integer ID is read as EOptionTypeMain here, EOptionTypeOther under
					// EMT_OTHER and EOptionTypeHelp under EMT_HELP, so a touched item's meaning
					// depends on which menu is showing.
					switch ((CommonMenuUI.EOptionTypeMain)nOptionType)
					{
						// Account binding only queues a box saying the function is disabled; that
						// box's OK press isn't routed to a menu by _OnClickOKUIOkButton, whose
						// main-menu case matches EFT_DISABLE_ACCOUNT_BIND.
						case CommonMenuUI.EOptionTypeMain.EOTM_ACCOUNT_BIND:
							// show msgbox
							CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_DISABLE_ACCOUNT_BIND, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"), StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION"));
							break;
						// Logout does not happen here. It queues a yes/no box tagged
						// EFT_SYSTEM_LOGOUT; Yes runs the logout in _OnClickYNUIYesButton and No
						// returns to the main menu.
						case CommonMenuUI.EOptionTypeMain.EOTM_LOGOUT:
							// show msgbox
							CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_SYSTEM_LOGOUT, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SYSTEM_LOGOUT_COMFIRM_TITLE"), StringTranslator.GetText("SYSTEM_LOGOUT_COMFIRM"));
							break;
						case CommonMenuUI.EOptionTypeMain.EOTM_OTHER:
							CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_OTHER);
							break;
						default:
							PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, _nOptionType error, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
							break;
					}
				}
				break;
			case CommonMenuUI.EMenuType.EMT_OTHER:
				{
					switch ((CommonMenuUI.EOptionTypeOther)nOptionType)
					{
						case CommonMenuUI.EOptionTypeOther.EOTO_HELP:
							CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_HELP);
							break;
						case CommonMenuUI.EOptionTypeOther.EOTO_CONTACT:
							// show msgbox
							CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_DISABLE_CONTACT, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"), StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION"));
							break;
						// The private and cast entries use the big box style, whose OK handler
						// returns to the other menu for both function types.
						case CommonMenuUI.EOptionTypeOther.EOTO_PRIVATE:
							// show msgbox
							CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_DISABLE_PRIVATE, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG, StringTranslator.GetText("PRIVATE_LICENSE_TITLE"), StringTranslator.GetText("PRIVATE_LICENSE_CONTENT"));
							break;
						case CommonMenuUI.EOptionTypeOther.EOTO_CAST:
							// replace " \n"
							string sCastString = StringFunction.ReplaceNewLineChar(StringTranslator.GetText("CAST_CONTENT"));
							
							// show msgbox
							CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_SYSTEM_CAST, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG, StringTranslator.GetText("CAST_TITLE"), sCastString);
							break;
						default:
							PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, _nOptionType error, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
							break;
					}
				}
				break;
			case CommonMenuUI.EMenuType.EMT_HELP:
				{
					switch ((CommonMenuUI.EOptionTypeHelp)nOptionType)
					{
						// The option ID is converted and stored in m_nHelpMenuTypeTemp before
						// being cast to EMenuType. The stored value is therefore also the page the
						// big OK box restores after an EFT_SYSTEM_HELP message.
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_1:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_2:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_3:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_4:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_5:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_6:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_7:
						case CommonMenuUI.EOptionTypeHelp.EOTH_HELP_SUB_8:
							{
								// trans help sub menu type
								m_nHelpMenuTypeTemp = CommonUIManager.GetInstance().GetMenuUI().TransHelpSubMenuType(nOptionType);
								
								if (m_bDebugLog == true)
								{
									PeldevioDebug.Log(LOG_SCOP, "_OnClickMenuUIBackButton, m_nHelpMenuTypeTemp=" + m_nHelpMenuTypeTemp);
								}
								
								// show help ui
								CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI((CommonMenuUI.EMenuType)m_nHelpMenuTypeTemp);
							}
							break;
						default:
							PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIBackButton, _nOptionType error, eMenuType=" + eMenuType + ", _nOptionType=" + nOptionType);
							break;
					}
				}
				break;
			// Inside a help page the touched item is not a navigation option; the page type and
			// item ID are passed to ShowHelpUI, which displays that entry.
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_1:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_2:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_3:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_4:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_5:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_6:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_7:
			case CommonMenuUI.EMenuType.EMT_HELP_SUB_8:
				CommonUIManager.GetInstance().GetMenuUI().ShowHelpUI(eMenuType, nOptionType);
				break;
			default:
				PeldevioDebug.Error(LOG_SCOP, "_OnClickMenuUIOptionButton, eMenuType error, eMenuType=" + eMenuType);
				break;
		}
	}
	
	//-------------------------
	// logout
	//-------------------------
	
	//-------------------------------------------------------------------------
	private void _LogoutByQuit()
	{
		// The logout flag is saved before Shutdown, so it is written before the game stops.
		PeldevioDebug.Log(LOG_SCOP, "_LogoutByQuit");
		
		// save logout flag
		UserData.GetInstance().SaveLogoutFlag(true);
		
		Game.GetInstance().Shutdown();
	}
	
	//-------------------------------------------------------------------------
	private void _LogoutByReConnect()
	{
		PeldevioDebug.Log(LOG_SCOP, "_LogoutByReConnect");
		
		// The LoginStage flags are set before the stage change, so the login stage is entered with
		// m_bAccountLogout set and both login request flags cleared.
		LoginStage.GetStage().m_bAccountLogout = true;
		
		LoginStage.GetStage().m_bAotoLoginRequestion = false;
		LoginStage.GetStage().m_bSendLoginRequestion = false;

		// The client reconnects to the gateway address held by Game, and only then is the stage
		// switched to LoginStage.
		Game.Address kAddress = Game.GetInstance().GetGatewayAddress();
		
		Game.GetInstance().GetGameClient().Reconnect(kAddress.IP, kAddress.Port);
		
		Game.GetInstance().ChangeStage(LoginStage.GetStage());
	}
	
	//-------------------------------------------------------------------------
	/// setting ui
	//-------------------------------------------------------------------------
	private void _OnClickSettingUIBackButton()
	{
		// get current menu type
		SystemSettingUI.EMenuType eMenuType = CommonUIManager.GetInstance().GetSettingUI().GetMenuType();
		PeldevioDebug.Log(LOG_SCOP, "_OnClickSettingUIBackButton, eMenuType=" + eMenuType);
		
		// trans type
		switch (eMenuType)
		{
		// Only the settings main page is handled: backing out of it reopens the main menu, and any
		// other settings page type is logged as an error.
		case (SystemSettingUI.EMenuType.EMT_MAIN):
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_MAIN);
				break;
		default:
				PeldevioDebug.Error(LOG_SCOP, "_OnClickSettingUIBackButton, eMenuType error, eMenuType=" + eMenuType);
				break;
		}
	}
	
	//-------------------------------------------------------------------------
	/// msgbox ui
	//-------------------------------------------------------------------------
	private void _OnClickOKUIOkButton()
	{
		MsgBoxUI.EFunctionType eMsgBoxType = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKUIFunction();
		if (m_bDebugLog == true)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKUIOkButton, _eFunction=" + eMsgBoxType);
		}
		
		// Function types not listed here cause no navigation and, unlike in the menu handlers, no
		// error log.
		switch (eMsgBoxType)
		{
			case MsgBoxUI.EFunctionType.EFT_DISABLE_ACCOUNT_BIND:
			case MsgBoxUI.EFunctionType.EFT_DISABLE_LOGOUT:
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_MAIN);
				break;
			case MsgBoxUI.EFunctionType.EFT_DISABLE_CONTACT:
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_OTHER);
				break;
		}
	}
	
	//-------------------------------------------------------------------------
	private void _OnClickOKBigUIOkButton()
	{
		MsgBoxUI.EFunctionType eMsgBoxType = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKBigUIFunction();
		if (m_bDebugLog == true)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKBigUIOkButton, _eFunction=" + eMsgBoxType);
		}

		switch (eMsgBoxType)
		{
			case MsgBoxUI.EFunctionType.EFT_DISABLE_PRIVATE:
			case MsgBoxUI.EFunctionType.EFT_SYSTEM_CAST:
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_OTHER);
				break;
			// EFT_SYSTEM_HELP reopens the help page remembered in m_nHelpMenuTypeTemp, the one
			// chosen in _OnClickMenuUIOptionButton.
			case MsgBoxUI.EFunctionType.EFT_SYSTEM_HELP:
				if (m_bDebugLog == true)
				{
					PeldevioDebug.Log(LOG_SCOP, "_OnClickOKBigUIOkButton, m_nHelpMenuTypeTemp=" + m_nHelpMenuTypeTemp);
				}
				// show help ui
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI((CommonMenuUI.EMenuType)m_nHelpMenuTypeTemp);
				break;
		}
	}
	
	//-------------------------------------------------------------------------
	private void _OnClickOKIconUIOkButton()
	{
		MsgBoxUI.EFunctionType eMsgBoxType = CommonUIManager.GetInstance().GetMsgBoxUI().GetOKIconUIFunction();
		if (m_bDebugLog == true)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickOKIconUIOkButton, _eFunction=" + eMsgBoxType);
		}
		
		switch (eMsgBoxType)
		{
			// Item reward boxes advance the training flow through _HandleTrainGiveItem; other
			// function types are ignored.
			case MsgBoxUI.EFunctionType.EFT_ITEM_REWARD:
				_HandleTrainGiveItem();
				break;
		}
	}
	
	//-------------------------------------------------------------------------
	private void _OnClickYNUIYesButton()
	{
		MsgBoxUI.EFunctionType eMsgBoxType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		if (m_bDebugLog == true)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUIYesButton, _eFunction=" + eMsgBoxType);
		}
		
		switch (eMsgBoxType)
		{
			// Platform logout runs first, chosen by country build. _LogoutByReConnect then resets
			// login state and reconnects for every build, including builds with no case here.
			case MsgBoxUI.EFunctionType.EFT_SYSTEM_LOGOUT:
				// trans country
				switch (Client.GetCountryVersion())
				{
					case Client.ECountryVersion.ECV_CHINA:
						ELoginVersion eLoginVersion = Client.GetLoginVersion();
						// On the China build, only the AlviRo login version has its own logout
						// call.
						if (eLoginVersion == ELoginVersion.ELV_ALVIRO)
						{
							QuamezoPlugin.OpenAlviRoLogout();
						}
						break;
					// The Facebook session is closed only when Facebook login is available on this
					// client and the player chose it on the login stage.
					case Client.ECountryVersion.ECV_TAIWAN:
						// logout facebook
						if (Client.GetFacebookLogin() && (LoginStage.GetStage().ChooseFacebookLogin == true))
						{
							FacebookInterface.Logout();
						}
						break;
				}
				
				// relogin
				_LogoutByReConnect();
				break;
		}
	}

	//-------------------------------------------------------------------------
	private void _OnClickYNUINoButton()
	{
		MsgBoxUI.EFunctionType eMsgBoxType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		if (m_bDebugLog == true)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUIYesButton, func=" + eMsgBoxType);
		}
		
		switch (eMsgBoxType)
		{
			// Declining logout returns to the main menu; other yes/no function types do nothing.
			case MsgBoxUI.EFunctionType.EFT_SYSTEM_LOGOUT:
				CommonUIManager.GetInstance().GetMenuUI().ShowMenuUI(CommonMenuUI.EMenuType.EMT_MAIN);
				break;
		}
	}

	//-------------------------------------------------------------------------
	private void _OnClickYNIconUIYesButton()
	{
		MsgBoxUI.EFunctionType eMsgBoxType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNIconUIFunction();
		
		// trans func
		switch (eMsgBoxType)
		{
			// Both cases post a Facebook feed only when the player chose Facebook login and a town
			// player entity exists. If either check fails, the handler returns without posting.
			case MsgBoxUI.EFunctionType.EFT_ACHIVEMENT_COMPLETE:
				PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUIYesButton, EFT_ACHIVEMENT_COMPLETE");
				
				// check login type
				if (!LoginStage.GetStage().ChooseFacebookLogin)
				{
					return;
				}
				
				// check player entity
				if (TownStage.GetStage().TownPlayerEntity == null)
				{
					return;
				}
				
				// ShowMsgBoxArgu is read at click time, so the feed title is built from the
				// arguments of the box being answered. Its m_sContent fills the title template
				// along with the player name.
				MsgBoxUI.SShowMsgBoxArgu kShowMsgBoxArgu = CommonUIManager.GetInstance().GetMsgBoxUI().ShowMsgBoxArgu;
				
				// get title
				string sAchievementFbTitle = StringTranslator.GetText("ACHIVEMENT_FB_FEED_TITLE", TownStage.GetStage().TownPlayerEntity.PlayerName, kShowMsgBoxArgu.m_sContent);
				
				// get content
				string sAchievementFbContent = StringTranslator.GetText("ACHIVEMENT_FB_FEED_CONTENT", TownStage.GetStage().TownPlayerEntity.PlayerName);
				
				// facebook feed
				FacebookInterface.Feed(sAchievementFbTitle, sAchievementFbContent);
				break;
			
			// Same flow as the achievement case but with the scholarship text keys. The locals
			// need different names because all sections of one switch share a single scope in C#.
			case MsgBoxUI.EFunctionType.EFT_SCHOLARSHIP_COMPLETE:
				PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUIYesButton, EFT_SCHOLARSHIP_COMPLETE");
				
				// check login type
				if (!LoginStage.GetStage().ChooseFacebookLogin)
				{
					return;
				}
				
				// check player entity
				if (TownStage.GetStage().TownPlayerEntity == null)
				{
					return;
				}
				
				MsgBoxUI.SShowMsgBoxArgu kShowMsgBoxArgu2 = CommonUIManager.GetInstance().GetMsgBoxUI().ShowMsgBoxArgu;
				
				// get title
				string sScholarshipFbTitle = StringTranslator.GetText("SCHOLARSHIP_FB_FEED_TITLE", TownStage.GetStage().TownPlayerEntity.PlayerName, kShowMsgBoxArgu2.m_sContent);
				
				// get content
				string sScholarshipFbContent = StringTranslator.GetText("SCHOLARSHIP_FB_FEED_CONTENT", TownStage.GetStage().TownPlayerEntity.PlayerName);
				
				// facebook feed
				FacebookInterface.Feed(sScholarshipFbTitle, sScholarshipFbContent);
				break;
		}
	}

	//-------------------------------------------------------------------------
	private void _OnClickYNIconUINoButton()
	{
		
	}

	//-------------------------------------------------------------------------
	private void _OnClickYNRankUIYesButton()
	{
		MsgBoxUI.EFunctionType eMsgBoxType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNRankUIFunction();
		if (m_bDebugLog == true)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUIYesButton, _eFunction=" + eMsgBoxType);
		}
		
		// trans func
		switch (eMsgBoxType)
		{
			// Guarded like the achievement case, but the title comes from RankSystem, built from
			// the rank, score and rank type stored in the box arguments rather than from a text
			// key.
			case MsgBoxUI.EFunctionType.EFT_RANK:
				PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUIYesButton, EFT_RANK");
				
				// check login type
				if (!LoginStage.GetStage().ChooseFacebookLogin)
				{
					return;
				}
				
				// check player entity
				if (TownStage.GetStage().TownPlayerEntity == null)
				{
					return;
				}
				
				// get message box argu
				MsgBoxUI.SShowMsgBoxArgu kShowMsgBoxArgu = CommonUIManager.GetInstance().GetMsgBoxUI().ShowMsgBoxArgu;
				
				// get title
				string sRankFbTitle = Rank.RankSystem.GetInstance().GetFBFeedTitle(TownStage.GetStage().TownPlayerEntity.PlayerName, kShowMsgBoxArgu.m_nRank, kShowMsgBoxArgu.m_nScore, kShowMsgBoxArgu.m_eRankType);
				
				// get content
				string sRankFbContent = StringTranslator.GetText("RANK_FB_FEED_CONTENT", TownStage.GetStage().TownPlayerEntity.PlayerName);
				
				// facebook feed
				FacebookInterface.Feed(sRankFbTitle, sRankFbContent);
				break;
		}
	}

	//-------------------------------------------------------------------------
	private void _OnClickYNRankUINoButton()
	{
		// The No press on the rank box only logs, and only while debug logging is on; it triggers
		// no action.
		if (m_bDebugLog == true)
		{
			PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUINoButton, func=" + CommonUIManager.GetInstance().GetMsgBoxUI().GetYNRankUIFunction());
		}
	}
	
	//-------------------------------------------------------------------------
	private void _HandleTrainGiveItem()
	{
		// check train enable
		if (TrainManager.GetInstance().IsEnable() == false)
		{
			// Returning here leaves any awaited training step untouched when training is disabled.
			return;
		}
		
		// check flag
		if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_GIVE_ITEM_1)
		{
			TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_GIVE_ITEM_1);
		}
		
		// check flag
		if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_GIVE_ITEM_2)
		{
			TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_GIVE_ITEM_2);
		}
	}
	
	//-------------------------------------------------------------------------
	/// debug key control
	//-------------------------------------------------------------------------
	private void DebugKeyControl()
	{
		// check enable
		if (m_bDebugEnableKeyControl == false)
		{
			return;
		}
		
		// f2
		if (Input.GetKeyUp(KeyCode.F2))
		{
			// F2 queues one of each message kind so the box handlers above can be exercised: a
			// scholarship, an item, an achievement, and a rank box with fixed test values.
			CommonUIManager.GetInstance().AddMsgboxScholarshipIDList(1);
			CommonUIManager.GetInstance().AddMsgboxItemIDList(1);
			CommonUIManager.GetInstance().AddMsgboxAchievementIDList(1);
			CommonUIManager.GetInstance().AddRankMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_RANK, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK, "test title", 12, 34566, ERankType.ERT_SINGLE_PLAYER_SCORE, 16);
		}
	}
}
