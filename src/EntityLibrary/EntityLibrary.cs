/*
 * Defines two change-tracked entity types and three table-row types on top of the Peldevio
 * library. ItemEntity and LogEntity each keep their values in private fields behind properties. A
 * setter stores a new value and calls _MarkDirty with a static per-class index only when the value
 * actually changes. Those indices come from a static PropertyList: RegisterProperty fills it and
 * UpdatePropertyIndex reads it back, and until both have run, in that order, every setter passes
 * 0. ItemTemplate, Level and LoginGift each read one row of a binary table. OnVerifyHeader checks
 * a fixed sequence of column-name and type-tag string pairs, then OnDeserialize decodes the values
 * in that same column order, while GetKey gives the row's key and CreateEntry makes a new empty
 * row.
 */
using LitJson;
using Peldevio;
using System.Collections.Generic;
using UnityEngine;

namespace EntityLibrary
{
    /// <summary>
    /// An entity with four tracked values. Each setter compares the new value with the stored field
    /// and, only on a difference, stores it and hands that property's cached static index to
    /// _MarkDirty. The property list and all index fields are static, so every instance shares
    /// them.
    /// </summary>
    public class ItemEntity : Peldevio.Entity
    {
        public ItemEntity()
        {
            // These assignments run through the setters, but each value equals the field's default
            // (0 or false). Every != check therefore fails, and the constructor never reaches
            // _MarkDirty.
            PlayerEntityID = 0L;
            ItemID = 0;
            Number = 0;
            Equip = false;
            this.m_bNew = false;
        }
        private ulong m_PlayerEntityID;
        /// <summary>
        /// Each static index starts at 0 and keeps that value until UpdatePropertyIndex overwrites
        /// it. Before then, all four setters pass 0 to _MarkDirty no matter which property changed.
        /// </summary>
        private static int s_PropertyIndexPlayerEntityID = 0;
        private ushort m_ItemID;
        private static int s_PropertyIndexItemID = 0;
        private ushort m_Number;
        private static int s_PropertyIndexNumber = 0;
        private bool m_Equip;
        private static int s_PropertyIndexEquip = 0;
        /// <summary>
        /// A public field outside the tracking scheme: it has no setter, RegisterProperty does not
        /// add it, and writing to it never calls _MarkDirty.
        /// </summary>
        public bool m_bNew;

        /// <summary>
        /// One list shared by every ItemEntity. GetPropertyList and GetClassPropertyList both
        /// return this same object, and RegisterProperty adds this class's names to it only once.
        /// </summary>
        private static PropertyList s_PropertyList = new PropertyList();
        ~ItemEntity()
        {
        }

        /// <summary>
        /// Returns the cached index that the PlayerEntityID setter uses. It reads 0 until
        /// UpdatePropertyIndex has run after RegisterProperty.
        /// </summary>
        public static int GetPropertyIndexPlayerEntityID()
        {
            return s_PropertyIndexPlayerEntityID;
        }
        public ulong PlayerEntityID
        {
            get 
            {
                return this.m_PlayerEntityID;
            }
            set
            {
                // Assigning an equal value does nothing. For example, setting 5 when 5 is already
                // stored skips both the store and _MarkDirty, so only real changes are reported.
                if (m_PlayerEntityID != value)
                {
                    this.m_PlayerEntityID = value;
                    // The index passed here is whatever UpdatePropertyIndex last cached. A change
                    // made before registration and the index update is reported under index 0.
                    _MarkDirty(s_PropertyIndexPlayerEntityID);
                }
            }
        }

        public static int GetPropertyIndexItemID()
        {
            return s_PropertyIndexItemID;
        }
        /// <summary>
        /// ItemID is 16-bit, so its range is 0 to 65535. A wider value must be cast first, and in
        /// an unchecked context 70000 becomes 4464 before the comparison runs.
        /// </summary>
        public ushort ItemID
        {
            get 
            {
                return this.m_ItemID;
            }
            set
            {
                if (m_ItemID != value)
                {
                    this.m_ItemID = value;
                    _MarkDirty(s_PropertyIndexItemID);
                }
            }
        }

        public static int GetPropertyIndexNumber()
        {
            return s_PropertyIndexNumber;
        }
        /// <summary>
        /// Number has the same 16-bit range as ItemID, and the same rule that only a changed value
        /// is stored and marked.
        /// </summary>
        public ushort Number
        {
            get 
            {
                return this.m_Number;
            }
            set
            {
                if (m_Number != value)
                {
                    this.m_Number = value;
                    _MarkDirty(s_PropertyIndexNumber);
                }
            }
        }

        public static int GetPropertyIndexEquip()
        {
            return s_PropertyIndexEquip;
        }
        /// <summary>
        /// A bool has just two states, so this setter marks a change only when Equip actually flips
        /// between true and false.
        /// </summary>
        public bool Equip
        {
            get 
            {
                return this.m_Equip;
            }
            set
            {
                if (m_Equip != value)
                {
                    this.m_Equip = value;
                    _MarkDirty(s_PropertyIndexEquip);
                }
            }
        }
        #region Property

        /// <summary>
        /// Overrides the base instance method with the static list, so code that holds only a base
        /// Entity reference still reaches this class's shared list.
        /// </summary>
        public override Peldevio.PropertyList GetPropertyList()
        {
            return s_PropertyList;
        }

        public static Peldevio.PropertyList GetClassPropertyList()
        {
            return s_PropertyList;
        }

        /// <summary>
        /// Links this list to BaseClass's list, registers the base class, then calls
        /// UpdateParentProperty. These three steps run on every call. The four own properties are
        /// added only on the first call, because SetInit is set before they are added and IsInit is
        /// checked on later calls.
        /// </summary>
        public static void RegisterProperty()
        {
            s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
            Peldevio.BaseClass.RegisterProperty();
            s_PropertyList.UpdateParentProperty();
            if (!s_PropertyList.IsInit())
            {
                s_PropertyList.SetInit();

                // These names must match the strings UpdatePropertyIndex looks up, or the lookup
                // will not find them. Each type tag follows its field: UINT64 for the ulong,
                // USHORT for both ushort fields and BOOL for the bool.
                s_PropertyList.AddProperty("PlayerEntityID", Peldevio.EDefaultProperty.EPT_UINT64, 1);
                s_PropertyList.AddProperty("ItemID", Peldevio.EDefaultProperty.EPT_USHORT, 1);
                s_PropertyList.AddProperty("Number", Peldevio.EDefaultProperty.EPT_USHORT, 1);
                s_PropertyList.AddProperty("Equip", Peldevio.EDefaultProperty.EPT_BOOL, 1);
            }
        }

        /// <summary>
        /// A fixed class number returned both statically and through GetClassID. Type-level queries
        /// and instance-level queries therefore always give the same value.
        /// </summary>
        public static int GetStaticClassID()
        {
            return 17;
        }
        public override int GetClassID()
        {
            return GetStaticClassID();
        }
        /// <summary>
        /// Looks each name up in s_PropertyList and caches the result in the static fields that the
        /// setters read. It must run after RegisterProperty, because only RegisterProperty adds
        /// these names. The indices are found by name rather than fixed in code.
        /// </summary>
        public static void UpdatePropertyIndex()
        {
            s_PropertyIndexPlayerEntityID = s_PropertyList.GetPropertyIndex("PlayerEntityID");
            s_PropertyIndexItemID = s_PropertyList.GetPropertyIndex("ItemID");
            s_PropertyIndexNumber = s_PropertyList.GetPropertyIndex("Number");
            s_PropertyIndexEquip = s_PropertyList.GetPropertyIndex("Equip");
        }

        #endregion
    }
    /// <summary>
    /// One row of an item table, made of 17 columns in a fixed order: 13 unsigned numbers and 4
    /// strings (Name, Icon, Tip and TextureName).
    /// </summary>
    public class ItemTemplate: Peldevio.TableEntry
    {
        /// <summary>
        /// id
        /// </summary>
        public uint ID { get; set; }
	
        /// <summary>
        /// name
        /// </summary>
        public string Name { get; set; }
	
        /// <summary>
        /// icon
        /// </summary>
        public string Icon { get; set; }
	
        /// <summary>
        /// tip
        /// </summary>
        public string Tip { get; set; }
	
        /// <summary>
        /// type
        /// </summary>
        public uint Type { get; set; }
	
        /// <summary>
        /// classification
        /// </summary>
        public uint Classification { get; set; }
	
        /// <summary>
        /// triggerFunction
        /// </summary>
        public uint TriggerFunction { get; set; }
	
        /// <summary>
        /// parameter1
        /// </summary>
        public uint Parameter1 { get; set; }
	
        /// <summary>
        /// parameter2
        /// </summary>
        public uint Parameter2 { get; set; }
	
        /// <summary>
        /// stack
        /// </summary>
        public uint Stack { get; set; }
	
        /// <summary>
        /// carrying_amount
        /// </summary>
        public uint CarryingAmount { get; set; }
	
        /// <summary>
        /// CD_time
        /// </summary>
        public uint CDTime { get; set; }
	
        /// <summary>
        /// price
        /// </summary>
        public uint Price { get; set; }
	
        /// <summary>
        /// selling_price
        /// </summary>
        public uint SellingPrice { get; set; }
	
        /// <summary>
        /// scholarship
        /// </summary>
        public uint Scholarship { get; set; }
	
        /// <summary>
        /// tab_page_id
        /// </summary>
        public uint TabPageID { get; set; }
	
        /// <summary>
        /// texture_name
        /// </summary>
        public string TextureName { get; set; }
		        	/// <summary>
		        	/// Rows are keyed by the ID column.
		        	/// </summary>
		        	public override uint GetKey(){ return ID;}

        /// <summary>
        /// Reads 34 strings as 17 pairs of column name and type tag, and compares each pair with
        /// the expected one. At the first mismatch it returns false and reads no more pairs, so a
        /// renamed, retyped or reordered column fails here. Nothing after the TextureName pair is
        /// read or checked.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            string c0 = DataStream.DecodeString();
            string c1 = DataStream.DecodeString();
            // String != in C# compares contents ordinally and case-sensitively. A header pair of
            // "id" and "NUM", or "ID" and "Num", therefore fails.
            if(c0!="ID" || c1!="NUM")
                return false;

            string c2 = DataStream.DecodeString();
            string c3 = DataStream.DecodeString();
            if(c2!="Name" || c3!="STRING")
                return false;

            string c4 = DataStream.DecodeString();
            string c5 = DataStream.DecodeString();
            if(c4!="Icon" || c5!="STRING")
                return false;

            string c6 = DataStream.DecodeString();
            string c7 = DataStream.DecodeString();
            if(c6!="Tip" || c7!="STRING")
                return false;

            string c8 = DataStream.DecodeString();
            string c9 = DataStream.DecodeString();
            if(c8!="Type" || c9!="NUM")
                return false;

            string c10 = DataStream.DecodeString();
            string c11 = DataStream.DecodeString();
            if(c10!="Classification" || c11!="NUM")
                return false;

            string c12 = DataStream.DecodeString();
            string c13 = DataStream.DecodeString();
            if(c12!="TriggerFunction" || c13!="NUM")
                return false;

            string c14 = DataStream.DecodeString();
            string c15 = DataStream.DecodeString();
            if(c14!="Parameter1" || c15!="NUM")
                return false;

            string c16 = DataStream.DecodeString();
            string c17 = DataStream.DecodeString();
            if(c16!="Parameter2" || c17!="NUM")
                return false;

            string c18 = DataStream.DecodeString();
            string c19 = DataStream.DecodeString();
            if(c18!="Stack" || c19!="NUM")
                return false;

            string c20 = DataStream.DecodeString();
            string c21 = DataStream.DecodeString();
            if(c20!="CarryingAmount" || c21!="NUM")
                return false;

            string c22 = DataStream.DecodeString();
            string c23 = DataStream.DecodeString();
            if(c22!="CDTime" || c23!="NUM")
                return false;

            string c24 = DataStream.DecodeString();
            string c25 = DataStream.DecodeString();
            if(c24!="Price" || c25!="NUM")
                return false;

            string c26 = DataStream.DecodeString();
            string c27 = DataStream.DecodeString();
            if(c26!="SellingPrice" || c27!="NUM")
                return false;

            string c28 = DataStream.DecodeString();
            string c29 = DataStream.DecodeString();
            if(c28!="Scholarship" || c29!="NUM")
                return false;

            string c30 = DataStream.DecodeString();
            string c31 = DataStream.DecodeString();
            if(c30!="TabPageID" || c31!="NUM")
                return false;

            string c32 = DataStream.DecodeString();
            string c33 = DataStream.DecodeString();
            if(c32!="TextureName" || c33!="STRING")
                return false;

            return true;
        }

        /// <summary>
        /// Decodes values in exactly the column order that OnVerifyHeader checks. NUM columns use
        /// DecodeUInt and STRING columns use DecodeString. Moving any line changes which bytes land
        /// in which property. The method returns true unconditionally, so it never reports a
        /// failure itself.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            ID = DataStream.DecodeUInt();
            Name = DataStream.DecodeString();
            Icon = DataStream.DecodeString();
            Tip = DataStream.DecodeString();
            Type = DataStream.DecodeUInt();
            Classification = DataStream.DecodeUInt();
            TriggerFunction = DataStream.DecodeUInt();
            Parameter1 = DataStream.DecodeUInt();
            Parameter2 = DataStream.DecodeUInt();
            Stack = DataStream.DecodeUInt();
            CarryingAmount = DataStream.DecodeUInt();
            CDTime = DataStream.DecodeUInt();
            Price = DataStream.DecodeUInt();
            SellingPrice = DataStream.DecodeUInt();
            Scholarship = DataStream.DecodeUInt();
            TabPageID = DataStream.DecodeUInt();
            TextureName = DataStream.DecodeString();
            return true;
        }

        /// <summary>
        /// Returns a fresh, empty instance of the concrete type, so code that holds only a
        /// TableEntry can create another row of this kind.
        /// </summary>
        public override Peldevio.TableEntry CreateEntry()
        {
            return new ItemTemplate();
        }

    }
    /// <summary>
    /// One row of a level table with 55 columns: 42 unsigned numbers, 2 strings (MapName and
    /// LevelName) and 11 bools. The bools are the ten IsBoss columns plus OnlyOnce.
    /// </summary>
    public class Level: Peldevio.TableEntry
    {
        /// <summary>
        /// 编号
        /// </summary>
        public uint Index { get; set; }
	
        /// <summary>
        /// 地图ID
        /// </summary>
        public uint MapID { get; set; }
	
        /// <summary>
        /// 关卡ID
        /// </summary>
        public uint LevelID { get; set; }
	
        /// <summary>
        /// 1剧情2日常
        /// </summary>
        public uint Type { get; set; }
	
        /// <summary>
        /// 这个关卡最大的题数
        /// </summary>
        public uint MaxQuestions { get; set; }
	
        /// <summary>
        /// 地图名称
        /// </summary>
        public string MapName { get; set; }
	
        /// <summary>
        /// 关卡名称
        /// </summary>
        public string LevelName { get; set; }
	
        /// <summary>
        /// 体力
        /// </summary>
        public uint Energy { get; set; }
	
        /// <summary>
        /// MapIndex has no description. It is checked and read as a NUM column directly after
        /// Energy.
        /// </summary>
        public uint MapIndex { get; set; }
	
        /// <summary>
        /// 怪物1
        /// </summary>
        public uint MobID1 { get; set; }
	
        /// <summary>
        /// 怪物2
        /// </summary>
        public uint MobID2 { get; set; }
	
        /// <summary>
        /// 怪物3
        /// </summary>
        public uint MobID3 { get; set; }
	
        /// <summary>
        /// 怪物4
        /// </summary>
        public uint MobID4 { get; set; }
	
        /// <summary>
        /// 怪物5
        /// </summary>
        public uint MobID5 { get; set; }
	
        /// <summary>
        /// 怪物6
        /// </summary>
        public uint MobID6 { get; set; }
	
        /// <summary>
        /// 怪物7
        /// </summary>
        public uint MobID7 { get; set; }
	
        /// <summary>
        /// 怪物8
        /// </summary>
        public uint MobID8 { get; set; }
	
        /// <summary>
        /// 怪物9
        /// </summary>
        public uint MobID9 { get; set; }
	
        /// <summary>
        /// 怪物10
        /// </summary>
        public uint MobID10 { get; set; }
	
        /// <summary>
        /// The ten IsBoss columns come directly after MobID10 in the table. Each is checked with
        /// the BOOL tag and read with DecodeBool.
        /// </summary>
        public bool IsBoss1 { get; set; }
	
        public bool IsBoss2 { get; set; }
	
        public bool IsBoss3 { get; set; }
	
        public bool IsBoss4 { get; set; }
	
        public bool IsBoss5 { get; set; }
	
        public bool IsBoss6 { get; set; }
	
        public bool IsBoss7 { get; set; }
	
        public bool IsBoss8 { get; set; }
	
        public bool IsBoss9 { get; set; }
	
        public bool IsBoss10 { get; set; }
	
        /// <summary>
        /// 算好分的S级固定分
        /// </summary>
        public uint BaseScore { get; set; }
	
        /// <summary>
        /// C级评级下限，大于此值为C级（此值以上为弧线）
        /// </summary>
        public uint RankCUpperBound { get; set; }
	
        /// <summary>
        /// B级评级下限（此值以上为弧线）
        /// </summary>
        public uint RankBUpperBound { get; set; }
	
        /// <summary>
        /// A级评级下限（此值以上为弧线）
        /// </summary>
        public uint RankAUpperBound { get; set; }
	
        /// <summary>
        /// 经验
        /// </summary>
        public uint Exp { get; set; }
	
        /// <summary>
        /// 金币
        /// </summary>
        public uint Money { get; set; }
	
        /// <summary>
        /// C级物品奖励
        /// </summary>
        public uint RankCRewardItemID { get; set; }
	
        /// <summary>
        /// C级物品奖励数量
        /// </summary>
        public uint RankCRewardAmount { get; set; }
	
        /// <summary>
        /// B级物品奖励
        /// </summary>
        public uint RankBRewardItemID { get; set; }
	
        /// <summary>
        /// B级物品奖励数量
        /// </summary>
        public uint RankBRewardAmount { get; set; }
	
        /// <summary>
        /// A级物品奖励
        /// </summary>
        public uint RankARewardItemID { get; set; }
	
        /// <summary>
        /// A级物品奖励数量
        /// </summary>
        public uint RankARewardAmount { get; set; }
	
        /// <summary>
        /// S级物品奖励
        /// </summary>
        public uint RankSRewardItemID { get; set; }
	
        /// <summary>
        /// S级物品奖励数量
        /// </summary>
        public uint RankSRewardAmount { get; set; }
	
        /// <summary>
        /// 时限模式 1是年月日时间戳，2是月日时间戳
        /// </summary>
        public uint PeriodMode { get; set; }
	
        /// <summary>
        /// 开启月
        /// </summary>
        public uint StartMonth { get; set; }
	
        /// <summary>
        /// 开启日
        /// </summary>
        public uint StartDay { get; set; }
	
        /// <summary>
        /// 开启时
        /// </summary>
        public uint StartHour { get; set; }
	
        /// <summary>
        /// 结束月
        /// </summary>
        public uint EndMonth { get; set; }
	
        /// <summary>
        /// 结束日
        /// </summary>
        public uint EndDay { get; set; }
	
        /// <summary>
        /// 结束时
        /// </summary>
        public uint EndHour { get; set; }
	
        /// <summary>
        /// 几周可通关 0任意 1周1 2周2...
        /// </summary>
        public uint DayOfWeek { get; set; }
	
        /// <summary>
        /// 开启等级
        /// </summary>
        public uint MinLevel { get; set; }
	
        /// <summary>
        /// 成就ID
        /// </summary>
        public uint AchievementID { get; set; }
	
        /// <summary>
        /// 仅通关一次
        /// </summary>
        public bool OnlyOnce { get; set; }
	
        /// <summary>
        /// 通关后开启的成就(即第0式播放后开启的成就)
        /// </summary>
        public uint CompleteAchievementID { get; set; }
		        	/// <summary>
		        	/// Rows are keyed by Index, not by MapID or LevelID.
		        	/// </summary>
		        	public override uint GetKey(){ return Index;}

        /// <summary>
        /// Reads 110 strings as 55 name-and-tag pairs in a fixed order and returns false at the
        /// first mismatch, without reading further pairs. A table with fewer columns, or with one
        /// column moved, fails at the first pair that no longer lines up.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            string c0 = DataStream.DecodeString();
            string c1 = DataStream.DecodeString();
            // Index is the only column here that expects the tag "UINT" instead of "NUM".
            // OnDeserialize reads both kinds with DecodeUInt, so this difference affects only the
            // header check.
            if(c0!="Index" || c1!="UINT")
                return false;

            string c2 = DataStream.DecodeString();
            string c3 = DataStream.DecodeString();
            if(c2!="MapID" || c3!="NUM")
                return false;

            string c4 = DataStream.DecodeString();
            string c5 = DataStream.DecodeString();
            if(c4!="LevelID" || c5!="NUM")
                return false;

            string c6 = DataStream.DecodeString();
            string c7 = DataStream.DecodeString();
            if(c6!="Type" || c7!="NUM")
                return false;

            string c8 = DataStream.DecodeString();
            string c9 = DataStream.DecodeString();
            if(c8!="MaxQuestions" || c9!="NUM")
                return false;

            string c10 = DataStream.DecodeString();
            string c11 = DataStream.DecodeString();
            if(c10!="MapName" || c11!="STRING")
                return false;

            string c12 = DataStream.DecodeString();
            string c13 = DataStream.DecodeString();
            if(c12!="LevelName" || c13!="STRING")
                return false;

            string c14 = DataStream.DecodeString();
            string c15 = DataStream.DecodeString();
            if(c14!="Energy" || c15!="NUM")
                return false;

            string c16 = DataStream.DecodeString();
            string c17 = DataStream.DecodeString();
            if(c16!="MapIndex" || c17!="NUM")
                return false;

            string c18 = DataStream.DecodeString();
            string c19 = DataStream.DecodeString();
            if(c18!="MobID1" || c19!="NUM")
                return false;

            string c20 = DataStream.DecodeString();
            string c21 = DataStream.DecodeString();
            if(c20!="MobID2" || c21!="NUM")
                return false;

            string c22 = DataStream.DecodeString();
            string c23 = DataStream.DecodeString();
            if(c22!="MobID3" || c23!="NUM")
                return false;

            string c24 = DataStream.DecodeString();
            string c25 = DataStream.DecodeString();
            if(c24!="MobID4" || c25!="NUM")
                return false;

            string c26 = DataStream.DecodeString();
            string c27 = DataStream.DecodeString();
            if(c26!="MobID5" || c27!="NUM")
                return false;

            string c28 = DataStream.DecodeString();
            string c29 = DataStream.DecodeString();
            if(c28!="MobID6" || c29!="NUM")
                return false;

            string c30 = DataStream.DecodeString();
            string c31 = DataStream.DecodeString();
            if(c30!="MobID7" || c31!="NUM")
                return false;

            string c32 = DataStream.DecodeString();
            string c33 = DataStream.DecodeString();
            if(c32!="MobID8" || c33!="NUM")
                return false;

            string c34 = DataStream.DecodeString();
            string c35 = DataStream.DecodeString();
            if(c34!="MobID9" || c35!="NUM")
                return false;

            string c36 = DataStream.DecodeString();
            string c37 = DataStream.DecodeString();
            if(c36!="MobID10" || c37!="NUM")
                return false;

            string c38 = DataStream.DecodeString();
            string c39 = DataStream.DecodeString();
            // The BOOL tags start with this pair and run through IsBoss10. They appear once more
            // for OnlyOnce near the end.
            if(c38!="IsBoss1" || c39!="BOOL")
                return false;

            string c40 = DataStream.DecodeString();
            string c41 = DataStream.DecodeString();
            if(c40!="IsBoss2" || c41!="BOOL")
                return false;

            string c42 = DataStream.DecodeString();
            string c43 = DataStream.DecodeString();
            if(c42!="IsBoss3" || c43!="BOOL")
                return false;

            string c44 = DataStream.DecodeString();
            string c45 = DataStream.DecodeString();
            if(c44!="IsBoss4" || c45!="BOOL")
                return false;

            string c46 = DataStream.DecodeString();
            string c47 = DataStream.DecodeString();
            if(c46!="IsBoss5" || c47!="BOOL")
                return false;

            string c48 = DataStream.DecodeString();
            string c49 = DataStream.DecodeString();
            if(c48!="IsBoss6" || c49!="BOOL")
                return false;

            string c50 = DataStream.DecodeString();
            string c51 = DataStream.DecodeString();
            if(c50!="IsBoss7" || c51!="BOOL")
                return false;

            string c52 = DataStream.DecodeString();
            string c53 = DataStream.DecodeString();
            if(c52!="IsBoss8" || c53!="BOOL")
                return false;

            string c54 = DataStream.DecodeString();
            string c55 = DataStream.DecodeString();
            if(c54!="IsBoss9" || c55!="BOOL")
                return false;

            string c56 = DataStream.DecodeString();
            string c57 = DataStream.DecodeString();
            if(c56!="IsBoss10" || c57!="BOOL")
                return false;

            string c58 = DataStream.DecodeString();
            string c59 = DataStream.DecodeString();
            if(c58!="BaseScore" || c59!="NUM")
                return false;

            string c60 = DataStream.DecodeString();
            string c61 = DataStream.DecodeString();
            if(c60!="RankCUpperBound" || c61!="NUM")
                return false;

            string c62 = DataStream.DecodeString();
            string c63 = DataStream.DecodeString();
            if(c62!="RankBUpperBound" || c63!="NUM")
                return false;

            string c64 = DataStream.DecodeString();
            string c65 = DataStream.DecodeString();
            if(c64!="RankAUpperBound" || c65!="NUM")
                return false;

            string c66 = DataStream.DecodeString();
            string c67 = DataStream.DecodeString();
            if(c66!="Exp" || c67!="NUM")
                return false;

            string c68 = DataStream.DecodeString();
            string c69 = DataStream.DecodeString();
            if(c68!="Money" || c69!="NUM")
                return false;

            string c70 = DataStream.DecodeString();
            string c71 = DataStream.DecodeString();
            if(c70!="RankCRewardItemID" || c71!="NUM")
                return false;

            string c72 = DataStream.DecodeString();
            string c73 = DataStream.DecodeString();
            if(c72!="RankCRewardAmount" || c73!="NUM")
                return false;

            string c74 = DataStream.DecodeString();
            string c75 = DataStream.DecodeString();
            if(c74!="RankBRewardItemID" || c75!="NUM")
                return false;

            string c76 = DataStream.DecodeString();
            string c77 = DataStream.DecodeString();
            if(c76!="RankBRewardAmount" || c77!="NUM")
                return false;

            string c78 = DataStream.DecodeString();
            string c79 = DataStream.DecodeString();
            if(c78!="RankARewardItemID" || c79!="NUM")
                return false;

            string c80 = DataStream.DecodeString();
            string c81 = DataStream.DecodeString();
            if(c80!="RankARewardAmount" || c81!="NUM")
                return false;

            string c82 = DataStream.DecodeString();
            string c83 = DataStream.DecodeString();
            if(c82!="RankSRewardItemID" || c83!="NUM")
                return false;

            string c84 = DataStream.DecodeString();
            string c85 = DataStream.DecodeString();
            if(c84!="RankSRewardAmount" || c85!="NUM")
                return false;

            string c86 = DataStream.DecodeString();
            string c87 = DataStream.DecodeString();
            if(c86!="PeriodMode" || c87!="NUM")
                return false;

            string c88 = DataStream.DecodeString();
            string c89 = DataStream.DecodeString();
            if(c88!="StartMonth" || c89!="NUM")
                return false;

            string c90 = DataStream.DecodeString();
            string c91 = DataStream.DecodeString();
            if(c90!="StartDay" || c91!="NUM")
                return false;

            string c92 = DataStream.DecodeString();
            string c93 = DataStream.DecodeString();
            if(c92!="StartHour" || c93!="NUM")
                return false;

            string c94 = DataStream.DecodeString();
            string c95 = DataStream.DecodeString();
            if(c94!="EndMonth" || c95!="NUM")
                return false;

            string c96 = DataStream.DecodeString();
            string c97 = DataStream.DecodeString();
            if(c96!="EndDay" || c97!="NUM")
                return false;

            string c98 = DataStream.DecodeString();
            string c99 = DataStream.DecodeString();
            if(c98!="EndHour" || c99!="NUM")
                return false;

            string c100 = DataStream.DecodeString();
            string c101 = DataStream.DecodeString();
            if(c100!="DayOfWeek" || c101!="NUM")
                return false;

            string c102 = DataStream.DecodeString();
            string c103 = DataStream.DecodeString();
            if(c102!="MinLevel" || c103!="NUM")
                return false;

            string c104 = DataStream.DecodeString();
            string c105 = DataStream.DecodeString();
            if(c104!="AchievementID" || c105!="NUM")
                return false;

            string c106 = DataStream.DecodeString();
            string c107 = DataStream.DecodeString();
            if(c106!="OnlyOnce" || c107!="BOOL")
                return false;

            string c108 = DataStream.DecodeString();
            string c109 = DataStream.DecodeString();
            if(c108!="CompleteAchievementID" || c109!="NUM")
                return false;

            return true;
        }

        /// <summary>
        /// Decodes the 55 values in the order the header pairs list them. DecodeUInt reads NUM and
        /// UINT columns, DecodeString reads the two STRING columns, and DecodeBool reads the eleven
        /// BOOL columns. Reading any value with the wrong decoder, or out of order, shifts every
        /// later field.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            Index = DataStream.DecodeUInt();
            MapID = DataStream.DecodeUInt();
            LevelID = DataStream.DecodeUInt();
            Type = DataStream.DecodeUInt();
            MaxQuestions = DataStream.DecodeUInt();
            MapName = DataStream.DecodeString();
            LevelName = DataStream.DecodeString();
            Energy = DataStream.DecodeUInt();
            MapIndex = DataStream.DecodeUInt();
            MobID1 = DataStream.DecodeUInt();
            MobID2 = DataStream.DecodeUInt();
            MobID3 = DataStream.DecodeUInt();
            MobID4 = DataStream.DecodeUInt();
            MobID5 = DataStream.DecodeUInt();
            MobID6 = DataStream.DecodeUInt();
            MobID7 = DataStream.DecodeUInt();
            MobID8 = DataStream.DecodeUInt();
            MobID9 = DataStream.DecodeUInt();
            MobID10 = DataStream.DecodeUInt();
            // The switch to DecodeBool here matches the BOOL tags that OnVerifyHeader checks for
            // IsBoss1 through IsBoss10.
            IsBoss1 = DataStream.DecodeBool();
            IsBoss2 = DataStream.DecodeBool();
            IsBoss3 = DataStream.DecodeBool();
            IsBoss4 = DataStream.DecodeBool();
            IsBoss5 = DataStream.DecodeBool();
            IsBoss6 = DataStream.DecodeBool();
            IsBoss7 = DataStream.DecodeBool();
            IsBoss8 = DataStream.DecodeBool();
            IsBoss9 = DataStream.DecodeBool();
            IsBoss10 = DataStream.DecodeBool();
            BaseScore = DataStream.DecodeUInt();
            RankCUpperBound = DataStream.DecodeUInt();
            RankBUpperBound = DataStream.DecodeUInt();
            RankAUpperBound = DataStream.DecodeUInt();
            Exp = DataStream.DecodeUInt();
            Money = DataStream.DecodeUInt();
            RankCRewardItemID = DataStream.DecodeUInt();
            RankCRewardAmount = DataStream.DecodeUInt();
            RankBRewardItemID = DataStream.DecodeUInt();
            RankBRewardAmount = DataStream.DecodeUInt();
            RankARewardItemID = DataStream.DecodeUInt();
            RankARewardAmount = DataStream.DecodeUInt();
            RankSRewardItemID = DataStream.DecodeUInt();
            RankSRewardAmount = DataStream.DecodeUInt();
            PeriodMode = DataStream.DecodeUInt();
            StartMonth = DataStream.DecodeUInt();
            StartDay = DataStream.DecodeUInt();
            StartHour = DataStream.DecodeUInt();
            EndMonth = DataStream.DecodeUInt();
            EndDay = DataStream.DecodeUInt();
            EndHour = DataStream.DecodeUInt();
            DayOfWeek = DataStream.DecodeUInt();
            MinLevel = DataStream.DecodeUInt();
            AchievementID = DataStream.DecodeUInt();
            // OnlyOnce is a bool placed between two numeric columns. The decoder must switch to
            // DecodeBool here and back to DecodeUInt for CompleteAchievementID, exactly as the
            // header order requires.
            OnlyOnce = DataStream.DecodeBool();
            CompleteAchievementID = DataStream.DecodeUInt();
            return true;
        }

        /// <summary>
        /// Returns a new empty Level, so code that holds only a TableEntry can produce another row
        /// of this type.
        /// </summary>
        public override Peldevio.TableEntry CreateEntry()
        {
            return new Level();
        }

    }
    /// <summary>
    /// An entity with eight tracked values, built the same way as ItemEntity: each setter stores
    /// and marks a value only on an actual change, using an index cached in a static field.
    /// </summary>
    public class LogEntity : Peldevio.Entity
    {
        /// <summary>
        /// The three string fields start as null, so assigning String.Empty passes the != check.
        /// ServiceName, OperatorData and Account each call _MarkDirty during construction, with
        /// whatever indices are cached at the time (0 before UpdatePropertyIndex has run). The five
        /// numeric assignments equal their defaults and mark nothing.
        /// </summary>
        public LogEntity()
        {
            ServiceName = System.String.Empty;
            PlayerID = 0L;
            KeyID = 0L;
            Operator = 0;
            OperatorDetail = 0;
            OperatorData = System.String.Empty;
            Account = System.String.Empty;
            Time = 0L;
        }
        private string m_ServiceName;
        /// <summary>
        /// All eight index fields start at 0. Until UpdatePropertyIndex runs, every LogEntity
        /// setter reports changes under index 0.
        /// </summary>
        private static int s_PropertyIndexServiceName = 0;
        private ulong m_PlayerID;
        private static int s_PropertyIndexPlayerID = 0;
        private ulong m_KeyID;
        private static int s_PropertyIndexKeyID = 0;
        private ushort m_Operator;
        private static int s_PropertyIndexOperator = 0;
        private byte m_OperatorDetail;
        private static int s_PropertyIndexOperatorDetail = 0;
        private string m_OperatorData;
        private static int s_PropertyIndexOperatorData = 0;
        private string m_Account;
        private static int s_PropertyIndexAccount = 0;
        private ulong m_Time;
        private static int s_PropertyIndexTime = 0;

        /// <summary>
        /// Shared by every LogEntity and separate from ItemEntity's list. Both classes link to the
        /// same BaseClass parent list.
        /// </summary>
        private static PropertyList s_PropertyList = new PropertyList();
        ~LogEntity()
        {
        }

        public static int GetPropertyIndexServiceName()
        {
            return s_PropertyIndexServiceName;
        }
        public string ServiceName
        {
            get 
            {
                return this.m_ServiceName;
            }
            set
            {
                // String != compares contents, so storing "a" over "a" is skipped, but null and
                // the empty string count as different. That difference is why the constructor's
                // String.Empty assignments are marked.
                if (m_ServiceName != value)
                {
                    this.m_ServiceName = value;
                    _MarkDirty(s_PropertyIndexServiceName);
                }
            }
        }

        public static int GetPropertyIndexPlayerID()
        {
            return s_PropertyIndexPlayerID;
        }
        public ulong PlayerID
        {
            get 
            {
                return this.m_PlayerID;
            }
            set
            {
                // Example: with 0 stored, setting PlayerID to 42 stores 42 and marks the PlayerID
                // index once. Setting 42 again after that does nothing.
                if (m_PlayerID != value)
                {
                    this.m_PlayerID = value;
                    _MarkDirty(s_PropertyIndexPlayerID);
                }
            }
        }

        public static int GetPropertyIndexKeyID()
        {
            return s_PropertyIndexKeyID;
        }
        public ulong KeyID
        {
            get 
            {
                return this.m_KeyID;
            }
            set
            {
                if (m_KeyID != value)
                {
                    this.m_KeyID = value;
                    _MarkDirty(s_PropertyIndexKeyID);
                }
            }
        }

        public static int GetPropertyIndexOperator()
        {
            return s_PropertyIndexOperator;
        }
        public ushort Operator
        {
            get 
            {
                return this.m_Operator;
            }
            set
            {
                if (m_Operator != value)
                {
                    this.m_Operator = value;
                    _MarkDirty(s_PropertyIndexOperator);
                }
            }
        }

        public static int GetPropertyIndexOperatorDetail()
        {
            return s_PropertyIndexOperatorDetail;
        }
        /// <summary>
        /// OperatorDetail is a byte, so its range is 0 to 255. It is registered with the BYTE tag
        /// to match.
        /// </summary>
        public byte OperatorDetail
        {
            get 
            {
                return this.m_OperatorDetail;
            }
            set
            {
                if (m_OperatorDetail != value)
                {
                    this.m_OperatorDetail = value;
                    _MarkDirty(s_PropertyIndexOperatorDetail);
                }
            }
        }

        public static int GetPropertyIndexOperatorData()
        {
            return s_PropertyIndexOperatorData;
        }
        public string OperatorData
        {
            get 
            {
                return this.m_OperatorData;
            }
            set
            {
                if (m_OperatorData != value)
                {
                    this.m_OperatorData = value;
                    _MarkDirty(s_PropertyIndexOperatorData);
                }
            }
        }

        public static int GetPropertyIndexAccount()
        {
            return s_PropertyIndexAccount;
        }
        public string Account
        {
            get 
            {
                return this.m_Account;
            }
            set
            {
                if (m_Account != value)
                {
                    this.m_Account = value;
                    _MarkDirty(s_PropertyIndexAccount);
                }
            }
        }

        public static int GetPropertyIndexTime()
        {
            return s_PropertyIndexTime;
        }
        public ulong Time
        {
            get 
            {
                return this.m_Time;
            }
            set
            {
                // Time is a ulong stored as-is. Only a change to a different number marks it.
                if (m_Time != value)
                {
                    this.m_Time = value;
                    _MarkDirty(s_PropertyIndexTime);
                }
            }
        }
        #region Property

        public override Peldevio.PropertyList GetPropertyList()
        {
            return s_PropertyList;
        }

        public static Peldevio.PropertyList GetClassPropertyList()
        {
            return s_PropertyList;
        }

        /// <summary>
        /// Follows the same steps as ItemEntity.RegisterProperty: parent link, base registration
        /// and parent update on every call, then this class's eight names added only on the first
        /// call, guarded by IsInit and SetInit.
        /// </summary>
        public static void RegisterProperty()
        {
            s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
            Peldevio.BaseClass.RegisterProperty();
            s_PropertyList.UpdateParentProperty();
            if (!s_PropertyList.IsInit())
            {
                s_PropertyList.SetInit();

                // The type tags follow the field types: STDSTRING for string, UINT64 for ulong,
                // USHORT for ushort and BYTE for byte. Every property here passes 0 as the third
                // argument except OperatorDetail, which passes 1, whereas ItemEntity passes 1 for
                // all four of its properties.
                s_PropertyList.AddProperty("ServiceName", Peldevio.EDefaultProperty.EPT_STDSTRING, 0);
                s_PropertyList.AddProperty("PlayerID", Peldevio.EDefaultProperty.EPT_UINT64, 0);
                s_PropertyList.AddProperty("KeyID", Peldevio.EDefaultProperty.EPT_UINT64, 0);
                s_PropertyList.AddProperty("Operator", Peldevio.EDefaultProperty.EPT_USHORT, 0);
                s_PropertyList.AddProperty("OperatorDetail", Peldevio.EDefaultProperty.EPT_BYTE, 1);
                s_PropertyList.AddProperty("OperatorData", Peldevio.EDefaultProperty.EPT_STDSTRING, 0);
                s_PropertyList.AddProperty("Account", Peldevio.EDefaultProperty.EPT_STDSTRING, 0);
                s_PropertyList.AddProperty("Time", Peldevio.EDefaultProperty.EPT_UINT64, 0);
            }
        }

        /// <summary>
        /// A fixed class number distinct from ItemEntity's. GetClassID returns it for each
        /// instance.
        /// </summary>
        public static int GetStaticClassID()
        {
            return 18;
        }
        public override int GetClassID()
        {
            return GetStaticClassID();
        }
        /// <summary>
        /// Caches the list position of each of the eight names for the setters. It must follow
        /// RegisterProperty, which is the only place these names are added, or the lookups have
        /// nothing to find.
        /// </summary>
        public static void UpdatePropertyIndex()
        {
            s_PropertyIndexServiceName = s_PropertyList.GetPropertyIndex("ServiceName");
            s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
            s_PropertyIndexKeyID = s_PropertyList.GetPropertyIndex("KeyID");
            s_PropertyIndexOperator = s_PropertyList.GetPropertyIndex("Operator");
            s_PropertyIndexOperatorDetail = s_PropertyList.GetPropertyIndex("OperatorDetail");
            s_PropertyIndexOperatorData = s_PropertyList.GetPropertyIndex("OperatorData");
            s_PropertyIndexAccount = s_PropertyList.GetPropertyIndex("Account");
            s_PropertyIndexTime = s_PropertyList.GetPropertyIndex("Time");
        }

        #endregion
    }
    /// <summary>
    /// One row of a login-gift table with seven columns: ID, a Special bool, three unsigned numbers
    /// and two strings, in that order.
    /// </summary>
    public class LoginGift: Peldevio.TableEntry
    {
        /// <summary>
        /// ID
        /// </summary>
        public uint ID { get; set; }
	
        /// <summary>
        /// 特殊奖励
        /// </summary>
        public bool Special { get; set; }
	
        /// <summary>
        /// 可选奖励类
        /// </summary>
        public uint AppendixType { get; set; }
	
        /// <summary>
        /// 类型1：金币；类型2：体力；类型3：点券；类型4：物品；类型5：宠物
        /// </summary>
        public uint Parameter1 { get; set; }
	
        /// <summary>
        /// 类型4和5仅使用此项
        /// </summary>
        public uint Parameter2 { get; set; }
	
        /// <summary>
        /// 动画中提示文字
        /// </summary>
        public string Message { get; set; }
	
        /// <summary>
        /// 奖励名称（小于6个字）
        /// </summary>
        public string Name { get; set; }
		        	/// <summary>
		        	/// Rows are keyed by the ID column.
		        	/// </summary>
		        	public override uint GetKey(){ return ID;}

        /// <summary>
        /// Reads 14 strings as 7 name-and-tag pairs and returns false at the first mismatch.
        /// Columns after Name are not read or checked.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            string c0 = DataStream.DecodeString();
            string c1 = DataStream.DecodeString();
            if(c0!="ID" || c1!="NUM")
                return false;

            string c2 = DataStream.DecodeString();
            string c3 = DataStream.DecodeString();
            // Special is checked with the BOOL tag, which matches the DecodeBool read in
            // OnDeserialize.
            if(c2!="Special" || c3!="BOOL")
                return false;

            string c4 = DataStream.DecodeString();
            string c5 = DataStream.DecodeString();
            if(c4!="AppendixType" || c5!="NUM")
                return false;

            string c6 = DataStream.DecodeString();
            string c7 = DataStream.DecodeString();
            if(c6!="Parameter1" || c7!="NUM")
                return false;

            string c8 = DataStream.DecodeString();
            string c9 = DataStream.DecodeString();
            if(c8!="Parameter2" || c9!="NUM")
                return false;

            string c10 = DataStream.DecodeString();
            string c11 = DataStream.DecodeString();
            if(c10!="Message" || c11!="STRING")
                return false;

            string c12 = DataStream.DecodeString();
            string c13 = DataStream.DecodeString();
            if(c12!="Name" || c13!="STRING")
                return false;

            return true;
        }

        /// <summary>
        /// Decodes the seven values in header order: one uint, one bool, three uints, then two
        /// strings. It returns true unconditionally.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            ID = DataStream.DecodeUInt();
            Special = DataStream.DecodeBool();
            AppendixType = DataStream.DecodeUInt();
            Parameter1 = DataStream.DecodeUInt();
            Parameter2 = DataStream.DecodeUInt();
            Message = DataStream.DecodeString();
            Name = DataStream.DecodeString();
            return true;
        }

        /// <summary>
        /// Returns a fresh, empty LoginGift, so code that holds only a TableEntry can create more
        /// rows of this type.
        /// </summary>
        public override Peldevio.TableEntry CreateEntry()
        {
            return new LoginGift();
        }

    }
}
