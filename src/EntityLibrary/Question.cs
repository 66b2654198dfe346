/*
 * Holds one quiz row keyed by Index: numeric identifiers, a question text, four selection strings,
 * an answer number, a score and four further strings. OnVerifyHeader consumes one name/type string
 * pair per column and stops with false at the first pair that differs from the expected sequence.
 * OnDeserialize then reads the values in that same order, NUM columns as uint and STRING columns
 * as string. The property list and both methods must change together when a column is added or
 * moved.
 */
using Peldevio;
using System;
namespace EntityLibrary
{
    public class Question : TableEntry
    {
        public Question()
        {

        }
        public uint Index { get; set; }
        public uint MapID { get; set; }
        public uint Type { get; set; }
        public uint Number { get; set; }
        public uint QuestType { get; set; }
        public string QuestionText { get; set; }
        public string Selection1 { get; set; }
        public string Selection2 { get; set; }
        public string Selection3 { get; set; }
        public string Selection4 { get; set; }
        public uint Answer { get; set; }
        public uint Score { get; set; }
        public string Question1 { get; set; }
        public string Question2 { get; set; }
        public string Question3 { get; set; }
        public string Question4 { get; set; }

        /// <summary>
        /// Nothing in this class checks that Index is unique across rows.
        /// </summary>
        public override uint GetKey() { return Index; }
        /// <summary>
        /// Returns false at the first name or type that differs; that pair has already been
        /// consumed and later pairs are left unread. Example: a stream whose fourth pair is Number
        /// with type STRING fails at that check, after Index, MapID and Type have passed.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            // Verify Key
            string Key = DataStream.DecodeString();
            // This local string named Type hides the uint Type property inside this method. Every
            // Type comparison below tests the tag just read, not the property.
            string Type = DataStream.DecodeString();
            if (Key != "Index" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "MapID" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            // The literal "Type" is the column name. The Type on the right of the || is still the
            // local tag string.
            if (Key != "Type" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Number" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "QuestType" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "QuestionText" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Selection1" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Selection2" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Selection3" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Selection4" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            // Answer is numeric (NUM, read as uint), while the four Selection columns before it
            // are strings.
            if (Key != "Answer" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Score" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Question1" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Question2" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Question3" || Type != "STRING")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Question4" || Type != "STRING")
                return false;
            // Reached only after the last pair, Question4, has matched.
            return true;
        }

        /// <summary>
        /// Fills the properties in header order and always returns true. No values are checked, so
        /// an Answer or Score outside any expected range passes through unchanged.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            Index = DataStream.DecodeUInt();
            MapID = DataStream.DecodeUInt();
            // There is no local named Type in this method, so this assigns the uint property.
            Type = DataStream.DecodeUInt();
            Number = DataStream.DecodeUInt();
            QuestType = DataStream.DecodeUInt();
            QuestionText = DataStream.DecodeString();
            Selection1 = DataStream.DecodeString();
            Selection2 = DataStream.DecodeString();
            Selection3 = DataStream.DecodeString();
            Selection4 = DataStream.DecodeString();
            Answer = DataStream.DecodeUInt();
            Score = DataStream.DecodeUInt();
            Question1 = DataStream.DecodeString();
            Question2 = DataStream.DecodeString();
            Question3 = DataStream.DecodeString();
            Question4 = DataStream.DecodeString();
            return true;
        }

        /// <summary>
        /// Returns a new, empty Question through the TableEntry return type.
        /// </summary>
        public override TableEntry CreateEntry() { return new Question(); }
    }
}
