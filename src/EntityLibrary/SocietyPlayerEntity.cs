/*
 * Holds a player's friend and wait counts, name, level, scholarship, logout time, account name and
 * SNS user ID as a Peldevio.Entity. Each of the eight setters calls _MarkDirty with its property
 * index only when the value changes. RegisterProperty fills the static s_PropertyList, shared by
 * all instances, in the same order as SocietyEntity: set the parent list, register BaseClass,
 * update from the parent, then add the eight names once. UpdatePropertyIndex must run after that
 * to replace the zero indexes the setters start with. Both class-ID methods report 29.
 */
using Peldevio;
namespace EntityLibrary
{
	public class SocietyPlayerEntity : Peldevio.Entity
	{
		/// <summary>
		/// Only Name, AccountName and SNSUserID become dirty here, because they change from null to
		/// empty. The zero counts, level and logout time equal their defaults, and Scholarship is
		/// written to its field directly.
		/// </summary>
		public SocietyPlayerEntity()
		{
			FriendCount = 0;
			WaitCount = 0;
			Name = string.Empty;
			Level = 0;
			m_Scholarship = 0;
			LogoutTime = 0;
			AccountName = string.Empty;
			SNSUserID = string.Empty;
		}

		// 析構函數
		~SocietyPlayerEntity()
		{

		}

		// 設定屬性對映表
		private static Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();

		byte m_FriendCount;
		static int s_PropertyIndexFriendCount = 0;
		public static int GetPropertyIndexFriendCount()
		{
			return s_PropertyIndexFriendCount;
		}

		/// <summary>
		/// A byte, so the count holds 0 to 255.
		/// </summary>
		public byte FriendCount
		{
			set
			{
				if (m_FriendCount != value)
				{
					m_FriendCount = value;
					_MarkDirty(s_PropertyIndexFriendCount);
				}
			}
			get { return m_FriendCount; }
		}

		byte m_WaitCount;
		static int s_PropertyIndexWaitCount = 0;
		public static int GetPropertyIndexWaitCount()
		{
			return s_PropertyIndexWaitCount;
		}

		public byte WaitCount
		{
			set
			{
				if (m_WaitCount != value)
				{
					m_WaitCount = value;
					_MarkDirty(s_PropertyIndexWaitCount);
				}
			}
			get { return m_WaitCount; }
		}

		string m_Name;
		static int s_PropertyIndexName = 0;
		public static int GetPropertyIndexName()
		{
			return s_PropertyIndexName;
		}

		public string Name
		{
			set
			{
				// Compares string contents, so setting Name to an equal string leaves it clean.
				if (m_Name != value)
				{
					m_Name = value;
					_MarkDirty(s_PropertyIndexName);
				}
			}
			get { return m_Name; }
		}

		ushort m_Level;
		static int s_PropertyIndexLevel = 0;
		public static int GetPropertyIndexLevel()
		{
			return s_PropertyIndexLevel;
		}

		public ushort Level
		{
			set
			{
				if (m_Level != value)
				{
					m_Level = value;
					_MarkDirty(s_PropertyIndexLevel);
				}
			}
			get { return m_Level; }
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

		string m_AccountName;
		static int s_PropertyIndexAccountName = 0;
		public static int GetPropertyIndexAccountName()
		{
			return s_PropertyIndexAccountName;
		}

		public string AccountName
		{
			set
			{
				if (m_AccountName != value)
				{
					m_AccountName = value;
					_MarkDirty(s_PropertyIndexAccountName);
				}
			}
			get { return m_AccountName; }
		}

		string m_SNSUserID;
		static int s_PropertyIndexSNSUserID = 0;
		public static int GetPropertyIndexSNSUserID()
		{
			return s_PropertyIndexSNSUserID;
		}

		/// <summary>
		/// Uses the same change check, so changing SNSUserID from empty to null also marks it
		/// dirty.
		/// </summary>
		public string SNSUserID
		{
			set
			{
				if (m_SNSUserID != value)
				{
					m_SNSUserID = value;
					_MarkDirty(s_PropertyIndexSNSUserID);
				}
			}
			get { return m_SNSUserID; }
		}

		// 取得此類別屬性對映表
		public override PropertyList GetPropertyList()
		{
			return s_PropertyList;
		}
		public static PropertyList GetClassPropertyList()
		{
			return s_PropertyList;
		}

		// 註冊屬性列表
		public static void RegisterProperty()
		{
			// 先註冊與設定上層的屬性
			s_PropertyList.SetParent(BaseClass.GetClassPropertyList());
			// Parent registration repeats on every call; only the block below is guarded by
			// IsInit.
			BaseClass.RegisterProperty();
			s_PropertyList.UpdateParentProperty();

			// 初始化
			if (!s_PropertyList.IsInit())
			{
				s_PropertyList.SetInit();

				// Each name must match the string used in UpdatePropertyIndex, and each type code
				// fits its field, such as EPT_BYTE for the byte counts and EPT_STDSTRING for
				// strings.
				s_PropertyList.AddProperty("FriendCount", EDefaultProperty.EPT_BYTE, 1);
				s_PropertyList.AddProperty("WaitCount", EDefaultProperty.EPT_BYTE, 1);
				s_PropertyList.AddProperty("Name", EDefaultProperty.EPT_STDSTRING, 2);
				s_PropertyList.AddProperty("Level", EDefaultProperty.EPT_USHORT, 2);
				s_PropertyList.AddProperty("Scholarship", EDefaultProperty.EPT_USHORT, 2);
				s_PropertyList.AddProperty("LogoutTime", EDefaultProperty.EPT_UINT64, 1);
				s_PropertyList.AddProperty("AccountName", EDefaultProperty.EPT_STDSTRING, 0);
				s_PropertyList.AddProperty("SNSUserID", EDefaultProperty.EPT_STDSTRING, 1);
			}
		}

		// 取得類別ID
		public static int GetStaticClassID()
		{
			return 29;
		}
		// 取得類別ID
		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		// 更新屬性索引,通常不需要被呼叫
		public static void UpdatePropertyIndex()
		{
			// Until this runs after RegisterProperty, every setter in this class reports index 0.
			s_PropertyIndexFriendCount = s_PropertyList.GetPropertyIndex("FriendCount");
			s_PropertyIndexWaitCount = s_PropertyList.GetPropertyIndex("WaitCount");
			s_PropertyIndexName = s_PropertyList.GetPropertyIndex("Name");
			s_PropertyIndexLevel = s_PropertyList.GetPropertyIndex("Level");
			s_PropertyIndexScholarship = s_PropertyList.GetPropertyIndex("Scholarship");
			s_PropertyIndexLogoutTime = s_PropertyList.GetPropertyIndex("LogoutTime");
			s_PropertyIndexAccountName = s_PropertyList.GetPropertyIndex("AccountName");
			s_PropertyIndexSNSUserID = s_PropertyList.GetPropertyIndex("SNSUserID");
		}
	};
}
