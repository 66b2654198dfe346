/*
 * Holds one record of fixed settings read from a table stream: integer limits, float multipliers
 * and string fields, all as public properties. OnVerifyHeader consumes one name/type string pair
 * per column and rejects the stream at the first pair that differs from the expected sequence.
 * OnDeserialize then reads the values in that very order. GetKey exposes Index as the record's
 * key, and CreateEntry supplies empty instances through the TableEntry base type. Adding, removing
 * or reordering a property means editing both methods in step with each other and with the data's
 * column order.
 */
using Peldevio;
using System;
namespace EntityLibrary
{
    public class Parameter : TableEntry
    {
                           /// <summary>
                           /// Leaves every property at its type default (zero for the numbers, null
                           /// for the strings) until OnDeserialize assigns them, so an instance
                           /// made by CreateEntry starts empty.
                           /// </summary>
                           public Parameter()
        {

        }
        /// <summary>
        /// Key of the record, returned by GetKey; tagged NUM in the header and decoded as a uint.
        /// </summary>
        public uint Index { get; set; }
        public ushort PlayerBaseHp { get; set; }
        public ushort PlayerBaseAttack { get; set; }
        public ushort QuestionAnswerTime1 { get; set; }
        public ushort QuestionAnswerTime2 { get; set; }
        public ushort QuestionAnswerTime3 { get; set; }
        /// <summary>
        /// The float properties are read with DecodeFloat and checked against the FLOAT tag; in the
        /// stream they run in a single block from DifficultyScoreBonus1 through DrawMoneyRate.
        /// </summary>
        public float DifficultyScoreBonus1 { get; set; }
        public float DifficultyScoreBonus2 { get; set; }
        public float DifficultyScoreBonus3 { get; set; }
        public float CriticalDamageRatio { get; set; }
        public float ExpRankBonus1 { get; set; }
        public float ExpRankBonus2 { get; set; }
        public float ExpRankBonus3 { get; set; }
        public float ExpRankBonus4 { get; set; }
        public float MoneyRankBonus1 { get; set; }
        public float MoneyRankBonus2 { get; set; }
        public float MoneyRankBonus3 { get; set; }
        public float MoneyRankBonus4 { get; set; }
        public float DrawExpRate { get; set; }
        public float DrawMoneyRate { get; set; }
        public ushort DefaultQuestionNumber1 { get; set; }
        public ushort DefaultQuestionNumber2 { get; set; }
        public ushort DefaultQuestionNumber3 { get; set; }
        public ushort DefaultQuestionNumber4 { get; set; }
        public ushort DefaultQuestionNumber5 { get; set; }
        public ushort DefaultNoteCount { get; set; }
        public ushort ExpandNoteCount { get; set; }
        public ushort MaxNoteCount { get; set; }
        public ushort MaxFriendCount { get; set; }
        public ushort MaxRandomFriend { get; set; }
        public ushort FriendGiftResetTime { get; set; }
        public ushort MailBoxSize { get; set; }
        public ushort GiftBoxSize { get; set; }
        public ushort MailExpireDays { get; set; }
        public ushort EnergyRegenerationTime { get; set; }
        /// <summary>
        /// Apart from Index, this is the only uint here; every other unsigned number is a ushort,
        /// so only these two can hold values above 65535.
        /// </summary>
        public uint RevivingMoney { get; set; }
        public string MailIcon { get; set; }
        public string EneryIcon { get; set; }
        public string MoneyIcon { get; set; }
        public string GoldMedalIcon { get; set; }
        public string SilverMedalIcon { get; set; }
        public ushort PKBracketLowerBound1 { get; set; }
        public ushort PKBracketLowerBound2 { get; set; }
        public ushort PKBracketLowerBound3 { get; set; }
        public ushort PKBracketLowerBound4 { get; set; }
        public ushort CharacterDefaultItemID1 { get; set; }
        public ushort CharacterDefaultItemNumber1 { get; set; }
        public ushort CharacterDefaultItemID2 { get; set; }
        public ushort CharacterDefaultItemNumber2 { get; set; }
        public ushort CharacterDefaultExp { get; set; }
        public ushort CharacterDefaultMoney { get; set; }
        public string CurrencyCodes { get; set; }
        public string CurrencySign { get; set; }
        public ushort ArenaEnergyGems { get; set; }
        public ushort HpGems { get; set; }
        public ushort AnswerGems { get; set; }


        /// <summary>
        /// Two records with the same Index report the same key; nothing in this class rejects that.
        /// </summary>
        public override uint GetKey() { return Index; }
        /// <summary>
        /// Returns true only when every expected pair appears in declaration order. The first
        /// mismatch returns false and leaves the remaining pairs unread. Example: if the third pair
        /// were PlayerBaseAttack with type UINT, that check fails and no later pair is consumed.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
	{
		// Verify Key
		string Key = DataStream.DecodeString();
		// Both strings of a pair are read before either is compared, so a failing pair is fully
		// consumed when false is returned.
		string Type = DataStream.DecodeString();
		// Index is tagged NUM, not UINT, although OnDeserialize reads it with DecodeUInt just like
		// RevivingMoney.
		if (Key != "Index" || Type != "NUM")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "PlayerBaseHp" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "PlayerBaseAttack" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "QuestionAnswerTime1" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "QuestionAnswerTime2" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "QuestionAnswerTime3" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		// From here through DrawMoneyRate every column must carry the FLOAT tag.
		if (Key != "DifficultyScoreBonus1" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DifficultyScoreBonus2" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DifficultyScoreBonus3" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CriticalDamageRatio" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "ExpRankBonus1" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "ExpRankBonus2" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "ExpRankBonus3" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "ExpRankBonus4" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MoneyRankBonus1" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MoneyRankBonus2" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MoneyRankBonus3" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MoneyRankBonus4" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DrawExpRate" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DrawMoneyRate" || Type != "FLOAT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DefaultQuestionNumber1" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DefaultQuestionNumber2" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DefaultQuestionNumber3" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DefaultQuestionNumber4" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DefaultQuestionNumber5" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "DefaultNoteCount" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "ExpandNoteCount" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MaxNoteCount" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MaxFriendCount" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MaxRandomFriend" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "FriendGiftResetTime" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MailBoxSize" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "GiftBoxSize" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MailExpireDays" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "EnergyRegenerationTime" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		// The expected tag here is UINT, matching DecodeUInt in OnDeserialize; a USHORT tag at
		// this position fails.
		if (Key != "RevivingMoney" || Type != "UINT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		// The icon columns are strings. DecodeString reads both their header entries and their
		// values.
		if (Key != "MailIcon" || Type != "STRING")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		// The literal must match the column name in the data character for character, spelled
		// exactly as written. Renaming the property alone does not affect this check.
		if (Key != "EneryIcon" || Type != "STRING")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "MoneyIcon" || Type != "STRING")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "GoldMedalIcon" || Type != "STRING")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "SilverMedalIcon" || Type != "STRING")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "PKBracketLowerBound1" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "PKBracketLowerBound2" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "PKBracketLowerBound3" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "PKBracketLowerBound4" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CharacterDefaultItemID1" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CharacterDefaultItemNumber1" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CharacterDefaultItemID2" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CharacterDefaultItemNumber2" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CharacterDefaultExp" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CharacterDefaultMoney" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CurrencyCodes" || Type != "STRING")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "CurrencySign" || Type != "STRING")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "ArenaEnergyGems" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		if (Key != "HpGems" || Type != "USHORT")
			return false;

		// Verify Key
		Key = DataStream.DecodeString();
		Type = DataStream.DecodeString();
		// Last pair checked. Any columns after AnswerGems are neither read nor checked by this
		// method.
		if (Key != "AnswerGems" || Type != "USHORT")
			return false;
	    // Reached only when every pair above matched.
	    return true;
	}

	/// <summary>
	/// Assigns each property straight from the stream in the column order that OnVerifyHeader
	/// checked. Each value uses the decode call that fits its tag: NUM and UINT use DecodeUInt,
	/// USHORT uses DecodeUShort, FLOAT uses DecodeFloat and STRING uses DecodeString. Nothing here
	/// checks ranges or consistency, so a reordered call would silently shift every later value
	/// into the wrong property.
	/// </summary>
	public override bool OnDeserialize(MemoryStreamDecoder DataStream)
	{
		// Must stay first, matching the first header pair.
		Index = DataStream.DecodeUInt();
		PlayerBaseHp = DataStream.DecodeUShort();
		PlayerBaseAttack = DataStream.DecodeUShort();
		QuestionAnswerTime1 = DataStream.DecodeUShort();
		QuestionAnswerTime2 = DataStream.DecodeUShort();
		QuestionAnswerTime3 = DataStream.DecodeUShort();
		DifficultyScoreBonus1 = DataStream.DecodeFloat();
		DifficultyScoreBonus2 = DataStream.DecodeFloat();
		DifficultyScoreBonus3 = DataStream.DecodeFloat();
		CriticalDamageRatio = DataStream.DecodeFloat();
		ExpRankBonus1 = DataStream.DecodeFloat();
		ExpRankBonus2 = DataStream.DecodeFloat();
		ExpRankBonus3 = DataStream.DecodeFloat();
		ExpRankBonus4 = DataStream.DecodeFloat();
		MoneyRankBonus1 = DataStream.DecodeFloat();
		MoneyRankBonus2 = DataStream.DecodeFloat();
		MoneyRankBonus3 = DataStream.DecodeFloat();
		MoneyRankBonus4 = DataStream.DecodeFloat();
		DrawExpRate = DataStream.DecodeFloat();
		DrawMoneyRate = DataStream.DecodeFloat();
		DefaultQuestionNumber1 = DataStream.DecodeUShort();
		DefaultQuestionNumber2 = DataStream.DecodeUShort();
		DefaultQuestionNumber3 = DataStream.DecodeUShort();
		DefaultQuestionNumber4 = DataStream.DecodeUShort();
		DefaultQuestionNumber5 = DataStream.DecodeUShort();
		DefaultNoteCount = DataStream.DecodeUShort();
		ExpandNoteCount = DataStream.DecodeUShort();
		MaxNoteCount = DataStream.DecodeUShort();
		MaxFriendCount = DataStream.DecodeUShort();
		MaxRandomFriend = DataStream.DecodeUShort();
		FriendGiftResetTime = DataStream.DecodeUShort();
		MailBoxSize = DataStream.DecodeUShort();
		GiftBoxSize = DataStream.DecodeUShort();
		MailExpireDays = DataStream.DecodeUShort();
		EnergyRegenerationTime = DataStream.DecodeUShort();
		// RevivingMoney takes the full uint width, unlike the ushort fields around it.
		RevivingMoney = DataStream.DecodeUInt();
		MailIcon = DataStream.DecodeString();
		EneryIcon = DataStream.DecodeString();
		MoneyIcon = DataStream.DecodeString();
		GoldMedalIcon = DataStream.DecodeString();
		SilverMedalIcon = DataStream.DecodeString();
		PKBracketLowerBound1 = DataStream.DecodeUShort();
		PKBracketLowerBound2 = DataStream.DecodeUShort();
		PKBracketLowerBound3 = DataStream.DecodeUShort();
		PKBracketLowerBound4 = DataStream.DecodeUShort();
		CharacterDefaultItemID1 = DataStream.DecodeUShort();
		CharacterDefaultItemNumber1 = DataStream.DecodeUShort();
		CharacterDefaultItemID2 = DataStream.DecodeUShort();
		CharacterDefaultItemNumber2 = DataStream.DecodeUShort();
		CharacterDefaultExp = DataStream.DecodeUShort();
		CharacterDefaultMoney = DataStream.DecodeUShort();
		// The two currency strings sit between ushort groups. Keeping them at this position is
		// what lets ArenaEnergyGems and the fields after it line up.
		CurrencyCodes = DataStream.DecodeString();
		CurrencySign = DataStream.DecodeString();
		ArenaEnergyGems = DataStream.DecodeUShort();
		HpGems = DataStream.DecodeUShort();
		AnswerGems = DataStream.DecodeUShort();
		// Returns true whatever values were read.
		return true;
	}

    /// <summary>
    /// Returns a new, empty Parameter typed as TableEntry, so code holding any TableEntry can
    /// create another of the same concrete kind.
    /// </summary>
    public override TableEntry CreateEntry() { return new Parameter(); }
}
}
