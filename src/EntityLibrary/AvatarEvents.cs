/*
 * Describes one table row that links an AvatarName to an EventName with its EventData, keyed by
 * Index. OnVerifyHeader requires the four columns Index (NUM), then AvatarName, EventName and
 * EventData (STRING), in that order. OnDeserialize reads each row in the same order.
 */
using System;
using Peldevio;

namespace EntityLibrary
{
	public class AvatarEvents : TableEntry
	{
		public AvatarEvents()
        {
        }
        
        public UInt32 Index 
        {
            get;
            set;
        }
            
        public String AvatarName 
        {
            get;
            set;
        }
            
        public String EventName 
        {
            get;
            set;
        }
            
        public String EventData 
        {
            get;
            set;
        }
        
        public override UInt32 GetKey()
		{
			return Index;
		}
		//序列化
        public override bool OnVerifyHeader(Peldevio.MemoryStreamDecoder DataStream)
		{
			//属性检测
			String PropName1 = DataStream.DecodeString();
			// Each column is a name read followed by a kind read. The first mismatch returns false
			// and leaves the later pairs unread.
			String PropType1 = DataStream.DecodeString();
			if(PropName1 != "Index" || PropType1 != "NUM")
				return false;
			
			String PropName2 = DataStream.DecodeString();
			String PropType2 = DataStream.DecodeString();
			if(PropName2 != "AvatarName" || PropType2 != "STRING")
				return false;
			
			String PropName3 = DataStream.DecodeString();
			String PropType3 = DataStream.DecodeString();
			if(PropName3 != "EventName" || PropType3 != "STRING")
				return false;
			
			String PropName4 = DataStream.DecodeString();
			String PropType4 = DataStream.DecodeString();
			if(PropName4 != "EventData" || PropType4 != "STRING")
				return false;
			

			return true;
		}

        public override bool OnDeserialize(Peldevio.MemoryStreamDecoder DataStream)
		{
			//解析属性
			Index = DataStream.DecodeUInt();
			// The three string columns are read in header order after the numeric Index. The
			// method always returns true.
			AvatarName = DataStream.DecodeString();
			EventName = DataStream.DecodeString();
			EventData = DataStream.DecodeString();
			
			return true;
		}
        /// <summary>
        /// Returns a new, empty instance of the same type.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new AvatarEvents();
        }
	}
}
