/*
 * A payload-free request event: nothing is encoded or decoded, and it is identified only by its
 * ECustomEventID class ID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestNoteListEvent : EntityEvent
	{
		public TownRequestNoteListEvent()
		{
		}

		~TownRequestNoteListEvent()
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
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_NOTE_LIST_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
