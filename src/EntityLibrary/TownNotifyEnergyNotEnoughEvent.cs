/*
 * Carries a one-byte energy type as a notify event; that single byte is the whole payload, and the
 * class ID comes from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownNotifyEnergyNotEnoughEvent : EntityEvent
	{
		public TownNotifyEnergyNotEnoughEvent()
		{
			EnergyType = 0;
		}

		~TownNotifyEnergyNotEnoughEvent()
		{
			
		}

		/// <summary>
		/// A plain byte, so any value from 0 to 255 round-trips; nothing here checks the range.
		/// </summary>
		public byte EnergyType{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeByte( EnergyType );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			EnergyType = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_NOTIFY_ENERGY_NOT_ENOUGH_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
