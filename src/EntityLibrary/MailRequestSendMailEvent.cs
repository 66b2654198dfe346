/*
 * Request to send a mail: target name, title, body, attachment type, item ID, count and a Virtual
 * flag. The fields are written and read one by one in a fixed order.
 */
using Peldevio;

namespace EntityLibrary
{
	public class MailRequestSendMailEvent : Peldevio.EntityEvent
	{
		/// <summary>
		/// These defaults matter because MailComponent.SendMail never sets Target or Virtual, so
		/// those two go out as an empty string and false.
		/// </summary>
		public MailRequestSendMailEvent()
		{
			Target = string.Empty;
			Message = string.Empty;
			Content = string.Empty;
			Appendix = 0;
			ItemID = 0;
			Count = 0;
			Virtual = false;
		}

		~MailRequestSendMailEvent()
		{
		}

		public string Target		{	get;	set;	}
		public string Message		{	get;	set;	}
		public string Content		{	get;	set;	}
		public byte Appendix			{	get;	set;	}
		public ushort ItemID			{	get;	set;	}
		/// <summary>
		/// Encoded with EncodeUInt32, so it is wider than the ushort count MailComponent passes in.
		/// </summary>
		public uint Count					{	get;	set;	}
		public bool Virtual				{ get;	set;	}

		/// <summary>
		/// Serialize writes Target first, as Deserialize reads it, so the two sides are
		/// symmetric.
		/// </summary>
		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			 Encoder.EncodeString(Target);
			 Encoder.EncodeString(Message);
			 Encoder.EncodeString(Content);
			 Encoder.EncodeByte(Appendix);
			 Encoder.EncodeUInt16(ItemID);
			 Encoder.EncodeUInt32(Count);
			 Encoder.EncodeBool(Virtual);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			Target		= Decoder.DecodeString();
			Message		= Decoder.DecodeString();
			Content		= Decoder.DecodeString();
			Appendix	= Decoder.DecodeByte();
			ItemID		= Decoder.DecodeUInt16();
			Count		= Decoder.DecodeUInt32();
			Virtual		= Decoder.DecodeBool();
		}

		static public int GetStaticClassID() { return 49; }
		public override int GetClassID() { return GetStaticClassID(); }
	}
}
