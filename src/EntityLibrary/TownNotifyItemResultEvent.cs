/*
 * Carries a one-byte result code as a notify event; Serialize and Deserialize move just that byte,
 * and the class ID comes from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownNotifyItemResultEvent : EntityEvent
	{
		public TownNotifyItemResultEvent()
		{
			Result = 0;
		}

		~TownNotifyItemResultEvent()
		{
			
		}

		public byte Result{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeByte( Result );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			Result = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_NOTIFY_ITEM_RESULT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
