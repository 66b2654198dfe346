/*
 * Carries a 64-bit entity ID, a ushort count and a byte item type as a request event, written and
 * read in that order, with its class ID from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestRemoveItemEvent : EntityEvent
	{
		public TownRequestRemoveItemEvent()
		{
			EntityID = 0;
			Number = 0;
			ItemType = 0;
		}

		~TownRequestRemoveItemEvent()
		{
			
		}

		public ulong EntityID{ set; get; }

		public ushort Number{ set; get; }

		public byte ItemType{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			// Moving a field here without the same change in Deserialize would shift every later
			// read.
			Encoder.EncodeUInt64( EntityID );
			Encoder.EncodeUShort( Number );
			Encoder.EncodeByte( ItemType );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			EntityID = Decoder.DecodeUInt64();
			Number = Decoder.DecodeUShort();
			ItemType = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_REMOVE_ITEM_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
