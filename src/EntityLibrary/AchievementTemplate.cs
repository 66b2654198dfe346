/*
 * Describes one row of an achievement table: an ID, a name, an exposition text, two icon strings,
 * a type with three parameters, and a reward type with two parameters. Loading happens in two
 * passes. OnVerifyHeader checks that the stream's column list matches these twelve columns by name
 * and kind, in order. OnDeserialize then reads one row's values in that same order. GetKey returns
 * ID as the row's key, and CreateEntry returns a new, empty instance of the same type.
 */
using System;
using Peldevio;

namespace EntityLibrary
{
	public class AchievementTemplate : TableEntry
	{
		public AchievementTemplate()
        {
        }
        
        /// <summary>
        /// The row key returned by GetKey.
        /// </summary>
        public UInt32 ID 
        {
            get;
            set;
        }
            
        public String Name 
        {
            get;
            set;
        }
            
        public String Exposition 
        {
            get;
            set;
        }
            
        public String Icon1 
        {
            get;
            set;
        }
            
        public String Icon2 
        {
            get;
            set;
        }
            
        public UInt32 AchievementType 
        {
            get;
            set;
        }
            
        public UInt32 Parameter1 
        {
            get;
            set;
        }
            
        public UInt32 Parameter2 
        {
            get;
            set;
        }
            
        public UInt32 Parameter3 
        {
            get;
            set;
        }
            
        public UInt32 RewardType 
        {
            get;
            set;
        }
            
        public UInt32 RewardParameter1 
        {
            get;
            set;
        }
            
        public UInt32 RewardParameter2 
        {
            get;
            set;
        }
        
        /// <summary>
        /// Rows are keyed by ID.
        /// </summary>
        public override UInt32 GetKey()
		{
			return ID;
		}
		//序列化
        public override bool OnVerifyHeader(Peldevio.MemoryStreamDecoder DataStream)
		{
			//属性检测
			String PropName1 = DataStream.DecodeString();
			// Each column costs two string reads, a name and then a kind. If the first column is
			// not ID of kind NUM, the method fails without reading the rest.
			String PropType1 = DataStream.DecodeString();
			if(PropName1 != "ID" || PropType1 != "NUM")
				return false;
			
			// The remaining checks continue the same way in the same order. The first name or kind
			// that does not match returns false, and later pairs stay unread.
			String PropName2 = DataStream.DecodeString();
			String PropType2 = DataStream.DecodeString();
			if(PropName2 != "Name" || PropType2 != "STRING")
				return false;
			
			String PropName3 = DataStream.DecodeString();
			String PropType3 = DataStream.DecodeString();
			if(PropName3 != "Exposition" || PropType3 != "STRING")
				return false;
			
			String PropName4 = DataStream.DecodeString();
			String PropType4 = DataStream.DecodeString();
			if(PropName4 != "Icon1" || PropType4 != "STRING")
				return false;
			
			String PropName5 = DataStream.DecodeString();
			String PropType5 = DataStream.DecodeString();
			if(PropName5 != "Icon2" || PropType5 != "STRING")
				return false;
			
			String PropName6 = DataStream.DecodeString();
			String PropType6 = DataStream.DecodeString();
			if(PropName6 != "AchievementType" || PropType6 != "NUM")
				return false;
			
			String PropName7 = DataStream.DecodeString();
			String PropType7 = DataStream.DecodeString();
			if(PropName7 != "Parameter1" || PropType7 != "NUM")
				return false;
			
			String PropName8 = DataStream.DecodeString();
			String PropType8 = DataStream.DecodeString();
			if(PropName8 != "Parameter2" || PropType8 != "NUM")
				return false;
			
			String PropName9 = DataStream.DecodeString();
			String PropType9 = DataStream.DecodeString();
			if(PropName9 != "Parameter3" || PropType9 != "NUM")
				return false;
			
			String PropName10 = DataStream.DecodeString();
			String PropType10 = DataStream.DecodeString();
			if(PropName10 != "RewardType" || PropType10 != "NUM")
				return false;
			
			String PropName11 = DataStream.DecodeString();
			String PropType11 = DataStream.DecodeString();
			if(PropName11 != "RewardParameter1" || PropType11 != "NUM")
				return false;
			
			String PropName12 = DataStream.DecodeString();
			String PropType12 = DataStream.DecodeString();
			if(PropName12 != "RewardParameter2" || PropType12 != "NUM")
				return false;
			

			// True only when all twelve columns matched in order.
			return true;
		}

        /// <summary>
        /// Reads the values in the order the header lists the columns: DecodeUInt for NUM columns
        /// and DecodeString for STRING columns. Reordering these reads without reordering the
        /// header checks would give fields the wrong values. The method always returns true.
        /// </summary>
        public override bool OnDeserialize(Peldevio.MemoryStreamDecoder DataStream)
		{
			//解析属性
			ID = DataStream.DecodeUInt();
			// Name, Exposition, Icon1 and Icon2 are the four STRING columns and are read next.
			Name = DataStream.DecodeString();
			Exposition = DataStream.DecodeString();
			Icon1 = DataStream.DecodeString();
			Icon2 = DataStream.DecodeString();
			// The six NUM columns after the strings are read as UInt32 values, ending with
			// RewardParameter2.
			AchievementType = DataStream.DecodeUInt();
			Parameter1 = DataStream.DecodeUInt();
			Parameter2 = DataStream.DecodeUInt();
			Parameter3 = DataStream.DecodeUInt();
			RewardType = DataStream.DecodeUInt();
			RewardParameter1 = DataStream.DecodeUInt();
			RewardParameter2 = DataStream.DecodeUInt();
			
			return true;
		}
        /// <summary>
        /// Returns a new, empty row of this type, ready to be filled by OnDeserialize.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new AchievementTemplate();
        }
	}
}
