/*
 * Carries a one-byte mode as a request event; that byte is the full payload, and the class ID
 * comes from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestSelectGameModeEvent : EntityEvent
	{
		public TownRequestSelectGameModeEvent()
		{
			Mode = 0;
		}

		~TownRequestSelectGameModeEvent()
		{
			
		}

		public byte Mode{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeByte( Mode );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			Mode = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_SELECT_GAME_MODE_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
