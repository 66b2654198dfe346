/*
 * Drives the PVP chapter screen as a game stage kept in one shared instance. OnEnter clears old
 * state, fetches the match component, loads the "PVPChapter" scene and subscribes five click
 * handlers; OnLeave removes those handlers and releases again. Once the scene has loaded, OnUpdate
 * fills in whatever is still null on each frame: first the town and rank player entities, then the
 * UI prefab, then each label, which gets its translated text once when first found. The buttons
 * switch stage, start a match behind the wait UI, or queue a disabled-function message box.
 */
using UnityEngine;
using EntityLibrary;
using Peldevio;
using static Peldevio.Client;
using ClientComponents;

public class PVPChapterStage : IGameStage {
	private const string LOG_SCOP = "PVPChapterStage";

	/// <summary>
	/// Root of the opened UI prefab. OnUpdate opens it once both player entities are cached, and
	/// Release closes it.
	/// </summary>
	private GameObject m_PVPChapterUIGameObject;
	/// <summary>
	/// Fetched in OnEnter. On1VS1Button1 calls it directly, so it relies on OnEnter having run
	/// first.
	/// </summary>
	private MatchComponent m_MatchComponent = null;

	/// <summary>
	/// Each label field also acts as a done flag. OnUpdate finds a label and writes its text only
	/// while the field is null, so nulling the fields in Release makes the next visit find and fill
	/// them again.
	/// </summary>
	private UILabel m_1VS1Label1;
	private UILabel m_1VS1Label2;
	private UILabel m_1VS1Label3;
	private UILabel m_1VS1Label4;
	private UILabel m_1VS1Label5;
	private UILabel m_50VSLabel1;
	private UILabel m_50VSLabel2;
	private UILabel m_50VSLabel3;
	private UILabel m_50VSLabel4;
	private UILabel m_50VSLabel5;
	private UILabel m_PVPLabel1;

	/// <summary>
	/// Player entities cached from the town and rank components. OnUpdate returns early while
	/// either component or its player entity is missing, so the labels that read these values are
	/// not built too soon.
	/// </summary>
	TownPlayerEntity m_TownPlayerEntity = null;
	RankPlayerEntity m_RankPlayerEntity = null;

	public PVPChapterStage(){}
	/// <summary>
	/// One instance is reused for every visit, which is why OnEnter calls Release to clear what a
	/// previous visit left behind.
	/// </summary>
	static PVPChapterStage s_Instance = new PVPChapterStage();
	public static PVPChapterStage GetStage()
	{
		return s_Instance;
	}

	/// <summary>
	/// Drops the component, entity and label references so OnUpdate's lazy setup runs again. It
	/// closes the UI prefab only if that Unity object still exists.
	/// </summary>
	public void Release()
	{
		if(m_MatchComponent != null)
		{
			m_MatchComponent = null;
		}
		// Unity's implicit bool test is false for both null and destroyed objects, so Game.CloseUI
		// only receives a live object.
		if(m_PVPChapterUIGameObject)
		{
			Game.CloseUI(m_PVPChapterUIGameObject);
		}
		m_TownPlayerEntity = null;
		m_RankPlayerEntity = null;
		m_1VS1Label1 = null;
		m_1VS1Label2 = null;
		m_1VS1Label3 = null;
		m_1VS1Label4 = null;
		m_1VS1Label5 = null;
		m_50VSLabel1 = null;
		m_50VSLabel2 = null;
		m_50VSLabel3 = null;
		m_50VSLabel4 = null;
		m_50VSLabel5 = null;
		m_PVPLabel1 = null;
	}

	public void OnEnter()
	{
		// Release runs first because the shared instance may still hold references from an earlier
		// visit.
		Release();
		m_MatchComponent = Game.GetInstance().GetGameClient().GetClientComponent< MatchComponent >( (int)EClientComponentID.ECCID_MATCH );
		
		PeldevioDebug.Log(LOG_SCOP, "OnEnter");
		// Scene objects are not touched here. OnUpdate waits on Application.isLoadingLevel before
		// finding any of them.
		UnityEngine.Application.LoadLevel("PVPChapter");

		// Destroys a UI object that Release left alive, so the fresh scene does not show a stale
		// copy.
		if (m_PVPChapterUIGameObject)
		{
			GameObject.Destroy(m_PVPChapterUIGameObject);
		}
		
		// Handlers are looked up by panel-qualified name strings that must match the prefab's
		// objects. OnLeave removes the same five pairs; delegates for the same method and target
		// compare equal, so repeated visits do not stack handlers.
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.1VS1Button1").OnEvent += new UIEvent.OnEventHandler(On1VS1Button1);
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.1VS1Button2").OnEvent += new UIEvent.OnEventHandler(On1VS1Button2);
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.50VSButton1").OnEvent += new UIEvent.OnEventHandler(On50VSButton1);
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.50VSButton2").OnEvent += new UIEvent.OnEventHandler(On50VSButton2);
		UIEventManager.OnClickEvent.GetEvent("PVPChapterUIPrefab(Clone).BackButton").OnEvent += new UIEvent.OnEventHandler(OnBackButton);
	}

	public void OnLeave()
	{
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.1VS1Button1").OnEvent -= new UIEvent.OnEventHandler(On1VS1Button1);
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.1VS1Button2").OnEvent -= new UIEvent.OnEventHandler(On1VS1Button2);
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.50VSButton1").OnEvent -= new UIEvent.OnEventHandler(On50VSButton1);
		UIEventManager.OnClickEvent.GetEvent("UIDraggablePanel.50VSButton2").OnEvent -= new UIEvent.OnEventHandler(On50VSButton2);
		UIEventManager.OnClickEvent.GetEvent("PVPChapterUIPrefab(Clone).BackButton").OnEvent -= new UIEvent.OnEventHandler(OnBackButton);

		Release();

		PeldevioDebug.Log(LOG_SCOP, "OnLeave");
	}

	/// <summary>
	/// Runs every frame, and each block acts only while its field is null. For example, on the
	/// first frame after loading, both entities are fetched, the prefab is opened and all eleven
	/// labels are found and written; later frames pass every check without doing work.
	/// </summary>
	public void OnUpdate()
	{
		if ( Application.isLoadingLevel )
		{
			return;
		}
		// A missing component or player entity logs an error and retries next frame. A player
		// entity that fails the cast leaves the field null without returning.
		if (m_TownPlayerEntity == null)
		{
			TownComponent tCom = Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>( (int)EClientComponentID.ECCID_TOWN );
			if (tCom == null)
			{
				PeldevioDebug.Error( LOG_SCOP, "TownComponent == null" );
				return;
			}
			Peldevio.Entity Player = tCom.GetPlayerEntity();
			if (Player != null)
			{
				TownPlayerEntity Town = Player.CastTo< TownPlayerEntity >();
				if( Town != null )
				{
					m_TownPlayerEntity = Town;
				}
			}
			else
			{
				PeldevioDebug.Error( LOG_SCOP, "TownPlayerEntity == null" );
				return;
			}
		}

		// Same lazy pattern for the rank entity, which supplies the rank value written into
		// 1VS1Label3.
		if (m_RankPlayerEntity == null)
		{
			RankComponent RankCom = Game.GetInstance().GetGameClient().GetClientComponent<RankComponent>( (int)EClientComponentID.ECCID_RANK );
			if (RankCom == null)
			{
				PeldevioDebug.Error( LOG_SCOP, "RankComponent == null" );
				return;
			}
			Peldevio.Entity Player = RankCom.GetPlayerEntity();
			if (Player != null)
			{
				RankPlayerEntity Town = Player.CastTo< RankPlayerEntity >();
				if( Town != null )
				{
					m_RankPlayerEntity = Town;
				}
			}
			else
			{
				PeldevioDebug.Error( LOG_SCOP, "RankPlayerEntity == null" );
				return;
			}
		}

		if (m_PVPChapterUIGameObject == null)
		{
			// Opened only after both entities are available, because the labels below read from
			// them.
			m_PVPChapterUIGameObject = Game.OpenUI("PVPChapterUIPrefab", true);
		}
		if (m_PVPLabel1 == null)
		{
			// GameObject.Find searches active objects by name, so the label must be in the opened
			// prefab by this frame. Arena energy is written once, so later changes show only after
			// the stage is entered again.
			m_PVPLabel1 = GameObject.Find("PVPLabel1").GetComponent<UILabel>();
			m_PVPLabel1.text = StringTranslator.GetText("PVP_1", m_TownPlayerEntity.ArenaEnergy.ToString());
		}
		if (m_1VS1Label1 == null)
		{
			m_1VS1Label1 = GameObject.Find("1VS1Label1").GetComponent<UILabel>();
			m_1VS1Label1.text = StringTranslator.GetText("1VS1_2");
		}		
		if (m_1VS1Label2 == null)
		{
			m_1VS1Label2 = GameObject.Find("1VS1Label2").GetComponent<UILabel>();
			m_1VS1Label2.text = StringTranslator.GetText("1VS1_3");
		}
		if (m_1VS1Label3 == null)
		{
			m_1VS1Label3 = GameObject.Find("1VS1Label3").GetComponent<UILabel>();
			// The rank comes from the rank entity, while 1VS1Label4's score comes from the town
			// entity.
			m_1VS1Label3.text = StringTranslator.GetText("PVP_2", m_RankPlayerEntity.PKScoreRank.ToString());
		}
		if (m_1VS1Label4 == null)
		{
			m_1VS1Label4 = GameObject.Find("1VS1Label4").GetComponent<UILabel>();
			m_1VS1Label4.text = StringTranslator.GetText("PVP_3", m_TownPlayerEntity.PKScore.ToString());
		}
		if (m_1VS1Label5 == null)
		{
			m_1VS1Label5 = GameObject.Find("1VS1Label5").GetComponent<UILabel>();
			m_1VS1Label5.text = StringTranslator.GetText("1VS1_1");
		}
		if (m_50VSLabel1 == null)
		{
			m_50VSLabel1 = GameObject.Find("50VSLabel1").GetComponent<UILabel>();
			m_50VSLabel1.text = StringTranslator.GetText("50VS_2");
		}
		if (m_50VSLabel2 == null)
		{
			m_50VSLabel2 = GameObject.Find("50VSLabel2").GetComponent<UILabel>();
			m_50VSLabel2.text = StringTranslator.GetText("50VS_4");
		}
		if (m_50VSLabel3 == null)
		{
			m_50VSLabel3 = GameObject.Find("50VSLabel3").GetComponent<UILabel>();
			// This label and 50VSLabel4 are cleared to empty text instead of getting a
			// translation.
			m_50VSLabel3.text = string.Empty;
		}
		if (m_50VSLabel4 == null)
		{
			m_50VSLabel4 = GameObject.Find("50VSLabel4").GetComponent<UILabel>();
			m_50VSLabel4.text = string.Empty;
		}
		if (m_50VSLabel5 == null)
		{
			m_50VSLabel5 = GameObject.Find("50VSLabel5").GetComponent<UILabel>();
			m_50VSLabel5.text = StringTranslator.GetText("50VS_1");
		}
	}

	public void OnGUI()
	{
	}

	public void OnLevelLoaded()
	{
	}

	public void OnBackButton()
	{
		// Returns to the town stage. ChangeStage is expected to call OnLeave, which unsubscribes
		// these handlers.
		Game.GetInstance().ChangeStage(TownStage.GetStage());
	}

	/// <summary>
	/// The wait UI is shown and the stage changes to PKSelect only when PlayPVCGame returns true. A
	/// false result leaves the player on this screen with no message.
	/// </summary>
	public void On1VS1Button1()
	{
		if(m_MatchComponent.PlayPVCGame())
		{
			if ( CommonUIManager.GetInstance().GetWaitUI() != null )
			{
				CommonUIManager.GetInstance().GetWaitUI().ShowUI();
			}
			Game.GetInstance().ChangeStage(PKSelect.GetStage());
		}
	}

	public void On1VS1Button2()
	{
		// Sets the flag on the shared town stage instance, the same object ChangeStage receives on
		// the next line.
		TownStage.GetStage().ShowPVPRank = true;
		Game.GetInstance().ChangeStage(TownStage.GetStage());
	}

	/// <summary>
	/// Both 50VS buttons queue the same OK/Cancel box with the disabled-function title and text and
	/// EFT_NOTHING, so pressing either only shows that box.
	/// </summary>
	public void On50VSButton1()
	{
		CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING,
                                        				MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                                        				StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"),
                                        				StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION"),
                                        				0);
	}

	public void On50VSButton2()
	{
		CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING,
                                        				MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                                        				StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"),
                                        				StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION"),
                                        				0);
	}
}
