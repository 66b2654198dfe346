/*
 * Client-side match logic: OnInit subscribes to the entity framework's create, update, destroy and
 * event callbacks, and the first MatchPlayerEntity created is kept in m_PlayerEntity as the local
 * player. PlayPVCGame and RequestPKReport, reachable from the console through OnCommand, send
 * request events through that entity, so both need it set. A PK report notification arriving
 * through OnReceiveEvent is logged and passed on to OnPKReportEvent subscribers. OnRelease, and
 * OnEntityDestroy when TargetClient.IsPlayerEntity accepts the entity, clear m_PlayerEntity, which
 * turns both requests into logged no-ops until another player entity arrives.
 */
using EntityLibrary;
using Peldevio;

namespace ClientComponents
{
    public class MatchComponent : IClientComponent
    {
        private const string LOG_SCOPE = "Match";

        /// <summary>
        /// Set by OnEntityCreate to the first MatchPlayerEntity seen while this is null; compared
        /// by reference in OnEntityUpdate.
        /// </summary>
        private MatchPlayerEntity m_PlayerEntity;

        public MatchComponent()
        {
        }

        public override void OnInit()
        {
            // The handlers are registered once here; the request methods below do nothing useful
            // until OnEntityCreate has filled m_PlayerEntity.
            GetFramework().OnEntityCreate += new EntityFramework.OnEntityHandler(OnEntityCreate);
            GetFramework().OnEntityDestroy += new EntityFramework.OnEntityHandler(OnEntityDestroy);
            GetFramework().OnEntityUpdate += new EntityFramework.OnEntityHandler(OnEntityUpdate);
            GetFramework().OnReceiveEvent += new EntityFramework.OnEntityEventHandler(OnReceiveEvent);

            PeldevioDebug.Log(LOG_SCOPE, "OnInit!");
        }

        public override void OnRelease()
        {
            m_PlayerEntity = null;
            PeldevioDebug.Log(LOG_SCOPE, "OnRelease!");
        }

        public override void OnUpdate()
        {

        }

        void OnEntityCreate(Entity Ent)
        {
            // CastTo gives null for entities that are not a MatchPlayerEntity; only a non-null
            // result taken while no player is tracked becomes the local player, and every other
            // entity, of matching type or not, falls to the join log.
            MatchPlayerEntity playerEntity = Ent.CastTo<MatchPlayerEntity>();
            if (m_PlayerEntity == null && playerEntity != null)
            {
                m_PlayerEntity = playerEntity;
                PeldevioDebug.Log(LOG_SCOPE, "My player id is " + Ent.ID.GetID());
            }
            else
            {
                PeldevioDebug.Log(LOG_SCOPE, "Player join! ID = " + Ent.ID.GetID());
            }
        }

        void OnEntityUpdate(Entity Ent)
        {
            // Reference comparison, so updates to any other entity are ignored.
            if (Ent == m_PlayerEntity)
            {
                PeldevioDebug.Log(LOG_SCOPE, "PlayerUpdate, State = " + m_PlayerEntity.State);
            }
        }

        void OnEntityDestroy(Entity Ent)
        {
            // Whether to clear is decided by TargetClient.IsPlayerEntity, not by comparing Ent
            // with m_PlayerEntity; the leave log runs for every destroyed entity.
            if (TargetClient.IsPlayerEntity(Ent))
            {
                m_PlayerEntity = null;
            }
            PeldevioDebug.Log(LOG_SCOPE, "Player leave! ID = " + Ent.ID.GetID());
        }

        void OnReceiveEvent(Entity Ent, EntityEvent Evt)
        {
            // The event class ID selects the handler; IDs with no case are dropped without a log.
            ECustomEventID eventID = (ECustomEventID)Evt.GetClassID();
            switch (eventID)
            {
                case ECustomEventID.EEEID_MATCH_NOTIFY_P_K_REPORT_EVENT: _OnNotifyPKReportEvent(Ent, Evt); break;
            }
        }

        public override ushort GetGatewayChannelID()
        {
            return (ushort)EGatewayChannelID.EGCID_MATCH;
        }

        public override int GetComponentID()
        {
            return (int)EClientComponentID.ECCID_MATCH;
        }

        public override void OnCommand(string[] CmdStringArray)
        {
            string cmdName = CmdStringArray[0];
            // The first word is matched case-insensitively and the sub-command exactly: "MATCH
            // pvc" starts a game, "match PVC" does nothing. A one-word command returns here.
            if (cmdName.ToLower() != "match" || CmdStringArray.Length < 2)
                return;

            if (CmdStringArray[1] == "pvc")
            {
                PlayPVCGame();
            }
            else if (CmdStringArray[1] == "pkreport")
            {
                RequestPKReport();
            }
        }
        
        public bool PlayPVCGame()
        {
            // Both checks run before any event is sent; true means only that the request was
            // triggered, not that a game started.
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Error(LOG_SCOPE, "PlayPVCGame fail, player entity is null!");
                return false;
            }

            // Only a player in EMS_NONE may ask; EMS_MATCHING or EMS_GAME_RUNNING fail here.
            if (m_PlayerEntity.State != (byte)MatchPlayerEntity.EMatchState.EMS_NONE)
            {
                PeldevioDebug.Error(LOG_SCOPE, "PlayPVCGame fail, invalid state!");
                return false;
            }

            MatchRequestPVCGameEvent Evt = new MatchRequestPVCGameEvent();
            m_PlayerEntity.TriggerEvent(Evt);
            return true;
        }

        //=====================================================
        // PK Report
        //=====================================================
        public delegate void OnEventHandler(EntityEvent Evt);
        /// <summary>
        /// Raised by _OnNotifyPKReportEvent with the decoded MatchNotifyPKReportEvent.
        /// </summary>
        public event OnEventHandler OnPKReportEvent = null;

        /// <summary>
        /// Request to get information about PK Report
        /// </summary>
        public void RequestPKReport()
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "RequestPKReport: MatchPlayerEntity is NULL.");
                return;
            }

            MatchRequestPKReportEvent Event = new MatchRequestPKReportEvent();
            m_PlayerEntity.TriggerEvent(Event);
        }

        private void _OnNotifyPKReportEvent(Entity Ent, EntityEvent Evt)
        {
            // A null cast result returns without logging or raising OnPKReportEvent.
            MatchNotifyPKReportEvent Event = Evt.CastTo<MatchNotifyPKReportEvent>();
            if (Event == null)
                return;

            PeldevioDebug.Detail("PK Report", "Winner[" + Event.WinnerName + "], Loser[" + Event.LoserName + "].");

            if (OnPKReportEvent != null)
                OnPKReportEvent(Event);
        }

    }
}
