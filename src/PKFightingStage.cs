/*
 * Drives a timed question-and-answer battle scene against one rival whose HP, avatar and answer
 * results arrive as game component events. A stage singleton loads the scene, builds five UI
 * helper objects and wires game, town, FX and panel button events. OnUpdate works as a per-frame
 * state machine: it retries Init until the UI, entities and rival data all exist, waits for avatar
 * textures, then requests questions and sequences attack, death and end-of-match effects. Event
 * handlers set shared flags, counters and FX IDs that OnUpdate and OnFXFinished consume. OnInit
 * must run before OnEnter, and OnLeave undoes OnEnter's subscriptions before Release clears the
 * state.
 */
using UnityEngine;
using System.Collections;
using System;
using Peldevio;
using ClientComponents;
using UnityUtility;
using FX;
using EntityLibrary;

public class PKFightingStage : IGameStage
{
	/// <summary>
	/// Tag passed to every log and error call here, including the nested helpers.
	/// </summary>
	private const string LOG_SCOP = "PKFightingStage";
	
    #region --- Single ---
    public PKFightingStage()
    {
    }

    /// <summary>
    /// Created by the static initializer; GetStage always returns this one instance, so field state
    /// carries across visits unless Release resets it.
    /// </summary>
    private static PKFightingStage s_Instance = new PKFightingStage();
    public static PKFightingStage GetStage()
    {
        return s_Instance;
    }
    #endregion

	#region --- Implement IGameStage Interface ---
	/// <summary>
	/// Fetches the three client components once and keeps only the start and game-over
	/// subscriptions for the stage's whole lifetime; OnEnter and OnLeave rely on these references
	/// being non-null.
	/// </summary>
	public void OnInit()
	{
		m_GameComponent = Game.GetInstance().GetGameClient().GetClientComponent<GameComponent>((int)EClientComponentID.ECCID_GAME);
		m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);
		m_MatchComponent = Game.GetInstance().GetGameClient().GetClientComponent<MatchComponent>((int)EClientComponentID.ECCID_MATCH);

		// OnGameStart fills m_CurrentNpcDate, which Init waits for before it can finish.
		m_GameComponent.OnGameStart += OnGameStart;
		m_GameComponent.OnGameOver += OnGameOver;
	}
	
	/// <summary>
	/// Unsubscribes before the component reference is dropped; a second call finds it dropped.
	/// </summary>
	public void OnDeInit()
	{
		if(null != m_GameComponent)
		{
			m_GameComponent.OnGameStart -= OnGameStart;
			m_GameComponent.OnGameOver -= OnGameOver;
			m_GameComponent = null;
		}
		
		// The town and match references carry no subscription added in OnInit, so they are only
		// dropped here.
		if(null != m_TownComponent)
			m_TownComponent = null;
		
		if(null != m_MatchComponent)
			m_MatchComponent = null;
	}
	
	/// <summary>
	/// Returns every per-match field to its starting value, closes the fight UI and removes both
	/// avatars. m_CurrentNpcDate and m_CurrentPKScoreRank are left as they are, so rival data set
	/// by OnGameStart survives the Release that OnEnter performs.
	/// </summary>
	public void Release()
	{
		m_bIsRoundEnd = false;
		m_PlayerAnswerNumber = 0;
		m_NpcAnswerNumber = 0;
		m_PlayerAnswerSprite = null;
		m_NpcAnswerSprite = null;
		m_PlayerWaitAnswerSprite = null;
		m_NpcWaitAnswerSprite = null;
		m_PlayerAnswerLabel = null;
		m_NpcAnswerLabel = null;
		
		m_SoundName = string.Empty;
		
		m_CurrentQuestNumber = 0;
		m_PlayUIFxID  = 0;
		m_DieFxID = 0;
		m_EndFxID = 0;
		m_End2FxID = 0;
		m_bAttackToNpc = false;
		m_bBeginAttack = false;
		m_bInit = false;
		m_bWaitAvatar = false;
		m_bSkill = false;
		
		m_PreLoadFont = null;
		m_FightingSound = null;
		m_EndSound =null;
		
		m_ScoreDate = null;
		m_QuestionsDate = null;
		m_PlayerInfo = null; 
		m_NPCInfo = null; 
		m_RoundInfo = null; 
		m_PlayerAnchorObject = null;
		m_NpcAnchorObject = null;
		m_PlayerPosAnchorObject = null;
        m_UIFXAnchor = null;
		m_NpcPosAnchorObject = null;
		m_GamePlayerEntity = null; 
		m_TownPlayerEntity = null;
		m_RankPlayerEntity = null;
		
		m_bIsScore = false;
		
		m_PlayerCorrect = CorrectType.Null;
		m_NpcCorrect = CorrectType.Null;
		
		m_eEPKResult = EPKResult.EPKR_DRAW; 
		
		if(null != m_PKFightingUIGameObject)
			Game.CloseUI(m_PKFightingUIGameObject);
		
		// Each avatar manager gets Leave before its reference is dropped; the matching event
		// player references are cleared at the end.
		if(m_PlayerAvatarManage != null)
		{
			m_PlayerAvatarManage.Leave();
			m_PlayerAvatarManage = null;
		}
		
		if(m_NpcAvatarManage != null)
		{
			m_NpcAvatarManage.Leave();
			m_NpcAvatarManage = null;
		}
		
		m_PlayerEventPlayer = null;
		m_NpcEventPlayer = null;
	}
	
	/// <summary>
	/// Starts a visit: clears leftover UI and state, asks Unity to load the scene, creates fresh UI
	/// helpers and subscribes to game, FX and button events. Scene objects are not looked up here;
	/// OnUpdate defers Init until Application.isLoadingLevel is false.
	/// </summary>
	public void OnEnter()
	{
		if(null != m_PKFightingUIGameObject)
			GameObject.Destroy(m_PKFightingUIGameObject);
		
		Release();
		
		Application.LoadLevel("PKFighting");
		
		// New helper instances start with empty cached references, so each Begin call in Init
		// looks its objects up again in the newly loaded scene.
		m_ScoreDate = new ScoreDate();
		m_QuestionsDate = new QuestionsDate();
		m_PlayerInfo = new PlayerInfo(); 
		m_NPCInfo = new NPCInfo(); 
		m_RoundInfo = new RoundInfo(); 
		
		// Every subscription here has a matching removal in OnLeave; entering twice without
		// leaving would call each handler twice.
		FXManager.GetInstance().onFinished += OnFXFinished;
		m_GameComponent.OnUpdateGamePlayerEntity += OnUpdateGamePlayerEntity;
		m_TownComponent.OnUpdateItemEntity += OnUpdateItemEntity;
		m_GameComponent.OnQuestionEvent += OnQuestionEvent;
		m_GameComponent.OnDamageEvent += OnDamageEvent;
		m_GameComponent.OnPKScoreEvent += OnScoreEvent;
		m_GameComponent.OnTriggerFunctionEvent += OnTriggerFunctionEvent;
		m_GameComponent.OnPKAnswerResultEvent += OnPKAnswerResultEvent;
		m_GameComponent.OnRoundEndEvent += OnRoundEndEvent;
		// Each click event is looked up by its panel-qualified name; the handlers send answers or
		// use items through the game component.
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer1").OnEvent += new UIEvent.OnEventHandler(OnAnswer1);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer2").OnEvent += new UIEvent.OnEventHandler(OnAnswer2);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer3").OnEvent += new UIEvent.OnEventHandler(OnAnswer3);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer4").OnEvent += new UIEvent.OnEventHandler(OnAnswer4);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.No").OnEvent += new UIEvent.OnEventHandler(OnNoButton);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Yes").OnEvent += new UIEvent.OnEventHandler(OnYesButton);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.FunctionButton1").OnEvent += new UIEvent.OnEventHandler(OnFunctionButton1);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.FunctionButton2").OnEvent += new UIEvent.OnEventHandler(OnFunctionButton2);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.FunctionButton3").OnEvent += new UIEvent.OnEventHandler(OnFunctionButton3);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.OKButton").OnEvent += new UIEvent.OnEventHandler(OnOKButton);
		
		GameObject.Find("Main").GetComponent<Client>().PlayBackSound("0");
		
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "OnEnter");
	}

	/// <summary>
	/// Removes the listeners added by OnEnter and Init, drops the rival data and resets the rest
	/// through Release. Removing with a new delegate instance works because C# delegate equality
	/// compares target and method.
	/// </summary>
	public void OnLeave()
	{
		// The sort and match handlers were attached in Init, so they are detached through the same
		// scene objects found there.
		if(null != m_QuestionsDate.m_SortObject)
		{
			QuestionsSort Sort = m_QuestionsDate.m_SortObject.GetComponent<QuestionsSort>();
			if(null != Sort)
				Sort.OnFinish -= OnSortAnswer;			
		}
		
		if(null != m_QuestionsDate.m_MatchObject)
		{
			QuestionsMatch Match = m_QuestionsDate.m_MatchObject.GetComponent<QuestionsMatch>();
			if(null != Match)
				Match.onOnMatchFinish -= OnMatchAnswer;
		}
		
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer1").OnEvent -= new UIEvent.OnEventHandler(OnAnswer1);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer2").OnEvent -= new UIEvent.OnEventHandler(OnAnswer2);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer3").OnEvent -= new UIEvent.OnEventHandler(OnAnswer3);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Answer4").OnEvent -= new UIEvent.OnEventHandler(OnAnswer4);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.No").OnEvent -= new UIEvent.OnEventHandler(OnNoButton);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.Yes").OnEvent -= new UIEvent.OnEventHandler(OnYesButton);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.FunctionButton1").OnEvent -= new UIEvent.OnEventHandler(OnFunctionButton1);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.FunctionButton2").OnEvent -= new UIEvent.OnEventHandler(OnFunctionButton2);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.FunctionButton3").OnEvent -= new UIEvent.OnEventHandler(OnFunctionButton3);
		UIEventManager.OnClickEvent.GetEvent("PKFightingUIPanel.OKButton").OnEvent -= new UIEvent.OnEventHandler(OnOKButton);
		m_GameComponent.OnUpdateGamePlayerEntity -= OnUpdateGamePlayerEntity;
		m_TownComponent.OnUpdateItemEntity -= OnUpdateItemEntity;
		m_GameComponent.OnQuestionEvent -= OnQuestionEvent;
		m_GameComponent.OnDamageEvent -= OnDamageEvent;
		m_GameComponent.OnPKScoreEvent -= OnScoreEvent;
		m_GameComponent.OnTriggerFunctionEvent -= OnTriggerFunctionEvent;
		m_GameComponent.OnPKAnswerResultEvent -= OnPKAnswerResultEvent;
		m_GameComponent.OnRoundEndEvent -= OnRoundEndEvent;
		FXManager.GetInstance().onFinished -= OnFXFinished;
		
		// Cleared before Release because Release keeps the rival data; the next visit then waits
		// for a fresh OnGameStart before Init can complete.
		m_CurrentNpcDate = null;
		
		Release();

		GameObject.Find("Main").GetComponent<Client>().PlayBackSound("2");
		
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "OnLeave");
	}

	/// <summary>
	/// Order matters: initialisation and avatar loading come first, then an attack in progress
	/// blocks everything else, then the end-of-match effect, then the move to the next question
	/// after a round that started no attack.
	/// </summary>
	public void OnUpdate()
	{
		if(Application.isLoadingLevel)
			return;
		
		// Init can return early at many points; it is retried next frame until it sets m_bInit,
		// and the frame that runs it does nothing else.
		if(!m_bInit)
		{
			Init();
			return;
		}
		
		// 等待Avatar 相關資料讀取完畢
		if(m_bWaitAvatar)
		{
			// Stays here frame after frame until preload progress reaches 1.0; only then is the
			// rival's avatar applied and the first question requested.
			if(BaseDataManager.GetInstance().GetPreLoadAvatarProgress() < 1.0f)
				return;
			
			if(null != CommonUIManager.GetInstance().GetWaitUI())
				CommonUIManager.GetInstance().GetWaitUI().HideUI();
			
			m_bWaitAvatar = false;
			
			m_NpcAvatarManage.ChangeAvatar(m_CurrentNpcDate.Hair, m_CurrentNpcDate.Face, m_CurrentNpcDate.Head, m_CurrentNpcDate.Body, m_CurrentNpcDate.Weapon);
			
			m_NpcAvatarManage.m_CurrentAnimationKey = "ALERT";
			
			m_GameComponent.RequestQuestion();
		}
		
		// An attack started in OnFXFinished runs until both avatars' event players stop; until
		// then the method returns early each frame.
		if(m_bBeginAttack && 
			null != m_PlayerEventPlayer &&
			null != m_NpcEventPlayer)
		{
			if(!m_NpcEventPlayer.IsPlaying() &&
				!m_PlayerEventPlayer.IsPlaying())
			{
				// Rival HP is checked first, so if both sides reach zero the rival's death is the
				// one shown. The death FX ID lands in m_DieFxID, which holds back the end effect
				// below until that FX finishes.
				if (m_CurrentNpcDate.CurrentHP == 0)
				{
					PlayDie(false, "DIEFXPrefab");
					
					if(null != m_NpcAvatarManage)
					   m_NpcAvatarManage.Leave();
					
					m_bBeginAttack = false;
					
					return;
				}
				else if (m_GamePlayerEntity.HP == 0)
				{
					PlayDie(true, "DIEFXPrefab");
					
					if(null != m_PlayerAvatarManage)
						m_PlayerAvatarManage.Leave();
					
					m_bBeginAttack = false;
					return;
				}	
				
				// Neither side died, so the next question is requested, both avatars return to the
				// ALERT key and correctness is cleared for the new round.
				m_bBeginAttack = false;
				
				m_GameComponent.RequestQuestion();
				
				m_PlayerAvatarManage.PlayAnimation("ALERT", true);
				m_NpcAvatarManage.PlayAnimation("ALERT", true);
				
				m_PlayerCorrect = CorrectType.Null;
				m_NpcCorrect = CorrectType.Null;
				
				Peldevio.PeldevioDebug.Log(LOG_SCOP, "Attack Finish");
			}
			
			return;
		}
		
		// Runs once the score event has arrived and the feedback and death effects and both
		// avatars' animations have ended. Clearing m_bIsScore keeps the end effect from starting
		// twice; the result-specific effect follows from OnFXFinished.
		if(m_bIsScore &&
			!m_bBeginAttack &&
			m_PlayUIFxID == 0 && 
			!m_NpcEventPlayer.IsPlaying() && 
			!m_PlayerEventPlayer.IsPlaying() &&
			m_DieFxID == 0)
		{
			PlayGameEnd2UIFX("UI_PK3FXPrefab", "UI_PK3SoundPrefab");
			m_bIsScore = false;
			
			return;
		}		
		
		// Handles rounds that started no attack; once the feedback FX and animations finish, the
		// next question is requested. The score flag must be clear so a finished match does not
		// ask for more questions.
		if(m_bIsRoundEnd &&
			!m_bIsScore &&
			!m_bBeginAttack &&
			m_PlayUIFxID == 0 && 
			!m_NpcEventPlayer.IsPlaying() && 
			!m_PlayerEventPlayer.IsPlaying())
		{
			m_bIsRoundEnd = false;
			
			m_GameComponent.RequestQuestion();
						
			m_PlayerCorrect = CorrectType.Null;
			m_NpcCorrect = CorrectType.Null;
		}		
	}

	public void OnGUI()
	{
	}

	public void OnLevelLoaded()
	{
	}		
	#endregion
	
	/// <summary>
	/// Collects everything the match needs from the loaded scene and the client components. Each
	/// missing prerequisite (component, UI prefab, rival data, player entities, rank data) makes it
	/// return, and OnUpdate calls it again next frame; null checks on the cached fields let a retry
	/// reuse what was already found. It ends by setting m_bInit and m_bWaitAvatar.
	/// </summary>
	private void Init()
	{
		// These counters are reset on every attempt, including retries.
		m_PlayerAnswerNumber = 0;
		m_NpcAnswerNumber = 0;
		
		if(Application.isLoadingLevel)
			return;
		
		m_SoundName = "d09SoundPrefab";
		
		if(null == m_TownComponent)
			return;
		
		if(null == m_GameComponent)
			return;
		
		if(null == m_PreLoadFont)
			m_PreLoadFont = GameObject.Find("PreLoadFontGameObject").GetComponent<PreLoadFont>();
		
		// The fight UI prefab is opened once; if opening gives null, initialisation stops here and
		// is retried next frame.
		if(null == m_PKFightingUIGameObject)
			m_PKFightingUIGameObject = Game.OpenUI("Fighting1vs1UIPrefab", true);
		if(null == m_PKFightingUIGameObject)
			return;
		
		if(null == m_PlayerAnchorObject)
			m_PlayerAnchorObject = GameObject.Find("PlayerAnchor");
		
		if(null == m_NpcAnchorObject)
			m_NpcAnchorObject = GameObject.Find("NpcAnchor");
		
		if(null == m_PlayerPosAnchorObject)
			m_PlayerPosAnchorObject = GameObject.Find("PlayerPosAnchor");
		
		if(null == m_UIFXAnchor)
			m_UIFXAnchor = GameObject.Find("UIFXAnchor");

		if(null == m_NpcPosAnchorObject)
			m_NpcPosAnchorObject = GameObject.Find("NpcPosAnchor");
		
		// Rival data comes from OnGameStart; without it the avatar, preload and HP panel cannot be
		// set up, so initialisation waits.
		if(null == m_CurrentNpcDate)
			return;
		
		// Components are added only when the anchor has no AvatarManage yet. The rival's equipment
		// textures are queued for preloading here; OnUpdate polls the preload progress and applies
		// the avatar only at 1.0.
		if(null == m_NpcAvatarManage)
		{
			if(null == m_NpcAnchorObject.GetComponent("AvatarManage"))
			{
				m_NpcAvatarManage = m_NpcAnchorObject.AddComponent<AvatarManage>();
				m_NpcEventPlayer = m_NpcAnchorObject.AddComponent<AvatarEventPlayer>();
			}
			
			System.Collections.Generic.List<ushort> EquipList = new System.Collections.Generic.List<ushort>();
			
			EquipList.Add(m_CurrentNpcDate.Body);
			EquipList.Add(m_CurrentNpcDate.Hair);
			EquipList.Add(m_CurrentNpcDate.Head);
			EquipList.Add(m_CurrentNpcDate.Weapon);
			EquipList.Add(m_CurrentNpcDate.Face);
			
			// Each of the five equipment IDs that has a table entry may name up to two textures;
			// empty names are skipped.
			foreach(ushort ID in EquipList)
			{
				EquipmentDetail Detail = TableManager.GetEquipmentDetail(ID);
				
				if(null != Detail)
				{
					if(Detail.TextureName != string.Empty)
						BaseDataManager.GetInstance().PreLoadAvatar(Detail.TextureName);
					
					if(Detail.TextureName2 != string.Empty)
						BaseDataManager.GetInstance().PreLoadAvatar(Detail.TextureName2);
				}
			}
		}
		
		// The looping fight music is cloned from the sound named by m_SoundName and parented under
		// the FightingSound object, and plays only when the clone has an AudioSource.
		if(null == m_FightingSound)
		{
			m_FightingSound = GameObject.Find("FightingSound");
			
			UnityEngine.Object obj = BaseDataManager.GetInstance().GetSound(m_SoundName);
			
			GameObject new_obj = (GameObject)UnityEngine.Object.Instantiate(obj);
			
			if(null != new_obj && null != new_obj.GetComponent<AudioSource>())
			{
				new_obj.transform.parent = m_FightingSound.transform;
				new_obj.GetComponent<AudioSource>().loop = true;
				new_obj.GetComponent<AudioSource>().Play();
			}			
		}
		
		// The end-of-match sound source is found and stopped so it stays silent during the fight.
		if(null == m_EndSound)
		{
			m_EndSound = GameObject.Find("EndSound");
			
			if(null != m_EndSound && null != m_EndSound.GetComponent<AudioSource>())
			{
				m_EndSound.GetComponent<AudioSource>().Stop();
			}	
		}
		
		m_ScoreDate.Begin(); 
		m_RoundInfo.Begin();
		m_PlayerInfo.Begin();
		m_NPCInfo.Begin();
		
		// The table's answer time gets one added before it becomes the timer length: 10 becomes
		// 11. The sum is cast back to ushort, so 65535 wraps to 0.
		ushort answerTimer = 0;
		answerTimer = TableManager.GetParameterData().QuestionAnswerTime1;
		answerTimer = (ushort)(answerTimer + 1);
		
		m_QuestionsDate.Begin(answerTimer);
		
		if(null == m_PlayerAnswerSprite)
		{
			m_PlayerAnswerSprite = GameObject.Find("PlayerAnswerSprite").GetComponent<UISprite>();
			m_PlayerAnswerSprite.gameObject.SetActive(false);
		}
		if(null == m_NpcAnswerSprite)
		{
			m_NpcAnswerSprite = GameObject.Find("NpcAnswerSprite").GetComponent<UISprite>();
			m_NpcAnswerSprite.gameObject.SetActive(false);			
		}
		if(null == m_PlayerWaitAnswerSprite)
		{
			m_PlayerWaitAnswerSprite = GameObject.Find("PlayerWaitAnswerSprite").GetComponent<UISprite>();
			m_PlayerWaitAnswerSprite.gameObject.SetActive(false);
		}
		if(null == m_NpcWaitAnswerSprite)
		{
			m_NpcWaitAnswerSprite = GameObject.Find("NpcWaitAnswerSprite").GetComponent<UISprite>();			
			m_NpcWaitAnswerSprite.gameObject.SetActive(false);
		}
		if(null == m_PlayerAnswerLabel)
		{
			m_PlayerAnswerLabel = GameObject.Find("PlayerAnswerLabel").GetComponent<UILabel>();
			m_PlayerAnswerLabel.text = "0";
		}
		if(null == m_NpcAnswerLabel)
		{
			m_NpcAnswerLabel = GameObject.Find("NpcAnswerLabel").GetComponent<UILabel>();			
			m_NpcAnswerLabel.text = "0";
		}
		
		// Removing before adding keeps exactly one subscription even though Init may run several
		// times before it completes.
		if(null != m_QuestionsDate.m_MatchObject)
		{
			QuestionsMatch Match = m_QuestionsDate.m_MatchObject.GetComponent<QuestionsMatch>();
			if(null != Match)
			{
				Match.onOnMatchFinish -= OnMatchAnswer;
				Match.onOnMatchFinish += OnMatchAnswer;
			}
		}
		if(null != m_QuestionsDate.m_SortObject)
		{
			QuestionsSort Sort = m_QuestionsDate.m_SortObject.GetComponent<QuestionsSort>();
			if(null != Sort)
			{
				Sort.OnFinish -= OnSortAnswer;
				Sort.OnFinish += OnSortAnswer;			
			}
		}
		
		// Both player entities are needed before the HP panel, item buttons and player avatar can
		// be set up; a missing game or town entity returns to retry next frame.
		if(null == m_GamePlayerEntity || null == m_TownPlayerEntity)
		{
			if(null == m_GamePlayerEntity)
			{
				Entity GameEntity = m_GameComponent.GetPlayerEntity();
				if(null != GameEntity)
				{
					GamePlayerEntity PlayerEntity = GameEntity.CastTo<GamePlayerEntity>();
					if(null != PlayerEntity)
						m_GamePlayerEntity = PlayerEntity;
				}
				else
					return;
			}
			
			if(null == m_TownPlayerEntity)
			{
				Entity TownEntity = m_TownComponent.GetPlayerEntity();
				if(null != TownEntity)
				{
					TownPlayerEntity PlayerEntity = TownEntity.CastTo<TownPlayerEntity>();
					if(null != PlayerEntity)
						m_TownPlayerEntity = PlayerEntity;
				}
				else
					return;
			}
			
			m_PlayerInfo.Update(m_GamePlayerEntity, m_TownPlayerEntity.PlayerName);
			m_QuestionsDate.UpdateFunctionButton(m_GamePlayerEntity);
						
			// The player's avatar is built straight from the game entity; unlike the rival's, it
			// is not gated on preload progress.
			if(null == m_PlayerAvatarManage &&
				null != m_GamePlayerEntity)
			{
				if(null == m_PlayerAnchorObject.GetComponent("AvatarManage"))
				{
					m_PlayerAvatarManage = m_PlayerAnchorObject.AddComponent<AvatarManage>();
					m_PlayerEventPlayer = m_PlayerAnchorObject.AddComponent<AvatarEventPlayer>();
				}
				
				m_PlayerAvatarManage.ChangeAvatar(m_GamePlayerEntity);
				m_PlayerAvatarManage.m_CurrentAnimationKey = "ALERT";
			}
		}
		
		// The rank is captured once, at match start, so OnFXFinished can compare it with the rank
		// after the match.
		if(null == m_RankPlayerEntity)
		{
			RankComponent Component = Game.GetInstance().GetGameClient().GetClientComponent<RankComponent>((int)EClientComponentID.ECCID_RANK);
			
			if(null == Component)
			{
				PeldevioDebug.Error(LOG_SCOP, "RankComponent == null");
				return;
			}
			
			Entity PlayerEntity = Component.GetPlayerEntity();
			if(null != PlayerEntity)
			{
				RankPlayerEntity Entity = PlayerEntity.CastTo<RankPlayerEntity>();
				if(null != Entity)
					m_RankPlayerEntity = Entity;
			}
			else
			{
				PeldevioDebug.Error(LOG_SCOP, "RankPlayerEntity == null");
				return;
			}
			
			m_CurrentPKScoreRank = m_RankPlayerEntity.PKScoreRank;
		}
		
		// Each event player is given the opposite avatar as target, so a triggered attack is aimed
		// at the opponent.
		if(null != m_PlayerEventPlayer &&
			null != m_NpcEventPlayer &&
			null != m_PlayerAvatarManage &&
			null != m_NpcAvatarManage)
		{
			m_PlayerEventPlayer.AddTarget(m_NpcAvatarManage);
			m_NpcEventPlayer.AddTarget(m_PlayerAvatarManage);
		}
		
		m_NPCInfo.Update(m_CurrentNpcDate);
		
		// Setting both flags hands control to the avatar-wait branch of OnUpdate.
		m_bInit = true;
		m_bWaitAvatar = true;
	}

	/// <summary>
	/// Plays the death effect at the chosen side's position anchor. Both sides share m_DieFxID,
	/// which OnUpdate checks before starting the end effect and OnFXFinished clears on completion.
	/// </summary>
	public void PlayDie(bool bIsPlayer, string FXName)
	{
		if(bIsPlayer)
		{
			FXEnvironmentSensor FXEnv = new FXEnvironmentSensor();
			FXEnv.SourceGameObject = m_PlayerPosAnchorObject;
			FXManager.GetInstance().PlayFX(FXEnv, FXName, ref m_DieFxID);
		}
		else
		{
			FXEnvironmentSensor FXEnv = new FXEnvironmentSensor();
			FXEnv.SourceGameObject = m_NpcPosAnchorObject;
			FXManager.GetInstance().PlayFX(FXEnv, FXName, ref m_DieFxID);
		}
	}
	
	/// <summary>
	/// Each of the three UI FX methods plays at m_UIFXAnchor and stores its ID in its own field,
	/// which OnFXFinished uses to pick the next step; completion of this one leads to the
	/// result-specific effect.
	/// </summary>
	public void PlayGameEnd2UIFX(string FxName, string AudioName)
	{
		FXEnvironmentSensor sensor = new FXEnvironmentSensor();
		sensor.SourceGameObject = m_UIFXAnchor;
        sensor.AudioName = AudioName;
        FXManager.GetInstance().PlayFX(sensor, FxName, ref m_End2FxID);
	}
	
	/// <summary>
	/// Completion of the effect played here leads to hiding the battle panels and showing the
	/// result and rank.
	/// </summary>
	public void PlayGameEndUIFX(string FxName, string AudioName)
	{
		FXEnvironmentSensor sensor = new FXEnvironmentSensor();
		sensor.SourceGameObject = m_UIFXAnchor;
        sensor.AudioName = AudioName;
        FXManager.GetInstance().PlayFX(sensor, FxName, ref m_EndFxID);
	}
	
	/// <summary>
	/// The answer feedback effect; its completion starts the attack. Every call passes the same
	/// field by ref, so a later call can replace the ID OnFXFinished is waiting for.
	/// </summary>
	public void PlayUIFX(string FxName, string AudioName)
	{
		FXEnvironmentSensor sensor = new FXEnvironmentSensor();
		sensor.SourceGameObject = m_UIFXAnchor;
        sensor.AudioName = AudioName;
        FXManager.GetInstance().PlayFX(sensor, FxName, ref m_PlayUIFxID);
	}
	
	#region --- Result UI Button ---
	/// <summary>
	/// Leaves for PKSelect only when PlayPVCGame returns true; otherwise the click does nothing.
	/// </summary>
	public void OnOKButton()
	{
		if(m_MatchComponent.PlayPVCGame())
		{
			if(null != CommonUIManager.GetInstance().GetWaitUI())
				CommonUIManager.GetInstance().GetWaitUI().ShowUI();
			
			Game.GetInstance().ChangeStage(PKSelect.GetStage());
		}
	}
	#endregion
	
	#region --- PK Component Recive ---
	/// <summary>
	/// Builds the rival from the game component's rival data. CharacterInfo must hold at least five
	/// comma-separated numbers in the order hair, face, head, body, weapon: "3,7,12,40,5" gives
	/// Hair 3, Face 7, Head 12, Body 40, Weapon 5. Fewer fields throw IndexOutOfRangeException, and
	/// text that is not a number from 0 to 65535 makes Convert.ToUInt16 throw.
	/// </summary>
	public void OnGameStart()
	{
		m_CurrentNpcDate = new PKPlayerDate();
		
		m_CurrentNpcDate.PlayerName	= m_GameComponent.PKRival.Name;
		// The rival starts at full HP; OnDamageEvent lowers it locally.
		m_CurrentNpcDate.CurrentHP = m_GameComponent.PKRival.MaxHP;
		m_CurrentNpcDate.MaxHP = m_GameComponent.PKRival.MaxHP;
		
		string[] data = m_GameComponent.PKRival.CharacterInfo.Split(',');
		
		m_CurrentNpcDate.Hair = Convert.ToUInt16(data[0]);
		m_CurrentNpcDate.Face = Convert.ToUInt16(data[1]);
		m_CurrentNpcDate.Head = Convert.ToUInt16(data[2]);
		m_CurrentNpcDate.Body = Convert.ToUInt16(data[3]);
		m_CurrentNpcDate.Weapon = Convert.ToUInt16(data[4]);
	}
	
	public void OnGameOver()
	{
	}

	/// <summary>
	/// Refreshes HP and item buttons when the game entity changes, but only after Init has cached
	/// both entities.
	/// </summary>
	public void OnUpdateGamePlayerEntity()
	{
		if(null != m_PlayerInfo &&
			null != m_GamePlayerEntity &&
			null != m_TownPlayerEntity)
		{
			m_PlayerInfo.Update(m_GamePlayerEntity, m_TownPlayerEntity.PlayerName);
			m_QuestionsDate.UpdateFunctionButton(m_GamePlayerEntity);
		}
	}
	
	public void OnUpdateItemEntity(Entity Ent)
	{
		if(null != m_QuestionsDate &&
			null != m_GamePlayerEntity)
		{
			m_QuestionsDate.UpdateFunctionButton(m_GamePlayerEntity);
		}
	}
	
	/// <summary>
	/// Shows a new question against a fixed maximum of 25. QuestType codes differ from AnswerType
	/// values: 0 is true/false, 1 multiple choice, 2 match, 3 sort; 4 only logs, and any other
	/// value shows no answer panel while the question and wait markers still appear.
	/// </summary>
	public void OnQuestionEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log(LOG_SCOP, "OnQuestionEvent");
		
		m_CurrentQuestNumber++;
		
		m_PlayerAnswerSprite.gameObject.SetActive(false);
		m_NpcAnswerSprite.gameObject.SetActive(false);
		m_RoundInfo.OnShow(m_CurrentQuestNumber, 25);
		
		GameNotifyQuestionEvent NotifyEvent = Evt.CastTo<GameNotifyQuestionEvent>();
		
		
		// Question and answer texts are rewritten in place on the event object before display.
		NotifyEvent.Question = StringFunction.ReplaceNewLineChar(NotifyEvent.Question);
		
		for(int i = 0; i < NotifyEvent.AnswerList.Count; i++)
			NotifyEvent.AnswerList[i] = StringFunction.ReplaceNewLineChar((string)NotifyEvent.AnswerList[i]);
		
		// Requests the rival's name from the font preloader before it is drawn.
		m_PreLoadFont.OnRequest(m_CurrentNpcDate.PlayerName);
		
		m_QuestionsDate.OnShowQuestionsInfo(NotifyEvent.Question);
		
		switch(NotifyEvent.QuestType) // 題型
		{
			case 0:
				m_QuestionsDate.OnShowAnswer(AnswerType.TrueFalse, NotifyEvent.AnswerList);
				break;
			case 1:
				m_QuestionsDate.OnShowAnswer(AnswerType.Multiple, NotifyEvent.AnswerList);
				break;
			case 2:
				m_QuestionsDate.OnShowAnswer(AnswerType.Match, NotifyEvent.AnswerList);
				break;
			case 3:
				m_QuestionsDate.OnShowAnswer(AnswerType.Sort, NotifyEvent.AnswerList);
				break;				
			case 4:
				PeldevioDebug.Log(LOG_SCOP, "OnQuestionEvent Fail");
				break;
		}

		m_PlayerWaitAnswerSprite.gameObject.SetActive(true);
		m_NpcWaitAnswerSprite.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The damage event ends the answering phase. m_bSkill records whether it was critical, which
	/// OnFXFinished uses to pick the skill attack. Only damage to the rival is applied here; the
	/// player's HP is read from the game entity.
	/// </summary>
	public void OnDamageEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log(LOG_SCOP, "OnDamageEvent");
		
		m_PlayerWaitAnswerSprite.gameObject.SetActive(false);
		m_NpcWaitAnswerSprite.gameObject.SetActive(false);
		
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		
		GameNotifyDamageEvent NotifyEvent = Evt.CastTo<GameNotifyDamageEvent>();
		
		m_bSkill = NotifyEvent.Critical;
		
		if(m_bSkill)
			PeldevioDebug.Log(LOG_SCOP, "OnDamageEvent Critical");
		
		if(NotifyEvent.ToNpc)
		{
	        // Clamped so the unsigned HP never wraps: 30 HP hit for 45 becomes 0 instead of a huge
	        // value, which the death check in OnUpdate relies on.
	        if (m_CurrentNpcDate.CurrentHP >= NotifyEvent.Value)
	            m_CurrentNpcDate.CurrentHP -= NotifyEvent.Value;
	        else
	            m_CurrentNpcDate.CurrentHP = 0;
		}
	}
	
	/// <summary>
	/// Match over: the result is stored for the end effect, the end panel text is filled now but
	/// shown only after the end effects finish, and the game room is left.
	/// </summary>
	public void OnScoreEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log(LOG_SCOP, "OnScoreEvent");
		
		GameNotifyPKScoreEvent NotifyEvent = Evt.CastTo<GameNotifyPKScoreEvent>();
		
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		
		m_bIsScore = true;
		
		m_eEPKResult = (EPKResult)NotifyEvent.Result;
		
		m_ScoreDate.OnSetEndInfoData(NotifyEvent, m_CurrentNpcDate.PlayerName, m_TownPlayerEntity.PKScore.ToString());
		
		m_GameComponent.LeaveGameRoom();
	}
	
	/// <summary>
	/// Marks a round that ends without an attack: the player was wrong while the rival was not
	/// correct, the player gave no result while the rival was wrong, or neither gave one (logged as
	/// an error). Whenever either side is Yes, no branch applies and the attack path in OnUpdate
	/// requests the next question instead.
	/// </summary>
	public void OnRoundEndEvent()
	{
		if(m_PlayerCorrect == CorrectType.No &&
			m_NpcCorrect != CorrectType.Yes)
		{
			m_QuestionsDate.OnHideAnswer();
			m_QuestionsDate.OnHideQuestionsInfo();
			m_bIsRoundEnd = true;
		}
		
		if(m_PlayerCorrect == CorrectType.Null &&
			m_NpcCorrect == CorrectType.No)
		{
			m_QuestionsDate.OnHideAnswer();
			m_QuestionsDate.OnHideQuestionsInfo();
			m_bIsRoundEnd = true;
		}
		
		if(m_PlayerCorrect == CorrectType.Null &&
			m_NpcCorrect == CorrectType.Null)
		{
			PeldevioDebug.Error(LOG_SCOP, "Player and Npc CorrectType Null");
			
			m_QuestionsDate.OnHideAnswer();
			m_QuestionsDate.OnHideQuestionsInfo();
			m_bIsRoundEnd = true;
		}
	}
	
	/// <summary>
	/// Shows each side's answer result: the mark sprite, a hidden wait marker, a feedback FX and,
	/// for correct answers, an incremented counter. The correctness flags set here decide in
	/// OnFXFinished which side attacks.
	/// </summary>
	public void OnPKAnswerResultEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log(LOG_SCOP, "OnPKAnswerResultEvent");
		
		GameNotifyPKAnswerResultEvent NotifyEvent = Evt.CastTo<GameNotifyPKAnswerResultEvent>();
		if(null != NotifyEvent)
		{
			switch((EPKAnswerResult)NotifyEvent.Result)
			{
				case EPKAnswerResult.EPKAR_PLAYER_CORRECT:
					m_PlayerAnswerSprite.spriteName = "Yes";
					m_PlayerAnswerSprite.gameObject.SetActive(true);
					m_PlayerWaitAnswerSprite.gameObject.SetActive(false);
					PlayUIFX("UI_QRIGHTFXPrefab", "UI_QRIGHTSoundPrefab");
					m_PlayerAnswerNumber++;
					m_PlayerAnswerLabel.text = m_PlayerAnswerNumber.ToString(); 
					m_PlayerCorrect = CorrectType.Yes;
					break;
					
				case EPKAnswerResult.EPKAR_PLAYER_WRONG:
					m_PlayerAnswerSprite.spriteName = "No";
					m_PlayerAnswerSprite.gameObject.SetActive(true);
					m_PlayerWaitAnswerSprite.gameObject.SetActive(false);
					PlayUIFX("UI_QWRONGFXPrefab", "UI_QWRONGSoundPrefab");
					m_PlayerCorrect = CorrectType.No;
					break;
					
				case EPKAnswerResult.EPKAR_RIVAL_CORRECT:
					m_NpcAnswerSprite.spriteName = "Yes";
					m_NpcAnswerSprite.gameObject.SetActive(true);
					m_NpcWaitAnswerSprite.gameObject.SetActive(false);
					m_NpcAnswerNumber++;			
					m_NpcAnswerLabel.text = m_NpcAnswerNumber.ToString();
					PlayUIFX("UI_PK1FXPrefab", "UI_PK1SoundPrefab");
					m_NpcCorrect = CorrectType.Yes;
					break;
					
				case EPKAnswerResult.EPKAR_RIVAL_WRONG:
					m_NpcAnswerSprite.spriteName = "No";
					m_NpcAnswerSprite.gameObject.SetActive(true);
					m_NpcWaitAnswerSprite.gameObject.SetActive(false);
					PlayUIFX("UI_PK2FXPrefab", "UI_PK2SoundPrefab");
					m_NpcCorrect = CorrectType.No;
					break;
			}
		}
	}
	
	/// <summary>
	/// Only function 4 has an effect: the answer timer restarts at zero and the bar tweens are
	/// switched off and on, with alpha back to 1 and colour starting from white. Function 3 and any
	/// other value do nothing.
	/// </summary>
	public void OnTriggerFunctionEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log(LOG_SCOP, "OnTriggerFunctionEvent");
		
		GameNotifyTriggerFunctionEvent TriggerEvent = Evt.CastTo<GameNotifyTriggerFunctionEvent>();
		
		if(null != TriggerEvent)
		{
			switch(TriggerEvent.Function)
			{
				case 3:
					break;
				case 4:
					m_QuestionsDate.m_QuestionsProgressBarTimer.m_Timer = 0f;
					m_QuestionsDate.m_QuestionsProgressBarTimer.Enable = true;
					
					if(null != m_QuestionsDate.m_QuestionsProgressBarTweenAlpha)
					{
						m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.enabled = false;
						m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.enabled = true;	
						m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.alpha = 1.0f;	
					}
					
					if(null != m_QuestionsDate.m_QuestionsProgressBarTweenColor)
					{
						m_QuestionsDate.m_QuestionsProgressBarTweenColor.enabled = false;
						m_QuestionsDate.m_QuestionsProgressBarTweenColor.enabled = true;
						m_QuestionsDate.m_QuestionsProgressBarTweenColor.from = Color.white;
					}
					break;
			}
		}
	}
	#endregion
	
	#region --- Q_A event ---
	/// <summary>
	/// Every answer handler hides the answer panel and only the second question panel, leaving the
	/// first panel and timer visible, then sends the answer; the rest is hidden when damage, round
	/// end or score arrives.
	/// </summary>
	public void OnSortAnswer(ushort Answer)
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer(Answer);
	}
	public void OnMatchAnswer(ushort Answer)
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer(Answer);
	}
	/// <summary>
	/// Multiple-choice buttons send the answer's position in the received order, not the button
	/// number, because OnShowAnswer shuffles the labels.
	/// </summary>
	public void OnAnswer1()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(1));
	}
	
	public void OnAnswer2()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(2));
	}
	
	public void OnAnswer3()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(3));
	}
	
	public void OnAnswer4()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(4));
	}
	
	/// <summary>
	/// True/false answers are sent as 0 for the No button and 1 for the Yes button.
	/// </summary>
	public void OnNoButton()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer(0);
	}
	
	public void OnYesButton()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo2();
		
		m_GameComponent.SendAnswer(1);
	}
	#endregion
	
	#region --- Function Button ---
	/// <summary>
	/// Items with either of these two trigger functions are ignored on click; UpdateFunctionButton
	/// marks those slots with the not-usable overlay. Slots are sent zero-based, so button 1 uses
	/// slot 0.
	/// </summary>
	public void OnFunctionButton1()
	{
		ushort ItemID = m_GamePlayerEntity.FunctionItem1;
		
		ItemTemplate Template = TableManager.GetItemTemplate(ItemID);
		
		if(Template.TriggerFunction == (uint)ETriggerFunction.ETF_SELF_PAUSE_OPPONENT || 
			Template.TriggerFunction == (uint)ETriggerFunction.ETF_OPPONENT_ANSWER_FEEDBACK)
		{
			return;
		}
		
		m_GameComponent.UseFunction(0);
	}
	
	public void OnFunctionButton2()
	{
		ushort ItemID = m_GamePlayerEntity.FunctionItem2;
		
		ItemTemplate Template = TableManager.GetItemTemplate(ItemID);
		
		if(Template.TriggerFunction == (uint)ETriggerFunction.ETF_SELF_PAUSE_OPPONENT || 
			Template.TriggerFunction == (uint)ETriggerFunction.ETF_OPPONENT_ANSWER_FEEDBACK)
		{
			return;
		}			
		
		m_GameComponent.UseFunction(1);
	}
	
	public void OnFunctionButton3()
	{
		ushort ItemID = m_GamePlayerEntity.FunctionItem3;
		
		ItemTemplate Template = TableManager.GetItemTemplate(ItemID);
		
		if(Template.TriggerFunction == (uint)ETriggerFunction.ETF_SELF_PAUSE_OPPONENT || 
			Template.TriggerFunction == (uint)ETriggerFunction.ETF_OPPONENT_ANSWER_FEEDBACK)
		{
			return;
		}			
		
		m_GameComponent.UseFunction(2);
	}
	#endregion
	
	#region --- Event ---
	/// <summary>
	/// Chains effects by matching the finished ID against the four stored IDs and clearing the
	/// match to 0. Feedback FX done: starts an attack from the correct side, the player first if
	/// both were correct, nothing if neither was. Death FX done: only clears the ID so OnUpdate may
	/// start the end effect. End2 done: plays the result effect. End done: hides the battle panels
	/// and shows the result with the rank change.
	/// </summary>
	public void OnFXFinished(int ID)
	{
		if(m_PlayUIFxID != 0 &&
			m_PlayUIFxID == ID)
		{
			m_PlayUIFxID = 0;
			if(m_PlayerCorrect == CorrectType.Yes)               
				m_bAttackToNpc = true;
			else if(m_NpcCorrect == CorrectType.Yes) 
				m_bAttackToNpc = false;
			else
				return;
			
			if(m_bAttackToNpc)
			{
				// The attack key is the body key for the basic attack, with "_SKILL" appended
				// after a critical hit.
				string key = m_PlayerAvatarManage.GetBodyKey(ElementCategoryKey.ECK_AT01);
				if(m_bSkill)
					key += "_SKILL";

				m_PlayerEventPlayer.Trigger(key);
				
				// HP was already reduced in OnDamageEvent; the panel is refreshed as the attack
				// starts.
				m_NPCInfo.Update(m_CurrentNpcDate);
				
				m_bBeginAttack = true;
				
				PeldevioDebug.Log(LOG_SCOP, "Attack Begin");
			}
			else
			{
				string key = m_NpcAvatarManage.GetBodyKey(ElementCategoryKey.ECK_AT01);
				if(m_bSkill)
					key += "_SKILL";

				m_NpcEventPlayer.Trigger(key);

				m_PlayerInfo.Update(m_GamePlayerEntity, m_TownPlayerEntity.PlayerName);
				
				m_bBeginAttack = true;
				
				PeldevioDebug.Log(LOG_SCOP, "Attack Begin");
			}
		}
		else if(m_DieFxID != 0 &&
			m_DieFxID == ID)
		{
			m_DieFxID = 0;
		}
		else if(m_End2FxID != 0 &&
			m_End2FxID == ID)
		{
			m_End2FxID = 0;
			
			// DRAW is tested first; of the remaining results, those ordered at or below
			// EPKR_WIN_HP take the PK4 effects and the rest the PK5 effects, the same split used
			// for the first end label.
			if(m_eEPKResult == EPKResult.EPKR_DRAW)
			{
				PlayGameEndUIFX("UI_PK6FXPrefab", "UI_PK6SoundPrefab");
			}
			else if(m_eEPKResult <= EPKResult.EPKR_WIN_HP)
			{
				PlayGameEndUIFX("UI_PK4FXPrefab", "UI_PK4SoundPrefab");
			}
			else
			{
				PlayGameEndUIFX("UI_PK5FXPrefab", "UI_PK5SoundPrefab");
			}
		}
		else if(m_EndFxID != 0 &&
			m_EndFxID == ID)
		{
			m_EndFxID = 0;
			
			m_RoundInfo.OnHide();
			m_NPCInfo.OnHide(); 
			m_PlayerInfo.OnHide();
			
			m_QuestionsDate.OnHideAnswer();
			m_QuestionsDate.OnHideQuestionsInfo();
			
			int multi = 0;
			
			// Compares the current rank with the one captured in Init: a smaller number gives 1, a
			// larger one 2, equal stays 0. Captured 12 and now 9 gives 1.
			if(m_RankPlayerEntity.PKScoreRank < m_CurrentPKScoreRank) // 排名上升
				multi = 1;
			else if(m_RankPlayerEntity.PKScoreRank > m_CurrentPKScoreRank) // 排名下降
				multi = 2;
			
			m_ScoreDate.OnUpdatePKScoreRank(m_RankPlayerEntity.PKScoreRank.ToString(), multi);
			
			m_ScoreDate.OnShowEndInfo();
		}
	}
	#endregion
	
	#region --- Object Data ---
	/// <summary>
	/// Rival state built in OnGameStart; the equipment IDs are table keys used for avatar pieces
	/// and texture preloading.
	/// </summary>
	class PKPlayerDate
	{
		public PKPlayerDate(){}
		public string PlayerName;
		public uint CurrentHP; 		// 目前HP
		public uint MaxHP;   		// 最大的HP
		public ushort Hair; 		
		public ushort Face; 	     	
		public ushort Head;			
		public ushort Body;			
		public ushort Weapon;
	}
	
	/// <summary>
	/// Round counter panel; Begin caches its objects by scene name and OnShow or OnHide play the
	/// show or hide tweens.
	/// </summary>
	class RoundInfo
	{
		GameObject m_RoundInfo2ShowObject;
		GameObject m_RoundInfo2HideObject;
		GameObject m_RoundInfo2Object;
		UILabel m_CurrentQuestLabel;
		UILabel m_MaxQuestLabel;
		
		public RoundInfo(){}
		
		public void Begin()
		{
			if(null == m_RoundInfo2ShowObject)
				m_RoundInfo2ShowObject = GameObject.Find("Round2Show");
			if(null == m_RoundInfo2HideObject)
				m_RoundInfo2HideObject = GameObject.Find("Round2Hide");
			if(null == m_RoundInfo2Object)
				m_RoundInfo2Object = GameObject.Find("Round2Info");
			if(null == m_CurrentQuestLabel)
				m_CurrentQuestLabel = GameObject.Find("CurrentQuestionLabel").GetComponentInChildren<UILabel>();
			if(null == m_MaxQuestLabel)
				m_MaxQuestLabel = GameObject.Find("MaxQuestionLabel").GetComponentInChildren<UILabel>();
		}
		
		public void OnShow(int CurrentQuest, int MaxQuest)
		{
			if(null != m_RoundInfo2ShowObject && null != m_RoundInfo2Object)
			{
				UIPlayTween PlayTween = m_RoundInfo2ShowObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
			}
			
			if(null != m_CurrentQuestLabel)
				m_CurrentQuestLabel.text = CurrentQuest.ToString();
			if(null != m_MaxQuestLabel)
				m_MaxQuestLabel.text = MaxQuest.ToString();
		}
		
		public void OnHide()
		{
			if(null != m_RoundInfo2HideObject && null != m_RoundInfo2Object)
			{
				UIPlayTween PlayTween = m_RoundInfo2HideObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
			}
		}
		
		/// <summary>
		/// Returns false only when the panel's y is more than 5 units below the hide anchor's y:
		/// with the anchor at 100, y 94 gives false and y 96 gives true. Missing objects also give
		/// true.
		/// </summary>
		public bool IsHide()
		{
			if(null != m_RoundInfo2HideObject && null != m_RoundInfo2Object)
			{
				if((m_RoundInfo2Object.transform.localPosition.y) < (m_RoundInfo2HideObject.transform.localPosition.y - 5.0f))
				{
					return false;
				}
			}
			return true;
		}
	}
	
	/// <summary>
	/// Player's HP and name panel; Update also slides the panel in when IsHide reports it hidden.
	/// </summary>
	class PlayerInfo
	{
		UILabel m_PlayerHPLabel; 
		UILabel m_PlayerNameLabel;
		UISlider m_PlayerHPSlider;
		GameObject m_PlayerInfoShowObject;
		GameObject m_PlayerInfoHideObject;
		GameObject m_PlayerInfoObject;
		
		public PlayerInfo(){}
		
		public void Begin()
		{
			if(null == m_PlayerInfoShowObject)
				m_PlayerInfoShowObject = GameObject.Find("PlayerShow");
			if(null == m_PlayerInfoHideObject)
				m_PlayerInfoHideObject = GameObject.Find("PlayerHide");
			if(null == m_PlayerInfoObject)
				m_PlayerInfoObject = GameObject.Find("PlayerInfo");
			
			if(null == m_PlayerHPLabel)
				m_PlayerHPLabel = GameObject.Find("PlayerHPLabel").GetComponentInChildren<UILabel>();
			if(null == m_PlayerNameLabel)
				m_PlayerNameLabel = GameObject.Find("PlayerNameLabel").GetComponentInChildren<UILabel>();
			if(null == m_PlayerHPSlider)
				m_PlayerHPSlider = GameObject.Find("PlayerHPSlider").GetComponentInChildren<UISlider>();
		}
		
		public void Update(GamePlayerEntity PlayerEntity, string name)
		{
			if(null == PlayerEntity)
				return;
			
			m_PlayerHPLabel.text = PlayerEntity.HP.ToString();
			m_PlayerNameLabel.text = name;
			
			// The local holds a ratio, not a maximum: 45 HP of 60 gives 0.75. Float division by a
			// MaxHP of 0 gives infinity or NaN rather than throwing.
			float MaxHP = (float)PlayerEntity.HP / (float)PlayerEntity.MaxHP;
			
			m_PlayerHPSlider.value = MaxHP;
			
			if(IsHide())
				OnShow();
		}
		
		public void OnShow()
		{
			if(null != m_PlayerInfoShowObject && null != m_PlayerInfoObject)
			{
				UIPlayTween PlayTween = m_PlayerInfoShowObject.GetComponent<UIPlayTween>();
				
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
				return;
			}
		}
		
		public void OnHide()
		{
			if(null != m_PlayerInfoHideObject && null != m_PlayerInfoObject)
			{
				UIPlayTween PlayTween = m_PlayerInfoHideObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
			}
		}
		
		/// <summary>
		/// Same rule as RoundInfo.IsHide but on x with a 10-unit margin.
		/// </summary>
		public bool IsHide()
		{
			if(null != m_PlayerInfoHideObject && null != m_PlayerInfoObject)
			{
				if((m_PlayerInfoObject.transform.localPosition.x) < (m_PlayerInfoHideObject.transform.localPosition.x - 10.0f))
				{
					return false;
				}
			}
			return true;
		}
	}
	
	/// <summary>
	/// Rival's HP and name panel, fed from PKPlayerDate instead of an entity.
	/// </summary>
	class NPCInfo
	{
		UILabel m_NpcHPLabel; 
		UILabel m_NpcNameLabel;
		UISlider m_NpcHPSlider;
		GameObject m_NPCInfoShowObject;
		GameObject m_NPCInfoHideObject;
		GameObject m_NPCInfoObject;
		
		public NPCInfo(){}
		
		public void Begin()
		{
			if(null == m_NPCInfoShowObject)
				m_NPCInfoShowObject = GameObject.Find("NpcShow");
			if(null == m_NPCInfoHideObject)
				m_NPCInfoHideObject = GameObject.Find("NpcHide");
			if(null == m_NPCInfoObject)
				m_NPCInfoObject = GameObject.Find("NPCInfo");
			
			if(null == m_NpcHPLabel)
				m_NpcHPLabel = GameObject.Find("NpcHPLabel").GetComponentInChildren<UILabel>();
			if(null == m_NpcNameLabel)
				m_NpcNameLabel = GameObject.Find("NpcNameLabel").GetComponentInChildren<UILabel>();
			if(null == m_NpcHPSlider)
				m_NpcHPSlider = GameObject.Find("NpcHPSlider").GetComponentInChildren<UISlider>();
		}
		
		public void Update(PKPlayerDate Npc)
		{
			if(null == Npc)
				return;
			
			PeldevioDebug.Log(LOG_SCOP, "Update Npc MaxHP :" + Npc.MaxHP.ToString() + ", CurrentHP :" + Npc.CurrentHP.ToString());
			
			m_NpcHPLabel.text = Npc.CurrentHP.ToString();
			m_NpcNameLabel.text = Npc.PlayerName;
			
			float SliderValue = (float)Npc.CurrentHP / (float)Npc.MaxHP;
			
			m_NpcHPSlider.value = SliderValue;
			
			if(IsHide())
				OnShow();
		}
		
		/// <summary>
		/// Overload that zeroes the HP label and slider without touching the name or panel
		/// position.
		/// </summary>
		public void Update()
		{
			m_NpcHPLabel.text = "0";
			m_NpcHPSlider.value = 0;
		}
		
		public void OnShow()
		{
			if(null != m_NPCInfoShowObject && null != m_NPCInfoObject)
			{
				UIPlayTween PlayTween = m_NPCInfoShowObject.GetComponent<UIPlayTween>();
				
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
				return;
			}
		}
		
		public void OnHide()
		{
			if(null != m_NPCInfoHideObject && null != m_NPCInfoObject)
			{
				UIPlayTween PlayTween = m_NPCInfoHideObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
			}
		}
		
		/// <summary>
		/// Same test as the round panel but with a 10-unit margin on y.
		/// </summary>
		public bool IsHide()
		{
			if(null != m_NPCInfoHideObject && null != m_NPCInfoObject)
			{
				if((m_NPCInfoObject.transform.localPosition.y) < (m_NPCInfoHideObject.transform.localPosition.y - 10.0f))
				{
					return false;
				}
			}
			return true;
		}
	}
	
	/// <summary>
	/// Owns the question, answer and item-button UI. Begin caches scene objects and configures the
	/// answer timer; the show and hide methods are driven by the stage's event handlers; m_Answers
	/// keeps multiple-choice answers in received order so clicks can be mapped back.
	/// </summary>
	class QuestionsDate
	{
		GameObject m_MultipleObject;
		GameObject m_TrueFalseObject;
		public GameObject m_MatchObject;
		GameObject m_MatchShowObject;
		GameObject m_MatchHideObject;
		public GameObject m_SortObject;
		GameObject m_SortShowObject;
		GameObject m_SortHideObject;
		GameObject m_MultipleShowObject;
		GameObject m_MultipleHideObject;
		GameObject m_TrueFalseShowObject;
		GameObject m_TrueFalseHideObject;
		
		GameObject m_QuestionsObject;
		GameObject m_QuestionsShowObject;
		GameObject m_QuestionsHideObject;
		
		GameObject m_Questions2Object;
		GameObject m_Questions2ShowObject;
		GameObject m_Questions2HideObject;
		
		GameObject m_FunctionButton1Object;
		GameObject m_FunctionButton2Object;
		GameObject m_FunctionButton3Object;
		
		UILabel m_QuestionsUILabel;
		UILabel m_AnsLabel1;
		UILabel m_AnsLabel2;
		UILabel m_AnsLabel3;
		UILabel m_AnsLabel4;
		UISlider m_QuestionsTimeSlider;
		
		UITexture m_NoUseTexture1; 
		UITexture m_NoUseTexture2;
		UITexture m_NoUseTexture3;
		UILabel m_NoUseLabel1;
		UILabel m_NoUseLabel2;
		UILabel m_NoUseLabel3;
		
		public TweenAlpha m_QuestionsProgressBarTweenAlpha;
		public TweenColor m_QuestionsProgressBarTweenColor;
		
		GameObject m_QuestionTypeShowGameObject;
		GameObject m_QuestionTypeHideGameObject;
		
		UISprite m_QuestionTypeNameIconUISprite;
        
		/// <summary>
		/// The four multiple-choice answers in the order received, refilled by each OnShowAnswer
		/// call.
		/// </summary>
		System.Collections.Generic.List<string> m_Answers = new System.Collections.Generic.List<string>();
		public ProgressBarTimer m_QuestionsProgressBarTimer;
		
		public QuestionsDate(){}
		
		public void Begin(ushort QuestionAnswerTime)
		{
			
			
			if(null == m_QuestionTypeShowGameObject)
				m_QuestionTypeShowGameObject = GameObject.Find("Questions3Show");
			if(null == m_QuestionTypeHideGameObject)
				m_QuestionTypeHideGameObject = GameObject.Find("Questions3Hide");
			
			if(null == m_QuestionTypeNameIconUISprite)
			{
				GameObject QuesTypeIconGameObject = GameObject.Find("QuestionTypeNameIcon");
				
				if(null != QuesTypeIconGameObject)
				{
					m_QuestionTypeNameIconUISprite = QuesTypeIconGameObject.GetComponent<UISprite>();	
				}
			}		
			
			if(null == m_MultipleShowObject)
				m_MultipleShowObject = GameObject.Find("MultipleShow");
			if(null == m_MultipleHideObject)
				m_MultipleHideObject = GameObject.Find("MultipleHide");
			if(null == m_MatchShowObject)
				m_MatchShowObject = GameObject.Find("MatchShow");
			if(null == m_MatchHideObject)
				m_MatchHideObject = GameObject.Find("MatchHide");
			if(null == m_SortShowObject)
				m_SortShowObject = GameObject.Find("SortShow");
			if(null == m_SortHideObject)
				m_SortHideObject = GameObject.Find("SortHide");
			if(null == m_TrueFalseShowObject)
				m_TrueFalseShowObject = GameObject.Find("TrueFalseShow");
			if(null == m_TrueFalseHideObject)
				m_TrueFalseHideObject = GameObject.Find("TrueFalseHide");
			if(null == m_TrueFalseObject)
				m_TrueFalseObject = GameObject.Find("TrueFalse");
			if(null == m_MultipleObject)
				m_MultipleObject = GameObject.Find("Multiple");	
			if(null == m_MatchObject)
				m_MatchObject = GameObject.Find("Match");
			if(null == m_SortObject)
				m_SortObject = GameObject.Find("Sort");
			
			if(null == m_QuestionsUILabel)
				m_QuestionsUILabel = GameObject.Find("QuestionsLabel").GetComponentInChildren<UILabel>();
			if(null == m_AnsLabel1)
				m_AnsLabel1 = GameObject.Find("AnsLabel1").GetComponentInChildren<UILabel>();
			if(null == m_AnsLabel2)
				m_AnsLabel2 = GameObject.Find("AnsLabel2").GetComponentInChildren<UILabel>();
			if(null == m_AnsLabel3)
				m_AnsLabel3 = GameObject.Find("AnsLabel3").GetComponentInChildren<UILabel>();
			if(null == m_AnsLabel4)
				m_AnsLabel4 = GameObject.Find("AnsLabel4").GetComponentInChildren<UILabel>();

			
			if(null == m_QuestionsObject)
				m_QuestionsObject = GameObject.Find("QuestionsInfo");
			if(null == m_QuestionsShowObject)
				m_QuestionsShowObject = GameObject.Find("QuestionsShow");
			if(null == m_QuestionsHideObject)
				m_QuestionsHideObject = GameObject.Find("QuestionsHide");
			if(null == m_Questions2Object)
				m_Questions2Object = GameObject.Find("Questions2Info");
			if(null == m_Questions2ShowObject)
				m_Questions2ShowObject = GameObject.Find("Questions2Show");
			if(null == m_Questions2HideObject)
				m_Questions2HideObject = GameObject.Find("Questions2Hide");
			// The timer and bar tweens are set up only when the slider is first found, so MaxTime
			// and the tween delays come from the first Begin call of this instance; OnEnter makes
			// a new instance each visit.
			if(null == m_QuestionsTimeSlider)
			{
				m_QuestionsTimeSlider = GameObject.Find("QuestionsTimeSlider").GetComponentInChildren<UISlider>();
				m_QuestionsProgressBarTimer = GameObject.Find("QuestionsTimeSlider").GetComponentInChildren<ProgressBarTimer>();
				if(null != m_QuestionsProgressBarTimer)
				{
					m_QuestionsProgressBarTimer.m_Timer = 0f;
					m_QuestionsProgressBarTimer.MaxTime = QuestionAnswerTime;
					m_QuestionsProgressBarTimer.Enable = false;
				}
				
				if(null == m_QuestionsProgressBarTweenAlpha)
				{
					// The tweens sit on the slider's Foreground child and are added when missing.
					m_QuestionsProgressBarTweenAlpha = GameObject.Find("QuestionsTimeSlider/Foreground").GetComponent<TweenAlpha>();
					if(null == m_QuestionsProgressBarTweenAlpha)
						m_QuestionsProgressBarTweenAlpha = GameObject.Find("QuestionsTimeSlider/Foreground").AddComponent<TweenAlpha>();
					
					m_QuestionsProgressBarTweenColor = GameObject.Find("QuestionsTimeSlider/Foreground").GetComponentInChildren<TweenColor>();
					if(null == m_QuestionsProgressBarTweenColor)
						m_QuestionsProgressBarTweenColor = GameObject.Find("QuestionsTimeSlider/Foreground").AddComponent<TweenColor>();
					
					if(null != m_QuestionsProgressBarTweenAlpha)
					{
						m_QuestionsProgressBarTweenAlpha.from = 0.0f;
						m_QuestionsProgressBarTweenAlpha.to = 1.0f;
						m_QuestionsProgressBarTweenAlpha.duration = 0.2f;
		                // The tween object starts inactive; OnShowQuestionsInfo activates it for
		                // each question.
		                m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(false);
						m_QuestionsProgressBarTweenAlpha.style = UITweener.Style.PingPong;
						// Alpha blinking is delayed by the limit minus 5 and the red tint by the
						// limit minus 3: with 11 the delays are 6 and 8. Negative results are
						// clamped to 0, so a limit of 4 blinks at once.
						float time = QuestionAnswerTime - 5;
						if(time < 0)
							time = 0;	
						m_QuestionsProgressBarTweenAlpha.delay = time;
					}
					
					if(null != m_QuestionsProgressBarTweenColor)
					{
						m_QuestionsProgressBarTweenColor.from = Color.white;
						m_QuestionsProgressBarTweenColor.to = Color.red;
						m_QuestionsProgressBarTweenColor.duration = 0.2f;
		                m_QuestionsProgressBarTweenColor.gameObject.SetActive(false);
						m_QuestionsProgressBarTweenColor.style = UITweener.Style.Once;
						float time = QuestionAnswerTime - 3;
						if(time < 0)
							time = 0;	
						m_QuestionsProgressBarTweenColor.delay = time;
					}
				}
			}
			
			if(null == m_FunctionButton1Object)
				m_FunctionButton1Object = GameObject.Find("FunctionButton1");
			if(null == m_FunctionButton2Object)
				m_FunctionButton2Object = GameObject.Find("FunctionButton2");
			if(null == m_FunctionButton3Object)
				m_FunctionButton3Object = GameObject.Find("FunctionButton3");
			
			// The not-usable overlays start hidden; UpdateFunctionButton turns them on for items
			// with the two ignored trigger functions.
			if(null == m_NoUseTexture1)
			{
				m_NoUseTexture1 = GameObject.Find("NoUseTexture1").GetComponentInChildren<UITexture>();
				m_NoUseTexture1.gameObject.SetActive(false);
			}
			if(null == m_NoUseTexture2)
			{
				m_NoUseTexture2 = GameObject.Find("NoUseTexture2").GetComponentInChildren<UITexture>();
				m_NoUseTexture2.gameObject.SetActive(false);
			}
			if(null == m_NoUseTexture3)
			{
				m_NoUseTexture3 = GameObject.Find("NoUseTexture3").GetComponentInChildren<UITexture>();
				m_NoUseTexture3.gameObject.SetActive(false);
			}
			
			if(null == m_NoUseLabel1)
			{	
				m_NoUseLabel1 = GameObject.Find("NoUseLabel1").GetComponentInChildren<UILabel>();
				m_NoUseLabel1.gameObject.SetActive(false);
			}
			if(null == m_NoUseLabel2)
			{	
				m_NoUseLabel2 = GameObject.Find("NoUseLabel2").GetComponentInChildren<UILabel>();
				m_NoUseLabel2.gameObject.SetActive(false);
			}
			if(null == m_NoUseLabel3)
			{	
				m_NoUseLabel3 = GameObject.Find("NoUseLabel3").GetComponentInChildren<UILabel>();
				m_NoUseLabel3.gameObject.SetActive(false);
			}						
		}
		
		/// <summary>
		/// First hides every slot whose item ID or amount is 0, then shows each filled slot that
		/// has a button and a table entry, with its icon and amount. Items with the two trigger
		/// functions the click handlers ignore also get the overlay texture and translated label.
		/// </summary>
		public void UpdateFunctionButton(GamePlayerEntity Player)
		{
			ushort item1 = Player.FunctionItem1;
			ushort item2 = Player.FunctionItem2;
			ushort item3 = Player.FunctionItem3;
		
			if(item1 == 0 || Player.FunctionItemAmount1 == 0)
			{
				m_FunctionButton1Object.SetActive(false);
			}
			if(item2 == 0 || Player.FunctionItemAmount2 == 0)
			{
				m_FunctionButton2Object.SetActive(false);
			}
			if(item3 == 0 || Player.FunctionItemAmount3 == 0)
			{
				m_FunctionButton3Object.SetActive(false);
			}
			
			if(item1 != 0 && Player.FunctionItemAmount1 != 0)
			{
				ItemTemplate item1Template = TableManager.GetItemTemplate(item1);
				if(null != m_FunctionButton1Object && item1Template != null)
				{
					if(item1Template.TriggerFunction == (uint)ETriggerFunction.ETF_SELF_PAUSE_OPPONENT || item1Template.TriggerFunction == (uint)ETriggerFunction.ETF_OPPONENT_ANSWER_FEEDBACK)
					{
						if(m_NoUseTexture1 != null)
							m_NoUseTexture1.gameObject.SetActive(true);
						if(m_NoUseLabel1 != null)
						{
							m_NoUseLabel1.text = StringTranslator.GetText("1VS1_FIGHTING_8");
							m_NoUseLabel1.gameObject.SetActive(true);
						}
					}
					
					m_FunctionButton1Object.SetActive(true);
					
					UISprite Sprite = m_FunctionButton1Object.GetComponentInChildren<UISprite>();
					if(null != Sprite)
					{
						Sprite.spriteName = item1Template.Icon;
					}
					
					UILabel Label = m_FunctionButton1Object.GetComponentInChildren<UILabel>();
					if(null != Label)
					{
						Label.text = Player.FunctionItemAmount1.ToString();
					}
				}
			}
			
			if(item2 != 0 && Player.FunctionItemAmount2 != 0)
			{
				ItemTemplate item2Template = TableManager.GetItemTemplate(item2);
				if(null != m_FunctionButton2Object && item2Template != null)
				{
					if(item2Template.TriggerFunction == (uint)ETriggerFunction.ETF_SELF_PAUSE_OPPONENT || item2Template.TriggerFunction == (uint)ETriggerFunction.ETF_OPPONENT_ANSWER_FEEDBACK)
					{
						if(m_NoUseTexture2 != null)
							m_NoUseTexture2.gameObject.SetActive(true);
						if(m_NoUseLabel2 != null)
						{
							m_NoUseLabel2.text = StringTranslator.GetText("1VS1_FIGHTING_8");
							m_NoUseLabel2.gameObject.SetActive(true);
						}
					}
					
					m_FunctionButton2Object.SetActive(true);
					
					UISprite Sprite = m_FunctionButton2Object.GetComponentInChildren<UISprite>();
					if(null != Sprite)
					{
						Sprite.spriteName = item2Template.Icon;
					}
					
					UILabel Label = m_FunctionButton2Object.GetComponentInChildren<UILabel>();
					if(null != Label)
					{
						Label.text = Player.FunctionItemAmount2.ToString();
					}
				}
			}
			
			if(item3 != 0 && Player.FunctionItemAmount3 != 0)
			{
				ItemTemplate item3Template = TableManager.GetItemTemplate(item3);
				if(null != m_FunctionButton3Object && item3Template != null)
				{
					if(item3Template.TriggerFunction == (uint)ETriggerFunction.ETF_SELF_PAUSE_OPPONENT || item3Template.TriggerFunction == (uint)ETriggerFunction.ETF_OPPONENT_ANSWER_FEEDBACK)
					{
						if(m_NoUseTexture3 != null)
							m_NoUseTexture3.gameObject.SetActive(true);
						if(m_NoUseLabel3 != null)
						{
							m_NoUseLabel3.text = StringTranslator.GetText("1VS1_FIGHTING_8");
							m_NoUseLabel3.gameObject.SetActive(true);
						}
					}
					
					m_FunctionButton3Object.SetActive(true);
					
					UISprite Sprite = m_FunctionButton3Object.GetComponentInChildren<UISprite>();
					if(null != Sprite)
					{
						Sprite.spriteName = item3Template.Icon;
					}
					
					UILabel Label = m_FunctionButton3Object.GetComponentInChildren<UILabel>();
					if(null != Label)
					{
						Label.text = Player.FunctionItemAmount3.ToString();
					}
				}
			}
			
		}
		
		/// <summary>
		/// Returns the 1-based position, in server order, of the answer shown on the given label.
		/// The label text must equal the stored answer exactly.
		/// If nothing matches, or the index is not 1 to 4, it logs and returns 1.
		/// </summary>
		public int GetMultipleAnswer(int Index)
		{
			// Example: answers A, B, C, D in received order with label 1 showing C returns 3. With
			// duplicate answer texts the first match wins.
			if(Index == 1)
			{
				for(int i = 0; i < m_Answers.Count; i++)
				{
					if(m_AnsLabel1.text == m_Answers[i])
						return (i + 1);
				}
			}
			else if(Index == 2)
			{
				for(int i = 0; i < m_Answers.Count; i++)
				{
					if(m_AnsLabel2.text == m_Answers[i])
						return (i + 1);
				}				
			}
			else if(Index == 3)
			{
				for(int i = 0; i < m_Answers.Count; i++)
				{
					if(m_AnsLabel3.text == m_Answers[i])
						return (i + 1);
				}				
			}			
			else if(Index == 4)
			{
				for(int i = 0; i < m_Answers.Count; i++)
				{
					if(m_AnsLabel4.text == m_Answers[i])
						return (i + 1);
				}				
			}
			
			PeldevioDebug.Log(LOG_SCOP, "GetMultipleAnswer Index :" + Index.ToString() + " Fail.");
			
			return 1;
		}
		
		/// <summary>
		/// For multiple choice the answers are first copied in received order, then dealt to the
		/// four labels by drawing a random remaining index each time, which removes every entry
		/// from the caller's list. AnswerList must hold at least four strings. Match and Sort pass
		/// the list to their components; any other type shows the true/false panel.
		/// </summary>
		public void OnShowAnswer(AnswerType Type, System.Collections.ArrayList AnswerList)
		{
			if(Type == AnswerType.Multiple)
			{
				m_Answers.Clear();
				
				m_Answers.Add((string)AnswerList[0]);
				m_Answers.Add((string)AnswerList[1]);
				m_Answers.Add((string)AnswerList[2]);
				m_Answers.Add((string)AnswerList[3]);
				
				// Example draw: from A, B, C, D index 2 puts C on label 1 and leaves A, B, D.
				// Random.Range with int bounds excludes the upper bound, so the index is always
				// valid.
				int Index = UnityEngine.Random.Range(0, AnswerList.Count);
				m_AnsLabel1.text = (string)AnswerList[Index];
				AnswerList.RemoveAt(Index);
				Index = UnityEngine.Random.Range(0, AnswerList.Count);
				m_AnsLabel2.text = (string)AnswerList[Index];
				AnswerList.RemoveAt(Index);
				Index = UnityEngine.Random.Range(0, AnswerList.Count);
				m_AnsLabel3.text = (string)AnswerList[Index];
				AnswerList.RemoveAt(Index);
				Index = UnityEngine.Random.Range(0, AnswerList.Count);
				m_AnsLabel4.text = (string)AnswerList[Index];
				AnswerList.RemoveAt(Index);
				
				UIPlayTween PlayTween = m_MultipleShowObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}					
				
				UIPlayTween TypePlayTween = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if(null != TypePlayTween)
				{
					TypePlayTween.Play(true);
				}
				
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Multiple";

				
			}
			else if(Type == AnswerType.Match)
			{
				QuestionsMatch Match = m_MatchObject.GetComponent<QuestionsMatch>();
				Match.SetName(AnswerList, true);
				UIPlayTween PlayTween = m_MatchShowObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					// Match check boxes are cleared only when the show tween exists.
					Match.CleanAllCheckBox();
					PlayTween.Play(true);
				}	
				
				UIPlayTween TypePlayTween = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if(null != TypePlayTween)
				{
					TypePlayTween.Play(true);						
				}
				
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Match";
			}
			else if(Type == AnswerType.Sort)
			{
				QuestionsSort Sort = m_SortObject.GetComponent<QuestionsSort>();
				Sort.SetName(AnswerList, true);
				UIPlayTween PlayTween = m_SortShowObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
				
				UIPlayTween TypePlayTween = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if(null != TypePlayTween)
				{
					TypePlayTween.Play(true);						
				}
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Sort";
			}
			else
			{
				UIPlayTween PlayTween = m_TrueFalseShowObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
				
				UIPlayTween TypePlayTween = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if(null != TypePlayTween)
				{
					TypePlayTween.Play(true);						
				}
				
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_TrueFalse";
			}
		}
		
		/// <summary>
		/// Each answer panel's hide tween plays only if that panel is not already at its hide
		/// anchor, compared with Vector3 inequality; the question type banner's hide tween always
		/// plays.
		/// </summary>
		public void OnHideAnswer()
		{
			if(null != m_MultipleHideObject && null != m_MultipleObject)
			{   
				if(m_MultipleObject.transform.localPosition != m_MultipleHideObject.transform.localPosition)
				{
					UIPlayTween PlayTween = m_MultipleHideObject.GetComponent<UIPlayTween>();
					if(null != PlayTween)
					{
						PlayTween.Play(true);
					}						
				}
			}
		 	
			if(null != m_TrueFalseHideObject && null != m_TrueFalseObject)
			{
				if(m_TrueFalseObject.transform.localPosition != m_TrueFalseHideObject.transform.localPosition)
				{
					UIPlayTween PlayTween = m_TrueFalseHideObject.GetComponent<UIPlayTween>();
					if(null != PlayTween)
					{
						PlayTween.Play(true);
					}
				}
			}
			
			if(null != m_MatchHideObject && null != m_MatchObject)
			{ 
				if(m_MatchObject.transform.localPosition != m_MatchHideObject.transform.localPosition)
				{
					UIPlayTween PlayTween = m_MatchHideObject.GetComponent<UIPlayTween>();
					if(null != PlayTween)
					{
						PlayTween.Play(true);
					}						
				}
			}
			
			if(null != m_SortHideObject && null != m_SortObject)
			{
				if(m_SortObject.transform.localPosition != m_SortHideObject.transform.localPosition)
				{
					UIPlayTween PlayTween = m_SortHideObject.GetComponent<UIPlayTween>();
					if(null != PlayTween)
					{
						PlayTween.Play(true);
					}						
				}
			}
			
			UIPlayTween TypePlayTween = m_QuestionTypeHideGameObject.GetComponent<UIPlayTween>();
			if(null != TypePlayTween)
			{
				TypePlayTween.Play(true);
			}		
		}
		
		/// <summary>
		/// Shows the question text on both question panels, restarts the timer at zero and
		/// reactivates the bar tweens at full alpha and white.
		/// </summary>
		public void OnShowQuestionsInfo(string Question)
		{
			m_QuestionsUILabel.text = Question;
			UIPlayTween PlayTween = m_QuestionsShowObject.GetComponent<UIPlayTween>();
			if(null != PlayTween)
			{
				PlayTween.Play(true);
			}			
			UIPlayTween PlayTween2 = m_Questions2ShowObject.GetComponent<UIPlayTween>();
			if(null != PlayTween2)
			{
				PlayTween2.Play(true);
			}			
			
			if(null != m_QuestionsProgressBarTimer)
			{
				m_QuestionsProgressBarTimer.m_Timer = 0f;
				m_QuestionsProgressBarTimer.Enable = true;
			}
			
			if(null != m_QuestionsProgressBarTweenAlpha)
			{
				
				m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(true);
				m_QuestionsProgressBarTweenAlpha.enabled = true;	
				m_QuestionsProgressBarTweenAlpha.alpha = 1.0f;	
			}
			
			if(null != m_QuestionsProgressBarTweenColor)
			{
				m_QuestionsProgressBarTweenColor.gameObject.SetActive(true);
				m_QuestionsProgressBarTweenColor.enabled = true;
				m_QuestionsProgressBarTweenColor.from = Color.white;
			}
		}
		
		/// <summary>
		/// Counterpart of OnShowQuestionsInfo: hides both question panels and stops and resets the
		/// timer and bar tweens.
		/// </summary>
		public void OnHideQuestionsInfo()
		{
            if (null != m_QuestionsHideObject && null != m_QuestionsObject)
            {
                UIPlayTween PlayTween = m_QuestionsHideObject.GetComponent<UIPlayTween>();
                if (null != PlayTween)
                {
                    PlayTween.Play(true);
                }
                UIPlayTween PlayTween2 = m_Questions2HideObject.GetComponent<UIPlayTween>();
                if (null != PlayTween2)
                {
                    PlayTween2.Play(true);
                }
            }
			
			if(null != m_QuestionsProgressBarTimer)
			{
				m_QuestionsProgressBarTimer.Enable = false;
				m_QuestionsProgressBarTimer.m_Timer = 0f;
			}
			
			if(null != m_QuestionsProgressBarTweenAlpha)
			{
				m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(false);
				m_QuestionsProgressBarTweenAlpha.enabled = false;	
				m_QuestionsProgressBarTweenAlpha.alpha = 1.0f;	
			}
			
			if(null != m_QuestionsProgressBarTweenColor)
			{
				m_QuestionsProgressBarTweenColor.gameObject.SetActive(false);
				m_QuestionsProgressBarTweenColor.enabled = false;
				m_QuestionsProgressBarTweenColor.from = Color.white;
			}
		}
		
		/// <summary>
		/// Hides only the second question panel; the timer keeps running until OnHideQuestionsInfo.
		/// </summary>
		public void OnHideQuestionsInfo2()
		{
            if (null != m_QuestionsObject)
            {
                UIPlayTween PlayTween = m_Questions2HideObject.GetComponent<UIPlayTween>();
                if (null != PlayTween)
                {
                    PlayTween.Play(true);
                }	
            }	
		}
		
		/// <summary>
		/// Unlike the other hidden-state checks, this one does not test its objects for null first.
		/// </summary>
		public bool IsHideQuestionsInfo()
		{
			if(m_QuestionsObject.transform.localPosition.y < (m_QuestionsHideObject.transform.localPosition.y - 10.0f))
			{
				return false;
			}
			return true;		
		}
	}

	/// <summary>
	/// End-of-match result panel: texts are filled by OnSetEndInfoData and OnUpdatePKScoreRank,
	/// then slid in by OnShowEndInfo.
	/// </summary>
	class ScoreDate
	{
		public GameObject m_EndObject;
		public GameObject m_EndShowObject;
		public GameObject m_EndHideObject;
		
		public UILabel m_EndLabel1;
		public UILabel m_EndLabel2;
		public UILabel m_EndLabel3;
		public UILabel m_EndLabel4;
		public GameObject m_RankGroupObject;
		
		public ScoreDate(){}

		public void Begin()
		{
			if(null == m_EndObject)
				m_EndObject = GameObject.Find("EndInfo");
			
			if(null == m_EndShowObject)
				m_EndShowObject = GameObject.Find("EndShow");
			
			if(null == m_EndHideObject)
				m_EndHideObject = GameObject.Find("EndHide");
			
			if(null == m_EndLabel1)
				m_EndLabel1 = GameObject.Find("EndLabel1").GetComponent<UILabel>();
			
			if(null == m_EndLabel2)
				m_EndLabel2 = GameObject.Find("EndLabel2").GetComponent<UILabel>();
			
			if(null == m_EndLabel3)
				m_EndLabel3 = GameObject.Find("EndLabel3").GetComponent<UILabel>();
			
			if(null == m_EndLabel4)
				m_EndLabel4 = GameObject.Find("EndLabel4").GetComponent<UILabel>();
			
			if(null == m_RankGroupObject)
				m_RankGroupObject = GameObject.Find("RankGroup");
		}

		/// <summary>
		/// up comes from OnFXFinished: 0 for an unchanged rank, 1 for a smaller rank number, any
		/// other value for a larger one; each picks a different translated text formatted with the
		/// rank.
		/// </summary>
		public void OnUpdatePKScoreRank(string PKScoreRank, int up)
		{
			if(up == 0)			
			{
				m_EndLabel4.text = StringTranslator.GetText("1VS1_FIGHTING_6", PKScoreRank);
			}
			else if(up == 1)
			{
				m_EndLabel4.text = StringTranslator.GetText("1VS1_FIGHTING_5", PKScoreRank);
			}
			else
			{
				m_EndLabel4.text = StringTranslator.GetText("1VS1_FIGHTING_7", PKScoreRank);
			}
		}
		
		/// <summary>
		/// The first label uses the same three-way split on the result as the end effect, the
		/// second depends on each result value and names the rival in some texts, and the third
		/// shows the given PK score. A result missing from the switch leaves the second label
		/// unchanged.
		/// </summary>
		public void OnSetEndInfoData(GameNotifyPKScoreEvent Event, string Name, string PKScore)
		{
			//--------------------------------------------------------------------------
			// 結算Label1
			//--------------------------------------------------------------------------
			
			if(Event.Result == (sbyte)EPKResult.EPKR_DRAW)
			{
				// 平手語句				
				m_EndLabel1.text = StringTranslator.GetText("1VS1_FIGHTING_2");
			}
			else if(Event.Result <= (sbyte)(EPKResult.EPKR_WIN_HP))
			{
				// 恭喜語句
				m_EndLabel1.text = StringTranslator.GetText("1VS1_FIGHTING_1");
			}
			else
			{
				// 惜敗語句
				m_EndLabel1.text = StringTranslator.GetText("1VS1_FIGHTING_3");
			}
			
			//--------------------------------------------------------------------------
			// 結算Label2
			//--------------------------------------------------------------------------
			switch((EPKResult)Event.Result)
			{
				case EPKResult.EPKR_DRAW:
					m_EndLabel2.text = StringTranslator.GetText("PK_END_LABEL_5");
					break;
				case EPKResult.EPKR_WIN_CORRECT_COUNTS:
					m_EndLabel2.text = StringTranslator.GetText("PK_END_LABEL_6");
					break;
				case EPKResult.EPKR_WIN_RIVAL_DIE:
					m_EndLabel2.text = StringTranslator.GetText("PK_END_LABEL_2", Name);
					break;
				case EPKResult.EPKR_WIN_HP:
					m_EndLabel2.text = StringTranslator.GetText("PK_END_LABEL_3", Name);
					break;
				case EPKResult.EPKR_LOSE_CORRECT_COUNTS:
					m_EndLabel2.text = StringTranslator.GetText("PK_END_LABEL_7");
					break;
				case EPKResult.EPKR_LOSE_DIE:
					m_EndLabel2.text = StringTranslator.GetText("PK_END_LABEL_1");
					break;
				case EPKResult.EPKR_LOSE_HP:
					m_EndLabel2.text = StringTranslator.GetText("PK_END_LABEL_4", Name);
					break;
			}
			
			//--------------------------------------------------------------------------
			// 結算Label3
			//--------------------------------------------------------------------------
			m_EndLabel3.text = StringTranslator.GetText("1VS1_FIGHTING_4", PKScore);
		}
		
		/// <summary>
		/// 對戰結束,按鈕跑出來
		/// </summary>
		public void OnShowEndInfo()
		{
			if(null != m_EndShowObject && null != m_EndObject)
			{
				UIPlayTween PlayTween = m_EndShowObject.GetComponent<UIPlayTween>();
				
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
				return;
			}
		}
		
		public void OnHideEndInfo()
		{
			if(null != m_EndHideObject && null != m_EndObject)
			{
				UIPlayTween PlayTween = m_EndHideObject.GetComponent<UIPlayTween>();
				if(null != PlayTween)
				{
					PlayTween.Play(true);
				}
			}
		}
			
		/// <summary>
		/// Same hidden test as the other panels, a 10-unit margin on y.
		/// </summary>
		public bool IsHideEndInfo()
		{
			if(null != m_EndHideObject && null != m_EndObject)
			{
				if((m_EndObject.transform.localPosition.y) < (m_EndHideObject.transform.localPosition.y - 10.0f))
				{
					return false;
				}
			}
			return true;				
		}
	}
	#endregion
	
	#region --- enum ---
    /// <summary>
    /// Local numbering of answer panels; it does not match the QuestType codes, which
    /// OnQuestionEvent converts.
    /// </summary>
    public enum AnswerType
    {
		Null = 0,
        Multiple = 1,
        TrueFalse = 2,
		Match = 3,	//連連看
		Sort = 4,	//排序
    };
	
	/// <summary>
	/// Per-side answer state for the current round: Null until a result arrives, and reset whenever
	/// the next question is requested.
	/// </summary>
	public enum CorrectType
	{
		Null = 0,
		Yes = 1,
		No = 2,
	};
	#endregion 
	
	#region --- Variable ---
	private PreLoadFont m_PreLoadFont;
	private ScoreDate m_ScoreDate;
	private QuestionsDate m_QuestionsDate; 
	private PlayerInfo m_PlayerInfo; 
	private NPCInfo m_NPCInfo; 
	private RoundInfo m_RoundInfo; 
	private GameObject m_PKFightingUIGameObject;
	private GameObject m_PlayerAnchorObject;
	private GameObject m_NpcAnchorObject;
	private GameObject m_PlayerPosAnchorObject;
    private GameObject m_UIFXAnchor;
	private GameObject m_NpcPosAnchorObject;
	private GameObject m_EndSound;
	private GameObject m_FightingSound;
	
	private TownPlayerEntity m_TownPlayerEntity = null;
	private GamePlayerEntity m_GamePlayerEntity = null;
	private RankPlayerEntity m_RankPlayerEntity = null;

	private AvatarManage m_PlayerAvatarManage = null;
	private AvatarManage m_NpcAvatarManage = null;
	private AvatarEventPlayer m_PlayerEventPlayer = null;
	private AvatarEventPlayer m_NpcEventPlayer = null;
	
	private TownComponent m_TownComponent;
	private GameComponent m_GameComponent;
	private MatchComponent m_MatchComponent;
	
	private string m_SoundName = string.Empty;
	
	PKPlayerDate m_CurrentNpcDate = null; 
	/// <summary>
	/// Rank at match start, read in Init and compared after the end effect.
	/// </summary>
	public uint m_CurrentPKScoreRank = 0;

	private int m_CurrentQuestNumber = 0;
	/// <summary>
	/// Each FX ID is 0 when no effect of that kind is awaited; OnFXFinished clears it when its
	/// effect finishes.
	/// </summary>
	private int m_PlayUIFxID = 0;
	private int m_DieFxID = 0;
	private int m_EndFxID = 0;
	private int m_End2FxID = 0;
	
	/// <summary>
	/// Set when an attack is triggered and cleared by OnUpdate once both event players stop.
	/// </summary>
	private bool m_bBeginAttack = false;
	private bool m_bAttackToNpc = false;
	private bool m_bSkill = false;
	
	/// <summary>
	/// m_bInit marks a completed Init; m_bWaitAvatar holds OnUpdate until the rival's textures are
	/// preloaded.
	/// </summary>
	private bool m_bInit = false;
	private bool m_bWaitAvatar = false;
	
	/// <summary>
	/// Set by the score and round-end handlers and consumed by OnUpdate.
	/// </summary>
	private bool m_bIsScore = false;
	private bool m_bIsRoundEnd = false;
	
	CorrectType m_PlayerCorrect = CorrectType.Null;
	CorrectType m_NpcCorrect = CorrectType.Null;
	
	/// <summary>
	/// Result from the score event; picks the end effect in OnFXFinished.
	/// </summary>
	private EPKResult m_eEPKResult = EPKResult.EPKR_DRAW;
	
	private UISprite m_PlayerAnswerSprite = null;
	private UISprite m_NpcAnswerSprite = null;
	
	private UISprite m_PlayerWaitAnswerSprite = null;
	private UISprite m_NpcWaitAnswerSprite = null;
	
	private UILabel m_PlayerAnswerLabel = null;
	private UILabel m_NpcAnswerLabel = null;
	
	/// <summary>
	/// Correct-answer counts per side, shown in the answer labels and reset in Init and Release.
	/// </summary>
	private int m_PlayerAnswerNumber = 0;
	private int m_NpcAnswerNumber = 0;
	#endregion
}
