/*
 * Replicated entity that holds a game ID byte and a player name. Its setters mark a property dirty
 * only when the stored value differs. RegisterProperty builds the static property list once and
 * chains it to the list from BaseClass.GetClassPropertyList(). UpdatePropertyIndex has to run
 * after that, because both cached indexes stay 0 until then.
 */
using Peldevio;

namespace EntityLibrary
{
	public class ChatEntity : Entity
    {
		private byte	m_GameID;		//GameID
		private string	m_PlayerName;		//玩家名稱
		
        public ChatEntity()
        {
			GameID = (byte)0;
			PlayerName = string.Empty;
		}

		static private int	s_PropertyIndexGameID = 0;
		static private int	s_PropertyIndexPlayerName = 0;
		static private PropertyList	s_PropertyList = new PropertyList();

		~ChatEntity()
		{
		}

		public static int GetPropertyIndexGameID()
		{
			return s_PropertyIndexGameID;
		}

		public byte GameID
		{
			set
			{
				if (m_GameID != value)
				{
					m_GameID = value;
					_MarkDirty(s_PropertyIndexGameID);
				}
			}
			get
			{
				return m_GameID;
			}
		}

		public static int GetPropertyIndexPlayerName()
		{
			return s_PropertyIndexPlayerName;
		}

		public string PlayerName
		{
			set
			{
				// String != compares contents, so assigning a name equal to the current one does
				// not mark the property dirty.
				if (m_PlayerName != value)
				{
					m_PlayerName = value;
					_MarkDirty(s_PropertyIndexPlayerName);
				}
			}
			get
			{
				return m_PlayerName;
			}
		}

		public override PropertyList GetPropertyList()
		{
			return s_PropertyList;
		}

		public static PropertyList GetClassPropertyList()
		{
			return s_PropertyList;
		}

		public static void RegisterProperty()
		{
			s_PropertyList.SetParent(BaseClass.GetClassPropertyList());

			BaseClass.RegisterProperty();

			s_PropertyList.UpdateParentProperty();

			// The guard adds GameID and PlayerName only on the first call, but the parent is set
			// and refreshed on every call.
			if (!s_PropertyList.IsInit())
			{
				s_PropertyList.SetInit();
				s_PropertyList.AddProperty("GameID", EDefaultProperty.EPT_BYTE, 1);
				s_PropertyList.AddProperty("PlayerName", EDefaultProperty.EPT_STDSTRING, 1);
			}
		}

        public static int GetStaticClassID()
		{
			return 15;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		public static void UpdatePropertyIndex()
		{
			s_PropertyIndexGameID = s_PropertyList.GetPropertyIndex("GameID");
			s_PropertyIndexPlayerName = s_PropertyList.GetPropertyIndex("PlayerName");
		}
	};
}
