/*
 * Carries an item ID and a count as a request event; Serialize and Deserialize move the two
 * ushorts in one fixed order, and the class ID comes from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class GmRequestAddItemEvent : EntityEvent
	{
		public GmRequestAddItemEvent()
		{
			ItemID = 0;
			Number = 0;
		}

		~GmRequestAddItemEvent()
		{
			
		}

		public ushort ItemID{ set; get; }

		public ushort Number{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			// ItemID is written first, so Deserialize has to read it first as well.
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
			return (int)ECustomEventID.EEEID_GM_REQUEST_ADD_ITEM_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
