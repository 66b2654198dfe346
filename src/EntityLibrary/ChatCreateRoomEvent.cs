/*
 * Network event that carries a single room ID: Serialize writes it as an unsigned int, Deserialize
 * reads it back, and the class ID comes from the custom event enumeration.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
	public class ChatCreateRoomEvent : EntityEvent
	{
        public ChatCreateRoomEvent()
        {
			RoomID = (uint)0;
		}

		~ChatCreateRoomEvent()
		{
		}

		// Property
		public uint RoomID { get; set; }
		
		// Method
		public override void Serialize(StreamEncoder Encoder)
		{
			Encoder.EncodeUInt(RoomID);
		}

		public override void Deserialize(StreamDecoder Decoder)
		{
			RoomID = Decoder.DecodeUInt();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_CHAT_CREATE_ROOM_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
}
