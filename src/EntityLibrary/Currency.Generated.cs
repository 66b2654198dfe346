/*
 * Describes one row of a seven-column table keyed by Index: six unsigned numeric columns plus the
 * text column CurrencyType. OnVerifyHeader checks that the column header lists exactly these names
 * with their type tags in a fixed order. OnDeserialize then reads a row's values in that same
 * order, and CreateEntry returns a new empty row of this type.
 */
using System;
using Peldevio;
namespace EntityLibrary
{
    public class Currency : TableEntry
    {
        public Currency()
        {
        }

        public UInt32 Index
        {
            get;
            set;
        }

        public UInt32 Money
        {
            get;
            set;
        }

        public String CurrencyType
        {
            get;
            set;
        }

        public UInt32 OriginalPrice
        {
            get;
            set;
        }

        public UInt32 Discount
        {
            get;
            set;
        }

        public UInt32 Price
        {
            get;
            set;
        }

        public UInt32 Tag
        {
            get;
            set;
        }

        #region override functions
        /// <summary>
        /// The row's key is its Index column, not any of the price fields, so two rows with the
        /// same Index share a key.
        /// </summary>
        public override UInt32 GetKey()
        {
            return Index;
        }

        /// <summary>
        /// Reads the header as seven name/type-tag string pairs in column order. A pair that
        /// differs in either string returns false at once, so a reordered, renamed or retyped
        /// column fails the check even when every name is present.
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
                if (PropertyPublicType != "Money" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            {
                // CurrencyType is the only column here tagged STRING; every other column must
                // carry the NUM tag.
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
                if (PropertyPublicType != "OriginalPrice" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "Discount" ||
                    PropertyPublicChinese != "NUM")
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
                if (PropertyPublicType != "Tag" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads values without names, so this sequence must mirror the header order checked above.
        /// Swapping two numeric lines would silently exchange their values.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            {
                Index = (UInt32)DataStream.DecodeUInt();
            }
            {
                Money = (UInt32)DataStream.DecodeUInt();
            }
            {
                // The one string column is read with DecodeString to match its STRING tag; it sits
                // between the numeric Money and OriginalPrice columns.
                CurrencyType = DataStream.DecodeString();
            }
            {
                OriginalPrice = (UInt32)DataStream.DecodeUInt();
            }
            {
                Discount = (UInt32)DataStream.DecodeUInt();
            }
            {
                Price = (UInt32)DataStream.DecodeUInt();
            }
            {
                Tag = (UInt32)DataStream.DecodeUInt();
            }
            return true;
        }
        /// <summary>
        /// Returns a new, empty Currency so that further rows of the same type can be created from
        /// an existing entry.
        /// </summary>
        public override TableEntry CreateEntry()
        {
            return new Currency();
        }
        #endregion
    }
}
