/*
 * Describes one row of a data table loaded through GenericTable. OnVerifyHeader checks that the
 * stream starts with nine column-name and type pairs, and OnDeserialize then reads the nine values
 * in that order into the properties. GetKey returns ID, so each row is stored under its ID.
 * CreateEntry lets the table make a blank row from a template instance.
 */
using Peldevio;

namespace EntityLibrary
{
	public class SocietyGift : TableEntry
	{
		public SocietyGift()
		{

		}

		#region Property

		public uint ID { get; set; }
		public uint Appendix { get; set; }

		public uint Parameter1 { get; set; }

		public uint Parameter2 { get; set; }

		public string Name { get; set; }
		public string Icon { get; set; }
		public string Content { get; set; }

		public uint SchoolLevel { get; set; }

		public bool Enable { get; set; }
		#endregion

		public override uint GetKey()
		{
			return ID;
		}
		/// <summary>
		/// Each pair is a column name followed by a type tag. The first mismatch returns false with
		/// the stream left partway through the header, and Load then stops without reading any
		/// rows.
		/// </summary>
		public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
		{
			string strColumn1, strType1;
			strColumn1 = DataStream.DecodeString();
			strType1 = DataStream.DecodeString();
			if (strColumn1 != "ID" || strType1 != "NUM")
				return false;

			string strColumn2, strType2;
			strColumn2 = DataStream.DecodeString();
			strType2 = DataStream.DecodeString();
			if (strColumn2 != "Appendix" || strType2 != "NUM")
				return false;

			string strColumn3, strType3;
			strColumn3 = DataStream.DecodeString();
			strType3 = DataStream.DecodeString();
			if (strColumn3 != "Parameter1" || strType3 != "NUM")
				return false;

			string strColumn4, strType4;
			strColumn4 = DataStream.DecodeString();
			strType4 = DataStream.DecodeString();
			if (strColumn4 != "Parameter2" || strType4 != "NUM")
				return false;

			string strColumn5, strType5;
			strColumn5 = DataStream.DecodeString();
			strType5 = DataStream.DecodeString();
			if (strColumn5 != "Name" || strType5 != "STRING")
				return false;

			string strColumn6, strType6;
			strColumn6 = DataStream.DecodeString();
			strType6 = DataStream.DecodeString();
			if (strColumn6 != "Icon" || strType6 != "STRING")
				return false;

			string strColumn7, strType7;
			strColumn7 = DataStream.DecodeString();
			strType7 = DataStream.DecodeString();
			if (strColumn7 != "Content" || strType7 != "STRING")
				return false;

			string strColumn8, strType8;
			strColumn8 = DataStream.DecodeString();
			strType8 = DataStream.DecodeString();
			if (strColumn8 != "SchoolLevel" || strType8 != "NUM")
				return false;

			string strColumn9, strType9;
			strColumn9 = DataStream.DecodeString();
			strType9 = DataStream.DecodeString();
			if (strColumn9 != "Enable" || strType9 != "BOOL")
				return false;

			return true;
		}

		// 反序列化
		public override bool OnDeserialize(MemoryStreamDecoder DataStream)
		{
			// Reads values in the header's column order: NUM columns decode as uint, STRING as
			// string and BOOL as bool. It returns true without checking any value.
			ID = DataStream.DecodeUInt();
			Appendix = DataStream.DecodeUInt();
			Parameter1 = DataStream.DecodeUInt();
			Parameter2 = DataStream.DecodeUInt();
			Name = DataStream.DecodeString();
			Icon = DataStream.DecodeString();
			Content = DataStream.DecodeString();
			SchoolLevel = DataStream.DecodeUInt();
			Enable = DataStream.DecodeBool();
			return true;
		}

		// 創建一個 Entry
		public override TableEntry CreateEntry()
		{
			// Returns a new blank SocietyGift, which GenericTable.Load casts to its T and fills.
			return new SocietyGift();
		}
	}
}
