/*
 * Runs the quiz-driven training fight as a single shared stage. It loads the TrainFight scene and
 * builds its 2D and 3D UI on the first frames after loading, then turns question, damage, spawn
 * and score calls or entity events into panel tweens, avatar animations and effects. Nested helper
 * classes each cache scene objects found by name in Begin and slide one panel in or out by playing
 * the UIPlayTween on a show or hide object, judging visibility from positions. Play moves in a
 * cycle: a question is shown, the answer goes to TrainManager, damage plays a right or wrong
 * effect, that effect's end starts the attack, and once both avatars stop OnUpdate asks for the
 * next question or plays a death effect. Finished effects are told apart by the IDs stored when
 * each was played, and OnEnter and OnLeave both call Release to clear the shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peldevio;
using UnityEngine;

public class TrainFightStage : IGameStage
{
    /// <summary>
    /// Scope tag passed to the log calls of this stage and of the nested classes that don't declare
    /// their own; QuestionsDate hides it with its own constant of the same name.
    /// </summary>
    private const string LOG_SCOP = "TrainFightStage";

    /// <summary>
    /// Round and question counter panel, made of two parts (RoundInfo and Round2Info) that slide
    /// together. Begin must run before OnShow, or the labels stay null and OnShow skips setting
    /// them.
    /// </summary>
    private class RoundInfo
    {
        /// <summary>
        /// Each panel has a body object plus show and hide objects whose UIPlayTween slides it;
        /// IsHide compares the body's position with the hide object's.
        /// </summary>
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

        /// <summary>
        /// Looks up each object only while its field is still null, so repeated calls keep earlier
        /// results and only retry what was missing. GameObject.Find returns active objects only, so
        /// these objects have to be active in the loaded scene when this runs.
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


            if (m_CurrentRoundLabel == null)
            {
                m_CurrentRoundLabel = GameObject.Find("CurrentRoundLabel").GetComponentInChildren<UILabel>();
            }

            if (m_MaxRoundLabel == null)
            {
                m_MaxRoundLabel = GameObject.Find("MaxRoundLabel").GetComponentInChildren<UILabel>();
            }

            if (m_CurrentQuestLabel == null)
            {
                m_CurrentQuestLabel = GameObject.Find("CurrentQuestionLabel").GetComponentInChildren<UILabel>();
            }

            if (m_MaxQuestLabel == null)
            {
                m_MaxQuestLabel = GameObject.Find("MaxQuestionLabel").GetComponentInChildren<UILabel>();
            }
        }

        public void OnShow(int CurrentRound, int MaxRound, int CurrentQuest, int MaxQuest)
        {
            // The show tweens run only when the first part's show object and body were found, but
            // the label text below is set either way, so the counters update even if no slide
            // plays.
            if (null != m_RoundInfoShowObject && null != m_RoundInfoObject)
            {
                UIPlayTween UIPT = m_RoundInfoShowObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }

                UIPlayTween UIPT2 = m_RoundInfo2ShowObject.GetComponent<UIPlayTween>();
                if (UIPT2)
                {
                    UIPT2.Play(true);
                }
            }

            if (m_CurrentRoundLabel)
            {
                m_CurrentRoundLabel.text = CurrentRound.ToString();
            }

            if (m_MaxRoundLabel)
            {
                m_MaxRoundLabel.text = MaxRound.ToString();
            }

            if (m_CurrentQuestLabel)
            {
                m_CurrentQuestLabel.text = CurrentQuest.ToString();
            }

            if (m_MaxQuestLabel)
            {
                m_MaxQuestLabel.text = MaxQuest.ToString();
            }
        }

        public void OnHide()
        {
            // Hiding is gated on the first part's objects; the second part's hide tween plays
            // inside the same check, so both parts leave together.
            if (null != m_RoundInfoHideObject && null != m_RoundInfoObject)
            {
                UIPlayTween UIPT = m_RoundInfoHideObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }

                UIPlayTween UIPT2 = m_RoundInfo2HideObject.GetComponent<UIPlayTween>();
                if (UIPT2)
                {
                    UIPT2.Play(true);
                }
            }
        }

        /// <summary>
        /// Counts the panel as hidden unless its x is more than 10 units greater than the hide
        /// object's x, so a panel still close to the hide position already counts as hidden.
        /// Example: hide object at x = -400, panel at -395 is hidden because -395 is not above
        /// -390; at -300 it is shown. Missing objects also give true, which makes callers try
        /// OnShow.
        /// </summary>
        public bool IsHide()
        {
            if (null != m_RoundInfoHideObject && null != m_RoundInfoObject)
            {
                if (m_RoundInfoObject.transform.localPosition.x > m_RoundInfoHideObject.transform.localPosition.x + 10f)
                {
                    return false;
                }
            }

            return true;
        }
    };

    /// <summary>
    /// Panel kinds for OnShowAnswer. Their values differ from the question type codes received by
    /// ShowTrainQuestion and OnQuestionEvent, whose switches map code 0 to TrueFalse and code 1 to
    /// Multiple.
    /// </summary>
    public enum AnswerType
    {
        Null = 0,
        Multiple,
        TrueFalse,
        Match,
        Sort
    };

    /// <summary>
    /// Selects which position object PlayDie places the death effect on.
    /// </summary>
    public enum AvatarType
    {
        Player = 0,
        Npc,
    };

    /// <summary>
    /// Player name and HP panel. The HP shown comes from the static fields of the outer stage, not
    /// from the entity passed to Update; only the name is read from the entity.
    /// </summary>
    private class PlayerInfo
    {
        private UILabel m_PlayerHPLabel = null;
        private UILabel m_PlayerNameLabel = null;
        private UISlider m_PlayerHPSlider = null;
        private GameObject m_PlayerInfoShowObject = null;
        private GameObject m_PlayerInfoHideObject = null;
        private GameObject m_PlayerInfoObject = null;

        /// <summary>
        /// Same lazy lookup as the other panels: fields already set are kept, missing ones are
        /// searched for again on each call.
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

            if (m_PlayerHPLabel == null)
            {
                m_PlayerHPLabel = GameObject.Find("PlayerHPLabel").GetComponentInChildren<UILabel>();
            }

            if (m_PlayerNameLabel == null)
            {
                m_PlayerNameLabel = GameObject.Find("PlayerNameLabel").GetComponentInChildren<UILabel>();
            }

            if (m_PlayerHPSlider == null)
            {
                m_PlayerHPSlider = GameObject.Find("PlayerHPSlider").GetComponentInChildren<UISlider>();
            }
        }

        /// <summary>
        /// Does nothing for a null entity; otherwise refreshes name, HP text and slider and slides
        /// the panel in if it counts as hidden. The slider value is current over max HP, for
        /// example 137 / 275 ≈ 0.498. The labels and slider are used without checks, so Begin must
        /// have found them first.
        /// </summary>
        public void Update(EntityLibrary.TownPlayerEntity PlayerEntity)
        {
            if (PlayerEntity == null)
            {
                return;
            }

            m_PlayerHPLabel.text = TrainFightStage.m_usPlayerHp.ToString();
            m_PlayerNameLabel.text = PlayerEntity.PlayerName;

            float Percentage = (float)TrainFightStage.m_usPlayerHp / (float)TrainFightStage.m_usPlayerMaxHp;
            m_PlayerHPSlider.value = Percentage;

            if (true == IsHide())
            {
                OnShow();
            }
        }

        public void OnShow()
        {
            if (null != m_PlayerInfoShowObject && null != m_PlayerInfoObject)
            {
                UIPlayTween UIPT = m_PlayerInfoShowObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }

        public void OnHide()
        {
            if (null != m_PlayerInfoHideObject && null != m_PlayerInfoObject)
            {
                UIPlayTween UIPT = m_PlayerInfoHideObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }

        /// <summary>
        /// Compares the other way from the round and NPC panels: the player panel counts as shown
        /// only when its x is more than 10 units below the hide object's x. Example: hide object at
        /// 400, panel at 395 is still hidden because 395 is not below 390; at 300 it is shown.
        /// </summary>
        public bool IsHide()
        {
            if (null != m_PlayerInfoHideObject && null != m_PlayerInfoObject)
            {
                if (m_PlayerInfoObject.transform.localPosition.x < m_PlayerInfoHideObject.transform.localPosition.x - 10f)
                {
                    return false;
                }
            }

            return true;
        }
    };

    /// <summary>
    /// Name and HP panel for the current NPC. m_ShowLog starts false, so the log line in Update
    /// stays silent unless it is turned on.
    /// </summary>
    private class NPCInfo
    {
        private UILabel m_NpcHPLabel = null;
        private UILabel m_NpcNameLabel = null;
        private UISlider m_NpcHPSlider = null;
        private GameObject m_NPCInfoShowObject = null;
        private GameObject m_NPCInfoHideObject = null;
        private GameObject m_NPCInfoObject = null;
        private bool m_ShowLog = false;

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

            if (m_NpcHPLabel == null)
            {
                m_NpcHPLabel = GameObject.Find("NpcHPLabel").GetComponentInChildren<UILabel>();
            }

            if (m_NpcNameLabel == null)
            {
                m_NpcNameLabel = GameObject.Find("NpcNameLabel").GetComponentInChildren<UILabel>();
            }

            if (m_NpcHPSlider == null)
            {
                m_NpcHPSlider = GameObject.Find("NpcHPSlider").GetComponentInChildren<UISlider>();
            }
        }

        /// <summary>
        /// Fills HP and name from the NpcDate and sets the slider to current over table HP, for
        /// example 30 of 120 gives 0.25. A table HP of 0 would make the float division produce NaN
        /// or infinity. Shows the panel when it counts as hidden.
        /// </summary>
        public void Update(NpcDate Npc)
        {
            if (Npc == null)
            {
                return;
            }

            if (m_ShowLog)
            {
                EditorLog.Log(LOG_SCOP, "Update: npc id=" + Npc.NpcTableDate.NpcID + ", name=" + Npc.NpcTableDate.Name);
            }

            m_NpcHPLabel.text = Npc.CurrentHP.ToString();
            m_NpcNameLabel.text = Npc.NpcTableDate.Name;

            float Percentage = (float)Npc.CurrentHP / (float)Npc.NpcTableDate.HP;
            m_NpcHPSlider.value = Percentage;

            if (true == IsHide())
            {
                OnShow();
            }
        }

        /// <summary>
        /// Overload without data: writes "0" as HP and empties the slider, leaving the name and the
        /// panel's position untouched.
        /// </summary>
        public void Update()
        {
            m_NpcHPLabel.text = "0";
            m_NpcHPSlider.value = 0f;
        }

        public void OnShow()
        {
            if (null != m_NPCInfoShowObject && null != m_NPCInfoObject)
            {
                UIPlayTween UIPT = m_NPCInfoShowObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }

        public void OnHide()
        {
            if (null != m_NPCInfoHideObject && null != m_NPCInfoObject)
            {
                UIPlayTween UIPT = m_NPCInfoHideObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }

        /// <summary>
        /// Same rule as RoundInfo: the NPC panel is shown only when its x exceeds the hide object's
        /// x by more than 10.
        /// </summary>
        public bool IsHide()
        {
            if (null != m_NPCInfoHideObject && null != m_NPCInfoObject)
            {
                if (m_NPCInfoObject.transform.localPosition.x > m_NPCInfoHideObject.transform.localPosition.x + 10f)
                {
                    return false;
                }
            }

            return true;
        }
    };

    /// <summary>
    /// Show and hide wrapper for the DNotes panel, built the same way as the other info panels but
    /// with its own method names.
    /// </summary>
    private class DNotesDate
    {
        private GameObject m_DNotesObject = null;
        private GameObject m_DNotesShowObject = null;
        private GameObject m_DNotesHideObject = null;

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
                UIPlayTween UIPT = m_DNotesShowObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }

        public void OnHideQDNotesInfo()
        {
            if (null != m_DNotesHideObject && null != m_DNotesObject)
            {
                UIPlayTween UIPT = m_DNotesHideObject.GetComponent<UIPlayTween>();
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }

        /// <summary>
        /// Unlike the other panels this test has no 10-unit tolerance: the panel counts as shown
        /// whenever its position differs from the hide object's, so a slide in progress counts as
        /// shown.
        /// </summary>
        public bool IsHideDNotesInfo()
        {
            if (null != m_DNotesHideObject && null != m_DNotesObject && m_DNotesObject.transform.localPosition != m_DNotesHideObject.transform.localPosition)
            {
                return false;
            }

            return true;
        }
    };

    /// <summary>
    /// Question text, the answer panel for each question type, the type icon, the answer countdown
    /// bar and the three item buttons. The match, sort, timer and bar tween members are public
    /// because the outer stage hooks the widgets' finish events and resets the timer directly.
    /// </summary>
    private class QuestionsDate
    {
        private const string LOG_SCOP = "QuestionsDate";

        private GameObject m_MultipleObject = null;
        private GameObject m_TrueFalseObject = null;
        public GameObject m_MatchObject = null;
        private GameObject m_MatchShowObject = null;
        private GameObject m_MatchHideObject = null;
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
        public TweenAlpha m_QuestionsProgressBarTweenAlpha = null;
        public TweenColor m_QuestionsProgressBarTweenColor = null;
        private GameObject m_QuestionTypeShowGameObject = null;
        private GameObject m_QuestionTypeHideGameObject = null;
        private UISprite m_QuestionTypeNameIconUISprite = null;
        public ProgressBarTimer m_QuestionsProgressBarTimer = null;

        private bool m_ShowLog = true;

        /// <summary>
        /// Looks up every object in a fixed order and stops at the first one missing, logging it;
        /// fields found so far stay set, and since each lookup runs only while its field is null, a
        /// later call resumes at the gap. QuestionAnswerTime is applied only on the call that first
        /// finds the time slider, so later calls leave the timer and tween delays unchanged.
        /// </summary>
        public void Begin(ushort QuestionAnswerTime)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "Begin: begin");
            }

            if (null == m_QuestionTypeShowGameObject)
            {
                m_QuestionTypeShowGameObject = GameObject.Find("Questions3Show");
            }

            if (null == m_QuestionTypeShowGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionTypeShowGameObject=null");
                return;
            }
            
            if (null == m_QuestionTypeHideGameObject)
            {
                m_QuestionTypeHideGameObject = GameObject.Find("Questions3Hide");
            }

            if (null == m_QuestionTypeHideGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionTypeHideGameObject=null");
                return;
            }
    
            // The type icon is the only object looked up through a temporary, so a missing object
            // and a missing UISprite both end in the same error.
            if (null == m_QuestionTypeNameIconUISprite)
            {
                GameObject Temp = GameObject.Find("QuestionTypeNameIcon");

                if (Temp != null)
                {
                    m_QuestionTypeNameIconUISprite = Temp.GetComponent<UISprite>();
                }

                if (null == m_QuestionTypeNameIconUISprite)
                {
                    PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionTypeNameIconUISprite=null");
                    return;
                }
            }


            if (null == m_MultipleShowObject)
            {
                m_MultipleShowObject = GameObject.Find("MultipleShow");
            }

            if (null == m_MultipleShowObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_MultipleShowObject=null");
                return;
            }

            if (null == m_MultipleHideObject)
            {
                m_MultipleHideObject = GameObject.Find("MultipleHide");
            }

            if (null == m_MultipleHideObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_MultipleHideObject=null");
                return;
            }

            if (null == m_MatchShowObject)
            {
                m_MatchShowObject = GameObject.Find("MatchShow");
            }

            if (null == m_MatchShowObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_MatchShowObject=null");
                return;
            }

            if (null == m_MatchHideObject)
            {
                m_MatchHideObject = GameObject.Find("MatchHide");
            }

            if (null == m_MatchHideObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_MatchHideObject=null");
                return;
            }

            if (null == m_SortShowObject)
            {
                m_SortShowObject = GameObject.Find("SortShow");
            }

            if (null == m_SortShowObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_SortShowObject=null");
                return;
            }

            if (null == m_SortHideObject)
            {
                m_SortHideObject = GameObject.Find("SortHide");
            }

            if (null == m_SortHideObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_SortHideObject=null");
                return;
            }

            if (null == m_TrueFalseShowObject)
            {
                m_TrueFalseShowObject = GameObject.Find("TrueFalseShow");
            }

            if (null == m_TrueFalseShowObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_TrueFalseShowObject=null");
                return;
            }

            if (null == m_TrueFalseHideObject)
            {
                m_TrueFalseHideObject = GameObject.Find("TrueFalseHide");
            }

            if (null == m_TrueFalseHideObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_TrueFalseShowObject=null");
                return;
            }

            if (null == m_TrueFalseObject)
            {
                m_TrueFalseObject = GameObject.Find("TrueFalse");
            }

            if (null == m_TrueFalseObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_TrueFalseObject=null");
                return;
            }           

            if (null == m_MultipleObject)
            {
                m_MultipleObject = GameObject.Find("Multiple");
            }

            if (null == m_MultipleObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_MultipleObject=null");
                return;
            }            

            if (null == m_MatchObject)
            {
                m_MatchObject = GameObject.Find("Match");
            }

            if (null == m_MatchObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_MatchObject=null");
                return;
            }            

            if (null == m_SortObject)
            {
                m_SortObject = GameObject.Find("Sort");
            }

            if (null == m_SortObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_SortObject=null");
                return;
            }       

            if (m_QuestionsUILabel == null)
            {
                // GetComponentInChildren also searches the found object itself, so each label may
                // sit on the named object or below it.
                m_QuestionsUILabel = GameObject.Find("QuestionsLabel").GetComponentInChildren<UILabel>();
            }

            if (null == m_QuestionsUILabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionsUILabel=null");
                return;
            }

            if (m_AnsLabel1 == null)
            {
                m_AnsLabel1 = GameObject.Find("AnsLabel1").GetComponentInChildren<UILabel>();
            }

            if (null == m_AnsLabel1)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_AnsLabel1=null");
                return;
            }

            if (m_AnsLabel2 == null)
            {
                m_AnsLabel2 = GameObject.Find("AnsLabel2").GetComponentInChildren<UILabel>();
            }

            if (null == m_AnsLabel2)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_AnsLabel2=null");
                return;
            }

            if (m_AnsLabel3 == null)
            {
                m_AnsLabel3 = GameObject.Find("AnsLabel3").GetComponentInChildren<UILabel>();
            }

            if (null == m_AnsLabel3)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_AnsLabel3=null");
                return;
            }

            if (m_AnsLabel4 == null)
            {
                m_AnsLabel4 = GameObject.Find("AnsLabel4").GetComponentInChildren<UILabel>();
            }

            if (null == m_AnsLabel4)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_AnsLabel4=null");
                return;
            }


            if (null == m_QuestionsObject)
            {
                m_QuestionsObject = GameObject.Find("QuestionsInfo");
            }

            if (null == m_QuestionsObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionsObject=null");
                return;
            }


            if (null == m_QuestionsShowObject)
            {
                m_QuestionsShowObject = GameObject.Find("QuestionsShow");
            }

            if (null == m_QuestionsShowObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionsShowObject=null");
                return;
            }

            if (null == m_QuestionsHideObject)
            {
                m_QuestionsHideObject = GameObject.Find("QuestionsHide");
            }

            if (null == m_QuestionsHideObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionsHideObject=null");
                return;
            }


            if (null == m_Questions2Object)
            {
                m_Questions2Object = GameObject.Find("Questions2Info");
            }

            if (null == m_Questions2Object)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_Questions2Object=null");
                return;
            }


            if (null == m_Questions2ShowObject)
            {
                m_Questions2ShowObject = GameObject.Find("Questions2Show");
            }

            if (null == m_Questions2ShowObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_Questions2ShowObject=null");
                return;
            }

            if (null == m_Questions2HideObject)
            {
                m_Questions2HideObject = GameObject.Find("Questions2Hide");
            }

            if (null == m_Questions2HideObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_Questions2HideObject=null");
                return;
            }


            // Everything in this block runs only on the call that first finds the slider: the
            // timer is reset and both bar tweens are configured from the answer time.
            if (m_QuestionsTimeSlider == null)
            {
                m_QuestionsTimeSlider = GameObject.Find("QuestionsTimeSlider").GetComponentInChildren<UISlider>();

                if (m_QuestionsTimeSlider == null)
                {
                    PeldevioDebug.Error(LOG_SCOP, "Begin: m_QuestionsTimeSlider=null");
                    return;
                }

                // The timer comes from the same QuestionsTimeSlider object as the slider. It is
                // zeroed, given the answer time as its limit and left disabled; in this stage only
                // OnTriggerFunctionEvent sets Enable to true.
                m_QuestionsProgressBarTimer = GameObject.Find("QuestionsTimeSlider").GetComponentInChildren<ProgressBarTimer>();

                if (null == m_QuestionsProgressBarTimer)
                {
                    PeldevioDebug.Error(LOG_SCOP, "Begin: m_TrueFalseShowObject=null");
                    return;
                }


                if (m_QuestionsProgressBarTimer)
                {
                    m_QuestionsProgressBarTimer.m_Timer = 0f;
                    m_QuestionsProgressBarTimer.MaxTime = (uint)QuestionAnswerTime;
                    m_QuestionsProgressBarTimer.Enable = false;
                }

                // The alpha and color tweens are taken from the Foreground object or its children
                // and added to Foreground when none is found.
                m_QuestionsProgressBarTweenAlpha = GameObject.Find("QuestionsTimeSlider/Foreground").GetComponentInChildren<TweenAlpha>();

                if (m_QuestionsProgressBarTweenAlpha == null)
                {
                    m_QuestionsProgressBarTweenAlpha = GameObject.Find("QuestionsTimeSlider/Foreground").AddComponent<TweenAlpha>();
                }



                m_QuestionsProgressBarTweenColor = GameObject.Find("QuestionsTimeSlider/Foreground").GetComponentInChildren<TweenColor>();

                if (m_QuestionsProgressBarTweenColor == null)
                {
                    m_QuestionsProgressBarTweenColor = GameObject.Find("QuestionsTimeSlider/Foreground").AddComponent<TweenColor>();
                }
                if (m_QuestionsProgressBarTweenAlpha)
                {
                    m_QuestionsProgressBarTweenAlpha.from = 0f;
                    m_QuestionsProgressBarTweenAlpha.to = 1f;
                    m_QuestionsProgressBarTweenAlpha.duration = 0.2f;
                    m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(false);
                    // PingPong swings the alpha between 0 and 1 every 0.2 seconds while the tween
                    // runs, whereas the color tween below plays once.
                    m_QuestionsProgressBarTweenAlpha.style = UITweener.Style.PingPong;
                    // The subtraction is done in int, so a short answer time goes negative instead
                    // of wrapping and is clamped to zero. Example: with 21 the bar starts blinking
                    // after 16; with 3 the result would be -2 and the delay becomes 0.
                    float TempValue = (QuestionAnswerTime - 5);
                    if (TempValue < 0.0f)
                    {
                        TempValue = 0.0f;
                    }
                    m_QuestionsProgressBarTweenAlpha.delay = TempValue;
                }

                if (m_QuestionsProgressBarTweenColor)
                {
                    m_QuestionsProgressBarTweenColor.from = Color.white;
                    m_QuestionsProgressBarTweenColor.to = Color.red;
                    m_QuestionsProgressBarTweenColor.duration = 0.2f;
                    m_QuestionsProgressBarTweenColor.gameObject.SetActive(false);
                    m_QuestionsProgressBarTweenColor.style = UITweener.Style.Once;
                    // Same clamp for the red tint: an answer time of 21 gives a delay of 18, two
                    // after the blinking starts.
                    float TempValue = (QuestionAnswerTime - 3);
                    if (TempValue < 0.0f)
                    {
                        TempValue = 0.0f;
                    }
                    m_QuestionsProgressBarTweenColor.delay = TempValue;
                }
            }

            // The three item buttons are looked up last; UpdateFunctionButton relies on them being
            // set.
            if (null == m_FunctionButton1Object)
            {
                m_FunctionButton1Object = GameObject.Find("FunctionButton1");
            }

            if (null == m_FunctionButton1Object)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_FunctionButton1Object=null");
                return;
            }

            if (null == m_FunctionButton2Object)
            {
                m_FunctionButton2Object = GameObject.Find("FunctionButton2");
            }

            if (null == m_FunctionButton2Object)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_FunctionButton2Object=null");
                return;
            }

            if (null == m_FunctionButton3Object)
            {
                m_FunctionButton3Object = GameObject.Find("FunctionButton3");
            }

            if (null == m_FunctionButton3Object)
            {
                PeldevioDebug.Error(LOG_SCOP, "Begin: m_FunctionButton3Object=null");
                return;
            }

            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "Begin: end");
            }
        }

        /// <summary>
        /// Each of the three slots is hidden when its item ID or amount is 0, and otherwise shown
        /// with the item's icon and count. When the template lookup returns null the slot's active
        /// state is left as it was. Player must not be null, and Begin must have found the buttons.
        /// </summary>
        public void UpdateFunctionButton(EntityLibrary.TownPlayerEntity Player)
        {
            ushort ItemID1 = Player.FunctionItem1;
            ushort ItemID2 = Player.FunctionItem2;
            ushort ItemID3 = Player.FunctionItem3;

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

            // Example: FunctionItem1 = 12 with FunctionItemAmount1 = 3 shows button 1 with
            // template 12's icon and the label "3".
            if (0 != ItemID1 && 0 != Player.FunctionItemAmount1)
            {
                EntityLibrary.ItemTemplate ItemTemplateTable = EntityLibrary.TableManager.GetItemTemplate(ItemID1);

                if (null != m_FunctionButton1Object && null != ItemTemplateTable)
                {
                    m_FunctionButton1Object.SetActive(true);

                    UISprite UISpr = m_FunctionButton1Object.GetComponentInChildren<UISprite>();

                    if (UISpr)
                    {
                        UISpr.spriteName = ItemTemplateTable.Icon;
                    }

                    UILabel UILab = m_FunctionButton1Object.GetComponentInChildren<UILabel>();

                    if (UILab)
                    {
                        UILab.text = Player.FunctionItemAmount1.ToString();
                    }
                }
            }

            if (0 != ItemID2 && 0 != Player.FunctionItemAmount2)
            {
                EntityLibrary.ItemTemplate ItemTemplateTable = EntityLibrary.TableManager.GetItemTemplate(ItemID2);

                if (null != m_FunctionButton2Object && null != ItemTemplateTable)
                {
                    m_FunctionButton2Object.SetActive(true);

                    UISprite UISpr = m_FunctionButton2Object.GetComponentInChildren<UISprite>();

                    if (UISpr)
                    {
                        UISpr.spriteName = ItemTemplateTable.Icon;
                    }

                    UILabel UILab = m_FunctionButton2Object.GetComponentInChildren<UILabel>();

                    if (UILab)
                    {
                        UILab.text = Player.FunctionItemAmount2.ToString();
                    }
                }
            }

            if (0 != ItemID3 && 0 != Player.FunctionItemAmount3)
            {
                EntityLibrary.ItemTemplate ItemTemplateTable = EntityLibrary.TableManager.GetItemTemplate(ItemID3);

                if (null != m_FunctionButton3Object && null != ItemTemplateTable)
                {
                    m_FunctionButton3Object.SetActive(true);

                    UISprite UISpr = m_FunctionButton3Object.GetComponentInChildren<UISprite>();

                    if (UISpr)
                    {
                        UISpr.spriteName = ItemTemplateTable.Icon;
                    }

                    UILabel UILab = m_FunctionButton3Object.GetComponentInChildren<UILabel>();

                    if (UILab)
                    {
                        UILab.text = Player.FunctionItemAmount3.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Fills and slides in the panel for the type and also slides in the type icon panel,
        /// naming its sprite after the type. Any type other than Multiple, Match or Sort, Null
        /// included, takes the true/false branch. For Multiple the list needs at least four
        /// entries; an entry that is not a string becomes null through "as".
        /// </summary>
        public void OnShowAnswer(AnswerType Type, ArrayList AnswerList)
        {
            if (Type == AnswerType.Multiple)
            {
                 m_AnsLabel1.text = AnswerList[0] as string;
                 m_AnsLabel2.text = AnswerList[1] as string;
                 m_AnsLabel3.text = AnswerList[2] as string;
                 m_AnsLabel4.text = AnswerList[3] as string;

                 UIPlayTween UIPT = m_MultipleShowObject.GetComponent<UIPlayTween>();
                 
                 if (UIPT)
                 {
                     UIPT.Play(true);
                 }

                 UIPlayTween UIPT2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();

                 if (UIPT2)
                 {
                     UIPT2.Play(true);
                 }

                 m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Multiple";
            }
            else if (Type == AnswerType.Match)
            {
                // The match and sort widgets receive the whole list and lay it out themselves;
                // their finish events reach OnMatchAnswer and OnSortAnswer through the handlers
                // Init attaches.
                QuestionsMatch QM = m_MatchObject.GetComponent<QuestionsMatch>();
                QM.SetName(AnswerList, false);
                
                UIPlayTween UIPT = m_MatchShowObject.GetComponent<UIPlayTween>();
                
                if (UIPT)
                {
                    // Check boxes are cleared just before the show tween plays, and only when that
                    // tween exists, so the last answer's marks don't show on the new question.
                    QM.CleanAllCheckBox();
                    UIPT.Play(true);
                }

                UIPlayTween UIPT2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();

                if (UIPT2)
                {
                    UIPT2.Play(true);
                }

                m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Match";
            }
            else if (Type == AnswerType.Sort)
            {
                QuestionsSort QS = m_SortObject.GetComponent<QuestionsSort>();
                QS.SetName(AnswerList, false);

                UIPlayTween UIPT = m_SortShowObject.GetComponent<UIPlayTween>();

                if (UIPT)
                {
                    UIPT.Play(true);
                }

                UIPlayTween UIPT2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();

                if (UIPT2)
                {
                    UIPT2.Play(true);
                }

                m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_Sort";
            }
            else
            {
                UIPlayTween UIPT = m_TrueFalseShowObject.GetComponent<UIPlayTween>();

                if (UIPT)
                {
                    UIPT.Play(true);
                }

                UIPlayTween UIPT2 = m_QuestionTypeShowGameObject.GetComponent<UIPlayTween>();

                if (UIPT2)
                {
                    UIPT2.Play(true);
                }

                m_QuestionTypeNameIconUISprite.spriteName = "QuestionType_TrueFalse";
            }
        }

        /// <summary>
        /// Plays the hide tween of each answer panel whose position differs from its hide object,
        /// so panels already at rest there are not tweened again, then hides the type icon panel.
        /// It is called before every forwarded answer and on each damage or spawn notice, and the
        /// position check keeps a repeated call from replaying hides of panels already at rest.
        /// </summary>
        public void OnHideAnswer()
        {
            if (null != m_MultipleHideObject && null != m_MultipleObject && m_MultipleObject.transform.localPosition != m_MultipleHideObject.transform.localPosition)
            {
                UIPlayTween UIPT = m_MultipleHideObject.GetComponent<UIPlayTween>();

                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }

            if (null != m_TrueFalseHideObject && null != m_TrueFalseObject && m_TrueFalseObject.transform.localPosition != m_TrueFalseHideObject.transform.localPosition)
            {
                UIPlayTween UIPT = m_TrueFalseHideObject.GetComponent<UIPlayTween>();

                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }

            if (null != m_MatchHideObject && null != m_MatchObject && m_MatchObject.transform.localPosition != m_MatchHideObject.transform.localPosition)
            {
                UIPlayTween UIPT = m_MatchHideObject.GetComponent<UIPlayTween>();

                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }

            if (null != m_SortHideObject && null != m_SortObject && m_SortObject.transform.localPosition != m_SortHideObject.transform.localPosition)
            {
                UIPlayTween UIPT = m_SortHideObject.GetComponent<UIPlayTween>();

                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }


            
            if (null == m_QuestionTypeHideGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "OnHideAnswer: m_QuestionTypeHideGameObject=null");
                return;
            }

            UIPlayTween UIPT2 = m_QuestionTypeHideGameObject.GetComponent<UIPlayTween>();

            if (UIPT2)
            {
                UIPT2.Play(true);
            }

        }       
        
        /// <summary>
        /// Sets the text and slides in both parts of the question panel. There are no null checks
        /// here, so Begin must have completed.
        /// </summary>
        public void OnShowQuestionsInfo(string Question)
        {
            m_QuestionsUILabel.text = Question;

            UIPlayTween UIPT = m_QuestionsShowObject.GetComponent<UIPlayTween>();

            if (UIPT)
            {
                UIPT.Play(true);
            }

            UIPlayTween UIPT2 = m_Questions2ShowObject.GetComponent<UIPlayTween>();

            if (UIPT2)
            {
                UIPT2.Play(true);
            }
        }  

        /// <summary>
        /// Besides sliding both question parts out, stops and zeroes the countdown and puts both
        /// bar tweens back to their starting state: object inactive, tween disabled, alpha 1 and
        /// color starting from white. This readies the bar for the next question.
        /// </summary>
        public void OnHideQuestionsInfo()
        {
            if (null != m_QuestionsHideObject && null != m_QuestionsObject)
            {
                UIPlayTween UIPT = m_QuestionsHideObject.GetComponent<UIPlayTween>();

                if (UIPT)
                {
                    UIPT.Play(true);
                }

                UIPlayTween UIPT2 = m_Questions2HideObject.GetComponent<UIPlayTween>();

                if (UIPT2)
                {
                    UIPT2.Play(true);
                }
            }

            if (m_QuestionsProgressBarTimer)
            {
                m_QuestionsProgressBarTimer.Enable = false;
                m_QuestionsProgressBarTimer.m_Timer = 0f;
            }

            if (m_QuestionsProgressBarTweenAlpha)
            {
                m_QuestionsProgressBarTweenAlpha.gameObject.SetActive(false);

                m_QuestionsProgressBarTweenAlpha.enabled = false;
                m_QuestionsProgressBarTweenAlpha.alpha = 1f;
            }

            if (m_QuestionsProgressBarTweenColor)
            {
                m_QuestionsProgressBarTweenColor.gameObject.SetActive(false);

                m_QuestionsProgressBarTweenColor.enabled = false;
                m_QuestionsProgressBarTweenColor.from = Color.white;
            }
        }  

        /// <summary>
        /// Uses y instead of x: the panel counts as shown only when it sits more than 10 units
        /// below its hide object. Unlike the other tests it does not check for null, so Begin must
        /// have found both objects.
        /// </summary>
        public bool IsHideQuestionsInfo()
        {
            if (m_QuestionsObject.transform.localPosition.y < m_QuestionsHideObject.transform.localPosition.y - 10f)
            {
                return false;
            }

            return true;
        }
    };

    /// <summary>
    /// The NPC being fought: its table row plus the HP that damage lowers. CurrentHP is uint, which
    /// is why the damage handlers compare before subtracting so the value does not wrap below zero.
    /// </summary>
    private class NpcDate
    {
        public NpcDate()
        {
        }

	    public EntityLibrary.Npc NpcTableDate
	    {
		    get;
		    set;
	    }

        public uint CurrentHP
        {
            get;
            set;
        }
    };

    /// <summary>
    /// End-of-fight result panel: eight value labels, a rank sprite group and show and hide
    /// objects.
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
        public GameObject m_RankGroupObject = null;


        /// <summary>
        /// Unlike the other panels, labels are read with GetComponent, so each UILabel must sit on
        /// the named object itself, not on a child.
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

            if (m_EndLabel1 == null)
            {
                m_EndLabel1 = GameObject.Find("EndLabel1").GetComponent<UILabel>();
            }

            if (m_EndLabel2 == null)
            {
                m_EndLabel2 = GameObject.Find("EndLabel2").GetComponent<UILabel>();
            }

            if (m_EndLabel3 == null)
            {
                m_EndLabel3 = GameObject.Find("EndLabel3").GetComponent<UILabel>();
            }

            if (m_EndLabel4 == null)
            {
                m_EndLabel4 = GameObject.Find("EndLabel4").GetComponent<UILabel>();
            }

            if (m_EndLabel5 == null)
            {
                m_EndLabel5 = GameObject.Find("EndLabel5").GetComponent<UILabel>();
            }

            if (m_EndLabel6 == null)
            {
                m_EndLabel6 = GameObject.Find("EndLabel6").GetComponent<UILabel>();
            }

            if (m_EndLabel7 == null)
            {
                m_EndLabel7 = GameObject.Find("EndLabel7").GetComponent<UILabel>();
            }

            if (m_EndLabel8 == null)
            {
                m_EndLabel8 = GameObject.Find("EndLabel8").GetComponent<UILabel>();
            }

            if (null == m_RankGroupObject)
            {
                m_RankGroupObject = GameObject.Find("RankGroup");
            }

        }

        /// <summary>
        /// Fills the result labels. Times are split into minutes and zero-padded seconds on
        /// separate labels: TotalTime 125 gives "2" and "05", and 600 gives "10" and "00". Ranks 1
        /// to 4 show the matching rank sprite; any other rank leaves the sprite group as it was.
        /// </summary>
        public void OnSetEndInfoData(EntityLibrary.GameNotifyScoreEvent Event)
        {
            m_EndLabel1.text = Event.TotalQuestions.ToString();
            m_EndLabel2.text = Event.CorrectCounts.ToString();

            // Integer division and remainder: 59 gives 0 minutes and 59 seconds, 60 gives 1 and 0.
            int Min = Event.TotalTime / 60;
            int Second = Event.TotalTime % 60;
            m_EndLabel3.text = Min.ToString();
            if (Second < 10)
            {
                m_EndLabel4.text = "0" + Second.ToString();
            }
            else
            {
                m_EndLabel4.text = Second.ToString();
            }

            Min = Event.AverageTime / 60;
            Second = Event.AverageTime % 60;
            m_EndLabel5.text = Min.ToString();
            if (Second < 10)
            {
                m_EndLabel6.text = "0" + Second.ToString();
            }
            else
            {
                m_EndLabel6.text = Second.ToString();
            }            
            
            m_EndLabel7.text = Event.GainExp.ToString();
            m_EndLabel8.text = Event.GainMoney.ToString();

            // The rank sprites are switched only when RankGroup exists and carries a UIGrid.
            if (null != m_RankGroupObject && null != m_RankGroupObject.GetComponent<UIGrid>())
            {
                UIGrid MyUIGrid = m_RankGroupObject.GetComponent<UIGrid>();

                switch (Event.Rank)
                {
                    case 1:
                        ShowOneSprite(MyUIGrid.gameObject, "1");
                        break;
                    case 2:
                        ShowOneSprite(MyUIGrid.gameObject, "2");
                        break;
                    case 3:
                        ShowOneSprite(MyUIGrid.gameObject, "3");
                        break;
                    case 4:
                        ShowOneSprite(MyUIGrid.gameObject, "4");
                        break;
                    default:		
                        break;
                }
            }

        }

        /// <summary>
        /// Enables each sprite on or under the object whose name contains the text and disables all
        /// others. The test is a substring match, so "1" also matches a sprite whose name contains
        /// "12".
        /// </summary>
        private void ShowOneSprite(GameObject MyGameObject, string ShowName)
        {
            UISprite[] AllSprite = MyGameObject.GetComponentsInChildren<UISprite>();

            foreach (UISprite SpriteObject in AllSprite)
            {
                if (SpriteObject.name.Contains(ShowName))
                {
                    SpriteObject.enabled = true;
                }
                else
                {
                    SpriteObject.enabled = false;
                }
            }
        }

        public void OnShowEndInfo()
        {
            if (null != m_EndShowObject && null != m_EndObject)
            {
                UIPlayTween UIPT = m_EndShowObject.GetComponent<UIPlayTween>();
                
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }  

        public void OnHideEndInfo()
        {
            if (null != m_EndHideObject && null != m_EndObject)
            {
                UIPlayTween UIPT = m_EndHideObject.GetComponent<UIPlayTween>();
                
                if (UIPT)
                {
                    UIPT.Play(true);
                }
            }
        }  

        /// <summary>
        /// Uses y like the question panel: shown only when the result panel sits more than 10 units
        /// below its hide object; missing objects count as hidden.
        /// </summary>
        public bool IsHideEndInfo()
        {
            if (null != m_EndHideObject && null != m_EndObject)
            {
                if (m_EndObject.transform.localPosition.y < m_EndHideObject.transform.localPosition.y - 10f)
                {
                    return false;
                }
            }
            return true;
        }
    };
    #region IGameStage 成员

    private PreLoadFont m_PreLoadFont = null;
    private ScoreDate m_ScoreDate = null;
    private QuestionsDate m_QuestionsDate = null;
    private DNotesDate m_DNotesDate = null;
    private PlayerInfo m_PlayerInfo = null;
    private NPCInfo m_NPCInfo = null;
    private RoundInfo m_RoundInfo = null;
    /// <summary>
    /// Root objects of the 2D and 3D fight UI, opened in Init and closed in Release; Init keeps
    /// returning early until both exist.
    /// </summary>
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
    /// Set in OnEnter from the map row: the 3D UI prefab Init opens and the music Init loops.
    /// Release sets both back to empty.
    /// </summary>
    private string m_3DUIPrefabName = string.Empty;
    private string m_SoundName = string.Empty;

    private EntityLibrary.TownPlayerEntity m_TownPlayerEntity;
    private AvatarManage m_PlayerAvatarManage = null;
    private AvatarManage m_NpcAvatarManage = null;
    private AvatarEventPlayer m_PlayerEventPlayer = null;
    private AvatarEventPlayer m_NpcEventPlayer = null;

    /// <summary>
    /// Filled by TrainManager.UpdateFightRoundInfo and keyed by zero-based round index. Each value
    /// is an avatar name whose part before the first '_' selects the model and whose full string
    /// selects the face; Count is shown as the round total.
    /// </summary>
    private Dictionary<int, string> m_NpcNameArray = new Dictionary<int, string>();
    /// <summary>
    /// Uniform scale per round index, applied to the NPC avatar after its scale is reset to 1.
    /// </summary>
    private Dictionary<int, float> m_NpcScalArray = new Dictionary<int, float>();

    private ClientComponents.TownComponent m_TownComponent;

    /// <summary>
    /// NPC ID from the latest spawn notice. The first NPC is set up at once; later ones wait here
    /// until the background scroll in OnUpdate finishes.
    /// </summary>
    private uint m_WaitNpcDateID = 0;
    private NpcDate m_CurrentNpcDate = null;
    /// <summary>
    /// True while the scene scrolls between NPCs; set in OnFXFinished after an NPC dies with rounds
    /// left and cleared in OnUpdate when the near layer finishes its loop.
    /// </summary>
    private bool m_bMoveBackGround = false;
    /// <summary>
    /// Scroll positions that count down from 1 toward 0; the near layer ends the scroll, the cloud
    /// layer just wraps back to 1.
    /// </summary>
    private float m_CurrentRotateAngle = 1f;
    private float m_CloudGroundRotateAngle = 1f;
    /// <summary>
    /// Round index at which the boss warning plays instead of the next question; 99 is the value
    /// Release sets and the value restored after the warning has played.
    /// </summary>
    private int m_BossNumber = 99;

    /// <summary>
    /// m_CurrentRoundNumber counts NPCs brought in and, before each increment, is the key into the
    /// name and scale tables; m_CurrentQuestNumber counts questions shown and is compared with
    /// m_MaxQuestNumber in OnScoreEvent.
    /// </summary>
    private int m_CurrentRoundNumber = 0;
    private int m_CurrentQuestNumber = 0;
    private int m_MaxQuestNumber = 0;
    /// <summary>
    /// IDs filled by PlayFX through ref for effects whose end OnFXFinished handles. 0 means nothing
    /// pending, and each is set back to 0 when handled so a repeated finish notice is ignored.
    /// </summary>
    private int m_PlayUIFxID = 0;
    private int m_PlayBossFxID = 0;
    private int m_DieFxID = 0;
    private int m_EndFxID = 0;

    /// <summary>
    /// Rank from the score event. Nonzero means the result is known, which lets the death effect's
    /// end go on to the win or lose effect and selects the evaluation effects and sounds.
    /// </summary>
    private uint m_EndRank = 0;
    /// <summary>
    /// m_bBeginAttack marks an attack animation in progress that OnUpdate resolves once both event
    /// players stop; m_bAttackToNpc and m_bSkill hold the direction and critical flag of the last
    /// damage so OnFXFinished can choose the animation.
    /// </summary>
    private bool m_bBeginAttack = false;
    private bool m_bAttackToNpc = false;
    private bool m_bSkill = false;

    /// <summary>
    /// False until Init gets to its end; OnUpdate calls Init every frame while it is false.
    /// </summary>
    private bool m_bInit = false;

    private bool m_ShowLog = true;

    /// <summary>
    /// Initialised and registered in OnEnter, unregistered in OnLeave and deinitialised in Release.
    /// </summary>
    private FightUI m_FightUI = new FightUI();
    
    /// <summary>
    /// Player HP is static, so it is shared across entries into this stage. Release resets it to
    /// the maximum.
    /// </summary>
    private static ushort m_usPlayerHp = 275;
    /// <summary>
    /// Both HP fields start at 275; the player panel's slider divides the current value by this
    /// one.
    /// </summary>
    private static ushort m_usPlayerMaxHp = 275;

    /// <summary>
    /// The one shared stage object; all fields above persist on it between fights, which is why
    /// OnEnter begins with Release.
    /// </summary>
    private static TrainFightStage s_Instance = new TrainFightStage();
    public static TrainFightStage GetStage()
    {
        return s_Instance;
    }

    /// <summary>
    /// Caches the town component that Init uses to get the player entity; Init returns early while
    /// it is null.
    /// </summary>
    public void OnInit()
    {
        m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.TownComponent>((int)ClientComponents.EClientComponentID.ECCID_TOWN);
    }

    public void OnDeInit()
    {
        if (m_TownComponent != null)
        {
            m_TownComponent = null;
        }
    }
    /// <summary>
    /// Resets every counter, flag and cached reference listed here to its starting value, refills
    /// player HP, closes the two UI roots if present, removes both avatars and deinitialises the
    /// fight UI. It runs on both enter and leave so a new fight starts from these values. Event
    /// subscriptions are not touched here; OnLeave removes them before calling it.
    /// </summary>
    public void Release()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "Release: begin");
        }

        m_3DUIPrefabName = string.Empty;
        m_SoundName = string.Empty;
        m_NpcScalArray.Clear();
        m_NpcNameArray.Clear();
        m_CurrentRotateAngle = 1f;
        m_CloudGroundRotateAngle = 1f;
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
        m_bSkill = false;
        // The static HP is refilled here, so damage carries over only within a single fight.
        m_usPlayerHp = m_usPlayerMaxHp;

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

        if (m_PlayerAvatarManage != null)
        {
            m_PlayerAvatarManage.Leave();
            m_PlayerAvatarManage = null;
        }

        if (m_NpcAvatarManage != null)
        {
            m_NpcAvatarManage.Leave();
            m_NpcAvatarManage = null;
        }

        m_PlayerEventPlayer = null;
        m_NpcEventPlayer = null;

        m_FightUI.DeInit();

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "Release: end");
        }
    }

    /// <summary>
    /// Order matters: Release clears the last fight, fresh panel helpers are created, the
    /// effect-finished handler is attached and the scene load is requested; scene objects are
    /// looked up later by Init from OnUpdate once loading is done. It then reads the level and map
    /// rows for the UI prefab and music names, asks TrainManager for the round table and question
    /// count, and attaches the click handlers.
    /// </summary>
    public void OnEnter()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnEnter: begin");
        }

        Release();

        m_ScoreDate = new ScoreDate();
        m_QuestionsDate = new QuestionsDate();
        m_DNotesDate = new DNotesDate();
        m_PlayerInfo = new PlayerInfo();
        m_NPCInfo = new NPCInfo();
        m_RoundInfo = new RoundInfo();

        FX.FXManager.GetInstance().onFinished += new FX.FXManager.OnFinished(OnFXFinished);

        PeldevioDebug.Log(LOG_SCOP, "OnEnter");

        // The level finishes loading on a later frame, so nothing here touches scene objects and
        // OnUpdate waits while Application.isLoadingLevel is true.
        Application.LoadLevel("TrainFight");

        uint _MapID = TrainManager.GetInstance().GetTrainFightMapID();
        uint _LevelID = TrainManager.GetInstance().GetTrainFightLevelID();

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_LevelTable: _MapID=" + _MapID);
        }

        // The level key puts the map in the high 16 bits and the level in the low 16. Example: map
        // 3 and level 2 give 3 * 65536 + 2 = 196610.
        _MapID = _MapID * 65536u + _LevelID;

        EntityLibrary.Level _LevelTable = EntityLibrary.TableManager.GetLevel(_MapID);

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_LevelTable: GetLevel _MapID="+ _MapID);
        }

        // Without a level or map row the method returns before the round table, the click handlers
        // and the fight UI are set up.
        if (_LevelTable == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "_LevelTable is null, _MapID=" + _MapID);
            return;
        }
        uint _NewMapID = _LevelTable.MapIndex;
        EntityLibrary.Map _MapTable = EntityLibrary.TableManager.GetMap(_NewMapID);
        if (_MapTable == null)
        {
            return;
        }

        m_3DUIPrefabName = _MapTable.UIName;
        m_SoundName = _MapTable.Sound;


        uint[] MobIDArray = new uint[10];
        bool[] MobIsBoss = new bool[10];


        // Total shown on the round panel and used by OnScoreEvent to tell that every question has
        // been asked.
        m_MaxQuestNumber = TrainManager.GetInstance().GetMaxQuestionCount();

        MobIDArray[0] = _LevelTable.MobID1;
        MobIDArray[1] = _LevelTable.MobID2;
        MobIDArray[2] = _LevelTable.MobID3;
        MobIDArray[3] = _LevelTable.MobID4;
        MobIDArray[4] = _LevelTable.MobID5;
        MobIDArray[5] = _LevelTable.MobID6;
        MobIDArray[6] = _LevelTable.MobID7;
        MobIDArray[7] = _LevelTable.MobID8;
        MobIDArray[8] = _LevelTable.MobID9;
        MobIDArray[9] = _LevelTable.MobID10;

        MobIsBoss[0] = _LevelTable.IsBoss1;
        MobIsBoss[1] = _LevelTable.IsBoss2;
        MobIsBoss[2] = _LevelTable.IsBoss3;
        MobIsBoss[3] = _LevelTable.IsBoss4;
        MobIsBoss[4] = _LevelTable.IsBoss5;
        MobIsBoss[5] = _LevelTable.IsBoss6;
        MobIsBoss[6] = _LevelTable.IsBoss7;
        MobIsBoss[7] = _LevelTable.IsBoss8;
        MobIsBoss[8] = _LevelTable.IsBoss9;
        MobIsBoss[9] = _LevelTable.IsBoss10;

        // Fills names, scales and boss round by reference; Release emptied both dictionaries
        // beforehand.
        TrainManager.GetInstance().UpdateFightRoundInfo(ref m_NpcNameArray, ref m_NpcScalArray, ref m_BossNumber);

        // Destroys leftover UI roots so that Init opens new ones.
        if (m_Fighting2DUIGameObject)
        {
            GameObject.Destroy(m_Fighting2DUIGameObject);
        }

        if (m_Fighting3DUIGameObject)
        {
            GameObject.Destroy(m_Fighting3DUIGameObject);
        }

        // Each handler added here is removed in OnLeave through a new delegate for the same
        // method; C# delegate removal matches on target and method, so the pairs cancel out.
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer1").OnEvent += new UIEvent.OnEventHandler(OnAnswer1);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer2").OnEvent += new UIEvent.OnEventHandler(OnAnswer2);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer3").OnEvent += new UIEvent.OnEventHandler(OnAnswer3);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer4").OnEvent += new UIEvent.OnEventHandler(OnAnswer4);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.No").OnEvent += new UIEvent.OnEventHandler(OnNoButton);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Yes").OnEvent += new UIEvent.OnEventHandler(OnYesButton);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton1").OnEvent += new UIEvent.OnEventHandler(OnFunctionButton1);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton2").OnEvent += new UIEvent.OnEventHandler(OnFunctionButton2);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton3").OnEvent += new UIEvent.OnEventHandler(OnFunctionButton3);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.OKButton").OnEvent += new UIEvent.OnEventHandler(OnOKButton);

    	m_FightUI.Init();
    	m_FightUI.Register();

        GameObject.Find("Main").GetComponent<Client>().PlayBackSound("0");

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnEnter: end");
        }
    }

    /// <summary>
    /// Undoes OnEnter: detaches the match and sort finish handlers Init attached, the click
    /// handlers, the fight UI and the effect handler, drops the current NPC and then calls Release.
    /// It reads m_QuestionsDate before Release clears it, so OnEnter must have run first.
    /// </summary>
    public void OnLeave()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnLeave: begin");
        }

        if (m_QuestionsDate.m_SortObject)
        {
            QuestionsSort QS = m_QuestionsDate.m_SortObject.GetComponent<QuestionsSort>();
            if (QS)
            {
                QS.OnFinish -= new QuestionsSort.QuestionsSortFinish(OnSortAnswer);
            }
        }

        if (m_QuestionsDate.m_MatchObject)
        {
            QuestionsMatch QM = m_QuestionsDate.m_MatchObject.GetComponent<QuestionsMatch>();
            if (QM)
            {
                QM.onOnMatchFinish -= new QuestionsMatch.OnMatchFinish(OnMatchAnswer);
            }
        }

        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer1").OnEvent -= new UIEvent.OnEventHandler(OnAnswer1);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer2").OnEvent -= new UIEvent.OnEventHandler(OnAnswer2);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer3").OnEvent -= new UIEvent.OnEventHandler(OnAnswer3);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Answer4").OnEvent -= new UIEvent.OnEventHandler(OnAnswer4);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.No").OnEvent -= new UIEvent.OnEventHandler(OnNoButton);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.Yes").OnEvent -= new UIEvent.OnEventHandler(OnYesButton);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton1").OnEvent -= new UIEvent.OnEventHandler(OnFunctionButton1);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton2").OnEvent -= new UIEvent.OnEventHandler(OnFunctionButton2);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.FunctionButton3").OnEvent -= new UIEvent.OnEventHandler(OnFunctionButton3);
        UIEventManager.OnClickEvent.GetEvent("FightingUIPanel.OKButton").OnEvent -= new UIEvent.OnEventHandler(OnOKButton);

    	m_FightUI.UnRegister();

        FX.FXManager.GetInstance().onFinished -= new FX.FXManager.OnFinished(OnFXFinished);
        m_CurrentNpcDate = null;

        Release();

        GameObject.Find("Main").GetComponent<Client>().PlayBackSound("2");

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnLeave: end");
        }
    }

    /// <summary>
    /// Per-frame driver: waits for the scene load, keeps calling Init until it succeeds, scrolls
    /// the background between NPCs and resolves an attack once both avatars' event players have
    /// stopped.
    /// </summary>
    public void OnUpdate()
    {
        if (Application.isLoadingLevel)
        {
            return;
        }

        if (false == m_bInit)
        {
            Init();
        }

        if (m_bMoveBackGround == true)
        {
            float DeltaTime = Time.deltaTime;

            // The near layer moves 0.5 per second, so going from 1 to 0 takes 2 seconds; the cloud
            // layer moves 0.15 per second and wraps by itself about every 6.7 seconds. The
            // texture's x offset runs from 0 toward -1 as the value falls.
            m_CurrentRotateAngle -= 0.5f * DeltaTime;
            m_CloudGroundRotateAngle -= 0.15f * DeltaTime;
            m_NearBackGroundObject.renderer.material.mainTextureOffset = new Vector2(-(1f - m_CurrentRotateAngle), -0.01f); 
            m_MidGroundObject.renderer.material.mainTextureOffset = new Vector2(-(1f - m_CloudGroundRotateAngle), 0f); 

            if (m_CloudGroundRotateAngle <= 0f)
            {
                m_CloudGroundRotateAngle = 1f;
            }

            // The near layer's loop ending stops the scroll and brings in the NPC whose ID the
            // spawn handler stored.
            if (m_CurrentRotateAngle <= 0f)
            {
                if (m_ShowLog)
                {
                    EditorLog.Log(LOG_SCOP, "OnUpdate: m_CurrentRotateAngle<=0");
                }
                m_CurrentRotateAngle = 1f;
                m_bMoveBackGround = false;

                m_PlayerAvatarManage.PlayAnimation("ALERT", true);

                // This comparison happens before the round counter is increased below, so
                // m_BossNumber is matched against the zero-based index of the NPC arriving now. On
                // the boss round the warning effect plays instead, and its end in OnFXFinished
                // asks for the question.
                if (m_BossNumber != m_CurrentRoundNumber)
                {
                    TrainManager.GetInstance().ShowQuestion();
                }
                else
                {
                    m_BossNumber = 99;
                    PlayBossUIFX("UI_WARNINGFXPrefab", "UI_WARNIGSoundPrefab");
                }

                // m_CurrentNpcDate must already exist, as OnGameStart creates it. A missing table
                // row logs and returns with the scroll already stopped.
                m_CurrentNpcDate.NpcTableDate = EntityLibrary.TableManager.GetNpc(m_WaitNpcDateID);

                if (m_CurrentNpcDate.NpcTableDate == null)
                {
                    PeldevioDebug.Error(LOG_SCOP, "OnUpdate: NpcTableDate null, id=" + m_WaitNpcDateID);
                    return;
                }

                m_CurrentNpcDate.CurrentHP = m_CurrentNpcDate.NpcTableDate.HP;

                if (m_ShowLog)
                {
                    EditorLog.Log(LOG_SCOP, "OnUpdate: curr npc id=" + m_CurrentNpcDate.NpcTableDate.NpcID);
                }

                m_NPCInfo.Update(m_CurrentNpcDate);

                // Example: a name "A_B" loads model "A" with face entry "A_B"; a name without '_'
                // uses the whole string for both.
                string[] TempNpcNames = m_NpcNameArray[m_CurrentRoundNumber].Split(new char[] { '_' });

                Dictionary<ElementCategoryKey, string> NewCategorys = new Dictionary<ElementCategoryKey, string>();
                NewCategorys.Add(ElementCategoryKey.ECK_FACE, m_NpcNameArray[m_CurrentRoundNumber]);

                m_NpcAvatarManage.ChangeAvatar(TempNpcNames[0], NewCategorys);
                m_NpcAvatarManage.m_CurrentAnimationKey = "ALERT";

                float Scal = m_NpcScalArray[m_CurrentRoundNumber];

                // Scale is reset to 1 before multiplying so the previous round's scale does not
                // compound.
                m_NpcAvatarManage.transform.localScale = new Vector3(1f, 1f, 1f);
                m_NpcAvatarManage.transform.localScale = m_NpcAvatarManage.transform.localScale * Scal;


                if (m_NPCInfo.IsHide())
                {
                    m_NPCInfo.OnShow();
                }

                // After this increment the counter equals the one-based round number shown on the
                // round panel.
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
                // While scrolling, the player runs and each info panel still shown is slid out;
                // the IsHide checks keep the hide tweens from restarting every frame.
                m_PlayerAvatarManage.PlayAnimation("RUN", true);

                if (false == m_RoundInfo.IsHide())
                {
                    m_RoundInfo.OnHide();
                }

                if (false == m_NPCInfo.IsHide())
                {
                    m_NPCInfo.OnHide();
                }

                if (false == m_PlayerInfo.IsHide())
                {
                    m_PlayerInfo.OnHide();
                }
            }
        }



        // Attack resolution waits until both event players have stopped. NPC death is tested
        // before player death; either plays the death effect and removes that avatar, and the
        // effect's end continues in OnFXFinished. If both are alive the next question is requested
        // and both return to ALERT.
        if (m_bBeginAttack == true && m_PlayerEventPlayer != null && m_NpcEventPlayer != null && false == m_NpcEventPlayer.IsPlaying() && false == m_PlayerEventPlayer.IsPlaying())
        {
            if (m_CurrentNpcDate.CurrentHP == 0)
            {
                PlayDie(TrainFightStage.AvatarType.Npc, "DIEFXPrefab");

                if (null != m_NpcAvatarManage)
                {
                    m_NpcAvatarManage.Leave();
                }

                m_bBeginAttack = false;
            }
            else if (m_usPlayerHp == 0)
            {
                PlayDie(TrainFightStage.AvatarType.Player, "DIEFXPrefab");

                if (null != m_PlayerAvatarManage)
                {
                    m_PlayerAvatarManage.Leave();
                }

                m_bBeginAttack = false;
            }
            else
            {
                PeldevioDebug.Log(LOG_SCOP, "Attack Finish");

                m_bBeginAttack = false;

                TrainManager.GetInstance().ShowQuestion();

                m_PlayerAvatarManage.PlayAnimation("ALERT", true);
                m_NpcAvatarManage.PlayAnimation("ALERT", true);
            }
        }
    }

    public void OnGUI()    
    {
    }

    #endregion

    public void OnLevelLoaded()
    {
        if (m_ShowLog)
        {
            EditorLog.Log(LOG_SCOP, "OnLevelLoaded");
        }
    }

    /// <summary>
    /// Builds the fight once the scene is loaded. Any early return leaves m_bInit false so OnUpdate
    /// calls it again next frame, and the lookups are guarded by null checks so a retry reuses what
    /// was already found.
    /// </summary>
    private void Init()
    {
        if (Application.isLoadingLevel)
        {
            return;
        }

        if (m_ShowLog)
        {
            EditorLog.Log(LOG_SCOP, "Init");
        }

        if (m_TownComponent == null)
        {
            if (m_ShowLog)
            {
                EditorLog.Error(LOG_SCOP, "Init: m_TownComponent=null");
            }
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
		    // The 3D UI prefab name comes from the map row read in OnEnter and is still empty if
		    // OnEnter returned before reading it.
		    m_Fighting3DUIGameObject = Game.OpenUI(m_3DUIPrefabName, true);
		}

        if (null == m_Fighting2DUIGameObject || null == m_Fighting3DUIGameObject)
        {
            return;
        }

        if (null == m_PlayerAnchorObject)
        {
            m_PlayerAnchorObject = GameObject.Find("PlayerAnchor");
        }

        if (null == m_NpcAnchorObject)
        {
            m_NpcAnchorObject = GameObject.Find("NpcAnchor");
        }

        if (null == m_PlayerPosAnchorObject)
        {
            m_PlayerPosAnchorObject = GameObject.Find("PlayerPosAnchor");
        }

        if (null == m_UIFXAnchor)
        {
            m_UIFXAnchor = GameObject.Find("UIFXAnchor");
        }

        if (null == m_NpcPosAnchorObject)
        {
            m_NpcPosAnchorObject = GameObject.Find("NpcPosAnchor");
        }

        if (null == m_NearBackGroundObject)
        {
            m_NearBackGroundObject = GameObject.Find("NearBackGround");
        }

        if (null == m_MidGroundObject)
        {
            m_MidGroundObject = GameObject.Find("MidGround");
        }

        // Runs once per fight: finds the sound parent, checks that the level and map rows exist,
        // then instantiates the music stored in m_SoundName under it and loops it.
        if (null == m_FightingSound)
        {
            m_FightingSound = GameObject.Find("FightingSound");

            uint _MapID = TrainManager.GetInstance().GetTrainFightMapID();
            uint _LevelID = TrainManager.GetInstance().GetTrainFightLevelID();

            _MapID = _MapID * 65536u + _LevelID;

            EntityLibrary.Level _LevelTable = EntityLibrary.TableManager.GetLevel(_MapID);
            if (_LevelTable == null)
            {
                return;
            }
            uint _NewMapID = _LevelTable.MapIndex;
            EntityLibrary.Map _MapTable = EntityLibrary.TableManager.GetMap(_NewMapID);
            if (_MapTable == null)
            {
                return;
            }

            UnityEngine.Object NewSound = BaseDataManager.GetInstance().GetSound(m_SoundName);

            GameObject NewSglSound = (GameObject)UnityEngine.Object.Instantiate(NewSound);

            if (NewSglSound && NewSglSound.GetComponent<AudioSource>())
            {
                NewSglSound.transform.parent = m_FightingSound.transform;
                NewSglSound.GetComponent<AudioSource>().loop = true;
                NewSglSound.GetComponent<AudioSource>().Play();
            }
        }

        // The end sound object is found once and stopped, so it stays silent during the fight.
        if (null == m_EndSound)
        {
            m_EndSound = GameObject.Find("EndSound");
            if (m_EndSound && m_EndSound.GetComponent<AudioSource>())
            {
                m_EndSound.GetComponent<AudioSource>().Stop();
            }
        }

        // The panel helpers look up their objects now that both UI roots are open.
        m_ScoreDate.Begin();
        m_DNotesDate.Begin();
        m_RoundInfo.Begin();
        m_PlayerInfo.Begin();
        m_NPCInfo.Begin();

        ushort QuestionAnswerTime = 0;
        {
            QuestionAnswerTime = EntityLibrary.TableManager.GetParameterData().QuestionAnswerTime1;
        }

        // One is added to the table's answer time before it sets the timer limit and the bar tween
        // delays; for example 20 becomes 21.
        QuestionAnswerTime += 1;

        m_QuestionsDate.Begin(QuestionAnswerTime);

        // Finish events of the match and sort widgets are routed to OnMatchAnswer and
        // OnSortAnswer; OnLeave removes the same handlers.
        if (m_QuestionsDate.m_MatchObject)
        {
            QuestionsMatch QM = m_QuestionsDate.m_MatchObject.GetComponent<QuestionsMatch>();
            if (QM)
            {
                QM.onOnMatchFinish += new QuestionsMatch.OnMatchFinish(OnMatchAnswer);
            }
        }

        if (m_QuestionsDate.m_SortObject)
        {
            QuestionsSort QS = m_QuestionsDate.m_SortObject.GetComponent<QuestionsSort>();
            if (QS)
            {
                QS.OnFinish += new QuestionsSort.QuestionsSortFinish(OnSortAnswer);
            }
        }

        // The NPC avatar and its event player are added only when the NPC anchor has no
        // AvatarManage yet.
        if (null == m_NpcAvatarManage && null == m_NpcAnchorObject.GetComponent("AvatarManage"))
        {
            m_NpcAvatarManage = m_NpcAnchorObject.AddComponent<AvatarManage>();
            m_NpcEventPlayer = m_NpcAnchorObject.AddComponent<AvatarEventPlayer>();
        }


        // The player is set up once; a null entity returns before m_bInit is set, so the rest of
        // Init runs again next frame.
        if (m_TownPlayerEntity == null)
        {
            Peldevio.Entity entity = m_TownComponent.GetPlayerEntity();        	
            if (null != entity)
            {
                EntityLibrary.TownPlayerEntity activeEntity = entity.CastTo<EntityLibrary.TownPlayerEntity>();
                if (null != activeEntity)
                {
                    m_TownPlayerEntity = activeEntity;
                    m_PlayerInfo.Update(m_TownPlayerEntity);
                    m_QuestionsDate.UpdateFunctionButton(m_TownPlayerEntity);
                }
            }
            else
            {
                return;
            }

            if (null == m_PlayerAvatarManage && null != m_TownPlayerEntity)
            {
                if (null == m_PlayerAnchorObject.GetComponent("AvatarManage"))
                {
                    m_PlayerAvatarManage = m_PlayerAnchorObject.AddComponent<AvatarManage>();
                    m_PlayerEventPlayer = m_PlayerAnchorObject.AddComponent<AvatarEventPlayer>();
                }

                // Read back with GetComponent, so an AvatarManage already on the anchor is reused
                // when none was added above.
                m_PlayerAvatarManage = m_PlayerAnchorObject.GetComponent<AvatarManage>();
                m_PlayerAvatarManage.ChangeAvatar(m_TownPlayerEntity);
                m_PlayerAvatarManage.m_CurrentAnimationKey = "ALERT";
            }
        }

        // Each side's event player gets the other side's avatar as its target, and only once all
        // four components exist.
        if (null != m_PlayerEventPlayer && null != m_NpcEventPlayer && null != m_PlayerAvatarManage && null != m_NpcAvatarManage)
        {
            m_PlayerEventPlayer.AddTarget(m_NpcAvatarManage);
            m_NpcEventPlayer.AddTarget(m_PlayerAvatarManage);
        }

        // TrainManager's question timer is enabled only after everything above has been set up.
        m_bInit = true;

        TrainManager.GetInstance().EnableShowQuestionTimer();
    }

    /// <summary>
    /// Both sides share m_DieFxID, so only the latest death effect is tracked; the death branch in
    /// OnFXFinished checks NPC HP to tell which side died.
    /// </summary>
    public void PlayDie(AvatarType AType, string FXName)
    {
        if (AType == AvatarType.Player)
        {
            FX.FXEnvironmentSensor EvnSensor = new FX.FXEnvironmentSensor();
            EvnSensor.SourceGameObject = m_PlayerPosAnchorObject;
            FX.FXManager.GetInstance().PlayFX(EvnSensor, FXName, ref m_DieFxID);
        }
        else
        {
            FX.FXEnvironmentSensor EvnSensor = new FX.FXEnvironmentSensor();
            EvnSensor.SourceGameObject = m_NpcPosAnchorObject;
            FX.FXManager.GetInstance().PlayFX(EvnSensor, FXName, ref m_DieFxID);
        }
    }

    /// <summary>
    /// End effects are placed on the UI camera and tracked by m_EndFxID; their end shows the score
    /// panel and the evaluation effects.
    /// </summary>
    public void PlayGameEndUIFX(string FxName, string AudioName)
    {
        FX.FXEnvironmentSensor EvnSensor = new FX.FXEnvironmentSensor();
        EvnSensor.SourceGameObject = UI.UIManager.GetUICamera();
        EvnSensor.AudioName = AudioName;
        FX.FXManager.GetInstance().PlayFX(EvnSensor, FxName, ref m_EndFxID);
    }

    /// <summary>
    /// Plays without storing an ID, so none of the OnFXFinished branches is tied to these effects.
    /// </summary>
    public void PlayEvaluateUIFX(string FxName, string AudioName)
    {
        FX.FXEnvironmentSensor EvnSensor = new FX.FXEnvironmentSensor();
        EvnSensor.SourceGameObject = UI.UIManager.GetUICamera();
        EvnSensor.AudioName = AudioName;
        FX.FXManager.GetInstance().PlayFX(EvnSensor, FxName);
    }

    /// <summary>
    /// The boss warning is tracked by m_PlayBossFxID, whose end in OnFXFinished requests the
    /// question held back in OnUpdate.
    /// </summary>
    public void PlayBossUIFX(string FxName, string AudioName)
    {
        FX.FXEnvironmentSensor EvnSensor = new FX.FXEnvironmentSensor();
        EvnSensor.SourceGameObject = UI.UIManager.GetUICamera();
        EvnSensor.AudioName = AudioName;
        FX.FXManager.GetInstance().PlayFX(EvnSensor, FxName, ref m_PlayBossFxID);
    }

    /// <summary>
    /// Right and wrong answer effects; when the one stored in m_PlayUIFxID ends, OnFXFinished
    /// starts the attack animation.
    /// </summary>
    public void PlayUIFX(string FxName, string AudioName)
    {
        FX.FXEnvironmentSensor EvnSensor = new FX.FXEnvironmentSensor();
        EvnSensor.SourceGameObject = UI.UIManager.GetUICamera();
        EvnSensor.AudioName = AudioName;
        FX.FXManager.GetInstance().PlayFX(EvnSensor, FxName, ref m_PlayUIFxID);
    }

    #region IGameStage 成员

    /// <summary>
    /// Ignored while TrainManager is disabled. If TrainManager is waiting for the fight-finish
    /// flag, the flag is set and m_bFightFinish raised; in either case the stage then returns to
    /// town.
    /// </summary>
    public void OnOKButton()
    {
        if (!TrainManager.GetInstance().IsEnable())
        {
            return;
        }

	    if (CTrainCommand.EProgramFlagType.EPFT_FIGHT_FINISH == TrainManager.GetInstance().GetCurrentWaitProgramFlag())
	    {
		    TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_FIGHT_FINISH);
		    TrainManager.GetInstance().m_bFightFinish = true;
	    }

        OnLeaveFighting();
    }

    public void OnLeaveFighting()
    {
        // Tells the level select screen it is entered from a fight before switching to the town
        // stage.
        LevelStage.GetStage().LevelSelectUIType = LevelSelect.ELevelSelectUIType.ELSUT_FIGHT_BACK;
        Game.GetInstance().ChangeStage(TownStage.GetStage());
    }

    #endregion

    #region IGameStage 成员


    /// <summary>
    /// Creates the NPC record that the spawn handlers, the damage handlers and OnUpdate write into;
    /// the spawn handlers log an error and stop while it is null.
    /// </summary>
    public void OnGameStart()
    {
        m_CurrentNpcDate = new NpcDate();
    }

    public void OnGameOver()
    {
    }

    /// <summary>
    /// Clears the question panels and stores the NPC ID. Only the first NPC is set up here; later
    /// ones are set up by OnUpdate when the scroll that follows an NPC death ends, reading the
    /// stored ID. The setup matches the one in OnUpdate: load row, fill HP, update panel, swap
    /// model and face, apply scale, show panel, advance the round.
    /// </summary>
    public void SpawnTrainNpc(ushort NpcID)
    {
        PeldevioDebug.Log(LOG_SCOP, "SpawnTrainNpc");

        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();

        m_WaitNpcDateID = NpcID;

        if (m_CurrentRoundNumber == 0)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "SpawnTrainNpc: GetNpc, id=" + m_WaitNpcDateID);
            }
            if (m_CurrentNpcDate == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "SpawnTrainNpc: m_CurrentNpcDate == null");
                return;
            }

            m_CurrentNpcDate.NpcTableDate = EntityLibrary.TableManager.GetNpc(m_WaitNpcDateID);

            if (m_CurrentNpcDate.NpcTableDate == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "SpawnTrainNpc: NpcTableDate null, id=" + m_WaitNpcDateID);
                return;
            }

            m_CurrentNpcDate.CurrentHP = m_CurrentNpcDate.NpcTableDate.HP;

            if (m_ShowLog)
            {
                EditorLog.Log(LOG_SCOP, "SpawnTrainNpc: curr npc id=" + m_CurrentNpcDate.NpcTableDate.NpcID);
            }

            m_NPCInfo.Update(m_CurrentNpcDate);

            string[] TempNpcNames = m_NpcNameArray[m_CurrentRoundNumber].Split(new char[] { '_' });

            Dictionary<ElementCategoryKey, string> NewCategorys = new Dictionary<ElementCategoryKey, string>();
            NewCategorys.Add(ElementCategoryKey.ECK_FACE, m_NpcNameArray[m_CurrentRoundNumber]);

            m_NpcAvatarManage.ChangeAvatar(TempNpcNames[0], NewCategorys);
            m_NpcAvatarManage.m_CurrentAnimationKey = "ALERT";

            float Scal = m_NpcScalArray[m_CurrentRoundNumber];

            m_NpcAvatarManage.transform.localScale = new Vector3(1f, 1f, 1f);
            m_NpcAvatarManage.transform.localScale = m_NpcAvatarManage.transform.localScale * Scal;


            if (m_NPCInfo.IsHide())
            {
                m_NPCInfo.OnShow();
            }

            m_CurrentRoundNumber++;
        }
    }

    /// <summary>
    /// Same as SpawnTrainNpc, taking the NPC ID from a GameNotifySpawnNpcEvent.
    /// </summary>
    public void OnSpawnNpcEvent(Peldevio.EntityEvent Evt)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnSpawnNpcEvent");

        EntityLibrary.GameNotifySpawnNpcEvent TempEvt = Evt.CastTo<EntityLibrary.GameNotifySpawnNpcEvent>();

        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();

        m_WaitNpcDateID = TempEvt.NpcID;

        if (m_CurrentRoundNumber == 0)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnSpawnNpcEvent: GetNpc, id=" + m_WaitNpcDateID);
            }
            if (m_CurrentNpcDate == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "OnSpawnNpcEvent: m_CurrentNpcDate == null");
                return;
            }

            m_CurrentNpcDate.NpcTableDate = EntityLibrary.TableManager.GetNpc(m_WaitNpcDateID);

            if (m_CurrentNpcDate.NpcTableDate == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "OnSpawnNpcEvent: NpcTableDate null, id=" + m_WaitNpcDateID);
                return;
            }

            m_CurrentNpcDate.CurrentHP = m_CurrentNpcDate.NpcTableDate.HP;

            if (m_ShowLog)
            {
                EditorLog.Log(LOG_SCOP, "OnSpawnNpcEvent: curr npc id=" + m_CurrentNpcDate.NpcTableDate.NpcID);
            }

            m_NPCInfo.Update(m_CurrentNpcDate);

            string[] TempNpcNames = m_NpcNameArray[m_CurrentRoundNumber].Split(new char[] { '_' });

            Dictionary<ElementCategoryKey, string> NewCategorys = new Dictionary<ElementCategoryKey, string>();
            NewCategorys.Add(ElementCategoryKey.ECK_FACE, m_NpcNameArray[m_CurrentRoundNumber]);

            m_NpcAvatarManage.ChangeAvatar(TempNpcNames[0], NewCategorys);
            m_NpcAvatarManage.m_CurrentAnimationKey = "ALERT";

            float Scal = m_NpcScalArray[m_CurrentRoundNumber];

            m_NpcAvatarManage.transform.localScale = new Vector3(1f, 1f, 1f);
            m_NpcAvatarManage.transform.localScale = m_NpcAvatarManage.transform.localScale * Scal;


            if (m_NPCInfo.IsHide())
            {
                m_NPCInfo.OnShow();
            }

            m_CurrentRoundNumber++;
        }
    }

    /// <summary>
    /// Counts the question, refreshes the round panel and shows question and answers. Text goes
    /// through StringFunction.ReplaceNewLineChar and the answers are written back into the list, so
    /// the caller's AnswerList is changed. Codes 0 to 3 map to TrueFalse, Multiple, Match and Sort;
    /// code 4 only logs, and any other code shows the question text with no answer panel.
    /// </summary>
    public void ShowTrainQuestion(byte QuestType, string sQuestionText, ArrayList AnswerList)
    {
        PeldevioDebug.Log(LOG_SCOP, "ShowTrainQuestion");

        m_CurrentQuestNumber++;
        // OnShow plays the round panel's show tween on every question, not only when the panel
        // counts as hidden.
        m_RoundInfo.OnShow(m_CurrentRoundNumber, m_NpcNameArray.Count, m_CurrentQuestNumber, m_MaxQuestNumber);
        string newQuestionText = StringFunction.ReplaceNewLineChar(sQuestionText);
        for (int i = 0; i < AnswerList.Count; i++)
        {
            AnswerList[i] = StringFunction.ReplaceNewLineChar((string)AnswerList[i]);
        }
        m_QuestionsDate.OnShowQuestionsInfo(newQuestionText);

        switch (QuestType)
        {
            case 0://QTT_TRUEFALSE
                m_QuestionsDate.OnShowAnswer(AnswerType.TrueFalse, AnswerList);
                break;
            case 1://QTT_4CHOICE1
                m_QuestionsDate.OnShowAnswer(AnswerType.Multiple, AnswerList);
                break;
            case 2://QTT_MATCH 配对题
                m_QuestionsDate.OnShowAnswer(AnswerType.Match, AnswerList);
                break;
            case 3://QTT_ORDER 排序题
                m_QuestionsDate.OnShowAnswer(AnswerType.Sort, AnswerList);
                break;
            case 4://QTT_COUNT
                PeldevioDebug.Log(LOG_SCOP, "ShowTrainQuestion Fail");
                break;
        }
    }

    /// <summary>
    /// Event form of ShowTrainQuestion; it rewrites the event's Question and AnswerList in place
    /// before showing them.
    /// </summary>
    public void OnQuestionEvent(Peldevio.EntityEvent Evt)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnQuestionEvent");

        m_CurrentQuestNumber++;
        m_RoundInfo.OnShow(m_CurrentRoundNumber, m_NpcNameArray.Count, m_CurrentQuestNumber, m_MaxQuestNumber);

        EntityLibrary.GameNotifyQuestionEvent TempEvt = Evt.CastTo<EntityLibrary.GameNotifyQuestionEvent>();
        TempEvt.Question = StringFunction.ReplaceNewLineChar(TempEvt.Question);
        for (int i = 0; i < TempEvt.AnswerList.Count; i++)
        {
            TempEvt.AnswerList[i] = StringFunction.ReplaceNewLineChar((string)TempEvt.AnswerList[i]);
        }
        m_QuestionsDate.OnShowQuestionsInfo(TempEvt.Question);

        switch (TempEvt.QuestType)
        {
            case 0://QTT_TRUEFALSE
                m_QuestionsDate.OnShowAnswer(AnswerType.TrueFalse, TempEvt.AnswerList);
                break;
            case 1://QTT_4CHOICE1
                m_QuestionsDate.OnShowAnswer(AnswerType.Multiple, TempEvt.AnswerList);
                break;
            case 2://QTT_MATCH 配对题
                m_QuestionsDate.OnShowAnswer(AnswerType.Match, TempEvt.AnswerList);
                break;
            case 3://QTT_ORDER 排序题
                m_QuestionsDate.OnShowAnswer(AnswerType.Sort, TempEvt.AnswerList);
                break;
            case 4://QTT_COUNT
                PeldevioDebug.Log(LOG_SCOP, "OnQuestionEvent Fail");
                break;
        }
    }

    /// <summary>
    /// Applies damage to the NPC or the player, then plays the right or wrong effect; the attack
    /// animation and panel refresh follow when that effect ends in OnFXFinished. HP stops at 0: NPC
    /// HP 50 hit for 80 becomes 0, and player HP 275 hit for 40 becomes 235.
    /// </summary>
    public void ShowTrainDamage(bool bToNpc, bool bCritical, uint unValue)
    {
        if (m_ShowLog)
        {
            EditorLog.Log(LOG_SCOP, "ShowTrainDamage: bToNpc=" + bToNpc + ", bCritical=" + bCritical + ", unValue=" + unValue);
        }

        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();

        m_bAttackToNpc = bToNpc;
        m_bSkill = bCritical;

        if (m_bSkill == true)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnDamageEvent Critical");
        }

        if (true == bToNpc)
        {
            if (m_CurrentNpcDate.CurrentHP >= unValue)
            {
                m_CurrentNpcDate.CurrentHP -= unValue;
            }
            else
            {
                m_CurrentNpcDate.CurrentHP = 0;
            }

            PlayUIFX("UI_QRIGHTFXPrefab", "UI_QRIGHTSoundPrefab");
        }
        else
        {
            // unValue is converted to ushort before it is compared with the 16-bit player HP.
            if (m_usPlayerHp > (ushort)unValue)
            {
                m_usPlayerHp -= (ushort)unValue;
            }
            else
            {
                m_usPlayerHp = 0;
            }

            PlayUIFX("UI_QWRONGFXPrefab", "UI_QWRONGSoundPrefab");
        }
    }

    /// <summary>
    /// Event form of ShowTrainDamage: hides the question panels, stores direction and critical
    /// flag, lowers NPC HP with the same clamp and plays the matching effect.
    /// </summary>
    public void OnDamageEvent(Peldevio.EntityEvent Evt)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnDamageEvent");

        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();

        EntityLibrary.GameNotifyDamageEvent TempEvt = Evt.CastTo<EntityLibrary.GameNotifyDamageEvent>();

        m_bAttackToNpc = TempEvt.ToNpc;
        m_bSkill = TempEvt.Critical;

        if (m_bSkill == true)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnDamageEvent Critical");
        }

        if (true == TempEvt.ToNpc)
        {
            if (m_CurrentNpcDate.CurrentHP >= TempEvt.Value)
            {
                m_CurrentNpcDate.CurrentHP -= TempEvt.Value;
            }
            else
            {
                m_CurrentNpcDate.CurrentHP = 0;
            }

            PlayUIFX("UI_QRIGHTFXPrefab", "UI_QRIGHTSoundPrefab");
        }
        else
        {
            PlayUIFX("UI_QWRONGFXPrefab", "UI_QWRONGSoundPrefab");
        }
    }

    /// <summary>
    /// Fills the score panel and stores the rank. When every question has been asked and neither
    /// side is at 0 HP, the lose effect is played here; otherwise the death effect's end plays win
    /// or lose once m_EndRank is set, so this event has to arrive before that effect ends.
    /// </summary>
    public void OnScoreEvent(Peldevio.EntityEvent Evt)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnScoreEvent");

        EntityLibrary.GameNotifyScoreEvent TempEvt = Evt.CastTo<EntityLibrary.GameNotifyScoreEvent>();

        m_ScoreDate.OnSetEndInfoData(TempEvt);
        m_EndRank = TempEvt.Rank;

        if (m_CurrentQuestNumber == m_MaxQuestNumber && m_CurrentNpcDate.CurrentHP != 0 && m_usPlayerHp != 0)
        {
            PlayGameEndUIFX("UI_LOSEFXPrefab", "UI_LOSESoundPrefab");
        }
    }

    public void OnReviveCostEvent(Peldevio.EntityEvent Evt)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnReviveCostEvent");
    }

    public void OnReviveEvent(Peldevio.EntityEvent Evt)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnReviveEvent");
    }

    /// <summary>
    /// On success refreshes the player panel and item buttons from the cached entity; the null
    /// checks cover a call before Init or after Release.
    /// </summary>
    public void OnUseFunctionResultEvent(bool Success)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnUseFunctionResultEvent");

        if (Success)
        {
	        if (m_QuestionsDate != null && m_PlayerInfo != null && m_TownPlayerEntity != null)
	        {
                m_PlayerInfo.Update(m_TownPlayerEntity);
                m_QuestionsDate.UpdateFunctionButton(m_TownPlayerEntity);
            }
        }

    }

    /// <summary>
    /// Function code 4 restarts the countdown: the timer is zeroed and enabled, and both bar tweens
    /// are switched off and on with alpha set to 1 and color starting from white. Any other code,
    /// or a failed cast, changes nothing.
    /// </summary>
    public void OnTriggerFunctionEvent(Peldevio.EntityEvent Evt)
    {
        PeldevioDebug.Log(LOG_SCOP, "OnTriggerFunctionEvent");

        EntityLibrary.GameNotifyTriggerFunctionEvent TempEvt = Evt.CastTo<EntityLibrary.GameNotifyTriggerFunctionEvent>();

        if (TempEvt != null)
        {
            if (TempEvt.Function == 4)
            {
                m_QuestionsDate.m_QuestionsProgressBarTimer.m_Timer = 0f;
                m_QuestionsDate.m_QuestionsProgressBarTimer.Enable = true;

                if (m_QuestionsDate.m_QuestionsProgressBarTweenAlpha)
                {
                    m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.enabled = false;
                    m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.enabled = true;
                    m_QuestionsDate.m_QuestionsProgressBarTweenAlpha.alpha = 1f;

                }

                if (m_QuestionsDate.m_QuestionsProgressBarTweenColor)
                {
                    m_QuestionsDate.m_QuestionsProgressBarTweenColor.enabled = false;
                    m_QuestionsDate.m_QuestionsProgressBarTweenColor.enabled = true;
                    m_QuestionsDate.m_QuestionsProgressBarTweenColor.from = Color.white;
                }

            }
        }
    }

    /// <summary>
    /// Every answer handler hides the question panels first and then forwards the choice to
    /// TrainManager.
    /// </summary>
    public void OnSortAnswer(ushort Answer)
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().AnswerSort(Answer);
    }

    public void OnMatchAnswer(ushort Answer)
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().AnswerMatch(Answer);
    }

    /// <summary>
    /// Answer buttons 1 to 4 map to the four choices; the Yes and No handlers below go to
    /// AnswerYesNo instead.
    /// </summary>
    public void OnAnswer1()
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().Answer4Choice1(TrainManager.EAnswer4Choice1.EAC_1);
    }

    public void OnAnswer2()
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().Answer4Choice1(TrainManager.EAnswer4Choice1.EAC_2);
    }

    public void OnAnswer3()
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().Answer4Choice1(TrainManager.EAnswer4Choice1.EAC_3);
    }

    public void OnAnswer4()
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().Answer4Choice1(TrainManager.EAnswer4Choice1.EAC_4);
    }

    public void OnNoButton()
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().AnswerYesNo(TrainManager.EAnswerYesNo.EAYN_NO);
    }

    public void OnYesButton()
    {
        m_QuestionsDate.OnHideAnswer();
        m_QuestionsDate.OnHideQuestionsInfo();
        TrainManager.GetInstance().AnswerYesNo(TrainManager.EAnswerYesNo.EAYN_YES);
    }

    public void OnFunctionButton1()
    {
    }

    public void OnFunctionButton2()
    {
    }

    public void OnFunctionButton3()
    {
    }

    /// <summary>
    /// Dispatches on which tracked effect ended. Each stored ID is tested for being nonzero, so an
    /// end notice with ID 0 matches no branch.
    /// </summary>
    public void OnFXFinished(int ID)
    {
        if (0 != m_PlayUIFxID && m_PlayUIFxID == ID)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnFXFinished: m_PlayUIFxID");
            }

            m_PlayUIFxID = 0;

            // Right answer: the player's attack key is its AT01 body element, with "_SKILL"
            // appended on a critical. The NPC panel is refreshed here so the lowered HP appears as
            // the attack plays.
            if (true == m_bAttackToNpc)
            {
                string TempStr = m_PlayerAvatarManage.GetBodyKey(ElementCategoryKey.ECK_AT01);

                if (m_bSkill)
                {
                    TempStr += "_SKILL";
                }

                m_PlayerEventPlayer.Trigger(TempStr);

                if (m_ShowLog)
                {
                    EditorLog.Log(LOG_SCOP, "OnFXFinished: curr npc id=" + m_CurrentNpcDate.NpcTableDate.NpcID);
                }

                m_NPCInfo.Update(m_CurrentNpcDate);

                // OnUpdate picks this up once both event players have stopped.
                m_bBeginAttack = true;

                PeldevioDebug.Log(LOG_SCOP, "Attack Begin");
            }
            else
            {
                // Wrong answer: the NPC plays ATTACK or SKILL and the player panel shows the
                // lowered static HP.
                string TempStr = "ATTACK";

                if (m_bSkill)
                {
                    TempStr = "SKILL";
                }

                m_NpcEventPlayer.Trigger(TempStr);

                m_PlayerInfo.Update(m_TownPlayerEntity);

                m_bBeginAttack = true;

                PeldevioDebug.Log(LOG_SCOP, "Attack Begin");
            }
        }
        else if (0 != m_DieFxID && m_DieFxID == ID)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnFXFinished: m_DieFxID");
            }

            m_DieFxID = 0;

            // With the result known, a death ends the fight: NPC HP at 0 plays the win effect,
            // otherwise the lose effect; its end is handled by the m_EndFxID branch.
            if (0 != m_EndRank)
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
                if (m_ShowLog)
                {
                    PeldevioDebug.Log(LOG_SCOP, "OnFXFinished: NPC HP");
                }

                // More names than rounds started means another NPC follows, so the scroll starts
                // and OnUpdate brings it in when it ends. Example: 3 names after round 2 gives 3 >
                // 2 and scrolls; after round 3 it does not.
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
        }
        else if (0 != m_PlayBossFxID && m_PlayBossFxID == ID)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnFXFinished: m_PlayBossFxID");
            }


            // The boss warning has finished, so the question held back in OnUpdate is requested
            // now.
            TrainManager.GetInstance().ShowQuestion();


            m_PlayBossFxID = 0;
        }
        else if (0 != m_EndFxID && m_EndFxID == ID)
        {
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "OnFXFinished: m_EndFxID");
            }

            // Clears the end ID, swaps the fight panels for the score panel and plays a random
            // evaluation effect for the rank.
            m_EndFxID = 0;

            m_RoundInfo.OnHide();
            m_NPCInfo.OnHide();
            m_PlayerInfo.OnHide();
            m_QuestionsDate.OnHideAnswer();
            m_QuestionsDate.OnHideQuestionsInfo();
            m_ScoreDate.OnShowEndInfo();

            List<string> AllFx = new List<string>();

            // Collects FX1 to FX10 from every evaluation row whose Index equals the stored rank.
            foreach (EntityLibrary.UIEvaluate ValueUIEvaluate in EntityLibrary.TableManager.GetUIEvaluateTable().m_Container.Values)
            {
                if (ValueUIEvaluate.Index == m_EndRank)
                {
                    AllFx.Add(ValueUIEvaluate.FX1);
                    AllFx.Add(ValueUIEvaluate.FX2);
                    AllFx.Add(ValueUIEvaluate.FX3);
                    AllFx.Add(ValueUIEvaluate.FX4);
                    AllFx.Add(ValueUIEvaluate.FX5);
                    AllFx.Add(ValueUIEvaluate.FX6);
                    AllFx.Add(ValueUIEvaluate.FX7);
                    AllFx.Add(ValueUIEvaluate.FX8);
                    AllFx.Add(ValueUIEvaluate.FX9);
                    AllFx.Add(ValueUIEvaluate.FX10);
                }
            }

            string TempSoundName = string.Empty;

            // Ranks 1 to 4 each get their own sound; any other rank leaves the sound name empty.
            switch (m_EndRank)
            {
                case 1:
                    TempSoundName = "UI_TCSoundPrefab";
                    break;
                case 2:
                    TempSoundName = "UI_TBSoundPrefab";
                    break;
                case 3:
                    TempSoundName = "UI_TASoundPrefab";
                    break;
                case 4:
                    TempSoundName = "UI_TSSoundPrefab";
                    break;
                default:
                    break;
            }

            System.Random rd = new System.Random();

            // Next(0, 10) returns 0 to 9, so only the first ten names collected, those of the
            // first matching row, can be picked.
            int Num = rd.Next(0, 10);

            PlayEvaluateUIFX(AllFx[Num], TempSoundName);

            // Ranks 1 and 4 add a background effect; other ranks do not.
            switch (m_EndRank)
            {
                case 1:
                    PlayEvaluateUIFX("UI_TCBGFXPrefab", string.Empty);
                    break;
                case 4:
                    PlayEvaluateUIFX("UI_TSBGFXPrefab", string.Empty);
                    break;
                default:
                    break;
            }

            // The rank is cleared so a later death effect does not play win or lose again, and
            // TrainManager is told the score screen is ready.
            m_EndRank = 0;

            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_FIGHT_SCORE_OK_READY);
        }
    }

    /// <summary>
    /// Ends the player after an animation whose name contains "HIT" when HP is 0; the test is a
    /// substring match on the animation name.
    /// </summary>
    private void OnPlayerAnimationEndEvent(string AvatarName, string AnimationName)
    {
        if (AnimationName.Contains("HIT") && m_usPlayerHp == 0)
        {
            PlayDie(AvatarType.Player, "DIEFXPrefab");

            if (null != m_PlayerAvatarManage)
            {
                m_PlayerAvatarManage.Leave();
            }

            return;
        }
    }

    /// <summary>
    /// Same as the player version for the NPC: an animation containing "HIT" with NPC HP at 0 plays
    /// the death effect and removes the avatar.
    /// </summary>
    private void OnNpcAnimationEndEvent(string AvatarName, string AnimationName)
    {
        if (AnimationName.Contains("HIT") && m_CurrentNpcDate.CurrentHP == 0)
        {
            PlayDie(AvatarType.Npc, "DIEFXPrefab");

            if (null != m_NpcAvatarManage)
            {
                m_NpcAvatarManage.Leave();
            }

            return;
        }
    }

    #endregion
}
