/*
 * A request event with no payload; Serialize and Deserialize are empty, so the event is told apart
 * only by its ECustomEventID class ID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestExpandNoteEvent : EntityEvent
	{
		public TownRequestExpandNoteEvent()
		{
		}

		~TownRequestExpandNoteEvent()
		{
			
		}

		public override void Serialize( StreamEncoder Encoder )
		{
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_EXPAND_NOTE_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
