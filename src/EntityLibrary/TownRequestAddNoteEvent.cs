/*
 * Carries a ushort question number as a request event; that value is the whole payload, and the
 * class ID comes from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestAddNoteEvent : EntityEvent
	{
		public TownRequestAddNoteEvent()
		{
			QuestionNumber = 0;
		}

		~TownRequestAddNoteEvent()
		{
			
		}

		public ushort QuestionNumber{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeUShort( QuestionNumber );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			QuestionNumber = Decoder.DecodeUShort();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_ADD_NOTE_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
