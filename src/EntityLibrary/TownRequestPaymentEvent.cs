/*
 * Carries a pay method, an order type and a uint value as a request event; the layout is byte,
 * byte, uint, in the same order on encode and decode.
 */
using Peldevio;

namespace EntityLibrary
{
    public class TownRequestPaymentEvent : EntityEvent
    {
        /// <summary>
        /// Numbered 0 through 5, so each value fits the byte OrderType field once cast.
        /// </summary>
        public enum EOrderType
        {
            EOT_NONE = 0,
            EOT_MONEY,
            EOT_ENERGY,
            EOT_ARENA_ENERGY,
            EOT_HP,
            EOT_ANSWER,
        }

        public TownRequestPaymentEvent()
        {
			PayMethod = 0;
			OrderType = 0;
			Value = 0;
		}

		~TownRequestPaymentEvent()
		{
			
		}

		public byte PayMethod{ set; get; }

		public byte OrderType{ set; get; }

		public uint Value{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeByte( PayMethod );
			Encoder.EncodeByte( OrderType );
			Encoder.EncodeUInt( Value );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			PayMethod = Decoder.DecodeByte();
			OrderType = Decoder.DecodeByte();
			Value = Decoder.DecodeUInt();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_PAYMENT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
