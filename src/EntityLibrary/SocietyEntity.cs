/*
 * Holds one friend relation as a Peldevio.Entity whose ten properties each live in a private
 * field. Each setter calls _MarkDirty with a per-class property index, but only when the value
 * actually changes. RegisterProperty fills one static s_PropertyList, shared by every instance,
 * with each property's name, type code and an extra number. UpdatePropertyIndex then looks each
 * name up in that list and stores the index the setters report; until it runs, every index is 0.
 * The class ID is fixed at 28.
 */
using Peldevio;
namespace EntityLibrary
{
	/// <summary>
	/// Friend record kept in sync through Peldevio.Entity; each setter reports a changed field by its
	/// registered property index.
	/// </summary>
	public class SocietyEntity : Peldevio.Entity
	{
		/// <summary>
		/// Assigning through the setters marks a field dirty only when it differs from the field's
		/// default. OwnerID = 0, State = 0 and Online = false leave nothing marked. New = true
		/// changes false to true and TargetName = string.Empty changes null to empty, so those two
		/// are marked. Scholarship is written to its field directly, so it is never marked here.
		/// </summary>
		public SocietyEntity()
		{
			OwnerID = 0;
			TargetID = 0;
			GiftTime = 0;
			New = true;
			State = 0;
			TargetName = string.Empty;
			PlayerLevel = 0;
			m_Scholarship = 0;
			Online = false;
			LogoutTime = 0;
		}

		// 析构函数
		~SocietyEntity()
		{

		}

		// 設定屬性對映表
		private static Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();

		ulong m_OwnerID;
		/// <summary>
		/// Starts at 0 and is replaced only by UpdatePropertyIndex; every s_PropertyIndex field
		/// below follows the same pattern.
		/// </summary>
		static int s_PropertyIndexOwnerID = 0;
		public static int GetPropertyIndexOwnerID()
		{
			return s_PropertyIndexOwnerID;
		}

		public ulong OwnerID
		{
			set
			{
				// The equality check means repeating an assignment, say OwnerID = 7 twice, finds
				// m_OwnerID already 7 the second time and calls _MarkDirty only once.
				if (m_OwnerID != value)
				{
					m_OwnerID = value;
					_MarkDirty(s_PropertyIndexOwnerID);
				}
			}
			get { return m_OwnerID; }
		}

		ulong m_TargetID;
		static int s_PropertyIndexTargetID = 0;
		public static int GetPropertyIndexTargetID()
		{
			return s_PropertyIndexTargetID;
		}

		public ulong TargetID
		{
			set
			{
				if (m_TargetID != value)
				{
					m_TargetID = value;
					_MarkDirty(s_PropertyIndexTargetID);
				}
			}
			get { return m_TargetID; }
		}

		ulong m_GiftTime;
		static int s_PropertyIndexGiftTime = 0;
		public static int GetPropertyIndexGiftTime()
		{
			return s_PropertyIndexGiftTime;
		}

		public ulong GiftTime
		{
			set
			{
				if (m_GiftTime != value)
				{
					m_GiftTime = value;
					_MarkDirty(s_PropertyIndexGiftTime);
				}
			}
			get { return m_GiftTime; }
		}

		bool m_New;
		static int s_PropertyIndexNew = 0;
		public static int GetPropertyIndexNew()
		{
			return s_PropertyIndexNew;
		}

		public bool New
		{
			set
			{
				if (m_New != value)
				{
					m_New = value;
					_MarkDirty(s_PropertyIndexNew);
				}
			}
			get { return m_New; }
		}

		byte m_State;
		static int s_PropertyIndexState = 0;
		public static int GetPropertyIndexState()
		{
			return s_PropertyIndexState;
		}

		public byte State
		{
			set
			{
				if (m_State != value)
				{
					m_State = value;
					_MarkDirty(s_PropertyIndexState);
				}
			}
			get { return m_State; }
		}

		string m_TargetName;
		static int s_PropertyIndexTargetName = 0;
		public static int GetPropertyIndexTargetName()
		{
			return s_PropertyIndexTargetName;
		}

		public string TargetName
		{
			set
			{
				// String != compares contents, so assigning an equal but separate string leaves
				// TargetName clean, while null and empty count as different.
				if (m_TargetName != value)
				{
					m_TargetName = value;
					_MarkDirty(s_PropertyIndexTargetName);
				}
			}
			get { return m_TargetName; }
		}

		ushort m_PlayerLevel;
		static int s_PropertyIndexPlayerLevel = 0;
		public static int GetPropertyIndexPlayerLevel()
		{
			return s_PropertyIndexPlayerLevel;
		}

		public ushort PlayerLevel
		{
			set
			{
				if (m_PlayerLevel != value)
				{
					m_PlayerLevel = value;
					_MarkDirty(s_PropertyIndexPlayerLevel);
				}
			}
			get { return m_PlayerLevel; }
		}

		ushort m_Scholarship;
		static int s_PropertyIndexScholarship = 0;
		public static int GetPropertyIndexScholarship()
		{
			return s_PropertyIndexScholarship;
		}

		public ushort Scholarship
		{
			set
			{
				if (m_Scholarship != value)
				{
					m_Scholarship = value;
					_MarkDirty(s_PropertyIndexScholarship);
				}
			}
			get { return m_Scholarship; }
		}

		bool m_Online;
		static int s_PropertyIndexOnline = 0;
		public static int GetPropertyIndexOnline()
		{
			return s_PropertyIndexOnline;
		}

		public bool Online
		{
			set
			{
				if (m_Online != value)
				{
					m_Online = value;
					_MarkDirty(s_PropertyIndexOnline);
				}
			}
			get { return m_Online; }
		}

		ulong m_LogoutTime;
		static int s_PropertyIndexLogoutTime = 0;
		public static int GetPropertyIndexLogoutTime()
		{
			return s_PropertyIndexLogoutTime;
		}

		public ulong LogoutTime
		{
			set
			{
				if (m_LogoutTime != value)
				{
					m_LogoutTime = value;
					_MarkDirty(s_PropertyIndexLogoutTime);
				}
			}
			get { return m_LogoutTime; }
		}

		// 取得此類別屬性對映表
		public override PropertyList GetPropertyList()
		{
			return s_PropertyList;
		}
		/// <summary>
		/// Static counterpart of GetPropertyList, returning the same shared list without needing an
		/// instance.
		/// </summary>
		public static PropertyList GetClassPropertyList()
		{
			return s_PropertyList;
		}

		// 註冊屬性列表
		public static void RegisterProperty()
		{
			// 先註冊與設定上層的屬性
			s_PropertyList.SetParent(BaseClass.GetClassPropertyList());
			// Runs after SetParent and before UpdateParentProperty, and runs on every call, even
			// when this list is already initialized.
			BaseClass.RegisterProperty();
			s_PropertyList.UpdateParentProperty();

			// 初始化
			if (!s_PropertyList.IsInit())
			{
				// SetInit comes before the AddProperty calls, so a later RegisterProperty skips
				// this block and the ten names are added only once.
				s_PropertyList.SetInit();

				// These names must match the strings UpdatePropertyIndex looks up, and each type
				// code follows the field's C# type, such as EPT_UINT64 for ulong.
				s_PropertyList.AddProperty("OwnerID", EDefaultProperty.EPT_UINT64, 0);
				s_PropertyList.AddProperty("TargetID", EDefaultProperty.EPT_UINT64, 1);
				s_PropertyList.AddProperty("GiftTime", EDefaultProperty.EPT_UINT64, 1);
				s_PropertyList.AddProperty("New", EDefaultProperty.EPT_BOOL, 2);
				s_PropertyList.AddProperty("State", EDefaultProperty.EPT_BYTE, 1);
				s_PropertyList.AddProperty("TargetName", EDefaultProperty.EPT_STDSTRING, 1);
				s_PropertyList.AddProperty("PlayerLevel", EDefaultProperty.EPT_USHORT, 1);
				s_PropertyList.AddProperty("Scholarship", EDefaultProperty.EPT_USHORT, 1);
				s_PropertyList.AddProperty("Online", EDefaultProperty.EPT_BOOL, 1);
				s_PropertyList.AddProperty("LogoutTime", EDefaultProperty.EPT_UINT64, 1);
			}
		}

		// 取得類別ID
		public static int GetStaticClassID()
		{
			return 28;
		}
		// 取得類別ID
		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		// 更新屬性索引,通常不需要被呼叫
		public static void UpdatePropertyIndex()
		{
			// Reads each index back by name from s_PropertyList, so it gives useful results only
			// after RegisterProperty has added the names; renaming a property means changing both
			// places.
			s_PropertyIndexOwnerID = s_PropertyList.GetPropertyIndex("OwnerID");
			s_PropertyIndexTargetID = s_PropertyList.GetPropertyIndex("TargetID");
			s_PropertyIndexGiftTime = s_PropertyList.GetPropertyIndex("GiftTime");
			s_PropertyIndexNew = s_PropertyList.GetPropertyIndex("New");
			s_PropertyIndexState = s_PropertyList.GetPropertyIndex("State");
			s_PropertyIndexTargetName = s_PropertyList.GetPropertyIndex("TargetName");
			s_PropertyIndexPlayerLevel = s_PropertyList.GetPropertyIndex("PlayerLevel");
			s_PropertyIndexScholarship = s_PropertyList.GetPropertyIndex("Scholarship");
			s_PropertyIndexOnline = s_PropertyList.GetPropertyIndex("Online");
			s_PropertyIndexLogoutTime = s_PropertyList.GetPropertyIndex("LogoutTime");
		}
	};
}
