/*
 * Event that carries one text string, written by Serialize and read back by Deserialize; the
 * constructor starts Text empty rather than null, and the class ID comes from the custom event
 * enumeration.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
	public class ChatRoomChatEvent : EntityEvent
	{
        public ChatRoomChatEvent()
        {
			Text = string.Empty;
		}

		~ChatRoomChatEvent()
		{
		}

		// Property
		public string Text { get; set; }
		
		// Method
		public override void Serialize(StreamEncoder Encoder)
		{
			Encoder.EncodeString(Text);
		}

		public override void Deserialize(StreamDecoder Decoder)
		{
			Text = Decoder.DecodeString();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_CHAT_ROOM_CHAT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
}
