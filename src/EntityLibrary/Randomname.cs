/*
 * Holds one name row: a numeric ID that serves as the key, a boolean flag and a name string. The
 * columns are first verified as name/type pairs and then read in that same order.
 */
using Peldevio;
using System;
namespace EntityLibrary
{
    public class Randomname : TableEntry
    {
        public Randomname()
        {

        }
        public uint FirstName_ID { get; set; }
        public bool Type { get; set; }
        public string Name { get; set; }

        public override uint GetKey() { return FirstName_ID; }
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            // Verify Key
            string Key = DataStream.DecodeString();
            // The local string Type hides the bool Type property within this method, so the
            // comparisons below test the tag just read.
            string Type = DataStream.DecodeString();
            if (Key != "FirstName_ID" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            // BOOL is the tag that pairs with DecodeBool in OnDeserialize.
            if (Key != "Type" || Type != "BOOL")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Name" || Type != "STRING")
                return false;
            return true;
        }

        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            FirstName_ID = DataStream.DecodeUInt();
            Type = DataStream.DecodeBool();
            Name = DataStream.DecodeString();
            return true;
        }

        public override TableEntry CreateEntry() { return new Randomname(); }
    }
}
