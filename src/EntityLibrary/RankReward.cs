/*
 * Describes one row of a reward table with four unsigned integer columns. OnVerifyHeader checks
 * the table's column names and types in a fixed order, and OnDeserialize reads one row's values in
 * that same order. GetKey exposes ID as the row key, and CreateEntry returns a new empty instance
 * of the same type.
 */
using System;

namespace EntityLibrary
{
    public class RankReward : Peldevio.TableEntry
    {
        #region Public Method
        public RankReward()
        {
        }

        public System.UInt32 ID { get; set; }
        public System.UInt32 RewardType { get; set; }
        public System.UInt32 Parameter1 { get; set; }
        public System.UInt32 Parameter2 { get; set; }
        #endregion Public Method

        #region Public Method
        public override System.UInt32 GetKey()
        {
            return ID;
        }

        public override bool OnVerifyHeader(Peldevio.MemoryStreamDecoder DataStream)
        {
            string Type, HeaderName;

            // Each column header is a name string followed by a type string. The check stops and
            // returns false at the first pair that differs, leaving the stream partly read.
            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "ID" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "RewardType" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Parameter1" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Parameter2" || Type != "NUM") return false;

            return true;
        }

        public override bool OnDeserialize(Peldevio.MemoryStreamDecoder DataStream)
        {
            // The column order here must match OnVerifyHeader exactly, since values are read by
            // position and carry no names.
            ID = DataStream.DecodeUInt();
            RewardType = DataStream.DecodeUInt();
            Parameter1 = DataStream.DecodeUInt();
            Parameter2 = DataStream.DecodeUInt();
            return true;
        }

        public override Peldevio.TableEntry CreateEntry()
        {
            return new RankReward();
        }
        #endregion Public Method
    }
}
