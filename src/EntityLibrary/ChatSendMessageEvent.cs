/*
 * Event that carries one chat message: a game ID byte, then the sender, channel and receiver names
 * and the message text, all encoded as strings in that order. Its class ID comes from the custom
 * event enumeration.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
	public class ChatSendMessageEvent : EntityEvent
	{
        public ChatSendMessageEvent()
        {
			GameID = (byte)0;
			SenderName = string.Empty;
			ChannelName = string.Empty;
			ReceiverName = string.Empty;
			ChatString = string.Empty;
		}

		~ChatSendMessageEvent()
		{
		}

		// Property
		public byte GameID { get; set; }
		public string SenderName { get; set; }
		public string ChannelName { get; set; }
		public string ReceiverName { get; set; }
		public string ChatString { get; set; }
		
		// Method
		public override void Serialize(StreamEncoder Encoder)
		{
			Encoder.EncodeByte(GameID);
			Encoder.EncodeString(SenderName);
			Encoder.EncodeString(ChannelName);
			Encoder.EncodeString(ReceiverName);
			Encoder.EncodeString(ChatString);
		}

		/// <summary>
		/// Decode order must match Serialize field for field; since all four strings share one
		/// type, swapping two reads would silently swap sender, channel or receiver.
		/// </summary>
		public override void Deserialize(StreamDecoder Decoder)
		{
			GameID = Decoder.DecodeByte();
			SenderName = Decoder.DecodeString();
			ChannelName = Decoder.DecodeString();
			ReceiverName = Decoder.DecodeString();
			ChatString = Decoder.DecodeString();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_CHAT_SEND_MESSAGE_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
}
