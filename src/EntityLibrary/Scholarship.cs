/*
 * Describes one row of a table with seven columns: a numeric ID, four strings and two numbers.
 * OnVerifyHeader accepts the header only when each column name and type tag appears in the
 * expected order. OnDeserialize reads a row's values by position in that order, GetKey exposes ID
 * as the row key, and CreateEntry returns a new empty instance.
 */
using System;

namespace EntityLibrary
{
    public class Scholarship : Peldevio.TableEntry
    {
        #region Public Method
        public Scholarship()
        {
        }

        public System.UInt32 ID { get; set; }
        public System.String Name { get; set; }
        public System.String Exposition { get; set; }
        public System.String Icon { get; set; }
        public System.String Text { get; set; }
        public System.UInt32 Level { get; set; }
        public System.UInt32 AchievementID { get; set; }
        #endregion Public Method

        #region Public Method
        public override System.UInt32 GetKey()
        {
            return ID;
        }

        public override bool OnVerifyHeader(Peldevio.MemoryStreamDecoder DataStream)
        {
            string Type, HeaderName;

            // Two strings are consumed per column, the name and then the type tag. The first
            // mismatch returns false and leaves the rest of the header unread.
            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "ID" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Name" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Exposition" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Icon" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Text" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Level" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "AchievementID" || Type != "NUM") return false;

            return true;
        }

        public override bool OnDeserialize(Peldevio.MemoryStreamDecoder DataStream)
        {
            // The decode calls follow the header's type tags one to one, NUM with DecodeUInt and
            // STRING with DecodeString. Reordering either method without the other misreads every
            // later field.
            ID = DataStream.DecodeUInt();
            Name = DataStream.DecodeString();
            Exposition = DataStream.DecodeString();
            Icon = DataStream.DecodeString();
            Text = DataStream.DecodeString();
            Level = DataStream.DecodeUInt();
            AchievementID = DataStream.DecodeUInt();

            return true;
        }

        /// <summary>
        /// Returns a new Scholarship with default property values, not a copy of this one.
        /// </summary>
        public override Peldevio.TableEntry CreateEntry()
        {
            return new Scholarship();
        }
        #endregion Public Method
    }
}
