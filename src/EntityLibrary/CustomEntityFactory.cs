/*
 * Declares the shared codes for the game's entity messages: event ids for chat, game, mail, match,
 * rank, society and town traffic, plus the enums and plain structs that carry item, payment,
 * ranking, friend, duel and note data. Every member here is a named constant or a public field,
 * with no behaviour. Several enums end with a MAX member whose value equals the count of real
 * members before it.
 */
using Peldevio;
using System.Xml.Serialization;

namespace EntityLibrary
{
    /// <summary>
    /// Members after EEEID_BEGIN take implicit values counting up from 3. The first chat event is
    /// 4, EEEID_GAME_REQUEST_ROOM_LIST_EVENT is 12 and EEEID_TOWN_NOTIFY_CORRECT_ANSWER_EVENT is
    /// 94. Inserting, deleting or reordering a member renumbers every member after it, so anything
    /// that stores or exchanges these ids as numbers must change in step.
    /// </summary>
    internal enum ECustomEventID
    {
        EEEID_BEGIN = 3,

        EEEID_CHAT_REQUEST_SUBSCRIBE_CHANNEL_EVENT,
        EEEID_CHAT_REQUEST_UNSUBSCRIBE_CHANNEL_EVENT,
        EEEID_CHAT_SEND_MESSAGE_EVENT,
        EEEID_CHAT_NOTIFY_SEND_MESSAGE_FAIL_EVENT,
        EEEID_CHAT_CREATE_ROOM_EVENT,
        EEEID_CHAT_JOIN_ROOM_EVENT,
        EEEID_CHAT_LEAVE_ROOM_EVENT,
        EEEID_CHAT_ROOM_CHAT_EVENT,

        EEEID_GAME_REQUEST_ROOM_LIST_EVENT,
        EEEID_GAME_NOTIFY_ROOM_LIST_EVENT,
        EEEID_GAME_REQUEST_CREATE_ROOM_EVENT,
        EEEID_GAME_NOTIFY_CREATE_ROOM_RESULT_EVENT,
        EEEID_GAME_REQUEST_JOIN_ROOM_EVENT,
        EEEID_GAME_NOTIFY_JOIN_ROOM_RESULT_EVENT,
        EEEID_GAME_REQUEST_LEAVE_ROOM_EVENT,
        EEEID_GAME_NOTIFY_LEAVE_ROOM_RESULT_EVENT,
        EEEID_GAME_REQUEST_SELECT_MAP_EVENT,
        EEEID_GAME_NOTIFY_SELECT_MAP_RESULE_EVENT,
        EEEID_GAME_REQUEST_SELECT_LEVEL_EVENT,
        EEEID_GAME_NOTIFY_SELECT_LEVEL_RESULT_EVENT,
        EEEID_GAME_REQUEST_SELECT_DIFFICULTY_EVENT,
        EEEID_GAME_NOTIFY_SELECT_DIFFICULTY_RESULT_EVENT,
        EEEID_GAME_NOTIFY_GAME_START_EVENT,
        EEEID_GAME_NOTIFY_GAME_OVER_EVENT,
        EEEID_GAME_NOTIFY_SPAWN_NPC_EVENT,
        EEEID_GAME_REQUEST_QUESTION_EVENT,
        EEEID_GAME_NOTIFY_QUESTION_EVENT,
        EEEID_GAME_REQUEST_ANSWER_EVENT,
        EEEID_GAME_NOTIFY_DAMAGE_EVENT,
        EEEID_GAME_NOTIFY_SCORE_EVENT,
        EEEID_GAME_NOTIFY_LEVEL_UP_EVENT,
        EEEID_GAME_REQUEST_USE_FUNCTION_EVENT,
        EEEID_GAME_NOTIFY_USE_FUNCTION_RESULT_EVENT,
        EEEID_GAME_NOTIFY_TRIGGER_FUNCTION_EVENT,
        EEEID_GAME_NOTIFY_REWARD_EVENT,
        EEEID_GAME_NOTIFY_REVIVE_COST_EVENT,
        EEEID_GAME_REQUEST_CONFIRM_REVIVE_EVENT,
        EEEID_GAME_NOTIFY_REVIVE_EVENT,
        EEEID_GAME_REQUEST_SELECT_P_K_RIVAL_EVENT,
        EEEID_GAME_NOTIFY_SELECT_P_K_RIVAL_EVENT,
        EEEID_GAME_NOTIFY_P_K_ANSWER_RESULT_EVENT,
        EEEID_GAME_NOTIFY_P_K_SCORE_EVENT,
        EEEID_GAME_NOTIFY_ROUND_END_EVENT,

        /// <summary>
        /// The blank lines between groups add no gap, so the mail block starts at 47, right after
        /// EEEID_GAME_NOTIFY_ROUND_END_EVENT at 46.
        /// </summary>
        EEEID_MAIL_REQUEST_OPERATION_EVENT,
        EEEID_MAIL_REQUEST_USE_COUPON_EVENT,
        EEEID_MAIL_REQUEST_GET_GIFT_EVENT,
        EEEID_MAIL_REQUEST_SEND_MAIL_EVENT,


        EEEID_MATCH_REQUEST_P_V_C_GAME_EVENT,
        EEEID_MATCH_NOTIFY_P_V_C_GAME_RESULT_EVENT,
        EEEID_MATCH_REQUEST_P_K_REPORT_EVENT,
        EEEID_MATCH_NOTIFY_P_K_REPORT_EVENT,

        EEEID_GM_REQUEST_RANKING_EVENT,
        EEEID_RANK_REQUEST_RANKING_LIST_EVENT,
        EEEID_RANK_NOTIFY_RANKING_LIST_EVENT,
        EEEID_RANK_NOTIFY_P_K_LIST_EVENT,

        EEEID_SOCIETY_REQUEST_INVITE_EVENT,
        EEEID_SOCIETY_REQUEST_AGREE_EVENT,
        EEEID_SOCIETY_REQUEST_REMOVE_EVENT,
        EEEID_SOCIETY_REQUEST_GIFT_EVENT,
        EEEID_SOCIETY_REQUEST_RANDOM_FRIEND_EVENT,
        EEEID_SOCIETY_NOTIFY_RANDOM_FRIEND_EVENT,
        EEEID_SOCIETY_REQUEST_SEARCH_EVENT,
        EEEID_SOCIETY_NOTIFY_SEARCH_EVENT,
        EEEID_SOCIETY_NOTIFY_ERROR_EVENT,
        EEEID_SOCIETY_REQUEST_BIND_S_N_S_EVENT,
        EEEID_SOCIETY_NOTIFY_BIND_S_N_S_RESULT_EVENT,

        /// <summary>
        /// Numbering follows declaration order alone. Town ids run from 70 here to 94, and the GM
        /// requests sit among them at 78, 84, 85 and 86.
        /// </summary>
        EEEID_TOWN_REQUEST_SELECT_GAME_MODE_EVENT,
        EEEID_TOWN_NOTIFY_SELECT_GAME_MODE_RESULT_EVENT,

        EEEID_TOWN_REQUEST_NOTE_LIST_EVENT,
        EEEID_TOWN_NOTIFY_NOTE_LIST_EVENT,
        EEEID_TOWN_REQUEST_ADD_NOTE_EVENT,
        EEEID_TOWN_REQUEST_REMOVE_NOTE_EVENT,
        EEEID_TOWN_REQUEST_EXPAND_NOTE_EVENT,
        EEEID_TOWN_NOTIFY_NOTE_RESULT_EVENT,

        EEEID_GM_REQUEST_ADD_ITEM_EVENT,
        EEEID_TOWN_REQUEST_REMOVE_ITEM_EVENT,
        EEEID_TOWN_REQUEST_USE_ITEM_EVENT,
        EEEID_TOWN_REQUEST_BUY_ITEM_EVENT,
        EEEID_TOWN_REQUEST_SELL_ITEM_EVENT,
        EEEID_TOWN_NOTIFY_ITEM_RESULT_EVENT,

        EEEID_GM_REQUEST_GAIN_ENERGY_EVENT,
        EEEID_GM_REQUEST_GAIN_MONEY_EVENT,
        EEEID_GM_REQUEST_LEVEL_UP_EVENT,
        EEEID_TOWN_NOTIFY_START_TRACKING_ACHIEVEMENT_EVENT,
        EEEID_TOWN_REQUEST_COMPLETE_ACHIEVEMENT_EVENT,
        EEEID_TOWN_NOTIFY_COMPLETE_ACHIEVEMENT_EVENT,
        EEEID_TOWN_REQUEST_UPGRADE_SCHOLARSHIP_EVENT,
        EEEID_TOWN_NOTIFY_ENERGY_NOT_ENOUGH_EVENT,

        EEEID_TOWN_REQUEST_PAYMENT_EVENT,
        EEEID_TOWN_NOTIFY_PAYMENT_RESULT_EVENT,
        EEEID_TOWN_NOTIFY_CORRECT_ANSWER_EVENT
    }




    public enum EEnergyType
    {
        EET_ENERGY = 0,
        EET_ARENA_ENERGY = 1,
    }


    /// <summary>
    /// EIT_MAX is 6, the count of the real item kinds 0 to 5.
    /// </summary>
    public enum EItemType
    {
        EIT_WEAPON = 0,
        EIT_HEAD = 1,
        EIT_BODY = 2,
        EIT_FACE = 3,
        EIT_HAIR = 4,
        EIT_FUNCTION = 5,
        EIT_MAX = 6
    }

    /// <summary>
    /// The ROUND and GAME families list max HP, attack and critical rate in the same order, so each
    /// GAME value is its ROUND value plus 3; for attack they are 7 and 10.
    /// </summary>
    public enum EItemFunction
    {
        EIF_NONE = 0,
        EIF_HEAL_VALUE = 1,
        EIF_HEAL_PERCENT = 2,
        EIF_CORRECT_ANSWER = 3,
        EIF_RESET_ANSWER_TIME = 4,
        EIF_QUESTION_SCORE_BONUS = 5,
        EIF_ROUND_MAXHP_PERCENT = 6,
        EIF_ROUND_ATTACK_PERCENT = 7,
        EIF_ROUND_CRITICAL_RATE = 8,
        EIF_GAME_MAXHP_PERCENT = 9,
        EIF_GAME_ATTACK_PERCENT = 10,
        EIF_GAME_CRITICAL_RATE = 11,
    }

    /// <summary>
    /// EIR_FAIL is 0, so a zero-initialized field reads as a failure. EIR_MAX at 9 counts the
    /// results 0 to 8.
    /// </summary>
    public enum EItemResult
    {
        EIR_FAIL = 0,
        EIR_MONEY_NOT_ENOUGH = 1,
        EIR_MONEY_OVERFLOW = 2,
        EIR_ADD = 3,
        EIR_REMOVE = 4,
        EIR_USE = 5,
        EIR_BUY = 6,
        EIR_SELL = 7,
        EIR_NOT_IN_YOR_POCKET = 8,
        EIR_MAX = 9,
    }

    public enum EMailAppendixType
    {
        EMAT_NONE = 0,
        EMAT_ITEM = 1,
        EMAT_ENERGY = 2,
        EMAT_MONEY = 3,
        EMAT_GEM = 4,
    }

    /// <summary>
    /// Successes are 1 to 3 and failures 4 to 8. ENR_UNKNOWN at 0 is the default.
    /// </summary>
    public enum ENoteResult
    {
        ENR_UNKNOWN = 0,
        ENR_SUCCESS_ADD = 1,
        ENR_SUCCESS_REMOVE = 2,
        ENR_SUCCESS_EXPAND = 3,
        ENR_FAIL_FULL = 4,
        ENR_FAIL_ALREADY_HAVE = 5,
        ENR_FAIL_NOT_HISTORY = 6,
        ENR_FAIL_NOT_EXIST = 7,
        ENR_FAIL_MAXIMUM_COUNTS = 8,
        ENR_MAX = 9,
    }

    /// <summary>
    /// With no explicit values, the members are 0 to 3 in declaration order and EPM_NONE is the
    /// default.
    /// </summary>
    public enum EPaymentMethod
    {
        EPM_NONE,
        EPM_GEM,
        EPM_ALIPAY,
        EPM_UNIONPAY
    }

    /// <summary>
    /// EPR_SUCCESS is 0, so a zero-initialized result reads as success. Every failure is a value
    /// from 1 to 18.
    /// </summary>
    public enum EPaymentResult
    {
        EPR_SUCCESS = 0,
        EPR_FAILED_REQUEST = 1, //앱 ID가 요청함
        EPR_FAILED_SYSTEM_ERROR = 2, //보드에서 발생하는 오류
        EPR_FAILED_INVALID_APP_ID = 3, //app ID 해당 서비스에 존재하지 않는 문제
        EPR_FAILED_INVALID_SIGN = 4, //서명 인증 실패
        EPR_FAILED_TIMEOUT = 5, //시간 초과
        EPR_FAILED_CUSTOM_ERROR1 = 6, //사용자 정의 오류,
        EPR_FAILED_CUSTOM_ERROR2 = 7, //사용자 정의 오류
        EPR_FAILED_CUSTOM_ERROR3 = 8, //사용자 정의 오류
        EPR_FAILED_OTHERS = 9, //그외 알수 없는 오류 발생
        EPR_FAILED_PAY_METHOD = 10, //난입한 타입 지원 실패
        EPR_FAILED_ORDER_TYPE = 11, //월단위, 연단위 상품 구별 실패
        EPR_FAILED_HTTP_REQUEST = 12, //Http 요청 실패
        EPR_FAILED_INVALID_VALUE = 13, //요청 파러미터가 일부 잘못됨
        EPR_FAILED_GEM_NOT_ENOUGH = 14, // 보유 젬 부족
        EPR_FAILED_ARENA_ENERGY_FULL = 15, // 아레나 에너지 최대치
        EPR_FAILED_INVALID_GAME_ROOM = 16, // 잘못된 GameRoom
        EPR_FAILED_INVALID_GAME_STATE = 17, // 잘못된 GameState
        EPR_FAILED_HP_FULL = 18, // HP가 최대
    }

    /// <summary>
    /// ERT_NONE at 0xFF lies beyond ERT_MAX and outside the 0 to 1 range of real rank types.
    /// Because 0 is ERT_SINGLE_PLAYER_SCORE, a default-initialized field does not read as ERT_NONE.
    /// </summary>
    public enum ERankType
    {
        ERT_SINGLE_PLAYER_SCORE = 0,
        ERT_PK_SCORE = 1,
        ERT_MAX = 2,
        /// <summary>
        /// No rank type chosen yet.
        /// </summary>
        ERT_NONE = 0xFF,
    }

    /// <summary>
    /// Plain value struct: assignment copies every field, and its default has a null Name and zero
    /// in every number.
    /// </summary>
    public struct SRankInfo
    {
        public ulong PlayerID;
        public string Name;
        public ushort Scholarship;
        public ulong Value1;
        public ulong Value2;
        public uint Rank;
    }

    public enum ESocietyEntityState
    {
        ESES_NONE,
        ESES_SEND_INVITE,
        ESES_WAIT_AGREE,
        ESES_APPROVE,
        ESES_RANDOM
    }

    public enum ESocietyErrorType
    {
        ESET_UNKNOWN_ERROR = 0,
        ESET_PLAYER_NOT_FOUND = 1,
        ESET_FRIEND_FULL = 2,
        ESET_INVITEE_FRIEND_FULL = 3,
    }

    /// <summary>
    /// A default instance has m_strName null, m_bOnline false and every numeric field zero.
    /// </summary>
    public struct SSocietyData
    {
        public ulong m_unTargetID;
        public string m_strName;
        public ushort m_usLevel;
        public ushort m_usScholarship;
        public bool m_bOnline;
        public ulong m_logoutTime;
    }

    /// <summary>
    /// Each losing code equals its winning counterpart plus 3: correct counts are 1 and 4, death 2
    /// and 5, remaining HP 3 and 6.
    /// </summary>
    public enum EPKResult
    {
        EPKR_DRAW = 0,  //비김 (보상없음)
        EPKR_WIN_CORRECT_COUNTS = 1,    // 대결 승리 보상 정답 수
        EPKR_WIN_RIVAL_DIE = 2, // 대결 승리 보상 대상자 사망
        EPKR_WIN_HP = 3,    // 대결 승리 보상 남은 HP
        EPKR_LOSE_CORRECT_COUNTS = 4,   // 대결 패배 위로상 정답 수
        EPKR_LOSE_DIE = 5,  // 대결 패배 위로상 본인 사망
        EPKR_LOSE_HP = 6,   // 대결 패배 위로상 남은 HP
    }

    /// <summary>
    /// Player outcomes use 1 and 2 and rival outcomes 3 and 4. EPKAR_MAX at 5 counts the values 0
    /// to 4.
    /// </summary>
    public enum EPKAnswerResult
    {
        EPKAR_NONE = 0,
        EPKAR_PLAYER_CORRECT = 1,
        EPKAR_PLAYER_WRONG = 2,
        EPKAR_RIVAL_CORRECT = 3,
        EPKAR_RIVAL_WRONG = 4,
        EPKAR_MAX = 5,
    }

    /// <summary>
    /// QuestionNumber is a byte, so it holds 0 to 255.
    /// </summary>
    public struct SNoteData
    {
        public byte QuestionNumber;
        public string Question;
    }
}
