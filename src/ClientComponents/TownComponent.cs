/*
 * Client-side town and game-room logic: it follows the entities and events the framework delivers,
 * keeps the local TownPlayerEntity with its items and achievements up to date, and turns server
 * notifications into C# events for the UI. Outgoing actions (mode, map, level, difficulty,
 * answers, notes, items, energy, revive and payment) each require m_PlayerEntity. They run local
 * checks against tables and player state, then send a request event through TriggerEvent. OnInit
 * must run first, because it subscribes the handlers and loads the level table that the map and
 * level checks scan. Nothing is sent until a TownPlayerEntity has been created; that step also
 * builds the achievement tracker. A map must be selected before a level, because the level checks
 * read the stored MapID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peldevio;
using EntityLibrary;

namespace ClientComponents
{
    /// <summary>
    /// Implements IClientComponent for the town under ECCID_TOWN. OnCommand maps console text onto
    /// the same public methods the UI calls, and GetPlayerEntity returns whatever TownPlayerEntity
    /// OnEntityCreate last stored, or null before that.
    /// </summary>
    public class TownComponent : IClientComponent
    {
        /// <summary>
        /// Scope tag for most PeldevioDebug calls here; some handlers log under their own tags
        /// instead, such as "NoteResult" or "Reward".
        /// </summary>
        private const string LOG_SCOPE = "Town";

        /// <summary>
        /// The local player, assigned only in OnEntityCreate. It is null until then, and every
        /// public request method checks it first; when it is null they log a warning and send
        /// nothing.
        /// </summary>
        private TownPlayerEntity m_PlayerEntity;
        /// <summary>
        /// Loaded in OnInit. _IsValidMapID and _IsValidLevelID scan its whole container, so map and
        /// level selection depend on OnInit having run.
        /// </summary>
        private GenericTable<Level> m_LevelTable = null;

        /// <summary>
        /// GameMode, MapID, LevelID and Difficulty hold the value last sent by the Select methods.
        /// Each is set before the server answers and is not rolled back when the result is a
        /// failure. MapID also feeds SelectLevel's table checks.
        /// </summary>
        public byte GameMode { get; private set; }
        public ushort MapID { get; private set; }
        public ushort LevelID { get; private set; }
        public ushort Difficulty { get; private set; }

        /// <summary>
        /// Created together with m_PlayerEntity in OnEntityCreate. It is fed player,
        /// achievement-record and society-player updates, plus the list of achievements to watch
        /// when tracking starts.
        /// </summary>
        private AchievementTracker m_AchievementTracker = null;

        // === Update Entity Event ===
        public delegate void OnUpdateEntity();
        /// <summary>
        /// Each OnUpdateTownPlayerEntity* event is raised from OnEntityUpdate when its property
        /// shows as written on the player. Handlers get no arguments and read current values from
        /// the player entity.
        /// </summary>
        public event OnUpdateEntity OnUpdateTownPlayerEntityEnergy;
        /// <summary>
        /// Raised once per update when any of the appearance, weapon, function-item or
        /// function-item-amount properties is written, however many of them changed.
        /// </summary>
        public event OnUpdateEntity OnUpdateTownPlayerEntityEquip;
        public event OnUpdateEntity OnUpdateTownPlayerEntityMoney;
        public event OnUpdateEntity OnUpdateTownPlayerEntityGem;
        public event OnUpdateEntity OnUpdateTownPlayerEntityArena;
        public event OnUpdateEntity OnUpdateTownPlayerEntityPKScore;
        public delegate void OnScholarshipUpgradeHandler(ushort OldScholarshipID, ushort NewScholarshipID);
        /// <summary>
        /// Raised with the cached old ScholarshipID and the player's new Scholarship each time that
        /// property is written, before the cache is overwritten.
        /// </summary>
        public event OnScholarshipUpgradeHandler OnScholarshipUpgrade;
        /// <summary>
        /// Assigned from the player in OnEntityCreate and again after each Scholarship write, so it
        /// holds the value from before the newest change.
        /// </summary>
        private ushort ScholarshipID = 0;       // 暫時記錄PlayerEntity的ScholarshipID用，偵測變化使用
        
        
        // === Events ===
        public delegate void OnSuccessHandler(bool Success);
        /// <summary>
        /// The select and use-function events carry the server's Success flag. SelectMap and
        /// SelectLevel also raise false locally when their own checks fail, and in that case they
        /// send no request.
        /// </summary>
        public event OnSuccessHandler OnSelectGameModeResult;
        public event OnSuccessHandler OnSelectMapResult;
        public event OnSuccessHandler OnSelectLevelResult;
        public event OnSuccessHandler OnSelectDifficultyResult;
        public event OnSuccessHandler OnUseFunctionResultEvent;

        public delegate void OnEventHandler(EntityEvent Evt);
        /// <summary>
        /// Room results pass the whole notification event, so handlers can read fields such as
        /// RoomID and Result.
        /// </summary>
        public event OnEventHandler OnCreateRoomResult;
        public event OnEventHandler OnJoinRoomResult;
        public event OnEventHandler OnLeaveRoomResult;

        public delegate void OnGameHandler();
        /// <summary>
        /// OnGameStart and OnGameOver carry no data. The spawn, question, damage and score events
        /// pass the cast notification on unchanged.
        /// </summary>
        public event OnGameHandler OnGameStart;
        public event OnGameHandler OnGameOver;
        public event OnEventHandler OnSpawnNpcEvent;
        public event OnEventHandler OnQuestionEvent;
        public event OnEventHandler OnDamageEvent;
        public event OnEventHandler OnScoreEvent;
        /// <summary>
        /// Updated by each spawn notification. Inside this class it only labels damage log lines,
        /// and it keeps the last spawned NPC until the next spawn.
        /// </summary>
        public ushort NpcID { get; private set; }       // 暫時記錄目前的NPC ID用
        /// <summary>
        /// Counts question notifications since the last game start and is logged beside the
        /// server's own question Number.
        /// </summary>
        private ushort QuestCount = 0;      // 暫時記錄目前的Question Count用

        public event OnEventHandler OnNoteListEvent;
        public event OnEventHandler OnNoteResultEvent;


        public event OnEventHandler OnItemResultEvent;


        public event OnEventHandler OnTriggerFunctionEvent;


        /// <summary>
        /// OnEnergyNotEnoughEvent fires from SelectLevel's local energy check and from a server
        /// notification with EET_ENERGY. The arena variant comes only from the server notification.
        /// </summary>
        public event OnGameHandler OnEnergyNotEnoughEvent;
        public event OnGameHandler OnArenaEnergyNotEnoughEvent;

        /// <summary>
        /// Raised after the tracker has dropped the achievement and the scholarship has been
        /// rechecked.
        /// </summary>
        public event OnEventHandler OnCompleteAchievementEvent;

        public event OnEventHandler OnLevelUpEvent;
        public delegate void OnEntityHandler(Entity Ent);
        /// <summary>
        /// Gets an item when it is created (once the player is known), updated or destroyed. On
        /// destroy, the item has already been taken out of the player's lists.
        /// </summary>
        public event OnEntityHandler OnUpdateItemEntity;

        public event OnEventHandler OnRewardEvent;

        public event OnEventHandler OnReviveCostEvent;
        public event OnEventHandler OnReviveEvent;

        /// <summary>
        /// Raised when the achievement record's LoginDays property is written.
        /// </summary>
        public event OnUpdateEntity OnLoginDaysChange;

        public event OnEventHandler OnPaymentResultEvent;

        public event OnEventHandler OnCorrectAnswerEvent;
        #region Constructor
        public TownComponent()
        {
        }
        #endregion

        #region Implementation of IClientComponent interface
        /// <summary>
        /// Hooks the framework callbacks so later entities and events reach this component. The
        /// society hook lets achievement tracking see SocietyPlayerEntity updates; without a
        /// society component those updates are not tracked.
        /// </summary>
        public override void OnInit()
        {
            GetFramework().OnEntityCreate += OnEntityCreate;
            GetFramework().OnEntityDestroy += OnEntityDestroy;
            GetFramework().OnEntityUpdate += OnEntityUpdate;
            GetFramework().OnReceiveEvent += OnReceiveEvent;

            SocietyComponent SocietyCom = TargetClient.GetClientComponent<SocietyComponent>((int)EClientComponentID.ECCID_SOCIETY);
            if (null != SocietyCom)
            {
                SocietyCom.GetFramework().OnEntityUpdate += OnSocietyEntityUpdate;
            }
            // 載入Table
            m_LevelTable	= TableManager.GetLevelTable(); 		

            PeldevioDebug.Log(LOG_SCOPE, "OnInit!");
        }

        public override void OnRelease()
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnRelease!");
        }

        /// <summary>
        /// Nothing runs per frame; all work happens in callbacks and in the public request methods.
        /// </summary>
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// Debug helper behind 'town playerinfo': logs the class and entity IDs, then every
        /// property name with its value as a string. A null entity logs nothing.
        /// </summary>
        private void DumpEntity(Entity Ent)
        {
            if (null == Ent)
                return;
            // Class ID
            PeldevioDebug.Log(Ent.GetType().ToString(), "ClassID = " + Ent.GetClassID() + ", EntityID = " + Ent.ID.GetID());

            PropertyList Properties = Ent.GetPropertyList();
            for (int i = 0; i < Properties.GetPropertyCount(); ++i)
            {
                PropertyDetail Prop = Properties.GetPropertyDetail(i);
                PeldevioDebug.Log(LOG_SCOPE, "[" + Prop.Name + "] = " + Prop.GetValueAsString(Ent));
            }
        }

        /// <summary>
        /// Routes each new entity by type using CastTo and stops at the first match. The player
        /// must arrive first: items and achievement entities that show up while m_PlayerEntity is
        /// null are not attached anywhere.
        /// </summary>
        private void OnEntityCreate(Entity Ent) // Entity was added to client.
        {
            TownPlayerEntity TownPlayerEnt = Ent.CastTo<TownPlayerEntity>();
            if (TownPlayerEnt != null)
            {
                m_PlayerEntity = TownPlayerEnt;
                // 處理掛機問題 
                m_PlayerEntity.m_CreateTime = System.DateTime.Now;
                // m_CreateTime ends up ten seconds after the player entity arrived. Items created
                // before that moment count as the starting inventory; later ones are flagged as
                // new. Example: player at t, an item at t+5s is not flagged, an item at t+11s is.
                m_PlayerEntity.m_CreateTime = m_PlayerEntity.m_CreateTime.AddSeconds(10);
                // ~標記初始收到的item
                PeldevioDebug.Detail(LOG_SCOPE, "My PlayerID[" + Ent.ID.GetID() + "], Name[" + TownPlayerEnt.PlayerName + "].");
                // A tracker is built per player entity and bound to it, so a second
                // TownPlayerEntity replaces both the player and its tracker.
                m_AchievementTracker = new AchievementTracker();
                m_AchievementTracker.OnInit(m_PlayerEntity);
                // Seeds the old-value cache so the first Scholarship change reports the right
                // previous ID.
                ScholarshipID = m_PlayerEntity.Scholarship;
                return;
            }

            ItemEntity ItemEnt = Ent.CastTo<ItemEntity>();
            if (ItemEnt != null && m_PlayerEntity != null)
            {
				// A Compare result below 0 means m_CreateTime is earlier than now, that is, more
				// than ten seconds have passed since the player arrived. Otherwise m_bNew is left
				// as it was.
				if (System.DateTime.Compare(m_PlayerEntity.m_CreateTime,DateTime.Now) < 0)
                {
					ItemEnt.m_bNew = true;//就算有了也是new	
                }
				// The item is stored on the player before listeners run, so handlers already find
				// it in the player's lists.
				m_PlayerEntity.AddItem(ItemEnt);
                if (OnUpdateItemEntity != null)
                {
                    OnUpdateItemEntity(ItemEnt);
                }

                return;
            }

            AchievementRecordEntity ar = Ent.CastTo<AchievementRecordEntity>();
            if (ar != null && m_PlayerEntity != null)
            {
                // Only one record is kept; a later AchievementRecordEntity replaces the stored
                // reference.
                m_PlayerEntity.m_AchievementRecordEntity = ar;
                return;
            }

            AchievementEntity ae = Ent.CastTo<AchievementEntity>();
            if (ae != null && m_PlayerEntity != null)
            {
                m_PlayerEntity.AddAchievementEntity(ae);
                return;
            }
        }
        /// <summary>
        /// For the player, each property group is tested with IsWritten against its property index
        /// and raises its own event. One update can therefore fire several events, in this fixed
        /// order: energy, arena energy, PK score, money, gem, scholarship, equip. Items only notify
        /// listeners, while achievement records feed the tracker and may raise OnLoginDaysChange.
        /// </summary>
        private void OnEntityUpdate(Entity Ent)
        {
            TownPlayerEntity TownPlayerEnt = Ent.CastTo<TownPlayerEntity>();
            if (TownPlayerEnt != null)
            {
                if (m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexEnergy()))
                {
                    PeldevioDebug.Detail(LOG_SCOPE, "[Energy] = " + m_PlayerEntity.Energy);
                    if (OnUpdateTownPlayerEntityEnergy != null)
                    {
                        OnUpdateTownPlayerEntityEnergy();
                    }
                }
                if (m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexArenaEnergy()))
                {
                    PeldevioDebug.Detail(LOG_SCOPE, "[ArenaEnergy] = " + m_PlayerEntity.ArenaEnergy);
                    if (OnUpdateTownPlayerEntityArena != null)
                    {
                        OnUpdateTownPlayerEntityArena.Invoke();
                    }
                }

                if (m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexPKScore()))
                {
                    PeldevioDebug.Detail(LOG_SCOPE, "[PKScore] = " + m_PlayerEntity.PKScore);
                    if (OnUpdateTownPlayerEntityPKScore != null)
                    {
                        OnUpdateTownPlayerEntityPKScore.Invoke();
                    }
                }

                // The tracker sees every player update, whatever changed, before the level check
                // below can request a scholarship upgrade.
                m_AchievementTracker.OnEntityUpdate(Ent);

                // Level is indexed through BattleEntity. A new level can make higher scholarships
                // reachable, so _VerifyScholarship may send an upgrade request.
                if (m_PlayerEntity.IsWritten(BattleEntity.GetPropertyIndexLevel()))
                {
                    _VerifyScholarship();
                }

                if (m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexMoney()))
                {
                    if (OnUpdateTownPlayerEntityMoney != null)
                    {
                        OnUpdateTownPlayerEntityMoney();
                    }
                }

                if (m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexGem()))
                {
                    if (OnUpdateTownPlayerEntityGem != null)
                    {
                        OnUpdateTownPlayerEntityGem();
                    }
                }

                // Listeners receive the cached old ID and the new one, and the cache is refreshed
                // only after they return. Example: cache 3, new value 4 gives (3, 4), and then the
                // cache becomes 4.
                if (m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexScholarship()))
                {
                    if (OnScholarshipUpgrade != null)
                    {
                        OnScholarshipUpgrade(ScholarshipID, m_PlayerEntity.Scholarship);
                    }
                    PeldevioDebug.Detail(LOG_SCOPE, "[Scholarship] = " + m_PlayerEntity.Scholarship);
                    ScholarshipID = m_PlayerEntity.Scholarship;
                }

                // Any of the eleven appearance, weapon and function-item properties leads to a
                // single equip event.
                if (m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexHair())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexBody())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexFace())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexHead())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexWeapon())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexFunctionItem1())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexFunctionItem2())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexFunctionItem3())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexFunctionItemAmount1())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexFunctionItemAmount2())
                    || m_PlayerEntity.IsWritten(TownPlayerEntity.GetPropertyIndexFunctionItemAmount3()))
                {
                    if (OnUpdateTownPlayerEntityEquip != null)
                    {
                        OnUpdateTownPlayerEntityEquip();
                    }
                }

                return;
            }

            // Item updates are forwarded as they are; nothing is added to or removed from the
            // player here.
            ItemEntity ItemEnt = Ent.CastTo<ItemEntity>();
            if (ItemEnt != null)
            {
                if (OnUpdateItemEntity != null)
                {
                    OnUpdateItemEntity(ItemEnt);
                }
                return;
            }

            AchievementRecordEntity ar = Ent.CastTo<AchievementRecordEntity>();
            if (ar != null && m_PlayerEntity != null)
            {
                // BestPKRank is only logged.
                if (ar.IsWritten(AchievementRecordEntity.GetPropertyIndexBestPKRank()))
                {
                    PeldevioDebug.Detail(LOG_SCOPE, "[BestPKRank] = " + ar.BestPKRank);
                }

                // Record updates reach the tracker before the login-days event fires.
                m_AchievementTracker.OnEntityUpdate(Ent);

                if (ar.IsWritten(AchievementRecordEntity.GetPropertyIndexLoginDays()))
                {
                    if (OnLoginDaysChange != null)
                        OnLoginDaysChange();
                    PeldevioDebug.Detail(LOG_SCOPE, "[LoginDays] = " + ar.LoginDays);
                }

                return;
            }
        }
        /// <summary>
        /// Receives updates from the society component's framework. Only SocietyPlayerEntity
        /// updates are passed to the tracker, and only once the town player exists.
        /// </summary>
        private void OnSocietyEntityUpdate(Entity Ent)
        {
            SocietyPlayerEntity SocietyPlayerEnt = Ent.CastTo<SocietyPlayerEntity>();
            if (SocietyPlayerEnt != null && m_PlayerEntity != null)
            {
                m_AchievementTracker.OnEntityUpdate(Ent);
                return;
            }
        }

        /// <summary>
        /// Destroying the player entity only logs. Items and achievement entities are detached from
        /// the stored player.
        /// </summary>
        private void OnEntityDestroy(Entity Ent)  // Entity was removed from client.
        {
            TownPlayerEntity TownPlayerEnt = Ent.CastTo<TownPlayerEntity>();
            if (TownPlayerEnt != null)
            {
                PeldevioDebug.Log(LOG_SCOPE, "Player leave! ID = " + Ent.ID.GetID());
                return;
            }

            ItemEntity ItemEnt = Ent.CastTo<ItemEntity>();
            if (ItemEnt != null && m_PlayerEntity != null)
            {
                // Removal happens before the log and the update event, so listeners see the lists
                // after the change, as they do on create.
                m_PlayerEntity.RemoveItem(ItemEnt);
                PeldevioDebug.Detail(LOG_SCOPE, "My PlayerName[" + m_PlayerEntity.PlayerName + "]. Remove Item[" + ItemEnt.ItemID.ToString() + "]");
                if (OnUpdateItemEntity != null)
                {
                    OnUpdateItemEntity(ItemEnt);
                }
                return;
            }

            AchievementEntity ae = Ent.CastTo<AchievementEntity>();
            if (ae != null && m_PlayerEntity != null)
            {
                m_PlayerEntity.RemoveAchievementEntity(ae);
                return;
            }
        }

        /// <summary>
        /// Dispatches server notifications by class ID cast to ECustomEventID. Each handler casts
        /// the event again and returns quietly if that cast yields null. IDs not listed reach
        /// default and are ignored.
        /// </summary>
        private void OnReceiveEvent(Entity Ent, EntityEvent Evt)
        {
            switch ((ECustomEventID)Evt.GetClassID())
            {
                // === Town ===
                case ECustomEventID.EEEID_TOWN_NOTIFY_SELECT_GAME_MODE_RESULT_EVENT:
                    _OnNotifySelectGameModeResultEvent(Ent, Evt);
                    break;
                // === Game ===
                case ECustomEventID.EEEID_GAME_NOTIFY_SELECT_MAP_RESULE_EVENT:
                    _OnNotifySelectMapResultEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_SELECT_LEVEL_RESULT_EVENT:
                    _OnNotifySelectLevelResultEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_SELECT_DIFFICULTY_RESULT_EVENT:
                    _OnNotifySelectDifficultyResultEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_USE_FUNCTION_RESULT_EVENT:
                    _OnNotifyUseFunctionResultEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_GAME_NOTIFY_CREATE_ROOM_RESULT_EVENT:
                    _OnNotifyCreateRoomResultEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_JOIN_ROOM_RESULT_EVENT:
                    _OnNotifyJoinRoomResultEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_LEAVE_ROOM_RESULT_EVENT:
                    _OnNotifyLeaveRoomResultEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_GAME_NOTIFY_GAME_START_EVENT:
                    _OnNotifyGameStartEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_GAME_OVER_EVENT:
                    _OnNotifyGameOverEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_SPAWN_NPC_EVENT:
                    _OnNotifySpawnNpcEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_QUESTION_EVENT:
                    _OnNotifyQuestionEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_DAMAGE_EVENT:
                    _OnNotifyDamageEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_SCORE_EVENT:
                    _OnNotifyScoreEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_TOWN_NOTIFY_NOTE_LIST_EVENT:
                    _OnNotifyNoteListEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_TOWN_NOTIFY_NOTE_RESULT_EVENT:
                    _OnNotifyNoteResultEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_TOWN_NOTIFY_ITEM_RESULT_EVENT:
                    _OnNotifyItemResultEvent(Ent, Evt);
                    break;


                case ECustomEventID.EEEID_GAME_NOTIFY_TRIGGER_FUNCTION_EVENT:
                    _OnNotifyTriggerFunctionEvent(Ent, Evt);
                    break;


                case ECustomEventID.EEEID_TOWN_NOTIFY_START_TRACKING_ACHIEVEMENT_EVENT:
                    _OnNotifyStartTrackingAchievementEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_TOWN_NOTIFY_COMPLETE_ACHIEVEMENT_EVENT:
                    _OnNotifyCompleteAchievementEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_GAME_NOTIFY_LEVEL_UP_EVENT:
                    _OnNotifyLevelUpEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_GAME_NOTIFY_REWARD_EVENT:
                    _OnNotifyRewardEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_GAME_NOTIFY_REVIVE_COST_EVENT:
                    _OnNotifyReviveCostEvent(Ent, Evt);
                    break;
                case ECustomEventID.EEEID_GAME_NOTIFY_REVIVE_EVENT:
                    _OnNotifyReviveEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_TOWN_NOTIFY_ENERGY_NOT_ENOUGH_EVENT:
                    _OnNotifyEnergyNotEnoughEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_TOWN_NOTIFY_PAYMENT_RESULT_EVENT:
                    _OnNotifyPaymentResultEvent(Ent, Evt);
                    break;

                case ECustomEventID.EEEID_TOWN_NOTIFY_CORRECT_ANSWER_EVENT:
                    _OnNotifyCorrectAnwerEvent(Ent, Evt);
                    break;

                default:
                    break;
            }

        }

        public override ushort GetGatewayChannelID()
        {
            return (ushort)EGatewayChannelID.EGCID_TOWN;
        }

        public override int GetComponentID()
        {
            return (int)EClientComponentID.ECCID_TOWN;
        }

        /// <summary>
        /// Null until a TownPlayerEntity has been created.
        /// </summary>
        public override Entity GetPlayerEntity()
        {
            return m_PlayerEntity;
        }
        #endregion

        /// <summary>
        /// Console handler for lines that start with 'town'. Two-token forms (leave, question,
        /// playerinfo, buyarenaenergy, buyhp, buyanswer) are handled first; the rest need a third
        /// token, and the note and item subcommands need a fourth or fifth. Numeric tokens go
        /// through Parse, which throws on text that is not a number or does not fit the target
        /// type, e.g. 'town game 300' fails byte.Parse.
        /// </summary>
        public override void OnCommand(string[] CmdStringArray)
        {
            string Cmd = CmdStringArray[0];
            // Fewer than two tokens, or a different first word, means this is not a town command.
            if (Cmd != "town" || CmdStringArray.Length < 2)
            {
                return;
            }

            if (CmdStringArray[1] == "leave")
            {
                LeaveRoom();
            }
            else if (CmdStringArray[1] == "question")
            {
                RequestQuestion();
            }
            else if (CmdStringArray[1] == "playerinfo")
            {
                // Field
                DumpEntity(m_PlayerEntity);
            }
            else if (CmdStringArray[1] == "buyarenaenergy")
            {
                // These three gem orders need no table row, so the index is passed as 0.
                PayByGems(TownRequestPaymentEvent.EOrderType.EOT_ARENA_ENERGY, 0);
            }
            else if (CmdStringArray[1] == "buyhp")
            {
                PayByGems(TownRequestPaymentEvent.EOrderType.EOT_HP, 0);
            }
            else if (CmdStringArray[1] == "buyanswer")
            {
                PayByGems(TownRequestPaymentEvent.EOrderType.EOT_ANSWER, 0);
            }

            // Two-token commands end here; longer lines go on to the forms that take arguments.
            if (CmdStringArray.Length < 3)
            {
                return;
            }

            if (CmdStringArray[1] == "game")
            {
                SelectGameMode(byte.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "map")
            {
                SelectMap(ushort.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "level")
            {
                SelectLevel(ushort.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "difficulty")
            {
                SelectDifficulty(ushort.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "answer")
            {
                SendAnswer(ushort.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "note")
            {
                // 'list' and 'expand' run with three tokens, while add and remove also need the
                // question number as a fourth token.
                if (CmdStringArray[2] == "list")
                {
                    RequestNoteList();
                }
                else if (CmdStringArray[2] == "expand")
                {
                    ExpandNote();
                }

                if (CmdStringArray.Length < 4)
                {
                    return;
                }

                if (CmdStringArray[2] == "add")
                {
                    AddNote(ushort.Parse(CmdStringArray[3]));
                }
                else if (CmdStringArray[2] == "remove")
                {
                    RemoveNote(ushort.Parse(CmdStringArray[3]));
                }
            }
            else if (CmdStringArray[1] == "item")
            {
                if (CmdStringArray[2] == "list")
                {
                    ItemList();
                }

                if (CmdStringArray.Length < 4)
                {
                    return;
                }

                // 'function' takes a slot location and returns at once. The other item commands
                // need both an ID and a count or location.
                if (CmdStringArray[2] == "function")
                {
                    UseFunction(byte.Parse(CmdStringArray[3]));
                    return;
                }

                if (CmdStringArray.Length < 5)
                {
                    return;
                }

                if (CmdStringArray[2] == "add")
                {
                    GMAddItem(ushort.Parse(CmdStringArray[3]), ushort.Parse(CmdStringArray[4]));
                }
                else if (CmdStringArray[2] == "remove")
                {
                    // remove, use and sell take the item entity's ID as a ulong, while add and buy
                    // take the table ItemID as a ushort.
                    RemoveItem(ulong.Parse(CmdStringArray[3]), ushort.Parse(CmdStringArray[4]));
                }
                else if (CmdStringArray[2] == "use")
                {
                    UseItem(ulong.Parse(CmdStringArray[3]), byte.Parse(CmdStringArray[4]));
                }
                else if (CmdStringArray[2] == "buy")
                {
                    BuyItem(ushort.Parse(CmdStringArray[3]), ushort.Parse(CmdStringArray[4]));
                }
                else if (CmdStringArray[2] == "sell")
                {
                    SellItem(ulong.Parse(CmdStringArray[3]), ushort.Parse(CmdStringArray[4]));
                }
            }
            else if (CmdStringArray[1] == "energy")
            {
                GmGainEnergy(byte.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "arenaenergy")
            {
                GmGainArenaEnergy(byte.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "money")
            {
                GmGainMoney(uint.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "setlevel")
            {
                GmRequestLevelUp(byte.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "revive")
            {
                // Zero means reject and any other integer means accept, e.g. 'town revive 2'
                // accepts.
                int Action = int.Parse(CmdStringArray[2]);
                ConfirmRevive(Action == 0 ? false : true);
            }
            else if (CmdStringArray[1] == "buymoney")
            {
                // The third token is the Currency or EnergyPrice table index that PayByGems
                // checks.
                PayByGems(TownRequestPaymentEvent.EOrderType.EOT_MONEY, uint.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "buyenergy")
            {
                PayByGems(TownRequestPaymentEvent.EOrderType.EOT_ENERGY, uint.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "alipay")
            {
                // The third token is passed through unchanged as the payment Value.
                RequestPayment(EPaymentMethod.EPM_ALIPAY, uint.Parse(CmdStringArray[2]));
            }
            else if (CmdStringArray[1] == "unionpay")
            {
                RequestPayment(EPaymentMethod.EPM_UNIONPAY, uint.Parse(CmdStringArray[2]));
            }
        }

        /// <summary>
        /// Stores the mode and sends the request even when the mode is not 0. Only mode 0 is logged
        /// as single player; any other mode logs a warning.
        /// </summary>
        public void SelectGameMode(byte byMode)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectGameMode: TownPlayerEntity is NULL.");
                return;
            }

            GameMode = byMode;

            TownRequestSelectGameModeEvent Evt = new TownRequestSelectGameModeEvent();
            Evt.Mode = byMode;
            m_PlayerEntity.TriggerEvent(Evt);

            if (GameMode == 0)
            {
                PeldevioDebug.Log(LOG_SCOPE, "SelectGameMode: Single Player.");
            }
            else
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectGameMode: Unknown Game Mode!!");
            }
        }

        /// <summary>
        /// Accepts a map only if at least one level row has that MapID. On failure it raises
        /// OnSelectMapResult(false) locally and sends nothing. On success MapID is stored at once,
        /// which later SelectLevel calls depend on.
        /// </summary>
        public void SelectMap(ushort usMapID)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectMap: TownPlayerEntity is NULL.");
                return;
            }

            if (!_IsValidMapID(usMapID))
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectMap: Invalid MapID[" + usMapID + "].");
                if (OnSelectMapResult != null)
                {
                    OnSelectMapResult(false);
                }

                return;
            }

            MapID = usMapID;

            GameRequestSelectMapEvent Evt = new GameRequestSelectMapEvent();
            Evt.MapID = usMapID;
            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "SelectMap: " + MapID);
        }

        /// <summary>
        /// Runs local checks in this order: the level exists for the current MapID, its table row
        /// exists, a once-only level whose completion achievement is already done is refused, and
        /// the player's Energy must cover the level's Energy. Each failure raises
        /// OnSelectLevelResult(false) and sends nothing; LevelID is set only after all checks pass.
        /// </summary>
        public void SelectLevel(ushort usLevelID)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectLevel: TownPlayerEntity is NULL.");
                return;
            }

            if (!_IsValidLevelID(usLevelID))
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectLevel: Invalid LevelID[" + usLevelID + "].");
                if (OnSelectLevelResult != null)
                {
                    OnSelectLevelResult(false);
                }

                return;
            }

            // Packs map and level into one key, with the map in the high 16 bits: MapID 3 and
            // level 2 give 3*65536+2 = 196610. With both inputs ushort, the largest key is
            // 4294967295, which still fits a uint.
            uint LevelTableKey	= MapID * 65536u + usLevelID;
            Level LevelData = TableManager.GetLevel(LevelTableKey);
            if( null == LevelData )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectLevel: Invalid LevelID[" + usLevelID + "].");
                if (OnSelectLevelResult != null)
                {
                    OnSelectLevelResult(false);
                }
                return;
            }

            // OnlyOnce levels are blocked once their completion achievement is done. An
            // achievement ID of 0 skips this check.
            if(LevelData.OnlyOnce)
            {
                ushort CompleteAchievementID = (ushort)LevelData.CompleteAchievementID;
                if( 0 != CompleteAchievementID && m_PlayerEntity.IsAchievementComplete(CompleteAchievementID) )
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "SelectLevel: You have completed this achievement[" + CompleteAchievementID + "].");
                    if (OnSelectLevelResult != null)
                    {
                        OnSelectLevelResult(false);
                    }
                    return;
                }
            }

            // Example: Energy 4 against a level cost of 5 is refused, while 5 against 5 passes,
            // since only strictly less fails.
            if(m_PlayerEntity.Energy < LevelData.Energy)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectLevel: Player's Energy[" + m_PlayerEntity.Energy + "] is NOT enough. Level Energy["+LevelData.Energy+"].");

                // The energy event fires before the failed result.
                if(OnEnergyNotEnoughEvent != null)
                    OnEnergyNotEnoughEvent();
			    
                if (OnSelectLevelResult != null)
                {
                    OnSelectLevelResult (false);
                }
                return;
            }

            LevelID = usLevelID;
			GameRequestSelectLevelEvent Evt = new GameRequestSelectLevelEvent();
			Evt.LevelID = usLevelID;
			m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "SelectLevel: " + LevelID);
        }

        /// <summary>
        /// No local range check; the value is stored and sent as given.
        /// </summary>
        public void SelectDifficulty(ushort usDifficulty)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SelectDifficulty: TownPlayerEntity is NULL.");
                return;
            }

            Difficulty = usDifficulty;
            GameRequestSelectDifficultyEvent Evt = new GameRequestSelectDifficultyEvent();
            Evt.Difficulty = usDifficulty;
            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "SelectDifficulty: " + Difficulty);
        }

        public void RequestQuestion()
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "RequestQuestion: TownPlayerEntity is NULL.");
                return;
            }

            GameRequestQuestionEvent Evt = new GameRequestQuestionEvent();
            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "RequestQuestion");
        }

        /// <summary>
        /// The answer number is sent without a local check against the question's answer list.
        /// </summary>
        public void SendAnswer(ushort Answer)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SendAnswer: TownPlayerEntity is NULL.");
                return;
            }

            GameRequestAnswerEvent Evt = new GameRequestAnswerEvent();
            Evt.Answer = Answer;
            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "SendAnswer: " + Answer);
        }

        /// <summary>
        /// Sends a leave request with no payload; leave notifications come back through
        /// _OnNotifyLeaveRoomResultEvent.
        /// </summary>
        public void LeaveRoom()
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "LeaveRoom: TownPlayerEntity is NULL.");
                return;
            }

            GameRequestLeaveRoomEvent Evt = new GameRequestLeaveRoomEvent();
            m_PlayerEntity.TriggerEvent(Evt);
        }

        /// <summary>
        /// The note requests do no local checks on the question number or on MaxNoteCount.
        /// </summary>
        public void RequestNoteList()
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "RequestNoteList: TownPlayerEntity is NULL.");
                return;
            }

            TownRequestNoteListEvent Evt = new TownRequestNoteListEvent();
            m_PlayerEntity.TriggerEvent(Evt);
        }

        public void AddNote(ushort QuestionNumber)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "AddNote: TownPlayerEntity is NULL.");
                return;
            }

            TownRequestAddNoteEvent Evt = new TownRequestAddNoteEvent();
            Evt.QuestionNumber = QuestionNumber;
            m_PlayerEntity.TriggerEvent(Evt);
        }

        public void RemoveNote(ushort QuestionNumber)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "RemoveNote: TownPlayerEntity is NULL.");
                return;
            }

            TownRequestRemoveNoteEvent Evt = new TownRequestRemoveNoteEvent();
            Evt.QuestionNumber = QuestionNumber;
            m_PlayerEntity.TriggerEvent(Evt);
        }

        public void ExpandNote()
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "ExpandNote: TownPlayerEntity is NULL.");
                return;
            }

            TownRequestExpandNoteEvent Evt = new TownRequestExpandNoteEvent();
            m_PlayerEntity.TriggerEvent(Evt);
        }

        /// <summary>
        /// Logs the local inventory only and does not contact the server. Types are walked from
        /// EIT_WEAPON up to, but not including, EIT_MAX, so m_ItemEntityes needs an entry for each
        /// of them.
        /// </summary>
        public void ItemList()
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "ItemList: TownPlayerEntity is NULL.");
                return;
            }

            int ItemTotalCount = 0;
            for (EItemType eItemType = EItemType.EIT_WEAPON; eItemType < EItemType.EIT_MAX; ++eItemType)
            {
                foreach (var itemEntity in m_PlayerEntity.m_ItemEntityes[eItemType])
                {
                    PeldevioDebug.Log(LOG_SCOPE, "EntityID:" + itemEntity.ID.GetID() + ", ItemID:" + itemEntity.ItemID + ", Number:" + itemEntity.Number + ", Equip:" + itemEntity.Equip);
                    ++ItemTotalCount;
                }
            }

            PeldevioDebug.Log(LOG_SCOPE, "Total have " + ItemTotalCount + " items");
        }

        public void UseFunction(byte Location)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "UseFunction: TownPlayerEntity is NULL.");
                return;
            }

            // Only locations 0, 1 and 2 are sent. A location of 3 or more is refused with just a
            // warning and no result event.
            if (Location >= 3)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "UseFunction: Location[" + Location+ "] is out of range.");
                return;
            }

            GameRequestUseFunctionEvent Evt = new GameRequestUseFunctionEvent();
            Evt.Location = Location;
            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "UseFunction: " + Location);
        }

        public void GMAddItem(ushort ItemID, ushort Number)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "AddItem: TownPlayerEntity is NULL.");
                return;
            }

            // The player's CheckAddItem decides whether the item fits. If it does not, nothing is
            // sent and this method logs nothing.
            if (!m_PlayerEntity.CheckAddItem(ItemID, Number))
                return;

            GmRequestAddItemEvent request = new GmRequestAddItemEvent();
            request.ItemID = ItemID;
            request.Number = Number;
            m_PlayerEntity.TriggerEvent(request);
        }

        /// <summary>
        /// Checks that the entity is the player's, holds at least Number and has a template, then
        /// sends the item type read from that template. Example: a stack of 5 with a request to
        /// remove 6 is dropped, while removing 5 is sent. Every failed check returns silently.
        /// </summary>
        public void RemoveItem(ulong EntityID, ushort Number)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "RemoveItem: TownPlayerEntity is NULL.");
                return;
            }

            ItemEntity ItemEnt = m_PlayerEntity.GetItemEntity(EntityID);
            if (ItemEnt == null)
                return;

            if (ItemEnt.Number < Number)
                return;

            ItemTemplate it = TableManager.GetItemTemplate(ItemEnt.ItemID);
            if (it == null)
                return;

            TownRequestRemoveItemEvent request = new TownRequestRemoveItemEvent();
            request.EntityID = EntityID;
            request.ItemType = (byte)it.Type;
            request.Number = Number;
            m_PlayerEntity.TriggerEvent(request);
        }

        public void UseItem(ulong EntityID, byte Location)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "UseItem: TownPlayerEntity is NULL.");
                return;
            }

            ItemEntity ItemEnt = m_PlayerEntity.GetItemEntity(EntityID);
            if (ItemEnt == null)
                return;

            // Items that are already equipped are not sent.
            if (ItemEnt.Equip)
                return;

            ItemTemplate it = TableManager.GetItemTemplate(ItemEnt.ItemID);
            if (it == null)
                return;

            TownRequestUseItemEvent request = new TownRequestUseItemEvent();
            request.EntityID = EntityID;
            request.ItemType = (byte)it.Type;
            request.Location = Location;
            m_PlayerEntity.TriggerEvent(request);
        }

        /// <summary>
        /// Runs the same capacity check as GMAddItem, then checks money: a price of 50 times 3
        /// gives 150, which is refused if Money is 149.
        /// </summary>
        public void BuyItem(ushort ItemID, ushort Number)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "BuyItem: TownPlayerEntity is NULL.");
                return;
            }

            if (!m_PlayerEntity.CheckAddItem(ItemID, Number))
                return;

            ItemTemplate it = TableManager.GetItemTemplate(ItemID);
            if (it == null)
                return;

            uint BuyingPrice = it.Price * Number;
            if (BuyingPrice > m_PlayerEntity.Money)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "BuyItem: Money is NOT enough.");
                return;
            }

            TownRequestBuyItemEvent request = new TownRequestBuyItemEvent();
            request.ItemID = ItemID;
            request.Number = Number;
            m_PlayerEntity.TriggerEvent(request);
        }

        /// <summary>
        /// Refuses a sale whose proceeds would push the player's Money past uint.MaxValue.
        /// </summary>
        public void SellItem(ulong EntityID, ushort Number)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SellItem: TownPlayerEntity is NULL.");
                return;
            }

            ItemEntity ItemEnt = m_PlayerEntity.GetItemEntity(EntityID);
            if (ItemEnt == null)
                return;

            if (ItemEnt.Number < Number)
                return;

            ItemTemplate it = TableManager.GetItemTemplate(ItemEnt.ItemID);
            if (it == null)
                return;

            uint TotalSellingPrice = it.SellingPrice * Number;
            // Written as MaxValue minus Money so the check itself cannot overflow. With Money
            // 4294967000 the room left is 295, so a sale worth 500 is refused.
            if (uint.MaxValue - m_PlayerEntity.Money < TotalSellingPrice)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "SellItem: Money is OVERFLOW!");
                return;
            }

            TownRequestSellItemEvent request = new TownRequestSellItemEvent();
            request.EntityID = EntityID;
            request.ItemType = (byte)it.Type;
            request.Number = Number;
            m_PlayerEntity.TriggerEvent(request);
        }

        /// <summary>
        /// The GM helpers send the amount unchecked. Energy and arena energy share one event type
        /// and differ only in EnergyType.
        /// </summary>
        public void GmGainEnergy(byte Energy)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "GmGainEnergy: TownPlayerEntity is NULL.");
                return;
            }

            GmRequestGainEnergyEvent Evt = new GmRequestGainEnergyEvent();
            Evt.EnergyType = (byte)EEnergyType.EET_ENERGY;
            Evt.Energy = Energy;
            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "RequestGainEnergy: " + Energy);
        }

        public void GmGainArenaEnergy(byte Energy)
        {
            if(m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "GmGainArenaEnergy: TownPlayerEntity is NULL.");
                return;
            }

            GmRequestGainEnergyEvent Evt = new GmRequestGainEnergyEvent();
            Evt.EnergyType = (byte)EEnergyType.EET_ARENA_ENERGY;
            Evt.Energy = Energy;
            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "RequestGainArenaEnergy: " + Energy);
        }

        public void GmGainMoney(uint Money)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "GmGainMoney: TownPlayerEntity is NULL.");
                return;
            }

            GmRequestGainMoneyEvent EvtMoney = new GmRequestGainMoneyEvent();
            EvtMoney.Money = Money;

            m_PlayerEntity.TriggerEvent(EvtMoney);

            PeldevioDebug.Detail(LOG_SCOPE, "RequestGainMoney: " + Money);
        }

        /// <summary>
        /// Sends the target level as given. If the server then writes Level on the player,
        /// OnEntityUpdate runs _VerifyScholarship.
        /// </summary>
        public void GmRequestLevelUp(byte Level)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "GmRequestLevelUp: TownPlayerEntity is NULL.");
                return;
            }
            GmRequestLevelUpEvent Evt = new GmRequestLevelUpEvent();
            Evt.Level = Level;

            m_PlayerEntity.TriggerEvent(Evt);

            PeldevioDebug.Log(LOG_SCOPE, "GmRequestLevelUp: " + Level);
        }

        /// <summary>
        /// Only a player with HP of 0 or less can answer a revive. With HP above 0, nothing is
        /// sent.
        /// </summary>
        public void ConfirmRevive(bool Accept)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "ConfirmRevive: TownPlayerEntity is NULL.");
                return;
            }

            if (m_PlayerEntity.HP > 0)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "ConfirmRevive: Hp > 0");
                return;
            }

            string sAccpet = (Accept == true) ? "Accept!" : "Reject!";
            PeldevioDebug.Log(LOG_SCOPE, "ConfirmRevive: [" + sAccpet + "].");

            GameRequestConfirmReviveEvent Request = new GameRequestConfirmReviveEvent();
            Request.Accept = Accept;
            m_PlayerEntity.TriggerEvent(Request);
        }

        /// <summary>
        /// For EOT_MONEY, Index must name an existing Currency row; for EOT_ENERGY, an existing
        /// EnergyPrice row. Arena energy, HP and answer orders skip table checks, and any other
        /// order type is refused. The request goes out with PayMethod EPM_GEM and Index as its
        /// Value.
        /// </summary>
        public void PayByGems(TownRequestPaymentEvent.EOrderType eOrderType, uint Index)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "PayByGems: TownPlayerEntity is NULL.");
                return;
            }

            if (eOrderType == TownRequestPaymentEvent.EOrderType.EOT_MONEY)
            {
                Currency myCurrency = TableManager.GetCurrency(Index);
                if (myCurrency == null)
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "PayByGems: Invalid Indexs.");
                    return;
                }
            }
            else if (eOrderType == TownRequestPaymentEvent.EOrderType.EOT_ENERGY)
            {
                EnergyPrice TableEnergyPrice = TableManager.GetEnergyPrice(Index);
                if (TableEnergyPrice == null)
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "PayByGems: Invalid Indexs.");
                    return;
                }
            }
            else if (eOrderType != TownRequestPaymentEvent.EOrderType.EOT_ARENA_ENERGY
                 && eOrderType != TownRequestPaymentEvent.EOrderType.EOT_HP
                 && eOrderType != TownRequestPaymentEvent.EOrderType.EOT_ANSWER)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "PayByGems: Invalid OrderType.");
                return;
            }

            TownRequestPaymentEvent Request = new TownRequestPaymentEvent();
            Request.PayMethod = (byte)EPaymentMethod.EPM_GEM;
            Request.OrderType = (byte)eOrderType;
            Request.Value = Index;
            m_PlayerEntity.TriggerEvent(Request);
        }

        /// <summary>
        /// For external payment methods; gem payments go through PayByGems, so EPM_GEM is refused
        /// here.
        /// </summary>
        public void RequestPayment(EPaymentMethod ePaymentMethod, uint Value)
        {
            if (m_PlayerEntity == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "RequestPayment: TownPlayerEntity is NULL.");
                return;
            }

            if (ePaymentMethod == EPaymentMethod.EPM_GEM)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "RequestPayment: Invalid payment method.");
                return;
            }

            TownRequestPaymentEvent Request = new TownRequestPaymentEvent();
            Request.PayMethod = (byte)ePaymentMethod;
            Request.Value = Value;
            m_PlayerEntity.TriggerEvent(Request);
        }

        /// <summary>
        /// Scans every level row and returns true if any row is on this map.
        /// </summary>
        private bool _IsValidMapID(ushort usMapID)
		{
			foreach(KeyValuePair<TableKey , Level> it in m_LevelTable.m_Container)
			{
				if(it.Value.MapID == usMapID)
					return true;
			}	
			return false;
		}

		/// <summary>
		/// Matches against the stored MapID rather than a parameter, so a level is valid only for
		/// the map last passed to SelectMap. Before any map is chosen, MapID is 0.
		/// </summary>
		private bool _IsValidLevelID(ushort usLevelID)
		{
			foreach(KeyValuePair<TableKey , Level> it in m_LevelTable.m_Container)
			{
				if(it.Value.MapID == MapID && it.Value.LevelID == usLevelID)
					return true;
			}	
			return false;
		}

        /// <summary>
        /// Finds the highest scholarship the player qualifies for and asks the server to upgrade to
        /// it. Candidate IDs run from Scholarship+1 up to Level. Rows with AchievementID 0 always
        /// qualify, the others need their achievement completed, and the walk stops at the first
        /// missing row or unmet achievement.
        /// </summary>
        private void _VerifyScholarship()
        {
            if (m_PlayerEntity == null)
            {
                return;
            }

            // 當學分==玩家等級時，已經是最高學分了
            if (m_PlayerEntity.Scholarship == m_PlayerEntity.Level)
                return;

            int BeginID = m_PlayerEntity.Scholarship + 1;
            int EndID = m_PlayerEntity.Level;
            int CompleteID = 0;
            for (; BeginID <= EndID; ++BeginID)
            {
                Scholarship Schol = TableManager.GetScholarship((uint)BeginID);
                if (Schol == null)
                    break;

                if (Schol.AchievementID == 0)
                    continue;

                // Consecutive rows that share an achievement are checked only once; if the first
                // of them had been incomplete, the loop would already have stopped.
                if (CompleteID != Schol.AchievementID)
                {
                    CompleteID = (int)Schol.AchievementID;
                    if (!m_PlayerEntity.IsAchievementComplete((ushort)CompleteID))
                        break;
                }
            }

            // After the loop, BeginID is one past the last qualifying ID. Example: Scholarship 2,
            // Level 5, rows 3 (no achievement), 4 (done), 5 (not done): the loop stops at 5, steps
            // back to 4 and requests 4. If every row qualifies, the loop ends at Level+1 and the
            // request is for Level.
            --BeginID;
            // Nothing is sent when no step was gained, including when Scholarship is already above
            // Level and the loop never ran.
            if (BeginID != m_PlayerEntity.Scholarship)
            {
                PeldevioDebug.Detail(LOG_SCOPE, "RequestUpgradeScholarship: [" + BeginID + "].");
                TownRequestUpgradeScholarshipEvent Request = new TownRequestUpgradeScholarshipEvent();
                Request.ScholarshipID = (ushort)BeginID;
                m_PlayerEntity.TriggerEvent(Request);
            }

        }

        /// <summary>
        /// The result handlers log the outcome, and on success a console hint for the next command,
        /// then forward Success to listeners.
        /// </summary>
        private void _OnNotifySelectGameModeResultEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifySelectGameModeResultEvent TheEvt = Evt.CastTo<TownNotifySelectGameModeResultEvent>();
            if (TheEvt == null)
                return;

            string sSuccess = (TheEvt.Success) ? "Success" : "Failed";
            PeldevioDebug.Detail(LOG_SCOPE, "SelectGameModeResult: [" + sSuccess + "].");
            if (TheEvt.Success)
            {
                PeldevioDebug.Detail(LOG_SCOPE, "Hint: type 'town map <map_id>' to select map.");
            }

            if (OnSelectGameModeResult != null)
            {
                OnSelectGameModeResult(TheEvt.Success);
            }
        }
        private void _OnNotifySelectMapResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifySelectMapResuleEvent TheEvt = Evt.CastTo<GameNotifySelectMapResuleEvent>();
            if (TheEvt == null)
                return;

            string sSuccess = (TheEvt.Success) ? "Success" : "Failed";
            PeldevioDebug.Detail(LOG_SCOPE, "SelectMapResult: [" + sSuccess + "].");
            if (TheEvt.Success)
            {
                PeldevioDebug.Detail(LOG_SCOPE, "Hint: type 'town level <level_id>' to select level.");
            }

            if (OnSelectMapResult != null)
            {
                OnSelectMapResult(TheEvt.Success);
            }
        }
        private void _OnNotifySelectLevelResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifySelectLevelResultEvent TheEvt = Evt.CastTo<GameNotifySelectLevelResultEvent>();
            if (TheEvt == null)
                return;

            string sSuccess = (TheEvt.Success) ? "Success" : "Failed";
            PeldevioDebug.Detail(LOG_SCOPE, "SelectLevelResult: [" + sSuccess + "].");
            if (TheEvt.Success)
            {
                PeldevioDebug.Detail(LOG_SCOPE, "Hint: type 'town difficulty <1~3>' to select difficulty.");
            }

            if (OnSelectLevelResult != null)
            {
                OnSelectLevelResult(TheEvt.Success);
            }
        }
        private void _OnNotifySelectDifficultyResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifySelectDifficultyResultEvent TheEvt = Evt.CastTo<GameNotifySelectDifficultyResultEvent>();
            if (TheEvt == null)
                return;

            string sSuccess = (TheEvt.Success) ? "Success" : "Failed";
            PeldevioDebug.Detail(LOG_SCOPE, "SelectDifficultyResult: [" + sSuccess + "].");

            if (OnSelectDifficultyResult != null)
            {
                OnSelectDifficultyResult(TheEvt.Success);
            }
        }

        private void _OnNotifyUseFunctionResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyUseFunctionResultEvent TheEvt = Evt.CastTo<GameNotifyUseFunctionResultEvent>();
            if (TheEvt == null)
                return;

            string sSuccess = (TheEvt.Success) ? "Success" : "Failed";
            PeldevioDebug.Detail(LOG_SCOPE, "UseFunctionResult: [" + sSuccess + "].");

            if (OnUseFunctionResultEvent != null)
            {
                OnUseFunctionResultEvent(TheEvt.Success);
            }
        }

        /// <summary>
        /// Room notifications are logged and forwarded as the full event object.
        /// </summary>
        private void _OnNotifyCreateRoomResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyCreateRoomResultEvent TheEvt = Evt.CastTo<GameNotifyCreateRoomResultEvent>();
            if (TheEvt == null)
                return;

            PeldevioDebug.Detail(LOG_SCOPE, "CreateRoom: GameRoomID[" + TheEvt.RoomID + "], Result[" + TheEvt.Result + "].");

            if (OnCreateRoomResult != null)
            {
                OnCreateRoomResult(TheEvt);
            }
        }
        private void _OnNotifyJoinRoomResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyJoinRoomResultEvent GameEvt = Evt.CastTo<GameNotifyJoinRoomResultEvent>();
            if (GameEvt == null)
            {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "JoinRoom: Result[" + GameEvt.Result + "].");

            if (OnJoinRoomResult != null)
            {
                OnJoinRoomResult(GameEvt);
            }
        }
        private void _OnNotifyLeaveRoomResultEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyLeaveRoomResultEvent GameEvt = Evt.CastTo<GameNotifyLeaveRoomResultEvent>();
            if (GameEvt == null)
            {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "LeaveRoom: Result[" + GameEvt.Result + "].");

            if (OnLeaveRoomResult != null)
            {
                OnLeaveRoomResult(GameEvt);
            }
        }

        /// <summary>
        /// The event is raised after QuestCount is reset, so listeners start from a fresh count.
        /// </summary>
        private void _OnNotifyGameStartEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyGameStartEvent GameEvt = Evt.CastTo<GameNotifyGameStartEvent>();
            if (GameEvt == null)
            {
                return;
            }
            QuestCount = 0;     //每次遊戲開始時， 歸零Question Count
            PeldevioDebug.Log(LOG_SCOPE, "***** GAME START *****");

            if (OnGameStart != null)
            {
                OnGameStart();
            }
        }
        private void _OnNotifyGameOverEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyGameOverEvent GameEvt = Evt.CastTo<GameNotifyGameOverEvent>();
            if(GameEvt == null)
            {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "***** GAME OVER *****");

            if (OnGameOver != null)
            {
                OnGameOver();
            }
        }
        /// <summary>
        /// Stores NpcID before raising the event, so the damage log lines that follow name this
        /// NPC.
        /// </summary>
        private void _OnNotifySpawnNpcEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifySpawnNpcEvent GameEvt = Evt.CastTo<GameNotifySpawnNpcEvent>();
            if (GameEvt == null)
                return;

            NpcID = GameEvt.NpcID;
            if(GameEvt.IsBoss)
            {
                PeldevioDebug.Detail(LOG_SCOPE, "=== !!BOSS!!: NpcID[" + GameEvt.NpcID +"] ===");
            }
            else
            {
                PeldevioDebug.Detail(LOG_SCOPE, "=== SpawnNpc: NpcID[" + GameEvt.NpcID+ "] ===");
            }

            if (OnSpawnNpcEvent != null)
            {
                OnSpawnNpcEvent(GameEvt);
            }
        }

        /// <summary>
        /// QuestCount is incremented before logging, so the first question after a start shows as
        /// Question 1. Answers are numbered from 1 in list order.
        /// </summary>
        private void _OnNotifyQuestionEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyQuestionEvent GameEvt = Evt.CastTo<GameNotifyQuestionEvent>();
            if (GameEvt == null)
            {
                return;
            }
            QuestCount++;
            PeldevioDebug.Detail(LOG_SCOPE, "Question " + QuestCount + "(" + GameEvt.Number + "): " + GameEvt.Question);
            ushort Count = 0;
            foreach (String Str in GameEvt.AnswerList)
            {
                Count++;
                PeldevioDebug.Detail(LOG_SCOPE, "Answer " + Count + ": " + Str);
            }

            if (OnQuestionEvent != null)
            {
                OnQuestionEvent(GameEvt);
            }
        }

        /// <summary>
        /// ToNpc true means the player dealt the damage; false means the current NPC hit the
        /// player.
        /// </summary>
        private void _OnNotifyDamageEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyDamageEvent GameEvt = Evt.CastTo<GameNotifyDamageEvent>();
            if (GameEvt == null)
            {
                return;
            }
            if (GameEvt.ToNpc == true)
            {
                PeldevioDebug.Detail(LOG_SCOPE, "[ O ] Player attack Npc[" + NpcID + "] damage = " + GameEvt.Value);
            }
            else
            {
                PeldevioDebug.Detail(LOG_SCOPE, "[ X ] Npc[" + NpcID + "] attack Player damage = " + GameEvt.Value);
            }
            if (OnDamageEvent != null)
            {
                OnDamageEvent(GameEvt);
            }
        }

        /// <summary>
        /// Only logs the summary fields and forwards the event; no local state changes.
        /// </summary>
        private void _OnNotifyScoreEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyScoreEvent GameEvt = Evt.CastTo<GameNotifyScoreEvent>();
            if (GameEvt == null)
            {
                return;
            }
            PeldevioDebug.Log(LOG_SCOPE, "===== Score =====");
            PeldevioDebug.Log(LOG_SCOPE, "Total Questions: " + GameEvt.TotalQuestions);
            PeldevioDebug.Log(LOG_SCOPE, "Correct Counts: " + GameEvt.CorrectCounts);

            PeldevioDebug.Log(LOG_SCOPE, "Total Time: " + GameEvt.TotalTime);
            PeldevioDebug.Log(LOG_SCOPE, "Average Time: " + GameEvt.AverageTime);
            PeldevioDebug.Log(LOG_SCOPE, "Rank: " + GameEvt.Rank);

            PeldevioDebug.Log(LOG_SCOPE, "GainExp: " + GameEvt.GainExp);
            PeldevioDebug.Log(LOG_SCOPE, "GainMoney: " + GameEvt.GainMoney);

            if (OnScoreEvent != null)
            {
                OnScoreEvent(GameEvt);
            }
        }

        /// <summary>
        /// Logs each note, numbered from 1, with its question, then the player's MaxNoteCount.
        /// </summary>
        private void _OnNotifyNoteListEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyNoteListEvent TheEvt = Evt.CastTo<TownNotifyNoteListEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Detail(LOG_SCOPE, "===== Note List =====");
            ushort Count = 0;
            foreach (SNoteData Data in TheEvt.m_NoteList)
            {
                Count++;
                PeldevioDebug.Detail("[" + Count + "](" + Data.QuestionNumber + ")", Data.Question);
            }
            PeldevioDebug.Detail(LOG_SCOPE, "===== MaxNoteCounts: " + (uint)m_PlayerEntity.MaxNoteCount);

            if(OnNoteListEvent != null)
            {
                OnNoteListEvent(TheEvt);
            }
        }

        /// <summary>
        /// Results at or above ENR_MAX are logged as unknown and not forwarded, so listeners only
        /// get values that map to ENoteResult.
        /// </summary>
        private void _OnNotifyNoteResultEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyNoteResultEvent TheEvt = Evt.CastTo<TownNotifyNoteResultEvent>();
            if (TheEvt == null)
            {
                return;
            }

            if (TheEvt.Result >= (byte)ENoteResult.ENR_MAX)
            {
                PeldevioDebug.Warning("NoteResult", "ENR_UNKNOWN");
                return;
            }

            ENoteResult eNoteResult = (ENoteResult)TheEvt.Result;
            PeldevioDebug.Detail("NoteResult", eNoteResult.ToString());

            if (OnNoteResultEvent != null)
            {
                OnNoteResultEvent(TheEvt);
            }
        }
        private void _OnNotifyItemResultEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyItemResultEvent TheEvt = Evt.CastTo<TownNotifyItemResultEvent>();
            if (TheEvt == null)
            {
                return;
            }

            // EIR_NOT_IN_YOR_POCKET is the highest result accepted; larger values are logged as
            // unknown and dropped.
            if (TheEvt.Result > (byte)(EItemResult.EIR_NOT_IN_YOR_POCKET))
            {
                PeldevioDebug.Warning("ItemResult", "UNKNOWN");
                return;
            }

            EItemResult eItemResult = (EItemResult)TheEvt.Result;
            PeldevioDebug.Detail("ItemResult", eItemResult.ToString());

            if (OnItemResultEvent != null)
            {
                OnItemResultEvent(TheEvt);
            }
        }


        private void _OnNotifyTriggerFunctionEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyTriggerFunctionEvent TheEvt = Evt.CastTo<GameNotifyTriggerFunctionEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Detail("TriggerFunction", "Function: " + TheEvt.Function);

            if (OnTriggerFunctionEvent != null)
            {
                OnTriggerFunctionEvent(TheEvt);
            }
        }

        /// <summary>
        /// Adds every achievement template the player has not completed to the tracker. Counts
        /// includes only those that AddAchievement accepted.
        /// </summary>
        private void _OnNotifyStartTrackingAchievementEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyStartTrackingAchievementEvent TheEvt = Evt.CastTo<TownNotifyStartTrackingAchievementEvent>();
            if (TheEvt == null)
            {
                return;
            }

            GenericTable<AchievementTemplate> AchievementTemplateTable = TableManager.GetAchievementTemplateTable();
            int Counts = 0;
            foreach (var ItTemp in AchievementTemplateTable.m_Container)
            {
                if (m_PlayerEntity.IsAchievementComplete((ushort)ItTemp.Value.ID))
                    continue;

                if (m_AchievementTracker.AddAchievement(ItTemp.Value.ID))
                {
                    ++Counts;
                }
            }

            PeldevioDebug.Log(LOG_SCOPE, "StartTrackingAchievement! Count = " + Counts);
        }
        /// <summary>
        /// Order matters: the tracker forgets the achievement first, then _VerifyScholarship checks
        /// whether this completion unlocks a higher scholarship and requests it, and only after
        /// that are listeners told.
        /// </summary>
        private void _OnNotifyCompleteAchievementEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyCompleteAchievementEvent TheEvt = Evt.CastTo<TownNotifyCompleteAchievementEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Detail("CompleteAchievement", "ID: " + TheEvt.AchievementID);
            m_AchievementTracker.RemoveAchievement(TheEvt.AchievementID);

            _VerifyScholarship();

            if (OnCompleteAchievementEvent != null)
            {
                OnCompleteAchievementEvent(TheEvt);
            }
        }
        /// <summary>
        /// Only logs and forwards. Scholarship checks run from the Level property write in
        /// OnEntityUpdate instead.
        /// </summary>
        private void _OnNotifyLevelUpEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyLevelUpEvent TheEvt = Evt.CastTo<GameNotifyLevelUpEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Log("LevelUp", "Level = " + TheEvt.Level);

            if (OnLevelUpEvent != null)
            {
                OnLevelUpEvent(TheEvt);
            }
        }
        /// <summary>
        /// Logs the ItemID and Amount and forwards the event; the inventory is not changed here.
        /// </summary>
        private void _OnNotifyRewardEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyRewardEvent TheEvt = Evt.CastTo<GameNotifyRewardEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Detail("Reward", "ItemID[" + TheEvt.ItemID + "], Amount[" + TheEvt.Amount + "].");

            if (OnRewardEvent != null)
            {
                OnRewardEvent(TheEvt);
            }
        }

        /// <summary>
        /// Logs the Money cost and forwards it; ConfirmRevive is how the player's answer is sent
        /// back.
        /// </summary>
        private void _OnNotifyReviveCostEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyReviveCostEvent TheEvt = Evt.CastTo<GameNotifyReviveCostEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Detail("ReviveCost", "Money = " + TheEvt.Money);
            if (OnReviveCostEvent != null)
            {
                OnReviveCostEvent(TheEvt);
            }
        }
        private void _OnNotifyReviveEvent(Entity Ent, EntityEvent Evt)
        {
            GameNotifyReviveEvent TheEvt = Evt.CastTo<GameNotifyReviveEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Log(LOG_SCOPE, "Revived!!");

            if (OnReviveEvent != null)
            {
                OnReviveEvent(TheEvt);
            }
        }

        /// <summary>
        /// Routes by EnergyType. Values other than EET_ENERGY and EET_ARENA_ENERGY are only logged.
        /// </summary>
        private void _OnNotifyEnergyNotEnoughEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyEnergyNotEnoughEvent TheEvt = Evt.CastTo<TownNotifyEnergyNotEnoughEvent>();
            if (TheEvt == null)
            {
                return;
            }

            EEnergyType eEnergyType = (EEnergyType)TheEvt.EnergyType;
            PeldevioDebug.Log(LOG_SCOPE, eEnergyType.ToString() + " is NOT enough!!");

            if(eEnergyType == EEnergyType.EET_ENERGY)
            {
                if (OnEnergyNotEnoughEvent != null)
                {
                    OnEnergyNotEnoughEvent();
                }
            }
            else if(eEnergyType == EEnergyType.EET_ARENA_ENERGY)
            {
                if (OnArenaEnergyNotEnoughEvent != null)
                {
                    OnArenaEnergyNotEnoughEvent();
                }
            }
        }

        /// <summary>
        /// Status is cast to EPaymentResult and logged together with Sign, then the event is
        /// forwarded unchanged; nothing is checked locally.
        /// </summary>
        private void _OnNotifyPaymentResultEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyPaymentResultEvent TheEvt = Evt.CastTo<TownNotifyPaymentResultEvent>();
            if (TheEvt == null)
            {
                return;
            }

            EPaymentResult ePaymentResult = (EPaymentResult)TheEvt.Status;
            PeldevioDebug.Detail("Payment", "Status[" + ePaymentResult.ToString() + "], Sign = " + TheEvt.Sign);

            if (OnPaymentResultEvent != null)
            {
                OnPaymentResultEvent(TheEvt);
            }
        }

        /// <summary>
        /// Logs the question number and the correct answer, then forwards the event.
        /// </summary>
        private void _OnNotifyCorrectAnwerEvent(Entity Ent, EntityEvent Evt)
        {
            TownNotifyCorrectAnswerEvent TheEvt = Evt.CastTo<TownNotifyCorrectAnswerEvent>();
            if (TheEvt == null)
            {
                return;
            }

            PeldevioDebug.Detail("CorrectAnwer", "Question No.[" + TheEvt.Number + "], Answer[" + TheEvt.Answer + "].");

            if (OnCorrectAnswerEvent != null)
            {
                OnCorrectAnswerEvent(TheEvt);
            }
        }
    }
}
