/*
 * Keeps the live achievement objects for one player, keyed by achievement ID, and passes entity
 * updates to those not yet completed. OnInit stores the player entity and registers an instance
 * per tracked achievement kind. AddAchievement needs those registrations to create objects from a
 * template's AchievementType. It looks up the template, skips kinds listed in _NoNeedToTrack, then
 * creates, initializes and stores the object. When an object's threshold is met it calls back
 * RequestComplateAchievement, which triggers a completion event on the player entity.
 */
using System.Collections.Generic;
using EntityLibrary;
using Peldevio;

namespace ClientComponents
{
    public class AchievementTracker
    {
        private const string LOG_SCOPE = "AchievementTracker";

        /// <summary>
        /// Holds only tracked kinds; IDs whose kind _NoNeedToTrack accepts never enter it.
        /// </summary>
        private Dictionary<uint, Achievement>   m_AchievementMap = new Dictionary<uint, Achievement>();
        /// <summary>
        /// One event object is reused for every request, so its AchievementID is overwritten on
        /// each call.
        /// </summary>
        private TownRequestCompleteAchievementEvent m_RequestEvent = new TownRequestCompleteAchievementEvent();

        public TownPlayerEntity PlayerEntity { get; private set; }

        public AchievementTracker()
        {}

        /// <summary>
        /// Must run before AddAchievement and before any completion. Creation needs the
        /// registrations, and RequestComplateAchievement triggers on PlayerEntity.
        /// </summary>
        public void OnInit(TownPlayerEntity Ent)
        {
            PlayerEntity = Ent;
            _RegisterAchievementClass();
        }

        /// <summary>
        /// Returns false for a duplicate ID or an unregistered kind, and true when the object is
        /// stored. An untracked kind also returns true without storing anything, so adding the same
        /// such ID again returns true again instead of warning.
        /// </summary>
        public bool AddAchievement(uint AchievementID)
        {
            if (m_AchievementMap.ContainsKey(AchievementID))
            {
                PeldevioDebug.Warning(LOG_SCOPE,
                    "AddAchievement: AchievementID[" + AchievementID + "] is exist.");

                return false;
            }

            AchievementTemplate Template = TableManager.GetAchievementTemplate(AchievementID);
            if (_NoNeedToTrack(Template.AchievementType))
                return true;

            Achievement Achi = ClassLibrary<Achievement>.Create((int)Template.AchievementType);
            if (Achi == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE,
                    "AddAchievement: Please RegisterClass[" + Template.AchievementType + "] first."); 

                return false;
            }

            Achi.Init(this, Template);
            m_AchievementMap.Add(AchievementID, Achi);
            return true;
        }

        public void RemoveAchievement(uint AchievementID)
        {
            m_AchievementMap.Remove(AchievementID);
        }

        public void Clear()
        {
            m_AchievementMap.Clear();
        }

        /// <summary>
        /// Changing the map while this loop runs, for example from a handler of the completion
        /// event, would make the dictionary enumerator throw.
        /// </summary>
        public void OnEntityUpdate(Entity Ent)
        {
            foreach (KeyValuePair<uint, Achievement> Pair in m_AchievementMap)
            {
                if (Pair.Value.IsCompleted)
                    continue;

                Pair.Value.OnEntityUpdate(Ent);
            }
        }

        public void RequestComplateAchievement(uint AchievementID)
        {
            PeldevioDebug.Log(LOG_SCOPE,
                "RequestComplateAchievement: " + AchievementID);

            // The event field is a ushort, so the ID is narrowed by this cast.
            m_RequestEvent.AchievementID = (ushort)AchievementID;
            PlayerEntity.TriggerEvent(m_RequestEvent);
        }

        /// <summary>
        /// A true result makes AddAchievement report success without creating an object.
        /// </summary>
        private bool _NoNeedToTrack(uint AchievementType)
        {
            switch ((EAchievementType)AchievementType)
            {
                case EAchievementType.EAT_ROOT:
                case EAchievementType.EAT_COMPLETE_LEVEL:
                case EAchievementType.EAT_COMPLETE_LEVEL_DIFFICULTY:
                case EAchievementType.EAT_USEI_ITEM:
                case EAchievementType.EAT_SPECIFIC_ACHIEVEMENT:
                    return true;

                default:
                    return false;
            }
        }

        private void _RegisterAchievementClass()
        {
            ClassLibrary<Achievement>.RegisterClass(RankACountAchievement.GetStaticClassID(), new RankACountAchievement());
            ClassLibrary<Achievement>.RegisterClass(RankSCountAchievement.GetStaticClassID(), new RankSCountAchievement());
            ClassLibrary<Achievement>.RegisterClass(FriendsAchievement.GetStaticClassID(), new FriendsAchievement());
            ClassLibrary<Achievement>.RegisterClass(LoginDaysAchievement.GetStaticClassID(), new LoginDaysAchievement());
            ClassLibrary<Achievement>.RegisterClass(MoneyAchievement.GetStaticClassID(), new MoneyAchievement());
            ClassLibrary<Achievement>.RegisterClass(AchievementCountAchievement.GetStaticClassID(), new AchievementCountAchievement());
            ClassLibrary<Achievement>.RegisterClass(WinCountAchievement.GetStaticClassID(), new WinCountAchievement());
            ClassLibrary<Achievement>.RegisterClass(LoseCountAchievement.GetStaticClassID(), new LoseCountAchievement());
            ClassLibrary<Achievement>.RegisterClass(PKWinCountAchievement.GetStaticClassID(), new PKWinCountAchievement());
            ClassLibrary<Achievement>.RegisterClass(PKRankAchievement.GetStaticClassID(), new PKRankAchievement());
        }
    }
}
