/*
 * Describes one row of a scene-object table with twenty columns of numbers, strings and one
 * boolean. OnVerifyHeader walks the table header as pairs of name and type strings and accepts it
 * only if all twenty columns appear in the expected order with the expected type. OnDeserialize
 * then reads one row's values by position in that same order. GetKey makes Index the row key, and
 * CreateEntry returns a fresh empty instance of the same type.
 */
using System;

namespace EntityLibrary
{
    public class SceneObject : Peldevio.TableEntry
    {
        #region Public Method
        public SceneObject()
        {
        }

        /// <summary>
        /// Property order mirrors the column order used by OnVerifyHeader and OnDeserialize, so a
        /// new column has to be added at the matching position in both methods.
        /// </summary>
        public System.UInt32 Index { get; set; }
        public System.String Name { get; set; }
        public System.UInt32 Type { get; set; }
        public System.UInt32 Var1 { get; set; }
        public System.UInt32 Var2 { get; set; }
        public System.UInt32 Var3 { get; set; }
        public System.UInt32 Result { get; set; }
        public System.UInt32 ResultVar1 { get; set; }
        public System.UInt32 ResultVar2 { get; set; }
        public System.Boolean BattleStatus { get; set; }
        public System.String Model { get; set; }
        public System.String Texture { get; set; }
        public System.String FX { get; set; }
        public System.String FXOperating { get; set; }
        public System.UInt32 ActionID { get; set; }
        public System.UInt32 Distance { get; set; }
        public System.UInt32 Duration { get; set; }
        public System.UInt32 Counts { get; set; }
        public System.UInt32 LifeTime { get; set; }
        public System.UInt32 ReviveTime { get; set; }
        #endregion Public Method

        #region Public Method
        /// <summary>
        /// Returns Index rather than a separate ID column, so rows are keyed by their Index value.
        /// </summary>
        public override System.UInt32 GetKey()
        {
            return Index;
        }

        public override bool OnVerifyHeader(Peldevio.MemoryStreamDecoder DataStream)
        {
            // Type here is a local string that hides the Type property inside this method. It
            // holds the column's declared type tag, such as NUM, STRING or BOOL.
            string Type, HeaderName;

            // Each column advances the stream by two strings, so a mismatch returns false after
            // consuming that column and every column before it.
            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Index" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Name" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Type" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Var1" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Var2" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Var3" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Result" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "ResultVar1" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "ResultVar2" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            // BattleStatus is the only column declared BOOL, and OnDeserialize reads it with
            // DecodeBool to match.
            if (HeaderName != "BattleStatus" || Type != "BOOL") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Model" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Texture" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "FX" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "FXOperating" || Type != "STRING") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "ActionID" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Distance" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Duration" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "Counts" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "LifeTime" || Type != "NUM") return false;

            HeaderName = DataStream.DecodeString();
            Type = DataStream.DecodeString();
            if (HeaderName != "ReviveTime" || Type != "NUM") return false;

            return true;
        }

        /// <summary>
        /// Values are read with no names or type tags, so the decoder must follow OnVerifyHeader's
        /// order: NUM columns via DecodeUInt, STRING columns via DecodeString and the BOOL column
        /// via DecodeBool. Reading one column out of place shifts every later value.
        /// </summary>
        public override bool OnDeserialize(Peldevio.MemoryStreamDecoder DataStream)
        {
            Index = DataStream.DecodeUInt();
            Name = DataStream.DecodeString();
            // Here Type is the property, because no local of that name exists in this method.
            Type = DataStream.DecodeUInt();
            Var1 = DataStream.DecodeUInt();
            Var2 = DataStream.DecodeUInt();
            Var3 = DataStream.DecodeUInt();
            Result = DataStream.DecodeUInt();
            ResultVar1 = DataStream.DecodeUInt();
            ResultVar2 = DataStream.DecodeUInt();
            BattleStatus = DataStream.DecodeBool();
            Model = DataStream.DecodeString();
            Texture = DataStream.DecodeString();
            FX = DataStream.DecodeString();
            FXOperating = DataStream.DecodeString();
            ActionID = DataStream.DecodeUInt();
            Distance = DataStream.DecodeUInt();
            Duration = DataStream.DecodeUInt();
            Counts = DataStream.DecodeUInt();
            LifeTime = DataStream.DecodeUInt();
            ReviveTime = DataStream.DecodeUInt();

            // Always returns true, and none of the values read here is range-checked.
            return true;
        }

        /// <summary>
        /// Returns a new SceneObject whose properties stay at their defaults (zero, null or false)
        /// until OnDeserialize fills them.
        /// </summary>
        public override Peldevio.TableEntry CreateEntry()
        {
            return new SceneObject();
        }
        #endregion Public Method
    }
}
