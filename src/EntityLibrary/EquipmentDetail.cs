/*
 * Table row describing one equipment item: its ID key, a name, HP, attack and critical-rate
 * numbers, two texture names and two effect names. OnVerifyHeader checks the table's column header
 * against these fields. OnDeserialize reads one row's values in the same column order. CreateEntry
 * supplies a fresh empty instance for each further row.
 */
namespace EntityLibrary {
    using UnityEngine;
    using Peldevio;
    using Peldevio.IoC;

    public class EquipmentDetail : TableEntry {
        #region Table Entry Initialization

        public EquipmentDetail()
        {
        }

        /// <summary>
        /// Returned by GetKey as the row key.
        /// </summary>
        public uint ID { get; set; }

        public string Name { get; set; }

        public uint HP { get; set; }

        public uint Attack { get; set; }

        public uint CriticalRate { get; set; }

        public string TextureName { get; set; }

        public string TextureName2 { get; set; }

        public string EquipmentFx1 { get; set; }

        public string EquipmentFx2 { get; set; }

        public override uint GetKey()
        {
            return this.ID;
        }

        // 驗證表格檔的結構是否正確，類別成員和表格欄位是否一致
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            // The header is a run of name/type string pairs, read in strict column order. The
            // first mismatch returns false, and the remaining pairs are not read. Adding, removing
            // or reordering a column requires changing this sequence and OnDeserialize together.
            string _ColValue1 = DataStream.DecodeString();
            string _ColType1 = DataStream.DecodeString();
            if (_ColValue1 != "ID" || _ColType1 != "NUM") {
                return false;
            }
            string _ColValue2 = DataStream.DecodeString();
            string _ColType2 = DataStream.DecodeString();
            if (_ColValue2 != "Name" || _ColType2 != "STRING") {
                return false;
            }
            string _ColValue3 = DataStream.DecodeString();
            string _ColType3 = DataStream.DecodeString();
            if (_ColValue3 != "HP" || _ColType3 != "NUM") {
                return false;
            }
            string _ColValue4 = DataStream.DecodeString();
            string _ColType4 = DataStream.DecodeString();
            if (_ColValue4 != "Attack" || _ColType4 != "NUM") {
                return false;
            }
            string _ColValue5 = DataStream.DecodeString();
            string _ColType5 = DataStream.DecodeString();
            if (_ColValue5 != "CriticalRate" || _ColType5 != "NUM") {
                return false;
            }
            string _ColValue6 = DataStream.DecodeString();
            string _ColType6 = DataStream.DecodeString();
            if (_ColValue6 != "TextureName" || _ColType6 != "STRING") {
                return false;
            }
            string _ColValue7 = DataStream.DecodeString();
            string _ColType7 = DataStream.DecodeString();
            if (_ColValue7 != "TextureName2" || _ColType7 != "STRING") {
                return false;
            }
            string _ColValue8 = DataStream.DecodeString();
            string _ColType8 = DataStream.DecodeString();
            if (_ColValue8 != "EquipmentFx1" || _ColType8 != "STRING") {
                return false;
            }
            string _ColValue9 = DataStream.DecodeString();
            string _ColType9 = DataStream.DecodeString();
            if (_ColValue9 != "EquipmentFx2" || _ColType9 != "STRING") {
                return false;
            }
            return true;
        }

        // 解析表格內容
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // Reads fields in the order the header lists them: NUM columns as uint, STRING columns
            // as string. It returns true unconditionally, so any decoding failure is left to the
            // decoder.
            this.ID = DataStream.DecodeUInt();
            this.Name = DataStream.DecodeString();
            this.HP = DataStream.DecodeUInt();
            this.Attack = DataStream.DecodeUInt();
            this.CriticalRate = DataStream.DecodeUInt();
            this.TextureName = DataStream.DecodeString();
            this.TextureName2 = DataStream.DecodeString();
            this.EquipmentFx1 = DataStream.DecodeString();
            this.EquipmentFx2 = DataStream.DecodeString();
            return true;
        }

        public override TableEntry CreateEntry()
        {
            // Returns a new empty entry for OnDeserialize to fill; none of this instance's values
            // are copied.
            return new EquipmentDetail();
        }

        #endregion
    }
}
