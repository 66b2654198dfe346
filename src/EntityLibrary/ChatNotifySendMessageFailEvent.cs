/*
 * Event that carries a channel name, a receiver name and the chat text as three strings, with its
 * class ID taken from the custom event enumeration.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
	public class ChatNotifySendMessageFailEvent : EntityEvent
	{
        public ChatNotifySendMessageFailEvent()
        {
			ChannelName = string.Empty;
			ReceiverName = string.Empty;
			ChatString = string.Empty;
		}

		~ChatNotifySendMessageFailEvent()
		{
		}

		// Property
		public string ChannelName { get; set; }
		public string ReceiverName { get; set; }
		public string ChatString { get; set; }
		
		// Method
		public override void Serialize(StreamEncoder Encoder)
		{
			Encoder.EncodeString(ChannelName);
			Encoder.EncodeString(ReceiverName);
			Encoder.EncodeString(ChatString);
		}

		/// <summary>
		/// Fields are read back purely by position, so this order has to match Serialize; swapping
		/// two reads would silently swap strings of the same type.
		/// </summary>
		public override void Deserialize(StreamDecoder Decoder)
		{
			ChannelName = Decoder.DecodeString();
			ReceiverName = Decoder.DecodeString();
			ChatString = Decoder.DecodeString();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_CHAT_NOTIFY_SEND_MESSAGE_FAIL_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
}
