/*
 * Shared string, char, int and float constants for UI code. They hold the child names that the
 * field classes add to a panel path, sound and effect prefab names, and scene object paths. They
 * also hold z-order values, sprite names for level buttons, display names and help lines for debug
 * keys.
 */
using UnityEngine;

public class UICommonConst  {

    public const string m_sCommonBtnID = "Button";
    public const string m_sBackBtnID = "BackButton";
    public const string m_sOKBtnID = "OKButton";
    public const string m_sCancelBtnID = "CancelButton";
    public const string m_sYesBtnID = "YesButton";
    public const string m_sNoBtnID = "NoButton";

    public const string m_sBuyBtnID = "BuyButton";
    public const string m_sSellBtnID = "SellButton";

    /// <summary>
    /// The field classes build child paths as the panel ID, then "/", then one of these names, so
    /// panel "Shop" gives "Shop/Label" and "Shop/BG".
    /// </summary>
    public const string m_sFieldLabel1ID = "Label";
    public const string m_sFieldLabel2ID = "Label2";
    public const string m_sFieldSpriteID = "BG";
    public const string m_sFieldSprite2ID = "BG2";

    public const char m_cNewLineChar = '\n';

    public const string m_sEquipSoundPrefab = "a06SoundPrefab";
    public const string m_sPopupMenuSoundPrefab = "a05SoundPrefab";
    public const string m_sRewardSoundPrefab = "UI_MESSAGESoundPrefab";
    public const string m_sMsgboxFXPrefab = "UI_MESSAGEFXPrefab";

    public const string m_sCommonUIAttachName = "Main/UI";
    /// <summary>
    /// PlayCustomSound looks up the same path written as a literal, so the two must change
    /// together.
    /// </summary>
    public const string m_sCommonUISoundAttachName = "Main/UISound";

    public const string m_sUICameraName = "UICamera";

    /// <summary>
    /// Marks no index; UICustomData.m_Index starts with this value.
    /// </summary>
    public const int m_nInvalidIndex = -1;

    public const float m_fTopZOrder = -1600f;
    public const float m_fSecondZOrder = -1000f;

    //------------------------------------
    // 關卡選擇
    //------------------------------------
    //關卡選擇按鈕底圖
    public const string m_sSelectLevelBtnBGRed = "關卡選擇_紅";
    public const string m_sSelectLevelBtnBGBlack = "關卡選擇_灰";

    //------------------------------------
    // 版本號
    //------------------------------------    
    public const string m_sProductNameDalveBex = "万万想不到";
    public const string m_sProductNameAlviRo = "万万想不到";
    public const string m_sProductNameTW = "超給力知識+";

    //------------------------------------
    // Debug 資訊
    //------------------------------------ 
    public const string m_sDebugInfoLine1 = "F2 : 設定下一個程式FLAG";
    public const string m_sDebugInfoLine2 = "F3 : 設定FLAG到3-1";
    public const string m_sDebugInfoLine3 = "F5 : 顯示測試資訊";
    public const string m_sDebugInfoLine4 = "F11 : 結束進行新手教學";
    public const string m_sDebugInfoLine5 = "F12 : 開始進行新手教學";
    /// <summary>
    /// The last three debug lines are empty strings.
    /// </summary>
    public const string m_sDebugInfoLine6 = "";
    public const string m_sDebugInfoLine7 = "";
    public const string m_sDebugInfoLine8 = "";
}
