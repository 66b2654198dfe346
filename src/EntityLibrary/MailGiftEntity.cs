/*
 * Represents one gift as replicated properties: owner player ID, gift ID, sender name, send time
 * and unread flag. Each setter stores its value and calls _MarkDirty with the property's index
 * only when the value changes. MailComponent keeps these entities in its gift map, keyed by entity
 * ID, and GetUnreadGiftCount counts those with Unread set. RegisterProperty and then
 * UpdatePropertyIndex prepare the indexes the setters use.
 */
namespace EntityLibrary
{
	public class MailGiftEntity : Peldevio.Entity
	{
		/// <summary>
		/// The constructor marks SenderName dirty (empty versus null) and Unread dirty (true versus
		/// false). The zero numbers match their field defaults and mark nothing.
		/// </summary>
		public MailGiftEntity()
		{
			PlayerID = 0;
			GiftID = 0;
			SenderName = string.Empty;
			SendTime = 0;
			Unread = true;
		}

		~MailGiftEntity()
		{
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

		static public int GetPropertyIndexGiftID()
		{
			return s_PropertyIndexGiftID;
		}

		/// <summary>
		/// 禮物物品ID
		/// </summary>
		public byte GiftID
		{
			get { return m_GiftID; }
			set
			{
				if (m_GiftID != value)
				{
					m_GiftID = value;
					_MarkDirty(s_PropertyIndexGiftID);
				}
			}
		}

		static public int GetPropertyIndexSenderName()
		{
			return s_PropertyIndexSenderName;
		}

		/// <summary>
		/// 贈送者名稱
		/// </summary>
		public string SenderName
		{
			get { return m_SenderName; }
			set
			{
				if (m_SenderName != value)
				{
					m_SenderName = value;
					_MarkDirty(s_PropertyIndexSenderName);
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
		/// Links the parent list and runs the base registration on every call, but adds the five
		/// properties only on the first call.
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
				// 禮物物品ID
				s_PropertyList.AddProperty("GiftID", Peldevio.EDefaultProperty.EPT_BYTE, 1);
				// 贈送者名稱
				s_PropertyList.AddProperty("SenderName", Peldevio.EDefaultProperty.EPT_STDSTRING, 1);
				// 信件發送時間
				s_PropertyList.AddProperty("SendTime", Peldevio.EDefaultProperty.EPT_UINT64, 1);
				// 未讀標記
				s_PropertyList.AddProperty("Unread", Peldevio.EDefaultProperty.EPT_BOOL, 2);
			}
		}

		/// <summary>
		/// MailComponent routes gift creates and destroys on 20; it ignores gift updates.
		/// </summary>
		static public int GetStaticClassID() { return 20; }
		public override int GetClassID() { return GetStaticClassID(); }
		static public void UpdatePropertyIndex()
		{
			// MailPlayerEntity編號
			s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
			// 禮物物品ID
			s_PropertyIndexGiftID = s_PropertyList.GetPropertyIndex("GiftID");
			// 贈送者名稱
			s_PropertyIndexSenderName = s_PropertyList.GetPropertyIndex("SenderName");
			// 信件發送時間
			s_PropertyIndexSendTime = s_PropertyList.GetPropertyIndex("SendTime");
			// 未讀標記
			s_PropertyIndexUnread = s_PropertyList.GetPropertyIndex("Unread");
		}

		//------------------------------------------------------------
		static private int s_PropertyIndexPlayerID = 0;
		static private int s_PropertyIndexGiftID = 0;
		static private int s_PropertyIndexSenderName = 0;
		static private int s_PropertyIndexSendTime = 0;
		static private int s_PropertyIndexUnread = 0;
		//------------------------------------------------------------
		/// <summary>
		///  MailPlayerEntity編號
		/// </summary>
		ulong m_PlayerID;
		/// <summary>
		/// 禮物物品ID
		/// </summary>
		byte m_GiftID;
		/// <summary>
		/// 贈送者名稱
		/// </summary>
		string m_SenderName;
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
