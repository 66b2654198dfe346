/*
 * Defines SPKInfo, the value record for a PK opponent, and GamePlayerEntity, a BattleEntity that
 * adds one tracked GameRoomID property. Property metadata lives in a static PropertyList shared by
 * every instance. RegisterProperty links that list to BattleEntity's list and adds GameRoomID.
 * UpdatePropertyIndex then looks up the property's index, and the GameRoomID setter uses that
 * index to mark the property dirty.
 */
namespace EntityLibrary {
	using UnityEngine;
	using Peldevio;
	using Peldevio.IoC;

	public struct SPKInfo {
		public ulong PlayerID;
		public string Name;
		public string CharacterInfo;
		public ushort Scholarship;
		public uint Score;
		public uint Rank;
		public ushort MaxHP;

		/// <summary>
		/// Resets numbers to zero and strings to empty; GameComponent calls it to clear PKRival.
		/// </summary>
		public void Clear()
		{
            PlayerID = 0;
            Name = string.Empty;
            CharacterInfo = string.Empty;
            Scholarship = 0;
            Score = 0;
            Rank = 0;
            MaxHP = 0;
		}
	}

    public class GamePlayerEntity : BattleEntity {
    /////////////////////////////////////////////////////////////////////
    // Public
    // Functions
        public GamePlayerEntity()
        {
    		GameRoomID = 0;
        }

    	~GamePlayerEntity()
        {
    	}


        /// <summary>
        /// Stays 0 until UpdatePropertyIndex runs after RegisterProperty. Until then, dirty marking
        /// uses index 0.
        /// </summary>
        private static int s_PropertyIndexGameRoomID = 0;
        public  static int GetPropertyIndexGameRoomID()
        {
            return s_PropertyIndexGameRoomID;
        }

        private uint m_GameRoomID;
        public  uint GameRoomID
        {
            get {
                return m_GameRoomID;
            }
            set {
                // Only an actual change marks the property dirty; assigning the current value does
                // nothing.
                if (m_GameRoomID != value)
                {
                    m_GameRoomID = value;
                    _MarkDirty(s_PropertyIndexGameRoomID);
                }
            }
        }


        /// 取得該實體的 PropertyList
        private static PropertyList s_PropertyList = new PropertyList();
        public  override PropertyList GetPropertyList()
        {
            return s_PropertyList;
        }

        public static PropertyList GetClassPropertyList()
        {
            return s_PropertyList;
        }

        public static void RegisterProperty()
        {
            // Parent linking and parent registration run on every call, before the IsInit guard,
            // so parent properties are refreshed even after GameRoomID has been added. The guard
            // ensures GameRoomID is added only once.
            s_PropertyList.SetParent(BattleEntity.GetClassPropertyList());
            BattleEntity.RegisterProperty();
            s_PropertyList.UpdateParentProperty();

            if (s_PropertyList.IsInit() == true)
                return;
            s_PropertyList.SetInit();

            // Size 4 matches the uint backing field.
            s_PropertyList.AddProperty("GameRoomID",                EDefaultProperty.EPT_UINT,              4);
        }

        public static int GetStaticClassID()
        {
            return 16;
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public static void UpdatePropertyIndex()
        {
    		s_PropertyIndexGameRoomID = s_PropertyList.GetPropertyIndex("GameRoomID");
        }
    /// Public
    /////////////////////////////////////////////////////////////////////
    }
}
