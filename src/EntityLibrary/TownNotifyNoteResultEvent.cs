/*
 * Carries a one-byte result code as a notify event; the byte is the whole payload, and the class
 * ID comes from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownNotifyNoteResultEvent : EntityEvent
	{
		public TownNotifyNoteResultEvent()
		{
			Result = 0;
		}

		~TownNotifyNoteResultEvent()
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
			return (int)ECustomEventID.EEEID_TOWN_NOTIFY_NOTE_RESULT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
