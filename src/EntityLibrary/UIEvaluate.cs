/*
 * Describes one row of a table keyed by Index that holds ten string columns, FX1 through FX10.
 * OnVerifyHeader checks the stream's column names and type tags in order, and OnDeserialize reads
 * one row's values in that same order. CreateEntry returns a new empty row object.
 */
using Peldevio;

namespace EntityLibrary
{
    public class UIEvaluate : TableEntry
    {
        public UIEvaluate()
        {
        }

		public uint Index { get; set; }
		public string FX1 { get; set; }
		public string FX2 { get; set; }
		public string FX3 { get; set; }
		public string FX4 { get; set; }
		public string FX5 { get; set; }
		public string FX6 { get; set; }
		public string FX7 { get; set; }
		public string FX8 { get; set; }
		public string FX9 { get; set; }
		public string FX10 { get; set; }

        public override uint GetKey() { return Index; }

        /// <summary>
        /// Expects eleven name and tag pairs: Index with NUM, then FX1 to FX10 with STRING. A
        /// mismatched name returns false before its tag is read, so the stream is left partway
        /// through the header.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            if (DataStream.DecodeString() != "Index" || DataStream.DecodeString() != "NUM")
                return false;
            if (DataStream.DecodeString() != "FX1" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX2" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX3" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX4" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX5" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX6" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX7" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX8" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX9" || DataStream.DecodeString() != "STRING")
                return false;
            if (DataStream.DecodeString() != "FX10" || DataStream.DecodeString() != "STRING")
                return false;
            return true;
        }

        /// <summary>
        /// The only uint is Index, which is read first; the ten strings follow in FX order,
        /// matching the header. The method has no failure path of its own and always returns true.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
			Index = DataStream.DecodeUInt();
			FX1 = DataStream.DecodeString();
			FX2 = DataStream.DecodeString();
			FX3 = DataStream.DecodeString();
			FX4 = DataStream.DecodeString();
			FX5 = DataStream.DecodeString();
			FX6 = DataStream.DecodeString();
			FX7 = DataStream.DecodeString();
			FX8 = DataStream.DecodeString();
			FX9 = DataStream.DecodeString();
			FX10 = DataStream.DecodeString();
            return true;
        }

        public override TableEntry CreateEntry()
        {
            return new UIEvaluate();
        }
    }



}
