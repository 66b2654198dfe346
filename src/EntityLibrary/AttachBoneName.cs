/*
 * Describes one table row that pairs AttachName with BoneName, keyed by Index. The header must
 * list exactly Index (NUM), AttachName and BoneName (STRING) in that order, and rows are read in
 * the same order.
 */
using System;
using Peldevio;

namespace EntityLibrary
{
	public class AttachBoneName : TableEntry
	{
		public AttachBoneName()
        {
        }
        
        public UInt32 Index 
        {
            get;
            set;
        }
            
        public String AttachName 
        {
            get;
            set;
        }
            
        public String BoneName 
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
			// Each column costs a name read and a kind read. Checking stops at the first mismatch.
			String PropType1 = DataStream.DecodeString();
			if(PropName1 != "Index" || PropType1 != "NUM")
				return false;
			
			String PropName2 = DataStream.DecodeString();
			String PropType2 = DataStream.DecodeString();
			if(PropName2 != "AttachName" || PropType2 != "STRING")
				return false;
			
			String PropName3 = DataStream.DecodeString();
			String PropType3 = DataStream.DecodeString();
			if(PropName3 != "BoneName" || PropType3 != "STRING")
				return false;
			

			return true;
		}

        public override bool OnDeserialize(Peldevio.MemoryStreamDecoder DataStream)
		{
			//解析属性
			Index = DataStream.DecodeUInt();
			// String columns follow the numeric Index, matching the order of the header checks.
			// The method always returns true.
			AttachName = DataStream.DecodeString();
			BoneName = DataStream.DecodeString();
			
			return true;
		}
        /// <summary>
        /// Returns a new, empty instance of the same type.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new AttachBoneName();
        }
	}
}
