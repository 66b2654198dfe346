/*
 * Carries a 64-bit entity ID, a byte item type and a byte location as a request event, written and
 * read in that order, with its class ID from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestUseItemEvent : EntityEvent
	{
		public TownRequestUseItemEvent()
		{
			EntityID = 0;
			ItemType = 0;
			Location = 0;
		}

		~TownRequestUseItemEvent()
		{
			
		}

		public ulong EntityID{ set; get; }

		public byte ItemType{ set; get; }

		public byte Location{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeUInt64( EntityID );
			Encoder.EncodeByte( ItemType );
			Encoder.EncodeByte( Location );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			EntityID = Decoder.DecodeUInt64();
			ItemType = Decoder.DecodeByte();
			Location = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_USE_ITEM_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
