/*
 * Runs the PK rival selection screen as one shared game stage. OnEnter resets state, hooks rank,
 * game and town component events and UI click events, requests ranking list 1 and loads the scene;
 * OnLeave detaches handlers and resets again. OnUpdate waits for the scene, caches the player's
 * town and rank entities, opens the UI, finds each label once and fills it, and retries the rival
 * slots and the top three ranking names every frame until their data arrives. A rival button
 * stores a slot index and queues a confirm box, and the shared Yes handler then either sends the
 * selection or leads the player through paying gems for arena energy. m_bUpdateRankingList and
 * m_bSelectingRival together keep the buttons locked between a request and its reply.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ClientComponents;
using EntityLibrary;
using Peldevio;

/*****************************************************
// 產生日期 : 2014/10/02
// Summary  : PK模式選後的PK對手畫面。
*****************************************************/
public class PKSelect : IGameStage
{
	/// <summary>
	/// Serves as the log scope and also as the scene name passed to Application.LoadLevel in
	/// OnEnter.
	/// </summary>
	private const string LOG_SCOP						= "PKSelect";
	
	/// <summary>
	/// OnUpdate opens the UI and sets this field. Release closes the UI but keeps the reference, so
	/// OnEnter destroys any leftover object. Unity's overloaded == treats a destroyed object as
	/// null, so OnUpdate opens the UI again afterwards.
	/// </summary>
	private GameObject					m_PKSelectUIGameObject			= null;
	
	/// <summary>
	/// OnEnter fetches these components. Release does not clear them, so OnLeave can still detach
	/// its handlers after calling Release.
	/// </summary>
	private GameComponent				m_GameComponent					= null;
	private RankComponent				m_RankComponent					= null;
	private TownComponent				m_TownComponent					= null;
	
	/// <summary>
	/// OnUpdate fills these lazily. Label1 shows arena energy, 2 and 8 show fixed texts, 3 shows
	/// rank, 4 shows PK score, 5 to 7 show the top three names of ranking list 1, and 9 shows the
	/// last PK report.
	/// </summary>
	private UILabel						m_Label1 						= null;
	private UILabel						m_Label2 						= null;
	private UILabel						m_Label3 						= null;
	private UILabel						m_Label4 						= null;
	private UILabel						m_Label5 						= null;
	private UILabel						m_Label6 						= null;
	private UILabel						m_Label7 						= null;
	private UILabel						m_Label8 						= null;
	private UILabel						m_Label9 						= null;
	
	/// <summary>
	/// Each rival slot 0 to 4 has three labels: rank, name and scholarship name. An empty first
	/// label marks a slot that OnUpdate still has to fill.
	/// </summary>
	private UILabel						m_Button1Label1 				= null;
	private UILabel						m_Button1Label2 				= null;
	private UILabel						m_Button1Label3 				= null;
	private UILabel						m_Button2Label1 				= null;
	private UILabel						m_Button2Label2 				= null;
	private UILabel						m_Button2Label3 				= null;
	private UILabel						m_Button3Label1 				= null;
	private UILabel						m_Button3Label2 				= null;
	private UILabel						m_Button3Label3 				= null;
	private UILabel						m_Button4Label1 				= null;
	private UILabel						m_Button4Label2 				= null;
	private UILabel						m_Button4Label3 				= null;
	private UILabel						m_Button5Label1 				= null;
	private UILabel						m_Button5Label2 				= null;
	private UILabel						m_Button5Label3 				= null;
	
	/// <summary>
	/// OnUpdate caches these from their components. The labels and _GetPlayerDiamond read them, so
	/// none of those can run before the caching.
	/// </summary>
	private TownPlayerEntity			m_TownPlayerEntity				= null;
	private RankPlayerEntity			m_RankPlayerEntity				= null;
	
	/// <summary>
	/// While this is true, rival buttons ignore clicks. Release and RankingListUpdate set it. It is
	/// cleared when OnUpdate draws the top three names, on a failed selection, on missing energy,
	/// or on game start. So after each entry the buttons stay locked until a ranking list with at
	/// least three entries has been drawn.
	/// </summary>
	private bool						m_bUpdateRankingList			= false;
	/// <summary>
	/// True while a rival selection reply is pending; OnUpdate keeps the buttons locked meanwhile.
	/// </summary>
	private bool						m_bSelectingRival				= false;
	/// <summary>
	/// OnPKReport sets the last PK result. Release does not reset it, so a result from an earlier
	/// visit shows again on Label9 when the screen is re-entered.
	/// </summary>
	private string						m_WinnerName					= string.Empty;
	private string						m_LoserName						= string.Empty;
	/// <summary>
	/// The rival slot, 0 to 4, picked by the last button press. It is read only when Yes is clicked
	/// on the EFT_PK_SELECT confirm box.
	/// </summary>
	private byte						m_bySelectionNumber				= 0;
	
#region Stage
	/// <summary>
	/// Returns the single static instance. Fields keep their values between visits except those
	/// that Release resets.
	/// </summary>
	public static PKSelect GetStage()
	{
		return s_Instance;
	}
	
	private static PKSelect s_Instance	= new PKSelect();
	
	/// <summary>
	/// Unlocks selection state and drops every cached label and entity reference so OnUpdate looks
	/// them all up again. Setting m_bUpdateRankingList here locks the buttons until the ranking
	/// names are redrawn.
	/// </summary>
	public void Release()
	{
		m_bySelectionNumber				= 0;
		m_bUpdateRankingList			= true;
		m_bSelectingRival				= false;

		if(null != m_PKSelectUIGameObject)
		{
			Game.CloseUI(m_PKSelectUIGameObject);
		}
		
		m_TownPlayerEntity				= null;
		m_RankPlayerEntity				= null;

		m_Label1						= null;
		m_Label2						= null;
		m_Label3						= null;
		m_Label4						= null;
		m_Label5						= null;
		m_Label6						= null;
		m_Label7						= null;
		m_Label8						= null;
		m_Label9						= null;
		
		m_Button1Label1					= null;
		m_Button1Label2					= null;
		m_Button1Label3					= null;
		m_Button2Label1					= null;
		m_Button2Label2					= null;
		m_Button2Label3					= null;
		m_Button3Label1					= null;
		m_Button3Label2					= null;
		m_Button3Label3					= null;
		m_Button4Label1					= null;
		m_Button4Label2					= null;
		m_Button4Label3					= null;
		m_Button5Label1					= null;
		m_Button5Label2					= null;
		m_Button5Label3					= null;
	}
	
	public void OnEnter()
	{
		// Release runs first so a re-entry starts with null references. OnUpdate needs that to
		// search the new scene instead of keeping labels from the previous one.
		Release();

		m_GameComponent					= Game.GetInstance().GetGameClient().GetClientComponent<GameComponent>((int)EClientComponentID.ECCID_GAME);
		m_RankComponent					= Game.GetInstance().GetGameClient().GetClientComponent<RankComponent>((int)EClientComponentID.ECCID_RANK);
		m_TownComponent					= Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);

		m_RankComponent.OnRankingListUpdate					+= RankingListUpdate;
		m_GameComponent.OnPKRival							+= OnPKRival;
		m_GameComponent.OnGameStart							+= OnGameStart;
		m_GameComponent.OnUpdatePKList						+= OnUpdatePKList;
		m_GameComponent.OnPKReportEvent						+= OnPKReport;
		m_TownComponent.OnArenaEnergyNotEnoughEvent			+= OnArenaEnergyNotEnough;
		m_TownComponent.OnUpdateTownPlayerEntityArena		+= OnUpdateTownPlayerEntityArenaEnergy;
		m_TownComponent.OnUpdateTownPlayerEntityPKScore		+= OnUpdateTownPlayerEntityPKScore;
		// Ranking list type 1 is requested here, and OnUpdate reads it back with the same type.
		// Its arrival raises RankingListUpdate, which flags the names for redrawing.
		m_RankComponent.RequestRankingList(1);
		
		if(null != m_PKSelectUIGameObject)
		{
			UnityEngine.Object.Destroy(m_PKSelectUIGameObject);
		}

		// Click events are keyed by object path. Unity gives instantiated prefabs the "(Clone)"
		// suffix, so these keys must match the name of the opened UI instance.
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button1").OnEvent		+= OnButton1;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button2").OnEvent		+= OnButton2;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button3").OnEvent		+= OnButton3;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button4").OnEvent		+= OnButton4;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button5").OnEvent		+= OnButton5;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).BackButton").OnEvent	+= OnBackButton;
		
		// OnUpdate returns early while this load is in progress, so nothing below it touches scene
		// objects too soon.
		Application.LoadLevel(LOG_SCOP);
		
		if (CommonUIManager.GetInstance().GetWaitUI() != null)
		{
			CommonUIManager.GetInstance().GetWaitUI().HideUI();
		}
		
		// The message box buttons are shared, so each answer is routed by the box's function type
		// in _OnClickYNUIYesButton.
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent		+= _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent		+= _OnClickYNUINoButton;
		
		PeldevioDebug.Log(LOG_SCOP, "OnEnter");
	}
	
	public void OnLeave()
	{
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent		-= _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent		-= _OnClickYNUINoButton;
		
		m_RankComponent.OnRankingListUpdate					-= RankingListUpdate;
		m_GameComponent.OnPKRival							-= OnPKRival;
		m_GameComponent.OnGameStart							-= OnGameStart;
		m_GameComponent.OnUpdatePKList						-= OnUpdatePKList;
		m_TownComponent.OnArenaEnergyNotEnoughEvent			-= OnArenaEnergyNotEnough;
		m_TownComponent.OnUpdateTownPlayerEntityArena		-= OnUpdateTownPlayerEntityArenaEnergy;
		m_TownComponent.OnUpdateTownPlayerEntityPKScore		-= OnUpdateTownPlayerEntityPKScore;

		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button1").OnEvent		-= OnButton1;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button2").OnEvent		-= OnButton2;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button3").OnEvent		-= OnButton3;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button4").OnEvent		-= OnButton4;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).Button5").OnEvent		-= OnButton5;
		UIEventManager.OnClickEvent.GetEvent("PKSelectUIPrefab(Clone).BackButton").OnEvent	-= OnBackButton;
		
		// Release comes after the handlers are detached, so no event can refill labels while their
		// references are being cleared.
		Release();
		
		PeldevioDebug.Log(LOG_SCOP, "OnLeave");
	}
	
	public void OnUpdate ()
	{
		// GameObject.Find and the UI prefab need the new scene, so the whole update waits until
		// loading finishes.
		if(Application.isLoadingLevel)
		{
			return;
		}

		#region 防止特定問題發生的初始化處理
		// If a component has no player entity yet, the method logs and returns, and the whole
		// update is tried again next frame. Every label below reads these entities.
		if(null == m_TownPlayerEntity)
		{
			TownComponent townComponent		= Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);
			if(null == townComponent)
			{
				PeldevioDebug.Error(LOG_SCOP, "TownComponent == null");
				return;
			}
			
			Peldevio.Entity playerEntity			= townComponent.GetPlayerEntity();
			if(null != playerEntity)
			{
				TownPlayerEntity townPlayerEntity = playerEntity.CastTo<TownPlayerEntity>();
				if(null != townPlayerEntity)
				{
					m_TownPlayerEntity = townPlayerEntity;
				}
			}
			else
			{
				PeldevioDebug.Error(LOG_SCOP, "TownPlayerEntity == null");
				return;
			}
		}
		if(null == m_RankPlayerEntity)
		{
			RankComponent rankComponent		= Game.GetInstance().GetGameClient().GetClientComponent<RankComponent>((int)EClientComponentID.ECCID_RANK);
			if(null == rankComponent)
			{
				PeldevioDebug.Error(LOG_SCOP, "RankComponent == null");
				return;
			}
			
			Peldevio.Entity playerEntity			= rankComponent.GetPlayerEntity();
			if(null != playerEntity)
			{
				RankPlayerEntity rankPlayerEntity = playerEntity.CastTo<RankPlayerEntity>();
				if(null != rankPlayerEntity)
				{
					m_RankPlayerEntity = rankPlayerEntity;
				}
			}
			else
			{
				PeldevioDebug.Error(LOG_SCOP, "RankPlayerEntity == null");
				return;
			}
		}
		#endregion

		// GameObject.Find only returns active objects, so the UI is opened before any label is
		// searched for.
		if(m_PKSelectUIGameObject == null)
		{
			m_PKSelectUIGameObject			= Game.OpenUI("PKSelectUIPrefab", true);
		}
		if(m_Label1 == null)
		{
			m_Label1 = GameObject.Find("Label1").GetComponent<UILabel>();
			m_Label1.text = StringTranslator.GetText("PVP_1", m_TownPlayerEntity.ArenaEnergy.ToString());
		}
		if(m_Label2 == null)
		{
			m_Label2 = GameObject.Find("Label2").GetComponent<UILabel>();
			m_Label2.text = StringTranslator.GetText("1VS1_1");
		}
		if(m_Label3 == null)
		{
			m_Label3 = GameObject.Find("Label3").GetComponent<UILabel>();
			m_Label3.text = StringTranslator.GetText("PVP_2", m_RankPlayerEntity.PKScoreRank.ToString());
		}
		if(m_Label4 == null)
		{
			m_Label4 = GameObject.Find("Label4").GetComponent<UILabel>();
			m_Label4.text = StringTranslator.GetText("PVP_3", m_TownPlayerEntity.PKScore.ToString());
		}
		if(m_Label5 == null)
		{
			m_Label5 = GameObject.Find("Label5").GetComponent<UILabel>();
			
		}
		if(m_Label6 == null)
		{
			m_Label6 = GameObject.Find("Label6").GetComponent<UILabel>();
		}
		if(m_Label7 == null)
		{
			m_Label7 = GameObject.Find("Label7").GetComponent<UILabel>();
		}
		if(m_Label8 == null)
		{
			m_Label8 = GameObject.Find("Label8").GetComponent<UILabel>();
			m_Label8.text = StringTranslator.GetText("PVP_4");
		}
		if(m_Label9 == null)
		{
			m_Label9 = GameObject.Find("Label9").GetComponent<UILabel>();
			// Label9 shows the report only when both names are known; otherwise it is blank.
			// OnPKReport updates it later if a report arrives after the label is found.
			if(m_WinnerName != string.Empty && 
				m_LoserName != string.Empty)
			{
				m_Label9.text = StringTranslator.GetText("PVP_5", m_WinnerName, m_LoserName);
			}
			else
			{
				m_Label9.text = string.Empty;
			}
		}

		// Button labels start empty on purpose. The block further down uses that empty text to
		// decide whether a slot still needs rival data.
		if(m_Button1Label1 == null)
		{
			m_Button1Label1 = GameObject.Find("Button1Label1").GetComponent<UILabel>();
			m_Button1Label1.text = string.Empty;
		}
		if(m_Button1Label2 == null)
		{
			m_Button1Label2 = GameObject.Find("Button1Label2").GetComponent<UILabel>();
			m_Button1Label2.text = string.Empty;
		}
		if(m_Button1Label3 == null)
		{
			m_Button1Label3 = GameObject.Find("Button1Label3").GetComponent<UILabel>();
			m_Button1Label3.text = string.Empty;
		}
		if(m_Button2Label1 == null)
		{
			m_Button2Label1 = GameObject.Find("Button2Label1").GetComponent<UILabel>();
			m_Button2Label1.text = string.Empty;
		}
		if(m_Button2Label2 == null)
		{
			m_Button2Label2 = GameObject.Find("Button2Label2").GetComponent<UILabel>();
			m_Button2Label2.text = string.Empty;
		}
		if(m_Button2Label3 == null)
		{
			m_Button2Label3 = GameObject.Find("Button2Label3").GetComponent<UILabel>();
			m_Button2Label3.text = string.Empty;
		}
		if(m_Button3Label1 == null)
		{
			m_Button3Label1 = GameObject.Find("Button3Label1").GetComponent<UILabel>();
			m_Button3Label1.text = string.Empty;
		}
		if(m_Button3Label2 == null)
		{
			m_Button3Label2 = GameObject.Find("Button3Label2").GetComponent<UILabel>();
			m_Button3Label2.text = string.Empty;
		}
		if(m_Button3Label3 == null)
		{
			m_Button3Label3 = GameObject.Find("Button3Label3").GetComponent<UILabel>();
			m_Button3Label3.text = string.Empty;
		}
		if(m_Button4Label1 == null)
		{
			m_Button4Label1 = GameObject.Find("Button4Label1").GetComponent<UILabel>();
			m_Button4Label1.text = string.Empty;
		}
		if(m_Button4Label2 == null)
		{
			m_Button4Label2 = GameObject.Find("Button4Label2").GetComponent<UILabel>();
			m_Button4Label2.text = string.Empty;
		}
		if(m_Button4Label3 == null)
		{
			m_Button4Label3 = GameObject.Find("Button4Label3").GetComponent<UILabel>();
			m_Button4Label3.text = string.Empty;
		}
		if(m_Button5Label1 == null)
		{
			m_Button5Label1 = GameObject.Find("Button5Label1").GetComponent<UILabel>();
			m_Button5Label1.text = string.Empty;
		}
		if(m_Button5Label2 == null)
		{
			m_Button5Label2 = GameObject.Find("Button5Label2").GetComponent<UILabel>();
			m_Button5Label2.text = string.Empty;
		}
		if(m_Button5Label3 == null)
		{
			m_Button5Label3 = GameObject.Find("Button5Label3").GetComponent<UILabel>();
			m_Button5Label3.text = string.Empty;
		}

		// This runs every frame while the first label is empty. If GetPKInfo has no data for slot
		// 0 yet, the slot stays blank and is tried again. Once it succeeds, the rank text is never
		// empty, so only OnUpdatePKList rewrites this slot afterwards.
		if((m_Button1Label1 != null) &&
			(m_Button1Label1.text == string.Empty))
		{
			SPKInfo PKInfo				= new SPKInfo();

			if(m_GameComponent.GetPKInfo(0, ref PKInfo))
			{
				m_Button1Label1.text	= PKInfo.Rank.ToString();
				m_Button1Label2.text	= PKInfo.Name;
				m_Button1Label3.text	= TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		// Same retry as slot 0, for slot 1.
		if((m_Button2Label1 != null) &&
			(m_Button2Label1.text == string.Empty))
		{
			SPKInfo PKInfo				= new SPKInfo();

			if(m_GameComponent.GetPKInfo(1, ref PKInfo))
			{
				m_Button2Label1.text	= PKInfo.Rank.ToString();
				m_Button2Label2.text	= PKInfo.Name;
				m_Button2Label3.text	= TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		// Same retry as slot 0, for slot 2.
		if((m_Button3Label1 != null) &&
			(m_Button3Label1.text == string.Empty))
		{
			SPKInfo PKInfo				= new SPKInfo();

			if(m_GameComponent.GetPKInfo(2, ref PKInfo))
			{
				m_Button3Label1.text	= PKInfo.Rank.ToString();
				m_Button3Label2.text	= PKInfo.Name;
				m_Button3Label3.text	= TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		// Same retry as slot 0, for slot 3.
		if((m_Button4Label1 != null) &&
			(m_Button4Label1.text == string.Empty))
		{
			SPKInfo PKInfo				= new SPKInfo();

			if(m_GameComponent.GetPKInfo(3, ref PKInfo))
			{
				m_Button4Label1.text	= PKInfo.Rank.ToString();
				m_Button4Label2.text	= PKInfo.Name;
				m_Button4Label3.text	= TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		// Same retry as slot 0, for slot 4.
		if((m_Button5Label1 != null) &&
			(m_Button5Label1.text == string.Empty))
		{
			SPKInfo PKInfo				= new SPKInfo();

			if(m_GameComponent.GetPKInfo(4, ref PKInfo))
			{
				m_Button5Label1.text	= PKInfo.Rank.ToString();
				m_Button5Label2.text	= PKInfo.Name;
				m_Button5Label3.text	= TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}

		// The list is read every frame, but the names are drawn only once per refresh request.
		List<SRankInfo> rankList;
		m_RankComponent.GetRankingList(1, out rankList);
		// A pending selection blocks the redraw, so m_bUpdateRankingList stays true and the
		// buttons stay locked until OnPKRival or OnArenaEnergyNotEnough clears both flags. A list
		// with two entries leaves the labels unchanged and the buttons locked.
		if(null != rankList &&
			rankList.Count >= 3 &&
			m_bUpdateRankingList == true &&
			m_bSelectingRival == false &&
			m_Label5 != null &&
			m_Label6 != null &&
			m_Label7 != null)
		{
			// Clearing the flag here is what unlocks the rival buttons on a fresh entry.
			m_bUpdateRankingList = false;
			m_Label5.text = rankList[0].Name;
			m_Label6.text = rankList[1].Name;
			m_Label7.text = rankList[2].Name;
			// Called on the Main object's PreLoadFont each time the three name labels change.
			GameObject.Find("Main").GetComponent<PreLoadFont>().OnRequest(string.Empty);
		}
	}
	
	/// <summary>
	/// Only flags a redraw. The RankType argument is not checked, and OnUpdate always reads list 1.
	/// </summary>
	public void RankingListUpdate(byte RankType)
	{
		m_bUpdateRankingList = true;
	}

	public void OnGUI()
	{
		
	}
	
	public void OnLevelLoaded()
	{

	}

	/// <summary>
	/// Unlike OnUpdate, this overwrites every slot whose labels exist, filled or not. A slot that
	/// GetPKInfo has no data for keeps its old text, and slots whose labels OnUpdate has not found
	/// yet are skipped.
	/// </summary>
	public void OnUpdatePKList()
	{
		if((m_Button1Label1 != null))
		{
			SPKInfo PKInfo				= new SPKInfo();

			if(m_GameComponent.GetPKInfo(0, ref PKInfo))
			{
				m_Button1Label1.text = PKInfo.Rank.ToString();
				m_Button1Label2.text = PKInfo.Name;
				m_Button1Label3.text = TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		if((m_Button2Label1 != null))
		{
			SPKInfo PKInfo				= new SPKInfo();
			
			if(m_GameComponent.GetPKInfo(1, ref PKInfo))
			{
				m_Button2Label1.text = PKInfo.Rank.ToString();
				m_Button2Label2.text = PKInfo.Name;
				m_Button2Label3.text = TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		if((m_Button3Label1 != null))
		{
			SPKInfo PKInfo				= new SPKInfo();
			
			if(m_GameComponent.GetPKInfo(2, ref PKInfo))
			{
				m_Button3Label1.text = PKInfo.Rank.ToString();
				m_Button3Label2.text = PKInfo.Name;
				m_Button3Label3.text = TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		if((m_Button4Label1 != null))
		{
			SPKInfo PKInfo				= new SPKInfo();
			
			if(m_GameComponent.GetPKInfo(3, ref PKInfo))
			{
				m_Button4Label1.text = PKInfo.Rank.ToString();
				m_Button4Label2.text = PKInfo.Name;
				m_Button4Label3.text = TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
		if((m_Button5Label1 != null))
		{
			SPKInfo PKInfo				= new SPKInfo();
			
			if(m_GameComponent.GetPKInfo(4, ref PKInfo))
			{
				m_Button5Label1.text = PKInfo.Rank.ToString();
				m_Button5Label2.text = PKInfo.Name;
				m_Button5Label3.text = TableManager.GetScholarship(PKInfo.Scholarship).Name;
			}
		}
	}

	/// <summary>
	/// The names are stored even when Label9 does not exist yet, so OnUpdate can show them once it
	/// finds the label. If the cast yields null, the previously stored names are shown again.
	/// </summary>
	public void OnPKReport(Peldevio.EntityEvent Evt)
	{
		MatchNotifyPKReportEvent _Evt = Evt.CastTo<MatchNotifyPKReportEvent>();
		if(_Evt != null)
		{
			m_WinnerName = _Evt.WinnerName;
			m_LoserName = _Evt.LoserName;
		}
		
		if(m_Label9 != null)
		{
			m_Label9.text = StringTranslator.GetText("PVP_5", m_WinnerName, m_LoserName);
		}
	}
	
	public void OnGameStart()
	{
		// Moves to the fight stage when the game component reports that the game has started.
		Game.GetInstance().ChangeStage(PKFightingStage.GetStage());
		m_bUpdateRankingList = false;
	}
	
	public void OnUpdateTownPlayerEntityArenaEnergy()
	{
		// Label1 is only set after OnUpdate has used m_TownPlayerEntity to fill it, so this null
		// check also guards the entity read.
		if(m_Label1 != null)
		{
			m_Label1.text = StringTranslator.GetText("PVP_1", m_TownPlayerEntity.ArenaEnergy.ToString());
		}
	}
	
	public void OnUpdateTownPlayerEntityPKScore()
	{
		// Same guard as the arena energy update. Label4 exists only once m_TownPlayerEntity has
		// been cached.
		if(m_Label4 != null)
		{
			m_Label4.text = StringTranslator.GetText("PVP_3", m_TownPlayerEntity.PKScore.ToString());
		}
	}

	public void OnArenaEnergyNotEnough()
	{
		// The wait UI shown when the selection was sent is hidden here, and both locks are
		// released so another rival can be picked.
		if (CommonUIManager.GetInstance().GetWaitUI() != null)
		{
			CommonUIManager.GetInstance().GetWaitUI().HideUI();
		}

		m_bUpdateRankingList = false;
		m_bSelectingRival = false;
		// The box is queued with EFT_NOTHING, which none of the Yes handler's cases match, so
		// answering it starts no further action.
		CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, 
			MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"), StringTranslator.GetText("LEVEL_SELECT_ERROR_ENERGY"), 0);
	}

	/// <summary>
	/// Only a failed reply is handled here: the wait UI is hidden and the buttons are unlocked. A
	/// successful reply leaves the buttons locked, and the stage moves on when OnGameStart fires.
	/// </summary>
	public void OnPKRival(Peldevio.EntityEvent Evt)
	{
		GameNotifySelectPKRivalEvent _Evt = Evt.CastTo<GameNotifySelectPKRivalEvent>();
		if(_Evt.Success == false)
		{
			if (CommonUIManager.GetInstance().GetWaitUI() != null)
			{
				CommonUIManager.GetInstance().GetWaitUI().HideUI();
			}

			m_bUpdateRankingList = false;
			m_bSelectingRival = false;
		}
	}
	
	/// <summary>
	/// Leaves the game room before switching back to the PVP chapter stage.
	/// </summary>
	public void OnBackButton()
	{
		m_GameComponent.LeaveGameRoom();
		Game.GetInstance().ChangeStage(PVPChapterStage.GetStage());
	}
	
	/// <summary>
	/// Acts on the function type of the box just answered; types not listed here do nothing. A
	/// rival pick goes through EFT_PK_SELECT. With no energy it moves to EFT_ARENG_ENERGY_COST, and
	/// with too few gems it moves on to EFT_ARENA_GAME_START_GEM_COMFIRM.
	/// </summary>
	public void _OnClickYNUIYesButton()
	{
		MsgBoxUI.EFunctionType functionType	= CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		
		switch(functionType)
        {
		case MsgBoxUI.EFunctionType.EFT_PK_SELECT:
		{
			// With 0 energy the rival request is not sent. Instead a box offers to buy energy,
			// showing the ArenaEnergyGems cost.
			if(m_TownPlayerEntity.ArenaEnergy < 1)
			{
				CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_ARENG_ENERGY_COST,
					MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SIGNUP_TITLE"), StringTranslator.GetText("1VS1_5", TableManager.GetParameterData().ArenaEnergyGems.ToString()), 0);
			}
			else
			{
				// Both flags are set before the request, so further button presses and ranking
				// redraws stay blocked until OnPKRival, OnArenaEnergyNotEnough or OnGameStart
				// answers.
				m_bUpdateRankingList	= true;
				m_bSelectingRival		= true;
				m_GameComponent.SelectPKRival(m_bySelectionNumber);
				
				if (CommonUIManager.GetInstance().GetWaitUI() != null)
				{
					CommonUIManager.GetInstance().GetWaitUI().ShowUI();
				}
			}
		}
        break;
		case MsgBoxUI.EFunctionType.EFT_ARENG_ENERGY_COST:
		{
			TownComponent townComponent		= Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);
			if(null == townComponent)
			{
				PeldevioDebug.Error(LOG_SCOP, "TownComponent == null");
				return;
			}
			
			// If the player has 30 gems and ArenaEnergyGems is 50, a gem shop prompt is queued.
			// With 50 or more gems, the energy is paid for directly.
			if(_GetPlayerDiamond() < TableManager.GetParameterData().ArenaEnergyGems)
			{
				CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_ARENA_GAME_START_GEM_COMFIRM,
					MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("GEM_SHOP_TITLE"), StringTranslator.GetText("GEM_SHOP"), 0);
			}
			else
			{
				townComponent.PayByGems(TownRequestPaymentEvent.EOrderType.EOT_ARENA_ENERGY, 0u);
			}
		}
		break;
		case MsgBoxUI.EFunctionType.EFT_ARENA_GAME_START_GEM_COMFIRM:
            // The buy diamond UI receives the same function type.
            CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(BuyDiamondUI.EFunctionType.EFT_ARENA_GAME_START_GEM_COMFIRM);
		break;
		}
	}
	
	void _OnClickYNUINoButton()
	{
		MsgBoxUI.EFunctionType functionType	= CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
	}

	/// <summary>
	/// Reads the cached town entity, so it is valid only after OnUpdate has set m_TownPlayerEntity.
	/// </summary>
	private uint _GetPlayerDiamond()
	{
		return m_TownPlayerEntity.Gem;
	}
	
	/// <summary>
	/// Ignored while the buttons are locked. The slot index is stored before the confirm box is
	/// queued, because the Yes handler reads it later. A slot with no rival data only logs.
	/// </summary>
	public void OnButton1()
	{
		if(m_bUpdateRankingList == true)
		{
			return;
		}
		
		m_bySelectionNumber					= 0;
		SPKInfo PKInfo						= new SPKInfo();

		if(m_GameComponent.GetPKInfo(0, ref PKInfo))
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_PK_SELECT,
				MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SIGNUP_TITLE"), StringTranslator.GetText("1VS1_4", PKInfo.Rank.ToString(), PKInfo.Name), 0);
		}
		else
		{
			PeldevioDebug.Log(LOG_SCOP, "click select button SPKInfo == null");
		}
	}
	
	/// <summary>
	/// Same as OnButton1, for slot 1.
	/// </summary>
	public void OnButton2()
	{
		if(m_bUpdateRankingList == true)
		{
			return;
		}
		
		m_bySelectionNumber					= 1;
		SPKInfo PKInfo						= new SPKInfo();

		if(m_GameComponent.GetPKInfo(1, ref PKInfo))
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_PK_SELECT,
				MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SIGNUP_TITLE"), StringTranslator.GetText("1VS1_4", PKInfo.Rank.ToString(), PKInfo.Name), 0);
		}
		else
		{
			PeldevioDebug.Log(LOG_SCOP, "click select button SPKInfo == null");
		}
	}
	
	/// <summary>
	/// Same as OnButton1, for slot 2.
	/// </summary>
	public void OnButton3()
	{
		if(m_bUpdateRankingList == true)
		{
			return;
		}
		
		m_bySelectionNumber					= 2;
		SPKInfo PKInfo						= new SPKInfo();

		if(m_GameComponent.GetPKInfo(2, ref PKInfo))
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_PK_SELECT,
				MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SIGNUP_TITLE"), StringTranslator.GetText("1VS1_4", PKInfo.Rank.ToString(), PKInfo.Name), 0);
		}
		else
		{
			PeldevioDebug.Log(LOG_SCOP, "click select button SPKInfo == null");
		}
	}
	
	/// <summary>
	/// Same as OnButton1, for slot 3.
	/// </summary>
	public void OnButton4()
	{
		if(m_bUpdateRankingList == true)
		{
			return;
		}
		
		m_bySelectionNumber					= 3;
		SPKInfo PKInfo						= new SPKInfo();

		if(m_GameComponent.GetPKInfo(3, ref PKInfo))
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_PK_SELECT,
				MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SIGNUP_TITLE"), StringTranslator.GetText("1VS1_4", PKInfo.Rank.ToString(), PKInfo.Name), 0);
		}
		else
		{
			PeldevioDebug.Log(LOG_SCOP, "click select button SPKInfo == null");
		}
	}
	
	/// <summary>
	/// Same as OnButton1, for slot 4.
	/// </summary>
	public void OnButton5()
	{
		if(m_bUpdateRankingList == true)
		{
			return;
		}
		
		m_bySelectionNumber					= 4;
		SPKInfo PKInfo						= new SPKInfo();

		if(m_GameComponent.GetPKInfo(4, ref PKInfo))
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_PK_SELECT,
				MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SIGNUP_TITLE"), StringTranslator.GetText("1VS1_4", PKInfo.Rank.ToString(), PKInfo.Name), 0);
		}
		else
		{
			PeldevioDebug.Log(LOG_SCOP, "click select button SPKInfo == null");
		}
	}
#endregion
}
