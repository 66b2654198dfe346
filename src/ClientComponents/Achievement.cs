/*
 * Achievement checks that react to entity updates and ask their tracker to complete them. Init
 * gives each Achievement its tracker and template. On each update, a subclass casts the incoming
 * entity to the type it watches and compares one counter with the template's Parameter1. When the
 * threshold is met it calls _OnComplete, which marks the object completed and passes the template
 * ID to the tracker's RequestComplateAchievement. Each subclass pairs a hiding static
 * GetStaticClassID, used as its registration key, with an instance GetClassID returning the same
 * enum value. Init must run before any update, since every check reads m_AchievementTemplate.
 */
using EntityLibrary;
using Peldevio;

namespace ClientComponents
{
    public abstract class Achievement
    {
        /// <summary>
        /// Both fields stay null until Init, so an update or completion before Init dereferences
        /// null.
        /// </summary>
        protected AchievementTracker m_Tracker;
        protected AchievementTemplate m_AchievementTemplate;

        /// <summary>
        /// Init resets this to false and _OnComplete sets it to true. The tracker skips objects
        /// with the flag set, so an object requests completion once unless the flag is set back to
        /// false.
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Subclasses supply public parameterless constructors; the tracker registers an instance
        /// of each one.
        /// </summary>
        protected Achievement()
        {}

        /// <summary>
        /// Resets completion, then stores tracker and template before _OnInit, so overrides of
        /// _OnInit can read both. Calling Init again on the same object re-arms it with the new
        /// template.
        /// </summary>
        public void Init(AchievementTracker Tracker, AchievementTemplate Template)
        {
            IsCompleted = false;
            m_Tracker = Tracker;
            m_AchievementTemplate = Template;
            _OnInit();
        }

        public uint GetAchievementID()
        {
            return m_AchievementTemplate.ID;
        }

        /// <summary>
        /// Static methods cannot be overridden, so each subclass hides this one with a new static.
        /// Each pairs it with the instance GetClassID for calls made through an Achievement
        /// reference. The base reports EAT_INVALID.
        /// </summary>
        public static int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_INVALID;
        }

        public abstract int GetClassID();
        
        public abstract void OnEntityUpdate(Entity Ent);

        protected virtual void _OnInit()
        {}

        /// <summary>
        /// The flag is set before the request so that the tracker's loop skips this object on every
        /// later update. An override that replaces this body has to keep both steps.
        /// </summary>
        protected virtual void _OnComplete()
        {
            IsCompleted = true;
            m_Tracker.RequestComplateAchievement(m_AchievementTemplate.ID);
        }
    }

    public class AchievementClassLibrary : ClassLibrary<Achievement>
    {}

    public class RankACountAchievement : Achievement
    {
        public RankACountAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_RANK_A_COUNT; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        /// <summary>
        /// The tracker hands every entity update to every tracked achievement. Entities that do not
        /// cast to AchievementRecordEntity give null and are ignored. Example: with Parameter1 10,
        /// a RankACount of 9 does nothing, and 10 or more completes the achievement.
        /// </summary>
        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // check the A count reaches the Parameter1 value or not
            if (RecordEnt.RankACount >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class RankSCountAchievement : Achievement
    {
        public RankSCountAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_RANK_S_COUNT; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        /// <summary>
        /// Same shape as the A-rank check, reading RankSCount instead; with Parameter1 3, the third
        /// S rank completes it.
        /// </summary>
        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // check the S count reaches the Parameter1 value or not
            if (RecordEnt.RankSCount >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class FriendsAchievement : Achievement
    {
        public FriendsAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_FRIENDS; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        /// <summary>
        /// Watches a different entity type from most checks here; only SocietyPlayerEntity updates
        /// reach the FriendCount test.
        /// </summary>
        public override void OnEntityUpdate(Entity Ent)
        {
            SocietyPlayerEntity SocietyEnt = Ent.CastTo<SocietyPlayerEntity>();
            if (SocietyEnt == null)
                return;

            // check the friend count reaches the Parameter1 value or not
            if (SocietyEnt.FriendCount >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class LoginDaysAchievement : Achievement
    {
        public LoginDaysAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_LOGIN_DAYS; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // check the loginDays reaches the Parameter1 value or not
            if (RecordEnt.LoginDays >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class MoneyAchievement : Achievement
    {
        public MoneyAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_MONEY; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        /// <summary>
        /// Reads Money from TownPlayerEntity, so this check fires on town player updates rather
        /// than on record entity updates. With Parameter1 500, a Money of 500 completes it.
        /// </summary>
        public override void OnEntityUpdate(Entity Ent)
        {
            TownPlayerEntity TownEnt = Ent.CastTo<TownPlayerEntity>();
            if (TownEnt == null)
                return;

            // check the money reaches the Parameter1 value or not
            if (TownEnt.Money >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class AchievementCountAchievement : Achievement
    {
        public AchievementCountAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_ACHIEVEMENT_COUNT; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        /// <summary>
        /// Compares the record's AchievementCount with the threshold; with Parameter1 5, a count of
        /// 5 or more completes it.
        /// </summary>
        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // check the AchievementCount reaches the Parameter1 value or not
            if (RecordEnt.AchievementCount >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class WinCountAchievement : Achievement
    {
        public WinCountAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_WIN_COUNT; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // check the winCount reaches the Parameter1 value or not
            if (RecordEnt.WinCount >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class LoseCountAchievement : Achievement
    {
        public LoseCountAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_LOSE_COUNT; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // check the loseCount reaches the Parameter1 value or not
            if (RecordEnt.LoseCount >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class PKWinCountAchievement : Achievement
    {
        public PKWinCountAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_PK_WIN_COUNT; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // check the PKWinCount reaches the Parameter1 value or not
            if (RecordEnt.PKWinCount >= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }

    public class PKRankAchievement : Achievement
    {
        public PKRankAchievement()
        {}

        public static new int GetStaticClassID()
        {
            return (int)EAchievementType.EAT_PK_RANK; 
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        /// <summary>
        /// A lower rank is better here, so the comparison is &lt;= rather than &gt;=. With
        /// Parameter1 5, a BestPKRank of 3 completes and 7 does not. Zero is filtered first because
        /// it would otherwise pass the &lt;= test against any threshold of zero or more.
        /// </summary>
        public override void OnEntityUpdate(Entity Ent)
        {
            AchievementRecordEntity RecordEnt = Ent.CastTo<AchievementRecordEntity>();
            if (RecordEnt == null)
                return;

            // 0 means no rank record
            if (RecordEnt.BestPKRank == 0)
                return;

            // check the BestPKRank is within the Parameter1 value or not
            if (RecordEnt.BestPKRank <= m_AchievementTemplate.Parameter1)
                _OnComplete();
        }
    }
}
