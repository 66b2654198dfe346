/*
 * Request event carrying two strings followed by a byte and two ushorts; Serialize and Deserialize
 * must keep the same field order, because the stream holds no field names.
 */
using System;
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    public class MailRequestSendMailEvent : EntityEvent
    {
        public MailRequestSendMailEvent()
        {
            // Strings start empty so a fresh instance can be serialized; EncodeString passes the
            // string to Encoding.UTF8.GetBytes, which throws on null.
            Message = String.Empty;
            Content = String.Empty;
            Appendix = 0;
            ItemID = 0;
            Count = 0;
        }

        ~MailRequestSendMailEvent()
        {

        }

        public string Message { get; set; }
        public string Content { get; set; }
        public byte Appendix { get; set; }
        public ushort ItemID { get; set; }
        public ushort Count { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            // Layout: length-prefixed Message, length-prefixed Content, then 1 + 2 + 2 bytes for
            // Appendix, ItemID and Count.
            Encoder.EncodeString(Message);
            Encoder.EncodeString(Content);
            Encoder.EncodeByte(Appendix);
            Encoder.EncodeUShort(ItemID);
            Encoder.EncodeUShort(Count);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            Message = Decoder.DecodeString();
            Content = Decoder.DecodeString();
            Appendix = Decoder.DecodeByte();
            ItemID = Decoder.DecodeUShort();
            Count = Decoder.DecodeUShort();
        }

        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_MAIL_REQUEST_SEND_MAIL_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
    }
}
