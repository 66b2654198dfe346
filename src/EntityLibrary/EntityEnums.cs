namespace EntityLibrary
{
    /// <summary>
    /// Class ids of the entities that do not write their number out; the others use 11 to 30.
    /// </summary>
    public enum EEntityClassID
    {
        EECI_MATCH_ENTITY = 24,
        EECI_NOTE_ENTITY = 25,
    }

    /// <summary>
    /// Property flags; the other entities pass 1.
    /// </summary>
    public enum EMatchPropertyExID
    {
        EMP_State = 1,
    }

    public enum NotePropertyExID
    {
        ENPI_PlayerID = 1,
    }

    /// <summary>
    /// AchievementTemplate.AchievementType: what an achievement counts.
    /// </summary>
    public enum EAchievementType
    {
        EAT_INVALID = 0,
        EAT_ROOT,
        EAT_COMPLETE_LEVEL,
        EAT_COMPLETE_LEVEL_DIFFICULTY,
        EAT_USEI_ITEM,
        EAT_SPECIFIC_ACHIEVEMENT,
        EAT_RANK_A_COUNT,
        EAT_RANK_S_COUNT,
        EAT_FRIENDS,
        EAT_LOGIN_DAYS,
        EAT_MONEY,
        EAT_ACHIEVEMENT_COUNT,
        EAT_WIN_COUNT,
        EAT_LOSE_COUNT,
        EAT_PK_WIN_COUNT,
        EAT_PK_RANK,
    }

    /// <summary>
    /// SocietyNotifyBindSNSResultEvent.Result; only logged.
    /// </summary>
    public enum EBindSNSResult
    {
    }

    /// <summary>
    /// GameNotifyLeaveRoomResultEvent.Result.
    /// </summary>
    public enum ELEAVE_ROOM_RESULT
    {
        ELRT_SUCCESS = 0,
    }
}

namespace EntityLibrary
{
    /// <summary>
    /// errorCode of the sign-in service's answer to a failed web-account sign-up.
    /// </summary>
    public enum ESignUpServerErrorCode
    {
        SUSEC_SUCCESSFUL = 0,
        SUSEC_INVALID_EMAIL = 1,
        SUSEC_UNMATCH_PASSWORD = 2,
        SUSEC_REPEAT_MAIL = 3,
    }
}
