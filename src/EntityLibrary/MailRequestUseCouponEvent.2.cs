/*
 * Request event whose whole payload is one length-prefixed UTF-8 Serial string.
 */
using System;
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    public class MailRequestUseCouponEvent : EntityEvent
    {
        public MailRequestUseCouponEvent()
        {
            // Starts empty rather than null, so serializing an untouched instance writes just a
            // two-byte zero length prefix.
            Serial = String.Empty;
        }

        ~MailRequestUseCouponEvent()
        {

        }

        public string Serial { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeString(Serial);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            Serial = Decoder.DecodeString();
        }

        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_MAIL_REQUEST_USE_COUPON_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
    }
}
