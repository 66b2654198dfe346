/*
 * Defines two network events that carry town notifications, a payment result and a correct answer,
 * as flat fields. Each class writes its fields in Serialize and reads them back in Deserialize in
 * the same order, so the two methods must change together. GetStaticClassID maps each type to its
 * ECustomEventID value without needing an instance. GetClassID returns that same number from an
 * instance.
 */
using System;
using System.Text;

using Peldevio;

namespace EntityLibrary
{
    public class TownNotifyPaymentResultEvent : EntityEvent
    {
        public TownNotifyPaymentResultEvent()
        {
            this.Status = 0;
            this.Sign = string.Empty;
        }

        ~TownNotifyPaymentResultEvent()
        {
        }

        /// <summary>
        /// Field order here is the stream layout: the Status byte first, then the Sign string.
        /// Deserialize reads them back in exactly this order.
        /// </summary>
        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeByte(this.Status);
            Encoder.EncodeString(this.Sign);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            this.Status = Decoder.DecodeByte();
            this.Sign = Decoder.DecodeString();
        }

        public static int GetStaticClassID()
        {
            return (int)ECustomEventID.EEEID_TOWN_NOTIFY_PAYMENT_RESULT_EVENT;
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public byte Status { get; set; }
        public string Sign { get; set; }
    };

    public class TownNotifyCorrectAnswerEvent : EntityEvent
    {
        public TownNotifyCorrectAnswerEvent()
        {
            this.Number = 0;
            this.QuestType = 0xff;
            this.Answer = 0;
        }

        ~TownNotifyCorrectAnswerEvent()
        {
        }

        /// <summary>
        /// Writes Number, QuestType and Answer as ushort, byte and ushort. Reordering or retyping
        /// any of them must be matched in Deserialize below.
        /// </summary>
        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeUShort(this.Number);
            Encoder.EncodeByte(this.QuestType);
            Encoder.EncodeUShort(this.Answer);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            this.Number = Decoder.DecodeUShort();
            this.QuestType = Decoder.DecodeByte();
            this.Answer = Decoder.DecodeUShort();
        }

        public static int GetStaticClassID()
        {
            return (int)ECustomEventID.EEEID_TOWN_NOTIFY_CORRECT_ANSWER_EVENT;
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public UInt16 Number { get; set; }
        public byte QuestType { get; set; }
        public UInt16 Answer { get; set; }
    };
}
