/*
 * Row type for a table keyed by ID, holding twelve unsigned-int columns. OnVerifyHeader checks, in
 * order, that the header names ID, CorrectRate, WaitingTime1, RandomTime1, WaitingTime2,
 * RandomTime2, MapID and Type1 through Type5, each typed NUM, and returns false at the first
 * mismatch. OnDeserialize reads one row as twelve 4-byte unsigned ints in the same order, so
 * adding or moving a column means changing both methods and the properties together. CreateEntry
 * gives a fresh PKBracket for each row.
 */
using Peldevio;

namespace EntityLibrary
{
    public class PKBracket : TableEntry
    {
        public PKBracket()
        {
        }


        public uint ID { get; set; }		
        public uint CorrectRate { get; set; }		
        public uint WaitingTime1 { get; set; }		
        public uint RandomTime1 { get; set; }		
        public uint WaitingTime2 { get; set; }		
        public uint RandomTime2 { get; set; }		
        public uint MapID { get; set; }		
        public uint Type1 { get; set; }		
        public uint Type2 { get; set; }		
        public uint Type3 { get; set; }		
        public uint Type4 { get; set; }		
        public uint Type5 { get; set; }

        public override uint GetKey()
        {
            // GetKey returns ID, so the ID column serves as each row's key.
            return ID;
        }


        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
		{
			string strName = DataStream.DecodeString();
			string strType = DataStream.DecodeString();
			// Each pair is read as a name string then a type string; once one pair fails, the
			// remaining pairs stay unread.
			if( strName != "ID" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "CorrectRate" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "WaitingTime1" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "RandomTime1" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "WaitingTime2" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "RandomTime2" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "MapID" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Type1" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Type2" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Type3" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Type4" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Type5" || strType != "NUM" )
			{
				return false;
			}
			
			return true;
		}

		public override bool OnDeserialize(MemoryStreamDecoder DataStream)
		{
			// Twelve DecodeUInt calls consume 12 × 4 = 48 bytes per row; the method returns true
			// in every case, so a short row surfaces only as an exception from the underlying
			// reader.
			ID = DataStream.DecodeUInt();
			CorrectRate = DataStream.DecodeUInt();
			WaitingTime1 = DataStream.DecodeUInt();
			RandomTime1 = DataStream.DecodeUInt();
			WaitingTime2 = DataStream.DecodeUInt();
			RandomTime2 = DataStream.DecodeUInt();
			MapID = DataStream.DecodeUInt();
			Type1 = DataStream.DecodeUInt();
			Type2 = DataStream.DecodeUInt();
			Type3 = DataStream.DecodeUInt();
			Type4 = DataStream.DecodeUInt();
			Type5 = DataStream.DecodeUInt();
			return true;
		}

        public override Peldevio.TableEntry CreateEntry()
        {
            return new PKBracket();
        }
    }
}
