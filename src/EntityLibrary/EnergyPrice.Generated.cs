/*
 * Describes one row of a six-column table keyed by Index. The columns mix unsigned numbers (Index,
 * Energy, Price), a boolean (FullEnergy) and two strings (CurrencyType, Icon). OnVerifyHeader
 * checks the column header, OnDeserialize reads one row in the same column order, and CreateEntry
 * returns a new empty row of this type.
 */
using System;
using Peldevio;
namespace EntityLibrary
{
    public class EnergyPrice : TableEntry
    {
        public EnergyPrice()
        {
        }

        public UInt32 Index
        {
            get;
            set;
        }

        public UInt32 Energy
        {
            get;
            set;
        }

        public Boolean FullEnergy
        {
            get;
            set;
        }

        public String CurrencyType
        {
            get;
            set;
        }

        public UInt32 Price
        {
            get;
            set;
        }

        public String Icon
        {
            get;
            set;
        }

        #region override functions
        /// <summary>
        /// Rows are keyed by Index, not by Energy or Price.
        /// </summary>
        public override UInt32 GetKey()
        {
            return Index;
        }

        /// <summary>
        /// Reads six name/type-tag string pairs. The first pair whose name or tag differs returns
        /// false, so a column that is moved, renamed or given another type fails the whole check.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "Index" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "Energy" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            {
                // FullEnergy must be tagged BOOL, which matches the DecodeBool read used for it in
                // OnDeserialize.
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "FullEnergy" ||
                    PropertyPublicChinese != "BOOL")
                {
                    return false;
                }
            }
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "CurrencyType" ||
                    PropertyPublicChinese != "STRING")
                {
                    return false;
                }
            }
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "Price" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "Icon" ||
                    PropertyPublicChinese != "STRING")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each column is decoded with the reader that matches its header tag, in the header's
        /// order: DecodeUInt for NUM, DecodeBool for BOOL and DecodeString for STRING.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            {
                Index = (UInt32)DataStream.DecodeUInt();
            }
            {
                Energy = (UInt32)DataStream.DecodeUInt();
            }
            {
                FullEnergy = (Boolean)DataStream.DecodeBool();
            }
            {
                CurrencyType = DataStream.DecodeString();
            }
            {
                Price = (UInt32)DataStream.DecodeUInt();
            }
            {
                Icon = DataStream.DecodeString();
            }
            return true;
        }
        /// <summary>
        /// Returns a new empty EnergyPrice so that further rows of this type can be created from an
        /// existing instance.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new EnergyPrice();
        }
        #endregion
    }
}
