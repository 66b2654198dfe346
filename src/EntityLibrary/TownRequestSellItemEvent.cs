/*
 * Carries a 64-bit entity ID, a byte item type and a ushort count as a request event; the item
 * type comes before the count, and Deserialize reads them in the same order.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestSellItemEvent : EntityEvent
	{
		public TownRequestSellItemEvent()
		{
			EntityID = 0;
			ItemType = 0;
			Number = 0;
		}

		~TownRequestSellItemEvent()
		{
			
		}

		public ulong EntityID{ set; get; }

		public byte ItemType{ set; get; }

		public ushort Number{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			// The order differs from TownRequestRemoveItemEvent, which puts Number before
			// ItemType, so the two layouts are not interchangeable.
			Encoder.EncodeUInt64( EntityID );
			Encoder.EncodeByte( ItemType );
			Encoder.EncodeUShort( Number );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			EntityID = Decoder.DecodeUInt64();
			ItemType = Decoder.DecodeByte();
			Number = Decoder.DecodeUShort();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_SELL_ITEM_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
