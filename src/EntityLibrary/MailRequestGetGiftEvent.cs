/*
 * Carries a list of gift entity IDs as a request event. On the wire it is a 16-bit count followed
 * by one 64-bit ID per entry.
 */
using Peldevio;

namespace EntityLibrary
{
	public class MailRequestGetGiftEvent : Peldevio.EntityEvent
	{
		public MailRequestGetGiftEvent()
		{
			m_GiftList = new System.Collections.Generic.List<ulong>();
		}

		~MailRequestGetGiftEvent()
		{
		}

		public System.Collections.Generic.List<ulong> m_GiftList;

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// The count is cast to ushort, so the list must hold at most 65535 entries for
			// Deserialize to read the same number back.
			Encoder.EncodeUInt16((ushort)m_GiftList.Count);
			foreach (ulong nGiftID in m_GiftList)
			{
				Encoder.EncodeUInt64(nGiftID);
			}
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			ushort nCount = Decoder.DecodeUInt16();
			// Clears first, so decoding into a reused instance replaces the list rather than
			// appending to it.
			m_GiftList.Clear();
			for (int i = 0; i < nCount; i++)
			{
				m_GiftList.Add(Decoder.DecodeUInt64());
			}
		}

		static public int GetStaticClassID() { return 54; }
		public override int GetClassID() { return GetStaticClassID(); }
	}
}
