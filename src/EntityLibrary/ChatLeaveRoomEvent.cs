/*
 * Event with no payload, since Serialize and Deserialize write and read nothing, so only its class
 * ID from the custom event enumeration tells it apart.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
	public class ChatLeaveRoomEvent : EntityEvent
	{
        public ChatLeaveRoomEvent()
        {
		}

		~ChatLeaveRoomEvent()
		{
		}

		// Method
		public override void Serialize(StreamEncoder Encoder)
		{
		}

		public override void Deserialize(StreamDecoder Decoder)
		{
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_CHAT_LEAVE_ROOM_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
}
