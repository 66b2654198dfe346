/*
 * Client-side game component that connects the local player entity to the game server's room flow
 * and PK quiz flow. OnInit subscribes to the framework's entity lifecycle and event streams, and
 * to RankComponent's PK list updates. The player entity captured in OnEntityCreate then sends
 * every outgoing request: create, join, leave, list rooms, select rival, request question, answer
 * and use function. OnReceiveEvent routes incoming events by class ID to _OnNotify handlers. These
 * log, update the shared state in m_PKList, PKRival and QuestCount, and raise the matching public
 * C# event for UI code. Requests made before the player entity exists are dropped with a warning.
 */
namespace ClientComponents {
    using EntityLibrary;
    using Peldevio;
    using Peldevio.IoC;
    using System.Collections.Generic;

    public class GameComponent : IClientComponent {
        private const string LOG_SCOPE = "Game";

        /// <summary>
        /// Set when the framework creates the entity that TargetClient identifies as this client's
        /// player. Cleared when that entity is destroyed or the component is released. Every
        /// request method checks it for null before sending.
        /// </summary>
        private GamePlayerEntity m_PlayerEntity = null;

        /// <summary>
        /// Rival for the current PK match. Each select-rival notification overwrites it, whether or
        /// not the selection succeeded. Its Name is read when damage is logged.
        /// </summary>
        public SPKInfo PKRival = new SPKInfo();

        /// <summary>
        /// Candidate PK opponents from the latest RankComponent notification, kept sorted by
        /// ascending Rank. SelectPKRival and GetPKInfo index into it by position.
        /// </summary>
        private List<SPKInfo> m_PKList = new List<SPKInfo>();

        // Delegate
        public delegate void OnEventHandler(EntityEvent Evt);
        public delegate void OnGameHandler();

        // Event
        public event OnGameHandler OnUpdateGamePlayerEntity;
        public event OnGameHandler OnUpdatePKList;
        public event OnEventHandler OnPKRival;
        public event OnGameHandler OnGameStart;
        public event OnGameHandler OnGameOver;
        public event OnEventHandler OnQuestionEvent;
        public event OnEventHandler OnPKAnswerResultEvent;
        public event OnEventHandler OnDamageEvent;
        public event OnGameHandler OnRoundEndEvent;
        public event OnEventHandler OnPKScoreEvent;
        public event OnEventHandler OnTriggerFunctionEvent;
        public event OnEventHandler OnPKReportEvent;

        /// <summary>
        /// If no RankComponent is registered under ECCID_RANK, nothing ever fills m_PKList, so
        /// SelectPKRival rejects every index and GetPKInfo always returns false.
        /// </summary>
        public override void OnInit()
        {
            // Framework events
            GetFramework().OnEntityCreate += this.OnEntityCreate;
            GetFramework().OnEntityDestroy += this.OnEntityDestroy;
            GetFramework().OnEntityUpdate += this.OnEntityUpdate;
            GetFramework().OnReceiveEvent += this.OnReceiveEvent;

            // RankComponent的Delegate
            RankComponent _RankComponent = TargetClient.GetClientComponent<RankComponent>((int)EClientComponentID.ECCID_RANK);
            if (_RankComponent != null) {
                _RankComponent.OnPKListUpdate += this._OnNotifyPKListEvent;
            }

            PeldevioDebug.Log(LOG_SCOPE, "OnInit!");
        }

        public override void OnRelease()
        {
            // 清除資料
            m_PlayerEntity = null;
            PKRival.Clear();
            m_PKList.Clear();
            m_PlayerEntity = null;

            PeldevioDebug.Log(LOG_SCOPE, "OnRelease!");
        }

        public override void OnUpdate()
        {
        }

        /// <summary>
        /// Walks the entity's property list by index and logs each property's name and string
        /// value. A null entity, for example 'game playerinfo' before the player exists, produces
        /// no output.
        /// </summary>
        private void DumpEntity(Entity Ent)
        {
            if (Ent == null) {
                return;
            }

            PeldevioDebug.Log(Ent.GetType().ToString(), "ClassID = " + Ent.GetClassID() + ", EntityID = " + Ent.ID.GetID());

            // List all definition property
            PropertyList _PropertyList = Ent.GetPropertyList();
            for (int i = 0; i < _PropertyList.GetPropertyCount(); ++i) {
                PropertyDetail _Property = _PropertyList.GetPropertyDetail(i);
                PeldevioDebug.Log(LOG_SCOPE, "[" + _Property.Name + "] = " + _Property.GetValueAsString(Ent));
            }
        }

        /// <summary>
        /// The framework reports every created entity here, and all others are ignored. Only the
        /// one TargetClient reports as the player is cast and kept.
        /// </summary>
        private void OnEntityCreate(Entity Ent)
        {
            // Is this entity belongs to me?
            if (TargetClient.IsPlayerEntity(Ent) == true) {
                PeldevioDebug.Log(LOG_SCOPE, "Player create! ID = " + Ent.ID.GetID());

                GamePlayerEntity _PlayerEntity = Ent.CastTo<GamePlayerEntity>();
                m_PlayerEntity = _PlayerEntity;
            }
        }

        private void OnEntityUpdate(Entity Ent)
        {
            // Raises OnUpdateGamePlayerEntity for any updated entity that casts to
            // GamePlayerEntity, not only the local player. A null cast result means some other
            // entity type, and nothing is raised.
            GamePlayerEntity _PlayerEntity = Ent.CastTo<GamePlayerEntity>();
            if (_PlayerEntity != null) {
                if (OnUpdateGamePlayerEntity != null) {
                    OnUpdateGamePlayerEntity();
                }
                return;
            }
        }

        private void OnEntityDestroy(Entity Ent)
        {
            // Is this entity belongs to me?
            if (TargetClient.IsPlayerEntity(Ent) == true) {
                m_PlayerEntity = null;
            }

            // Logged for every destroyed entity, whether or not it was the player.
            PeldevioDebug.Log(LOG_SCOPE, "Player leave! ID = " + Ent.ID.GetID());
        }

        /// <summary>
        /// Count of questions received since the last game-start notification.
        /// _OnNotifyGameStartEvent resets it, and it is incremented before each question is logged,
        /// so the first question of a game shows as 1.
        /// </summary>
        private ushort QuestCount = 0;

        private void OnReceiveEvent(Entity Ent, EntityEvent Evt)
        {
            // The event's class ID is cast to ECustomEventID to pick a handler. IDs not listed
            // fall through to default and are ignored. Each handler casts Evt again to its own
            // concrete type.
            switch ((ECustomEventID)Evt.GetClassID()) {
            case ECustomEventID.EEEID_GAME_NOTIFY_CREATE_ROOM_RESULT_EVENT:     this._OnNotifyCreateGameRoom(Ent, Evt);             break;
            case ECustomEventID.EEEID_GAME_NOTIFY_JOIN_ROOM_RESULT_EVENT:       this._OnNotifyJoinGameRoom(Ent, Evt);               break;
            case ECustomEventID.EEEID_GAME_NOTIFY_LEAVE_ROOM_RESULT_EVENT:      this._OnNotifyLeaveGameRoom(Ent, Evt);              break;
            case ECustomEventID.EEEID_GAME_NOTIFY_ROOM_LIST_EVENT:              this._OnNotifyGameRoomList(Ent, Evt);               break;
            case ECustomEventID.EEEID_GAME_NOTIFY_SELECT_P_K_RIVAL_EVENT:       this._OnNotifyPKRivalEvent(Ent, Evt);               break;
            case ECustomEventID.EEEID_GAME_NOTIFY_GAME_START_EVENT:             this._OnNotifyGameStartEvent(Ent, Evt);             break;
            case ECustomEventID.EEEID_GAME_NOTIFY_GAME_OVER_EVENT:              this._OnNotifyGameOverEvent(Ent, Evt);              break;
            case ECustomEventID.EEEID_GAME_NOTIFY_QUESTION_EVENT:               this._OnNotifyQuestionEvent(Ent, Evt);              break;
            case ECustomEventID.EEEID_GAME_NOTIFY_P_K_ANSWER_RESULT_EVENT:      this._OnNotifyPKAnswerResultEvent(Ent, Evt);        break;
            case ECustomEventID.EEEID_GAME_NOTIFY_DAMAGE_EVENT:                 this._OnNotifyDamageEvent(Ent, Evt);                break;
            case ECustomEventID.EEEID_GAME_NOTIFY_ROUND_END_EVENT:              this._OnNotifyRoundEndEvent(Ent, Evt);              break;
            case ECustomEventID.EEEID_GAME_NOTIFY_P_K_SCORE_EVENT:              this._OnNotifyPKScoreEvent(Ent, Evt);               break;
            case ECustomEventID.EEEID_GAME_NOTIFY_TRIGGER_FUNCTION_EVENT:       this._OnNotifyTriggerFunctionEvent(Ent, Evt);       break;
            case ECustomEventID.EEEID_MATCH_NOTIFY_P_K_REPORT_EVENT:            this._OnNotifyPKReportEvent(Ent, Evt);              break;
            default:                                                                                                                break;
            }
        }

        public override ushort GetGatewayChannelID()
        {
            return (ushort)EGatewayChannelID.EGCID_GAME;
        }

        public override int GetComponentID()
        {
            return (int)EClientComponentID.ECCID_GAME;
        }

        /// <summary>
        /// Null until the player entity is created, and null again after it is destroyed or the
        /// component is released.
        /// </summary>
        public override Entity GetPlayerEntity()
        {
            return m_PlayerEntity;
        }

        /// <summary>
        /// Parses console input such as 'game join 12'. Only the first word is compared
        /// case-insensitively; subcommands must match exactly.
        /// </summary>
        public override void OnCommand(string[] CmdStringArray)
        {
            string _Cmd = CmdStringArray[0];
            if (_Cmd.ToLower() != "game") {
                return;
            }
            if (CmdStringArray.Length < 2) {
                return;
            }

            // 無參數命令
            if (CmdStringArray[1] == "creategame") {
                this.CreateGameRoom();
            }
            else if (CmdStringArray[1] == "leavegame") {
                this.LeaveGameRoom();
            }
            else if (CmdStringArray[1] == "question") {
                this.RequestQuestion();
            }
            else if (CmdStringArray[1] == "playerinfo") {
                this.DumpEntity(m_PlayerEntity);
            }
            // The no-argument branch above does not return, so the three-word checks below always
            // run after it. No subcommand name appears in both chains, so at most one action runs.
            if (CmdStringArray.Length < 3) {
                return;
            }

            // 有參數命令
            if (CmdStringArray[1] == "join") {
                // uint.Parse, byte.Parse and ushort.Parse throw on non-numeric or out-of-range
                // text. For example, 'game pvc 300' fails in byte.Parse before SelectPKRival runs.
                this.JoinGameRoom(uint.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "pvc") {
                this.SelectPKRival(byte.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "answer") {
                this.SendAnswer(ushort.Parse(CmdStringArray[2]));
            }
        }

        /// <summary>
        /// Copies the entry at byIndex into Info and returns true. On an empty list, or an index at
        /// or past Count, it returns false and leaves Info unchanged. With three entries, index 2
        /// succeeds and index 3 fails.
        /// </summary>
        public bool GetPKInfo(byte byIndex, ref SPKInfo Info)
        {
            // RankComponent沒有資料
            if (m_PKList == null) {
                return false;
            }

            // 沒有資料
            if (m_PKList.Count == 0) {
                return false;
            }

            // 索引值超過
            if (byIndex >= m_PKList.Count) {
                return false;
            }

            Info = m_PKList[byIndex];
            return true;
        }

        /// <summary>
        /// Each request method builds a request event and triggers it on the player entity. The
        /// outcome arrives later through the matching _OnNotify handler, not as a return value.
        /// </summary>
        public void CreateGameRoom()
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "CreateGameRoom: GamePlayerEntity is NULL.");
                return;
            }
            GameRequestCreateRoomEvent _Event = new GameRequestCreateRoomEvent();
            m_PlayerEntity.TriggerEvent(_Event);
        }

        public void JoinGameRoom(uint RoomID)
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "JoinGameRoom: GamePlayerEntity is NULL.");
                return;
            }
            GameRequestJoinRoomEvent _Event = new GameRequestJoinRoomEvent();
            _Event.RoomID = RoomID;
            m_PlayerEntity.TriggerEvent(_Event);
        }

        public void LeaveGameRoom()
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "LeaveGameRoom: GamePlayerEntity is NULL.");
                return;
            }
            GameRequestLeaveRoomEvent _Event = new GameRequestLeaveRoomEvent();
            m_PlayerEntity.TriggerEvent(_Event);
        }

        /// <summary>
        /// The reply is logged by _OnNotifyGameRoomList; no room list is stored in this component.
        /// </summary>
        public void RequestGameList()
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "RequestGameList: GamePlayerEntity is NULL.");
                return;
            }
            GameRequestRoomListEvent _Event = new GameRequestRoomListEvent();
            m_PlayerEntity.TriggerEvent(_Event);
        }

        /// <summary>
        /// The index refers to the sorted m_PKList, so 0 is the entry with the lowest Rank value.
        /// SPKInfo is a struct, so the event receives a copy. The outcome arrives in
        /// _OnNotifyPKRivalEvent.
        /// </summary>
        public void SelectPKRival(byte byIndex)
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectPKRival: GamePlayerEntity is NULL.");
                return;
            }
            if (byIndex >= m_PKList.Count) {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectPKRival: Index[" + byIndex + "] is out of range.");
                return;
            }

            GameRequestSelectPKRivalEvent _Event = new GameRequestSelectPKRivalEvent();
            _Event.PKRival = m_PKList[byIndex];
            m_PlayerEntity.TriggerEvent(_Event);
        }

        public void RequestQuestion()
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "RequestQuestion: GamePlayerEntity is NULL.");
                return;
            }

            GameRequestQuestionEvent _Event = new GameRequestQuestionEvent();
            m_PlayerEntity.TriggerEvent(_Event);
            PeldevioDebug.Log(LOG_SCOPE, "RequestQuestion");
        }

        public void SendAnswer(ushort Answer)
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "SendAnswer: GamePlayerEntity is NULL.");
                return;
            }

            GameRequestAnswerEvent _Event = new GameRequestAnswerEvent();
            _Event.Answer = Answer;
            m_PlayerEntity.TriggerEvent(_Event);
            PeldevioDebug.Log(LOG_SCOPE, "SendAnswer: " + Answer);
        }

        public void UseFunction(byte Location)
        {
            if (m_PlayerEntity == null) {
                PeldevioDebug.Warning(LOG_SCOPE, "UseFunction: GamePlayerEntity is NULL.");
                return;
            }
            // Only locations 0, 1 and 2 are sent; 3 and above are rejected locally with a warning.
            if (Location >= 3) {
                PeldevioDebug.Warning(LOG_SCOPE, "UseFunction: Location[" + Location + "] is out of range.");
                return;
            }

            GameRequestUseFunctionEvent _Event = new GameRequestUseFunctionEvent();
            _Event.Location = Location;
            m_PlayerEntity.TriggerEvent(_Event);
            PeldevioDebug.Log(LOG_SCOPE, "UseFunction: " + Location);
        }

        private void _ShowPKList()
        {
            // The printed indices are the positions SelectPKRival expects, because the list is
            // logged in its sorted order.
            int _byIndex = 0;
            foreach (SPKInfo _Info in m_PKList) {
                PeldevioDebug.Detail("(" + _byIndex + ")[" + _Info.Rank + "]", "Name[" + _Info.Name + "], Scholarship[" + _Info.Scholarship + "].");
                ++_byIndex;
            }
            PeldevioDebug.Detail(LOG_SCOPE, "Hint: type 'game pvc <0~5>' to select a PK target.");
        }

        /// <summary>
        /// Comparison for List.Sort that orders by ascending Rank, returning 0 for equal ranks.
        /// List.Sort is not stable, so entries with equal ranks may swap. Ranks 5, 2, 9 sort to 2,
        /// 5, 9.
        /// </summary>
        private static int _SortCompare(SPKInfo Info1, SPKInfo Info2)
        {
            int _Result = 0;
            if (Info1.Rank < Info2.Rank) {
                _Result = -1;
            }
            else if (Info1.Rank > Info2.Rank) {
                _Result = 1;
            }
            return _Result;
        }

        private void _OnNotifyCreateGameRoom(Entity Ent, EntityEvent Evt)
        {
            GameNotifyCreateRoomResultEvent _Event = Evt.CastTo<GameNotifyCreateRoomResultEvent>();
            if (_Event == null) {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyCreateGameRoom: Result[" + _Event.Result + "] GameRoomID[" + _Event.RoomID + "].");
        }

        private void _OnNotifyJoinGameRoom(Entity Ent, EntityEvent Evt)
        {
            GameNotifyJoinRoomResultEvent _Event = Evt.CastTo<GameNotifyJoinRoomResultEvent>();
            if (_Event == null) {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyJoinGameRoom: Result[" + _Event.Result + "].");
        }

        private void _OnNotifyLeaveGameRoom(Entity Ent, EntityEvent Evt)
        {
            GameNotifyLeaveRoomResultEvent _Event = Evt.CastTo<GameNotifyLeaveRoomResultEvent>();
            if (_Event == null) {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyLeaveGameRoom: Result[" + _Event.Result + "]. clear all entity!");

            // 刪除所有接收到的Entity
            if (_Event.Result == (uint)ELEAVE_ROOM_RESULT.ELRT_SUCCESS) {
                // The values are copied into an array first, so RemoveEntity can change the
                // container while the loop walks a separate snapshot. This removes every entity
                // the framework holds, the player entity included.
                Entity[] _EntityArray = new Entity[GetFramework().Container.Values.Count];
                GetFramework().Container.Values.CopyTo(_EntityArray, 0);
                foreach (Entity _Entity in _EntityArray) {
                    GetFramework().RemoveEntity(_Entity);
                }
            }
        }

        private void _OnNotifyGameRoomList(Entity Ent, EntityEvent Evt)
        {
            GameNotifyRoomListEvent _Event = Evt.CastTo<GameNotifyRoomListEvent>();
            if (_Event == null) {
                return;
            }

            // The ArrayList stores boxed uint values, so each element is unboxed for logging.
            for (ushort i = 0; i < _Event.m_GameRoomIDList.Count; ++i) {
                PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyGameRoomList: RoomID: " + ((uint)_Event.m_GameRoomIDList[i]) + ", ");
            }
        }

        /// <summary>
        /// Called through RankComponent's OnPKListUpdate rather than OnReceiveEvent. The list is
        /// cleared and rebuilt so it mirrors only the latest notification. It is sorted before it
        /// is displayed and before OnUpdatePKList fires, so UI code reading GetPKInfo sees the
        /// sorted positions.
        /// </summary>
        private void _OnNotifyPKListEvent(EntityEvent Evt)
        {
            RankNotifyPKListEvent _Event = Evt.CastTo<RankNotifyPKListEvent>();
            if (_Event == null) {
                return;
            }

            // 紀錄PK玩家資料
            m_PKList.Clear();
            foreach (SPKInfo _PK in _Event.m_PKList) {
                m_PKList.Add(_PK);
            }
            // 依照排名順序排序
            m_PKList.Sort(_SortCompare);

            // 顯示PK玩家資料
            this._ShowPKList();

            // 通知UI更新
            if (OnUpdatePKList != null) {
                OnUpdatePKList();
            }
        }

        private void _OnNotifyPKRivalEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifySelectPKRivalEvent _Event = Evt.CastTo<GameNotifySelectPKRivalEvent>();
            if (_Event == null) {
                return;
            }

            // 紀錄PK對手資料
            PKRival = _Event.PKRival;

            // PKRival has already been overwritten above, so after a failure it still holds the
            // event's rival data. OnPKRival fires in both cases; listeners receive the event and
            // can read Success themselves.
            if (_Event.Success) {
                PeldevioDebug.Log(LOG_SCOPE, "PKRival: PlayerID[" + _Event.PKRival.PlayerID + "], Name[" + _Event.PKRival.Name + "], CharacterInfo[" + _Event.PKRival.CharacterInfo + "], Scholarship[" + _Event.PKRival.Scholarship + "], PKScore[" + _Event.PKRival.Score + "], Rank[" + _Event.PKRival.Rank + "], MaxHP[" + _Event.PKRival.MaxHP + "].");
            }
            else {
                PeldevioDebug.Log(LOG_SCOPE, "SelectPKRival: Failed!!");
            }

            // 通知UI更新PK玩家資料
            if (OnPKRival != null) {
                OnPKRival(_Event);
            }
        }

        private void _OnNotifyGameStartEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyGameStartEvent _Event = Evt.CastTo<GameNotifyGameStartEvent>();
            if (_Event == null) {
                return;
            }

            // Resetting here makes question numbering restart at 1 for each game.
            QuestCount = 0;
            PeldevioDebug.Log(LOG_SCOPE, "***** GAME START *****");

            // 通知UI遊戲開始
            if (OnGameStart != null) {
                OnGameStart();
            }
        }

        private void _OnNotifyGameOverEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyGameOverEvent _Event = Evt.CastTo<GameNotifyGameOverEvent>();
            if (_Event == null) {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "***** GAME OVER *****");

            // 通知UI遊戲結束
            if (OnGameOver != null) {
                OnGameOver();
            }
        }

        private void _OnNotifyQuestionEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyQuestionEvent _Event = Evt.CastTo<GameNotifyQuestionEvent>();
            if (_Event == null) {
                return;
            }

            ++QuestCount;
            PeldevioDebug.Detail(LOG_SCOPE, "Question " + QuestCount + "(" + _Event.Number + "): " + _Event.Question);
            // Answers are numbered from 1 in the log. SendAnswer forwards whatever value its
            // caller passes without translating it.
            ushort _AnswerIndex = 0;
            foreach (string _Answer in _Event.AnswerList) {
                ++_AnswerIndex;
                PeldevioDebug.Log(LOG_SCOPE, "Answer " + _AnswerIndex + ": " + _Answer);
            }

            if (OnQuestionEvent != null) {
                OnQuestionEvent(_Event);
            }
        }

        private void _OnNotifyPKAnswerResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyPKAnswerResultEvent _Event = Evt.CastTo<GameNotifyPKAnswerResultEvent>();
            if (_Event == null) {
                return;
            }

            // Result is cast to EPKAnswerResult only to print its name. A value with no matching
            // enum member prints as a number.
            PeldevioDebug.Detail(LOG_SCOPE, "AnswerResult: " + ((EPKAnswerResult)_Event.Result).ToString());

            if (OnPKAnswerResultEvent != null) {
                OnPKAnswerResultEvent(_Event);
            }
        }

        private void _OnNotifyDamageEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyDamageEvent _Event = Evt.CastTo<GameNotifyDamageEvent>();
            if (_Event == null) {
                return;
            }

            // ToNpc sets the direction: true logs damage dealt to the rival, false logs damage
            // taken from it. Both messages use whatever name PKRival last held.
            if (_Event.ToNpc) {
                PeldevioDebug.Detail(LOG_SCOPE, "Player attack Rival[" + PKRival.Name + "] damage = " + _Event.Value);
            }
            else {
                PeldevioDebug.Detail(LOG_SCOPE, "Rival[" + PKRival.Name + "] attack Player damage = " + _Event.Value);
            }

            if (OnDamageEvent != null) {
                OnDamageEvent(_Event);
            }
        }

        private void _OnNotifyRoundEndEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyRoundEndEvent _Event = Evt.CastTo<GameNotifyRoundEndEvent>();
            if (_Event == null) {
                return;
            }

            PeldevioDebug.Detail(LOG_SCOPE, "----- ROUND END -----");

            if (OnRoundEndEvent != null) {
                OnRoundEndEvent();
            }
        }

        private void _OnNotifyPKScoreEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyPKScoreEvent _Event = Evt.CastTo<GameNotifyPKScoreEvent>();
            if (_Event == null) {
                return;
            }

            PeldevioDebug.Log(LOG_SCOPE, "===== Score =====");
            PeldevioDebug.Log(LOG_SCOPE, "Correct Counts: " + _Event.PlayerCorrectCounts);
            PeldevioDebug.Log(LOG_SCOPE, "Rival Correct Counts: " + _Event.RivalCorrectCounts);
            // As with the answer result, the cast to EPKResult serves only to print the enum name.
            PeldevioDebug.Log(LOG_SCOPE, "Result: " + ((EPKResult)_Event.Result).ToString());

            if (OnPKScoreEvent != null) {
                OnPKScoreEvent(_Event);
            }
        }

        private void _OnNotifyTriggerFunctionEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyTriggerFunctionEvent _Event = Evt.CastTo<GameNotifyTriggerFunctionEvent>();
            if (_Event == null) {
                return;
            }

            PeldevioDebug.Detail("TriggerFunction", "Function: " + _Event.Function);

            if (OnTriggerFunctionEvent != null) {
                OnTriggerFunctionEvent(_Event);
            }
        }

        private void _OnNotifyPKReportEvent(Entity Ent, EntityEvent Evt)
        {
            // The event ID is from the match range but is routed to this component by
            // OnReceiveEvent.
            MatchNotifyPKReportEvent _Event = Evt.CastTo<MatchNotifyPKReportEvent>();
            if (_Event == null) {
                return;
            }

            PeldevioDebug.Detail("PK Report", "Winner[" + _Event.WinnerName + "], Loser[" + _Event.LoserName + "].");

            if (OnPKReportEvent != null) {
                OnPKReportEvent(_Event);
            }
        }

    }
}
