/*
 * Carries one coupon serial string; Serialize and Deserialize write and read only that string.
 */
using Peldevio;

namespace EntityLibrary
{
	public class MailRequestUseCouponEvent : Peldevio.EntityEvent
	{
		public MailRequestUseCouponEvent()
		{
			// Empty rather than null until UseCoupon assigns the serial the user typed.
			Serial = string.Empty;
		}

		~MailRequestUseCouponEvent()
		{
		}
		public string Serial
		{
			get;
			set;
		}

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			Encoder.EncodeString(Serial);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			Serial = Decoder.DecodeString();
		}

		static public int GetStaticClassID() { return 51; }
		public override int GetClassID() { return GetStaticClassID(); }
	}
}
