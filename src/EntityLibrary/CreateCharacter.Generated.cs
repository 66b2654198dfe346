/*
 * Describes one row of a two-column table keyed by ID, with ItemID as the second column.
 * OnVerifyHeader checks the table's column header, OnDeserialize reads one row's values in the
 * same column order, and CreateEntry returns a new empty row of this type.
 */
using System;
using Peldevio;
namespace EntityLibrary
{
    public class CreateCharacter : TableEntry
    {
        public CreateCharacter()
        {
        }

        public UInt32 ID
        {
            get;
            set;
        }

        public UInt32 ItemID
        {
            get;
            set;
        }

        #region override functions
        public override UInt32 GetKey()
        {
            return ID;
        }

        /// <summary>
        /// Each column arrives as two strings, its name and then a type tag. The first pair that
        /// differs in either string returns false, and the rest of the header is left unread.
        /// </summary>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "ID" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            {
                String PropertyPublicType = DataStream.DecodeString();
                String PropertyPublicChinese = DataStream.DecodeString();
                if (PropertyPublicType != "ItemID" ||
                    PropertyPublicChinese != "NUM")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Values carry no names, so they must be read in exactly the column order that the header
        /// check expects.
        /// </summary>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            {
                ID = (UInt32)DataStream.DecodeUInt();
            }
            {
                ItemID = (UInt32)DataStream.DecodeUInt();
            }
            return true;
        }
        public override TableEntry CreateEntry()
        {
            return new CreateCharacter();
        }
        #endregion
    }
}
