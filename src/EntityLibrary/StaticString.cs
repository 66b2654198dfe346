/*
 * Describes one row of a three-column text table for GenericTable. OnVerifyHeader requires the
 * columns Index (NUM), Key (STRING) and Text (STRING) in that order, and OnDeserialize reads one
 * value per column in the same order. GetKey returns Index, so two rows with the same Index make
 * Load fail.
 */
using System;
using Peldevio;

namespace EntityLibrary
{
	public class StaticString : TableEntry
	{
		public StaticString()
		{

		}

		#region Property
		public uint Index { get; set; }
		public string Key { get; set; }
		public string Text { get; set; }
		#endregion

		public override uint GetKey()
		{
			return Index;
		}
		public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
		{
			//驗證欄位名稱與表格的欄位名稱是否相同
			string strColumn1, strType1;
			strColumn1 = DataStream.DecodeString();
			strType1 = DataStream.DecodeString();
			if (strColumn1 != "Index" || strType1 != "NUM")
				return false;

			string strColumn2, strType2;
			strColumn2 = DataStream.DecodeString();
			strType2 = DataStream.DecodeString();
			if (strColumn2 != "Key" || strType2 != "STRING")
				return false;

			string strColumn3, strType3;
			strColumn3 = DataStream.DecodeString();
			strType3 = DataStream.DecodeString();
			if (strColumn3 != "Text" || strType3 != "STRING")
				return false;

			return true;
		}

		// 反序列化
		public override bool OnDeserialize(MemoryStreamDecoder DataStream)
		{
			{
				Index = DataStream.DecodeUInt();
				Key = DataStream.DecodeString();
				Text = DataStream.DecodeString();
			}
			return true;
		}

		// 創建一個 Entry
		public override TableEntry CreateEntry()
		{
			// A new blank entry, which Load fills once for each row.
			return new StaticString();
		}
	}
}
