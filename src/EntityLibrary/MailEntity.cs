/*
 * Represents one mail as replicated properties: owner player ID, title, body, attachment type,
 * item ID and count, send time and unread flag. Each setter changes its field and calls _MarkDirty
 * with that property's index only on a real change. ExpiredTime is the exception: a plain local
 * field that is not registered and marks nothing dirty. MailComponent fills ExpiredTime on create,
 * counts Unread and clears it when mail is read. RegisterProperty builds the shared list once, and
 * UpdatePropertyIndex resolves the indexes the setters pass.
 */
namespace EntityLibrary
{
	public class MailEntity : Peldevio.Entity
	{
		/// <summary>
		/// Unread = true differs from the false field default, so a new instance starts dirty on
		/// Unread and on both strings, but not on the zero numbers.
		/// </summary>
		public MailEntity()
		{
			PlayerID = 0;
			Message = string.Empty;
			Content = string.Empty;
			Appendix = 0;
			ItemID = 0;
			Count = 0;
			SendTime = 0;
			Unread = true;
		}

		~MailEntity()
		{
		}
		/// <summary>
		/// Set by MailComponent to SendTime plus the expiry span. It is not in the property list
		/// and its setter calls no _MarkDirty.
		/// </summary>
		public ulong ExpiredTime
		{
			get { return m_ExpiredTime; }
			set { m_ExpiredTime = value; }
		}

		static public int GetPropertyIndexPlayerID()
		{
			return s_PropertyIndexPlayerID;
		}

		/// <summary>
		///  MailPlayerEntity編號
		/// </summary>
		public ulong PlayerID
		{
			get { return m_PlayerID; }
			set
			{
				if (m_PlayerID != value)
				{
					m_PlayerID = value;
					_MarkDirty(s_PropertyIndexPlayerID);
				}
			}
		}

		static public int GetPropertyIndexMessage()
		{
			return s_PropertyIndexMessage;
		}

		/// <summary>
		/// 信件標題
		/// </summary>
		public string Message
		{
			get { return m_Message; }
			set
			{
				if (m_Message != value)
				{
					m_Message = value;
					_MarkDirty(s_PropertyIndexMessage);
				}
			}
		}

		static public int GetPropertyIndexContent()
		{
			return s_PropertyIndexContent;
		}

		/// <summary>
		/// 信件內容
		/// </summary>
		public string Content
		{
			get { return m_Content; }
			set
			{
				if (m_Content != value)
				{
					m_Content = value;
					_MarkDirty(s_PropertyIndexContent);
				}
			}
		}

		static public int GetPropertyIndexAppendix()
		{
			return s_PropertyIndexAppendix;
		}

		/// <summary>
		/// 附件內容
		/// </summary>
		public byte Appendix
		{
			get { return m_Appendix; }
			set
			{
				if (m_Appendix != value)
				{
					m_Appendix = value;
					_MarkDirty(s_PropertyIndexAppendix);
				}
			}
		}

		static public int GetPropertyIndexItemID()
		{
			return s_PropertyIndexItemID;
		}

		/// <summary>
		/// 物品識別碼
		/// </summary>
		public ushort ItemID
		{
			get { return m_ItemID; }
			set
			{
				if (m_ItemID != value)
				{
					m_ItemID = value;
					_MarkDirty(s_PropertyIndexItemID);
				}
			}
		}

		static public int GetPropertyIndexCount()
		{
			return s_PropertyIndexCount;
		}

		/// <summary>
		/// 物品數量
		/// </summary>
		public uint Count
		{
			get { return m_Count; }
			set
			{
				if (m_Count != value)
				{
					m_Count = value;
					_MarkDirty(s_PropertyIndexCount);
				}
			}
		}

		static public int GetPropertyIndexSendTime()
		{
			return s_PropertyIndexSendTime;
		}

		/// <summary>
		/// 信件發送時間
		/// </summary>
		public ulong SendTime
		{
			get { return m_SendTime; }
			set
			{
				if (m_SendTime != value)
				{
					m_SendTime = value;
					_MarkDirty(s_PropertyIndexSendTime);
				}
			}
		}

		static public int GetPropertyIndexUnread()
		{
			return s_PropertyIndexUnread;
		}

		/// <summary>
		/// 未讀標記
		/// </summary>
		public bool Unread
		{
			get { return m_Unread; }
			// MailComponent clears this flag in the read command and in SetMailRead, and
			// GetUnreadMailCount counts the entities where it is still true.
			set
			{
				if (m_Unread != value)
				{
					m_Unread = value;
					_MarkDirty(s_PropertyIndexUnread);
				}
			}
		}
		//------------------------------------------------------------
		public override Peldevio.PropertyList GetPropertyList()
		{
			return s_PropertyList;
		}
		static public Peldevio.PropertyList GetClassPropertyList()
		{
			return s_PropertyList;
		}

		/// <summary>
		/// Uses the same once-only guard as the other entities. The third AddProperty argument is 0
		/// for PlayerID, 1 for the mail fields and 2 for Unread, and is passed on as given.
		/// </summary>
		static public void RegisterProperty()
		{
			s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
			Peldevio.BaseClass.RegisterProperty();

			s_PropertyList.UpdateParentProperty();
			if (s_PropertyList.IsInit() == false)
			{
				s_PropertyList.SetInit();
				// MailPlayerEntity編號
				s_PropertyList.AddProperty("PlayerID", Peldevio.EDefaultProperty.EPT_UINT64, 0);
				// 信件標題
				s_PropertyList.AddProperty("Message", Peldevio.EDefaultProperty.EPT_STDSTRING, 1);
				// 信件內容
				s_PropertyList.AddProperty("Content", Peldevio.EDefaultProperty.EPT_STDSTRING, 1);
				// 附件內容
				s_PropertyList.AddProperty("Appendix", Peldevio.EDefaultProperty.EPT_BYTE, 1);
				// 物品識別碼
				s_PropertyList.AddProperty("ItemID", Peldevio.EDefaultProperty.EPT_USHORT, 1);
				// 物品數量
				s_PropertyList.AddProperty("Count", Peldevio.EDefaultProperty.EPT_UINT, 1);
				// 信件發送時間
				s_PropertyList.AddProperty("SendTime", Peldevio.EDefaultProperty.EPT_UINT64, 1);
				// 未讀標記
				s_PropertyList.AddProperty("Unread", Peldevio.EDefaultProperty.EPT_BOOL, 2);
			}
		}

		/// <summary>
		/// MailComponent compares against 19 to route MailEntity creates, updates and destroys.
		/// </summary>
		static public int GetStaticClassID() { return 19; }
		public override int GetClassID() { return GetStaticClassID(); }
		static public void UpdatePropertyIndex()
		{
			// MailPlayerEntity編號
			s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
			// 信件標題
			s_PropertyIndexMessage = s_PropertyList.GetPropertyIndex("Message");
			// 信件內容
			s_PropertyIndexContent = s_PropertyList.GetPropertyIndex("Content");
			// 附件內容
			s_PropertyIndexAppendix = s_PropertyList.GetPropertyIndex("Appendix");
			// 物品識別碼
			s_PropertyIndexItemID = s_PropertyList.GetPropertyIndex("ItemID");
			// 物品數量
			s_PropertyIndexCount = s_PropertyList.GetPropertyIndex("Count");
			// 信件發送時間
			s_PropertyIndexSendTime = s_PropertyList.GetPropertyIndex("SendTime");
			// 未讀標記
			s_PropertyIndexUnread = s_PropertyList.GetPropertyIndex("Unread");
		}

		//------------------------------------------------------------
		static private int s_PropertyIndexPlayerID = 0;
		static private int s_PropertyIndexMessage = 0;
		static private int s_PropertyIndexContent = 0;
		static private int s_PropertyIndexAppendix = 0;
		static private int s_PropertyIndexItemID = 0;
		static private int s_PropertyIndexCount = 0;
		static private int s_PropertyIndexSendTime = 0;
		static private int s_PropertyIndexUnread = 0;
		//------------------------------------------------------------
		ulong m_ExpiredTime;
		/// <summary>
		///  MailPlayerEntity編號
		/// </summary>
		ulong m_PlayerID;
		/// <summary>
		/// 信件標題
		/// </summary>
		string m_Message;
		/// <summary>
		/// 信件內容
		/// </summary>
		string m_Content;
		/// <summary>
		/// 附件內容
		/// </summary>
		byte m_Appendix;
		/// <summary>
		/// 物品識別碼
		/// </summary>
		ushort m_ItemID;
		/// <summary>
		/// 物品數量
		/// </summary>
		uint m_Count;
		/// <summary>
		/// 信件發送時間
		/// </summary>
		ulong m_SendTime;
		/// <summary>
		/// 未讀標記
		/// </summary>
		bool m_Unread;
		//------------------------------------------------------------
		static private Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();
	}
}
