/*
 * Runs the battle screen of a question-and-answer fight, where each answered question turns into
 * an attack between the player's avatar and the current NPC. OnEnter reads the level table,
 * preloads the NPC avatars, loads the "Fighting" scene and subscribes to server events and button
 * clicks. Scene objects are only looked up later, by Init, which OnUpdate keeps calling until it
 * finishes. Server events (spawn NPC, question, damage, score, revive) update the nested panel
 * helpers, which slide panels in and out with UIPlayTween. FX-finished callbacks chain the fight:
 * hit or miss effect, then attack animation, then death, then background scroll to the next NPC,
 * then the end-of-game rating. OnInit must run before OnEnter, because OnEnter uses the town
 * component that OnInit fetches.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GameBase;
using Peldevio;
using Actor;
using FX;

/// <summary>
/// One shared instance serves every battle, so all state below outlives a single fight. Release is
/// what returns it to its starting values.
/// </summary>
public class FightingStage : IGameStage
{
	/// <summary>
	/// Tag passed to every PeldevioDebug call in this class, so its log lines can be filtered
	/// together.
	/// </summary>
	const string LOG_SCOP = "FightingStage";
	
	/// <summary>
	/// OnQuestionEvent maps the server QuestType to these values: 0 gives TrueFalse, 1 Multiple, 2
	/// Match and 3 Sort. Null is never produced by that mapping, and OnShowAnswer treats it like
	/// TrueFalse.
	/// </summary>
	public enum AnswerType
	{
		Null,
		Multiple,
		TrueFalse,
		Match,
		Sort,	
	}
	/// <summary>
	/// Selects the effect anchor that PlayDie uses: the player position anchor or the NPC position
	/// anchor.
	/// </summary>
	public enum AvatarType
	{
		Player,
		Npc
	}
	
	#region Class
	/// <summary>
	/// Pairs the NPC's table row with its live HP. CurrentHP is reset to the table HP each time an
	/// NPC spawns, lowered by damage events and clamped at 0. It is later compared with 0 to decide
	/// death, win and next round.
	/// </summary>
	private class NpcDate
	{
		public NpcDate()
		{
		}
		/// <summary>
		/// Table row for the current NPC. It supplies the name and maximum HP that NPCInfo.Update
		/// uses.
		/// </summary>
		public EntityLibrary.Npc NpcTableDate { get; set; }
		/// <summary>
		/// Remaining HP; always between 0 and the table HP, because OnDamageEvent clamps it at
		/// zero.
		/// </summary>
		public uint CurrentHP { get; set; }
	}
	/// <summary>
	/// End-of-game results panel. Begin caches its scene objects, OnSetEndInfoData fills them from
	/// the score event, and the show and hide tweens slide the panel.
	/// </summary>
	private class ScoreDate
	{
		public GameObject m_EndObject = null;
		public GameObject m_EndShowObject = null;
		public GameObject m_EndHideObject = null;
		public UILabel m_EndLabel1 = null;
		public UILabel m_EndLabel2 = null;
		public UILabel m_EndLabel3 = null;
		public UILabel m_EndLabel4 = null;
		public UILabel m_EndLabel5 = null;
		public UILabel m_EndLabel6 = null;
		public UILabel m_EndLabel7 = null;
		public UILabel m_EndLabel8 = null;
		public GameObject m_RankGroupObject;
		
		public ScoreDate()
		{
		}

		/// <summary>
		/// Looks up each object only while its field is still null, so calling Begin again only
		/// retries the objects that were missing. The label objects must exist in the scene,
		/// because GetComponent is called directly on the result of GameObject.Find.
		/// </summary>
		public void Begin()
		{
			if (null == m_EndObject)
			{
				m_EndObject = GameObject.Find("EndInfo");
			}
			if (null == m_EndShowObject)
			{
				m_EndShowObject = GameObject.Find("EndShow");
			}
			if (null == m_EndHideObject)
			{
				m_EndHideObject = GameObject.Find("EndHide");
			}
			if (null == m_EndLabel1)
			{
				m_EndLabel1 = GameObject.Find("EndLabel1").GetComponent<UILabel>();
			}
			if (null == m_EndLabel2)
			{
				m_EndLabel2 = GameObject.Find("EndLabel2").GetComponent<UILabel>();
			}
			if (null == m_EndLabel3)
			{
				m_EndLabel3 = GameObject.Find("EndLabel3").GetComponent<UILabel>();
			}
			if (null == m_EndLabel4)
			{
				m_EndLabel4 = GameObject.Find("EndLabel4").GetComponent<UILabel>();
			}
			if (null == m_EndLabel5)
			{
				m_EndLabel5 = GameObject.Find("EndLabel5").GetComponent<UILabel>();
			}
			if (null == m_EndLabel6)
			{
				m_EndLabel6 = GameObject.Find("EndLabel6").GetComponent<UILabel>();
			}
			if (null == m_EndLabel7)
			{
				m_EndLabel7 = GameObject.Find("EndLabel7").GetComponent<UILabel>();
			}
			if (null == m_EndLabel8)
			{
				m_EndLabel8 = GameObject.Find("EndLabel8").GetComponent<UILabel>();
			}
			if (null == m_RankGroupObject)
			{
				m_RankGroupObject = GameObject.Find("RankGroup");
			}
		}
		/// <summary>
		/// Writes the score event into the eight labels. Total and average times arrive in seconds
		/// and are split into minutes and a two-digit seconds part.
		/// </summary>
		public void OnSetEndInfoData(EntityLibrary.GameNotifyScoreEvent Event)
		{
			m_EndLabel1.text = Event.TotalQuestions.ToString();
			m_EndLabel2.text = Event.CorrectCounts.ToString();
			// Integer division and remainder split the seconds. For example, TotalTime 125 gives 2
			// minutes and "05" seconds, because values below 10 get a leading zero.
			int mintue = Event.TotalTime/60;
			int second = Event.TotalTime%60;
			m_EndLabel3.text = mintue.ToString();
			if (second < 10)
			{
				m_EndLabel4.text = "0" + second;
			}
			else
			{
				m_EndLabel4.text = second.ToString();
			}
			// Same split for the average time. For example, 59 gives "0" and "59", with no padding
			// because 59 is not below 10.
			int mintue2 = Event.AverageTime/60;
			int second2 = Event.AverageTime%60;
			m_EndLabel5.text = mintue2.ToString();
			if (second2 < 10)
			{
				m_EndLabel6.text = "0" + second2;
			}
			else
			{
				m_EndLabel6.text = second2.ToString();
			}
			m_EndLabel7.text = Event.GainExp.ToString();
			m_EndLabel8.text = Event.GainMoney.ToString();
			
			// The rank badge is picked from the sprites under the rank grid. Ranks 1 to 4 each
			// enable one sprite; any other rank leaves every sprite as it already was.
			if (null != m_RankGroupObject && null != m_RankGroupObject.GetComponent<UIGrid>())
			{
				UIGrid grid = m_RankGroupObject.GetComponent<UIGrid>();
				switch (Event.Rank)
				{
				case 1:
					ShowOneSprite(grid.gameObject, "1");
					break;
				case 2:
					ShowOneSprite(grid.gameObject, "2");
					break;						
				case 3:
					ShowOneSprite(grid.gameObject, "3");
					break;
				case 4:
					ShowOneSprite(grid.gameObject, "4");
					break;						
				}
			}
		}
		/// <summary>
		/// Enables each child sprite whose name contains ShowName and disables all the others. The
		/// match is a substring test, so "1" would also match a sprite whose name merely includes
		/// the digit 1.
		/// </summary>
		private void ShowOneSprite(GameObject MyGameObject, string ShowName)
		{
			UISprite[] sprites = MyGameObject.GetComponentsInChildren<UISprite>();
			foreach(UISprite sprite in sprites)
			{
				if (sprite.name.Contains(ShowName))
				{
					sprite.enabled = true;
				}
				else
				{
					sprite.enabled = false;
				}
			}
		}
		/// <summary>
		/// Slides the results panel in by playing the tween on the show marker. Nothing happens if
		/// either object or the tween component is missing.
		/// </summary>
		public void OnShowEndInfo()
		{
			if (null != m_EndShowObject && null != m_EndObject)
			{
				UIPlayTween tween = m_EndShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
		}
		/// <summary>
		/// Slides the results panel out with the tween on the hide marker. It has the same guards
		/// as OnShowEndInfo.
		/// </summary>
		public void OnHideEndInfo()
		{
			if (null != m_EndHideObject && null != m_EndObject)
			{
				UIPlayTween tween = m_EndHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
		}
		/// <summary>
		/// Treats the panel as hidden unless it sits more than 10 units below the hide marker on y.
		/// For example, with the marker at y=0, a panel at y=-15 counts as shown and one at y=-5
		/// counts as hidden. Missing objects also count as hidden.
		/// </summary>
		public bool IsHideEndInfo()
		{
			if (null != m_EndHideObject && null != m_EndObject)
			{
				if (m_EndObject.transform.localPosition.y < m_EndHideObject.transform.localPosition.y-10)
				{
					return false;
				}
			}
			return true;
		}
	};
	/// <summary>
	/// Notes panel with its own show and hide markers. It follows the same Begin-then-tween pattern
	/// as the other panel helpers.
	/// </summary>
	private class DNotesDate
	{
		private GameObject m_DNotesObject = null;
		private GameObject m_DNotesShowObject = null;
		private GameObject m_DNotesHideObject = null;

		public DNotesDate()
		{
		}
		
		/// <summary>
		/// Caches the notes objects on first call; later calls only fill fields that are still
		/// null.
		/// </summary>
		public void Begin()
		{
			if (null == m_DNotesObject)
			{
				m_DNotesObject = GameObject.Find("DNotes");
			}
			if (null == m_DNotesShowObject)
			{
				m_DNotesShowObject = GameObject.Find("DNotesShow");
			}
			if (null == m_DNotesHideObject)
			{
				m_DNotesHideObject = GameObject.Find("DNotesHide");
			}
		}
		public void OnShowDNotesInfo()
		{
			if (null != m_DNotesShowObject && null != m_DNotesObject)
			{
				UIPlayTween tween = m_DNotesShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
		}
		/// <summary>
		/// Slides the notes panel out by playing the tween on its hide marker.
		/// </summary>
		public void OnHideQDNotesInfo()
		{
			if (null != m_DNotesHideObject && null != m_DNotesObject)
			{
				UIPlayTween tween = m_DNotesHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
		}
		/// <summary>
		/// Unlike the other panels, hidden here means the panel's local position equals the hide
		/// marker's. This uses Unity's Vector3 comparison rather than a 10-unit margin, so any
		/// partial slide counts as shown.
		/// </summary>
		public bool IsHideDNotesInfo()
		{
			if (null != m_DNotesHideObject && null != m_DNotesObject)
			{
				if (m_DNotesObject.transform.localPosition !=  m_DNotesHideObject.transform.localPosition)
				{
					return false;
				}
			}
			return true;
		}
	}
	/// <summary>
	/// Round and question counter panel. It is built from two separately tweened halves that always
	/// move together, plus four number labels.
	/// </summary>
	private class RoundInfo
	{
		private GameObject m_RoundInfoShowObject = null;
		private GameObject m_RoundInfoHideObject = null;
		private GameObject m_RoundInfoObject = null;
		
		private GameObject m_RoundInfo2ShowObject = null;
		private GameObject m_RoundInfo2HideObject = null;
		private GameObject m_RoundInfo2Object = null;
		
		private UILabel m_CurrentRoundLabel = null;
		private UILabel m_MaxRoundLabel = null;
		
		private UILabel m_CurrentQuestLabel = null;
		private UILabel m_MaxQuestLabel = null;				
		
		public RoundInfo()
		{
		}
		
		/// <summary>
		/// Caches both halves, their markers and the four labels. The label objects must be
		/// present, because GetComponentInChildren is called directly on each Find result.
		/// </summary>
		public void Begin()
		{
			if (null == m_RoundInfoShowObject)
			{
				m_RoundInfoShowObject = GameObject.Find("RoundShow");
			}
			if (null == m_RoundInfoHideObject)
			{
				m_RoundInfoHideObject = GameObject.Find("RoundHide");
			}
			if (null == m_RoundInfoObject)
			{
				m_RoundInfoObject = GameObject.Find("RoundInfo");
			}
			if (null == m_RoundInfo2ShowObject)
			{
				m_RoundInfo2ShowObject = GameObject.Find("Round2Show");
			}
			if (null == m_RoundInfo2HideObject)
			{
				m_RoundInfo2HideObject = GameObject.Find("Round2Hide");
			}
			if (null == m_RoundInfo2Object)
			{
				m_RoundInfo2Object = GameObject.Find("Round2Info");
			}
			if (null == m_CurrentRoundLabel)
			{
				m_CurrentRoundLabel = GameObject.Find("CurrentRoundLabel").GetComponentInChildren<UILabel>();
			}
			if (null == m_MaxRoundLabel)
			{
				m_MaxRoundLabel = GameObject.Find("MaxRoundLabel").GetComponentInChildren<UILabel>();
			}	
			if (null == m_CurrentQuestLabel)
			{
				m_CurrentQuestLabel = GameObject.Find("CurrentQuestionLabel").GetComponentInChildren<UILabel>();
			}	
			if (null == m_MaxQuestLabel)
			{
				m_MaxQuestLabel = GameObject.Find("MaxQuestionLabel").GetComponentInChildren<UILabel>();
			}
		}
		/// <summary>
		/// Plays both show tweens only when the first half's marker and panel exist. The four
		/// labels are written whether or not any tween played, so counters stay current even while
		/// the panel is off-screen.
		/// </summary>
		public void OnShow(int CurrentRound, int MaxRound, int CurrentQuest, int MaxQuest)
		{
			if (null != m_RoundInfoShowObject && null != m_RoundInfoObject)
			{
				UIPlayTween tween = m_RoundInfoShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
				UIPlayTween tween2 = m_RoundInfo2ShowObject.GetComponent<UIPlayTween>();
				if (null != tween2)
				{
					tween2.Play(true);
				}
			}
			if (null != m_CurrentRoundLabel)
			{
				m_CurrentRoundLabel.text = CurrentRound.ToString();
			}
			if (null != m_MaxRoundLabel)
			{
				m_MaxRoundLabel.text = MaxRound.ToString();
			}
			if (null != m_CurrentQuestLabel)
			{
				m_CurrentQuestLabel.text = CurrentQuest.ToString();
			}
			if (null != m_MaxQuestLabel)
			{
				m_MaxQuestLabel.text = MaxQuest.ToString();
			}
		}
		/// <summary>
		/// Plays the hide tweens of both halves, under the same guard on the first half as OnShow.
		/// </summary>
		public void OnHide()
		{
			if (null != m_RoundInfoHideObject && null != m_RoundInfoObject)
			{
				UIPlayTween tween = m_RoundInfoHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}	
				UIPlayTween tween2 = m_RoundInfo2HideObject.GetComponent<UIPlayTween>();
				if (null != tween2)
				{
					tween2.Play(true);
				}			
			}
		}
		/// <summary>
		/// This panel slides out toward larger x. It counts as hidden unless it is more than 10
		/// units to the right of its hide marker; missing objects count as hidden.
		/// </summary>
		public bool IsHide()
		{
			if (null != m_RoundInfoHideObject && null != m_RoundInfoObject)
			{
				if (m_RoundInfoObject.transform.localPosition.x > m_RoundInfoHideObject.transform.localPosition.x+10)
				{
					return false;
				}
			}
			return true;
		}
	}
	/// <summary>
	/// Player HP bar, name and panel slide. Update refreshes the values and brings the panel back
	/// when it has been slid away.
	/// </summary>
	private class PlayerInfo
	{
		private UILabel m_PlayerHPLabel = null;
		private UILabel m_PlayerNameLabel = null;
		private UISlider m_PlayerHPSlider = null;

		private GameObject m_PlayerInfoShowObject = null;
		private GameObject m_PlayerInfoHideObject = null;
		private GameObject m_PlayerInfoObject = null;

		public PlayerInfo()
		{
		}
		
		/// <summary>
		/// Caches the player panel, its markers, the HP and name labels and the slider, each only
		/// while its field is null.
		/// </summary>
		public void Begin()
		{
			if (null == m_PlayerInfoShowObject)
			{
				m_PlayerInfoShowObject = GameObject.Find("PlayerShow");
			}
			if (null == m_PlayerInfoHideObject)
			{
				m_PlayerInfoHideObject = GameObject.Find("PlayerHide");
			}
			if (null == m_PlayerInfoObject)
			{
				m_PlayerInfoObject = GameObject.Find("PlayerInfo");
			}
			if (null == m_PlayerHPLabel)
			{
				m_PlayerHPLabel = GameObject.Find("PlayerHPLabel").GetComponentInChildren<UILabel>();
			}
			if (null == m_PlayerNameLabel)
			{
				m_PlayerNameLabel = GameObject.Find("PlayerNameLabel").GetComponentInChildren<UILabel>();
			}	
			if (null == m_PlayerHPSlider)
			{
				m_PlayerHPSlider = GameObject.Find("PlayerHPSlider").GetComponentInChildren<UISlider>();
			}	
		}
		/// <summary>
		/// The slider gets current over maximum HP as a float. For example, HP 30 of MaxHP 120
		/// gives 0.25. A null entity returns before any label is touched.
		/// </summary>
		public void Update(EntityLibrary.TownPlayerEntity PlayerEntity)
		{
			if (null == PlayerEntity)
			{
				return;
			}
			m_PlayerHPLabel.text = PlayerEntity.HP.ToString();
			m_PlayerNameLabel.text = PlayerEntity.PlayerName;
			float Hp = (float)PlayerEntity.HP/(float)PlayerEntity.MaxHP;
			m_PlayerHPSlider.value = Hp;		
			// Refreshing the HP also slides the panel back in if it was hidden, so an HP change
			// after a round transition is always visible.
			if(IsHide())
			{
				OnShow();
			}
		}
		public void OnShow()
		{
			if (null != m_PlayerInfoShowObject && null != m_PlayerInfoObject)
			{
				UIPlayTween tween = m_PlayerInfoShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}		
		}
		public void OnHide()
		{
			if (null != m_PlayerInfoHideObject && null != m_PlayerInfoObject)
			{
				UIPlayTween tween = m_PlayerInfoHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
		}
		/// <summary>
		/// The player panel slides out toward smaller x, the opposite way from the NPC and round
		/// panels. It counts as shown only when it is more than 10 units left of the hide marker.
		/// </summary>
		public bool IsHide()
		{
			if (null != m_PlayerInfoHideObject && null != m_PlayerInfoObject)
			{
				if (m_PlayerInfoObject.transform.localPosition.x <
					m_PlayerInfoHideObject.transform.localPosition.x-10)
				{
					return false;
				}
			}
			return true;
		}
	}
	/// <summary>
	/// NPC HP bar, name and panel slide. It mirrors PlayerInfo but reads from NpcDate.
	/// </summary>
	private class NPCInfo
	{
		private UILabel m_NpcHPLabel = null;
		private UILabel m_NpcNameLabel = null;
		private UISlider m_NpcHPSlider = null;
		
		private GameObject m_NPCInfoShowObject = null;
		private GameObject m_NPCInfoHideObject = null;
		private GameObject m_NPCInfoObject = null;
		
		public NPCInfo()
		{
		}

		/// <summary>
		/// Caches the NPC panel, its markers, labels and slider on first call.
		/// </summary>
		public void Begin()
		{
			if (null == m_NPCInfoShowObject)
			{
				m_NPCInfoShowObject = GameObject.Find("NpcShow");
			}
			if (null == m_NPCInfoHideObject)
			{
				m_NPCInfoHideObject = GameObject.Find("NpcHide");
			}
			if (null == m_NPCInfoObject)
			{
				m_NPCInfoObject = GameObject.Find("NPCInfo");
			}
			if (null == m_NpcHPLabel)
			{
				m_NpcHPLabel = GameObject.Find("NpcHPLabel").GetComponentInChildren<UILabel>();
			}
			if (null == m_NpcNameLabel)
			{
				m_NpcNameLabel = GameObject.Find("NpcNameLabel").GetComponentInChildren<UILabel>();
			}	
			if (null == m_NpcHPSlider)
			{
				m_NpcHPSlider = GameObject.Find("NpcHPSlider").GetComponentInChildren<UISlider>();
			}	
		}
		/// <summary>
		/// The slider ratio uses the table HP as the maximum. For example, CurrentHP 15 of table HP
		/// 60 gives 0.25. A null NpcDate leaves the panel untouched.
		/// </summary>
		public void Update(NpcDate Npc)
		{
			if (null == Npc)
			{
				return;
			}
			m_NpcHPLabel.text = Npc.CurrentHP.ToString();
			m_NpcNameLabel.text = Npc.NpcTableDate.Name;
			float Hp = (float)Npc.CurrentHP/(float)Npc.NpcTableDate.HP;
			m_NpcHPSlider.value = Hp;			
			if(IsHide())
			{
				OnShow();
			}
		}
		/// <summary>
		/// Zeroes the HP label and slider without changing the name or the panel position.
		/// </summary>
		public void Update()
		{
			m_NpcHPLabel.text = "0";
			m_NpcHPSlider.value = 0;
		}
		public void OnShow()
		{
			if (null != m_NPCInfoShowObject && null != m_NPCInfoObject)
			{
				UIPlayTween tween = m_NPCInfoShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}					
		}
		public void OnHide()
		{
			if (null != m_NPCInfoHideObject && null != m_NPCInfoObject)
			{
				UIPlayTween tween = m_NPCInfoHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
		}
		/// <summary>
		/// Hidden unless the panel is more than 10 units right of its hide marker, the same
		/// direction rule as RoundInfo.
		/// </summary>
		public bool IsHide()
		{
			if (null != m_NPCInfoHideObject && null != m_NPCInfoObject)
			{
				if (m_NPCInfoObject.transform.localPosition.x >
					m_NPCInfoHideObject.transform.localPosition.x+10)
				{
					return false;
				}
			}		
			return true;
		}
	};
	/// <summary>
	/// Holds every question-related widget: the question text, the four answer panels, the
	/// countdown bar with its flash tweens, and the three function-item buttons. It also keeps
	/// m_Answers, so shuffled multiple-choice buttons can be mapped back to the server's answer
	/// order.
	/// </summary>
	private class QuestionsDate
	{
		//Answer
		private GameObject m_MultipleObject = null;
		private GameObject m_TrueFalseObject = null;
		/// <summary>
		/// Public so FightingStage can hook and unhook the QuestionsMatch finish event.
		/// </summary>
		public GameObject m_MatchObject = null;
		private GameObject m_MatchShowObject = null;
		private GameObject m_MatchHideObject = null;	
		/// <summary>
		/// Public so FightingStage can hook and unhook the QuestionsSort finish event.
		/// </summary>
		public GameObject m_SortObject = null;
		private GameObject m_SortShowObject = null;
		private GameObject m_SortHideObject = null;
		
		private GameObject m_MultipleShowObject = null;
		private GameObject m_MultipleHideObject = null;
		private GameObject m_TrueFalseShowObject = null;
		private GameObject m_TrueFalseHideObject = null;

		private GameObject m_QuestionsObject = null;
		private GameObject m_QuestionsShowObject = null;
		private GameObject m_QuestionsHideObject = null;
		
		private GameObject m_Questions2Object = null;
		private GameObject m_Questions2ShowObject = null;
		private GameObject m_Questions2HideObject = null;
		
		private GameObject m_FunctionButton1Object = null;
		private GameObject m_FunctionButton2Object = null;
		private GameObject m_FunctionButton3Object = null;

		private UILabel m_QuestionsUILabel = null;
		private UILabel m_AnsLabel1 = null;
		private UILabel m_AnsLabel2 = null;
		private UILabel m_AnsLabel3 = null;
		private UILabel m_AnsLabel4 = null;
		
		private UISlider m_QuestionsTimeSlider = null;
		/// <summary>
		/// Countdown-bar alpha flash. Public so OnTriggerFunctionEvent can restart it.
		/// </summary>
		public TweenAlpha m_QuestionsProgressBarTweenAlpha = null;
		public TweenColor m_QuestionsProgressBarTweenColor = null;

		private GameObject m_QuestionTypeShowGameObject = null;
		private GameObject m_QuestionTypeHideGameObject = null;
		/// <summary>
		/// When true, multiple-choice labels are shuffled, and Match and Sort get the same flag
		/// through SetName.
		/// </summary>
		public bool m_bUseRandom = true;
		
		private UISprite m_QuestionTypeNameIconUISprite = null;		
		/// <summary>
		/// Countdown timer for the current question. Its MaxTime is set once in Begin, and it is
		/// restarted each time a question is shown.
		/// </summary>
		public ProgressBarTimer m_QuestionsProgressBarTimer = null;

		
		/// <summary>
		/// The four multiple-choice answers in the order the server sent them. Label positions are
		/// mapped back to 1-based indexes into this list.
		/// </summary>
		private List<string> m_Answers = new List<string>();
		public QuestionsDate()
		{
		}

		/// <summary>
		/// QuestionAnswerTime is the countdown length in seconds. It feeds the timer maximum and
		/// the flash delays, which are only set up the first time the time slider is found.
		/// </summary>
		public void Begin(ushort QuestionAnswerTime)
		{
			if (null == m_QuestionTypeShowGameObject)
			{
				m_QuestionTypeShowGameObject = GameObject.Find("Questions3Show");
			}
			if (null == m_QuestionTypeHideGameObject)
			{
				m_QuestionTypeHideGameObject = GameObject.Find("Questions3Hide");
			}
			if (null == m_QuestionTypeNameIconUISprite)
			{
				GameObject QuestionTypeNameIconGameObject = GameObject.Find("QuestionTypeNameIcon");
				if (QuestionTypeNameIconGameObject != null)
				{
					m_QuestionTypeNameIconUISprite = QuestionTypeNameIconGameObject.GetComponent<UISprite>();
				}
			}
			//Multiple
			if (null == m_MultipleShowObject)
			{
				m_MultipleShowObject = GameObject.Find("MultipleShow");
			}
			if (null == m_MultipleHideObject)
			{
				m_MultipleHideObject = GameObject.Find("MultipleHide");
			}
			//MatchObject
			if (null == m_MatchShowObject)
			{
				m_MatchShowObject = GameObject.Find("MatchShow");
			}
			if (null == m_MatchHideObject)
			{
				m_MatchHideObject = GameObject.Find("MatchHide");
			}
			//SortObject
			if (null == m_SortShowObject)
			{
				m_SortShowObject = GameObject.Find("SortShow");
			}
			if (null == m_SortHideObject)
			{
				m_SortHideObject = GameObject.Find("SortHide");
			}
			//TureFalse
			if (null == m_TrueFalseShowObject)
			{
				m_TrueFalseShowObject = GameObject.Find("TrueFalseShow");
			}
			if (null == m_TrueFalseHideObject)
			{
				m_TrueFalseHideObject = GameObject.Find("TrueFalseHide");
			}
			//FindObject
			if (null == m_TrueFalseObject)
			{
				m_TrueFalseObject = GameObject.Find("TrueFalse");
			}
			if (null == m_MultipleObject)
			{
				m_MultipleObject = GameObject.Find("Multiple");
			}
			if (null == m_MatchObject)
			{
				m_MatchObject = GameObject.Find("Match");
			}
			if (null == m_SortObject)
			{
				m_SortObject = GameObject.Find("Sort");
			}
			//Questions
			if (null == m_QuestionsUILabel)
			{
				m_QuestionsUILabel = GameObject.Find("QuestionsLabel").GetComponentInChildren<UILabel>();
			}
			if (null == m_AnsLabel1)
			{
				m_AnsLabel1 = GameObject.Find("AnsLabel1").GetComponentInChildren<UILabel>();
			}
			if (null == m_AnsLabel2)
			{
				m_AnsLabel2 = GameObject.Find("AnsLabel2").GetComponentInChildren<UILabel>();
			}
			if (null == m_AnsLabel3)
			{
				m_AnsLabel3 = GameObject.Find("AnsLabel3").GetComponentInChildren<UILabel>();
			}
			if (null == m_AnsLabel4)
			{
				m_AnsLabel4 = GameObject.Find("AnsLabel4").GetComponentInChildren<UILabel>();
			}
			//Questions Time
			if (null == m_QuestionsObject)
			{
				m_QuestionsObject = GameObject.Find("QuestionsInfo");
			}
			if (null == m_QuestionsShowObject)
			{
				m_QuestionsShowObject = GameObject.Find("QuestionsShow");
			}
			if (null == m_QuestionsHideObject)
			{
				m_QuestionsHideObject = GameObject.Find("QuestionsHide");
			}
			
			if (null == m_Questions2Object)
			{
				m_Questions2Object = GameObject.Find("Questions2Info");
			}
			if (null == m_Questions2ShowObject)
			{
				m_Questions2ShowObject = GameObject.Find("Questions2Show");
			}
			if (null == m_Questions2HideObject)
			{
				m_Questions2HideObject = GameObject.Find("Questions2Hide");
			}
			
			// Everything in this block runs only on the call that first finds the slider. A later
			// Begin with a different QuestionAnswerTime does not change the timer or the tween
			// delays.
			if (null == m_QuestionsTimeSlider)
			{
				m_QuestionsTimeSlider = GameObject.Find("QuestionsTimeSlider").GetComponentInChildren<UISlider>();
				
				m_QuestionsProgressBarTimer = GameObject.Find("QuestionsTimeSlider").GetComponentInChildren<ProgressBarTimer>();
				if (m_QuestionsProgressBarTimer)
				{
					// The timer starts stopped; OnShowQuestionsInfo resets it and enables it for
					// each question.
					m_QuestionsProgressBarTimer.m_Timer = 0;
					m_QuestionsProgressBarTimer.MaxTime = QuestionAnswerTime;
					m_QuestionsProgressBarTimer.Enable = false;
				}
				//Alpah
				m_QuestionsProgressBarTweenAlpha = GameObject.Find("QuestionsTimeSlider/Foreground").GetComponentInChildren<TweenAlpha>();
				if (null == m_QuestionsProgressBarTweenAlpha)
				{
					m_QuestionsProgressBarTweenAlpha = GameObject.Find("QuestionsTimeSlider/Foreground").AddComponent<TweenAlpha>();
				}
				//Color
				m_QuestionsProgressBarTweenColor = GameObject.Find("QuestionsTimeSlider/Foreground").GetComponentInChildren<TweenColor>();
				if (null == m_QuestionsProgressBarTweenColor)
				{
					m_QuestionsProgressBarTweenColor = GameObject.Find("QuestionsTimeSlider/Foreground").AddComponent<TweenColor>();
				}
				//TweenAlpha
				if (m_QuestionsProgressBarTweenAlpha)
				{
					m_QuestionsProgressBarTweenAlpha.from = 0;
					m_QuestionsProgressBarTweenAlpha.to = 1;
					m_QuestionsProgressBarTweenAlpha.duration = 0.2f;
					// Both tweens stay inactive and disabled until a question is shown.
					m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(false);
                	m_QuestionsProgressBarTweenAlpha.enabled = false;
					// PingPong keeps the bar blinking after the delay, while the color tween below
					// turns white to red once.
					m_QuestionsProgressBarTweenAlpha.style = UITweener.Style.PingPong;
					// The blink starts 5 seconds before the time runs out. With QuestionAnswerTime
					// 11, the delay is 6. The ushort minus int is computed as a signed int, so a
					// time of 3 gives -2, which is clamped to 0 instead of wrapping.
					float DelayTime = QuestionAnswerTime - 5;
					if(DelayTime < 0)
					{
						DelayTime = 0;
					}
					m_QuestionsProgressBarTweenAlpha.delay = DelayTime;
				}
				if (m_QuestionsProgressBarTweenColor)
				{
					m_QuestionsProgressBarTweenColor.from = Color.white;
					m_QuestionsProgressBarTweenColor.to = Color.red;
					m_QuestionsProgressBarTweenColor.duration = 0.2f;
					m_QuestionsProgressBarTweenColor.gameObject.SetActive(false);
                	m_QuestionsProgressBarTweenColor.enabled = false;
					m_QuestionsProgressBarTweenColor.style = UITweener.Style.Once;
					// The red tint starts 3 seconds before the end. For example, 11 gives a delay
					// of 8, and times under 3 are clamped to 0.
					float DelayTime = QuestionAnswerTime - 3;
					if(DelayTime < 0)
					{
						DelayTime = 0;
					}
					m_QuestionsProgressBarTweenColor.delay = DelayTime;
				}
				
			}
			//Function
			if (null == m_FunctionButton1Object)
			{
				m_FunctionButton1Object = GameObject.Find("FunctionButton1");
			}
			if (null == m_FunctionButton2Object)
			{
				m_FunctionButton2Object = GameObject.Find("FunctionButton2");
			}
			if (null == m_FunctionButton3Object)
			{
				m_FunctionButton3Object = GameObject.Find("FunctionButton3");
			}			
		}
		/// <summary>
		/// Shows one button per function-item slot that has both a non-zero item ID and a non-zero
		/// amount. Each shown button gets the template icon and the remaining count.
		/// </summary>
		public void UpdateFunctionButton(EntityLibrary.TownPlayerEntity Player)
		{
			ushort ItemID1 = Player.FunctionItem1;
			ushort ItemID2 = Player.FunctionItem2;
			ushort ItemID3 = Player.FunctionItem3;

			// The hide pass runs first, so a slot whose item ran out is switched off before the
			// show pass runs. These three calls have no null checks, so Begin must have found all
			// three buttons.
			if (0 == ItemID1 || 0 == Player.FunctionItemAmount1)
			{
				m_FunctionButton1Object.SetActive(false);
			}
			if (0 == ItemID2 || 0 == Player.FunctionItemAmount2)
			{
				m_FunctionButton2Object.SetActive(false);
			}
			if (0 == ItemID3 || 0 == Player.FunctionItemAmount3)
			{
				m_FunctionButton3Object.SetActive(false);
			}
			
			if (0 != ItemID1 && 0 != Player.FunctionItemAmount1)
			{
				// If the item template lookup fails, the button keeps whatever active state it
				// had.
				EntityLibrary.ItemTemplate ItemTamplate = EntityLibrary.TableManager.GetItemTemplate(ItemID1);
				if (null != m_FunctionButton1Object && null != ItemTamplate)
				{
					m_FunctionButton1Object.SetActive(true);
					UISprite ButtonSprite = m_FunctionButton1Object.GetComponentInChildren<UISprite>();
					if (null != ButtonSprite)
					{
						ButtonSprite.spriteName = ItemTamplate.Icon;
					}
					UILabel ButtonLabel = m_FunctionButton1Object.GetComponentInChildren<UILabel>();
					if (null != ButtonLabel)
					{
						ButtonLabel.text = Player.FunctionItemAmount1.ToString();
					}
				}
			}
			if (0 != ItemID2 && 0 != Player.FunctionItemAmount2)
			{
				EntityLibrary.ItemTemplate ItemTamplate = EntityLibrary.TableManager.GetItemTemplate(ItemID2);
				if (null != m_FunctionButton2Object && null != ItemTamplate)
				{
					m_FunctionButton2Object.SetActive(true);
					UISprite ButtonSprite = m_FunctionButton2Object.GetComponentInChildren<UISprite>();
					if (null != ButtonSprite)
					{
						ButtonSprite.spriteName = ItemTamplate.Icon;
					}
					UILabel ButtonLabel = m_FunctionButton2Object.GetComponentInChildren<UILabel>();
					if (null != ButtonLabel)
					{
						ButtonLabel.text = Player.FunctionItemAmount2.ToString();
					}
				}
			}
			if (0 != ItemID3 && 0 != Player.FunctionItemAmount3)
			{
				EntityLibrary.ItemTemplate ItemTamplate = EntityLibrary.TableManager.GetItemTemplate(ItemID3);
				if (null != m_FunctionButton3Object && null != ItemTamplate)
				{
					m_FunctionButton3Object.SetActive(true);
					UISprite ButtonSprite = m_FunctionButton3Object.GetComponentInChildren<UISprite>();
					if (null != ButtonSprite)
					{
						ButtonSprite.spriteName = ItemTamplate.Icon;
					}
					UILabel ButtonLabel = m_FunctionButton3Object.GetComponentInChildren<UILabel>();
					if (null != ButtonLabel)
					{
						ButtonLabel.text = Player.FunctionItemAmount3.ToString();
					}
				}
			}
		}
		/// <summary>
		/// This maps a shuffled button back to the answer's original 1-based position by matching
		/// the label text against the stored answers. If no label matches, it logs the failure and
		/// falls back to answer 1. The label text must equal the stored answer exactly.
		/// </summary>
		public int GetMultipleAnswer(int Index)
		{
			// If two stored answers have identical text, the earlier position is returned for
			// either button.
			if (1 == Index)
			{
				for(int i = 0 ; i < m_Answers.Count; i++)
				{
					if (m_AnsLabel1.text == m_Answers[i])
					{
						return i+1;
					}
				}
			}
			else if (2 == Index)
			{
				for(int i = 0 ; i < m_Answers.Count; i++)
				{
					if (m_AnsLabel2.text == m_Answers[i])
					{
						return i+1;
					}
				}			
			}
			else if (3 == Index)
			{
				for(int i = 0 ; i < m_Answers.Count; i++)
				{
					if (m_AnsLabel3.text == m_Answers[i])
					{
						return i+1;
					}
				}			
			}
			else if (4 == Index)
			{
				for(int i = 0 ; i < m_Answers.Count; i++)
				{
					if (m_AnsLabel4.text == m_Answers[i])
					{
						return i+1;
					}
				}			
			}
			PeldevioDebug.Log(LOG_SCOP, "GetMultipleAnswer Index :"+Index.ToString()+" Fail.");
			return 1;
		}
		/// <summary>
		/// Fills the panel for one question type and slides it in, together with the question-type
		/// banner. Multiple choice needs at least four entries in AnswerList. The type icon sprite
		/// must have been found by Begin, because it is set in every branch.
		/// </summary>
		public void OnShowAnswer(FightingStage.AnswerType Type, ArrayList AnswerList)
		{
			if (AnswerType.Multiple == Type)
			{
				// The original order is copied first, because the shuffle below removes entries
				// from AnswerList. That list is the event's own list, which is emptied by the
				// shuffle.
				m_Answers.Clear();
				m_Answers.Add((string)AnswerList[0]);
				m_Answers.Add((string)AnswerList[1]);
				m_Answers.Add((string)AnswerList[2]);
				m_Answers.Add((string)AnswerList[3]);
				if(!m_bUseRandom)
				{
					m_AnsLabel1.text = (string)AnswerList[0];
					m_AnsLabel2.text = (string)AnswerList[1];
					m_AnsLabel3.text = (string)AnswerList[2];
					m_AnsLabel4.text = (string)AnswerList[3];
				}
				else
				{
				// Random.Range with int bounds excludes the upper bound, so each pick is a valid
				// index into the shrinking list. Example: from [A,B,C,D], picking 2 puts C on
				// button 1, leaving [A,B,D]. GetMultipleAnswer(1) later finds C at index 2 and
				// returns 3.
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
				}
				UIPlayTween tween = m_MultipleShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
				UIPlayTween tween2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if (null != tween2)
				{
					tween2.Play(true);
				}
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Multiple";
			}
			else if (AnswerType.Match == Type)
			{
				// The Match component receives the answers and the shuffle flag. Its check boxes
				// are cleared only when the show tween exists, just before the tween plays.
				QuestionsMatch M = m_MatchObject.GetComponent<QuestionsMatch>();
				M.SetName(AnswerList, m_bUseRandom);
				UIPlayTween tween = m_MatchShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					M.CleanAllCheckBox();
					tween.Play(true);
				}			
				UIPlayTween tween2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if (null != tween2)
				{
					tween2.Play(true);
				}
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Match";
			}
			else if (AnswerType.Sort == Type)
			{
				// Sort gets the answers and the shuffle flag; its result comes back through
				// QuestionsSort.OnFinish.
				QuestionsSort S = m_SortObject.GetComponent<QuestionsSort>();
				S.SetName(AnswerList, m_bUseRandom);
				UIPlayTween tween = m_SortShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
				UIPlayTween tween2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if (null != tween2)
				{
					tween2.Play(true);
				}
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Sort";
			}
			else
			{	
				UIPlayTween tween = m_TrueFalseShowObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
				UIPlayTween tween2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();
				if (null != tween2)
				{
					tween2.Play(true);
				}
				m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_TrueFalse";
			}
		}
		/// <summary>
		/// Hides every answer panel that is not already at its hide marker. Handlers call this
		/// repeatedly, and the position check keeps panels already hidden from replaying their hide
		/// tween. The type banner's hide tween always plays.
		/// </summary>
		public void OnHideAnswer()
		{
			if (null != m_MultipleHideObject && null != m_MultipleObject
			&&m_MultipleObject.transform.localPosition != m_MultipleHideObject.transform.localPosition)
			{
				UIPlayTween tween = m_MultipleHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
			if (null != m_TrueFalseHideObject && null != m_TrueFalseObject
			&&m_TrueFalseObject.transform.localPosition != m_TrueFalseHideObject.transform.localPosition)
			{
				UIPlayTween tween = m_TrueFalseHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
			if (null != m_MatchHideObject && null != m_MatchObject
			&&m_MatchObject.transform.localPosition != m_MatchHideObject.transform.localPosition)
			{
				UIPlayTween tween = m_MatchHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
			if (null != m_SortHideObject && null != m_SortObject
			&&m_SortObject.transform.localPosition != m_SortHideObject.transform.localPosition)
			{
				UIPlayTween tween = m_SortHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
			}
			UIPlayTween tween2 = m_QuestionTypeHideGameObject.GetComponent<UIPlayTween>();
			if (null != tween2)
			{
				tween2.Play(true);
			}
		}
		/// <summary>
		/// Sets the question text, slides in both halves of the question panel and restarts the
		/// countdown. Alpha and color are reset to 1 and white, so a flash or red tint left from
		/// the previous question does not carry over.
		/// </summary>
		public void OnShowQuestionsInfo(string Question)
		{
			m_QuestionsUILabel.text = Question;

			UIPlayTween tween = m_QuestionsShowObject.GetComponent<UIPlayTween>();
			if (null != tween)
			{
				tween.Play(true);
			}
			UIPlayTween tween2 = m_Questions2ShowObject.GetComponent<UIPlayTween>();
			if (null != tween2)
			{
				tween2.Play(true);
			}
			
			//Time
			if (m_QuestionsProgressBarTimer)
			{
				m_QuestionsProgressBarTimer.m_Timer = 0;
				m_QuestionsProgressBarTimer.Enable = true;
			}
			//Alpha
			if (m_QuestionsProgressBarTweenAlpha)
			{
				m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(true);
                m_QuestionsProgressBarTweenAlpha.enabled = true;
				m_QuestionsProgressBarTweenAlpha.alpha = 1;
			}
			//Color
			if (m_QuestionsProgressBarTweenColor)
			{
				m_QuestionsProgressBarTweenColor.gameObject.SetActive(true);
                m_QuestionsProgressBarTweenColor.enabled = true;
				m_QuestionsProgressBarTweenColor.color = Color.white;
			}
		}
		/// <summary>
		/// Slides the question panel out and stops the countdown. The bar tweens are deactivated
		/// and reset, so the next OnShowQuestionsInfo starts them from their delays again.
		/// </summary>
		public void OnHideQuestionsInfo()
		{
			if (null != m_QuestionsHideObject && null != m_QuestionsObject)
			{
				UIPlayTween tween = m_QuestionsHideObject.GetComponent<UIPlayTween>();
				if (null != tween)
				{
					tween.Play(true);
				}
				UIPlayTween tween2 = m_Questions2HideObject.GetComponent<UIPlayTween>();
				if (null != tween2)
				{
					tween2.Play(true);
				}
			}

			//Time
			if (m_QuestionsProgressBarTimer)
			{
				m_QuestionsProgressBarTimer.Enable = false;		
				m_QuestionsProgressBarTimer.m_Timer = 0;
			}
			//Alpha
			if (m_QuestionsProgressBarTweenAlpha)
			{
				m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(false);
                m_QuestionsProgressBarTweenAlpha.enabled = false;
				m_QuestionsProgressBarTweenAlpha.alpha = 1;
			}
			//Color
			if (m_QuestionsProgressBarTweenColor)
			{
				m_QuestionsProgressBarTweenColor.gameObject.SetActive(false);
                m_QuestionsProgressBarTweenColor.enabled = false;
				m_QuestionsProgressBarTweenColor.color = Color.white;
			}
		}
		/// <summary>
		/// Hidden unless the panel is more than 10 units below its hide marker on y. Both objects
		/// must have been found by Begin, because they are used without null checks.
		/// </summary>
		public bool IsHideQuestionsInfo()
		{
			if (m_QuestionsObject.transform.localPosition.y < 
				m_QuestionsHideObject.transform.localPosition.y-10)
			{
				return false;
			}
			return true;
		}
	};	
	#endregion

	#region Private Data
	/// <summary>
	/// Set by OnScoreEvent when the player has lost; OnUpdate consumes it once to play the player's
	/// death.
	/// </summary>
	private bool m_bFightLoseFlag = false;
	private PreLoadFont m_PreLoadFont = null;
	private ScoreDate m_ScoreDate = null;
	private QuestionsDate m_QuestionsDate = null;
	private DNotesDate m_DNotesDate = null;
	private PlayerInfo m_PlayerInfo = null;
	private NPCInfo m_NPCInfo = null;
	private RoundInfo m_RoundInfo = null;
	private GameObject m_Fighting2DUIGameObject = null;
	private GameObject m_Fighting3DUIGameObject = null;
	private GameObject m_PlayerAnchorObject = null;
	private GameObject m_NpcAnchorObject = null;
	private GameObject m_PlayerPosAnchorObject = null;
	private GameObject m_UIFXAnchor = null;
	private GameObject m_NpcPosAnchorObject = null;
	private GameObject m_NearBackGroundObject = null;
	private GameObject m_MidGroundObject = null;
	private GameObject m_EndSound = null;
	private GameObject m_FightingSound = null;
	/// <summary>
	/// Player entity from the town component, cached in Init. Its HP and Money are read directly
	/// throughout the fight.
	/// </summary>
	private EntityLibrary.TownPlayerEntity m_TownPlayerEntity = null;
	private AvatarManage m_PlayerAvatarManage = null;
	private AvatarManage m_NpcAvatarManage = null;
	private AvatarEventPlayer m_PlayerEventPlayer = null;
	private AvatarEventPlayer m_NpcEventPlayer = null;
	private string m_3DUIPrefabName = string.Empty;
	private string m_SoundName = string.Empty;
	private FightUI m_FightUI = new FightUI();
	private ClientComponents.TownComponent m_TownComponent = null;
	/// <summary>
	/// NPC ID from the latest spawn event. After the first round, it is applied only when the
	/// background scroll between rounds ends.
	/// </summary>
	private uint m_WaitNpcDateID = 0;
	/// <summary>
	/// Created by OnGameStart and cleared in OnLeave; Release does not touch it.
	/// </summary>
	private NpcDate m_CurrentNpcDate = null;
	/// <summary>
	/// True while the scene scrolls to the next NPC. OnUpdate advances the scroll and clears the
	/// flag when it ends.
	/// </summary>
	private bool m_bMoveBackGround = false;
	/// <summary>
	/// Runs down from 1 to 0 during a scroll. It drives the near background's texture offset and
	/// marks when the scroll is over.
	/// </summary>
	private float m_CurrentRotateAngle = 1.0f;
	/// <summary>
	/// Cloud layer angle. It runs down more slowly and wraps back to 1 on its own, without ending
	/// the scroll.
	/// </summary>
	private float m_CloudGroundRotateAngle = 1.0f;
	/// <summary>
	/// Texture names of the level's NPCs, keyed by slot index from 0. Count is the number of rounds
	/// shown in the round panel.
	/// </summary>
	private Dictionary<int, string> m_NpcNameArray = new Dictionary<int, string>();
	/// <summary>
	/// Per-slot avatar scale, using the same keys as m_NpcNameArray.
	/// </summary>
	private Dictionary<int, float> m_NpcScalArray = new Dictionary<int, float>();
	/// <summary>
	/// Number of NPCs brought in so far. Before the increment it is the slot index of the next NPC.
	/// </summary>
	private int m_CurrentRoundNumber = 0;
	private int m_CurrentQuestNumber = 0;
	private int m_MaxQuestNumber = 0;
	/// <summary>
	/// FX IDs returned by PlayFX; 0 means no effect of that kind is pending. OnFXFinished matches
	/// incoming IDs against these.
	/// </summary>
	private int m_PlayUIFxID = 0;
	private int m_PlayBossFxID = 0;
	private int m_DieFxID = 0;
	private int m_EndFxID = 0;
	/// <summary>
	/// Slot index of the boss, or 99 when no boss warning is pending.
	/// </summary>
	private int m_BossNumber = 99;
	/// <summary>
	/// Rank from the score event; 0 means no score has arrived. OnFXFinished uses it to choose the
	/// rating effects.
	/// </summary>
	private uint m_EndRank = 0;
	/// <summary>
	/// True while an attack animation plays. OnUpdate waits for both event players to go idle
	/// before it resolves the round.
	/// </summary>
	private bool m_bBeginAttack = false;
	private bool m_bAttackToNpc = false;
	private bool m_bSkill = false;
	private bool m_bInit = false;
	private bool m_bWaitAvatar = false;
	/// <summary>
	/// Set by the revive-cost event. While it stays true, OnUpdate holds the round after the player
	/// reaches 0 HP.
	/// </summary>
	private bool m_bReviveCost = false;
	/// <summary>
	/// Makes the revive dialog queue only once per revive-cost event.
	/// </summary>
	private bool m_bShowRevive = false;
	/// <summary>
	/// Const false, so the debug-log blocks guarded by it never run.
	/// </summary>
	private const bool m_bDebugLog = false;
	#endregion	
	#region Constructor
	public FightingStage()
	{
	}
	/// <summary>
	/// The instance is created at type initialization, so GetStage always returns the same object.
	/// </summary>
	private static FightingStage s_Instance = new FightingStage();
	public static FightingStage GetStage()
	{
		return s_Instance;
	}
	#endregion
		
	#region IGameStage
	/// <summary>
	/// Fetches the town component and hooks game start and game over. This must run before OnEnter,
	/// which subscribes to that component without a null check.
	/// </summary>
	public void OnInit()
	{
		m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.TownComponent>((int)ClientComponents.EClientComponentID.ECCID_TOWN);
		m_TownComponent.OnGameStart += new ClientComponents.TownComponent.OnGameHandler(OnGameStart);
		m_TownComponent.OnGameOver += new ClientComponents.TownComponent.OnGameHandler(OnGameOver);
	}
	/// <summary>
	/// Unsubscribing with new delegate instances works, because delegates compare equal when their
	/// target and method match.
	/// </summary>
	public void OnDeInit()
	{
		if (m_TownComponent != null)
		{
			m_TownComponent.OnGameStart -= new ClientComponents.TownComponent.OnGameHandler(OnGameStart);
			m_TownComponent.OnGameOver -= new ClientComponents.TownComponent.OnGameHandler(OnGameOver);
			m_TownComponent = null;
		}
	}			
	/// <summary>
	/// Hooks the buy-coin window's close event, if that window exists, so the revive purchase flow
	/// can react to it.
	/// </summary>
	private void Register()
	{
		if (null != CommonUIManager.GetInstance().GetBuyCoinUI())
		{
			CommonUIManager.GetInstance().GetBuyCoinUI().OnSendCloseUI += new BuyCoinUI.SendCloseUI(OnReceiveCloseCoinUI);
		}
	}
	private void UnRegister()
	{
		if (null != CommonUIManager.GetInstance().GetBuyCoinUI())
		{
			CommonUIManager.GetInstance().GetBuyCoinUI().OnSendCloseUI -= new BuyCoinUI.SendCloseUI(OnReceiveCloseCoinUI);
		}
	}
	/// <summary>
	/// Returns every field to its initial value, closes the 2D and 3D UI and makes both avatars
	/// leave. OnEnter calls it first and OnLeave calls it last, so each battle starts clean. The
	/// event subscriptions are not touched here.
	/// </summary>
	public void Release()
	{
		m_3DUIPrefabName = string.Empty;
		m_SoundName = string.Empty;
		m_bFightLoseFlag = false;
		// The NPC dictionaries must be emptied here, because OnEnter adds slot keys from 0 again
		// and Dictionary.Add rejects existing keys.
		m_NpcScalArray.Clear();
		m_NpcNameArray.Clear();
		m_CurrentRotateAngle = 1.0f;
		m_CloudGroundRotateAngle = 1.0f;
		m_bMoveBackGround = false;
		m_CurrentRoundNumber = 0;
		m_CurrentQuestNumber = 0;
		m_MaxQuestNumber = 0;
		m_PlayUIFxID = 0;
		m_PlayBossFxID = 0;
		m_DieFxID = 0;
		m_EndFxID = 0;
		m_BossNumber = 99;
		m_EndRank = 0;
		m_bAttackToNpc = false;
		m_bBeginAttack = false;
		m_bInit = false;
		m_bWaitAvatar = false;
		m_bSkill = false;
		m_bShowRevive = false;
		m_bReviveCost = false;
		m_PreLoadFont = null;
		m_FightingSound = null;
		m_EndSound = null;
		m_ScoreDate = null;
		m_QuestionsDate = null;
		m_DNotesDate = null;
		m_PlayerInfo = null;
		m_NPCInfo = null;
		m_RoundInfo = null;
		m_PlayerAnchorObject = null;
		m_NpcAnchorObject = null;
		m_PlayerPosAnchorObject = null;
		m_UIFXAnchor = null;
		m_NpcPosAnchorObject = null;
		m_NearBackGroundObject = null;
		m_MidGroundObject = null;
		m_TownPlayerEntity = null;
		m_WaitNpcDateID = 0;
		
		if (m_Fighting2DUIGameObject)
		{
			Game.CloseUI(m_Fighting2DUIGameObject);
		}
		if (m_Fighting3DUIGameObject)
		{
			Game.Close3DUI(m_Fighting3DUIGameObject);
		}
		if (null != m_PlayerAvatarManage)
		{
			m_PlayerAvatarManage.Leave();
			m_PlayerAvatarManage = null;
		}
		if (null != m_NpcAvatarManage)
		{
			m_NpcAvatarManage.Leave();
			m_NpcAvatarManage = null;
		}
		m_PlayerEventPlayer = null;
		m_NpcEventPlayer = null;
		
		m_FightUI.DeInit();
	}
	/// <summary>
	/// Prepares a battle. It creates fresh panel helpers, subscribes to town and FX events, starts
	/// loading the scene and reads the level and map tables. The scene objects are not available
	/// yet, so Init looks them up later from OnUpdate.
	/// </summary>
	public void OnEnter()
	{		
		Release();
		m_ScoreDate = new ScoreDate();
	    m_QuestionsDate = new QuestionsDate();
		m_DNotesDate = new DNotesDate();
		m_PlayerInfo = new PlayerInfo();
		m_NPCInfo = new NPCInfo();
		m_RoundInfo = new RoundInfo();
		// Each subscription here is removed in OnLeave. Calling OnEnter twice without OnLeave
		// would run every handler twice.
		FXManager.GetInstance().onFinished += new FXManager.OnFinished(OnFXFinished);
		m_TownComponent.OnSpawnNpcEvent += new ClientComponents.TownComponent.OnEventHandler(OnSpawnNpcEvent);
		m_TownComponent.OnQuestionEvent += new ClientComponents.TownComponent.OnEventHandler(OnQuestionEvent);
		m_TownComponent.OnDamageEvent += new ClientComponents.TownComponent.OnEventHandler(OnDamageEvent);
		m_TownComponent.OnScoreEvent += new ClientComponents.TownComponent.OnEventHandler(OnScoreEvent);
		m_TownComponent.OnUseFunctionResultEvent += new ClientComponents.TownComponent.OnSuccessHandler(OnUseFunctionResultEvent);
		m_TownComponent.OnTriggerFunctionEvent += new ClientComponents.TownComponent.OnEventHandler(OnTriggerFunctionEvent);
		m_TownComponent.OnScholarshipUpgrade += new ClientComponents.TownComponent.OnScholarshipUpgradeHandler(m_FightUI.OnScholarshipUpgrade);
		m_TownComponent.OnRewardEvent += new ClientComponents.TownComponent.OnEventHandler(m_FightUI.OnRewardEvent);
		m_TownComponent.OnReviveCostEvent += new ClientComponents.TownComponent.OnEventHandler(OnReviveCostEvent);
		m_TownComponent.OnReviveEvent += new ClientComponents.TownComponent.OnEventHandler(OnReviveEvent);
		m_TownComponent.OnLeaveRoomResult += new ClientComponents.TownComponent.OnEventHandler(OnLeaveRoomResult);

		
		PeldevioDebug.Log( LOG_SCOP, "OnEnter" );
		// The level load does not finish within this call. OnUpdate skips its work while
		// Application.isLoadingLevel is true.
		Application.LoadLevel( "Fighting" );
		uint LevelID = m_TownComponent.LevelID;
		uint MapID = m_TownComponent.MapID;
		if(m_bDebugLog)
		{
			PeldevioDebug.Log( LOG_SCOP, "_LevelTable: _MapID=" + MapID );
		}
        // Level rows are keyed by map and level packed into one uint: map times 65536 plus level.
        // For example, map 3 and level 7 give 196615. The multiplication is unchecked, so a map ID
        // of 65536 or more wraps around.
        MapID = MapID * 65536u + LevelID;
		EntityLibrary.Level _LevelTable = EntityLibrary.TableManager.GetLevel(MapID);
		if(m_bDebugLog)
		{
			PeldevioDebug.Log( LOG_SCOP, "_LevelTable: GetLevel _MapID=" + MapID );
		}
		// A missing level or map row returns here. That skips the NPC list, the button
		// subscriptions and FightUI.Init below.
		if( _LevelTable == null )
		{
			PeldevioDebug.Error( LOG_SCOP, "_LevelTable is null, _MapID=" + MapID );
			return;
		}
		uint MapIndex = _LevelTable.MapIndex;
		EntityLibrary.Map Map = EntityLibrary.TableManager.GetMap(MapIndex);
		if (null == Map)
		{
			return;
		}
		// The 3D UI prefab name and battle sound are taken from the map row; Init opens and plays
		// them later.
		m_3DUIPrefabName = Map.UIName;
		m_SoundName = Map.Sound;
		
		// A level row defines up to ten NPC slots, each with a boss flag.
		uint[] MobID = new uint[10];
		bool[] bIsBoss = new bool[10];
	
		// Total question count, shown in the round panel and compared with the asked count in
		// OnScoreEvent.
		m_MaxQuestNumber = (int)_LevelTable.MaxQuestions;
		MobID[0] = _LevelTable.MobID1;
		MobID[1] = _LevelTable.MobID2;
		MobID[2] = _LevelTable.MobID3;
		MobID[3] = _LevelTable.MobID4;
		MobID[4] = _LevelTable.MobID5;
		MobID[5] = _LevelTable.MobID6;
		MobID[6] = _LevelTable.MobID7;
		MobID[7] = _LevelTable.MobID8;
		MobID[8] = _LevelTable.MobID9;
		MobID[9] = _LevelTable.MobID10;
		bIsBoss[0] = _LevelTable.IsBoss1;
		bIsBoss[1] = _LevelTable.IsBoss2;
		bIsBoss[2] = _LevelTable.IsBoss3;
		bIsBoss[3] = _LevelTable.IsBoss4;
		bIsBoss[4] = _LevelTable.IsBoss5;
		bIsBoss[5] = _LevelTable.IsBoss6;
		bIsBoss[6] = _LevelTable.IsBoss7;
		bIsBoss[7] = _LevelTable.IsBoss8;
		bIsBoss[8] = _LevelTable.IsBoss9;
		bIsBoss[9] = _LevelTable.IsBoss10;
		
		// Registers the slots in order until an NPC lookup fails. The keys therefore run from 0
		// without gaps, which matters because later code indexes them with m_CurrentRoundNumber.
		// Each texture is preloaded so OnUpdate can wait for the avatars before the first
		// question.
		for (int i=0; i<10; i++)
		{
			// If the first slot's ID is zero, no NPC is registered at all.
			if (MobID[0] == 0)
			{
				break;
			}
			EntityLibrary.Npc Npc = EntityLibrary.TableManager.GetNpc(MobID[i]);
			if (null == Npc)
			{
				break;
			}
			else
			{
				m_NpcNameArray.Add(i, Npc.Texture);
				m_NpcScalArray.Add(i, Npc.Scale);
				BaseDataManager.GetInstance().PreLoadAvatar(Npc.Texture);
				// If more than one slot is flagged as a boss, the last one wins.
				if (bIsBoss[i])
				{
					m_BossNumber = i;
				}
			}
		}
		
		// Removes any UI objects still referenced from an earlier battle before Init opens new
		// ones.
		if (m_Fighting2DUIGameObject)
		{
			GameObject.Destroy(m_Fighting2DUIGameObject);
		}
		if (m_Fighting3DUIGameObject)
		{
			GameObject.Destroy(m_Fighting3DUIGameObject);
		}
		
		// Button clicks are routed by "Panel.Widget" name strings through UIEventManager; OnLeave
		// removes each of these handlers.
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Exit").OnEvent+=OnExit;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer1").OnEvent+=OnAnswer1;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer2").OnEvent+=OnAnswer2;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer3").OnEvent+=OnAnswer3;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer4").OnEvent+=OnAnswer4;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.No").OnEvent+=OnNoButton;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Yes").OnEvent+=OnYesButton;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton1").OnEvent+=OnFunctionButton1;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton2").OnEvent+=OnFunctionButton2;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton3").OnEvent+=OnFunctionButton3;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.OKButton").OnEvent+=OnOKButton;
		
		m_FightUI.Init();
		m_FightUI.Register();
		Register();
		// These dialog and shop buttons drive the revive and exit confirmations handled further
		// down.
		UIEventManager.OnClickEvent.GetEvent("BuyCoinUIBtnPanel.CancelButton").OnEvent+= _OnClickBuyCoinUIBackButton;
		UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent+= _OnClickBuyDiamondUIBackButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent+= _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent+= _OnClickYNUINoButton;	
		
		// Starts the battle background music; OnLeave switches it back with "2".
		GameObject.Find("Main").GetComponent<Client>().PlayBackSound("0");
	}
	/// <summary>
	/// Undoes everything OnEnter and Init subscribed. The Sort and Match handlers are removed
	/// before Release, because Release sets m_QuestionsDate to null.
	/// </summary>
	public void OnLeave()
	{
		UIEventManager.OnClickEvent.GetEvent("BuyCoinUIBtnPanel.CancelButton").OnEvent-= _OnClickBuyCoinUIBackButton;
		UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.CancelButton").OnEvent-= _OnClickBuyDiamondUIBackButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent-= _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent-= _OnClickYNUINoButton;	

		if (m_QuestionsDate.m_SortObject)
		{
			QuestionsSort QS = m_QuestionsDate.m_SortObject.GetComponent<QuestionsSort>();
			if (QS)
			{
				QS.OnFinish -= OnSortAnswer;
			}
		}
		if (m_QuestionsDate.m_MatchObject)
		{
			QuestionsMatch QM = m_QuestionsDate.m_MatchObject.GetComponent<QuestionsMatch>();
			if (QM)
			{
				QM.onOnMatchFinish -= OnMatchAnswer;
			} 
		}

		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Exit").OnEvent-=OnExit;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer1").OnEvent-=OnAnswer1;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer2").OnEvent-=OnAnswer2;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer3").OnEvent-=OnAnswer3;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer4").OnEvent-=OnAnswer4;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.No").OnEvent-=OnNoButton;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Yes").OnEvent-=OnYesButton;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton1").OnEvent-=OnFunctionButton1;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton2").OnEvent-=OnFunctionButton2;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton3").OnEvent-=OnFunctionButton3;
		UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.OKButton").OnEvent-=OnOKButton;
		m_FightUI.UnRegister();
		UnRegister();
		m_TownComponent.OnSpawnNpcEvent -=  new ClientComponents.TownComponent.OnEventHandler(OnSpawnNpcEvent);
		m_TownComponent.OnQuestionEvent -=  new ClientComponents.TownComponent.OnEventHandler(OnQuestionEvent);
		m_TownComponent.OnDamageEvent -=  new ClientComponents.TownComponent.OnEventHandler(OnDamageEvent);
		m_TownComponent.OnScoreEvent -= new ClientComponents.TownComponent.OnEventHandler(OnScoreEvent);
		m_TownComponent.OnUseFunctionResultEvent -= new ClientComponents.TownComponent.OnSuccessHandler(OnUseFunctionResultEvent);
		m_TownComponent.OnTriggerFunctionEvent -= new ClientComponents.TownComponent.OnEventHandler(OnTriggerFunctionEvent);
		m_TownComponent.OnScholarshipUpgrade -= new ClientComponents.TownComponent.OnScholarshipUpgradeHandler(m_FightUI.OnScholarshipUpgrade);
		m_TownComponent.OnRewardEvent -= new ClientComponents.TownComponent.OnEventHandler(m_FightUI.OnRewardEvent);
		m_TownComponent.OnReviveCostEvent -= new ClientComponents.TownComponent.OnEventHandler(OnReviveCostEvent);
		m_TownComponent.OnReviveEvent -= new ClientComponents.TownComponent.OnEventHandler(OnReviveEvent);
		m_TownComponent.OnLeaveRoomResult -= new ClientComponents.TownComponent.OnEventHandler(OnLeaveRoomResult);
		FXManager.GetInstance().onFinished -= new FXManager.OnFinished(OnFXFinished);
		// Cleared here because Release leaves it alone; OnGameStart creates a new one for the next
		// game.
		m_CurrentNpcDate = null;
		Release();
		
		GameObject _Client = GameObject.Find("Main");
		_Client.GetComponent<Client>().PlayBackSound("2");
		
		PeldevioDebug.Log( LOG_SCOP, "OnLeave" );
	}
	/// <summary>
	/// Called every frame. It waits for the scene, runs Init until it succeeds, waits for the
	/// avatar preload, animates the scroll between rounds and resolves each finished attack.
	/// </summary>
	public void OnUpdate()
	{
		if( Application.isLoadingLevel )
		{
			return;
		}
		// init stage
		if (!m_bInit)
		{
			Init();
		}
		// init player character
		if (m_bWaitAvatar)
		{
		    // The first question is requested only when the avatar preload reports full progress,
		    // so the NPC is ready to show.
		    if (BaseDataManager.GetInstance().GetPreLoadAvatarProgress() < 1.0f)
			{
				return;
			}
			else
			{
				if (null != CommonUIManager.GetInstance().GetWaitUI())
				{
					CommonUIManager.GetInstance().GetWaitUI().HideUI();
				}
				m_bWaitAvatar = false;
				m_TownComponent.RequestQuestion();
			}
		}
		// The near layer moves at 0.5 per second, so a scroll from 1 to 0 lasts 2 seconds. The
		// cloud layer moves at 0.15 per second and wraps about every 6.7 seconds. The offset is
		// -(1 - angle); for example, halfway through the near offset is -0.5.
		if (m_bMoveBackGround)
		{
			float v = Time.deltaTime;
			m_CurrentRotateAngle -= 0.5f * v;
			m_CloudGroundRotateAngle -= 0.15f * v;
			m_NearBackGroundObject.renderer.material.mainTextureOffset = new Vector2(-(1-m_CurrentRotateAngle),-0.01f);
			m_MidGroundObject.renderer.material.mainTextureOffset = new Vector2(-(1-m_CloudGroundRotateAngle),0.0f);
			if (m_CloudGroundRotateAngle <= 0.0f)
			{
				m_CloudGroundRotateAngle = 1.0f;
			}
			// End of scroll: bring in the NPC from the last spawn event. At this point
			// m_CurrentRoundNumber still holds the new NPC's slot index.
			if (m_CurrentRotateAngle <= 0.0f)
			{
				if(m_bDebugLog)
				{
					EditorLog.Log(LOG_SCOP, "OnUpdate: m_CurrentRotateAngle<=0");
				}			
				m_CurrentRotateAngle = 1.0f;
				m_bMoveBackGround = false;
				m_PlayerAvatarManage.PlayAnimation("ALERT", true);
				// For a boss slot, the warning effect plays instead of the question request. Its
				// FX-finished branch asks for the question, and resetting m_BossNumber to 99 keeps
				// the warning from playing twice. Example: a boss in slot 2 triggers when the
				// count reaches 2, after two NPCs.
				if (m_BossNumber != m_CurrentRoundNumber)
				{
					m_TownComponent.RequestQuestion();
				}
				else
				{
					m_BossNumber = 99;
					PlayBossUIFX("UI_WARNINGFXPrefab", "UI_WARNIGSoundPrefab");
				}
				
				m_CurrentNpcDate.NpcTableDate = EntityLibrary.TableManager.GetNpc(m_WaitNpcDateID);
				if( null == m_CurrentNpcDate.NpcTableDate )
				{
					PeldevioDebug.Error(LOG_SCOP, "OnUpdate: NpcTableDate null, id="+m_WaitNpcDateID);
					return;
				}
				m_CurrentNpcDate.CurrentHP = m_CurrentNpcDate.NpcTableDate.HP;
				m_NPCInfo.Update(m_CurrentNpcDate);
		
				// The avatar body key is the texture name up to the first underscore, for example
				// "A" from "A_B". The full name goes in as the face element.
				string[] Part = m_NpcNameArray[m_CurrentRoundNumber].Split('_');

				Dictionary<ElementCategoryKey, string> EleList = new Dictionary<ElementCategoryKey, string>();
		    	EleList.Add(ElementCategoryKey.ECK_FACE, m_NpcNameArray[m_CurrentRoundNumber]);
				m_NpcAvatarManage.ChangeAvatar(Part[0], EleList);
				m_NpcAvatarManage.m_CurrentAnimationKey = "ALERT";
				
				float Scal = m_NpcScalArray[m_CurrentRoundNumber];
				// The scale is reset to one before multiplying, so slot scales do not compound
				// from one round to the next.
				m_NpcAvatarManage.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				m_NpcAvatarManage.transform.localScale = m_NpcAvatarManage.transform.localScale * Scal;
				if (m_NPCInfo.IsHide())
				{
					m_NPCInfo.OnShow();
				}	
				// Incremented before the round panel is shown, so it displays a 1-based round
				// number.
				m_CurrentRoundNumber++;
				if (m_PlayerInfo.IsHide())
				{
					m_PlayerInfo.OnShow();
				}
				if (m_RoundInfo.IsHide())
				{
					m_RoundInfo.OnShow(m_CurrentRoundNumber, m_NpcNameArray.Count, m_CurrentQuestNumber, m_MaxQuestNumber);
				}
				return;
			}
			else
			{
				m_PlayerAvatarManage.PlayAnimation("RUN", true);
				if (m_RoundInfo.IsHide() == false)
				{
					m_RoundInfo.OnHide();
				}		
				if (m_NPCInfo.IsHide() == false)
				{
					m_NPCInfo.OnHide();
				}
				if (m_PlayerInfo.IsHide() == false)
				{
					m_PlayerInfo.OnHide();
				}
			}
		}
		
		// The player's death: play the death effect and remove the avatar. The death effect's
		// FX-finished branch then plays the end effect, if a rank has arrived.
		if (m_bFightLoseFlag)
		{
			PlayDie(AvatarType.Player, "DIEFXPrefab");
			if (null != m_PlayerAvatarManage)
			{
				m_PlayerAvatarManage.Leave();
			}
			m_bBeginAttack = false;
			m_bFightLoseFlag = false;
		}
		else if (m_bBeginAttack && null != m_PlayerEventPlayer && null != m_NpcEventPlayer && !m_NpcEventPlayer.IsPlaying() && !m_PlayerEventPlayer.IsPlaying())
		{
		    // The NPC died: its death effect finishes in OnFXFinished, which chooses between the
		    // next scroll and the end effect.
		    if (m_CurrentNpcDate.CurrentHP == 0)
			{
				PlayDie(AvatarType.Npc, "DIEFXPrefab");
				if (null != m_NpcAvatarManage)
				{
					m_NpcAvatarManage.Leave();
				}
				m_bBeginAttack = false;
			}
			else if (m_TownPlayerEntity.HP == 0)
			{
				if (m_bReviveCost && m_bShowRevive)
				{
					m_bShowRevive = false;
					CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_REVICE_COST, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
						StringTranslator.GetText("TOWN_TITLE"), StringTranslator.GetText("REVIVE_COST"), 0);
				}
				if (m_bReviveCost || m_bShowRevive)
				{
					return;
				}		
			}
			else
			{
				// Both sides are still alive: go back to idle and fetch the next question.
				PeldevioDebug.Log( LOG_SCOP, "Attack Finish" );		
				m_bBeginAttack = false;
				m_TownComponent.RequestQuestion();
				m_PlayerAvatarManage.PlayAnimation("ALERT", true);
				m_NpcAvatarManage.PlayAnimation("ALERT", true);
			}
		}
	}
	public void OnGUI()
	{		
	}
	public void OnLevelLoaded()
	{
	}
	#endregion
	
	#region Event
	/// <summary>
	/// Finds the scene objects, opens the UI, starts the battle sound, sets up every panel helper
	/// and creates both avatars. Any early return leaves m_bInit false, so OnUpdate calls it again
	/// on the next frame.
	/// </summary>
	private void Init()
	{
		if( Application.isLoadingLevel )
		{
			return;
		}
				
		if( null == m_TownComponent )
		{
			return;
		}
		if (null == m_PreLoadFont)
		{
			m_PreLoadFont = GameObject.Find("PreLoadFontGameObject").GetComponent<PreLoadFont>();
		}
		if (null == m_Fighting2DUIGameObject)
		{
			m_Fighting2DUIGameObject = Game.OpenUI("Fighting2DUIPrefab", true);
		}
		if (null == m_Fighting3DUIGameObject)
		{
			m_Fighting3DUIGameObject = Game.OpenUI(m_3DUIPrefabName, true);
		}
		if (null == m_Fighting2DUIGameObject || null == m_Fighting3DUIGameObject)
		{
			return;
		}
		// 玩家动画人物挂点
		if (null == m_PlayerAnchorObject)
		{
			m_PlayerAnchorObject = GameObject.Find("PlayerAnchor");
		}
		// npc动画人物挂点
		if (null == m_NpcAnchorObject)
		{
			m_NpcAnchorObject = GameObject.Find("NpcAnchor");
		}
		// 玩家特效挂点
		if (null == m_PlayerPosAnchorObject)
		{
			m_PlayerPosAnchorObject = GameObject.Find("PlayerPosAnchor");
		}		
		// ui特效挂点
		if (null == m_UIFXAnchor)
		{
			m_UIFXAnchor = GameObject.Find("UIFXAnchor");
		}
		// npc特效挂点
		if (null == m_NpcPosAnchorObject)
		{
			m_NpcPosAnchorObject = GameObject.Find("NpcPosAnchor");
		}
		// near背景
		if (null == m_NearBackGroundObject)
		{
			m_NearBackGroundObject = GameObject.Find("NearBackGround");
		}		
		// 中心背景
		if (null == m_MidGroundObject)
		{
			m_MidGroundObject = GameObject.Find("MidGround");
		}		
		// 战斗音效
		if (null == m_FightingSound)
		{
			// The sound block is entered only while m_FightingSound is null. The instantiated
			// sound is parented under the scene's sound object, looped and played.
			m_FightingSound = GameObject.Find("FightingSound");	
			uint LevelID = m_TownComponent.LevelID;
			uint MapID = m_TownComponent.MapID;
            MapID = MapID * 65536u + LevelID;
			EntityLibrary.Level _LevelTable = EntityLibrary.TableManager.GetLevel(MapID);
			if (_LevelTable == null )
			{
				return;
			}
			uint MapIndex = _LevelTable.MapIndex;
			EntityLibrary.Map Map = EntityLibrary.TableManager.GetMap(MapIndex);
			if (null == Map)
			{
				return;
			}
			UnityEngine.Object Resource = BaseDataManager.GetInstance().GetSound(m_SoundName);
			GameObject FightingSound = (GameObject)GameObject.Instantiate(Resource);
			if (FightingSound && FightingSound.GetComponent<AudioSource>())
			{
				FightingSound.transform.parent = m_FightingSound.transform;
				FightingSound.GetComponent<AudioSource>().loop = true;
				FightingSound.GetComponent<AudioSource>().Play();
			}
		}
		// 结束音效
		if (null == m_EndSound)
		{
			// The end jingle object is found and stopped so it stays silent during the fight.
			m_EndSound = GameObject.Find("EndSound");	
			if (m_EndSound && m_EndSound.GetComponent<AudioSource>())
			{
				m_EndSound.GetComponent<AudioSource>().Stop();
			}
		}
		// 分数
		m_ScoreDate.Begin();
		// 草稿本
		m_DNotesDate.Begin();
		// 回合信息
		m_RoundInfo.Begin();
		// 玩家HP
		m_PlayerInfo.Begin();
		// NpcHP
		m_NPCInfo.Begin();
		// 问题
		ushort QuestionAnswerTime = 0;
		// Difficulty 1 and 2 pick their own answer time; every other value uses the third.
		if (1 == m_TownComponent.Difficulty)
			QuestionAnswerTime = EntityLibrary.TableManager.GetParameterData().QuestionAnswerTime1;
		else if (2 == m_TownComponent.Difficulty)
			QuestionAnswerTime = EntityLibrary.TableManager.GetParameterData().QuestionAnswerTime2;
		else
			QuestionAnswerTime = EntityLibrary.TableManager.GetParameterData().QuestionAnswerTime3;
		// For example, a table time of 10 seconds gives an 11-second countdown.
		QuestionAnswerTime++; // 表现时间要比实际时间长
		m_QuestionsDate.Begin(QuestionAnswerTime);
		// Match and Sort report their answers through events, so they are hooked here once per
		// battle and unhooked in OnLeave.
		if (m_QuestionsDate.m_MatchObject)
		{
			QuestionsMatch QM = m_QuestionsDate.m_MatchObject.GetComponent<QuestionsMatch>();
			if (QM)
			{
				QM.onOnMatchFinish += OnMatchAnswer;
			} 
		}
		if (m_QuestionsDate.m_SortObject)
		{
			QuestionsSort QS = m_QuestionsDate.m_SortObject.GetComponent<QuestionsSort>();
			if (QS)
			{
				QS.OnFinish += OnSortAnswer;
			}
		}
		// npc动画
		if (null == m_NpcAvatarManage &&
		   m_NpcAnchorObject.GetComponent("AvatarManage") == null)
		{
			m_NpcAvatarManage = m_NpcAnchorObject.AddComponent<AvatarManage>();
			m_NpcEventPlayer = m_NpcAnchorObject.AddComponent<AvatarEventPlayer>();
		}
		// 玩家动画
		if( null == m_TownPlayerEntity )
		{			
			// Until the town component has a player entity, Init returns and retries on the next
			// frame.
			Peldevio.Entity _PlayerEntity = m_TownComponent.GetPlayerEntity();
			if( null != _PlayerEntity )
			{
				EntityLibrary.TownPlayerEntity _TownPlayerEntity = _PlayerEntity.CastTo<EntityLibrary.TownPlayerEntity>();
				if( null != _TownPlayerEntity )
				{
					m_TownPlayerEntity = _TownPlayerEntity;
					m_PlayerInfo.Update(m_TownPlayerEntity);
					m_QuestionsDate.UpdateFunctionButton(m_TownPlayerEntity);
				}
			}
			else
			{
				return;
			}
		    if( null == m_PlayerAvatarManage && null != m_TownPlayerEntity )
			{
				if (m_PlayerAnchorObject.GetComponent("AvatarManage") == null)
				{
					m_PlayerAvatarManage = m_PlayerAnchorObject.AddComponent<AvatarManage>();  
					m_PlayerEventPlayer = m_PlayerAnchorObject.AddComponent<AvatarEventPlayer>();
				}

				m_PlayerAvatarManage.ChangeAvatar(m_TownPlayerEntity);                
				m_PlayerAvatarManage.m_CurrentAnimationKey = "ALERT";
			}		
		}
		
		// Each event player targets the other avatar, so one side's attack animation events land
		// on the other side.
		if (null != m_PlayerEventPlayer && null != m_NpcEventPlayer
		&&null != m_PlayerAvatarManage && null != m_NpcAvatarManage)
		{
			m_PlayerEventPlayer.AddTarget(m_NpcAvatarManage);
			m_NpcEventPlayer.AddTarget(m_PlayerAvatarManage);
		}
		
		m_bInit = true;
		// Makes OnUpdate wait for the NPC avatar preload before the first question is requested.
		m_bWaitAvatar = true;
	}
	/// <summary>
	/// Both sides share m_DieFxID, so OnFXFinished cannot tell who died from the ID. It decides by
	/// checking whether the NPC's HP is 0.
	/// </summary>
	public void PlayDie(AvatarType AType, string FXName)
	{
		if (AvatarType.Player == AType)
		{
			FXEnvironmentSensor Sensor = new FXEnvironmentSensor();
			Sensor.SourceGameObject = m_PlayerPosAnchorObject;
			FXManager.GetInstance().PlayFX(Sensor, FXName, ref m_DieFxID);
		}
		else
		{
			FXEnvironmentSensor Sensor = new FXEnvironmentSensor();
			Sensor.SourceGameObject = m_NpcPosAnchorObject;
			FXManager.GetInstance().PlayFX(Sensor, FXName, ref m_DieFxID);		
		}
	}
	/// <summary>
	/// The ID goes to m_EndFxID, whose finish shows the results panel and the rating effects.
	/// </summary>
	public void PlayGameEndUIFX(string FxName, string AudioName)
	{
		FXEnvironmentSensor Sensor = new FXEnvironmentSensor();
		Sensor.SourceGameObject = m_UIFXAnchor;	
		Sensor.AudioName = AudioName;	
		FXManager.GetInstance().PlayFX(Sensor, FxName, ref m_EndFxID);
	}
	/// <summary>
	/// No ID is stored, so the finish of a rating effect triggers nothing in OnFXFinished.
	/// </summary>
	public void PlayEvaluateUIFX(string FxName, string AudioName)
	{
		FXEnvironmentSensor Sensor = new FXEnvironmentSensor();
		Sensor.SourceGameObject = m_UIFXAnchor;
		Sensor.AudioName = AudioName;			
		FXManager.GetInstance().PlayFX(Sensor, FxName);
	}
	/// <summary>
	/// The finish of the boss warning leads to the boss round's first question request.
	/// </summary>
	public void PlayBossUIFX(string FxName, string AudioName)
	{
		FXEnvironmentSensor Sensor = new FXEnvironmentSensor();
		Sensor.SourceGameObject = m_UIFXAnchor;	
		Sensor.AudioName = AudioName;	
		FXManager.GetInstance().PlayFX(Sensor, FxName, ref m_PlayBossFxID);
	}	
	/// <summary>
	/// Hit or miss effect; its finish starts the attack animation in OnFXFinished.
	/// </summary>
	public void PlayUIFX(string FxName, string AudioName)
	{
		FXEnvironmentSensor Sensor = new FXEnvironmentSensor();
		Sensor.SourceGameObject = m_UIFXAnchor;	
		Sensor.AudioName = AudioName;	
		FXManager.GetInstance().PlayFX(Sensor, FxName, ref m_PlayUIFxID);
	}
	#endregion
	
	#region Handler
	/// <summary>
	/// Leaves after the results with the level-select request flag cleared; a left-room result sets
	/// it to true instead.
	/// </summary>
	public void OnOKButton()
	{
		LevelSelect.LevelSelectSystem.GetInstance().m_SelectGameRequest = false;
		OnLeaveFighting();
	}
	/// <summary>
	/// Returns to level selection and asks the level stage to open its post-fight view.
	/// </summary>
	public void OnLeaveFighting()
	{
		LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_FIGHT_BACK;
		Game.GetInstance().ChangeStage(LevelStage.GetStage());
	}
	/// <summary>
	/// A fresh NpcDate per game; spawn and damage handlers rely on it being set.
	/// </summary>
	public void OnGameStart()
	{
		m_CurrentNpcDate = new NpcDate();
	}
	public void OnGameOver()
	{
	}
	public void OnLeaveRoomResult(EntityEvent Evt)
	{
		PeldevioDebug.Log( LOG_SCOP, "OnLeaveRoomResult" );
		LevelSelect.LevelSelectSystem.GetInstance().m_SelectGameRequest = true;
		OnLeaveFighting();
	}	
	/// <summary>
	/// Hides any question still open and records the NPC ID. Only the first spawn, while no round
	/// has started, sets the NPC up here; later spawns are applied by OnUpdate when the background
	/// scroll ends.
	/// </summary>
	public void OnSpawnNpcEvent(EntityEvent Evt)
	{
        PeldevioDebug.Log(LOG_SCOP, "OnSpawnNpcEvent");
		EntityLibrary.GameNotifySpawnNpcEvent _Evt = Evt.CastTo<EntityLibrary.GameNotifySpawnNpcEvent>();
		m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
		m_WaitNpcDateID = _Evt.NpcID;
		if (0 == m_CurrentRoundNumber)
		{
			if(m_bDebugLog)
			{
				PeldevioDebug.Log( LOG_SCOP, "OnSpawnNpcEvent: GetNpc, id=" + m_WaitNpcDateID );
			}
			if (null == m_CurrentNpcDate)
			{
				PeldevioDebug.Error(LOG_SCOP, "OnSpawnNpcEvent: m_CurrentNpcDate == null");
				return;
			}
			m_CurrentNpcDate.NpcTableDate = EntityLibrary.TableManager.GetNpc(m_WaitNpcDateID);
			if( null == m_CurrentNpcDate.NpcTableDate )
			{
				PeldevioDebug.Error(LOG_SCOP, "OnSpawnNpcEvent: NpcTableDate null, id="+m_WaitNpcDateID);
				return;
			}
			m_CurrentNpcDate.CurrentHP = m_CurrentNpcDate.NpcTableDate.HP;
			m_NPCInfo.Update(m_CurrentNpcDate);

			// Same avatar setup as the end of a scroll: body key before the first underscore, full
			// texture name as face, then the slot scale.
			string NpcName = m_NpcNameArray[m_CurrentRoundNumber];
			string[] Part = NpcName.Split('_');
			Dictionary<ElementCategoryKey, string> EleList = new Dictionary<ElementCategoryKey, string>();
			EleList.Add(ElementCategoryKey.ECK_FACE, NpcName);
			m_NpcAvatarManage.ChangeAvatar(Part[0], EleList);
			m_NpcAvatarManage.m_CurrentAnimationKey = "ALERT";

			float Scal = m_NpcScalArray[m_CurrentRoundNumber];
			m_NpcAvatarManage.transform.localScale = Vector3.one * Scal;
			if (m_NPCInfo.IsHide())
			{
				m_NPCInfo.OnShow();
			}
			m_CurrentRoundNumber++;
		}
	}
	/// <summary>
	/// Counts the question, refreshes the round panel, converts the newline markers in the question
	/// and answers, then shows the panel for the question type. The countdown starts before the
	/// type switch, so even type 4 or an unknown type starts the timer.
	/// </summary>
	public void OnQuestionEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log( LOG_SCOP, "OnQuestionEvent" );
		m_CurrentQuestNumber++;
		m_RoundInfo.OnShow(m_CurrentRoundNumber, m_NpcNameArray.Count, m_CurrentQuestNumber, m_MaxQuestNumber);
		EntityLibrary.GameNotifyQuestionEvent _Evt = Evt.CastTo<EntityLibrary.GameNotifyQuestionEvent>();
		_Evt.Question = StringFunction.ReplaceNewLineChar(_Evt.Question);
		for (int i=0; i < _Evt.AnswerList.Count; i++ )
		{
			// The conversion writes back into the event's list, which OnShowAnswer then reads and,
			// for multiple choice, empties while shuffling.
			_Evt.AnswerList[i] = StringFunction.ReplaceNewLineChar((string)_Evt.AnswerList[i]);
		}
		m_QuestionsDate.OnShowQuestionsInfo(_Evt.Question);
		switch (_Evt.QuestType)
		{
		case 0:
			m_QuestionsDate.OnShowAnswer(AnswerType.TrueFalse, _Evt.AnswerList);
			break;
		case 1:
			m_QuestionsDate.OnShowAnswer(AnswerType.Multiple, _Evt.AnswerList);
			break;
		case 2:
			m_QuestionsDate.OnShowAnswer(AnswerType.Match, _Evt.AnswerList);
			break;
		case 3:
			m_QuestionsDate.OnShowAnswer(AnswerType.Sort, _Evt.AnswerList);
			break;
		case 4:
			PeldevioDebug.Log( LOG_SCOP, "OnQuestionEvent Fail" );				
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Records who was hit and whether the hit was critical, then plays the right or wrong effect.
	/// The attack animation waits for that effect to end, when OnFXFinished reads these flags. Only
	/// the NPC's HP is changed here; the player's HP is read from the entity and refreshed when the
	/// NPC attacks.
	/// </summary>
	public void OnDamageEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log( LOG_SCOP, "OnDamageEvent" );
		m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
		EntityLibrary.GameNotifyDamageEvent _Evt = Evt.CastTo<EntityLibrary.GameNotifyDamageEvent>();
		m_bAttackToNpc = _Evt.ToNpc;
		m_bSkill = _Evt.Critical;
		if (m_bSkill == true)
		{
			PeldevioDebug.Log( LOG_SCOP, "OnDamageEvent Critical" );
		}
		if (_Evt.ToNpc)
		{
			// Subtraction is clamped so HP cannot wrap below zero. For example, HP 30 hit for 45
			// becomes 0, and HP 30 hit for 10 becomes 20.
			if (m_CurrentNpcDate.CurrentHP >= _Evt.Value )
			{
				m_CurrentNpcDate.CurrentHP = (uint)(m_CurrentNpcDate.CurrentHP - _Evt.Value);
			}
			else
			{
				m_CurrentNpcDate.CurrentHP = 0;
			}
			PlayUIFX("UI_QRIGHTFXPrefab", "UI_QRIGHTSoundPrefab"); 
		}
		else
			PlayUIFX("UI_QWRONGFXPrefab", "UI_QWRONGSoundPrefab"); 
	}
	/// <summary>
	/// Fills the results panel and stores the rank. If every question was asked and both sides are
	/// alive, the lose effect plays at once. If the player is at 0 HP and the NPC lives, the death
	/// runs first. When the NPC has died, the stored rank makes its death effect lead into the win
	/// effect.
	/// </summary>
	public void OnScoreEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log( LOG_SCOP, "OnScoreEvent" );
		EntityLibrary.GameNotifyScoreEvent _Evt = Evt.CastTo<EntityLibrary.GameNotifyScoreEvent>();
		m_ScoreDate.OnSetEndInfoData(_Evt);
		m_EndRank = _Evt.Rank;
		if (m_CurrentQuestNumber == m_MaxQuestNumber && m_CurrentNpcDate.CurrentHP != 0 && m_TownPlayerEntity.HP != 0)
		{
			PlayGameEndUIFX("UI_LOSEFXPrefab", "UI_LOSESoundPrefab");
		}
		else if (m_CurrentNpcDate.CurrentHP != 0 && m_TownPlayerEntity.HP == 0)
		{
			m_bFightLoseFlag = true;
		}
	}
	/// <summary>
	/// Both flags are set: m_bShowRevive queues the dialog once in OnUpdate, and m_bReviveCost
	/// holds the round until the player answers.
	/// </summary>
	public void OnReviveCostEvent(EntityEvent Evt)
	{
		m_bShowRevive = true;
		m_bReviveCost = true;
		PeldevioDebug.Log( LOG_SCOP, "OnReviveCostEvent" );
	}
	
	/// <summary>
	/// Dispatches the shared Yes button by the kind of dialog that is open. Reviving needs at least
	/// RevivingMoney; with less, a money confirmation is queued instead. Exit leaves the room, and
	/// the answer comes back through OnLeaveRoomResult.
	/// </summary>
	public void _OnClickYNUIYesButton()
    {
		MsgBoxUI.EFunctionType EFT = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		switch (EFT)
		{
		case MsgBoxUI.EFunctionType.EFT_REVIVE_COST_MONEY_COMFIRM:
			CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(BuyCoinUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM);
			break;
		case MsgBoxUI.EFunctionType.EFT_REVICE_COST:
			if (m_TownPlayerEntity.Money < EntityLibrary.TableManager.GetParameterData().RevivingMoney)
			{
				CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_REVIVE_COST_MONEY_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
					StringTranslator.GetText("MONEY_SHOP_TITLE"), StringTranslator.GetText("MONEY_SHOP"), 0);
			}
			else
			{
				m_TownComponent.ConfirmRevive(true);
			}
			break;
		case MsgBoxUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM:
			CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(BuyDiamondUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM);
			break;
		case MsgBoxUI.EFunctionType.EFT_FIGHTING_EXIT:
			LevelSeletUI.m_bIsExitingFight = true;
			m_TownComponent.LeaveRoom();
			break;
		}
	}
	/// <summary>
	/// Declining the revive, from either the revive-cost or the money dialog, tells the server no
	/// and clears m_bReviveCost. The player stays at 0 HP.
	/// </summary>
	private void _OnClickYNUINoButton()
    {
		MsgBoxUI.EFunctionType EFT = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		switch (EFT)
		{
		case MsgBoxUI.EFunctionType.EFT_REVICE_COST:
			m_TownComponent.ConfirmRevive(false);
			m_bReviveCost = false;
			break;
		case MsgBoxUI.EFunctionType.EFT_REVIVE_COST_MONEY_COMFIRM:
			m_TownComponent.ConfirmRevive(false);
			m_bReviveCost = false;
			break;
		case MsgBoxUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM:
			CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(BuyCoinUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM);
			break;
		}
	}
	/// <summary>
	/// Closing the coin shop during a revive purchase re-queues the revive-cost dialog, so the
	/// player gets the revive choice again.
	/// </summary>
	private void _OnClickBuyCoinUIBackButton()
	{		
		BuyCoinUI.EFunctionType EFT = CommonUIManager.GetInstance().GetBuyCoinUI().GetFunction();
		switch(EFT)
		{
		case BuyCoinUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM :
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_REVICE_COST, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
				StringTranslator.GetText("TOWN_TITLE"), StringTranslator.GetText("REVIVE_COST"), 0);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Backing out of the diamond shop during a revive returns to the coin shop.
	/// </summary>
	private	void _OnClickBuyDiamondUIBackButton()
	{
		BuyDiamondUI.EFunctionType EFT = CommonUIManager.GetInstance().GetBuyDiamondUI().GetFunction();
		switch(EFT)
		{
		case BuyDiamondUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM :
			CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(BuyCoinUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM);
			break;				
		default:
			break;
		}
	}
	/// <summary>
	/// Ends the revive hold and redraws the player's HP. Once HP is above zero, OnUpdate's final
	/// branch requests the next question.
	/// </summary>
	public void OnReviveEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log( LOG_SCOP, "OnReviveEvent" );
		m_bReviveCost = false;
		m_PlayerInfo.Update(m_TownPlayerEntity);
	}
	
	/// <summary>
	/// After a used item succeeds, refreshes the HP and the function buttons, so spent items show
	/// the new count or disappear.
	/// </summary>
	public void OnUseFunctionResultEvent(bool Success)
	{
		PeldevioDebug.Log( LOG_SCOP, "OnUseFunctionResultEvent" );
		if (Success)
		{
			if (null != m_QuestionsDate && null != m_PlayerInfo && null != m_TownPlayerEntity)
			// Update player functiontable
			{
				m_PlayerInfo.Update(m_TownPlayerEntity);
				m_QuestionsDate.UpdateFunctionButton(m_TownPlayerEntity);
			}
		}
	}
	/// <summary>
	/// Function 4 restarts the countdown and its flash tweens from the start of the current
	/// question.
	/// </summary>
	public void OnTriggerFunctionEvent(EntityEvent Evt)
	{
		PeldevioDebug.Log( LOG_SCOP, "OnTriggerFunctionEvent" );
        EntityLibrary.GameNotifyTriggerFunctionEvent _Event = Evt.CastTo<EntityLibrary.GameNotifyTriggerFunctionEvent>();
		if (_Event != null)
		{
			if (_Event.Function == 4)
			{
				//Time
				m_QuestionsDate.m_QuestionsProgressBarTimer.m_Timer = 0;
				m_QuestionsDate.m_QuestionsProgressBarTimer.Enable = true;
				//Alpha
				if (m_QuestionsDate.m_QuestionsProgressBarTweenAlpha)
				{
                    // Each tween is disabled and then re-enabled, with alpha and color reset to
                    // their starting values.
                    m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.enabled = false;					
					m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.enabled = true;
					m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.alpha = 1;
				}
				//Color
				if (m_QuestionsDate.m_QuestionsProgressBarTweenColor)
				{
                    m_QuestionsDate.m_QuestionsProgressBarTweenColor.enabled = false;					
					m_QuestionsDate.m_QuestionsProgressBarTweenColor.enabled = true;
					m_QuestionsDate.m_QuestionsProgressBarTweenColor.color = Color.white;
				}
			}
		}
	}
	#endregion
	
	#region GUI
	/// <summary>
	/// Sort and Match send the answer value produced by their components after hiding the panels.
	/// </summary>
	public void OnSortAnswer(ushort Answer)
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer(Answer);
	}
	public void OnMatchAnswer(ushort Answer)
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer(Answer);
	}
	/// <summary>
	/// Only queues the confirmation; leaving happens in _OnClickYNUIYesButton under
	/// EFT_FIGHTING_EXIT.
	/// </summary>
	public void OnExit()
	{
		CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_FIGHTING_EXIT, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("REVIVING_1"), StringTranslator.GetText("REVIVING_4"), 0);
	}
	/// <summary>
	/// Each button sends the 1-based position of its label in the server's original order, not the
	/// button's own slot.
	/// </summary>
	public void OnAnswer1()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(1));
	}
	public void OnAnswer2()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(2));
	}
	public void OnAnswer3()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(3));
	}
	public void OnAnswer4()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer((ushort)m_QuestionsDate.GetMultipleAnswer(4));
	}
	/// <summary>
	/// True/false answers are sent as 0 for No and 1 for Yes.
	/// </summary>
	public void OnNoButton()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer(0);
	}
	public void OnYesButton()
	{
		m_QuestionsDate.OnHideAnswer();
		m_QuestionsDate.OnHideQuestionsInfo();
		m_TownComponent.SendAnswer(1);
	}
	/// <summary>
	/// Slots are sent zero-based: 0, 1 and 2 stand for FunctionItem1, 2 and 3.
	/// </summary>
	public void OnFunctionButton1()
	{
		m_TownComponent.UseFunction(0);
	}
	public void OnFunctionButton2()
	{
		m_TownComponent.UseFunction(1);
	}
	public void OnFunctionButton3()
	{
		m_TownComponent.UseFunction(2);
	}
	#endregion	
	
	#region FX	
	/// <summary>
	/// Dispatches by the stored IDs. Each matched ID is reset to 0 first, so a repeated or later
	/// reused ID does not fire its branch twice.
	/// </summary>
	public void OnFXFinished(int ID)
	{
		if (0 != m_PlayUIFxID && m_PlayUIFxID == ID)
		{
			m_PlayUIFxID = 0;
			// The player's attack animation is the body's AT01 key, with "_SKILL" appended for a
			// critical hit. The HP bars change here, so they update as the attack starts rather
			// than when the damage event arrived.
			if (m_bAttackToNpc)
			{
				string AnimationName = m_PlayerAvatarManage.GetBodyKey(ElementCategoryKey.ECK_AT01);
				if (m_bSkill)
				{
					AnimationName += "_SKILL";
				}
				m_PlayerEventPlayer.Trigger(AnimationName);
				m_NPCInfo.Update(m_CurrentNpcDate);
				m_bBeginAttack = true;
				PeldevioDebug.Log( LOG_SCOP, "Attack Begin" );
			}
			else
			{
				// The NPC uses the fixed keys "ATTACK" or "SKILL" instead of a body-specific name.
				string AnimationName = "ATTACK";
				if (m_bSkill)
				{
					AnimationName = "SKILL";
				}
				m_NpcEventPlayer.Trigger(AnimationName);
				m_PlayerInfo.Update(m_TownPlayerEntity);
				m_bBeginAttack = true;
				PeldevioDebug.Log( LOG_SCOP, "Attack Begin" );
			}
		}
		else if (0 != m_DieFxID && m_DieFxID == ID)
		{
			m_DieFxID = 0;
			if (m_EndRank != 0)
			{
				if (m_CurrentNpcDate.CurrentHP == 0)
				{
					PlayGameEndUIFX("UI_WINFXPrefab", "UI_WINSoundPrefab");
				}
				else
				{
					PlayGameEndUIFX("UI_LOSEFXPrefab", "UI_LOSESoundPrefab");
				}
			}
			if (m_CurrentNpcDate.CurrentHP == 0)
			{
				// Example with three NPCs: after the second defeat the count is 2, and 3 > 2
				// starts a scroll. After the third, the count is 3 and no scroll starts.
				if (m_NpcNameArray.Count > m_CurrentRoundNumber)
				{
					m_bMoveBackGround = true;
				}
				m_QuestionsDate.OnHideAnswer();
				m_QuestionsDate.OnHideQuestionsInfo();
				if (null != m_NpcAvatarManage)
				{
					m_NpcAvatarManage.Leave();
				}
			}
			else
			{
				m_TownComponent.RequestQuestion();
			}
		}
		else if (0 != m_PlayBossFxID && m_PlayBossFxID == ID)
		{
			m_TownComponent.RequestQuestion();
			m_PlayBossFxID = 0;
		}
		else if (0 != m_EndFxID && m_EndFxID == ID)
		{
			m_EndFxID = 0;
			m_RoundInfo.OnHide();
			m_NPCInfo.OnHide();
			m_PlayerInfo.OnHide();
			m_QuestionsDate.OnHideAnswer();
			m_QuestionsDate.OnHideQuestionsInfo();
            m_ScoreDate.OnShowEndInfo();
			List<string> FXList = new List<string>();
			// Collects the ten effect names from every UIEvaluate row whose Index equals the rank.
			// The random pick below reads only the first ten entries.
			foreach(EntityLibrary.UIEvaluate FX in EntityLibrary.TableManager.GetUIEvaluateTable().m_Container.Values)
			{
				if (FX.Index == m_EndRank)
				{
					FXList.Add(FX.FX1);
					FXList.Add(FX.FX2);
					FXList.Add(FX.FX3);
					FXList.Add(FX.FX4);
					FXList.Add(FX.FX5);
					FXList.Add(FX.FX6);
					FXList.Add(FX.FX7);
					FXList.Add(FX.FX8);
					FXList.Add(FX.FX9);
					FXList.Add(FX.FX10);
				}
			}
			string EndSoundName = string.Empty;
			// Ranks 1 to 4 each have their own rating sound; any other rank plays the effect
			// without one.
			switch (m_EndRank)
			{
			case 1:
				EndSoundName = "UI_TCSoundPrefab";
				break;
			case 2:
				EndSoundName = "UI_TBSoundPrefab";
				break;
			case 3:
				EndSoundName = "UI_TASoundPrefab";
				break;
			case 4:
				EndSoundName = "UI_TSSoundPrefab";
				break;
			default:
				break;
			}
			System.Random Rand  = new System.Random();
			// Next(0, 10) excludes 10, so it picks one of the first ten collected names.
			int RandomNumber = Rand.Next(0, 10);
			PlayEvaluateUIFX(FXList[RandomNumber], EndSoundName);
			// Ranks 1 and 4 also get an extra background effect.
			switch (m_EndRank)
			{
			case 1:
				PlayEvaluateUIFX("UI_TCBGFXPrefab", string.Empty);
				break;
			case 4:
				PlayEvaluateUIFX("UI_TSBGFXPrefab", string.Empty);
				break;
			}
			// Cleared so a later death effect does not show the end effects again.
			m_EndRank = 0;
		}
	}
	#endregion	
	/// <summary>
	/// When the coin window closes while a revive purchase is in progress, it is reopened for that
	/// purchase; other close types are ignored.
	/// </summary>
	private void OnReceiveCloseCoinUI( BuyCoinUI.EFunctionType eType )
	{		
		switch(eType)
		{
		case BuyCoinUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM :
			CommonUIManager.GetInstance().GetBuyCoinUI().ShowUI(BuyCoinUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM);
			break;				
		default:
			break;
		}
	}
}
