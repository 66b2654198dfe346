/*
 * Row type for a table keyed by Index: OnVerifyHeader checks that the column header lists Index as
 * NUM, UIName as STRING and Sound as STRING, in that order, and OnDeserialize then reads each
 * row's values in the same order. CreateEntry supplies a fresh Map for each row.
 */
using System;
using Peldevio;

namespace EntityLibrary
{
    public class Map : TableEntry
    {
        public Map()
        {
        }


        public uint Index { get; set; }
        public string UIName { get; set; }
        public string Sound { get; set; }

        public override uint GetKey()
        {
            return Index;
        }


        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
		{
			string strName = DataStream.DecodeString();
			string strType = DataStream.DecodeString();
			// Each column is a name string followed by a type string; the first mismatch returns
			// false without reading further columns.
			if( strName != "Index" || strType != "NUM" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "UIName" || strType != "STRING" )
			{
				return false;
			}
			
			strName = DataStream.DecodeString();
			strType = DataStream.DecodeString();
			if( strName != "Sound" || strType != "STRING" )
			{
				return false;
			}
			
			return true;
		}

		public override bool OnDeserialize(MemoryStreamDecoder DataStream)
		{
			// NUM columns are read as 4-byte unsigned ints, STRING columns as length-prefixed
			// UTF-8.
			Index = DataStream.DecodeUInt();
			UIName = DataStream.DecodeString();
			Sound = DataStream.DecodeString();
			return true;
		}

        public override Peldevio.TableEntry CreateEntry()
        {
            return new Map();
        }
    }
}
