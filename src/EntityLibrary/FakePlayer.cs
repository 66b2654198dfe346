/*
 * Table row holding a predefined player profile: an ID key, level, scholarship, name, character
 * info and PK score. OnVerifyHeader confirms the six column name/type pairs in order, and
 * OnDeserialize reads a row's values in that same order.
 */
namespace EntityLibrary {
    using UnityEngine;
    using Peldevio;
    using Peldevio.IoC;

    public class FakePlayer : TableEntry {
        #region Table Entry Initialization

        public FakePlayer()
        {
        }

        public uint ID { get; set; }

        public uint Level { get; set; }

        public uint Scholarship { get; set; }

        public string Name { get; set; }

        public string CharacterInfo { get; set; }

        public uint PKScore { get; set; }

        public override uint GetKey()
        {
            return this.ID;
        }

        // 驗證表格檔的結構是否正確，類別成員和表格欄位是否一致
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            // The column order is ID, Level, Scholarship, Name, CharacterInfo, PKScore. A mismatch
            // in either the name or the type string returns false immediately.
            string _ColValue1 = DataStream.DecodeString();
            string _ColType1 = DataStream.DecodeString();
            if (_ColValue1 != "ID" || _ColType1 != "NUM") {
                return false;
            }
            string _ColValue2 = DataStream.DecodeString();
            string _ColType2 = DataStream.DecodeString();
            if (_ColValue2 != "Level" || _ColType2 != "NUM") {
                return false;
            }
            string _ColValue3 = DataStream.DecodeString();
            string _ColType3 = DataStream.DecodeString();
            if (_ColValue3 != "Scholarship" || _ColType3 != "NUM") {
                return false;
            }
            string _ColValue4 = DataStream.DecodeString();
            string _ColType4 = DataStream.DecodeString();
            if (_ColValue4 != "Name" || _ColType4 != "STRING") {
                return false;
            }
            string _ColValue5 = DataStream.DecodeString();
            string _ColType5 = DataStream.DecodeString();
            if (_ColValue5 != "CharacterInfo" || _ColType5 != "STRING") {
                return false;
            }
            string _ColValue6 = DataStream.DecodeString();
            string _ColType6 = DataStream.DecodeString();
            if (_ColValue6 != "PKScore" || _ColType6 != "NUM") {
                return false;
            }
            return true;
        }

        // 解析表格內容
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // Must mirror the header order. Decoding Name before Scholarship, for example, would
            // read the wrong bytes for both fields and for every field after them.
            this.ID = DataStream.DecodeUInt();
            this.Level = DataStream.DecodeUInt();
            this.Scholarship = DataStream.DecodeUInt();
            this.Name = DataStream.DecodeString();
            this.CharacterInfo = DataStream.DecodeString();
            this.PKScore = DataStream.DecodeUInt();
            return true;
        }

        public override TableEntry CreateEntry()
        {
            // Returns a new empty instance for the next row to fill.
            return new FakePlayer();
        }

        #endregion
    }
}
