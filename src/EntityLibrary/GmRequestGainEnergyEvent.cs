/*
 * Carries an energy type and an energy amount, one byte each, as a request event whose class ID
 * comes from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class GmRequestGainEnergyEvent : EntityEvent
	{
		public GmRequestGainEnergyEvent()
		{
			EnergyType = 0;
			Energy = 0;
		}

		~GmRequestGainEnergyEvent()
		{
			
		}

		public byte EnergyType{ set; get; }

		public byte Energy{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			// The encode order here, type then amount, must stay the same as the decode order in
			// Deserialize.
			Encoder.EncodeByte( EnergyType );
			Encoder.EncodeByte( Energy );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			EnergyType = Decoder.DecodeByte();
			Energy = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_GM_REQUEST_GAIN_ENERGY_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
