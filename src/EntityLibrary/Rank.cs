/*
 * Describes one row of a ranking-reward table: an index, a month, a rank type, nine description
 * and lower-bound pairs, and nine reward IDs. Loading goes through the TableEntry overrides in two
 * passes over a MemoryStreamDecoder. OnVerifyHeader reads thirty field-name and type-tag string
 * pairs and rejects the table at the first pair that differs from the expected order.
 * OnDeserialize then reads one value per field in that same order. GetKey returns Index as the
 * row's key, and CreateEntry returns a blank row to fill.
 */
using System;

using Peldevio;

namespace EntityLibrary
{
    /// <summary>
    /// Every property is a plain auto-property with no validation; OnDeserialize fills them all in
    /// one pass.
    /// </summary>
    public class Rank : TableEntry
    {
        /// <summary>
        /// A new row has every number at 0 and every string null until OnDeserialize runs.
        /// </summary>
        public Rank() { }

        /// <summary>
        /// 索引
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// 月
        /// </summary>
        public uint Month { get; set; }

        /// <summary>
        /// 榜单类型
        /// </summary>
        public uint RankType { get; set; }

        /// <summary>
        /// 达到排名描述1
        /// </summary>
        public string RankMessage1 { get; set; }

        /// <summary>
        /// 达到排名下界1
        /// </summary>
        public uint RankLowerBound1 { get; set; }

        /// <summary>
        /// 达到排名描述2
        /// </summary>
        public string RankMessage2 { get; set; }

        /// <summary>
        /// 达到排名下界2
        /// </summary>
        public uint RankLowerBound2 { get; set; }

        /// <summary>
        /// 达到排名描述3
        /// </summary>
        public string RankMessage3 { get; set; }

        /// <summary>
        /// 达到排名下界3
        /// </summary>
        public uint RankLowerBound3 { get; set; }

        /// <summary>
        /// 达到排名描述4
        /// </summary>
        public string RankMessage4 { get; set; }

        /// <summary>
        /// 达到排名下界4
        /// </summary>
        public uint RankLowerBound4 { get; set; }

        /// <summary>
        /// 达到排名描述5
        /// </summary>
        public string RankMessage5 { get; set; }

        /// <summary>
        /// 达到排名下界5
        /// </summary>
        public uint RankLowerBound5 { get; set; }

        /// <summary>
        /// 达到排名描述6
        /// </summary>
        public string RankMessage6 { get; set; }

        /// <summary>
        /// 达到排名下界6
        /// </summary>
        public uint RankLowerBound6 { get; set; }

        /// <summary>
        /// 达到排名描述7
        /// </summary>
        public string RankMessage7 { get; set; }

        /// <summary>
        /// 达到排名下界7
        /// </summary>
        public uint RankLowerBound7 { get; set; }

        /// <summary>
        /// 达到排名描述8
        /// </summary>
        public string RankMessage8 { get; set; }

        /// <summary>
        /// 达到排名下界8
        /// </summary>
        public uint RankLowerBound8 { get; set; }

        /// <summary>
        /// 达到排名描述9
        /// </summary>
        public string RankMessage9 { get; set; }

        /// <summary>
        /// 达到排名下界9
        /// </summary>
        public uint RankLowerBound9 { get; set; }

        /// <summary>
        /// 达到排名奖励ID1
        /// </summary>
        public uint RankRewardID1 { get; set; }

        /// <summary>
        /// 达到排名奖励ID2
        /// </summary>
        public uint RankRewardID2 { get; set; }

        /// <summary>
        /// 达到排名奖励ID3
        /// </summary>
        public uint RankRewardID3 { get; set; }

        /// <summary>
        /// 达到排名奖励ID4
        /// </summary>
        public uint RankRewardID4 { get; set; }

        /// <summary>
        /// 达到排名奖励ID5
        /// </summary>
        public uint RankRewardID5 { get; set; }

        /// <summary>
        /// 达到排名奖励ID6
        /// </summary>
        public uint RankRewardID6 { get; set; }

        /// <summary>
        /// 达到排名奖励ID7
        /// </summary>
        public uint RankRewardID7 { get; set; }

        /// <summary>
        /// 达到排名奖励ID8
        /// </summary>
        public uint RankRewardID8 { get; set; }

        /// <summary>
        /// 达到排名奖励ID9
        /// </summary>
        public uint RankRewardID9 { get; set; }


        /// <summary>
        /// The key is Index alone; this method does not check that two rows have different Index
        /// values.
        /// </summary>
        public override uint GetKey()
        {      
            return this.Index;
        }

        /// <summary>
        /// Each column is described by two strings, its name and then its type tag, and both must
        /// match exactly, case included; the first mismatch returns false without reading the
        /// remaining pairs, leaving the stream partway through the header.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            // 索引
            string FieldName1 = DataStream.DecodeString();
            string Type1 = DataStream.DecodeString();
            // Index is the only column tagged UINT; every other numeric column is tagged NUM, yet
            // OnDeserialize reads all of them with DecodeUInt.
            if (FieldName1 != "Index" || Type1 != "UINT")
                return false;

            // 月
            string FieldName2 = DataStream.DecodeString();
            string Type2 = DataStream.DecodeString();
            // Month and RankType come next, before any message column.
            if (FieldName2 != "Month" || Type2 != "NUM")
                return false;

            // 榜单类型
            string FieldName3 = DataStream.DecodeString();
            string Type3 = DataStream.DecodeString();
            if (FieldName3 != "RankType" || Type3 != "NUM")
                return false;

            // 达到排名描述1
            string FieldName4 = DataStream.DecodeString();
            string Type4 = DataStream.DecodeString();
            // From here the header alternates RankMessageN (STRING) and RankLowerBoundN (NUM) for
            // N from 1 to 9, so a table that lists all the messages first fails at the
            // RankLowerBound1 check.
            if (FieldName4 != "RankMessage1" || Type4 != "STRING")
                return false;

            // 达到排名下界1
            string FieldName5 = DataStream.DecodeString();
            string Type5 = DataStream.DecodeString();
            // The lower bound paired with RankMessage1; these checks mirror the decode order in
            // OnDeserialize.
            if (FieldName5 != "RankLowerBound1" || Type5 != "NUM")
                return false;

            // 达到排名描述2
            string FieldName6 = DataStream.DecodeString();
            string Type6 = DataStream.DecodeString();
            if (FieldName6 != "RankMessage2" || Type6 != "STRING")
                return false;

            // 达到排名下界2
            string FieldName7 = DataStream.DecodeString();
            string Type7 = DataStream.DecodeString();
            if (FieldName7 != "RankLowerBound2" || Type7 != "NUM")
                return false;

            // 达到排名描述3
            string FieldName8 = DataStream.DecodeString();
            string Type8 = DataStream.DecodeString();
            if (FieldName8 != "RankMessage3" || Type8 != "STRING")
                return false;

            // 达到排名下界3
            string FieldName9 = DataStream.DecodeString();
            string Type9 = DataStream.DecodeString();
            if (FieldName9 != "RankLowerBound3" || Type9 != "NUM")
                return false;

            // 达到排名描述4
            string FieldName10 = DataStream.DecodeString();
            string Type10 = DataStream.DecodeString();
            if (FieldName10 != "RankMessage4" || Type10 != "STRING")
                return false;

            // 达到排名下界4
            string FieldName11 = DataStream.DecodeString();
            string Type11 = DataStream.DecodeString();
            if (FieldName11 != "RankLowerBound4" || Type11 != "NUM")
                return false;

            // 达到排名描述5
            string FieldName12 = DataStream.DecodeString();
            string Type12 = DataStream.DecodeString();
            // Pairs 5 to 9 follow the same pattern; the names are literal strings, so renaming a
            // property does not change them, and they must be edited together with the table
            // header and OnDeserialize.
            if (FieldName12 != "RankMessage5" || Type12 != "STRING")
                return false;

            // 达到排名下界5
            string FieldName13 = DataStream.DecodeString();
            string Type13 = DataStream.DecodeString();
            if (FieldName13 != "RankLowerBound5" || Type13 != "NUM")
                return false;

            // 达到排名描述6
            string FieldName14 = DataStream.DecodeString();
            string Type14 = DataStream.DecodeString();
            if (FieldName14 != "RankMessage6" || Type14 != "STRING")
                return false;

            // 达到排名下界6
            string FieldName15 = DataStream.DecodeString();
            string Type15 = DataStream.DecodeString();
            if (FieldName15 != "RankLowerBound6" || Type15 != "NUM")
                return false;

            // 达到排名描述7
            string FieldName16 = DataStream.DecodeString();
            string Type16 = DataStream.DecodeString();
            if (FieldName16 != "RankMessage7" || Type16 != "STRING")
                return false;

            // 达到排名下界7
            string FieldName17 = DataStream.DecodeString();
            string Type17 = DataStream.DecodeString();
            if (FieldName17 != "RankLowerBound7" || Type17 != "NUM")
                return false;

            // 达到排名描述8
            string FieldName18 = DataStream.DecodeString();
            string Type18 = DataStream.DecodeString();
            if (FieldName18 != "RankMessage8" || Type18 != "STRING")
                return false;

            // 达到排名下界8
            string FieldName19 = DataStream.DecodeString();
            string Type19 = DataStream.DecodeString();
            if (FieldName19 != "RankLowerBound8" || Type19 != "NUM")
                return false;

            // 达到排名描述9
            string FieldName20 = DataStream.DecodeString();
            string Type20 = DataStream.DecodeString();
            if (FieldName20 != "RankMessage9" || Type20 != "STRING")
                return false;

            // 达到排名下界9
            string FieldName21 = DataStream.DecodeString();
            string Type21 = DataStream.DecodeString();
            // RankLowerBound9 closes the interleaved run; twenty-one pairs have been checked at
            // this point (three leading columns plus nine message and bound pairs).
            if (FieldName21 != "RankLowerBound9" || Type21 != "NUM")
                return false;

            // 达到排名奖励ID1
            string FieldName22 = DataStream.DecodeString();
            string Type22 = DataStream.DecodeString();
            // The nine reward IDs come as one block after all the message and bound pairs, so
            // RankRewardIDN does not sit next to its RankMessageN in the stream.
            if (FieldName22 != "RankRewardID1" || Type22 != "NUM")
                return false;

            // 达到排名奖励ID2
            string FieldName23 = DataStream.DecodeString();
            string Type23 = DataStream.DecodeString();
            if (FieldName23 != "RankRewardID2" || Type23 != "NUM")
                return false;

            // 达到排名奖励ID3
            string FieldName24 = DataStream.DecodeString();
            string Type24 = DataStream.DecodeString();
            if (FieldName24 != "RankRewardID3" || Type24 != "NUM")
                return false;

            // 达到排名奖励ID4
            string FieldName25 = DataStream.DecodeString();
            string Type25 = DataStream.DecodeString();
            if (FieldName25 != "RankRewardID4" || Type25 != "NUM")
                return false;

            // 达到排名奖励ID5
            string FieldName26 = DataStream.DecodeString();
            string Type26 = DataStream.DecodeString();
            if (FieldName26 != "RankRewardID5" || Type26 != "NUM")
                return false;

            // 达到排名奖励ID6
            string FieldName27 = DataStream.DecodeString();
            string Type27 = DataStream.DecodeString();
            if (FieldName27 != "RankRewardID6" || Type27 != "NUM")
                return false;

            // 达到排名奖励ID7
            string FieldName28 = DataStream.DecodeString();
            string Type28 = DataStream.DecodeString();
            if (FieldName28 != "RankRewardID7" || Type28 != "NUM")
                return false;

            // 达到排名奖励ID8
            string FieldName29 = DataStream.DecodeString();
            string Type29 = DataStream.DecodeString();
            if (FieldName29 != "RankRewardID8" || Type29 != "NUM")
                return false;

            // 达到排名奖励ID9
            string FieldName30 = DataStream.DecodeString();
            string Type30 = DataStream.DecodeString();
            // RankRewardID9 is the thirtieth and last expected column.
            if (FieldName30 != "RankRewardID9" || Type30 != "NUM")
                return false;

            // Reaching this line means all thirty pairs matched; this method reads no columns
            // beyond them.
            return true;
        }

        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // Values are read in exactly the header order with no per-field check, so each decode
            // depends on the previous one having consumed the right number of bytes; the method
            // returns true in every case that reaches its end.
            this.Index = DataStream.DecodeUInt();
            this.Month = DataStream.DecodeUInt();
            this.RankType = DataStream.DecodeUInt();
            // Strings and numbers alternate here just as in the header, for example RankMessage1
            // and then RankLowerBound1.
            this.RankMessage1 = DataStream.DecodeString();
            this.RankLowerBound1 = DataStream.DecodeUInt();
            this.RankMessage2 = DataStream.DecodeString();
            this.RankLowerBound2 = DataStream.DecodeUInt();
            this.RankMessage3 = DataStream.DecodeString();
            this.RankLowerBound3 = DataStream.DecodeUInt();
            this.RankMessage4 = DataStream.DecodeString();
            this.RankLowerBound4 = DataStream.DecodeUInt();
            this.RankMessage5 = DataStream.DecodeString();
            this.RankLowerBound5 = DataStream.DecodeUInt();
            this.RankMessage6 = DataStream.DecodeString();
            this.RankLowerBound6 = DataStream.DecodeUInt();
            this.RankMessage7 = DataStream.DecodeString();
            this.RankLowerBound7 = DataStream.DecodeUInt();
            this.RankMessage8 = DataStream.DecodeString();
            this.RankLowerBound8 = DataStream.DecodeUInt();
            this.RankMessage9 = DataStream.DecodeString();
            this.RankLowerBound9 = DataStream.DecodeUInt();
            // The reward ID block follows the ninth lower bound, matching the last nine pairs of
            // the header.
            this.RankRewardID1 = DataStream.DecodeUInt();
            this.RankRewardID2 = DataStream.DecodeUInt();
            this.RankRewardID3 = DataStream.DecodeUInt();
            this.RankRewardID4 = DataStream.DecodeUInt();
            this.RankRewardID5 = DataStream.DecodeUInt();
            this.RankRewardID6 = DataStream.DecodeUInt();
            this.RankRewardID7 = DataStream.DecodeUInt();
            this.RankRewardID8 = DataStream.DecodeUInt();
            this.RankRewardID9 = DataStream.DecodeUInt();
            return true;
        }

        /// <summary>
        /// Returns a new blank Rank, with numbers at 0 and strings null.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new Rank();
        }
    }
}
