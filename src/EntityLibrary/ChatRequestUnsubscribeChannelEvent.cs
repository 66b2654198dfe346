/*
 * Event that requests leaving a channel by encoding a game ID byte followed by the channel name
 * string; its class ID comes from the custom event enumeration.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
	public class ChatRequestUnsubscribeChannelEvent : EntityEvent
	{
        public ChatRequestUnsubscribeChannelEvent()
        {
			GameID = (byte)0;
			ChannelName = string.Empty;
		}

		~ChatRequestUnsubscribeChannelEvent()
		{
		}

		// Property
		public byte GameID { get; set; }
		public string ChannelName { get; set; }
		
		// Method
		public override void Serialize(StreamEncoder Encoder)
		{
			Encoder.EncodeByte(GameID);
			Encoder.EncodeString(ChannelName);
		}

		/// <summary>
		/// Reads the byte before the string, in the same order Serialize writes them, or every
		/// later field would be misread.
		/// </summary>
		public override void Deserialize(StreamDecoder Decoder)
		{
			GameID = Decoder.DecodeByte();
			ChannelName = Decoder.DecodeString();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_CHAT_REQUEST_UNSUBSCRIBE_CHANNEL_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
}
