/*
 * Carries one unsigned 32-bit money amount as a request event, encoded and decoded as a single
 * uint, with its class ID taken from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class GmRequestGainMoneyEvent : EntityEvent
	{
		public GmRequestGainMoneyEvent()
		{
			Money = 0;
		}

		~GmRequestGainMoneyEvent()
		{
			
		}

		public uint Money{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeUInt( Money );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			Money = Decoder.DecodeUInt();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_GM_REQUEST_GAIN_MONEY_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
