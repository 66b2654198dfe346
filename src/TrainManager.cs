/*
 * Runs a scripted tutorial as a MonoBehaviour. Update steps through TrainCommandList:
 * ExecAllCommand keeps advancing while m_bIsExecNextCommand is set, and each ExecCommand clears
 * that flag, applies the command's UI effect or data setting, then sets it again only for commands
 * that need no waiting. Waiting commands resume through the pause timer, an outside call to
 * NextCommand, or the flag-poll timer, which compares m_unCurrentWaitProgramFlag with flags other
 * code raises through SetProgramFlag. During the tutorial fight it shows five fixed questions in
 * order, counting them in m_nQuestionFinishCount, and turns the player's answers into flags,
 * damage and a final score event. Completion and two resume points are kept as bits in the town
 * player entity's UserFlag, so SetTownPlayerEntity must be called before EnableTrain(true) for
 * them to be read or saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Peldevio;

//==============================================================================
public class TrainManager : MonoBehaviour
{
	/// <summary>
	/// Question kinds in the order ShowQuestion presents them; their integer values are matched
	/// against m_nQuestionFinishCount, so EQT_MAX (4) is the label of the fifth question's case
	/// there.
	/// </summary>
	public enum EQuestionType : int
	{
		EQT_YN			= 0,					//是非題.
		EQT_4_CHOICE_1	= EQT_YN		+ 1,	//四選一.
		EQT_MATCH		= EQT_4_CHOICE_1+ 1,	//連連看.
		EQT_SORT		= EQT_MATCH		+ 1,	//排順序.
		EQT_MAX			= EQT_SORT		+ 1
	}
	/// <summary>
	/// Only EAYN_YES is tested by AnswerYesNo; any other value takes the not-yes branch.
	/// </summary>
	public enum EAnswerYesNo : int
	{
		EAYN_NO			= 0,					//回答否.
		EAYN_YES		= EAYN_NO              + 1,	//回答是.
		EAYN_MAX        = EAYN_YES             + 1
	}
	/// <summary>
	/// EAC_Undefine keeps 0 apart so the choices start at 1; Answer4Choice1 accepts only EAC_3 for
	/// the third question.
	/// </summary>
	public enum EAnswer4Choice1 : int
	{
		EAC_Undefine	= 0,					//未定義.
		EAC_1			= EAC_Undefine	+ 1,	//選擇1.
		EAC_2			= EAC_1			+ 1,	//選擇2.
		EAC_3			= EAC_2			+ 1,	//選擇3.
		EAC_4			= EAC_3			+ 1,	//選擇4.
		EAC_MAX			= EAC_4			+ 1
	}

	private const string LOG_SCOP			= "TrainManager";
	private const int m_nRoundMaxNum		= 4;	//4次回合.
	private const int m_nQuestionMaxNum		= 5;	//題目數量.
	/// <summary>
	/// Five slots, 4 + 1: ShowQuestion reads slots 0 to 4, one per question, while
	/// UpdateFightRoundInfo reads four of them.
	/// </summary>
	private const int m_nNpcMaxNum			= m_nRoundMaxNum + 1;	//NPC出現的次數.
	/// <summary>
	/// Amount passed to ShowTrainDamage by AnswerRight; AnswerWrong passes m_nPlayerMinusHp
	/// instead.
	/// </summary>
	private const int m_nNpcMinusHp 		= 99999;//NPC扣除的血量.
	private const int m_nPlayerMinusHp		= 1;	//自己扣除的血量.
	/// <summary>
	/// ETT_SHOW_MESSAGE text must split on this character into exactly two parts, title then
	/// content.
	/// </summary>
	private const char m_cMessageSplitChar	= '@';	//文字區分符號.
	
	/// <summary>
	/// GetInstance looks up the scene object by this name when the old level-select UI is in use,
	/// and by m_sCmdPrefabTwID when IsUseNewSelectLevelUI is true.
	/// </summary>
	private const string m_sCmdPrefabID	 	= "TrainCommandPrefab";	//程式的指令物件ID.
	private const string m_sCmdPrefabTwID 	= "TrainCommandPrefabTW";	//程式的指令物件ID, 台版.
	/// <summary>
	/// Delay between EnableShowQuestionTimer and the FightGameStart plus ShowQuestion pair fired
	/// from Update.
	/// </summary>
	private const float m_fShowQuestionTimerSec  = 1.0f;			//秒數.
	/// <summary>
	/// Interval at which _CheckProgramFlag polls whether the awaited program flag has been raised.
	/// </summary>
	private const float m_fCheckFlagTimerSec 	 = 0.01f;			//秒數.

	public 	bool 	m_bFightFinish 						= false;
	public 	bool 	m_bDebugAutoEnableByTrainFight 		= false;	//continue google debug用, 程式剛啟動時, 如果有train-fight就開啟新手教學.
	public 	bool 	m_bDebugAutoPlay 					= false;	//自動執行新手教學.

	private bool 	m_bEnableTrainManager 					= false;	//是否開啟TrainManager.
	/// <summary>
	/// -1 means before the first command; ExecAllCommand increments before executing, so the first
	/// command run is index 0.
	/// </summary>
	private int 	m_nCurrentCommandIndex 					= -1;		//目前所在的command index.
	/// <summary>
	/// Set by NextCommand and cleared at the start of each ExecCommand; while it stays true,
	/// ExecAllCommand keeps stepping within the same frame.
	/// </summary>
	private bool 	m_bIsExecNextCommand 					= false;	//是否要繼續執行command.

	private EntityLibrary.TownPlayerEntity 	m_TownPlayerEntity 				= null;	//紀錄玩家資料的實體.
	
	private uint 	m_unTrainFightMapID 					= 0;	//新手教學地圖ID.
	private uint 	m_unTrainFightLevelID 					= 0;	//新手教學關卡ID.
	private UI.UITimer 	m_PauseTimer						= new UI.UITimer();	//暫停的計時器.
	private UI.UITimer 	m_ShowQuestionTimer					= new UI.UITimer();	//出現題目的計時器.
	private UI.UITimer 	m_CheckFlagTimer					= new UI.UITimer();	//檢查FLAG的計時器.
	public 	List<CTrainCommand> 					 TrainCommandList 	= new List<CTrainCommand>();
	/// <summary>
	/// Flags raised by SetProgramFlag. Values are only ever set to true, and only InitData empties
	/// the map, so a raised flag stays raised for the rest of the run.
	/// </summary>
	private Dictionary<uint, bool> 					m_unProgramFlagMap 				= new Dictionary<uint, bool>();	//程式FLAG.
	
	/// <summary>
	/// Incremented after each ShowQuestion call, so while the player answers question n it holds n;
	/// the Answer methods switch on this value.
	/// </summary>
	private int 	m_nQuestionFinishCount 					= 0;	//已經完成的題目數量.
	private uint[] 	m_unQuestionIDList 						= new uint[m_nQuestionMaxNum];	//題目的IDList.
	private uint[] 	m_unNpcIDList 							= new uint[m_nNpcMaxNum];		//NPC出現的IDList.
	private int 	m_nResultRank 							= 0;	//戰鬥結果的等級.
	private int 	m_nResultPassTime 						= 0;	//戰鬥結果的通關時間.
	private int 	m_nResultExp 							= 0;	//戰鬥結果的獎勵經驗值.
	private int 	m_nResultMoney 							= 0;	//戰鬥結果的獎勵金錢.
	private int 	m_nResultItem1 							= 0;	//戰鬥結果的獎勵道具1.
	private int 	m_nResultItem2							= 0;	//戰鬥結果的獎勵道具2.
	/// <summary>
	/// Advanced by AddCurrentWaitProgramFlag each time a flag-wait command runs; both wait kinds
	/// compare it against m_unProgramFlagMap.
	/// </summary>
	private uint 	m_unCurrentWaitProgramFlag 				= 0;	//目前等待的程式flag.
	/// <summary>
	/// Slot k holds the TrainCommandList index of the ETT_BREAK_POINT command whose Argu1 is k,
	/// filled by _FindBreakCmdIndex in Start; EnableTrain uses slot 0 for the player break point
	/// and slot 1 for society.
	/// </summary>
	private int[] 	m_nBreakCmdIndexList 					= new int[2];	//中斷點指令所在的index.

	private bool 	m_bDebugLog								= false;	//是否開啟debug log.
	private bool 	m_bDebugEnableFunction					= true;		//是否開啟新手教學, 關閉後跳過任何新手教學的邏輯.
	private bool 	m_bDebugEnableKeyControl				= false;	//是否開啟按鍵控制.
	private bool 	m_bDebugShowInfo						= false;	//是否顯示debug資訊.
	/// <summary>
	/// InitData does not reset this, so with user flags off EnableTrain(true) can start the
	/// tutorial only once per component lifetime.
	/// </summary>
	private bool 	m_bDebugExecOnceDirty					= false;	//是否只執行一次.
	/// <summary>
	/// When false, completion and break points are neither read nor saved, and EnableTrain applies
	/// the once-only check instead.
	/// </summary>
	private bool 	m_bDebugEnableUserFlag					= true;		//是否開啟使用者flag, Google上架時要改為true.
	//==============================================================================
	private static TrainManager m_Instance = null;
	//==============================================================================
	/// <summary>
	/// 供程式邏輯啟用.
	/// </summary>
	public void Init()
	{
		// Init and DeInit both reset all runtime state and timers through InitData; neither starts
		// the tutorial, which still needs EnableTrain(true) afterwards.
		InitData();
	}

	/// <summary>
	/// 供程式邏輯解除行為.
	/// </summary>
	public void DeInit()
	{
		InitData();
	}

	/// <summary>
	///啟用關閉TrainManager.
	/// </summary>
	public void EnableTrain(bool bValue)
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "EnableTrain: bValue=" + bValue);
		}
		
		// With the function disabled, both enabling and disabling are ignored, so the effect UI
		// and timers are left as they are.
		if(false			== m_bDebugEnableFunction)
		{
			if( m_bDebugLog )
			{
				EditorLog.Log(LOG_SCOP, "EnableTrain: disable function");
			}
			return;
		}
		
		if(true == bValue)
		{	
			//控制.
			bool bFinishTrain = _IsFinishTrain();
			// _IsFinishTrain is false in the editor or with user flags off, so the tutorial is
			// skipped here only when the player entity's finish bit is set.
			if(true == bFinishTrain)
			{
				if( m_bDebugLog )
				{
					EditorLog.Log(LOG_SCOP, "EnableTrain: FinishTrain, skip train");
				}
				return;
			}
			
			if(false == m_bDebugEnableUserFlag)	//在debug下, allow只執行一次.
			{
				if(true == m_bDebugExecOnceDirty)
				{
					if( m_bDebugLog )
					{
						EditorLog.Log(LOG_SCOP, "EnableTrain: FinishTrain, skip Exec one time");
					}
					return;
				}
				m_bDebugExecOnceDirty = true;
			}
			
			//開始.
			m_bEnableTrainManager 	= true;
			// Execution is deferred: NextCommand only raises m_bIsExecNextCommand, and the next
			// Update runs from index -1 + 1 = 0.
			m_nCurrentCommandIndex 	= -1;
			NextCommand();
			
			if(true == m_bDebugEnableUserFlag)
			{
				//Google release時, 設定中斷點.
				if(true == _GetBreakPointFlag(CTrainCommand.EBreakType.EBT_SOCIETY))
				{
					// Resume: the index is moved to the break-point command, and the next Update
					// increments it, so execution continues with the command after that break
					// point. Society is checked first, so it wins when both bits are set. The wait
					// flag is forced to the same value the F4 debug key uses.
					m_nCurrentCommandIndex			= m_nBreakCmdIndexList[1];
					m_unCurrentWaitProgramFlag		= 505;
					NextCommand();
				}
				else if(true == _GetBreakPointFlag(CTrainCommand.EBreakType.EBT_PLAYER))
				{
					// The same resume for the player break point, matching what the F3 debug key
					// does.
					m_nCurrentCommandIndex			= m_nBreakCmdIndexList[0];
					m_unCurrentWaitProgramFlag		= 225;
					NextCommand();
				}
			}

			
			//效果清除.
			CommonUIManager.GetInstance().GetTrainEffectUI().ShowUI();
			// ShowUI comes first so the effect UI is visible before every effect is cleared for
			// the new run.
			CommonUIManager.GetInstance().GetTrainEffectUI().HideAllEffect();
			
			
			//初始化檢查FLAG.
			m_CheckFlagTimer.EnableTimer(true, m_fCheckFlagTimerSec, true);
		}
		else
		{
			m_bEnableTrainManager = false;
			// Only stops the loop. The raised program flags and m_unCurrentWaitProgramFlag are
			// kept, so a later EnableTrain(true) restarts from index 0 but still sees flags raised
			// earlier.
			StopCommand();
			
			//效果清除.
			CommonUIManager.GetInstance().GetTrainEffectUI().HideUI();
			
			//反初始化檢查FLAG.
			m_CheckFlagTimer.EnableTimer(false, 0.0f, false);
			
			//允許拖拉城鎮畫面.
			TownStage.GetStage().StopDragTownUI(false);
		}
	}
	//==============================================================================
	/// <summary>
	///是否啟用.
	/// </summary>
	public bool IsEnable()  
	{
		return m_bEnableTrainManager;
	}
	//==============================================================================
	/// <summary>
	///取得目前等待的flag.
	/// </summary>
	public CTrainCommand.EProgramFlagType GetCurrentWaitProgramFlag()
	{
		// The raw number is cast to the enum; values produced by the default +1 step in
		// AddCurrentWaitProgramFlag may have no named member.
		return ((CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag);
	}
	//==============================================================================
	/// <summary>
	///取得目前等待的flag.
	/// </summary>
	public bool GetProgramFlag(CTrainCommand.EProgramFlagType eFlag)
	{
		bool bValue = false;
		
		if(false == m_unProgramFlagMap.TryGetValue((uint)eFlag, out bValue) )
		{
			return false;
		}
		
		return bValue;
	}
	//==============================================================================
	/// <summary>
	///設定玩家的實體資料.
	/// </summary>
	public void SetTownPlayerEntity(EntityLibrary.TownPlayerEntity Obj)  
	{
		m_TownPlayerEntity = Obj;
	}
	//==============================================================================
	/// <summary>
	///執行下一個指令.
	/// </summary>
	public void NextCommand()  
	{
		m_bIsExecNextCommand = true;
		// Stopping a running pause timer keeps it from firing a second NextCommand later, for
		// example when a wait-timer command is skipped by a debug key.
		if( m_PauseTimer.IsEnable() )
		{
			m_PauseTimer.EnableTimer(false, 0, false);
		}
	}
	//==============================================================================
	/// <summary>
	///程式中, 用來與程式溝通的元件.
	/// </summary>
	public static TrainManager GetInstance() 
	{
		//如果之前已經指到, 那就直接回傳.
		if(m_Instance != null)	
		{
			return m_Instance;
		}
		
		
		//去找尋物件.
		GameObject TrainCmdPrefabObj = null;
		// The object name depends on which level-select UI is active, and the first successful
		// lookup fixes the cached instance for the rest of the run.
		bool bUseNewUI = LevelSeletUI.IsUseNewSelectLevelUI();
		if( bUseNewUI )
		{
			TrainCmdPrefabObj = GameObject.Find(m_sCmdPrefabTwID);
		}
		else
		{
			TrainCmdPrefabObj = GameObject.Find(m_sCmdPrefabID);
		}
		if(null == TrainCmdPrefabObj)
		{
			Debug.LogError("TrainManager_TrainCmd is null");
			// A failed lookup is not cached, so the next call searches again.
			return null;
		}

		//取得元件.	
		m_Instance = TrainCmdPrefabObj.GetComponent<TrainManager>();
		if(m_Instance == null)
		{
			EditorLog.Log(LOG_SCOP, "m_Instance is null");
			return null;
		}
		
		return m_Instance;
	}
	//==============================================================================
	/// <summary>
	///是否正在執行新手教學的戰鬥.
	/// </summary>
	public bool IsUseTrainFight()
	{
		// True only while enabled and not yet finished; in the editor the finished check is always
		// false.
		if(false == IsEnable())	
		{
			return false;
		}
		
		if(true == _IsFinishTrain())
		{
			return false;
		}
		
		return true;
	}
	//==============================================================================
	/// <summary>
	///設定新手教學的戰鬥地圖ID.
	/// </summary>
	public void SetTrainFightMapID(uint unValue)
	{
		EditorLog.Log(LOG_SCOP, "SetTrainFightMapID: unValue=" + unValue);
		m_unTrainFightMapID		= unValue;
	}
	//==============================================================================
	/// <summary>
	///取得新手教學的戰鬥地圖ID.
	/// </summary>
	public uint GetTrainFightMapID()
	{
		EditorLog.Log(LOG_SCOP, "GetTrainFightMapID: m_unTrainFightMapID=" + m_unTrainFightMapID);
		// Returns the map currently chosen in LevelSelectSystem.
		return LevelSelect.LevelSelectSystem.GetInstance().MapID;
	}
	//==============================================================================
	/// <summary>
	///設定新手教學的戰鬥關卡ID.
	/// </summary>
	public void SetTrainFightLevelID(uint unValue)
	{
		EditorLog.Log(LOG_SCOP, "SetTrainFightLevelID: unValue=" + unValue);
		m_unTrainFightLevelID = unValue;
	}
	//==============================================================================
	/// <summary>
	///取得新手教學的戰鬥關卡ID.
	/// </summary>
	public uint GetTrainFightLevelID()
	{
		EditorLog.Log(LOG_SCOP, "GetTrainFightLevelID: m_unTrainFightLevelID=" + m_unTrainFightLevelID);
		return LevelSelect.LevelSelectSystem.GetInstance().LevelID;
	}
	//==============================================================================
	/// <summary>
	///取得八尖塔戰鬥最少的問題數量.
	/// </summary>
	public int GetMaxQuestionCount()
	{
		return m_nQuestionMaxNum;
	}	
	//==============================================================================
	/// <summary>
	///啟用顯示題目的定時器.
	/// </summary>
	public void EnableShowQuestionTimer()
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "EnableShowQuestionTimer");
		}
		// Armed for m_fShowQuestionTimerSec; when it fires, _OnTickShowQuestionTimer calls
		// FightGameStart and then ShowQuestion.
		m_ShowQuestionTimer.EnableTimer(true, m_fShowQuestionTimerSec, false);		
	}	
	//==============================================================================
	/// <summary>
	///回答是非題.
	/// </summary>
	public void AnswerYesNo(EAnswerYesNo eAns)
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "AnswerYesNo: eAns=" + eAns);
		}
		// ShowQuestion has already incremented the count, so the first yes/no question is answered
		// at count 1 and the second at count 2; any other count is ignored.
		switch(m_nQuestionFinishCount)
		{
			case 1: //第1次的回答.
				if(EAnswerYesNo.EAYN_YES == eAns)
				{
					// Yes is the accepted answer to question 1 and raises its flag.
					SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q1_ANSWER_RIGHT);
				}
				else
				{
					if(CTrainCommand.EProgramFlagType.EPFT_Q1_ANSWER_RIGHT
						== GetCurrentWaitProgramFlag() )
					{
						// A wrong answer is refused only while the script waits on this flag. The
						// question stays open and no damage is shown.
						return;	//必須答對才能繼續.
					}
				}
				// Reached by a yes, and also by a no when the script is not waiting on
				// EPFT_Q1_ANSWER_RIGHT; either way the NPC damage is shown.
				AnswerRight();
				break;
			case 2: //第2次的回答.
				if(EAnswerYesNo.EAYN_YES == eAns)
				{
					// For question 2 a yes raises EPFT_Q2_ANSWER_WRONG and leads to AnswerWrong,
					// which matches the single miss counted by ShowGameScore.
					SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q2_ANSWER_WRONG);
				}
				else
				{
					if(CTrainCommand.EProgramFlagType.EPFT_Q2_ANSWER_WRONG
						== GetCurrentWaitProgramFlag() )
					{
						return;	//必須答對才能繼續.
					}
				}
				AnswerWrong();
				break;
		}
	}
	//==============================================================================
	/// <summary>
	///回答四選一題.
	/// </summary>
	public void Answer4Choice1(EAnswer4Choice1 eAns)
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "Answer4Choice1: eAns=" + eAns);
		}

		switch(m_nQuestionFinishCount)
		{
			case 3: //第3次的回答.
				// Question 3 accepts only the third choice; the other choices follow the same
				// refuse-or-continue rule as the yes/no questions.
				if(EAnswer4Choice1.EAC_3 == eAns)
				{
					SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q3_ANSWER_RIGHT);
				}
				else
				{
					if(CTrainCommand.EProgramFlagType.EPFT_Q3_ANSWER_RIGHT
						== GetCurrentWaitProgramFlag() )
					{
						return;	//必須答對才能繼續.
					}
				}
				AnswerRight();
				break;
		}
	}
	//==============================================================================
	/// <summary>
	///回答連連看.
	/// </summary>
	public void AnswerMatch(ushort unAnswer)
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "AnswerMatch: unAnswer=" + unAnswer);
		}
		
		switch(m_nQuestionFinishCount)
		{
			case 4: //第4次的回答.
				// The matching answer arrives as a single number and must equal this fixed value
				// exactly.
				if(1234 == unAnswer )
				{
					SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_RIGHT);
				}
				else
				{
					if(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_RIGHT
						== GetCurrentWaitProgramFlag() )
					{
						return;	//必須答對才能繼續.
					}
				}
				AnswerRight();
				break;
		}
	}
	//==============================================================================
	/// <summary>
	///回答排列問題.
	/// </summary>
	public void AnswerSort(ushort unAnswer)
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "AnswerSort: unAnswer=" + unAnswer);
		}
		
		switch(m_nQuestionFinishCount)
		{
			case 5: //第5次的回答.
				// As in AnswerMatch, the order arrives as one number compared with a fixed value.
				if(1324 == unAnswer )
				{
					SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q5_ANSWER_RIGHT);
				}
				else
				{
					if(CTrainCommand.EProgramFlagType.EPFT_Q5_ANSWER_RIGHT
						== GetCurrentWaitProgramFlag() )
					{
						return;	//必須答對才能繼續.
					}
				}
				AnswerRight();
				
				// The fifth answer ends the quiz, so the score event is sent right after the
				// damage effect.
				ShowGameScore();	//顯示遊戲分數.
				break;
		}
	}
	//==============================================================================
	/// <summary>
	///在戰鬥時取得目前enemy的相關資訊.
	/// </summary>
	public void UpdateFightRoundInfo(ref Dictionary<int, string> NpcNameArray, ref Dictionary<int, float> NpcScalArray, ref int BossNumber)
	{
		// Walks the NPC slots in the order 0, 1, 3, 4: after round 1 the index jumps by 2. Trace:
		// round 0 reads 0 and moves to 1, round 1 reads 1 and moves to 3, round 2 reads 3 and
		// moves to 4, round 3 reads 4. Slot 2 is never read here.
		int nNpcIndex = 0;
		int nRound = 0;
		for(nRound = 0; nRound < m_nRoundMaxNum; ++nRound)
		{
			uint		unNpcID		= m_unNpcIDList[nNpcIndex];
			EntityLibrary.Npc		_Npc	= EntityLibrary.TableManager.GetNpc(unNpcID);
			if(null == _Npc)
			{
				PeldevioDebug.Error(LOG_SCOP, "UpdateFightRoundInfo, _Npc=null");
				// On a missing NPC it returns early, leaving earlier rounds' entries in the
				// dictionaries and BossNumber unchanged.
				return;
			}			
			
			// Dictionary.Add throws on an existing key, so the caller must pass dictionaries that
			// hold no keys 0 to 3.
			NpcNameArray.Add(nRound, _Npc.Texture);
			NpcScalArray.Add(nRound, _Npc.Scale);
			
			//目前round2 index指向重複, 因此設計特別對應.
			if(1 == nRound)
			{
				nNpcIndex += 2;
			}
			else
			{
				nNpcIndex += 1;
			}
			
			if( m_bDebugLog )
			{
				EditorLog.Log(LOG_SCOP, "UpdateFightRoundInfo: " + "_nRound=" + nRound + ", _nNpcIndex=" + nNpcIndex + ", _unNpcID=" + unNpcID);
			}
		}//for
		// After a full loop nRound equals m_nRoundMaxNum, so BossNumber becomes 4.
		BossNumber = nRound;
	}
	//==============================================================================
	/// <summary>
	///正式遊戲開始.
	/// </summary>
	public void FightGameStart()
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "FightGameStart");
		}
		TrainFightStage.GetStage().OnGameStart();
	}
	//==============================================================================
	/// <summary>
	///顯示題目.
	/// </summary>
	public void ShowQuestion()
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "ShowQuestion: m_nQuestionFinishCount=" + m_nQuestionFinishCount);
		}	

		switch(m_nQuestionFinishCount)
		{
			// Cases are matched on how many questions were already shown, not on the question
			// kind. Count 0 and count 1 both use the yes/no display with two choices, count 2 uses
			// the four-choice display, count 3 the match display, and count 4 (labelled EQT_MAX)
			// the sort display.
			case (int)TrainManager.EQuestionType.EQT_YN:
			{
				//顯示小波波.
				EntityLibrary.GameNotifySpawnNpcEvent _Event = new EntityLibrary.GameNotifySpawnNpcEvent();
				// Each question spawns the NPC from the slot with the same index, 0 to 4, so the
				// ETT_SET_NPC_ID commands fill what is read here.
				_Event.NpcID = (ushort)m_unNpcIDList[m_nQuestionFinishCount];
				TrainFightStage.GetStage().OnSpawnNpcEvent(_Event);
				
				byte		byDisplayMode		= (byte)EQuestionType.EQT_YN;
				uint		unQuestID			= m_unQuestionIDList[m_nQuestionFinishCount];
				EntityLibrary.TrainQuestion		_QuesData			= EntityLibrary.TableManager.GetTrainQuestion(unQuestID);
				if(null == _QuesData)
				{
					PeldevioDebug.Error(LOG_SCOP, "_QuesData is null, _unQuestID=" + unQuestID);
					// On a missing table row it returns before the counter is incremented, so the
					// next call tries the same question again.
					return;
				}
				
				string		_QuestionText		= _QuesData.QuestionText;	//Client.StringData 已經修改的文字.

				//ans.
				ArrayList	_AnsList			= new ArrayList();
				_AnsList.Add(_QuesData.Selection1);
				_AnsList.Add(_QuesData.Selection2);
				
				TrainFightStage.GetStage().ShowTrainQuestion(byDisplayMode, _QuestionText, _AnsList);
				
				
				//確認設定necessary 檢查FLAG.
				SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q1_READY);
				break;
			}
			case (int)TrainManager.EQuestionType.EQT_4_CHOICE_1:
			{
				//顯示小波波.
				EntityLibrary.GameNotifySpawnNpcEvent _Event = new EntityLibrary.GameNotifySpawnNpcEvent();
				_Event.NpcID = (ushort)m_unNpcIDList[m_nQuestionFinishCount];
				TrainFightStage.GetStage().OnSpawnNpcEvent(_Event);
				
				byte		byDisplayMode		= (byte)EQuestionType.EQT_YN;
				uint		unQuestID			= m_unQuestionIDList[m_nQuestionFinishCount];
				EntityLibrary.TrainQuestion		_QuesData			= EntityLibrary.TableManager.GetTrainQuestion(unQuestID);
				if(null == _QuesData)
				{
					PeldevioDebug.Error(LOG_SCOP, "_QuesData is null, _unQuestID=" + unQuestID);
					return;
				}
				
				string		_QuestionText		= _QuesData.QuestionText;	//Client.StringData 已經修改的文字.
				
				//ans.
				ArrayList	_AnsList			= new ArrayList();
				_AnsList.Add(_QuesData.Selection1);
				_AnsList.Add(_QuesData.Selection2);
				
				TrainFightStage.GetStage().ShowTrainQuestion(byDisplayMode, _QuestionText, _AnsList);
				
				
				//確認設定necessary 檢查FLAG.
				SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q2_READY);				
				break;
			}			
			case (int)TrainManager.EQuestionType.EQT_MATCH:
			{
				//顯示小波波.
				EntityLibrary.GameNotifySpawnNpcEvent _Event = new EntityLibrary.GameNotifySpawnNpcEvent();
				_Event.NpcID = (ushort)m_unNpcIDList[m_nQuestionFinishCount];
				TrainFightStage.GetStage().OnSpawnNpcEvent(_Event);
				
				byte		byDisplayMode		= (byte)EQuestionType.EQT_4_CHOICE_1;
				uint		unQuestID			= m_unQuestionIDList[m_nQuestionFinishCount];
				EntityLibrary.TrainQuestion		_QuesData			= EntityLibrary.TableManager.GetTrainQuestion(unQuestID);
				if(null == _QuesData)
				{
					PeldevioDebug.Error(LOG_SCOP, "_QuesData is null, _unQuestID=" + unQuestID);
					return;
				}
				
				string		_QuestionText		= _QuesData.QuestionText;	//Client.StringData 已經修改的文字.
				
				//ans.
				ArrayList	_AnsList			= new ArrayList();
				_AnsList.Add(_QuesData.Selection1);
				_AnsList.Add(_QuesData.Selection2);
				_AnsList.Add(_QuesData.Selection3);
				_AnsList.Add(_QuesData.Selection4);
				
				TrainFightStage.GetStage().ShowTrainQuestion(byDisplayMode, _QuestionText, _AnsList);

				
				//確認設定necessary 檢查FLAG.
				SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q3_READY);					
				break;
			}			
			case (int)TrainManager.EQuestionType.EQT_SORT:
			{
				//顯示小波波.
				EntityLibrary.GameNotifySpawnNpcEvent _Event = new EntityLibrary.GameNotifySpawnNpcEvent();
				_Event.NpcID = (ushort)m_unNpcIDList[m_nQuestionFinishCount];
				TrainFightStage.GetStage().OnSpawnNpcEvent(_Event);
				
				byte		byDisplayMode		= (byte)EQuestionType.EQT_MATCH;
				uint		unQuestID			= m_unQuestionIDList[m_nQuestionFinishCount];
				EntityLibrary.TrainQuestion		_QuesData			= EntityLibrary.TableManager.GetTrainQuestion(unQuestID);
				if(null == _QuesData)
				{
					PeldevioDebug.Error(LOG_SCOP, "_QuesData is null, _unQuestID=" + unQuestID);
					return;
				}
				
				string		_QuestionText		= _QuesData.QuestionText;	//Client.StringData 已經修改的文字.

				//ans.
				ArrayList	_AnsList			= new ArrayList();
				//題目.
				_AnsList.Add(_QuesData.Question1);
				_AnsList.Add(_QuesData.Question2);
				_AnsList.Add(_QuesData.Question3);
				_AnsList.Add(_QuesData.Question4);
				//選項.
				_AnsList.Add(_QuesData.Selection1);
				_AnsList.Add(_QuesData.Selection2);
				_AnsList.Add(_QuesData.Selection3);
				_AnsList.Add(_QuesData.Selection4);
				
				// The match display receives eight entries: the four prompts first, then the four
				// choices.
				TrainFightStage.GetStage().ShowTrainQuestion(byDisplayMode, _QuestionText, _AnsList);

				//確認設定necessary 檢查FLAG.
				SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_READY);				
				break;
			}			
			case (int)TrainManager.EQuestionType.EQT_MAX:
			{
				//顯示小波波.
				EntityLibrary.GameNotifySpawnNpcEvent _Event = new EntityLibrary.GameNotifySpawnNpcEvent();
				_Event.NpcID = (ushort)m_unNpcIDList[m_nQuestionFinishCount];
				TrainFightStage.GetStage().OnSpawnNpcEvent(_Event);

				byte		byDisplayMode		= (byte)EQuestionType.EQT_SORT;
				uint		unQuestID			= m_unQuestionIDList[m_nQuestionFinishCount];
				EntityLibrary.TrainQuestion		_QuesData			= EntityLibrary.TableManager.GetTrainQuestion(unQuestID);
				if(null == _QuesData)
				{
					PeldevioDebug.Error(LOG_SCOP, "_QuesData is null, _unQuestID=" + unQuestID);
					return;
				}
				
				string		_QuestionText		= _QuesData.QuestionText;	//Client.StringData 已經修改的文字.

				//ans.
				ArrayList	_AnsList			= new ArrayList();
				_AnsList.Add(_QuesData.Selection1);
				_AnsList.Add(_QuesData.Selection2);
				_AnsList.Add(_QuesData.Selection3);
				_AnsList.Add(_QuesData.Selection4);
				
				TrainFightStage.GetStage().ShowTrainQuestion(byDisplayMode, _QuestionText, _AnsList);
				
				//確認設定necessary 檢查FLAG.
				SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q5_READY);					
				break;
			}			
		}//switch.
		
		//計數.
		++m_nQuestionFinishCount;
	}
	//==============================================================================
	/// <summary>
	///戰鬥結束, 新手教學的戰鬥會特別處理, 供面板結算時呼叫, 處理獎勵發放.
	/// </summary>
	public void FightFinish()
	{
		// Queues both reward item IDs set by the ETT_SET_RESULT_ITEM_ID1/2 commands, truncated to
		// ushort; after InitData both are 0 until a command sets them.
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "FightFinish");
		}

		//發放道具1.
		CommonUIManager.GetInstance().AddMsgboxItemIDList((ushort)m_nResultItem1);
		
		//發放道具2.
		CommonUIManager.GetInstance().AddMsgboxItemIDList((ushort)m_nResultItem2);
	}
	//==============================================================================
	private void InitData()
	{
		// The effect UI may not be registered yet (in the editor the F12 key registers it), so it
		// is hidden only when present.
		if(null != CommonUIManager.GetInstance().GetTrainEffectUI() )
		{
			CommonUIManager.GetInstance().GetTrainEffectUI().HideUI();
		}
		
		// All three timers are stopped so none fires into the freshly reset state.
		m_PauseTimer.EnableTimer(false, 0, false);
		m_ShowQuestionTimer.EnableTimer(false, 0, false);
		m_CheckFlagTimer.EnableTimer(false, 0, false);
		
		m_bEnableTrainManager 		= false;
		m_nCurrentCommandIndex 		= -1;
		m_bIsExecNextCommand 		= false;
		// Raised flags are forgotten, so answers and clicks from an earlier run cannot satisfy new
		// waits.
		m_unProgramFlagMap.Clear();
		// The player entity is dropped too, so SetTownPlayerEntity must be called again before
		// user flags can be read or saved.
		m_TownPlayerEntity 			= null;		//紀錄玩家資料的實體.
		m_unTrainFightMapID 		= 0;
		m_unTrainFightLevelID 		= 0;
		m_nQuestionFinishCount		= 0;
		m_unCurrentWaitProgramFlag	= 0;
		m_unQuestionIDList.Initialize();
		m_unNpcIDList.Initialize();
		m_nResultRank 				= 0;
		m_nResultPassTime 			= 0;
		m_nResultExp 				= 0;
		m_nResultMoney 				= 0;
		m_nResultItem1 				= 0;
		m_nResultItem2 				= 0;
		m_nBreakCmdIndexList.Initialize();
	}
	//==============================================================================
	protected void Start()
	{
		// Break-point positions are found once, from the list as configured at startup; later
		// changes to TrainCommandList are not rescanned.
		_FindBreakCmdIndex();
	}
	//==============================================================================
	protected void OnDestroy()
	{
	}
	//==============================================================================
	void Awake()
	{
	}
	//==============================================================================
	void OnGUI()
	{
		_ShowDebugInfo();
	}
	//==============================================================================
	void Update()
	{
		// Debug keys are checked before the enabled test, so F12 can start the tutorial while it
		// is off.
		DebugKeyControl();
		
		if(false == m_bEnableTrainManager)
		{
			return;
		}
		// Commands run before the timers tick, so a NextCommand raised by a timer in this frame is
		// executed on the next Update.
		ExecAllCommand();
		
		_OnTickShowMenuTimer();
		_OnTickShowQuestionTimer();
		_OnTickCheckFlagTimer();
	}
	//==============================================================================
	private void _OnTickShowMenuTimer()
	{
		if( m_PauseTimer.TickTimer() )
		{
			NextCommand();
		}
	}
	//==============================================================================
	private void _OnTickShowQuestionTimer()
	{
		if( m_ShowQuestionTimer.TickTimer() )
		{
			FightGameStart();
			ShowQuestion();
		}
	}
	//==============================================================================
	private void _OnTickCheckFlagTimer()
	{
		if( m_CheckFlagTimer.TickTimer() )
		{
			_CheckProgramFlag();
		}
	}
	//==============================================================================
	/// <summary>
    /// execute all commands at continue.
    /// </summary>
	private void ExecAllCommand()
	{
		// Runs every non-waiting command in a single frame; the loop ends when ExecCommand leaves
		// the flag cleared or the list runs out.
		while(true == m_bIsExecNextCommand)
		{
			AddCommandIndex();
			if(m_nCurrentCommandIndex >= TrainCommandList.Count)
			{
				// Running past the last command disables the tutorial; that calls StopCommand,
				// which clears the flag, and the return ends the loop.
				EnableTrain(false);
				return;
			}
			ExecCommand();
		}//while.
	}
	//==============================================================================
	/// <summary>
	///取得目前的指令.
	/// </summary>
	private CTrainCommand GetCurrentCommand()
	{
		if(		m_nCurrentCommandIndex < 0
			||  m_nCurrentCommandIndex >= TrainCommandList.Count )
		{
			EditorLog.Error(LOG_SCOP, "GetCurrentCommand: index fail, m_nCurrentCommandIndex=" + m_nCurrentCommandIndex);
			return null;
		}
		CTrainCommand Cmd = TrainCommandList[m_nCurrentCommandIndex];
		if(null == Cmd)
		{
			EditorLog.Error(LOG_SCOP, "GetCurrentCommand: _Cmd=null, m_nCurrentCommandIndex=" + m_nCurrentCommandIndex);
			return null;
		}
		return Cmd;
	}
	//==============================================================================
    /// <summary>
    /// 停止command.
    /// </summary>
	private void StopCommand()
	{
		m_bIsExecNextCommand = false;
	}
	//==============================================================================
    /// <summary>
    /// 執行command.
    /// </summary>
	private void ExecCommand()
	{
		// Cleared first so that only the second switch below decides whether the loop continues.
		StopCommand();		//先將標記關閉.
		
		CTrainCommand _Cmd = GetCurrentCommand();
		if(null == _Cmd)
		{
			return;
		}
		
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "ExecCommand: [" + m_nCurrentCommandIndex + "] name=" + _Cmd.ScriptName + ", type=" + _Cmd.TrainType + ", Argu1=" + _Cmd.Argu1	 + ", TextArgu1=" + _Cmd.TextArgu1);
		}
				
		//先執行指令效果.
		switch(_Cmd.TrainType)
		{
			case CTrainCommand.ETrainType.ETT_SHOW_MESSAGE:
				{
					string _sArgu;
					if( EditorLog.CheckEditorMode() )
					{
						// In the editor a fixed two-part text stands in for the translated one.
						_sArgu = "testtitle@testcontent";
					}	
					else
					{
						_sArgu =  StringTranslator.GetText(_Cmd.TextArgu1);
					}
					// For example "testtitle@testcontent" yields title "testtitle" and content
					// "testcontent"; a text with no '@', or with two, gives a count other than 2.
					string[] _ArguList = _sArgu.Split(m_cMessageSplitChar);
					if(_ArguList.Length != 2)
					{
						EditorLog.Error(LOG_SCOP, "ExecCommand: _ArguList error, name=" + _Cmd.ScriptName + ", TextArgu1=" + _Cmd.TextArgu1);
						// Returning here skips the second switch, so the script stays on this
						// command until something calls NextCommand.
						return;
					}
					CommonUIManager.GetInstance().GetTrainEffectUI().ShowMessage(
						_Cmd.Argu1, 
						_ArguList[0],
						_ArguList[1]
					);
				}
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_MESSAGE:
				 CommonUIManager.GetInstance().GetTrainEffectUI().HideMessage(
					_Cmd.Argu1
				);
				break;				
			case CTrainCommand.ETrainType.ETT_SHOW_TEXT:
				CommonUIManager.GetInstance().GetTrainEffectUI().ShowText(
					_Cmd.Argu1, 
					_Cmd.TextArgu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_TEXT:
				CommonUIManager.GetInstance().GetTrainEffectUI().HideText(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_SHOW_LIGHT_FRAME:
				CommonUIManager.GetInstance().GetTrainEffectUI().ShowLightFrame(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_LIGHT_FRAME:
				CommonUIManager.GetInstance().GetTrainEffectUI().HideLightFrame(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_SHOW_ELF_FLY:
				CommonUIManager.GetInstance().GetTrainEffectUI().ShowFlyElf(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_ELF_FLY:
				CommonUIManager.GetInstance().GetTrainEffectUI().HideFlyElf(
					_Cmd.Argu1
				);
				break;					
			case CTrainCommand.ETrainType.ETT_SHOW_ARROW:
				CommonUIManager.GetInstance().GetTrainEffectUI().ShowArrow(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_ARROW:
				CommonUIManager.GetInstance().GetTrainEffectUI().HideArrow(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_SHOW_BLACK_BOARD:
				CommonUIManager.GetInstance().GetTrainEffectUI().ShowBlackBoard(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_BLACK_BOARD:
				CommonUIManager.GetInstance().GetTrainEffectUI().HideBlackBoard(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_ALL_EFFECT:
				CommonUIManager.GetInstance().GetTrainEffectUI().HideAllEffect();
				break;
			case CTrainCommand.ETrainType.ETT_WAIT_TIMER:
				// When FloatArgu1 seconds pass, _OnTickShowMenuTimer calls NextCommand.
				m_PauseTimer.EnableTimer(true, _Cmd.FloatArgu1, false);
				break;
			case CTrainCommand.ETrainType.ETT_WAIT_CLICK_SCREEN:
				// Nothing here advances the script; it resumes only when other code calls
				// NextCommand.
				CommonUIManager.GetInstance().GetTrainEffectUI().ShowScreenEventBoard();
				break;
			case CTrainCommand.ETrainType.ETT_WAIT:
				// ETT_WAIT likewise depends entirely on an outside NextCommand call.
				break;				
			case CTrainCommand.ETrainType.ETT_WAIT_PROGRAM_FLAG:
				// The awaited flag is advanced before the second switch, so the check below tests
				// the new value.
				AddCurrentWaitProgramFlag();
				break;		
			case CTrainCommand.ETrainType.ETT_WAIT_PROGRAM_FLAG_IF:
				// The flag is advanced even when the condition later skips the wait, which keeps
				// the numbering in step with the script.
				AddCurrentWaitProgramFlag();
				break;
			case CTrainCommand.ETrainType.ETT_SHOW_BLOCK_INPUT_BOARD:
				CommonUIManager.GetInstance().GetTrainEffectUI().ShowBlockInputBoard(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_HIDE_BLOCK_INPUT_BOARD:
				CommonUIManager.GetInstance().GetTrainEffectUI().HideBlockInputBoard(
					_Cmd.Argu1
				);
				break;
			case CTrainCommand.ETrainType.ETT_ALLOW_DRAG_TOWN_UI:
				TownStage.GetStage().StopDragTownUI(false);	//取消等於允許.
				break;
			case CTrainCommand.ETrainType.ETT_STOP_DRAG_TOWN_UI:
				TownStage.GetStage().StopDragTownUI(true);
				break;
			case CTrainCommand.ETrainType.ETT_FINISH_TRAIN:
				// Saving completion makes later EnableTrain(true) calls return early.
				FinishTrain();
				break;
			case CTrainCommand.ETrainType.ETT_EXEC_FUNCTION:
				// Argu1 is reused as a program-flag value to choose which click to simulate;
				// EPFT_CLICK_SUB_LEVEL is accepted but does nothing.
				switch((CTrainCommand.EProgramFlagType)_Cmd.Argu1)
				{
					case CTrainCommand.EProgramFlagType.EPFT_CLICK_CHAPTER:
					{
						// For the China version only the two listed login versions press a chapter
						// button; other login versions and other countries do nothing here.
						switch( Client.GetCountryVersion() )
						{
							case Client.ECountryVersion.ECV_CHINA:
								switch (Client.GetLoginVersion())
								{
									case ELoginVersion.ELVCOOLGW:
									case ELoginVersion.ELV_ALVIRO:
										ChapterStage.GetStage().HandleTrainGeoButton();
										break;
								}
								break;
							case Client.ECountryVersion.ECV_TAIWAN:
								ChapterStage.GetStage().HandleTrainMathButton();
								break;
						}
					}
					break;
					case CTrainCommand.EProgramFlagType.EPFT_CLICK_LEVEL:
					{
						bool bUseNewUI = LevelSeletUI.IsUseNewSelectLevelUI();
						if( bUseNewUI )
						{
							// Simulates choosing the first level in whichever level-select UI is
							// active.
							LevelStage.GetStage().GetLevelSeletUI().OnReceiveClickSelectBtn(1, 1);
						}
						else
						{
							LevelStage.GetStage().GetLevelSeletUI().OnClickLevelTemplate(0);
						}
					}
					break;
					case CTrainCommand.EProgramFlagType.EPFT_CLICK_SUB_LEVEL:
						break;
				}
				break;
			case CTrainCommand.ETrainType.ETT_BREAK_POINT:
				// Saves the break-point bit when the script passes it, so a later
				// EnableTrain(true) resumes after this command.
				_SetBreakPointFlag((CTrainCommand.EBreakType)_Cmd.Argu1);
				break;
			case CTrainCommand.ETrainType.ETT_SET_QUESTION_ID_1:
			case CTrainCommand.ETrainType.ETT_SET_QUESTION_ID_2:
			case CTrainCommand.ETrainType.ETT_SET_QUESTION_ID_3:
			case CTrainCommand.ETrainType.ETT_SET_QUESTION_ID_4:
			case CTrainCommand.ETrainType.ETT_SET_QUESTION_ID_5:
			{
				// Relies on the five SET_QUESTION_ID values being consecutive:
				// ETT_SET_QUESTION_ID_3 gives index 2, and SetQuestionID rejects indexes outside 0
				// to 4.
				int nIndex = ((int)_Cmd.TrainType - (int)CTrainCommand.ETrainType.ETT_SET_QUESTION_ID_1);
				SetQuestionID(nIndex, (uint)_Cmd.Argu1);
			}
			break;
			case CTrainCommand.ETrainType.ETT_SET_NPC_ID_1:
			case CTrainCommand.ETrainType.ETT_SET_NPC_ID_2:
			case CTrainCommand.ETrainType.ETT_SET_NPC_ID_3:
			case CTrainCommand.ETrainType.ETT_SET_NPC_ID_4:
			case CTrainCommand.ETrainType.ETT_SET_NPC_ID_5:
			{
				// The same offset scheme fills NPC slots 0 to 4 for SetNpcID.
				int nIndex = ((int)_Cmd.TrainType - (int)CTrainCommand.ETrainType.ETT_SET_NPC_ID_1);
				SetNpcID(nIndex, (uint)_Cmd.Argu1);
			}
			break;
			case CTrainCommand.ETrainType.ETT_SET_RESULT_RANK:
				// Result values are only stored here; ShowGameScore and FightFinish read them
				// later.
				m_nResultRank = _Cmd.Argu1;
				break;
			case CTrainCommand.ETrainType.ETT_SET_RESULT_PASSTIME:
				m_nResultPassTime = _Cmd.Argu1;
				break;
			case CTrainCommand.ETrainType.ETT_SET_RESULT_SCORE:
				break;
			case CTrainCommand.ETrainType.ETT_SET_RESULT_EXP:
				m_nResultExp = _Cmd.Argu1;
				break;
			case CTrainCommand.ETrainType.ETT_SET_RESULT_MONEY:
				m_nResultMoney = _Cmd.Argu1;
				break;
			case CTrainCommand.ETrainType.ETT_SET_RESULT_ITEM_ID1:
				m_nResultItem1 = _Cmd.Argu1;
				break;
			case CTrainCommand.ETrainType.ETT_SET_RESULT_ITEM_ID2:
				m_nResultItem2 = _Cmd.Argu1;
				break;
		}//switch.
		
		//再執行程式邏輯.
		switch(_Cmd.TrainType)
		{
			case CTrainCommand.ETrainType.ETT_WAIT_TIMER:
			case CTrainCommand.ETrainType.ETT_WAIT_CLICK_SCREEN:
			case CTrainCommand.ETrainType.ETT_WAIT:
				break;
			case CTrainCommand.ETrainType.ETT_WAIT_PROGRAM_FLAG:
				// Auto-play advances without waiting for the flag.
				if(true == m_bDebugAutoPlay)
				{
					if( m_bDebugLog )
					{
						EditorLog.Log(LOG_SCOP, "ExecCommand: m_bDebugAutoPlay");
					}
					NextCommand();

				}
				else
				{
					// If the flag was raised before the wait began, the script moves on at once;
					// otherwise _CheckProgramFlag keeps polling.
					if(GetProgramFlag((CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag))
					{
						NextCommand();		//程式flag已經被設定, 進行下個教學.
					}
				}
				break;
			case CTrainCommand.ETrainType.ETT_WAIT_PROGRAM_FLAG_IF:
				// Only EPFT_CLICK_GIFT with the login-gift panel present passes the condition, so
				// every other IF-wait is passed over at once.
				if(true == _CheckProgramFlagCondition() )		//檢查條件確認是否要執行等待flag.
				{
					if(GetProgramFlag((CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag))
					{
						NextCommand();		//程式flag已經被設定, 進行下個教學.
					}
				}
				else
				{
					NextCommand();		//關閉後直接跳過.
				}
				break;
			default :
				// Any command not listed above continues at once, chaining in the same frame.
				NextCommand();
				break;
		}//switch.
	}
	//==============================================================================
    /// <summary>
    /// add command index.
    /// </summary>
	private void AddCommandIndex()
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "AddCommandIndex: m_nCurrentCommandIndex=" + m_nCurrentCommandIndex);
		}
		++m_nCurrentCommandIndex;
	}
	//==============================================================================
    /// <summary>
    /// 結束train功能.
    /// </summary>
	private void FinishTrain()
	{
		// In the editor, or with user flags off, completion is not saved, so the tutorial can be
		// run again.
		if( EditorLog.CheckEditorMode() )	
		{
			if( m_bDebugLog )
			{
				EditorLog.Log(LOG_SCOP, "FinishTrain: editor skip");
			}
			return;
		}
		if(false == m_bDebugEnableUserFlag)	
		{
			if( m_bDebugLog )
			{
				EditorLog.Log(LOG_SCOP, "FinishTrain: debug skip");
			}
			return;
		}

		_SetUserFlag(Flags.EUserFlagType.EFT_FINISH_TRAIN);
	}
	//==============================================================================
    /// <summary>
    /// get finish trian.
    /// </summary>
	private bool _IsFinishTrain()
	{
		// Returning false in the editor means the tutorial never counts as finished there.
		if( EditorLog.CheckEditorMode() )	return false;
		if(false == m_bDebugEnableUserFlag)		return false;
		
		return _GetUserFlag(Flags.EUserFlagType.EFT_FINISH_TRAIN);
	}
	//==============================================================================
    /// <summary>
    /// set break point.
    /// </summary>
	private void _SetBreakPointFlag(CTrainCommand.EBreakType eType)
	{
		if( EditorLog.CheckEditorMode() )	
		{
			if( m_bDebugLog )
			{
				EditorLog.Log(LOG_SCOP, "_SetBreakPointFlag: editor skip");
			}
			return;
		}
		if(false == m_bDebugEnableUserFlag)		
		{
			if( m_bDebugLog )
			{
				EditorLog.Log(LOG_SCOP, "_SetBreakPointFlag: debug skip");
			}
			return;
		}
		
		switch(eType)
		{
			case CTrainCommand.EBreakType.EBT_PLAYER:		//player.
			case CTrainCommand.EBreakType.EBT_SOCIETY:		//society.
			{
				// The break type's integer value is shifted up by one to reach its user-flag bit,
				// so a break type of 0 writes flag 1; other break types are ignored.
				int		nBitIndex		= (int)eType + 1;	//重新更新過, 使用者的啟始是等於1, 而train是等於0.
				_SetUserFlag((Flags.EUserFlagType)nBitIndex);
				break;
			}
		}
	}
	//==============================================================================
    /// <summary>
    /// get break point flag.
    /// </summary>
	private bool _GetBreakPointFlag(CTrainCommand.EBreakType eType)
	{
		bool bValue = false;
		
		// Unlike the setter, this does not check m_bDebugEnableUserFlag; EnableTrain calls it only
		// when that flag is on.
		if(	EditorLog.CheckEditorMode() )	
		{
			if( m_bDebugLog )
			{
				EditorLog.Log(LOG_SCOP, "_GetBreakPointFlag: editor skip");
			}
			return bValue;
		}

		switch(eType)
		{
			case CTrainCommand.EBreakType.EBT_PLAYER:		//player.
			case CTrainCommand.EBreakType.EBT_SOCIETY:		//society.
			{
				int		nBitIndex		= (int)eType + 1;	//重新更新過, 使用者的啟始是等於1, 而train是等於0.
				bValue					= _GetUserFlag((Flags.EUserFlagType)nBitIndex);
			}
			break;
			default :
				EditorLog.Error(LOG_SCOP, "_GetBreakPointFlag: fail, eType=" + eType);
				break;
		}
		return bValue;
	}
	//==============================================================================
	/// <summary>
    /// 取得使用者的FLAG.
    /// 送Network時, 如果要清空旗標, 請記得將m_TownPlayerEntity.MakeDirty()的旗標打開.
    /// </summary>
	private bool _GetUserFlag(Flags.EUserFlagType eType)
	{
		// Without a player entity every user flag reads as false, so training counts as unfinished
		// and no break point is found.
		if(null == m_TownPlayerEntity )
		{
			EditorLog.Error(LOG_SCOP, "_GetUserFlag: m_TownPlayerEntity null");
			return false;
		}
		
		bool bFlag = Flags.GetBitValue(m_TownPlayerEntity.UserFlag, (byte)eType);
		return bFlag;
	}
	//==============================================================================
    /// <summary>
    /// 設定使用者的FLAG.
    /// 送Network時, 如果要清空旗標, 請記得將m_TownPlayerEntity.MakeDirty()的旗標打開.
    /// </summary>
	private void _SetUserFlag(Flags.EUserFlagType eType)
	{
		if(null == m_TownPlayerEntity )
		{
			EditorLog.Error(LOG_SCOP, "_SetUserFlag: m_TownPlayerEntity null");
			return;
		}
		
		// UserFlag is a single byte, so the bit is set on a local copy and written back through
		// the property.
		byte byFlag = m_TownPlayerEntity.UserFlag;
		Flags.SetBitValue(ref byFlag, (byte)eType, true);
		m_TownPlayerEntity.UserFlag = byFlag;
		
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "_SetUserFlag: _byFlag=" + byFlag );
		}
		
		m_TownPlayerEntity.MakeClean();
	}
	//==============================================================================
	private void SetQuestionID(int nIndex, uint unID)
	{
		// Guards the fixed-size array; an out-of-range index only logs an error and stores
		// nothing.
		if(nIndex < 0						|| nIndex >= m_nQuestionMaxNum)
		{
			EditorLog.Error(LOG_SCOP, "SetQuestionID: fail, nIndex=" + nIndex + ", unID=" + unID);
			return;
		}
		m_unQuestionIDList[nIndex] = unID;
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "SetQuestionID: nIndex=" + nIndex + ", unID=" + unID);
		}
	}
	//==============================================================================
	private void SetNpcID(int nIndex, uint unID)
	{
		if(nIndex < 0						|| nIndex >= m_nNpcMaxNum)
		{
			EditorLog.Error(LOG_SCOP, "SetNpcID: fail, nIndex=" + nIndex + ", unID=" + unID);
			return;
		}
		m_unNpcIDList[nIndex] = unID;
		
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "SetNpcID: nIndex=" + nIndex + ", unID=" + unID);
		}
	}
	//==============================================================================
	/// <summary>
	///回答正確.
	/// </summary>
	private void AnswerRight()
	{
		// Both damage methods make the same stage call and differ only in the two booleans and the
		// amount: m_nNpcMinusHp here, m_nPlayerMinusHp in AnswerWrong.
		TrainFightStage.GetStage().ShowTrainDamage(true, true, m_nNpcMinusHp);
	}
	//==============================================================================
	/// <summary>
	///回答錯誤.
	/// </summary>
	private void AnswerWrong()
	{
		TrainFightStage.GetStage().ShowTrainDamage(false, false, m_nPlayerMinusHp);
	}
	//==============================================================================
	/// <summary>
	///顯示遊戲分數.
	/// </summary>
	private void ShowGameScore()
	{
		EntityLibrary.GameNotifyScoreEvent ScoreEvent = new EntityLibrary.GameNotifyScoreEvent();
		ScoreEvent.TotalQuestions		= (byte)m_nQuestionMaxNum;
		// CorrectCounts is 5 - 1 = 4, matching the wrong answer AnswerYesNo gives on question 2;
		// pass time, EXP, money and rank come from the ETT_SET_RESULT_* commands.
		ScoreEvent.CorrectCounts		= (byte)m_nQuestionMaxNum - 1;//答錯1次
		// The ushort casts wrap values above 65535 for pass time and EXP.
		ScoreEvent.TotalTime			= (ushort)m_nResultPassTime;
		ScoreEvent.AverageTime			= 0;//Client會計算.
		ScoreEvent.GainExp				= (ushort)m_nResultExp;
		ScoreEvent.GainMoney			= (uint)m_nResultMoney;
		ScoreEvent.Rank					= (byte)m_nResultRank;
		TrainFightStage.GetStage().OnScoreEvent(ScoreEvent);
	}
	//==============================================================================
	/// <summary>
	///顯示DEBUG資訊.
	/// </summary>
	private void _ShowDebugInfo()
	{
		if(false 			== m_bDebugShowInfo)
		{
			return;
		}
		
		// The first label lands at y = 70 (50 + 20), and each further line moves down 20 inside a
		// 300 by 600 box.
		Rect rc = new Rect(10, 50, 300, 60);
		
		GUIStyle myButtonStyle = new GUIStyle();
		myButtonStyle.alignment = TextAnchor.MiddleLeft;
		
		GUI.Box(new Rect(0,0,300,600), string.Empty);
		
		rc.y += 20;
		GUI.Label(rc, "F2 : 設定下一個程式FLAG");
		rc.y += 20;
		GUI.Label(rc, "F3 : 設定FLAG到3-1");
		rc.y += 20;
		GUI.Label(rc, "F5 : 顯示測試資訊");
		rc.y += 20;
		GUI.Label(rc, "F11 : 結束進行新手教學");
		rc.y += 20;
		GUI.Label(rc, "F12 : 開始進行新手教學");
		rc.y += 20;
		GUI.Label(rc, "EnableTrain=" + m_bEnableTrainManager);
		
		if(true == m_bEnableTrainManager)
		{
			CTrainCommand _Cmd = this.GetCurrentCommand();
			if(null != _Cmd)
			{
				rc.y += 20;
				GUI.Label(rc, "NowCmdName=");
				rc.y += 20;
				GUI.Label(rc, _Cmd.ScriptName);
				rc.y += 20;
			}
		}
		rc.y += 20;
		GUI.Label(rc, "NowCmdIndex=" + m_nCurrentCommandIndex);
		rc.y += 20;
		GUI.Label(rc, "NowFlag=" + m_unCurrentWaitProgramFlag);
		rc.y += 20;
		GUI.Label(rc, "   " + (CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag);
		rc.y += 20;
		GUI.Label(rc, "QuestFinishCount=" + m_nQuestionFinishCount);
		rc.y += 20;
		
		rc.y += 20;
		GUI.Label(rc, "_IsFinishTrain=" + _IsFinishTrain());
		rc.y += 20;
		GUI.Label(rc, "IsUseTrainFight=" + IsUseTrainFight());
		
		if(null != m_TownPlayerEntity)
		{
			rc.y += 20;
			GUI.Label(rc, "UserFlag=" + m_TownPlayerEntity.UserFlag );
			rc.y += 20;
			GUI.Label(rc, "HP=" + m_TownPlayerEntity.HP );
		}
	}
	//==============================================================================
	/// <summary>
	///DEBUG用的按鍵控制.
	/// </summary>
	private void DebugKeyControl()
	{
		if(false == m_bDebugEnableKeyControl)
		{
			return;
		}
		
		// F2 raises the flag currently awaited, so a flag wait is released on the next poll.
		if(Input.GetKeyUp(KeyCode.F2))
		{
			//跳出當前的FLAG.
			SetProgramFlag((CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag);
		}
		else if(Input.GetKeyUp(KeyCode.F3))
		{
			//跳到自訂FLAG, 可攻擊玩家.
			m_nCurrentCommandIndex 		= m_nBreakCmdIndexList[0];
			// F3 and F4 make the same jumps as the player and society resumes in EnableTrain,
			// without checking the saved bits.
			m_unCurrentWaitProgramFlag	= 225;
			NextCommand();
		}
		else if(Input.GetKeyUp(KeyCode.F4))
		{
			//跳到自訂FLAG, 可進入school戰鬥.
			m_nCurrentCommandIndex 		= m_nBreakCmdIndexList[1];
			m_unCurrentWaitProgramFlag	= 505;
			NextCommand();
		}
		else if(Input.GetKeyUp(KeyCode.F5))
		{
			NumberFunction.InverseBool(ref m_bDebugShowInfo);
		}
		else if(Input.GetKeyUp(KeyCode.F11))
		{
			//強迫停止.
			EnableTrain(false);
		}
		else if(Input.GetKeyUp(KeyCode.F12))	
		{
			//在編輯器下，由於會找不到TrainEffectUI，進行兩步進行設定到單例.
			if( EditorLog.CheckEditorMode() )
			{
				// In the editor the effect UI is looked up on the UICamera object and registered
				// before starting.
				GameObject EffectCameraObj = GameObject.Find("UICamera");
				if(null == EffectCameraObj)
				{
					return;
				}
				TrainEffectUI EffectUI = EffectCameraObj.GetComponent<TrainEffectUI>();
				if(null == EffectUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "DebugKeyControl, _TrainEffectUI is null");
					return;
				}
				CommonUIManager.GetInstance().SetTrainEffectUI(EffectUI);
			}
			EnableTrain(true);
		}
	}
	//==============================================================================
    /// <summary>
    /// set flag for program.
	/// EXP,
    /// </summary>
	public void SetProgramFlag(CTrainCommand.EProgramFlagType eFlag)
	{
		if( m_bDebugLog )
		{
			EditorLog.Log(LOG_SCOP, "SetProgramFlag: eFlag=" + eFlag);
		}
		
		bool bValue = false;
		// An existing key is overwritten and a new one is added, so raising the same flag twice
		// does no harm.
		if(true == m_unProgramFlagMap.TryGetValue((uint)eFlag, out bValue))
		{
			m_unProgramFlagMap[(uint)eFlag] = true;
		}
		else
		{
			m_unProgramFlagMap.Add((uint)eFlag, true);
		}
	}
	//==============================================================================
    /// <summary>
    /// 紀錄有那些flag需要確認並且加入等待清單.
    /// </summary>
	private void AddCurrentWaitProgramFlag()
	{
		// With the new level-select UI, a wait that follows EPFT_CLICK_SUB_LEVEL jumps straight to
		// 200 and skips the table below.
		if( LevelSeletUI.m_bUseNewSelectLevelUI )
		{
			CTrainCommand.EProgramFlagType EPElse = (CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag;
			switch(EPElse)
			{
				case CTrainCommand.EProgramFlagType.EPFT_CLICK_SUB_LEVEL:
				{
					m_unCurrentWaitProgramFlag = 200;
					return;
				}
			}
		}
		// The awaited flag works as a chain: named flags jump to fixed values (EPFT_CLICK_GIFT to
		// 100, EPFT_CLICK_DIFFICULT to 200, and so on up to 1000), and any other value moves to
		// the next number. For example, starting from 0 after InitData, the first wait awaits 1
		// and the next awaits 2.
		switch((CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag)
		{
			case CTrainCommand.EProgramFlagType.EPFT_CLICK_GIFT:
				//點擊登輸送禮（Tips：強迫玩家一定要點下去）.
				m_unCurrentWaitProgramFlag = 100;
				break;				
			case CTrainCommand.EProgramFlagType.EPFT_CLICK_DIFFICULT:
				//選擇難度（Tips：按button則傳回「EP_CHOOSE_DIFFICULT」，設定回合數為2次）.
				m_unCurrentWaitProgramFlag = 200;
				break;
			case CTrainCommand.EProgramFlagType.EPFT_GIVE_ITEM_2:
				//獲得道具【魔法藥草】.
				m_unCurrentWaitProgramFlag = 300;
				break;				
			case CTrainCommand.EProgramFlagType.EPFT_CLICK_PLAYER:
				//點擊人物（任何地方皆可判定，Tips：點擊則傳回「EP_CLIEK_PLAYER」）.
				m_unCurrentWaitProgramFlag = 400;
				break;
			case CTrainCommand.EProgramFlagType.EPFT_CLICK_WEAPON_OF_EQUIP:
				//選擇裝備武器欄位.
				m_unCurrentWaitProgramFlag = 500;
				break;				
			case CTrainCommand.EProgramFlagType.EPFT_CLICK_EXIT_OF_EQUIP_UI:
				//點擊裝備離開.
				m_unCurrentWaitProgramFlag = 600;
				break;				
			case CTrainCommand.EProgramFlagType.EPFT_SLIDE_SOCIETY:
				//拖曳到社交.
				m_unCurrentWaitProgramFlag = 700;
				break;				
			case CTrainCommand.EProgramFlagType.EPFT_SLIDE_HONOR:
				//拖曳到榮譽.
				m_unCurrentWaitProgramFlag = 800;
				break;				
			case CTrainCommand.EProgramFlagType.EPFT_SLIDE_SYSTEM:
				//拖曳到系統.
				m_unCurrentWaitProgramFlag = 900;
				break;				
			case CTrainCommand.EProgramFlagType.EPFT_SLIDE_ADV_GIFT:
				//拖曳到進階禮物.
				m_unCurrentWaitProgramFlag = 1000;
				break;				
			default :
				m_unCurrentWaitProgramFlag += 1;
				break;
		}
	}
	//==============================================================================
    /// <summary>
    /// 檢查程式FLAG.
    /// </summary>
	private void _CheckProgramFlag()
	{
		// Polled by the check timer; if the index points at no command, an error is logged and
		// nothing happens.
		CTrainCommand _Cmd = GetCurrentCommand();
		
		if(null == _Cmd)
		{
			return;		//可能錯過兩個flag, 因此沒有找到正確的指令.
		}
		
		switch(_Cmd.TrainType)
		{
			case CTrainCommand.ETrainType.ETT_WAIT_PROGRAM_FLAG:
			case CTrainCommand.ETrainType.ETT_WAIT_PROGRAM_FLAG_IF:
				// Both wait kinds resume here once the awaited flag appears in m_unProgramFlagMap.
				if(true == GetProgramFlag((CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag))
				{
					NextCommand();
				}
				break;
		}
	}
	//==============================================================================
    /// <summary>
    /// 檢查程式FLAG確認條件.
    /// </summary>
	private bool _CheckProgramFlagCondition()
	{
		switch((CTrainCommand.EProgramFlagType)m_unCurrentWaitProgramFlag)
		{
			case CTrainCommand.EProgramFlagType.EPFT_CLICK_GIFT:
			{
				// The gift wait is kept only if a scene object named LoginGiftUIPanel exists when
				// the command runs.
				GameObject LoginGiftUIPanelObject = GameObject.Find("LoginGiftUIPanel");
				if(null != LoginGiftUIPanelObject)
				{
					if( m_bDebugLog )
					{
						EditorLog.Log(LOG_SCOP, "_CheckProgramFlagCondition: _LoginGift!=null");
					}
					return true;	//找到loginGift, 代表有開啟登入活動.
				}
				//else未找到loginGift, 代表未開啟登入活動.
			}
			break;
		}
		// Every other flag value fails the condition.
		return false;
	}
	//==============================================================================
    /// <summary>
    /// 找出中斷點指令，並放入list.
    /// </summary>
	private void _FindBreakCmdIndex()
	{
		for (int i = 0; i < TrainCommandList.Count; i++)
		{
			CTrainCommand _Cmd = TrainCommandList[i];
			if(null == _Cmd)
			{
				EditorLog.Error(LOG_SCOP, "_FindBreakCmdIndex: _Cmd=null, _nCmd=" + i);
				// A null entry stops the scan, so break points after it are not recorded.
				return;
			}
			
			switch(_Cmd.TrainType)
			{
				case CTrainCommand.ETrainType.ETT_BREAK_POINT:
					// Argu1 indexes the two-slot array, so only 0 and 1 are accepted and any other
					// value also stops the scan. If a value appears twice, the later command's
					// index is kept.
					if(	_Cmd.Argu1 < 0	||	_Cmd.Argu1 >= 2 )
					{
						EditorLog.Error(LOG_SCOP, "_FindBreakCmdIndex: fail, _Cmd.Argu1=" + _Cmd.Argu1);
						return;
					}
					m_nBreakCmdIndexList[_Cmd.Argu1] = i;
					
					break;
			}//switch train type.
		}//for count.
	}
	//==============================================================================
}
