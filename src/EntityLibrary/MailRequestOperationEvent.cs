/*
 * Asks for one operation on one mail; MailComponent sends EMOT_GET_ITEM or EMOT_DELETE with the
 * mail's entity ID. It is serialized as the 64-bit ID followed by one byte of operation and read
 * back in the same order.
 */
using Peldevio;

namespace EntityLibrary
{
	public class MailRequestOperationEvent : Peldevio.EntityEvent
	{
		public enum EMailOperationType
		{
			EMOT_NONE			=	0,
			EMOT_DELETE		=	1,		// 刪除
			EMOT_GET_ITEM	=	2,		// 取得附件
			EMOT_EXPIRE		=	3,		// 過期
		};

		public MailRequestOperationEvent()
		{
			MailEntityID = 0;
			Operation = (byte)EMailOperationType.EMOT_NONE;
		}

		~MailRequestOperationEvent()
		{
		}
		public ulong MailEntityID
		{
			get;
			set;
		}

		/// <summary>
		/// Stored as a byte, so callers cast EMailOperationType values before assigning them.
		/// </summary>
		public byte Operation
		{
			get;
			set;
		}

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			Encoder.EncodeUInt64(MailEntityID);
			Encoder.EncodeByte(Operation);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			MailEntityID = Decoder.DecodeUInt64();
			Operation = Decoder.DecodeByte();
		}

		static public int GetStaticClassID() { return (int)ECustomEventID.EEEID_MAIL_REQUEST_OPERATION_EVENT; }
		public override int GetClassID() { return GetStaticClassID(); }
	}
}
