/*
 * Carries a list of ranking entries as a network event. Serialize writes a ushort count followed
 * by each entry's fields. Deserialize reads the count, empties m_PKList and rebuilds it field by
 * field in the same order. GetClassID forwards to the static ID, so the type can be identified
 * both from an instance and without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityLibrary
{
    public class RankNotifyPKListEvent : Peldevio.EntityEvent
    {
        #region Public Member
        public List<SPKInfo> m_PKList = new List<SPKInfo>();
        #endregion Public Member

        #region Public Method
        public RankNotifyPKListEvent()
        {
        }

        ~RankNotifyPKListEvent()
        {
        }

        override public void Serialize(Peldevio.StreamEncoder Encoder)
        {
            // The count is written as a ushort, so the list must hold at most 65535 entries for
            // the count to match the entries that follow it.
            Encoder.EncodeUShort((ushort)m_PKList.Count);
            foreach (var pk in m_PKList)
            {
                Encoder.EncodeUInt64(pk.PlayerID);
                Encoder.EncodeString(pk.Name);
                Encoder.EncodeString(pk.CharacterInfo);
                Encoder.EncodeUShort(pk.Scholarship);
                Encoder.EncodeUInt(pk.Score);
                Encoder.EncodeUInt(pk.Rank);
                Encoder.EncodeUInt(pk.MaxHP);
            }            
        }

        override public void Deserialize(Peldevio.StreamDecoder Decoder)
        {
            var nCount = Decoder.DecodeUShort();
            // Clearing first makes a reused event hold only the decoded entries rather than
            // appending them to earlier ones.
            m_PKList.Clear();
            for(var i = 0; i < nCount; i++)
            {
                var pk = new SPKInfo();
                pk.PlayerID = Decoder.DecodeUInt64();
                pk.Name = Decoder.DecodeString();
                pk.CharacterInfo = Decoder.DecodeString();
                pk.Scholarship = Decoder.DecodeUShort();
                pk.Score = Decoder.DecodeUInt();
                pk.Rank = Decoder.DecodeUInt();
                pk.MaxHP = Decoder.DecodeUShort();
                m_PKList.Add(pk);
            }
        }

        static public int GetStaticClassID()
        {
            return (int)ECustomEventID.EEEID_RANK_NOTIFY_P_K_LIST_EVENT;
        }

        override public int GetClassID()
        {
            return GetStaticClassID();
        }
        #endregion Public Method
    }
}
