/*
 * Defines request and notification events sent as Peldevio.EntityEvent objects. Each event writes
 * its fields to a StreamEncoder in a fixed order in Serialize and reads them back in the same
 * order in Deserialize, so sender and receiver must agree field by field. Every class reports its
 * ID from a member of ECustomEventID, through a static GetStaticClassID and an instance GetClassID
 * that returns the same value. The two list notifications write the same record layout: a ushort
 * count followed by, per entry, ID, name, level, scholarship, online flag and logout time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Peldevio;

namespace EntityLibrary
{
	// 要求送出好友邀請
	public class SocietyRequestInviteEvent : Peldevio.EntityEvent
	{
		/// <summary>
		/// Defaults InviteeID to 0, so an invite whose ID was never set serializes as a zero ID.
		/// </summary>
		public SocietyRequestInviteEvent()
		{
			InviteeID = 0;
		}

		~SocietyRequestInviteEvent()
		{

		}

		public ulong InviteeID { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// The payload is this one ulong, and the matching Deserialize reads exactly one ulong
			// back.
			Encoder.EncodeUInt64(InviteeID);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			InviteeID = Decoder.DecodeUInt64();
		}

		public static int GetStaticClassID()
		{
			// Casts the ECustomEventID member to int; the other events follow the same pattern
			// with their own member.
			return (int)ECustomEventID.EEEID_SOCIETY_REQUEST_INVITE_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 替好友回應好友邀請
	public class SocietyRequestAgreeEvent : Peldevio.EntityEvent
	{
		public SocietyRequestAgreeEvent()
		{
			HostID = 0;
			Agree = false;
		}

		~SocietyRequestAgreeEvent()
		{

		}

		public ulong HostID { get; set; }
		public bool Agree { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// HostID is written before Agree and Deserialize reads them in that order; swapping
			// either side would misread both values.
			Encoder.EncodeUInt64(HostID);
			Encoder.EncodeBool(Agree);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			HostID = Decoder.DecodeUInt64();
			Agree = Decoder.DecodeBool();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_REQUEST_AGREE_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 要求移除好友
	public class SocietyRequestRemoveEvent : Peldevio.EntityEvent
	{
		public SocietyRequestRemoveEvent()
		{
			TargetID = 0;
		}

		~SocietyRequestRemoveEvent()
		{

		}

		public ulong TargetID { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// TargetID is the only field written, and Deserialize overwrites it with the next
			// ulong in the stream.
			Encoder.EncodeUInt64(TargetID);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			TargetID = Decoder.DecodeUInt64();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_REQUEST_REMOVE_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 友情贈禮要求
	public class SocietyRequestGiftEvent : Peldevio.EntityEvent
	{
		public SocietyRequestGiftEvent()
		{
			FriendID = 0;
			GiftID = 0;
		}

		~SocietyRequestGiftEvent()
		{

		}

		public ulong FriendID { get; set; }
		public byte GiftID { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			Encoder.EncodeUInt64(FriendID);
			// GiftID goes out as a single byte after the ulong FriendID, matching its byte
			// property type.
			Encoder.EncodeByte(GiftID);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			FriendID = Decoder.DecodeUInt64();
			GiftID = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_REQUEST_GIFT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 要求提供隨機好友List
	public class SocietyRequestRandomFriendEvent : Peldevio.EntityEvent
	{
		public SocietyRequestRandomFriendEvent()
		{

		}

		~SocietyRequestRandomFriendEvent()
		{

		}

		/// <summary>
		/// This event has no fields, so both Serialize and Deserialize leave the stream untouched.
		/// </summary>
		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{

		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{

		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_REQUEST_RANDOM_FRIEND_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 通知玩家隨機好友List
	public class SocietyNotifyRandomFriendEvent : Peldevio.EntityEvent
	{
		/// <summary>
		/// Needs no setup because m_SocietyList is created at its declaration.
		/// </summary>
		public SocietyNotifyRandomFriendEvent()
		{

		}

		~SocietyNotifyRandomFriendEvent()
		{

		}

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// The count goes first as a ushort so the reader knows how many records follow; an
			// empty list writes only the count 0.
			Encoder.EncodeUShort((ushort)m_SocietyList.Count);
			foreach (SSocietyData data in m_SocietyList)
			{
				Encoder.EncodeUInt64(data.m_unTargetID);
				Encoder.EncodeString(data.m_strName);
				Encoder.EncodeUShort(data.m_usLevel);
				Encoder.EncodeUShort(data.m_usScholarship);
				Encoder.EncodeBool(data.m_bOnline);
				Encoder.EncodeUInt64(data.m_logoutTime);
			}
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			// Clearing first means a reused event holds only the decoded records, not entries from
			// an earlier decode or added locally.
			m_SocietyList.Clear();

			// A count of 0 leaves the list empty and reads nothing more.
			ushort count = Decoder.DecodeUShort();
			for (int i = 0; i < count; ++i)
			{
				SSocietyData data = new SSocietyData();
				data.m_unTargetID = Decoder.DecodeUInt64();
				data.m_strName = Decoder.DecodeString();
				data.m_usLevel = Decoder.DecodeUShort();
				data.m_usScholarship = Decoder.DecodeByte();
				data.m_bOnline = Decoder.DecodeBool();
				data.m_logoutTime = Decoder.DecodeUInt64();
				m_SocietyList.Add(data);
			}
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_NOTIFY_RANDOM_FRIEND_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		/// <summary>
		/// Public and created with each event, so callers fill it before Serialize and read it
		/// after Deserialize; it is non-null unless reassigned.
		/// </summary>
		public List<SSocietyData> m_SocietyList = new List<SSocietyData>();
	}
	/*********************************************************************************************/
	// 要求搜尋朋友
	public class SocietyRequestSearchEvent : Peldevio.EntityEvent
	{
		public SocietyRequestSearchEvent()
		{
			SearchID = 0;
		}

		~SocietyRequestSearchEvent()
		{

		}

		public ulong SearchID { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			Encoder.EncodeUInt64(SearchID);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			SearchID = Decoder.DecodeUInt64();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_REQUEST_SEARCH_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 通知玩家搜尋結果
	public class SocietyNotifySearchEvent : Peldevio.EntityEvent
	{
		public SocietyNotifySearchEvent()
		{

		}

		~SocietyNotifySearchEvent()
		{

		}

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// Uses the same record layout as SocietyNotifyRandomFriendEvent, written by an
			// identical loop.
			Encoder.EncodeUShort((ushort)m_SocietyList.Count);
			foreach (SSocietyData data in m_SocietyList)
			{
				Encoder.EncodeUInt64(data.m_unTargetID);
				Encoder.EncodeString(data.m_strName);
				Encoder.EncodeUShort(data.m_usLevel);
				Encoder.EncodeUShort(data.m_usScholarship);
				Encoder.EncodeBool(data.m_bOnline);
				Encoder.EncodeUInt64(data.m_logoutTime);
			}
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			// Cleared before decoding so repeated Deserialize calls on one event do not pile up
			// entries.
			m_SocietyList.Clear();

			ushort count = Decoder.DecodeUShort();
			for (int i = 0; i < count; ++i)
			{
				SSocietyData data = new SSocietyData();
				data.m_unTargetID = Decoder.DecodeUInt64();
				data.m_strName = Decoder.DecodeString();
				data.m_usLevel = Decoder.DecodeUShort();
				data.m_usScholarship = Decoder.DecodeByte();
				data.m_bOnline = Decoder.DecodeBool();
				data.m_logoutTime = Decoder.DecodeUInt64();
				m_SocietyList.Add(data);
			}
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_NOTIFY_SEARCH_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		/// <summary>
		/// Holds the search results to send, or those received; it starts empty with each event.
		/// </summary>
		public List<SSocietyData> m_SocietyList = new List<SSocietyData>();
	};
	/*********************************************************************************************/
	// 通知玩家朋友相關錯誤結果
	public class SocietyNotifyErrorEvent : Peldevio.EntityEvent
	{
		public SocietyNotifyErrorEvent()
		{
			ErrorType = 0;
		}

		~SocietyNotifyErrorEvent()
		{

		}

		public byte ErrorType { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// ErrorType travels as one byte, and its values are not interpreted in this class.
			Encoder.EncodeByte(ErrorType);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			ErrorType = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_NOTIFY_ERROR_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 要求綁定 SNS 玩家
	public class SocietyRequestBindSNSEvent : Peldevio.EntityEvent
	{
		public SocietyRequestBindSNSEvent()
		{
			Token = string.Empty;
		}

		~SocietyRequestBindSNSEvent()
		{

		}

		public string Token { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			// The token string is the whole payload; the constructor starts it at string.Empty
			// rather than null.
			Encoder.EncodeString(Token);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			// The decoded string replaces Token, including the empty default.
			Token = Decoder.DecodeString();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_REQUEST_BIND_S_N_S_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
	/*********************************************************************************************/
	// 通知給玩家 SNS 綁定結果
	public class SocietyNotifyBindSNSResultEvent : Peldevio.EntityEvent
	{
		public SocietyNotifyBindSNSResultEvent()
		{
			// Starts at 255 instead of 0, so an event sent without assigning Result carries 255.
			Result = 255;
		}

		~SocietyNotifyBindSNSResultEvent()
		{

		}

		public byte Result { get; set; }

		public override void Serialize(Peldevio.StreamEncoder Encoder)
		{
			Encoder.EncodeByte(Result);
		}

		public override void Deserialize(Peldevio.StreamDecoder Decoder)
		{
			Result = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_SOCIETY_NOTIFY_BIND_S_N_S_RESULT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}
	};
}
