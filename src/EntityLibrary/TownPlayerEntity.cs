/*
 * Holds a town player's state on top of BattleEntity: typed properties that flag changes through
 * _MarkDirty, one item list per item type, and achievement records. The static index each setter
 * passes to _MarkDirty is 0 until RegisterProperty has built the shared PropertyList and
 * UpdatePropertyIndex has copied the positions out of it, so these two calls must run in that
 * order first. AddItem, RemoveItem and CheckAddItem look items up in TableManager templates to
 * pick a bag and keep track of a 30-entry bag size. Achievement calls are passed on to an
 * AchievementEntityContainer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peldevio;

namespace EntityLibrary
{
	public class TownPlayerEntity : BattleEntity
	{
		/// <summary>
		/// Defaults go through the setters, so every default that differs from the field's zero
		/// value (MaxNoteCount 30, MaxEnergy 20, Scholarship 1, PKScore 1600, and the empty strings
		/// over null fields) calls _MarkDirty, while the zero defaults mark nothing.
		/// </summary>
		public TownPlayerEntity()
		{
			GameID = 0;
			NoteCount = 0;
			MaxNoteCount = 30;
			Energy = 0;
			MaxEnergy = 20;
			ArenaEnergy = 0;
			Scholarship = 1;
			Score = 0;
            PKScore = 1600;
			Money = 0;
			Gem = 0;
			NextEnergyGenerationTime = 0;
			UserFlag = 0;
			AccountName = string.Empty;
			SNSUserID = string.Empty;
			m_BagsFull = new Dictionary<EItemType, bool>();
			// Adds one key for each EItemType from EIT_WEAPON while its int value is below 6; the
			// loops in GetItemEntity and GetBagsFull walk exactly these keys.
			for( EItemType EIT = EItemType.EIT_WEAPON; (int)EIT < 6; EIT++ )
				m_BagsFull.Add( EIT, false );
			m_ItemEntityes = new Dictionary<EItemType, List<ItemEntity>>();
			for( EItemType EIT = EItemType.EIT_WEAPON; (int)EIT < 6; EIT++ )
				m_ItemEntityes.Add( EIT, new List<ItemEntity>() );
		}

		~TownPlayerEntity()
		{
			
		}

		/// <summary>
		/// Static, so one index serves every instance; it stays 0 until UpdatePropertyIndex
		/// replaces it.
		/// </summary>
		private static int					s_PropertyIndexGameID = 0;
		private byte						m_GameID;

		public static int GetPropertyIndexGameID() { return s_PropertyIndexGameID; }
		public byte GameID
		{
			// Marks the property dirty only when the value really changes, so assigning the
			// current value again leaves the dirty state alone. Every property below follows this
			// pattern.
			set
			{
				if( m_GameID != value )
				{
					m_GameID = value;
					_MarkDirty( s_PropertyIndexGameID );
				}
			}

			get{ return m_GameID; }
		}

		private static int					s_PropertyIndexNoteCount = 0;
		private byte						m_NoteCount;

		public static int GetPropertyIndexNoteCount() { return s_PropertyIndexNoteCount; }
		public byte NoteCount
		{
			set
			{
				if( m_NoteCount != value )
				{
					m_NoteCount = value;
					_MarkDirty( s_PropertyIndexNoteCount );
				}
			}

			get{ return m_NoteCount; }
		}

		private static int					s_PropertyIndexMaxNoteCount = 0;
		private byte						m_MaxNoteCount;

		public static int GetPropertyIndexMaxNoteCount() { return s_PropertyIndexMaxNoteCount; }
		public byte MaxNoteCount
		{
			set
			{
				if( m_MaxNoteCount != value )
				{
					m_MaxNoteCount = value;
					_MarkDirty( s_PropertyIndexMaxNoteCount );
				}
			}

			get{ return m_MaxNoteCount; }
		}

		private static int					s_PropertyIndexEnergy = 0;
		private byte						m_Energy;

		public static int GetPropertyIndexEnergy() { return s_PropertyIndexEnergy; }
		public byte Energy
		{
			set
			{
				if( m_Energy != value )
				{
					m_Energy = value;
					_MarkDirty( s_PropertyIndexEnergy );
				}
			}

			get{ return m_Energy; }
		}

		private static int					s_PropertyIndexMaxEnergy = 0;
		private byte						m_MaxEnergy;

		public static int GetPropertyIndexMaxEnergy() { return s_PropertyIndexMaxEnergy; }
		public byte MaxEnergy
		{
			set
			{
				if( m_MaxEnergy != value )
				{
					m_MaxEnergy = value;
					_MarkDirty( s_PropertyIndexMaxEnergy );
				}
			}

			get{ return m_MaxEnergy; }
		}

		private static int					s_PropertyIndexArenaEnergy = 0;
		private byte						m_ArenaEnergy;

		public static int GetPropertyIndexArenaEnergy() { return s_PropertyIndexArenaEnergy; }
		public byte ArenaEnergy
		{
			set
			{
				if( m_ArenaEnergy != value )
				{
					m_ArenaEnergy = value;
					_MarkDirty( s_PropertyIndexArenaEnergy );
				}
			}

			get{ return m_ArenaEnergy; }
		}

		private static int					s_PropertyIndexScholarship = 0;
		private ushort						m_Scholarship;

		public static int GetPropertyIndexScholarship() { return s_PropertyIndexScholarship; }
		public ushort Scholarship
		{
			set
			{
				if( m_Scholarship != value )
				{
					m_Scholarship = value;
					_MarkDirty( s_PropertyIndexScholarship );
				}
			}

			get{ return m_Scholarship; }
		}
		/// <summary>
		/// Backs the three achievement methods; it is not in the PropertyList, so changes to it
		/// never go through _MarkDirty.
		/// </summary>
		private AchievementEntityContainer	m_AchievementEntityContainer = new AchievementEntityContainer();

		private static int					s_PropertyIndexScore = 0;
		private uint						m_Score;

		public static int GetPropertyIndexScore() { return s_PropertyIndexScore; }
		public uint Score
		{
			set
			{
				if( m_Score != value )
				{
					m_Score = value;
					_MarkDirty( s_PropertyIndexScore );
				}
			}

			get{ return m_Score; }
		}

		private static int					s_PropertyIndexPKScore = 0;
		private uint						m_PKScore;

		public static int GetPropertyIndexPKScore() { return s_PropertyIndexPKScore; }
		public uint PKScore
		{
			set
			{
				if( m_PKScore != value )
				{
					m_PKScore = value;
					_MarkDirty( s_PropertyIndexPKScore );
				}
			}

			get{ return m_PKScore; }
		}

		private static int					s_PropertyIndexMoney = 0;
		private uint						m_Money;

		public static int GetPropertyIndexMoney() { return s_PropertyIndexMoney; }
		public uint Money
		{
			set
			{
				if( m_Money != value )
				{
					m_Money = value;
					_MarkDirty( s_PropertyIndexMoney );
				}
			}

			get{ return m_Money; }
		}

		private static int					s_PropertyIndexGem = 0;
		private uint						m_Gem;

		public static int GetPropertyIndexGem() { return s_PropertyIndexGem; }
		public uint Gem
		{
			set
			{
				if( m_Gem != value )
				{
					m_Gem = value;
					_MarkDirty( s_PropertyIndexGem );
				}
			}

			get{ return m_Gem; }
		}

		private static int					s_PropertyIndexNextEnergyGenerationTime = 0;
		private ulong						m_NextEnergyGenerationTime;

		public static int GetPropertyIndexNextEnergyGenerationTime() { return s_PropertyIndexNextEnergyGenerationTime; }
		public ulong NextEnergyGenerationTime
		{
			set
			{
				if( m_NextEnergyGenerationTime != value )
				{
					m_NextEnergyGenerationTime = value;
					_MarkDirty( s_PropertyIndexNextEnergyGenerationTime );
				}
			}

			get{ return m_NextEnergyGenerationTime; }
		}
		/// <summary>
		/// Public field outside the property list, so writing it marks nothing dirty; new
		/// DateTime() leaves it at DateTime.MinValue.
		/// </summary>
		public System.DateTime	m_CreateTime = new DateTime();

		private static int					s_PropertyIndexUserFlag = 0;
		private byte						m_UserFlag;

		public static int GetPropertyIndexUserFlag() { return s_PropertyIndexUserFlag; }
		public byte UserFlag
		{
			set
			{
				if( m_UserFlag != value )
				{
					m_UserFlag = value;
					_MarkDirty( s_PropertyIndexUserFlag );
				}
			}

			get{ return m_UserFlag; }
		}

		private static int					s_PropertyIndexAccountName = 0;
		private string						m_AccountName;

		public static int GetPropertyIndexAccountName() { return s_PropertyIndexAccountName; }
		public string AccountName
		{
			set
			{
				// For strings != compares values, so assigning an equal string from another
				// instance does not mark the property dirty.
				if( m_AccountName != value )
				{
					m_AccountName = value;
					_MarkDirty( s_PropertyIndexAccountName );
				}
			}

			get{ return m_AccountName; }
		}

		private static int					s_PropertyIndexSNSUserID = 0;
		private string						m_SNSUserID;

		public static int GetPropertyIndexSNSUserID() { return s_PropertyIndexSNSUserID; }
		public string SNSUserID
		{
			set
			{
				if( m_SNSUserID != value )
				{
					m_SNSUserID = value;
					_MarkDirty( s_PropertyIndexSNSUserID );
				}
			}

			get{ return m_SNSUserID; }
		}

		/// <summary>
		/// A single list for the whole class, shared by every instance and returned by both
		/// GetPropertyList and GetClassPropertyList.
		/// </summary>
		private static PropertyList			s_PropertyList = new PropertyList();
		/// <summary>
		/// Per-type flag; AddItem sets it when a bag reaches 30 entries, RemoveItem clears it, and
		/// GetBagsFull reports whether any is set.
		/// </summary>
		public Dictionary<EItemType, bool> m_BagsFull;
		public Dictionary<EItemType, List<ItemEntity>> m_ItemEntityes;

		public override PropertyList GetPropertyList()
		{
			return s_PropertyList;
		}

		public static PropertyList GetClassPropertyList()
		{
			return s_PropertyList;
		}

		/// <summary>
		/// The parent link and BattleEntity registration come first so UpdateParentProperty can
		/// take in the inherited properties before this class adds its own; the IsInit check keeps
		/// repeated calls from adding them twice.
		/// </summary>
		public static void RegisterProperty()
		{
			s_PropertyList.SetParent( BattleEntity.GetClassPropertyList() );
			BattleEntity.RegisterProperty();
			s_PropertyList.UpdateParentProperty();

			if( !s_PropertyList.IsInit() )
			{
				s_PropertyList.SetInit();
				// These names must match the strings UpdatePropertyIndex looks up; renaming one
				// side alone leaves that index unmatched.
				s_PropertyList.AddProperty( "GameID", EDefaultProperty.EPT_BYTE, 1 );
				s_PropertyList.AddProperty( "NoteCount", EDefaultProperty.EPT_BYTE, 1 );
				s_PropertyList.AddProperty( "MaxNoteCount", EDefaultProperty.EPT_BYTE, 1 );
				s_PropertyList.AddProperty( "Energy", EDefaultProperty.EPT_BYTE, 1 );
				s_PropertyList.AddProperty( "MaxEnergy", EDefaultProperty.EPT_BYTE, 1 );
				s_PropertyList.AddProperty( "ArenaEnergy", EDefaultProperty.EPT_BYTE, 1 );
				s_PropertyList.AddProperty( "Scholarship", EDefaultProperty.EPT_USHORT, 1 );
				s_PropertyList.AddProperty( "Score", EDefaultProperty.EPT_UINT, 1 );
				s_PropertyList.AddProperty( "PKScore", EDefaultProperty.EPT_UINT, 1 );
				s_PropertyList.AddProperty( "Money", EDefaultProperty.EPT_UINT, 1 );
				s_PropertyList.AddProperty( "Gem", EDefaultProperty.EPT_UINT, 1 );
				s_PropertyList.AddProperty( "NextEnergyGenerationTime", EDefaultProperty.EPT_UINT64, 1 );
				s_PropertyList.AddProperty( "UserFlag", EDefaultProperty.EPT_BYTE, 2 );
				s_PropertyList.AddProperty( "AccountName", EDefaultProperty.EPT_STDSTRING, 0 );
				s_PropertyList.AddProperty( "SNSUserID", EDefaultProperty.EPT_STDSTRING, 1 );
			}
		}

		public static int GetStaticClassID()
		{
			return 30;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		/// <summary>
		/// Call after RegisterProperty: it copies each property's position in the built list into
		/// the static index its setter passes to _MarkDirty.
		/// </summary>
		public static void UpdatePropertyIndex()
		{
			s_PropertyIndexGameID = s_PropertyList.GetPropertyIndex( "GameID" );
			s_PropertyIndexNoteCount = s_PropertyList.GetPropertyIndex( "NoteCount" );
			s_PropertyIndexMaxNoteCount = s_PropertyList.GetPropertyIndex( "MaxNoteCount" );
			s_PropertyIndexEnergy = s_PropertyList.GetPropertyIndex( "Energy" );
			s_PropertyIndexMaxEnergy = s_PropertyList.GetPropertyIndex( "MaxEnergy" );
			s_PropertyIndexArenaEnergy = s_PropertyList.GetPropertyIndex( "ArenaEnergy" );
			s_PropertyIndexScholarship = s_PropertyList.GetPropertyIndex( "Scholarship" );
			s_PropertyIndexScore = s_PropertyList.GetPropertyIndex( "Score" );
			s_PropertyIndexPKScore = s_PropertyList.GetPropertyIndex( "PKScore" );
			s_PropertyIndexMoney = s_PropertyList.GetPropertyIndex( "Money" );
			s_PropertyIndexGem = s_PropertyList.GetPropertyIndex( "Gem" );
			s_PropertyIndexNextEnergyGenerationTime = s_PropertyList.GetPropertyIndex( "NextEnergyGenerationTime" );
			s_PropertyIndexUserFlag = s_PropertyList.GetPropertyIndex( "UserFlag" );
			s_PropertyIndexAccountName = s_PropertyList.GetPropertyIndex( "AccountName" );
			s_PropertyIndexSNSUserID = s_PropertyList.GetPropertyIndex( "SNSUserID" );
		}

		/// <summary>
		/// The item's TableManager template picks the bag; a missing template or a type not below 6
		/// only logs a warning, and the item is not stored.
		/// </summary>
		public void AddItem( ItemEntity pItemEntity )
		{
			ItemTemplate itemTemp = TableManager.GetItemTemplate( pItemEntity.ItemID );
			if( itemTemp != null && (int)itemTemp.Type < 6 )
			{
				EItemType type = (EItemType)( itemTemp.Type );
				// The count is checked after the add, so the bag becomes full when the 30th item
				// goes in, the most CheckAddItem lets a bag hold.
				m_ItemEntityes[type].Add( pItemEntity );
				if( m_ItemEntityes[type].Count >= 30 )
					m_BagsFull[type] = true;
			}
			else
				PeldevioDebug.Warning( "TownPlayerEntity", "AddItem: Fail." );
		}

		/// <summary>
		/// Mirrors AddItem. If the entity is not in the bag nothing is removed, yet the full flag
		/// is still cleared whenever the bag holds 30 or fewer entries.
		/// </summary>
		public void RemoveItem( ItemEntity pItemEntity )
		{
			ItemTemplate itemTemp = TableManager.GetItemTemplate( pItemEntity.ItemID );
			if( itemTemp != null && (int)itemTemp.Type < 6 )
			{
				EItemType type = (EItemType)( itemTemp.Type );
				m_ItemEntityes[type].Remove( pItemEntity );
				if( m_ItemEntityes[type].Count <= 30 )
					m_BagsFull[type] = false;
			}
			else
				PeldevioDebug.Warning( "TownPlayerEntity", "RemoveItem: Fail." );
		}

		/// <summary>
		/// Linear search through every bag in type order; returns the first entity whose ID.GetID()
		/// equals EntityID, or null if none does.
		/// </summary>
		public ItemEntity GetItemEntity( ulong EntityID )
		{
			for( EItemType EIT = EItemType.EIT_WEAPON; (int)EIT < 6; EIT++ )
				foreach( ItemEntity ent in m_ItemEntityes[EIT] )
					if( ent.ID.GetID() == EntityID )
						return ent;
			return null;
		}

		/// <summary>
		/// Returns whether adding Number of ItemID keeps its bag at 30 entries or fewer. Every
		/// entry in that bag counts, not only stacks of this item, plus the new stacks needed
		/// beyond the room left in existing ones.
		/// </summary>
		public bool CheckAddItem( ushort ItemID, ushort Number )
		{
			ItemTemplate itemTemp = TableManager.GetItemTemplate( ItemID );
			if( itemTemp == null )
			{
				PeldevioDebug.Warning( "TownPlayerEntity", "CheckAddItem: ItemTemplate is NULL." );
				return false;
			}
			EItemType eType = (EItemType)(itemTemp.Type);
			ushort nStackMax = (ushort)( itemTemp.Stack );
			ushort nCurrMaxNumber = 0;
			ushort nStackNum = 0;
			ushort nNeedStack = 0;
			// Totals the count held by existing stacks of this ItemID and how many such stacks
			// there are; their capacity is nStackNum * nStackMax.
			foreach( ItemEntity ent in m_ItemEntityes[eType] )
				if( ent.ItemID == ItemID )
				{
					nCurrMaxNumber += ent.Number;
					nStackNum++;
				}

			// Example: Stack 10, stacks holding 8 and 10, adding 5. Capacity 20 is less than 23,
			// so temp is 3; 3 / 10 gives 0 and the remainder adds 1, so nNeedStack is 1. If the
			// bag already holds 30 entries, 31 > 30 and the check fails.
			if( nStackNum * nStackMax < nCurrMaxNumber + Number )
			{
				ushort temp = (ushort)( nCurrMaxNumber + Number - nStackNum * nStackMax );
				if( temp > 0 )
				{
					// Another case: no existing stacks and 25 to add with Stack 10 gives temp 25,
					// which is two full stacks plus one more for the remainder of 5.
					nNeedStack += (ushort)( temp / nStackMax );
					if( temp % nStackMax > 0 )
						nNeedStack += 1;
				}
			}

			// When existing stacks have room, nNeedStack stays 0 and only the current entry count
			// decides.
			if( m_ItemEntityes[eType].Count + nNeedStack > 30 )
				return false;
			return true;
		}

		/// <summary>
		/// True as soon as any one bag is flagged full. Within this class only AddItem and
		/// RemoveItem change the flags.
		/// </summary>
		public bool GetBagsFull()
		{
			for( EItemType EIT = EItemType.EIT_WEAPON; (int)EIT < 6; EIT++ )
				if( m_BagsFull[EIT] )
					return true;
			return false;
		}

		public AchievementRecordEntity m_AchievementRecordEntity
		{
			set;
			get;
		}

		/// <summary>
		/// This method and the next two pass their argument straight to
		/// m_AchievementEntityContainer; this one returns its result unchanged.
		/// </summary>
		public bool AddAchievementEntity(AchievementEntity Ent)
		{
			return m_AchievementEntityContainer.AddBitSetEntity(Ent);
		}

		public void RemoveAchievementEntity(AchievementEntity Ent)
		{
			m_AchievementEntityContainer.RemoveBitSetEntity(Ent);
		}

		/// <summary>
		/// An achievement counts as complete when the container has the bit for AchievementID set.
		/// </summary>
		public bool IsAchievementComplete(ushort AchievementID)
		{
			return m_AchievementEntityContainer.HasBitSet(AchievementID);
		}

		
	}
}
