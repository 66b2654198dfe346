/*
 * Row type for a table of NPC stats keyed by NpcID. OnVerifyHeader accepts the header only if its
 * seven name/type pairs are NpcID, Name, HP, Attack, CriticalRate, Texture and Scale, typed NUM,
 * STRING, NUM, NUM, NUM, STRING and FLOAT, in that order. OnDeserialize then reads a row's values
 * in that same order, and CreateEntry gives a fresh Npc to fill.
 */
using Peldevio;

namespace EntityLibrary
{
    public class Npc : TableEntry
    {
        public Npc()
        {
        }


		public uint NpcID { get; set; }		
		public string Name { get; set; }		
		public uint HP { get; set; }		
		public uint Attack { get; set; }		
		public uint CriticalRate { get; set; }		
		public string Texture { get; set; }		
		public float Scale { get; set; }

        public override uint GetKey()
        {
            return NpcID;
        }


        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
		{
			string strName = DataStream.DecodeString();
			string strType = DataStream.DecodeString();
			// Any wrong name or type stops the check at once and returns false, leaving the
			// decoder partway through the header.
			if( strName != "NpcID" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Name" || strType != "STRING" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "HP" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Attack" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "CriticalRate" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Texture" || strType != "STRING" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Scale" || strType != "FLOAT" )
			{
				return false;
			}
			
			return true;
		}

		public override bool OnDeserialize(MemoryStreamDecoder DataStream)
		{
			// NUM values are read as 4-byte unsigned ints, FLOAT as a 4-byte single and STRING as
			// a length-prefixed UTF-8 string; the read order must match the header order checked
			// above.
			NpcID = DataStream.DecodeUInt();
			Name = DataStream.DecodeString();
			HP = DataStream.DecodeUInt();
			Attack = DataStream.DecodeUInt();
			CriticalRate = DataStream.DecodeUInt();
			Texture = DataStream.DecodeString();
			Scale = DataStream.DecodeFloat();
			return true;
		}

        public override Peldevio.TableEntry CreateEntry()
        {
            return new Npc();
        }
    }
}
