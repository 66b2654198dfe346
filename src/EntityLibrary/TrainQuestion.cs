/*
 * Describes one row of a question table read from a binary stream and keyed by Index.
 * OnVerifyHeader checks that the stream's column list matches the sixteen properties, and
 * OnDeserialize reads one row's values. Both walk the columns in the same order, with NUM columns
 * read as uint and STRING columns read as strings. CreateEntry hands back a fresh empty instance.
 */
using Peldevio;

namespace EntityLibrary
{
    public class TrainQuestion : TableEntry
    {
        public TrainQuestion()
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
        /// The row is identified by Index alone; none of the other fields take part in the key.
        /// </summary>
        public override uint GetKey() { return Index; }

        /// <summary>
        /// The header is a sequence of name and type-tag string pairs, one pair per column, in
        /// property order. Because || short-circuits, a wrong name stops before its tag is read,
        /// and the method returns false at once. It returns true only when all sixteen pairs match
        /// exactly, case included.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            if (DataStream.DecodeString() != "Index" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "MapID" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "Type" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "Number" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "QuestType" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "QuestionText" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Selection1" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Selection2" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Selection3" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Selection4" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Answer" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "Score" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "Question1" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Question2" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Question3" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "Question4" || DataStream.DecodeString() != "STRING")
                return false;
            return true;
        }

        /// <summary>
        /// Reads one row without checks, relying on the header having matched. Each DecodeUInt or
        /// DecodeString must line up with the column tag at the same position. Adding a column
        /// therefore means adding it here and in OnVerifyHeader, in the same place in both. The
        /// method has no failure path of its own and always returns true.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
			Index = DataStream.DecodeUInt();
			MapID = DataStream.DecodeUInt();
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
        /// Returns a new empty TrainQuestion; nothing is copied from this instance.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new TrainQuestion();
        }
    }



}
