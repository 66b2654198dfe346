/*
 * A serializable record for one step of a scripted training sequence. The step has a command code
 * and four generic argument slots: a script name, a text value, an integer and a float. The nested
 * enums define the command codes, the break kinds and the program flag ids. The flag enum uses
 * BEGIN/END aliases to mark where each group of flags starts and ends.
 */
using System;

[Serializable]
public class CTrainCommand
{
    /// <summary>
    /// Codes come in numbered blocks that each start at an explicit value, so adding a member to
    /// one block does not shift the others. For example, ETT_WAIT_CLICK_SCREEN is 202 and
    /// ETT_SHOW_TEXT is 303.
    /// </summary>
    public enum ETrainType
    {
        ETT_FINISH_TRAIN = 0,
        ETT_EXEC_FUNCTION,
        ETT_BREAK_POINT,

        ETT_WAIT_TIMER = 201,
        ETT_WAIT_CLICK_SCREEN,
        ETT_WAIT,
        ETT_WAIT_PROGRAM_FLAG,
        ETT_SHOW_BLOCK_INPUT_BOARD,
        ETT_HIDE_BLOCK_INPUT_BOARD,
        ETT_WAIT_PROGRAM_FLAG_IF,
        ETT_ALLOW_DRAG_TOWN_UI,
        ETT_STOP_DRAG_TOWN_UI,

        ETT_SHOW_MESSAGE = 301,
        ETT_HIDE_MESSAGE,
        ETT_SHOW_TEXT,
        ETT_HIDE_TEXT,
        ETT_SHOW_LIGHT_FRAME,
        ETT_HIDE_LIGHT_FRAME,
        ETT_SHOW_ELF_FLY,
        ETT_HIDE_ELF_FLY,
        ETT_SHOW_ARROW,
        ETT_HIDE_ARROW,
        ETT_SHOW_BLACK_BOARD,
        ETT_HIDE_BLACK_BOARD,


        ETT_HIDE_ALL_EFFECT = 401,

        ETT_SET_QUESTION_ID_1 = 1000,
        ETT_SET_QUESTION_ID_2,
        ETT_SET_QUESTION_ID_3,
        ETT_SET_QUESTION_ID_4,
        ETT_SET_QUESTION_ID_5,

        ETT_SET_NPC_ID_1 = 1100,
        ETT_SET_NPC_ID_2,
        ETT_SET_NPC_ID_3,
        ETT_SET_NPC_ID_4,
        ETT_SET_NPC_ID_5,

        ETT_SET_RESULT_RANK = 1200,
        ETT_SET_RESULT_PASSTIME,
        ETT_SET_RESULT_SCORE,
        ETT_SET_RESULT_EXP,
        ETT_SET_RESULT_MONEY,
        ETT_SET_RESULT_ITEM_ID1,
        ETT_SET_RESULT_ITEM_ID2,

        /// <summary>
        /// This follows ETT_SET_RESULT_ITEM_ID2 (1206), so its value is 1207 and not a count of
        /// members.
        /// </summary>
        ETT_MAX,
    };

    public enum EBreakType
    {
        EBT_PLAYER = 0,
        EBT_SOCIETY,
        EBT_MAX,
    }

    /// <summary>
    /// Several names share a value, such as EPFT_BEGIN_INIT with EPFT_START_TRAIN at 0, so ToString
    /// on such a value may return either name.
    /// </summary>
    public enum EProgramFlagType
    {
        EPFT_START_TRAIN = 0,
        EPFT_CLICK_GIFT,
        EPFT_BEGIN_INIT = 0,
        EPFT_END_INIT = 1,

        EPFT_CLICK_ADVENTURE = 100,
        EPFT_SLIDE_CHAPTER,
        EPFT_CLICK_CHAPTER,
        EPFT_CLICK_LEVEL,
        EPFT_CLICK_SUB_LEVEL,
        EPFT_CLICK_DIFFICULT_NEW = 104,
        EPFT_CLICK_DIFFICULT = 105,
        EPFT_BEGIN_ADVENTURE = 100,
        EPFT_END_ADVENTURE = 105,
        EPFT_END_ADVENTURE_NEW = 104,
        /// <summary>
        /// These flags number themselves upward from 200, and EPFT_GIVE_ITEM_2 lands on 225 to
        /// match EPFT_END_FIGHT. Inserting a member here moves every later flag, so the end marker
        /// would need updating.
        /// </summary>
        EPFT_Q1_READY = 200,
        EPFT_Q1_ANSWER_RIGHT,
        EPFT_Q2_READY,
        EPFT_Q2_ANSWER_WRONG,
        EPFT_Q3_READY,
        EPFT_Q3_ANSWER_RIGHT,
        EPFT_Q4_READY,
        EPFT_Q4_ANSWER_L1,
        EPFT_Q4_ANSWER_R1,
        EPFT_Q4_ANSWER_L2,
        EPFT_Q4_ANSWER_R2,
        EPFT_Q4_ANSWER_L3,
        EPFT_Q4_ANSWER_R3,
        EPFT_Q4_ANSWER_L4,
        EPFT_Q4_ANSWER_R4,
        EPFT_Q4_ANSWER_RIGHT,
        EPFT_Q5_READY,
        EPFT_Q5_ANSWER_1,
        EPFT_Q5_ANSWER_2,
        EPFT_Q5_ANSWER_3,
        EPFT_Q5_ANSWER_4,
        EPFT_Q5_ANSWER_RIGHT,
        EPFT_FIGHT_SCORE_OK_READY,
        EPFT_FIGHT_FINISH,
        EPFT_GIVE_ITEM_1,
        EPFT_GIVE_ITEM_2,
        EPFT_BEGIN_FIGHT = 200,
        EPFT_END_FIGHT = 225,
        EPFT_SLIDE_PLAYER = 300,
        EPFT_CLICK_PLAYER = 301,
        EPFT_BEGIN_PLAYER = 300,
        EPFT_END_PLAYER = 301,
        EPFT_EQUIP_UI_READY = 400,
        EPFT_CLICK_WEAPON_PAGE = 401,
        EPFT_CLICK_WEAPON_OF_ITEM = 402,
        EPFT_CLICK_WEAPON_OF_EQUIP = 403,
        EPFT_BEGIN_EQUIP = 400,
        EPFT_END_EQUIP = 403,
        EPFT_CLICK_ITEM_PAGE = 500,
        EPFT_CLICK_POTION_OF_ITEM = 501,
        EPFT_CLICK_FIGHT_ITEM = 502,
        EPFT_SHOW_ITEM_TIP = 503,
        EPFT_HIDE_ITEM_TIP = 504,
        EPFT_CLICK_EXIT_OF_EQUIP_UI = 505,
        EPFT_BEGIN_ITEM = 500,
        EPFT_END_ITEM = 505,
        /// <summary>
        /// Each of these groups has a single flag, so its BEGIN and END markers are both equal to
        /// that flag.
        /// </summary>
        EPFT_SLIDE_SOCIETY = 600,
        EPFT_BEGIN_SOCIETY = 600,
        EPFT_END_SOCIETY = 600,
        EPFT_SLIDE_HONOR = 700,
        EPFT_BEGIN_HONOR = 700,
        EPFT_END_HONOR = 700,
        EPFT_SLIDE_SYSTEM = 800,
        EPFT_BEGIN_SYSTEM = 800,
        EPFT_END_SYSTEM = 800,
        EPFT_SLIDE_ADV_GIFT = 900,
        EPFT_BEGIN_GIFT = 900,
        EPFT_END_GIFT = 900,
        EPFT_FINISH_TRAIN = 1000,
        EPFT_TEST = 1001,
        EPFT_MAX = 1002,
    };

    public string ScriptName;
    /// <summary>
    /// An unset record reads as ETT_FINISH_TRAIN, because an enum field defaults to 0.
    /// </summary>
    public ETrainType TrainType;
    public string TextArgu1;
    public Int32 Argu1;
    public Single FloatArgu1;
}
