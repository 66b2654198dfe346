/*
 * Static access to data tables through one private TableManager instance, plus a five-column row
 * type that implements the table entry contract. Each table field except the parameter table has
 * three static members. A Get method returns the row for a uint key, a Get...Table method returns
 * the whole table, and a Load method fills the table from a MemoryStream. The Load method hands
 * the table a new, empty entry of the row type and returns its bool result. The parameter table
 * exposes only the row stored under key 1. Nothing in this class orders the loads, so each lookup
 * depends on its own table having been loaded first.
 */
using System.IO;
using System;
using Peldevio;

namespace EntityLibrary
{
    public class TableManager
    {
        /// <summary>
        /// Each field is created with the instance and stays empty until its Load method runs. The
        /// fields are private and reached only through the static methods below.
        /// </summary>
        GenericTable<PKBracket> m_PKBracketTable = new GenericTable<PKBracket>();    
        GenericTable<FakePlayer> m_FakePlayerTable = new GenericTable<FakePlayer>();    
        GenericTable<AvatarEvents> m_AvatarEventsTable = new GenericTable<AvatarEvents>();    
        GenericTable<AttachBoneName> m_AttachBoneNameTable = new GenericTable<AttachBoneName>();    
        GenericTable<PlayerAttribute> m_PlayerAttributeTable = new GenericTable<PlayerAttribute>();    
        GenericTable<CreateCharacter> m_CreateCharacterTable = new GenericTable<CreateCharacter>();    
        GenericTable<Randomname> m_RandomnameTable = new GenericTable<Randomname>();    
        GenericTable<Filtering> m_FilteringTable = new GenericTable<Filtering>();    
        GenericTable<Guide> m_GuideTable = new GenericTable<Guide>();    
        /// <summary>
        /// AchievementTracker.AddAchievement reads AchievementType from these rows, and each
        /// Achievement reads ID and Parameter1.
        /// </summary>
        GenericTable<AchievementTemplate> m_AchievementTemplateTable = new GenericTable<AchievementTemplate>();    
        GenericTable<Scholarship> m_ScholarshipTable = new GenericTable<Scholarship>();    
        GenericTable<Rank> m_RankTable = new GenericTable<Rank>();    
        GenericTable<RankReward> m_RankRewardTable = new GenericTable<RankReward>();    
        GenericTable<ItemTemplate> m_ItemTemplateTable = new GenericTable<ItemTemplate>();    
        GenericTable<EquipmentDetail> m_EquipmentDetailTable = new GenericTable<EquipmentDetail>();    
        GenericTable<Map> m_MapTable = new GenericTable<Map>();    
        GenericTable<Level> m_LevelTable = new GenericTable<Level>();    
        GenericTable<UIEvaluate> m_UIEvaluateTable = new GenericTable<UIEvaluate>();    
        GenericTable<Npc> m_NpcTable = new GenericTable<Npc>();    
        GenericTable<Question> m_QuestionTable = new GenericTable<Question>();    
        GenericTable<TrainQuestion> m_TrainQuestionTable = new GenericTable<TrainQuestion>();    
        GenericTable<LoginGift> m_LoginGiftTable = new GenericTable<LoginGift>();    
        GenericTable<Currency> m_CurrencyTable = new GenericTable<Currency>();    
        GenericTable<EnergyPrice> m_EnergyPriceTable = new GenericTable<EnergyPrice>();    
        GenericTable<GemPrice> m_GemPriceTable = new GenericTable<GemPrice>();    
        GenericTable<SocietyGift> m_SocietyGiftTable = new GenericTable<SocietyGift>();    
        GenericTable<StaticString> m_StaticStringTable = new GenericTable<StaticString>();    
        /// <summary>
        /// Reached only through GetParameterData and LoadParameterTable; there is no accessor for
        /// the whole table.
        /// </summary>
        GenericTable<Parameter> m_ParameterTable = new GenericTable<Parameter>();    

        /// <summary>
        /// Built once by the static initializer. Every static method below goes through it, so all
        /// callers share the same tables. No locking is done here, so concurrent loads and lookups
        /// are not coordinated by this class.
        /// </summary>
        private static TableManager Instance = new TableManager();

        /// <summary>
        /// Passes the key straight to GetData with no checks of its own.
        /// </summary>
        public static PKBracket GetPKBracket(uint Key)
        {
            return Instance.m_PKBracketTable.GetData(Key);
        }

        /// <summary>
        /// Gives callers the table itself, for uses beyond a single-key lookup.
        /// </summary>
        public static GenericTable<PKBracket> GetPKBracketTable()
        {
            return Instance.m_PKBracketTable;
        }

        /// <summary>
        /// The new PKBracket passed with the stream is an empty entry of the row type, and Load's
        /// bool result is returned unchanged.
        /// </summary>
        public static bool LoadPKBracketTable(MemoryStream InStream)
        {
            return Instance.m_PKBracketTable.Load(InStream, new PKBracket());
        }

        public static FakePlayer GetFakePlayer(uint Key)
        {
            return Instance.m_FakePlayerTable.GetData(Key);
        }

        public static GenericTable<FakePlayer> GetFakePlayerTable()
        {
            return Instance.m_FakePlayerTable;
        }

        public static bool LoadFakePlayerTable(MemoryStream InStream)
        {
            return Instance.m_FakePlayerTable.Load(InStream, new FakePlayer());
        }

        public static AvatarEvents GetAvatarEvents(uint Key)
        {
            return Instance.m_AvatarEventsTable.GetData(Key);
        }

        public static GenericTable<AvatarEvents> GetAvatarEventsTable()
        {
            return Instance.m_AvatarEventsTable;
        }

        public static bool LoadAvatarEventsTable(MemoryStream InStream)
        {
            return Instance.m_AvatarEventsTable.Load(InStream, new AvatarEvents());
        }

        public static AttachBoneName GetAttachBoneName(uint Key)
        {
            return Instance.m_AttachBoneNameTable.GetData(Key);
        }

        public static GenericTable<AttachBoneName> GetAttachBoneNameTable()
        {
            return Instance.m_AttachBoneNameTable;
        }

        public static bool LoadAttachBoneNameTable(MemoryStream InStream)
        {
            return Instance.m_AttachBoneNameTable.Load(InStream, new AttachBoneName());
        }

        public static PlayerAttribute GetPlayerAttribute(uint Key)
        {
            return Instance.m_PlayerAttributeTable.GetData(Key);
        }

        public static GenericTable<PlayerAttribute> GetPlayerAttributeTable()
        {
            return Instance.m_PlayerAttributeTable;
        }

        public static bool LoadPlayerAttributeTable(MemoryStream InStream)
        {
            return Instance.m_PlayerAttributeTable.Load(InStream, new PlayerAttribute());
        }

        public static CreateCharacter GetCreateCharacter(uint Key)
        {
            return Instance.m_CreateCharacterTable.GetData(Key);
        }

        public static GenericTable<CreateCharacter> GetCreateCharacterTable()
        {
            return Instance.m_CreateCharacterTable;
        }

        public static bool LoadCreateCharacterTable(MemoryStream InStream)
        {
            return Instance.m_CreateCharacterTable.Load(InStream, new CreateCharacter());
        }

        /// <summary>
        /// Follows the same lookup pattern as the other getters: static, reading through the shared
        /// instance by row key.
        /// </summary>
        public static Randomname GetRandomname(uint Key)
        {
            return Instance.m_RandomnameTable.GetData(Key);
        }

        public static GenericTable<Randomname> GetRandomnameTable()
        {
            return Instance.m_RandomnameTable;
        }

        public static bool LoadRandomnameTable(MemoryStream InStream)
        {
            return Instance.m_RandomnameTable.Load(InStream, new Randomname());
        }

        public static Filtering GetFiltering(uint Key)
        {
            return Instance.m_FilteringTable.GetData(Key);
        }

        public static GenericTable<Filtering> GetFilteringTable()
        {
            return Instance.m_FilteringTable;
        }

        public static bool LoadFilteringTable(MemoryStream InStream)
        {
            return Instance.m_FilteringTable.Load(InStream, new Filtering());
        }

        public static Guide GetGuide(uint Key)
        {
            return Instance.m_GuideTable.GetData(Key);
        }

        public static GenericTable<Guide> GetGuideTable()
        {
            return Instance.m_GuideTable;
        }

        public static bool LoadGuideTable(MemoryStream InStream)
        {
            return Instance.m_GuideTable.Load(InStream, new Guide());
        }

        /// <summary>
        /// AchievementTracker calls this with an achievement ID and reads AchievementType from the
        /// result straight away.
        /// </summary>
        public static AchievementTemplate GetAchievementTemplate(uint Key)
        {
            return Instance.m_AchievementTemplateTable.GetData(Key);
        }

        public static GenericTable<AchievementTemplate> GetAchievementTemplateTable()
        {
            return Instance.m_AchievementTemplateTable;
        }

        /// <summary>
        /// Must succeed before AchievementTracker.AddAchievement runs, since that method fetches
        /// templates through GetAchievementTemplate.
        /// </summary>
        public static bool LoadAchievementTemplateTable(MemoryStream InStream)
        {
            return Instance.m_AchievementTemplateTable.Load(InStream, new AchievementTemplate());
        }

        public static Scholarship GetScholarship(uint Key)
        {
            return Instance.m_ScholarshipTable.GetData(Key);
        }

        public static GenericTable<Scholarship> GetScholarshipTable()
        {
            return Instance.m_ScholarshipTable;
        }

        public static bool LoadScholarshipTable(MemoryStream InStream)
        {
            return Instance.m_ScholarshipTable.Load(InStream, new Scholarship());
        }

        public static Rank GetRank(uint Key)
        {
            return Instance.m_RankTable.GetData(Key);
        }

        public static GenericTable<Rank> GetRankTable()
        {
            return Instance.m_RankTable;
        }

        public static bool LoadRankTable(MemoryStream InStream)
        {
            return Instance.m_RankTable.Load(InStream, new Rank());
        }

        public static RankReward GetRankReward(uint Key)
        {
            return Instance.m_RankRewardTable.GetData(Key);
        }

        public static GenericTable<RankReward> GetRankRewardTable()
        {
            return Instance.m_RankRewardTable;
        }

        public static bool LoadRankRewardTable(MemoryStream InStream)
        {
            return Instance.m_RankRewardTable.Load(InStream, new RankReward());
        }

        public static ItemTemplate GetItemTemplate(uint Key)
        {
            return Instance.m_ItemTemplateTable.GetData(Key);
        }

        public static GenericTable<ItemTemplate> GetItemTemplateTable()
        {
            return Instance.m_ItemTemplateTable;
        }

        public static bool LoadItemTemplateTable(MemoryStream InStream)
        {
            return Instance.m_ItemTemplateTable.Load(InStream, new ItemTemplate());
        }

        public static EquipmentDetail GetEquipmentDetail(uint Key)
        {
            return Instance.m_EquipmentDetailTable.GetData(Key);
        }

        public static GenericTable<EquipmentDetail> GetEquipmentDetailTable()
        {
            return Instance.m_EquipmentDetailTable;
        }

        public static bool LoadEquipmentDetailTable(MemoryStream InStream)
        {
            return Instance.m_EquipmentDetailTable.Load(InStream, new EquipmentDetail());
        }

        public static Map GetMap(uint Key)
        {
            return Instance.m_MapTable.GetData(Key);
        }

        public static GenericTable<Map> GetMapTable()
        {
            return Instance.m_MapTable;
        }

        public static bool LoadMapTable(MemoryStream InStream)
        {
            return Instance.m_MapTable.Load(InStream, new Map());
        }

        public static Level GetLevel(uint Key)
        {
            return Instance.m_LevelTable.GetData(Key);
        }

        public static GenericTable<Level> GetLevelTable()
        {
            return Instance.m_LevelTable;
        }

        public static bool LoadLevelTable(MemoryStream InStream)
        {
            return Instance.m_LevelTable.Load(InStream, new Level());
        }

        public static UIEvaluate GetUIEvaluate(uint Key)
        {
            return Instance.m_UIEvaluateTable.GetData(Key);
        }

        public static GenericTable<UIEvaluate> GetUIEvaluateTable()
        {
            return Instance.m_UIEvaluateTable;
        }

        public static bool LoadUIEvaluateTable(MemoryStream InStream)
        {
            return Instance.m_UIEvaluateTable.Load(InStream, new UIEvaluate());
        }

        public static Npc GetNpc(uint Key)
        {
            return Instance.m_NpcTable.GetData(Key);
        }

        public static GenericTable<Npc> GetNpcTable()
        {
            return Instance.m_NpcTable;
        }

        public static bool LoadNpcTable(MemoryStream InStream)
        {
            return Instance.m_NpcTable.Load(InStream, new Npc());
        }

        public static Question GetQuestion(uint Key)
        {
            return Instance.m_QuestionTable.GetData(Key);
        }

        public static GenericTable<Question> GetQuestionTable()
        {
            return Instance.m_QuestionTable;
        }

        public static bool LoadQuestionTable(MemoryStream InStream)
        {
            return Instance.m_QuestionTable.Load(InStream, new Question());
        }

        public static TrainQuestion GetTrainQuestion(uint Key)
        {
            return Instance.m_TrainQuestionTable.GetData(Key);
        }

        public static GenericTable<TrainQuestion> GetTrainQuestionTable()
        {
            return Instance.m_TrainQuestionTable;
        }

        public static bool LoadTrainQuestionTable(MemoryStream InStream)
        {
            return Instance.m_TrainQuestionTable.Load(InStream, new TrainQuestion());
        }

        public static LoginGift GetLoginGift(uint Key)
        {
            return Instance.m_LoginGiftTable.GetData(Key);
        }

        public static GenericTable<LoginGift> GetLoginGiftTable()
        {
            return Instance.m_LoginGiftTable;
        }

        public static bool LoadLoginGiftTable(MemoryStream InStream)
        {
            return Instance.m_LoginGiftTable.Load(InStream, new LoginGift());
        }

        public static Currency GetCurrency(uint Key)
        {
            return Instance.m_CurrencyTable.GetData(Key);
        }

        public static GenericTable<Currency> GetCurrencyTable()
        {
            return Instance.m_CurrencyTable;
        }

        public static bool LoadCurrencyTable(MemoryStream InStream)
        {
            return Instance.m_CurrencyTable.Load(InStream, new Currency());
        }

        public static EnergyPrice GetEnergyPrice(uint Key)
        {
            return Instance.m_EnergyPriceTable.GetData(Key);
        }

        public static GenericTable<EnergyPrice> GetEnergyPriceTable()
        {
            return Instance.m_EnergyPriceTable;
        }

        public static bool LoadEnergyPriceTable(MemoryStream InStream)
        {
            return Instance.m_EnergyPriceTable.Load(InStream, new EnergyPrice());
        }

        public static GemPrice GetGemPrice(uint Key)
        {
            return Instance.m_GemPriceTable.GetData(Key);
        }

        public static GenericTable<GemPrice> GetGemPriceTable()
        {
            return Instance.m_GemPriceTable;
        }

        public static bool LoadGemPriceTable(MemoryStream InStream)
        {
            return Instance.m_GemPriceTable.Load(InStream, new GemPrice());
        }

        public static SocietyGift GetSocietyGift(uint Key)
        {
            return Instance.m_SocietyGiftTable.GetData(Key);
        }

        public static GenericTable<SocietyGift> GetSocietyGiftTable()
        {
            return Instance.m_SocietyGiftTable;
        }

        public static bool LoadSocietyGiftTable(MemoryStream InStream)
        {
            return Instance.m_SocietyGiftTable.Load(InStream, new SocietyGift());
        }

        public static StaticString GetStaticString(uint Key)
        {
            return Instance.m_StaticStringTable.GetData(Key);
        }

        public static GenericTable<StaticString> GetStaticStringTable()
        {
            return Instance.m_StaticStringTable;
        }

        public static bool LoadStaticStringTable(MemoryStream InStream)
        {
            return Instance.m_StaticStringTable.Load(InStream, new StaticString());
        }

        /// <summary>
        /// Takes no key, because the parameter table is read as a single row stored under key 1. A
        /// row stored under any other key is never returned by this method.
        /// </summary>
        public static Parameter GetParameterData()
        {
            return Instance.m_ParameterTable.GetData(1);
        }

        /// <summary>
        /// Unlike the other tables, this one has no whole-table accessor to pair with its loader.
        /// </summary>
        public static bool LoadParameterTable(MemoryStream InStream)
        {
            return Instance.m_ParameterTable.Load(InStream, new Parameter());
        }

    }

    /// <summary>
    /// Row type with five columns that implements the TableEntry contract: a header check, a row
    /// reader, a key, and a factory for new entries.
    /// </summary>
    public class TestObject : TableEntry
    {
        /// <summary>
        /// Serves as the row key through GetKey, so two rows with the same Index share a key.
        /// </summary>
        public uint Index { get; set; }
        public string Name { get; set; }
        public uint Var1 { get; set; }
        public bool Var2 { get; set; }
        public float Var3 { get; set; }

        public TestObject()
        {
        }

        /// <summary>
        /// Returns 0 until OnDeserialize has set Index.
        /// </summary>
        public override uint GetKey()
        {
            return this.Index;
        }

        /// <summary>
        /// Reads the header as column-name and format string pairs in column order, and returns
        /// false at the first pair that differs. A failure leaves the stream part way through the
        /// header. Example: a header starting Index/NUM then Name/NUM fails on the second pair
        /// after four strings have been read.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            string tag0 = DataStream.DecodeString();
            string format0 = DataStream.DecodeString();

            // The name and the format must both match; a correct name with a wrong format fails
            // just the same.
            if (tag0 != "Index" || format0 != "NUM")
                return false;

            string tag1 = DataStream.DecodeString();
            string format1 = DataStream.DecodeString();

            if (tag1 != "Name" || format1 != "STRING")
                return false;

            string tag2 = DataStream.DecodeString();
            string format2 = DataStream.DecodeString();

            if (tag2 != "Var1" || format2 != "NUM")
                return false;

            string tag3 = DataStream.DecodeString();
            string format3 = DataStream.DecodeString();

            if (tag3 != "Var2" || format3 != "BOOL")
                return false;

            string tag4 = DataStream.DecodeString();
            string format4 = DataStream.DecodeString();

            if (tag4 != "Var3" || format4 != "FLOAT")
                return false;

            // Exactly five pairs are read on success, and anything after them is left in the
            // stream.
            return true;

        }

        /// <summary>
        /// Reads fields in exactly the header's column order. Each decode call has to stay aligned
        /// with OnVerifyHeader, since swapping two reads would misread that field and every later
        /// one.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // The formats map to decoders by position: NUM to DecodeUInt, STRING to DecodeString,
            // BOOL to DecodeBool and FLOAT to DecodeFloat.
            this.Index = DataStream.DecodeUInt();
            this.Name = DataStream.DecodeString();
            this.Var1 = DataStream.DecodeUInt();
            this.Var2 = DataStream.DecodeBool();
            this.Var3 = DataStream.DecodeFloat();

            // Returns true whatever was decoded; no value is range-checked here.
            return true;
        }

        /// <summary>
        /// Returns a new, empty TestObject on each call; its fields keep their defaults until
        /// OnDeserialize fills them.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new TestObject();
        }

    }

}
