/*
 * Plain data holder describing one selectable level entry: its IDs, state, requirements, schedule
 * window, period mode and display names. It has no behaviour.
 */
using System;

namespace LevelSelect
{
    public class ItemTemplateParameter
    {
        public uint RemainingTime;
        public ELevelStateType LevelState;
        public uint MapID;
        public uint LevelID;
        public uint Type;
        public uint Energy;
        public uint MinLevel;
        public uint AchievementID;
        public uint CompleteAchievementID;
        public DayOfWeek DayOfWeek;
        public DateTime StartTime;
        public DateTime EndTime;
        public bool OnlyOnce;
        public TimeSpan Countdown;
        /// <summary>
        /// Names start empty rather than null, and PeriodMode starts at EPM_NONE.
        /// </summary>
        public string MapName = string.Empty;
        public string LevelName = string.Empty;
        public EPeriodMode PeriodMode = EPeriodMode.EPM_NONE;

        public ItemTemplateParameter()
        {
        }
    }
}
