/*
 * Defines numeric codes for level selection: adventure types, selection screens, level states,
 * period modes and subjects. Values follow declaration order except where set explicitly.
 */
namespace LevelSelect
{
	public enum EAdventureType
	{
		EAT_NONE = 0,
		EAT_SUBJECT,
		EAT_CURRENT_EVENT,
		EAT_FUNNY,
		EAT_ACTIVITY,
		EAT_VERIFICATION,
		EAT_MAX,
	}
	
	/// <summary>
	/// Current-event screens take the implicit values 1 and 2, and the rest fall in bands of ten.
	/// Each subject screen from 51 to 60 equals 50 plus the ESubjecType member in the same
	/// position, so 53 pairs with EST_SCIENCE at 3.
	/// </summary>
	public enum ELevelSelectUIType
	{
		ELSUT_NONE = 0,
		
		ELSUT_CURRENT_EVENT_SELECT_UI,
		ELSUT_CURRENT_EVENT_LV_SELECT_UI,
		
		ELSUT_FUNNY_SELECT_UI = 11,

		ELSUT_ACTIVITY_SELECT_UI = 21,
		ELSUT_VERIFICATION_SELECT_UI = 31,

		ELSUT_SUBJECT_LEVEL_LV_SELECT_UI = 41,
		ELSUT_LITERATURE_SUBJECT_LV_SELECT_UI = 51,
		ELSUT_MATHEMATICS_SUBJECT_LV_SELECT_UI = 52,
		ELSUT_SCIENCE_SUBJECT_LV_SELECT_UI = 53,
		ELSUT_GEOGRAPHY_SUBJECT_LV_SELECT_UI = 54,
		ELSUT_HISTORY_SUBJECT_LV_SELECT_UI= 55,
		ELSUT_CULTURE_SUBJECT_LV_SELECT_UI = 56,
		ELSUT_OTHER_2_SUBJECT_LV_SELECT_UI = 57,
		ELSUT_OTHER_3_SUBJECT_LV_SELECT_UI = 58,
		ELSUT_OTHER_4_SUBJECT_LV_SELECT_UI = 59,
		ELSUT_OTHER_5_SUBJECT_LV_SELECT_UI = 60,
		
		ELSUT_FIGHT_BACK = 61,

		ELSUT_MAX = 71,
	}
	
	public enum ELevelStateType
	{
		ELST_NONE = 0,
		ELST_NEW ,
		ELST_LOCK,
		ELST_CLEAR,
		ELST_MAX,
	}
	
	/// <summary>
	/// EPM_ALWAYS is 0 and EPM_NONE is last at 5, so a default-initialized field reads as
	/// EPM_ALWAYS.
	/// </summary>
	public enum EPeriodMode
	{
		EPM_ALWAYS,
		EPM_DAILY,
		EPM_PERIOD,
		EPM_WEEKLY,
		EPM_CONDITION,
		EPM_NONE,
	}
	
	public enum ESubjecType
	{
		EST_NONE =0,
		EST_LITERATURE,
		EST_MATHEMATICS,
		EST_SCIENCE,
		EST_GEOGRAPHY,
		EST_HISTORY,
		ELSUT_CULTURE,
		ELSUT_OTHER_2_SUBJECT,
		ELSUT_OTHER_3_SUBJECT,
		ELSUT_OTHER_4_SUBJECT,
		ELSUT_OTHER_5_SUBJECT,
		EST_MAX,
	}
}
