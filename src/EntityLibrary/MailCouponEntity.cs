/*
 * Holds one coupon definition as replicated entity properties: serial, mail title and body,
 * attachment type, item and count, and target player. Each setter writes its field and calls
 * _MarkDirty with that property's index only when the value actually changes. The static
 * RegisterProperty builds the shared property list once, and UpdatePropertyIndex then resolves
 * each name to the index the setters pass. Until UpdatePropertyIndex runs, every index is still 0.
 */
namespace EntityLibrary
{
	public class MailCouponEntity : Peldevio.Entity
	{
		/// <summary>
		/// Assigning through the setters means the empty-string defaults, which differ from the
		/// null fields, call _MarkDirty during construction. The zero numbers equal their field
		/// defaults and do not.
		/// </summary>
		public MailCouponEntity()
		{
			Serial = string.Empty;
			Message = string.Empty;
			Content = string.Empty;
			Appendix = 0;
			ItemID = 0;
			Count = 0;
			PlayerID = 0;
		}

		~MailCouponEntity()
		{
		}

		static public int GetPropertyIndexSerial()
		{
			return s_PropertyIndexSerial;
		}

		/// <summary>
		/// 序號標記
		/// </summary>
		public string Serial
		{
			get { return m_Serial; }
			set
			{
				// String != compares by value, so assigning an equal string does not mark the
				// property dirty.
				if (m_Serial != value)
				{
					m_Serial = value;
					_MarkDirty(s_PropertyIndexSerial);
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
		public ushort Count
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

		static public int GetPropertyIndexPlayerID()
		{
			return s_PropertyIndexPlayerID;
		}

		/// <summary>
		/// 目標玩家編號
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
		//------------------------------------------------------------
		public override Peldevio.PropertyList GetPropertyList()
		{
			return s_PropertyList;
		}
		static public Peldevio.PropertyList GetClassPropertyList()
		{
			return s_PropertyList;
		}

		static public void RegisterProperty()
		{
			// SetParent and UpdateParentProperty run on every call. Only the AddProperty block is
			// guarded by IsInit, so repeated calls add no duplicates.
			s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
			Peldevio.BaseClass.RegisterProperty();

			s_PropertyList.UpdateParentProperty();
			if (s_PropertyList.IsInit() == false)
			{
				s_PropertyList.SetInit();
				// 序號標記
				s_PropertyList.AddProperty("Serial", Peldevio.EDefaultProperty.EPT_STDSTRING, 0);
				// 信件標題
				s_PropertyList.AddProperty("Message", Peldevio.EDefaultProperty.EPT_STDSTRING, 0);
				// 信件內容
				s_PropertyList.AddProperty("Content", Peldevio.EDefaultProperty.EPT_STDSTRING, 0);
				// 附件內容
				s_PropertyList.AddProperty("Appendix", Peldevio.EDefaultProperty.EPT_BYTE, 0);
				// 物品識別碼
				s_PropertyList.AddProperty("ItemID", Peldevio.EDefaultProperty.EPT_USHORT, 0);
				// 物品數量
				s_PropertyList.AddProperty("Count", Peldevio.EDefaultProperty.EPT_USHORT, 0);
				// 目標玩家編號
				s_PropertyList.AddProperty("PlayerID", Peldevio.EDefaultProperty.EPT_UINT64, 0);
			}
		}

		/// <summary>
		/// MailComponent does not dispatch on this ID; it checks only for 19, 20 and 23.
		/// </summary>
		static public int GetStaticClassID() { return 22; }
		public override int GetClassID() { return GetStaticClassID(); }
		/// <summary>
		/// GetPropertyIndex looks names up in s_PropertyList, so RegisterProperty must have added
		/// them first. The strings must also match those in RegisterProperty exactly.
		/// </summary>
		static public void UpdatePropertyIndex()
		{
			// 序號標記
			s_PropertyIndexSerial = s_PropertyList.GetPropertyIndex("Serial");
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
			// 目標玩家編號
			s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
		}

		//------------------------------------------------------------
		static private int s_PropertyIndexSerial = 0;
		static private int s_PropertyIndexMessage = 0;
		static private int s_PropertyIndexContent = 0;
		static private int s_PropertyIndexAppendix = 0;
		static private int s_PropertyIndexItemID = 0;
		static private int s_PropertyIndexCount = 0;
		static private int s_PropertyIndexPlayerID = 0;
		//------------------------------------------------------------
		/// <summary>
		/// 序號標記
		/// </summary>
		string m_Serial;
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
		ushort m_Count;
		/// <summary>
		/// 目標玩家編號
		/// </summary>
		ulong m_PlayerID;
		//------------------------------------------------------------
		static private Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();
	}
}
