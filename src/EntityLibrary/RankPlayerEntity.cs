/*
 * Declares the rank feature's replicated data: two Entity subclasses whose property setters report
 * changes through _MarkDirty, and three events that carry rank data in serialized form. Each
 * entity keeps a static PropertyList and static property indices. RegisterProperty links the list
 * to BaseClass's list, registers BaseClass, and adds this class's properties once.
 * UpdatePropertyIndex then looks each index up by name, so it must run after RegisterProperty;
 * until it does, every index is 0 and every setter marks index 0. RankComponent reads ScoreRank
 * and PKScoreRank through these indices and routes the notification event by its class ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    /// <summary>
    /// Holds the player's two rank numbers; RankComponent caches one instance and raises its
    /// rank-change events when these properties are written.
    /// </summary>
    public class RankPlayerEntity : Entity
    {
        public RankPlayerEntity()
        {
            // Fields start at 0 and these assignments are also 0, so the equality check in each
            // setter keeps the constructor from marking anything dirty.
            GameID = 0;
            ScoreRank = 0;
            PKScoreRank = 0;
            
        }

        ~RankPlayerEntity()
        {

        }

        #region 属性
        private Byte m_GameID;
        public static int GetPropertyIndexGameID() { return s_PropertyIndexGameID; }
        public Byte GameID
        {
            get
            {
                return m_GameID;
            }
            set
            {
                // Writing an equal value does nothing, so only real changes reach _MarkDirty.
                if (m_GameID != value)
                {
                    m_GameID = value;
                    _MarkDirty(s_PropertyIndexGameID);
                }
            }
        }

        private UInt32 m_ScoreRank;
        public static int GetPropertyIndexScoreRank() { return s_PropertyIndexScoreRank; }
        public UInt32 ScoreRank
        {
            get
            {
                return m_ScoreRank;
            }
            set
            {
                if (m_ScoreRank != value)
                {
                    m_ScoreRank = value;
                    // This is the same index that RankComponent passes to IsWritten when deciding
                    // whether to raise OnScoreRankChanged.
                    _MarkDirty(s_PropertyIndexScoreRank);
                }
            }
        }

        private UInt32 m_PKScoreRank;
        public static int GetPropertyIndexPKScoreRank() { return s_PropertyIndexPKScoreRank; }
        public UInt32 PKScoreRank
        {
            get
            {
                return m_PKScoreRank;
            }
            set
            {
                if (m_PKScoreRank != value)
                {
                    m_PKScoreRank = value;
                    // Same pattern as ScoreRank; RankComponent checks this index to decide whether
                    // to raise OnPKScoreRankChanged.
                    _MarkDirty(s_PropertyIndexPKScoreRank);
                }
            }
        }
        #endregion

        #region 属性表相关
        /// <summary>
        /// Instances and the class share one static list, so both getters return the same object.
        /// </summary>
        public override PropertyList GetPropertyList() { return s_PropertyList; }
        public static PropertyList GetClassPropertyList() { return s_PropertyList; }

        /// <summary>
        /// 注册类属性表
        /// </summary>
        public static void RegisterProperty()
        {
            // The parent link is set and BaseClass is registered before this class's own
            // properties are added.
            s_PropertyList.SetParent(BaseClass.GetClassPropertyList());
            BaseClass.RegisterProperty();

            // This runs on every call, outside the init guard, so parent properties are refreshed
            // even when this class's list was already built.
            s_PropertyList.UpdateParentProperty();

            // The IsInit guard makes repeated calls add nothing; the flag is set before the adds,
            // so the three properties are added once, in this order.
            if (!s_PropertyList.IsInit())
            {
                s_PropertyList.SetInit();

                // These names must match the strings in UpdatePropertyIndex, and the property
                // types line up with the C# types Byte, UInt32 and UInt32.
                s_PropertyList.AddProperty("GameID", EDefaultProperty.EPT_BYTE, 1);
                s_PropertyList.AddProperty("ScoreRank", EDefaultProperty.EPT_UINT, 1);
                s_PropertyList.AddProperty("PKScoreRank", EDefaultProperty.EPT_UINT, 1);
            }
        }
        #endregion

        #region 反射相关
        /// <summary>
        /// Fixed class ID for this entity type, different from the one RankRecordEntity returns.
        /// </summary>
        public static int GetStaticClassID() { return 26; }
        public override int GetClassID() { return GetStaticClassID(); }
        #endregion

        #region 内部


        #region 属性index
        /// <summary>
        /// These stay 0 until UpdatePropertyIndex runs.
        /// </summary>
        private static int s_PropertyIndexGameID = 0;
        private static int s_PropertyIndexScoreRank = 0;
        private static int s_PropertyIndexPKScoreRank = 0;

        #endregion

        private static PropertyList s_PropertyList = new PropertyList();

        #endregion

        /// <summary>
        /// property索引更新
        /// </summary>
        public static void UpdatePropertyIndex()
        {
            // Reads each index back by the name registered in RegisterProperty, so the indices are
            // only meaningful after RegisterProperty has filled the list.
            s_PropertyIndexGameID = s_PropertyList.GetPropertyIndex("GameID");
            s_PropertyIndexScoreRank = s_PropertyList.GetPropertyIndex("ScoreRank");
            s_PropertyIndexPKScoreRank = s_PropertyList.GetPropertyIndex("PKScoreRank");
        }

    }

    /// <summary>
    /// Stores one ranking record: a player's ID, name, character text, scholarship, week and day
    /// numbers, three generic values and a rank.
    /// </summary>
    public class RankRecordEntity : Entity
    {
        public RankRecordEntity()
        {
            // The zero assignments match the default fields and mark nothing; the two string.Empty
            // assignments (the fields start null) and Scholarship = 30 differ from the defaults
            // and go through _MarkDirty, so a new record starts with those three properties
            // marked.
            GameID = 0;
            PlayerID = 0;
            PlayerName = string.Empty;
            CharacterInfo = string.Empty;
            Scholarship = 30;
            WeekNumber = 0;
            DayOfWeek = 0;
            Value1 = 0;
            Value2 = 0;
            Value3 = 0;
            Rank = 0;
        }

        ~RankRecordEntity()
        {

        }

        #region 属性
        private Byte m_GameID;
        public static int GetPropertyIndexGameID() { return s_PropertyIndexGameID; }
        public Byte GameID
        {
            get
            {
                return m_GameID;
            }
            set
            {
                if (m_GameID != value)
                {
                    m_GameID = value;
                    _MarkDirty(s_PropertyIndexGameID);
                }
            }
        }

        private UInt64 m_PlayerID;
        public static int GetPropertyIndexPlayerID() { return s_PropertyIndexPlayerID; }
        public UInt64 PlayerID
        {
            get
            {
                return m_PlayerID;
            }
            set
            {
                if (m_PlayerID != value)
                {
                    m_PlayerID = value;
                    _MarkDirty(s_PropertyIndexPlayerID);
                }
            }
        }

        private string m_PlayerName;
        public static int GetPropertyIndexPlayerName() { return s_PropertyIndexPlayerName; }
        public string PlayerName
        {
            get
            {
                return m_PlayerName;
            }
            set
            {
                // C# string comparison is by value, so assigning an equal name held in a different
                // string object marks nothing.
                if (m_PlayerName != value)
                {
                    m_PlayerName = value;
                    _MarkDirty(s_PropertyIndexPlayerName);
                }
            }
        }

        private string m_CharacterInfo;
        public static int GetPropertyIndexCharacterInfo() { return s_PropertyIndexCharacterInfo; }
        public string CharacterInfo
        {
            get
            {
                return m_CharacterInfo;
            }
            set
            {
                if (m_CharacterInfo != value)
                {
                    m_CharacterInfo = value;
                    _MarkDirty(s_PropertyIndexCharacterInfo);
                }
            }
        }

        private UInt16 m_Scholarship;
        public static int GetPropertyIndexScholarship() { return s_PropertyIndexScholarship; }
        public UInt16 Scholarship
        {
            get
            {
                return m_Scholarship;
            }
            set
            {
                if (m_Scholarship != value)
                {
                    m_Scholarship = value;
                    _MarkDirty(s_PropertyIndexScholarship);
                }
            }
        }


        private Byte m_WeekNumber;
        public static int GetPropertyIndexWeekNumber() { return s_PropertyIndexWeekNumber; }
        public Byte WeekNumber
        {
            get
            {
                return m_WeekNumber;
            }
            set
            {
                if (m_WeekNumber != value)
                {
                    m_WeekNumber = value;
                    _MarkDirty(s_PropertyIndexWeekNumber);
                }
            }
        }

        private Byte m_DayOfWeek;
        public static int GetPropertyIndexDayOfWeek() { return s_PropertyIndexDayOfWeek; }
        public Byte DayOfWeek
        {
            get
            {
                return m_DayOfWeek;
            }
            set
            {
                if (m_DayOfWeek != value)
                {
                    m_DayOfWeek = value;
                    _MarkDirty(s_PropertyIndexDayOfWeek);
                }
            }
        }

        private UInt64 m_Value1;
        public static int GetPropertyIndexValue1() { return s_PropertyIndexValue1; }
        public UInt64 Value1
        {
            get
            {
                return m_Value1;
            }
            set
            {
                if (m_Value1 != value)
                {
                    m_Value1 = value;
                    _MarkDirty(s_PropertyIndexValue1);
                }
            }
        }

        private UInt64 m_Value2;
        public static int GetPropertyIndexValue2() { return s_PropertyIndexValue2; }
        public UInt64 Value2
        {
            get
            {
                return m_Value2;
            }
            set
            {
                if (m_Value2 != value)
                {
                    m_Value2 = value;
                    _MarkDirty(s_PropertyIndexValue2);
                }
            }
        }

        private UInt64 m_Value3;
        public static int GetPropertyIndexValue3() { return s_PropertyIndexValue3; }
        public UInt64 Value3
        {
            get
            {
                return m_Value3;
            }
            set
            {
                if (m_Value3 != value)
                {
                    m_Value3 = value;
                    _MarkDirty(s_PropertyIndexValue3);
                }
            }
        }

        private UInt64 m_Rank;
        public static int GetPropertyIndexRank() { return s_PropertyIndexRank; }
        public UInt64 Rank
        {
            get
            {
                return m_Rank;
            }
            set
            {
                if (m_Rank != value)
                {
                    m_Rank = value;
                    _MarkDirty(s_PropertyIndexRank);
                }
            }
        }
        #endregion

        #region 属性表相关
        public override PropertyList GetPropertyList() { return s_PropertyList; }
        public static PropertyList GetClassPropertyList() { return s_PropertyList; }

        /// <summary>
        /// 注册类属性表
        /// </summary>
        public static void RegisterProperty()
        {
            s_PropertyList.SetParent(BaseClass.GetClassPropertyList());
            BaseClass.RegisterProperty();

            s_PropertyList.UpdateParentProperty();

            if (!s_PropertyList.IsInit())
            {
                s_PropertyList.SetInit();

                // Eleven properties in this order; the STDSTRING entries back the two string
                // properties and USHORT backs Scholarship.
                s_PropertyList.AddProperty("GameID", EDefaultProperty.EPT_BYTE, 1);
                s_PropertyList.AddProperty("PlayerID", EDefaultProperty.EPT_UINT64, 1);
                s_PropertyList.AddProperty("PlayerName", EDefaultProperty.EPT_STDSTRING, 1);
                s_PropertyList.AddProperty("CharacterInfo", EDefaultProperty.EPT_STDSTRING, 1);
                s_PropertyList.AddProperty("Scholarship", EDefaultProperty.EPT_USHORT, 1);
                s_PropertyList.AddProperty("WeekNumber", EDefaultProperty.EPT_BYTE, 1);
                s_PropertyList.AddProperty("DayOfWeek", EDefaultProperty.EPT_BYTE, 1);
                s_PropertyList.AddProperty("Value1", EDefaultProperty.EPT_UINT64, 1);
                s_PropertyList.AddProperty("Value2", EDefaultProperty.EPT_UINT64, 1);
                s_PropertyList.AddProperty("Value3", EDefaultProperty.EPT_UINT64, 1);
                s_PropertyList.AddProperty("Rank", EDefaultProperty.EPT_UINT64, 1);
            }
        }
        #endregion

        #region 反射相关
        /// <summary>
        /// Fixed class ID that tells this type apart from RankPlayerEntity.
        /// </summary>
        public static int GetStaticClassID() { return 27; }
        public override int GetClassID() { return GetStaticClassID(); }
        #endregion

        #region 内部


        #region 属性index
        /// <summary>
        /// All eleven indices stay 0 until UpdatePropertyIndex runs after RegisterProperty.
        /// </summary>
        private static int s_PropertyIndexGameID = 0;
        private static int s_PropertyIndexPlayerID = 0;
        private static int s_PropertyIndexPlayerName = 0;
        private static int s_PropertyIndexCharacterInfo = 0;
        private static int s_PropertyIndexScholarship = 0;
        private static int s_PropertyIndexWeekNumber = 0;
        private static int s_PropertyIndexDayOfWeek = 0;
        private static int s_PropertyIndexValue1 = 0;
        private static int s_PropertyIndexValue2 = 0;
        private static int s_PropertyIndexValue3 = 0;
        private static int s_PropertyIndexRank = 0;

        #endregion

        private static PropertyList s_PropertyList = new PropertyList();

        #endregion

        /// <summary>
        /// property索引更新
        /// </summary>
        public static void UpdatePropertyIndex()
        {
            // Same by-name lookup as in RankPlayerEntity; each string must equal its AddProperty
            // name.
            s_PropertyIndexGameID = s_PropertyList.GetPropertyIndex("GameID");
            s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
            s_PropertyIndexPlayerName = s_PropertyList.GetPropertyIndex("PlayerName");
            s_PropertyIndexCharacterInfo = s_PropertyList.GetPropertyIndex("CharacterInfo");
            s_PropertyIndexScholarship = s_PropertyList.GetPropertyIndex("Scholarship");
            s_PropertyIndexWeekNumber = s_PropertyList.GetPropertyIndex("WeekNumber");
            s_PropertyIndexDayOfWeek = s_PropertyList.GetPropertyIndex("DayOfWeek");
            s_PropertyIndexValue1 = s_PropertyList.GetPropertyIndex("Value1");
            s_PropertyIndexValue2 = s_PropertyList.GetPropertyIndex("Value2");
            s_PropertyIndexValue3 = s_PropertyList.GetPropertyIndex("Value3");
            s_PropertyIndexRank = s_PropertyList.GetPropertyIndex("Rank");
        }

    }

    /// <summary>
    /// 玩家请求自己的排名。
    /// </summary>
    public class GmRequestRankingEvent : Peldevio.EntityEvent
    {
        #region 属性
        /// <summary>
        /// RankComponent's debug command only lets 0 or 1 through, but this event accepts any byte.
        /// </summary>
        public Byte RankType { get; set; }
        #endregion

        public GmRequestRankingEvent()
        {
            RankType = 0;
        }

        ~GmRequestRankingEvent()
        {

        }

        #region 序列化/反序列化相关
        public override void Serialize(Peldevio.StreamEncoder Encoder)
        {
            // The whole payload is the single RankType byte, and Deserialize reads it back the
            // same way.
            Encoder.EncodeByte(RankType);
        }

        public override void Deserialize(Peldevio.StreamDecoder Decoder)
        {
            RankType = Decoder.DecodeByte();
        }
        #endregion

        #region 反射相关
        /// <summary>
        /// The class ID comes from the shared ECustomEventID enum, the same enum RankComponent
        /// switches on for incoming events.
        /// </summary>
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GM_REQUEST_RANKING_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
        #endregion
    }

    /// <summary>
    /// 玩家请求排行榜。
    /// </summary>
    public class RankRequestRankingListEvent : Peldevio.EntityEvent
    {
        #region 属性
        /// <summary>
        /// Selects the ranking list that RankComponent.RequestRankingList asks for.
        /// </summary>
        public Byte RankType { get; set; }
        #endregion

        public RankRequestRankingListEvent()
        {
            RankType = 0;
        }

        ~RankRequestRankingListEvent()
        {

        }

        #region 序列化/反序列化相关
        public override void Serialize(Peldevio.StreamEncoder Encoder)
        {
            // Encoded as one byte and read back the same way by Deserialize.
            Encoder.EncodeByte(RankType);
        }

        public override void Deserialize(Peldevio.StreamDecoder Decoder)
        {
            RankType = Decoder.DecodeByte();
        }
        #endregion

        #region 反射相关
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_RANK_REQUEST_RANKING_LIST_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
        #endregion
    }

    /// <summary>
    /// 通知玩家排行榜
    /// </summary>
    public class RankNotifyRankingListEvent : Peldevio.EntityEvent
    {
        #region 属性
        public Byte RankType { get; set; }
        /// <summary>
        /// A public list filled by Deserialize; RankComponent copies its entries into its own cache
        /// instead of keeping this list.
        /// </summary>
        public List<SRankInfo> m_RankList = new List<SRankInfo>();
        #endregion

        public RankNotifyRankingListEvent()
        {
            RankType = 0;
        }

        ~RankNotifyRankingListEvent()
        {

        }

        #region 序列化/反序列化相关
        /// <summary>
        /// Layout: the RankType byte, the entry count as a ushort, then for each entry PlayerID,
        /// Name, Scholarship, Value1, Value2 and Rank; Deserialize must read them in the same
        /// order.
        /// </summary>
        public override void Serialize(Peldevio.StreamEncoder Encoder)
        {
            Encoder.EncodeByte(RankType);

            // The count is written as a ushort, so the count field's range is 0 to 65535.
            Encoder.EncodeUShort((ushort)(m_RankList.Count));
            foreach (SRankInfo Info in m_RankList) 
            {
                Encoder.EncodeUInt64(Info.PlayerID);
                Encoder.EncodeString(Info.Name);
                Encoder.EncodeUShort(Info.Scholarship);
                Encoder.EncodeUInt64(Info.Value1);
                Encoder.EncodeUInt64(Info.Value2);
                Encoder.EncodeUInt(Info.Rank);
            }
        }

        public override void Deserialize(Peldevio.StreamDecoder Decoder)
        {
            RankType = Decoder.DecodeByte();

            // Clearing first keeps a reused event from appending to entries left over from an
            // earlier decode.
            m_RankList.Clear();
            // A count of 0 leaves the list empty, and RankComponent then stores an empty ranking
            // list for that type.
            ushort iCount = Decoder.DecodeUShort();
            for (ushort i = 0; i < iCount; ++i)
            {
                // A new SRankInfo is filled for each entry before it is added.
                SRankInfo Info = new SRankInfo();
                Info.PlayerID = Decoder.DecodeUInt64();
                Info.Name = Decoder.DecodeString();
                Info.Scholarship = Decoder.DecodeUShort();
                Info.Value1 = Decoder.DecodeUInt64();
                Info.Value2 = Decoder.DecodeUInt64();
                Info.Rank = Decoder.DecodeUInt();

                m_RankList.Add(Info);
            }
        }
        #endregion

        #region 反射相关
        /// <summary>
        /// This is the ID that RankComponent.OnReceiveEvent matches to route the event to
        /// _OnNotifyRankingListEvent.
        /// </summary>
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_RANK_NOTIFY_RANKING_LIST_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
        #endregion
    }


}
