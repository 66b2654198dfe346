/*
 * Holds a player's achievement record as ten unsigned numeric properties, from PlayerID through
 * BestPKRank. Each setter marks its own property dirty, and only when the value actually changes.
 * RegisterProperty registers the parent class list and then adds the ten properties once, each
 * with a name and a type code. UpdatePropertyIndex then looks up each name and caches the index
 * that the matching setter passes to _MarkDirty. The property list and the cached indices are
 * static, so every instance shares them, and the register-then-index setup is done once per class,
 * not once per object.
 */
using System;
using Peldevio;

namespace EntityLibrary
{
    public class AchievementRecordEntity : Peldevio.Entity
    {
        public AchievementRecordEntity()
            : base()
        {
            // Every backing field already defaults to 0, so none of these assignments changes a
            // value and a fresh record starts with nothing marked dirty.
            PlayerID = (UInt64)(0);
            RankACount = (UInt16)(0);
            RankSCount = (UInt16)(0);
            LastLoginDate = (UInt64)(0);
            LoginDays = (UInt16)(0);
            AchievementCount = (UInt16)(0);
            WinCount = (UInt32)(0);
            LoseCount = (UInt32)(0);
            PKWinCount = (UInt32)(0);
            BestPKRank = (UInt32)(0);
        }

        public UInt64 PlayerID
        {
            get
            {
                return m_PlayerID;
            }
            set
            {
                // Every setter below follows the same pattern: compare with the stored value,
                // store it, then mark the property dirty by its cached index. A repeated write of
                // the same value does nothing.
                if (m_PlayerID != value)
                {
                    m_PlayerID = value;
                    _MarkDirty(s_PropertyIndexPlayerID);
                }
            }
        }

        public UInt16 RankACount
        {
            get
            {
                return m_RankACount;
            }
            set
            {
                if (m_RankACount != value)
                {
                    m_RankACount = value;
                    _MarkDirty(s_PropertyIndexRankACount);
                }
            }
        }

        public UInt16 RankSCount
        {
            get
            {
                return m_RankSCount;
            }
            set
            {
                if (m_RankSCount != value)
                {
                    m_RankSCount = value;
                    _MarkDirty(s_PropertyIndexRankSCount);
                }
            }
        }

        public UInt64 LastLoginDate
        {
            get
            {
                return m_LastLoginDate;
            }
            set
            {
                if (m_LastLoginDate != value)
                {
                    m_LastLoginDate = value;
                    _MarkDirty(s_PropertyIndexLastLoginDate);
                }
            }
        }

        public UInt16 LoginDays
        {
            get
            {
                return m_LoginDays;
            }
            set
            {
                if (m_LoginDays != value)
                {
                    m_LoginDays = value;
                    _MarkDirty(s_PropertyIndexLoginDays);
                }
            }
        }

        public UInt16 AchievementCount
        {
            get
            {
                return m_AchievementCount;
            }
            set
            {
                if (m_AchievementCount != value)
                {
                    m_AchievementCount = value;
                    _MarkDirty(s_PropertyIndexAchievementCount);
                }
            }
        }

        public UInt32 WinCount
        {
            get
            {
                return m_WinCount;
            }
            set
            {
                if (m_WinCount != value)
                {
                    m_WinCount = value;
                    _MarkDirty(s_PropertyIndexWinCount);
                }
            }
        }

        public UInt32 LoseCount
        {
            get
            {
                return m_LoseCount;
            }
            set
            {
                if (m_LoseCount != value)
                {
                    m_LoseCount = value;
                    _MarkDirty(s_PropertyIndexLoseCount);
                }
            }
        }

        public UInt32 PKWinCount
        {
            get
            {
                return m_PKWinCount;
            }
            set
            {
                if (m_PKWinCount != value)
                {
                    m_PKWinCount = value;
                    _MarkDirty(s_PropertyIndexPKWinCount);
                }
            }
        }

        public UInt32 BestPKRank
        {
            get
            {
                return m_BestPKRank;
            }
            set
            {
                if (m_BestPKRank != value)
                {
                    m_BestPKRank = value;
                    _MarkDirty(s_PropertyIndexBestPKRank);
                }
            }
        }

        public override Peldevio.PropertyList    GetPropertyList()       {   return s_PropertyList;  }
        public static Peldevio.PropertyList      GetClassPropertyList()  {   return s_PropertyList;  }
        public static void                  RegisterProperty()
        {
            // The property list is linked to Peldevio.BaseClass's list, and that class is
            // registered first. Only then does UpdateParentProperty run, so it sees a parent list
            // that is already filled.
            s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
            Peldevio.BaseClass.RegisterProperty();
            s_PropertyList.UpdateParentProperty();

            // The IsInit flag is set before the properties are added, so calling RegisterProperty
            // again leaves the ten entries as they are instead of adding them twice.
            if (!s_PropertyList.IsInit())
            {
                s_PropertyList.SetInit();

                // Each type code matches its field's width: EPT_UINT64 for UInt64, EPT_USHORT for
                // UInt16, and EPT_UINT for UInt32. Changing a field's type means changing its code
                // here as well.
                s_PropertyList.AddProperty("PlayerID", EDefaultProperty.EPT_UINT64, 1);
                s_PropertyList.AddProperty("RankACount", EDefaultProperty.EPT_USHORT, 1);
                s_PropertyList.AddProperty("RankSCount", EDefaultProperty.EPT_USHORT, 1);
                s_PropertyList.AddProperty("LastLoginDate", EDefaultProperty.EPT_UINT64, 1);
                s_PropertyList.AddProperty("LoginDays", EDefaultProperty.EPT_USHORT, 1);
                s_PropertyList.AddProperty("AchievementCount", EDefaultProperty.EPT_USHORT, 1);
                s_PropertyList.AddProperty("WinCount", EDefaultProperty.EPT_UINT, 1);
                s_PropertyList.AddProperty("LoseCount", EDefaultProperty.EPT_UINT, 1);
                s_PropertyList.AddProperty("PKWinCount", EDefaultProperty.EPT_UINT, 1);
                s_PropertyList.AddProperty("BestPKRank", EDefaultProperty.EPT_UINT, 1);
            }
        }
        /// <summary>
        /// GetClassID returns this same constant, so static and per-instance queries for the class
        /// ID agree.
        /// </summary>
        public static int  GetStaticClassID() { return 12; }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        /// <summary>
        /// These lookups use the exact name strings given to AddProperty. A name spelled
        /// differently in either place gives its setter the wrong index.
        /// </summary>
        public static void UpdatePropertyIndex()
        {
            s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
            s_PropertyIndexRankACount = s_PropertyList.GetPropertyIndex("RankACount");
            s_PropertyIndexRankSCount = s_PropertyList.GetPropertyIndex("RankSCount");
            s_PropertyIndexLastLoginDate = s_PropertyList.GetPropertyIndex("LastLoginDate");
            s_PropertyIndexLoginDays = s_PropertyList.GetPropertyIndex("LoginDays");
            s_PropertyIndexAchievementCount = s_PropertyList.GetPropertyIndex("AchievementCount");
            s_PropertyIndexWinCount = s_PropertyList.GetPropertyIndex("WinCount");
            s_PropertyIndexLoseCount = s_PropertyList.GetPropertyIndex("LoseCount");
            s_PropertyIndexPKWinCount = s_PropertyList.GetPropertyIndex("PKWinCount");
            s_PropertyIndexBestPKRank = s_PropertyList.GetPropertyIndex("BestPKRank");

        }

        ~AchievementRecordEntity()
        {
        }

        /// <summary>
        /// These expose the cached indices so that other code can refer to a property by the same
        /// slot the setters use.
        /// </summary>
        public static int GetPropertyIndexPlayerID() { return s_PropertyIndexPlayerID; }
        public static int GetPropertyIndexRankACount() { return s_PropertyIndexRankACount; }
        public static int GetPropertyIndexRankSCount() { return s_PropertyIndexRankSCount; }
        public static int GetPropertyIndexLastLoginDate() { return s_PropertyIndexLastLoginDate; }
        public static int GetPropertyIndexLoginDays() { return s_PropertyIndexLoginDays; }
        public static int GetPropertyIndexAchievementCount() { return s_PropertyIndexAchievementCount; }
        public static int GetPropertyIndexWinCount() { return s_PropertyIndexWinCount; }
        public static int GetPropertyIndexLoseCount() { return s_PropertyIndexLoseCount; }
        public static int GetPropertyIndexPKWinCount() { return s_PropertyIndexPKWinCount; }
        public static int GetPropertyIndexBestPKRank() { return s_PropertyIndexBestPKRank; }

        /// <summary>
        /// Backing fields for the properties above. Their widths must stay in step with the type
        /// codes used in RegisterProperty.
        /// </summary>
        UInt64 m_PlayerID;
        UInt16 m_RankACount;
        UInt16 m_RankSCount;
        UInt64 m_LastLoginDate;
        UInt16 m_LoginDays;
        UInt16 m_AchievementCount;
        UInt32 m_WinCount;
        UInt32 m_LoseCount;
        UInt32 m_PKWinCount;
        UInt32 m_BestPKRank;
        /// <summary>
        /// All ten indices start at 0 and keep that value until UpdatePropertyIndex has run after
        /// RegisterProperty.
        /// </summary>
        static int s_PropertyIndexPlayerID = 0;
        static int s_PropertyIndexRankACount = 0;
        static int s_PropertyIndexRankSCount = 0;
        static int s_PropertyIndexLastLoginDate = 0;
        static int s_PropertyIndexLoginDays = 0;
        static int s_PropertyIndexAchievementCount = 0;
        static int s_PropertyIndexWinCount = 0;
        static int s_PropertyIndexLoseCount = 0;
        static int s_PropertyIndexPKWinCount = 0;
        static int s_PropertyIndexBestPKRank = 0;

    private static Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();
    }
}
