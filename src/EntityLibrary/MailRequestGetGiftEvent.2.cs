/*
 * Carries a list of 64-bit gift IDs, written as a ushort count followed by each ID in list order;
 * three IDs take 2 + 3 × 8 = 26 bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    public class MailRequestGetGiftEvent : EntityEvent
    {
        public List<ulong> m_GiftList = new List<ulong>();
        public MailRequestGetGiftEvent()
        {
        }

        ~MailRequestGetGiftEvent()
        {
        }

        public override void Serialize(StreamEncoder Encoder)
        {
            // The count is a ushort, so Deserialize reads back at most 65535 IDs.
            Encoder.EncodeUShort((ushort)m_GiftList.Count);
            foreach (ulong Guid in m_GiftList)
            {
                Encoder.EncodeUInt64(Guid);
            }
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            // Clearing first keeps a reused instance from appending to the IDs of an earlier
            // decode.
            m_GiftList.Clear();
            ushort Count = Decoder.DecodeUShort();
            for (int i = 0; i < Count; ++i)
            {
                ulong Guid = Decoder.DecodeUInt64();
                m_GiftList.Add(Guid);
            }
        }

        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_MAIL_REQUEST_GET_GIFT_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
    }
}
