/*
 * Keeps the client's view of rankings. OnInit hooks the framework's entity and event callbacks,
 * OnEntityCreate caches the RankPlayerEntity, and later updates to that same entity raise
 * OnScoreRankChanged or OnPKScoreRankChanged for each rank property written. Requests for the
 * player's own rank or for a ranking list are sent by triggering events on the cached player
 * entity, so they do nothing until that entity exists. Ranking list notifications are copied into
 * a map keyed by the rank type byte, logged, and announced through OnRankingListUpdate, while PK
 * list notifications go straight to OnPKListUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientComponents
{
    /// <summary>
    /// 客户端排行榜模块。
    /// </summary>
    public class RankComponent : Peldevio.IClientComponent
    {
        #region 属性

        /// <summary>
        /// 日志范围名。
        /// </summary>
        private const string LOG_SCOPE = "Rank";

        /// <summary>
        /// 玩家实体。
        /// </summary>
        private EntityLibrary.RankPlayerEntity m_PlayerEntity = null;

        /// <summary>
        /// 排行榜数据。
        /// </summary>
        private Dictionary<byte, List<EntityLibrary.SRankInfo>> m_RankListMap = new Dictionary<byte, List<EntityLibrary.SRankInfo>>();

        #endregion

        #region 回调

        /// <summary>
        /// 排名发生变化时触发的回调
        /// </summary>
        /// <param name="Rank"></param>
        public delegate void OnRankChangedHandler(uint Rank);

        /// <summary>
        /// PVE关卡积分榜排名发生变化。
        /// </summary>
        public event OnRankChangedHandler OnScoreRankChanged = null;

        /// <summary>
        /// PVP明星积分榜排名发生变化
        /// </summary>
        public event OnRankChangedHandler OnPKScoreRankChanged = null;

        /// <summary>
        /// 榜单内容更新
        /// </summary>
        /// <param name="RankType"></param>
        public delegate void OnRankingListUpdateHandler(byte RankType);

        /// <summary>
        /// 排行榜列表更新。
        /// </summary>
        public event OnRankingListUpdateHandler OnRankingListUpdate = null;

        /// <summary>
        /// 对战列表回调
        /// </summary>
        /// <param name="Evt"></param>
        public delegate void OnEventHandler(Peldevio.EntityEvent Evt);

        /// <summary>
        /// 返回对战列表回包。
        /// </summary>
        public event OnEventHandler OnPKListUpdate = null;

        #endregion

        #region 实现

        /// <summary>
        /// 初始化。
        /// </summary>
        public override void OnInit()
        {
            // 监听事件。
            GetFramework().OnEntityCreate += OnEntityCreate;
            GetFramework().OnEntityUpdate += OnEntityUpdate;
            // OnEntityDestroy has an empty body, so a destroyed player entity stays cached until
            // OnRelease clears it.
            GetFramework().OnEntityDestroy += OnEntityDestroy;
            // Received events are routed by class ID in OnReceiveEvent; only the ranking list and
            // PK list notifications are acted on.
            GetFramework().OnReceiveEvent += OnReceiveEvent;

            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnInit!");
        }

        /// <summary>
        /// 资源释放。
        /// </summary>
        public override void OnRelease()
        {
            // After release, GmRequestRanking and RequestRankingList log a warning and return
            // until a new RankPlayerEntity is created, and GetRankingList reports false for every
            // type until notifications arrive again.
            m_PlayerEntity = null;
            m_RankListMap.Clear();
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnRelease!");
        }

        /// <summary>
        /// 更新。
        /// </summary>
        public override void OnUpdate()
        {
        }

        #endregion

        /// <summary>
        /// 输出实体信息。
        /// </summary>
        /// <param name="Ent"></param>
        private void DumpEntity(Peldevio.Entity Ent)
        {
            // A null entity prints nothing, as when the playerinfo command runs before any player
            // entity was created.
            if (Ent == null)
                return;

            // Logs the runtime type and IDs, then walks the class property list by index so each
            // listed property is printed with its value read from this entity.
            Peldevio.PeldevioDebug.Log(Ent.GetType().ToString(), "ClassID = " + Ent.GetClassID() + ", EntityID = " + Ent.ID.GetID());
            Peldevio.PropertyList PropertyList = Ent.GetPropertyList();
            for (int i = 0; i < PropertyList.GetPropertyCount(); ++i)
            {
                Peldevio.PropertyDetail Detail = PropertyList.GetPropertyDetail(i);
                Peldevio.PeldevioDebug.Log(LOG_SCOPE, "[" + Detail.Name + "] = " + Detail.GetValueAsString(Ent));
            }
        }

        /// <summary>
        /// 实体创建，判断是否为玩家实体。
        /// </summary>
        /// <param name="Ent"></param>
        private void OnEntityCreate(Peldevio.Entity Ent)
        {
            // The null check treats a failed cast as a non-rank entity; a later rank player entity
            // replaces the cached one.
            EntityLibrary.RankPlayerEntity PlayerEntity = Ent.CastTo<EntityLibrary.RankPlayerEntity>();
            if (PlayerEntity != null)
            {
                m_PlayerEntity = PlayerEntity;
                Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "PlayerID[" + Ent.ID.GetID() + "]" +
                                                ", SinglePlayerRank[" + PlayerEntity.ScoreRank + "]" +
                                                ", PKRank[" + PlayerEntity.PKScoreRank + "].");
            }
        }

        /// <summary>
        /// 实体更新，判断玩家的数据是否发生变化。
        /// </summary>
        /// <param name="Ent"></param>
        private void OnEntityUpdate(Peldevio.Entity Ent)
        {
            EntityLibrary.RankPlayerEntity PlayerEntity = Ent.CastTo<EntityLibrary.RankPlayerEntity>();
            // Reference comparison ignores updates to any rank player entity other than the cached
            // one.
            if (PlayerEntity != null && PlayerEntity == m_PlayerEntity)
            {
                // IsWritten with the property index tests whether ScoreRank was written in this
                // update; the branch is skipped when nothing subscribes, and both rank events can
                // fire from a single update.
                if (m_PlayerEntity.IsWritten(EntityLibrary.RankPlayerEntity.GetPropertyIndexScoreRank()) && OnScoreRankChanged != null)
                {
                    Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "PlayerID[" + Ent.ID.GetID() + "]" +
                                                    ", SinglePlayerScoreRank[" + PlayerEntity.ScoreRank + "].");
                    OnScoreRankChanged(m_PlayerEntity.ScoreRank);
                }

                // Same check for PKScoreRank, independent of the ScoreRank branch above.
                if (m_PlayerEntity.IsWritten(EntityLibrary.RankPlayerEntity.GetPropertyIndexPKScoreRank()) && OnPKScoreRankChanged != null)
                {
                    Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "PlayerID[" + Ent.ID.GetID() + "]" +
                                                    ", PKScoreRank[" + PlayerEntity.PKScoreRank + "].");
                    OnPKScoreRankChanged(m_PlayerEntity.PKScoreRank);
                }
            }
        }

        /// <summary>
        /// 实体销毁。
        /// </summary>
        /// <param name="Ent"></param>
        private void OnEntityDestroy(Peldevio.Entity Ent)
        {
        }

        /// <summary>
        /// 处理事件通知。
        /// </summary>
        /// <param name="Ent"></param>
        /// <param name="Evt"></param>
        private void OnReceiveEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
        {
            // The event's class ID matches the values the event classes return from
            // GetStaticClassID, so it selects the typed handler; other IDs fall through and are
            // ignored.
            switch ((EntityLibrary.ECustomEventID)(Evt.GetClassID()))
            {
                case EntityLibrary.ECustomEventID.EEEID_RANK_NOTIFY_RANKING_LIST_EVENT:
                    _OnNotifyRankingListEvent(Ent, Evt);
                    break;
                case EntityLibrary.ECustomEventID.EEEID_RANK_NOTIFY_P_K_LIST_EVENT:
                    _OnNotifyPKListEvent(Ent, Evt);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取Gateway连接通道Id。
        /// </summary>
        /// <returns></returns>
        public override ushort GetGatewayChannelID()
        {
            // The rank component's gateway channel, taken from the shared EGatewayChannelID enum.
            return (ushort)EGatewayChannelID.EGCID_RANK;
        }

        /// <summary>
        /// 获取功能Id。
        /// </summary>
        /// <returns></returns>
        public override int GetComponentID()
        {
            return (int)EClientComponentID.ECCID_RANK;
        }

        /// <summary>
        /// 获取本功能的玩家实体。
        /// </summary>
        /// <returns></returns>
        public override Peldevio.Entity GetPlayerEntity()
        {
            // Null until OnEntityCreate has seen a RankPlayerEntity, and null again after
            // OnRelease.
            return this.m_PlayerEntity;
        }

        /// <summary>
        /// 调试命令。
        /// </summary>
        /// <param name="CmdStringArray"></param>
        public override void OnCommand(string[] CmdStringArray)
        {
            // Only commands whose first word is rank and that carry a subcommand are handled, e.g.
            // rank playerinfo, rank list 0, rank rank 1 or rank update 0.
            if (CmdStringArray[0] != "rank" || CmdStringArray.Length < 2)
                return;

            // 输出玩家实体属性。
            if (CmdStringArray[1] == "playerinfo")
            {
                DumpEntity(m_PlayerEntity);
            }

            // Every subcommand except playerinfo needs a rank type as the third word.
            if (CmdStringArray.Length < 3)
                return;

            // byte.Parse throws on text that is not a number in 0..255; only types 0 and 1 get
            // past this check, so rank list 2 just logs a warning.
            byte RankType = byte.Parse(CmdStringArray[2]);
            if (RankType >= 2)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "Invalid RankType: " + RankType);
                return;
            }

            // 显示排行榜。
            if (CmdStringArray[1] == "list")
            {
                // list prints the cached copy without contacting the server, whereas update asks
                // for a fresh list that later arrives as a notification and is printed by
                // _OnNotifyRankingListEvent.
                _ShowRankingList(RankType);
            }

            // 请求查看自己的排名。
            if (CmdStringArray[1] == "rank")
            {
                GmRequestRanking(RankType);
            }

            // 请求排行榜。
            if (CmdStringArray[1] == "update")
            {
                RequestRankingList(RankType);
            }
        }

        /// <summary>
        /// 获取排行榜数据。
        /// </summary>
        /// <param name="byRankType"></param>
        /// <param name="RankList"></param>
        /// <returns></returns>
        public bool GetRankingList(byte byRankType, out List<EntityLibrary.SRankInfo> RankList)
        {
            // Returns false with a null list until a notification for that type has arrived; on
            // success the list is the cached instance, which later notifications clear and refill
            // in place.
            return m_RankListMap.TryGetValue(byRankType, out RankList);
        }

        /// <summary>
        /// 请求查看自己的排名。
        /// </summary>
        /// <param name="byRankType"></param>
        public void GmRequestRanking(byte byRankType)
        {
            // The request travels as an event triggered on the player entity, so nothing can be
            // sent without one.
            if (m_PlayerEntity == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "GmRequestRanking: RankPlayerEntity is NULL.");
                return;
            }

            EntityLibrary.GmRequestRankingEvent Evt = new EntityLibrary.GmRequestRankingEvent();
            Evt.RankType = byRankType;
            m_PlayerEntity.TriggerEvent(Evt);

            Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "GmRequestRanking: " + byRankType);
        }

        /// <summary>
        /// 请求排名列表。
        /// </summary>
        /// <param name="byRankType"></param>
        public void RequestRankingList(byte byRankType)
        {
            if (m_PlayerEntity == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "RequestRankingList: RankPlayerEntity is NULL.");
                return;
            }

            // A ranking list reply is handled by _OnNotifyRankingListEvent when a
            // RankNotifyRankingListEvent is received.
            EntityLibrary.RankRequestRankingListEvent Evt = new EntityLibrary.RankRequestRankingListEvent();
            Evt.RankType = byRankType;
            m_PlayerEntity.TriggerEvent(Evt);

            Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "RequestRankingList: " + byRankType);
        }

        /// <summary>
        /// 显示排行榜。
        /// </summary>
        /// <param name="byRankType"></param>
        private void _ShowRankingList(byte byRankType)
        {
            List<EntityLibrary.SRankInfo> RankList = null;
            // A missing key means no list of that type has been received yet.
            if (!this.m_RankListMap.TryGetValue(byRankType, out RankList))
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "Invalid RankType[" + byRankType + "].");
                return;
            }

            Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "===== Rank List [" + byRankType + "] =====");
            foreach (EntityLibrary.SRankInfo Info in RankList)
            {
                // Each entry is logged under its rank, with Value1 labelled as score and Value2 as
                // level.
                Peldevio.PeldevioDebug.Detail("[" + Info.Rank + "]", "Name[" + Info.Name + "]" +
                                                                ", Scholarship[" + Info.Scholarship + "]" +
                                                                ", Score[" + Info.Value1 + "]" +
                                                                ", Level[" + Info.Value2 + "].");
            }
        }

        /// <summary>
        /// 排名数据通知。
        /// </summary>
        /// <param name="Ent"></param>
        /// <param name="Evt"></param>
        private void _OnNotifyRankingListEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
        {
            // A null cast result drops an event that is not a ranking list notification.
            EntityLibrary.RankNotifyRankingListEvent RankNotifyEvt = Evt.CastTo<EntityLibrary.RankNotifyRankingListEvent>();
            if (RankNotifyEvt == null)
                return;

            List<EntityLibrary.SRankInfo> RankList = null;
            // An existing list is reused instead of replaced, so a list previously returned by
            // GetRankingList sees the new contents; its old entries are discarded first.
            if (this.m_RankListMap.TryGetValue(RankNotifyEvt.RankType, out RankList))
            {
                RankList.Clear();
                foreach (EntityLibrary.SRankInfo Info in RankNotifyEvt.m_RankList)
                {
                    RankList.Add(Info);
                }
            }
            else
            {
                // The first notification for a type creates the list and adds it to the map.
                RankList = new List<EntityLibrary.SRankInfo>();
                foreach (EntityLibrary.SRankInfo Info in RankNotifyEvt.m_RankList)
                {
                    RankList.Add(Info);
                }
                this.m_RankListMap.Add(RankNotifyEvt.RankType, RankList);
            }

            // The map is already updated at this point, so OnRankingListUpdate subscribers can
            // read the new list through GetRankingList.
            _ShowRankingList(RankNotifyEvt.RankType);

            if (OnRankingListUpdate != null)
            {
                OnRankingListUpdate(RankNotifyEvt.RankType);
            }
        }

        private void _OnNotifyPKListEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
        {
            // PK list notifications are not cached; the typed event is handed to subscribers as it
            // is, and nothing happens when there are none.
            EntityLibrary.RankNotifyPKListEvent RankNotifyEvt = Evt.CastTo<EntityLibrary.RankNotifyPKListEvent>();
            if (RankNotifyEvt == null)
                return;

            if (OnPKListUpdate != null)
            {
                OnPKListUpdate(RankNotifyEvt);
            }
        }
    }
}
