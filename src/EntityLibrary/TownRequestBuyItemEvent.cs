/*
 * Carries an item ID and a count, both ushort, as a request event; they are written and read in
 * the order ItemID then Number, with the class ID from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestBuyItemEvent : EntityEvent
	{
		public TownRequestBuyItemEvent()
		{
			ItemID = 0;
			Number = 0;
		}

		~TownRequestBuyItemEvent()
		{
			
		}

		public ushort ItemID{ set; get; }

		public ushort Number{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeUShort( ItemID );
			Encoder.EncodeUShort( Number );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			ItemID = Decoder.DecodeUShort();
			Number = Decoder.DecodeUShort();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_BUY_ITEM_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
