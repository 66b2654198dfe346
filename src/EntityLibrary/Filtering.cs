/*
 * Table row pairing an index key with a string and a NameForbid flag. Header verification and row
 * decoding follow the same three-column order, with the flag stored as a BOOL column.
 */
namespace EntityLibrary {
    using UnityEngine;
    using Peldevio;
    using Peldevio.IoC;

    public class Filtering : TableEntry {
        #region Table Entry Initialization

        public Filtering()
        {
        }

        public uint Index { get; set; }

        public string String { get; set; }

        public bool NameForbid { get; set; }

        public override uint GetKey()
        {
            return this.Index;
        }

        // 驗證表格檔的結構是否正確，類別成員和表格欄位是否一致
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            string _ColValue1 = DataStream.DecodeString();
            string _ColType1 = DataStream.DecodeString();
            if (_ColValue1 != "Index" || _ColType1 != "NUM") {
                return false;
            }
            string _ColValue2 = DataStream.DecodeString();
            string _ColType2 = DataStream.DecodeString();
            if (_ColValue2 != "String" || _ColType2 != "STRING") {
                return false;
            }
            string _ColValue3 = DataStream.DecodeString();
            string _ColType3 = DataStream.DecodeString();
            // The check requires both the exact name and the BOOL type string. That type pairs
            // with DecodeBool in OnDeserialize.
            if (_ColValue3 != "NameForbid" || _ColType3 != "BOOL") {
                return false;
            }
            return true;
        }

        // 解析表格內容
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // Index becomes the key that GetKey returns.
            this.Index = DataStream.DecodeUInt();
            this.String = DataStream.DecodeString();
            this.NameForbid = DataStream.DecodeBool();
            return true;
        }

        public override TableEntry CreateEntry()
        {
            return new Filtering();
        }

        #endregion
    }
}
