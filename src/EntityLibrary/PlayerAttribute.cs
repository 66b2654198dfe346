/*
 * Holds one level row: a level number, experience, maximum energy and a message string, keyed by
 * Level. OnVerifyHeader checks the name/type pairs in that order, and OnDeserialize reads the
 * values in the same order. The three numbers are tagged NUM and decoded as uint.
 */
using Peldevio;
using System;
namespace EntityLibrary
{
    public class PlayerAttribute : TableEntry
    {
                           public PlayerAttribute()
        {

        }
        public uint Level { get; set; }
        public uint Exp { get; set; }
        public uint MaxEnergy { get; set; }
        public string LevelUpMessege { get; set; }

        public override uint GetKey() { return this.Level; }
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            // Verify Key
            string Key = DataStream.DecodeString();
            string Type = DataStream.DecodeString();
            if (Key != "Level" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "Exp" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (Key != "MaxEnergy" || Type != "NUM")
                return false;

            // Verify Key
            Key = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            // The literal is matched as spelled, the same as the property name; a column spelled
            // any other way fails verification.
            if (Key != "LevelUpMessege" || Type != "STRING")
                return false;
            return true;
        }

        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // Level is read first and is also GetKey's result, so two rows with the same level
            // report the same key.
            this.Level = DataStream.DecodeUInt();
            Exp = DataStream.DecodeUInt();
            MaxEnergy = DataStream.DecodeUInt();
            LevelUpMessege = DataStream.DecodeString();
            return true;
        }

        public override TableEntry CreateEntry() { return new PlayerAttribute(); }
    }
}
