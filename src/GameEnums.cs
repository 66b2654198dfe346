/// <summary>
/// Which login the build offers: the direct account login, the web-account (COOLGW) login, or the
/// AlviRo platform login.
/// </summary>
public enum ELoginVersion
{
    ELVMOGU = 0,
    ELVCOOLGW = 1,
    ELV_ALVIRO = 2,
}

/// <summary>
/// Which server config XML Game.LoadConfig reads.
/// </summary>
public enum EConfigVersion
{
    ECV_QUAMEZO_INSIDE = 0,
    ECV_QUAMEZO_OUTSIDE = 1,
    ECV_OPERATOR_OUTSIDE = 2,
}

/// <summary>
/// State of the screen mask during a stage change: fading in (covering), covered, fading out, uncovered.
/// </summary>
public enum EMaskFadeinoutType
{
    EFT_NONE = 0,
    EFT_MASK_FADE_IN,
    EFT_MASK_FADE_IN_FINISH,
    EFT_MASK_FADE_OUT,
    EFT_MASK_FADE_OUT_FINISH,
}

/// <summary>
/// Avatar part categories; the body parts come before ECK_AT01, the attachments from ECK_AT01 to
/// ECK_MAX.
/// </summary>
public enum ElementCategoryKey
{
    ECK_FACE = 0,
    ECK_BODY,
    ECK_HAIR,
    ECK_AT01,
    ECK_AT02,
    ECK_AT03,
    ECK_AT04,
    ECK_AT05,
    ECK_AT06,
    ECK_AT07,
    ECK_MAX,
}

/// <summary>
/// ItemTemplate.Classification.
/// </summary>
public enum EItemmClassification
{
    NONE = 0,
}

/// <summary>
/// ItemTemplate.TriggerFunction values after those of EntityLibrary.EItemFunction: functions a PK
/// duel triggers by itself, which the function buttons do not send.
/// </summary>
public enum ETriggerFunction
{
    ETF_SELF_PAUSE_OPPONENT = 12,
    ETF_OPPONENT_ANSWER_FEEDBACK = 13,
}

public static class TimeHelper
{
    public const int SECOND_IN_MINUTE = 60;
}
