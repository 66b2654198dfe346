/*
 * Indexes the level table into lookups by map, by subject and by adventure type, and answers the
 * level-select screen's questions about which maps and levels exist and which are open right now.
 * OnInit clears state and runs ParserLevelTable, which turns each table row into one cached
 * ItemTemplateParameter and files each new map into category lists by map-ID range through
 * Classification. The four Get…LevelCount queries rebuild their filtered lists through
 * AddDataToArray, which runs SetLevelState and CheckCondition on every level against GetDateTime
 * and the town player entity. Separately, OnUpdate must be called every frame to find the town
 * component and player and to keep a local countdown to the next energy point, resynced from the
 * player's NextEnergyGenerationTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peldevio.Fsm;
using Peldevio.IO;
using Peldevio.ReferenceCounted;
using EntityLibrary;
using ElementVisualComponents;
using ClientComponents;
using ClientEvents;
using DataType = ElementVisualComponents.NetworkIo.DataType;
using Write = ElementVisualComponents.NetworkIo.Write;

namespace LevelSelect
{
	/// <summary>
	/// One shared instance, reached through GetInstance, holds all state. Callers must run OnInit
	/// before any level query, because the level lookups read only the dictionaries that
	/// ParserLevelTable fills.
	/// </summary>
	public class LevelSelectSystem
	{
		public int CurrentEventType = 0;
		
		private const string LOG_SCOPE = "LevelSelectSystem ";
		/// <summary>
		/// Gates only the verbose trace logs. Error and Warning calls print regardless, and so do
		/// the Log calls in OnUpdateTownPlayerEntityEnergy and GetSubjectLVItemData.
		/// </summary>
		private bool m_ShowLog = false;

		/// <summary>
		/// Created lazily by GetInstance on first use. OnRelease does not clear it, so the same
		/// object and its parsed tables survive a release.
		/// </summary>
		private static LevelSelectSystem m_Instance = null;
		
		/// <summary>
		/// Every map-ID range below is inclusive at both ends, and Classification tests a MapID
		/// against them. The whole subject block 101..1099 is split into hundreds, so IDs ending in
		/// 00, such as 200, fall between the sub-ranges.
		/// </summary>
		private const uint m_SubjectUpperBoundary	= 1099;
		private const uint m_SubjectLowerBoundary	= 101;
		
		/// <summary>
		/// Adventure ranges sit above the subject block: 1101..1199 funny, 1201..1299 current
		/// event, 1301..1399 verification and 1401..1599 activity. An ID such as 1100, 1200 or 1600
		/// matches none of them.
		/// </summary>
		private const uint m_CurrectEventUpperBoundary  = 1299;
		private const uint m_CurrectEventLowerBoundary  = 1201;
		
		private const uint m_FiunnyUpperBoundary		= 1199;
		private const uint m_FiunnyLowerBoundary		= 1101;
		
		private const uint m_VerificationUpper_Boundary	= 1399;
		private const uint m_VerificationLower_Boundary	= 1301;
		
		private const uint m_ActivityUpperBoundary		= 1599;
        private const uint m_ActivityLowerBoundary		= 1401;
		
		private const uint m_ActivityWeekUpper_Boundary		= 1499;
        private const uint m_ActivityWeekLower_Boundary		= 1401;
		
		private const uint m_ActivityConditionUpper_Boundary	= 1599;
        private const uint m_ActivityConditionLower_Boundary	= 1501;
		
		/// <summary>
		/// Per-subject sub-ranges, tested in this order inside the 101..1099 block by
		/// Classification.
		/// </summary>
		private const uint m_LiteratureUpperBoundary	= 199;
        private const uint m_LiteratureLowerBoundary	= 101;
		
		private const uint m_MathematicsUpperBoundary	= 299;
        private const uint m_MathematicsLowerBoundary	= 201;
		
		private const uint m_ScienceUpperBoundary		= 399;
        private const uint m_ScienceLowerBoundary		= 301;
		
		private const uint m_HistoryUpperBoundary		= 499;
        private const uint m_HistoryLowerBoundary		= 401;
		
		private const uint m_GeographyUpperBoundary		= 599;
        private const uint m_GeographyLowerBoundary		= 501;
		
		private const uint m_Other_1_UpperBoundary			= 699;
        private const uint m_Other_1_LowerBoundary			= 601;
		
		private const uint m_Other_2_UpperBoundary			= 799;
        private const uint m_Other_2_LowerBoundary			= 701;
		
		private const uint m_Other_3_UpperBoundary			= 899;
        private const uint m_Other_3_LowerBoundary			= 801;
		
		private const uint m_Other_4_UpperBoundary			= 999;
        private const uint m_Other_4_LowerBoundary			= 901;
		
		private const uint m_Other_5_UpperBoundary			= 1099;
        private const uint m_Other_5_LowerBoundary			= 1001;
		
		/// <summary>
		/// Asks OnUpdate to recompute the countdown from the player's NextEnergyGenerationTime on
		/// its next pass. It is set by the energy-change handler and by OnUpdate itself when the
		/// countdown reaches zero while energy is below max.
		/// </summary>
		private bool 				m_bResetNextEnergyGenerationTimeRequestion	= false;
		/// <summary>
		/// Seconds until the next energy point. It is counted down locally by frame time and held
		/// at 0 when energy is full.
		/// </summary>
		private float 				m_NextEnergyGenerationTimeTimer				= 0.0f;
		/// <summary>
		/// Resolved lazily by OnUpdate and cleared by OnRelease. OnRelease also unhooks the energy
		/// event from the component held here.
		/// </summary>
		private TownComponent 		m_TownComponent 		= null;
		private TownPlayerEntity 	m_TownPlayerEntity 		= null;
		
		/// <summary>
		/// MapID, then LevelID, to the single template built for that pair. Every lookup hands out
		/// this same instance, so state written onto it persists.
		/// </summary>
		private Dictionary< uint , Dictionary< uint , ItemTemplateParameter > > 	m_LevelDataDictionary	= new Dictionary< uint , Dictionary< uint , ItemTemplateParameter > >();
		/// <summary>
		/// MapID to its LevelIDs in table-row order. The index into this list is the "Number" taken
		/// by GetLevelID, GetLevelData and SetLevelState.
		/// </summary>
		private Dictionary< uint , ArrayList > 										m_LevelList				= new Dictionary< uint , ArrayList >();
		
		/// <summary>
		/// Subject to map IDs, filled only for subjects that had at least one map in the table.
		/// </summary>
		private Dictionary< ESubjecType , ArrayList > 			m_SubjectType				= new Dictionary< ESubjecType , ArrayList >();
		/// <summary>
		/// Adventure type to map IDs. Subject maps also appear here under EAT_SUBJECT.
		/// </summary>
		private Dictionary< EAdventureType , ArrayList > 		m_AdventureTypeList			= new Dictionary< EAdventureType , ArrayList >();
		/// <summary>
		/// These four lists hold the LevelParameter results of the latest AddDataToArray call for
		/// their type, and they are rebuilt by the matching Get…LevelCount call.
		/// </summary>
		private ArrayList 						m_FunnyArrayList 			= new ArrayList();
		private ArrayList 						m_CurrentEventArrayList		= new ArrayList();
		private ArrayList 						m_ActivityArrayList 		= new ArrayList();
		private ArrayList 						m_VerificationArrayList 	= new ArrayList();
		
		//TimeSpan
		private TimeSpan m_TimeSpan = new TimeSpan();
		
		//玩家基本信息
		private CharacterParameter m_CharacterParameter = new CharacterParameter();
		
		public bool m_SelectGameRequest = true;
        public LevelSelectSystem()
		{

		}
		
		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static LevelSelectSystem GetInstance()
		{
			if( m_Instance == null )
			{
				m_Instance = new LevelSelectSystem();
			}
				
			return m_Instance;
		}
		
		public void OnInit()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "OnInit" );
			
			// Releasing first drops any old component subscription and timer before the tables are
			// rebuilt. The bool from ParserLevelTable is ignored, so an empty table leaves every
			// container empty instead of failing here.
			OnRelease();
			
			ParserLevelTable();
		}
		
		/// <summary>
		/// Undoes what OnUpdate set up: it removes the energy handler so the old component no
		/// longer calls into this object, and zeroes the countdown. Cached level data stays in
		/// place; only ParserLevelTable clears it.
		/// </summary>
		public void OnRelease()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "OnRelease" );
			
			if( m_TownComponent != null )
			{
				m_TownComponent.OnUpdateTownPlayerEntityEnergy -= OnUpdateTownPlayerEntityEnergy;
			}
			
			m_bResetNextEnergyGenerationTimeRequestion	= false;
			m_NextEnergyGenerationTimeTimer				= 0.0f;
			
			m_TownComponent 		= null;
			m_TownPlayerEntity 		= null;
			
			m_SelectGameRequest 	= true;
		}
		
		/// <summary>
		/// Three stages run each frame. First it finds the town component and player entity, then
		/// it resyncs or decrements the energy countdown, then it decides whether the next frame
		/// needs a resync.
		/// </summary>
		public void OnUpdate()
		{
			if( m_TownComponent == null )
			{
				// Retried every frame until the client provides the component. The handler is
				// added only on the frame the component is first found.
				m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>( (int)EClientComponentID.ECCID_TOWN );
				if( m_TownComponent != null )
				{
					m_TownComponent.OnUpdateTownPlayerEntityEnergy += OnUpdateTownPlayerEntityEnergy;
				}
			}
			
			if( m_TownPlayerEntity == null )
			{
				if( m_TownComponent != null )
				{
					Peldevio.Entity entity = m_TownComponent.GetPlayerEntity();
					if( entity != null )
					{
						TownPlayerEntity townPlayerEntity = entity.CastTo<TownPlayerEntity>();
						
						if( townPlayerEntity != null )
						{
							m_TownPlayerEntity = townPlayerEntity;
			
							// A player who already lacks energy when first found gets a resync at
							// once, instead of waiting for the next energy-change event.
							if( m_TownPlayerEntity.Energy < m_TownPlayerEntity.MaxEnergy )
							{
								OnUpdateTownPlayerEntityEnergy();
							}
						}
						else
						{
							Peldevio.PeldevioDebug.Error( LOG_SCOPE , "OnUpdate, m_TownPlayerEntity == null" );
						}
					}
				}
			}
			
			//实时更新计时器
			if( m_bResetNextEnergyGenerationTimeRequestion == true )
			{
				// NextEnergyGenerationTime is read as seconds after 1970-01-01 and compared with
				// GetDateTime. For example, if it lands 90 s after the adjusted now, the timer
				// becomes 90. A time already past gives a negative value, which the next pass
				// clamps to 0.
				DateTime dtStart = new DateTime( 1970 , 1 , 1 ).AddSeconds( m_TownPlayerEntity.NextEnergyGenerationTime );
				m_NextEnergyGenerationTimeTimer = (float)(dtStart - GetDateTime()).TotalSeconds;
				
				m_bResetNextEnergyGenerationTimeRequestion = false;
				
			}
			else
			{
				// Counts down by the frame's deltaTime and clamps at zero, so a negative value
				// never survives into a later frame.
				if( m_NextEnergyGenerationTimeTimer > 0.0f )
				{
					m_NextEnergyGenerationTimeTimer -= UnityEngine.Time.deltaTime;
				}
				if( m_NextEnergyGenerationTimeTimer <= 0.0f )
				{
					m_NextEnergyGenerationTimeTimer = 0.0f;
				}
			}
			
			//计时器赋值
			if( m_TownPlayerEntity != null )
			{
				// Full energy pins the timer at 0. Below max, a timer at 0 raises the resync flag,
				// which takes effect on the next call because the flag is read earlier in the
				// method. This carries the countdown from one energy point to the next.
				if( m_TownPlayerEntity.Energy == m_TownPlayerEntity.MaxEnergy )
				{
					m_NextEnergyGenerationTimeTimer = 0.0f;
				}
				else if( m_NextEnergyGenerationTimeTimer == 0.0f )
				{
					m_bResetNextEnergyGenerationTimeRequestion = true;
				}
			}
		}
		
		//--------------------------------------------------------------
		// Function: TownComponent.OnUpdateTownPlayerEntity
		// Desc    : 体力值改变时， 请求体力时间更新值
		//--------------------------------------------------------------
		private void	OnUpdateTownPlayerEntityEnergy()
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "OnUpdateTownPlayerEntity" );
			
			// Ignored until OnUpdate has found the player entity. That first sighting requests its
			// own resync if energy is below max.
			if( m_TownPlayerEntity == null )
			{
				Peldevio.PeldevioDebug.Warning( LOG_SCOPE , "OnUpdateTownPlayerEntity, m_TownPlayerEntity == null" );
				
				return;
			}

			m_bResetNextEnergyGenerationTimeRequestion = true;
		}
		
		/// <summary>
		/// Seconds left as kept by OnUpdate. It reads 0 when energy is full or before the first
		/// resync.
		/// </summary>
		public float GetNextEnergyGenerationTime()
		{
			return m_NextEnergyGenerationTimeTimer;
		}
		
		public CharacterParameter GetPlayerInfo()
		{
			return m_CharacterParameter;
		}
		
		/// <summary>
		/// Stores the reference as given, so later changes to the passed object show through
		/// GetPlayerInfo.
		/// </summary>
		public void SetPlayerInfo( CharacterParameter myCharacterParameter )
		{
			m_CharacterParameter = myCharacterParameter;
		}
		
		/// <summary>
		/// Selection state kept for callers. None of the methods in this class read or write these
		/// properties.
		/// </summary>
		public EAdventureType AdventureType{ get; set; }
		
		public ESubjecType SubjectType{ get; set; }
		
		public uint SubjectLV{ get; set; }
		
		public uint MapID{ get; set; }
		
		public uint LevelID{ get; set; }
		
		public uint LevelDifficulty{ get; set; }
		
		#region SubjectLV
		/// <summary>
		/// Counts the maps filed under the subject. Only subjects with at least one map in the
		/// table are keys, so a listed subject with no maps throws KeyNotFoundException from the
		/// indexer. Enum values not listed log an error and return 0.
		/// </summary>
		public int GetSubjectLVCount( ESubjecType myESubjectype )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetSubjectLVCount, ESubjectype:" + myESubjectype.ToString() + "" );
			
			int Count = 0;
			
			switch( myESubjectype )
			{
				case ESubjecType.EST_LITERATURE:
					Count = m_SubjectType[ ESubjecType.EST_LITERATURE ].Count;
					break;
				
				case ESubjecType.EST_MATHEMATICS:
					Count = m_SubjectType[ ESubjecType.EST_MATHEMATICS ].Count;
					break;
				
				case ESubjecType.EST_SCIENCE:
					Count = m_SubjectType[ ESubjecType.EST_SCIENCE ].Count;
					break;
				
				case ESubjecType.EST_GEOGRAPHY:
					Count = m_SubjectType[ ESubjecType.EST_GEOGRAPHY ].Count;
					break;
				
				case ESubjecType.EST_HISTORY:
					Count = m_SubjectType[ ESubjecType.EST_HISTORY ].Count;
					break;
				
				case ESubjecType.ELSUT_CULTURE:
					Count = m_SubjectType[ ESubjecType.ELSUT_CULTURE ].Count;
					break;
				
				case ESubjecType.ELSUT_OTHER_2_SUBJECT:
					Count = m_SubjectType[ ESubjecType.ELSUT_OTHER_2_SUBJECT ].Count;
					break;
				
				case ESubjecType.ELSUT_OTHER_3_SUBJECT:
					Count = m_SubjectType[ ESubjecType.ELSUT_OTHER_3_SUBJECT ].Count;
					break;
				
				case ESubjecType.ELSUT_OTHER_4_SUBJECT:
					Count = m_SubjectType[ ESubjecType.ELSUT_OTHER_4_SUBJECT ].Count;
					break;
				
				case ESubjecType.ELSUT_OTHER_5_SUBJECT:
					Count = m_SubjectType[ ESubjecType.ELSUT_OTHER_5_SUBJECT ].Count;
					break;
				
				default:
					Peldevio.PeldevioDebug.Error( LOG_SCOPE , myESubjectype + " is not exist" );
					break;	
			}
			
			return Count;
		}
		
		/// <summary>
		/// Number picks a map within the subject. It returns an empty string, not null, when the
		/// subject, its map list or that map's first level is missing.
		/// </summary>
		public string GetSubjectLVData( ESubjecType myESubjectype , int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetSubjectLVData, ESubjecType:" + myESubjectype + ", Number:" + Number );
			
			string mapName = string.Empty;
			
			ArrayList _ArrayList;
			if( m_SubjectType.TryGetValue( myESubjectype , out _ArrayList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , myESubjectype.ToString() + " is not exist in m_SubjectType" );
				return mapName;
			}
			
			if( _ArrayList.Count.Equals( 0 ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ArrayList.Count.Equals(0)" );
				return mapName;
			}
			
			// The map name is taken from the first level of the chosen map. Number must be below
			// the list count, or the ArrayList indexer throws.
			ItemTemplateParameter _ItemTemplateParameter = GetLevelData( (uint)_ArrayList[Number] , 0 );
			if( _ItemTemplateParameter == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ItemTemplateParameter == null" );
				return mapName;
			}
			
			return _ItemTemplateParameter.MapName;
		}
		
		/// <summary>
		/// Number picks a map within the subject. The level returned is the one whose LevelID
		/// equals the map's level count, so for levels 1, 2, 3 it returns level 3. A map with
		/// LevelIDs 10 and 11 would look up LevelID 2 and get null.
		/// </summary>
		public ItemTemplateParameter GetSubjectLVItemData( ESubjecType myESubjectype , int Number )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetSubjectLVItemData, ESubjecType:" + myESubjectype + ", Number:" + Number );
			
			ArrayList _MapIDArrayList;
			if( m_SubjectType.TryGetValue( myESubjectype , out _MapIDArrayList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , myESubjectype.ToString() + " is not exist in m_SubjectType" );
				return null;
			}
			
			if( _MapIDArrayList.Count.Equals( 0 ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_MapIDArrayList.Count.Equals(0)" );
				return null;
			}
			
			ArrayList _LevelIDArrayList;
			if( m_LevelList.TryGetValue( (uint)_MapIDArrayList[Number] , out _LevelIDArrayList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , myESubjectype.ToString() + " is not exist in m_SubjectType" );
				return null;
			}
			
			if( _LevelIDArrayList.Count.Equals( 0 ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelIDArrayList.Count.Equals(0)" );
				return null;
			}
			
			ItemTemplateParameter _ItemTemplateParameter = GetItemTemplateData( (uint)_MapIDArrayList[Number] , (uint)_LevelIDArrayList.Count );
			if( _ItemTemplateParameter == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ItemTemplateParameter == null" );
				return null;
			}
			
			return _ItemTemplateParameter;
		}
		
		/// <summary>
		/// Returns 0 when the subject or its list is missing. A Number at or past the count throws
		/// from the ArrayList indexer.
		/// </summary>
		public uint GetSubjectLVMapID( ESubjecType myESubjectype , int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetSubjectLVMapID, ESubjecType:" + myESubjectype + ", Number:" + Number );
			
			uint mapID = 0;
			
			ArrayList _ArrayList;
			if( m_SubjectType.TryGetValue( myESubjectype , out _ArrayList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , myESubjectype.ToString() + " is not exist in m_SubjectType" );
				return mapID;
			}
			
			if( _ArrayList.Count.Equals( 0 ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ArrayList.Count.Equals(0)" );
				return mapID;
			}
			
			return (uint)_ArrayList[Number];
		}
		
		/// <summary>
		/// Thin wrappers over the per-map lookups, meant for a map ID taken from GetSubjectLVMapID.
		/// Number is a position in the map's level list.
		/// </summary>
		public int GetSubjectLevelLVCount( uint MapID )
		{	
			return GetLevelsCount( MapID );
		}
		
		public ItemTemplateParameter GetSubjectLevelLVData( uint MapID , int Number )
		{
			return GetLevelData( MapID , Number );
		}
		#endregion
		
		#region Funny
		/// <summary>
		/// Rebuilds m_FunnyArrayList on every call, so the count reflects the clock and player
		/// state at this moment. GetFunnyLevelData indexes the list from the latest call, so call
		/// this first and stay below the count it returned.
		/// </summary>
		public int GetFunnyLevelCount()
		{
			SetFunnyMap();
			
			return m_FunnyArrayList.Count;
		}
		
		public ItemTemplateParameter GetFunnyLevelData( int Number )
		{
			// Entries are always LevelParameter objects added by AddDataToArray, so the cast
			// holds. A Number out of range throws.
			LevelParameter _LevelParameter = (LevelParameter)m_FunnyArrayList[Number];
			if( _LevelParameter == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelParameter == null" );
				return null;
			}
			
			ItemTemplateParameter _ItemTemplateParameter = GetItemTemplateData( _LevelParameter.MapID , _LevelParameter.LevelID );
			return _ItemTemplateParameter;
		}
		
		private void SetFunnyMap()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetFunnyMap" );
			
			AddDataToArray( m_FunnyArrayList , EAdventureType.EAT_FUNNY );
		}
		#endregion
		
		#region 
		/// <summary>
		/// Works like GetSubjectLVMapID but over adventure-type lists, and returns 0 when the type
		/// or its list is missing.
		/// </summary>
		public uint GeAdventureTypeMapID( EAdventureType myEAdventureType , int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GeAdventureTypeMapID, EAdventureType:" + myEAdventureType + ", Number:" + Number );
			
			uint mapID = 0;
			
			ArrayList _ArrayList;
			if( m_AdventureTypeList.TryGetValue( myEAdventureType , out _ArrayList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , myEAdventureType.ToString() + " is not exist in m_SubjectType" );
				return mapID;
			}
			
			if( _ArrayList.Count.Equals( 0 ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ArrayList.Count.Equals(0)" );
				return mapID;
			}
			
			return (uint)_ArrayList[Number];
		}
		
		/// <summary>
		/// Uses the indexer, so a type with no maps in the table throws KeyNotFoundException
		/// instead of returning 0.
		/// </summary>
		public int GetAdventureTypeListMapCount( EAdventureType myEAdventureType )
		{
			return m_AdventureTypeList[ myEAdventureType ].Count;
		}
		
		/// <summary>
		/// Follows the same rule as GetSubjectLVItemData: the level fetched is the one whose
		/// LevelID equals the chosen map's level count, and null comes back if no such level
		/// exists.
		/// </summary>
		public ItemTemplateParameter GetAdventureTypeItemData( EAdventureType myEAdventureType , int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetAdventureTypeItemData, EAdventureType:" + myEAdventureType + ", Number:" + Number );
			
			ArrayList _MapIDArrayList;
			if( m_AdventureTypeList.TryGetValue( myEAdventureType , out _MapIDArrayList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , myEAdventureType.ToString() + " is not exist in m_AdventureTypeList" );
				return null;
			}
			
			if( _MapIDArrayList.Count.Equals( 0 ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_MapIDArrayList.Count.Equals(0)" );
				return null;
			}

			ArrayList _LevelIDArrayList;
			if( m_LevelList.TryGetValue( (uint)_MapIDArrayList[Number] , out _LevelIDArrayList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , myEAdventureType.ToString() + " is not exist in m_SubjectType" );
				return null;
			}
			
			if( _LevelIDArrayList.Count.Equals( 0 ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelIDArrayList.Count.Equals(0)" );
				return null;
			}
			
			ItemTemplateParameter _ItemTemplateParameter = GetItemTemplateData( (uint)_MapIDArrayList[Number] , (uint)_LevelIDArrayList.Count );
			if( _ItemTemplateParameter == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ItemTemplateParameter == null" );
				return null;
			}
			
			return _ItemTemplateParameter;
		}
		
		#endregion
		
		#region CurrentEvent
		/// <summary>
		/// Uses the same rebuild-then-index contract as the funny pair. GetCurrentEventLevelData
		/// reads the list filled by the most recent call here.
		/// </summary>
		public int GetCurrentEventLevelCount()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetCurrentEventLevelCount" );
			
			SetCurrentEventMap();
			
			return m_CurrentEventArrayList.Count;
		}
		
		public ItemTemplateParameter GetCurrentEventLevelData( int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetCurrentEventLevelData" );
			
			LevelParameter _LevelParameter = (LevelParameter)m_CurrentEventArrayList[Number];
			if( _LevelParameter == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelParameter == null" );
				return null;
			}
			
			ItemTemplateParameter _ItemTemplateParameter = GetItemTemplateData( _LevelParameter.MapID , _LevelParameter.LevelID );
			return _ItemTemplateParameter;
		}
		
		private void SetCurrentEventMap()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetCurrentEventMap" );
			
			AddDataToArray( m_CurrentEventArrayList , EAdventureType.EAT_CURRENT_EVENT );
		}
		#endregion
		
		#region Activity
		/// <summary>
		/// Rebuilds the activity list; GetActivityLevelData must index within the count returned by
		/// the latest call.
		/// </summary>
		public int GetActivityLevelCount()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetActivityLevelCount" );
			
			SetActivityMap();
			
			return m_ActivityArrayList.Count;
		}
		
		public ItemTemplateParameter GetActivityLevelData( int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetActivityLevelData" );
			
			LevelParameter _LevelParameter = (LevelParameter)m_ActivityArrayList[Number];
			if( _LevelParameter == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelParameter == null" );
				return null;
			}
			
			ItemTemplateParameter _ItemTemplateParameter = GetItemTemplateData( _LevelParameter.MapID , _LevelParameter.LevelID );
			return _ItemTemplateParameter;
		}
		
		private void SetActivityMap()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetActivityMap" );
			
			AddDataToArray( m_ActivityArrayList , EAdventureType.EAT_ACTIVITY );
		}
		#endregion
		
		#region Verification
		/// <summary>
		/// Rebuilds the verification list; GetVerificationLevelData must index within the count
		/// returned by the latest call.
		/// </summary>
		public int GetVerificationLevelCount()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetVerificationLevelCount" );
			
			SetVerificationMap();
			
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetVerificationLevelCount, Count:" + m_VerificationArrayList.Count.ToString() );
			
			return m_VerificationArrayList.Count;
		}
		
		public ItemTemplateParameter GetVerificationLevelData( int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetVerificationLevelData" );
			
			LevelParameter _LevelParameter = (LevelParameter)m_VerificationArrayList[Number];
			if( _LevelParameter == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelParameter == null" );
				return null;
			}
			
			ItemTemplateParameter _ItemTemplateParameter = GetItemTemplateData( _LevelParameter.MapID , _LevelParameter.LevelID );
			return _ItemTemplateParameter;
		}
		
		private void SetVerificationMap()
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetVerificationMap" );
			
			AddDataToArray( m_VerificationArrayList , EAdventureType.EAT_VERIFICATION );
		}
		#endregion
				
		#region Levels
		/// <summary>
		/// Returns 0 for a map the table never named, rather than an error.
		/// </summary>
		public int GetLevelsCount( uint MapID )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetLevelsCount" );
			
			int Count = 0;
			ArrayList _ArrayList;
			if( m_LevelList.TryGetValue( MapID , out _ArrayList ) )
			{
				Count = _ArrayList.Count;
			}
			
			return Count;
		}

		/// <summary>
		/// Number is a position in the map's level list, not a LevelID. The state is written onto
		/// the cached template, so every later lookup of that level sees it. Returns false when the
		/// map or position is unknown.
		/// </summary>
		public bool SetLevelState( uint MapID , int Number , ELevelStateType myELevelStateType )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetLevelState, MapID:" + MapID + ", Number:" + Number + ", ELevelStateType:" + myELevelStateType.ToString() );
			
			ItemTemplateParameter _ItemTemplateParameter = GetLevelData( MapID , Number );
			if( _ItemTemplateParameter == null )
			{
				return false;
			}
			
			_ItemTemplateParameter.LevelState = myELevelStateType;
			
			return true;
		}
		
		/// <summary>
		/// Derives state from CompleteAchievementID. A value of 0 means the level has no clearing
		/// achievement, so it stays NEW. Otherwise the level is CLEAR once the player has that
		/// achievement and NEW before. Nothing changes until OnUpdate has found the player entity.
		/// </summary>
		public void	SetLevelState( ItemTemplateParameter ItemData )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetLevelState, EPeriodMode:" + ItemData.PeriodMode.ToString() );
			
			if( m_TownPlayerEntity == null )
			{
				return;
			}
			
			ELevelStateType ELevelStateType = ELevelStateType.ELST_NONE;
			
			if( ItemData.CompleteAchievementID.Equals( 0 ) == true )
			{
				ELevelStateType = ELevelStateType.ELST_NEW;
			}
			else
			{
				// The ID is narrowed to ushort for the achievement query.
				if( m_TownPlayerEntity.IsAchievementComplete( (ushort)ItemData.CompleteAchievementID ) == true )
				{
					if( m_ShowLog == true )
					Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetLevelState, CompleteAchievementID:" + ItemData.CompleteAchievementID.ToString() );
					
					ELevelStateType = ELevelStateType.ELST_CLEAR;
				}
				else
				{
					ELevelStateType = ELevelStateType.ELST_NEW;
				}
			}
			
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetLevelState, LevelState:" + ELevelStateType );
			
			ItemData.LevelState = ELevelStateType;
		}
		
		/// <summary>
		/// Forces the given state whatever the achievements say, but still only once the player
		/// entity is known.
		/// </summary>
		public void	SetLevelState( ItemTemplateParameter ItemData , ELevelStateType myELevelStateType )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetLevelState, EPeriodMode:" + ItemData.PeriodMode.ToString() + ", myELevelStateType:" + myELevelStateType.ToString() );
			
			if( m_TownPlayerEntity == null )
			{
				return;
			}
			
			//Force For New LevelState
			ItemData.LevelState = myELevelStateType;
			
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetLevelState, LevelState:" + myELevelStateType );
		}
		
		/// <summary>
		/// Turns a position into a LevelID and looks it up. Because GetLevelID signals failure with
		/// 0, a level whose ID is 0 cannot be fetched through here.
		/// </summary>
		public ItemTemplateParameter	GetLevelData( uint MapID , int Number )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetLevelData, MapID:" + MapID + ", Number:" + Number );
			
			uint levelID = GetLevelID( MapID , Number );
			if( levelID.Equals(0) == true )
			{
				return null;
			}
			
			return GetItemTemplateData( MapID , levelID );
		}
		#endregion
		

		
		//Check The Item
		public bool	CheckCondition( ItemTemplateParameter ItemData )
		{
			// Decides whether the level is open now from its PeriodMode, writes Countdown for open
			// timed modes, and then recomputes LevelState. It mutates the cached template, so
			// StartTime, EndTime and Countdown persist between calls.
			DateTime Timer = GetDateTime();
			
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, EPeriodMode:" + ItemData.PeriodMode.ToString() );
			
			bool Result = false;
			
			switch( ItemData.PeriodMode)
			{
				case EPeriodMode.EPM_ALWAYS:
					Result = true;
					break;
				case EPeriodMode.EPM_DAILY:
					// Daily windows keep only the hour from the table and move it to today's date.
					// The hour test is inclusive at both ends, so start 9 and end 18 admits 9:00
					// through 18:59. At 14:30 the countdown is 18:00 minus 14:30, which is 3 h 30
					// min.
					ItemData.StartTime = new DateTime( Timer.Year, Timer.Month, Timer.Day, ItemData.StartTime.Hour, 0, 0);
					ItemData.EndTime = new DateTime( Timer.Year, Timer.Month, Timer.Day, ItemData.EndTime.Hour, 0, 0);
					
					if( ItemData.StartTime.Hour <= Timer.Hour
					 && ItemData.EndTime.Hour >= Timer.Hour )
					{
						Result = true;
						ItemData.Countdown = ItemData.EndTime - Timer;
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, ItemData.EndTime:" + ItemData.EndTime );
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Timer:" + Timer );
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Countdown:" + ItemData.Countdown );
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Countdown.TotalDays:" + ItemData.Countdown.TotalDays );
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Countdown.TotalHours:" + ItemData.Countdown.TotalHours );
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Countdown.TotalMinutes:" + ItemData.Countdown.TotalMinutes );
					}
					
					if( m_ShowLog == true )
					Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Timer.Hour" + Timer.Hour.ToString() + ",StartTime.Hour:" + ItemData.StartTime.Hour + ", EndTime.Hour:" + ItemData.EndTime.Hour );
					break;
				case EPeriodMode.EPM_PERIOD:
					
					int SubYear = Timer.Year - ItemData.StartTime.Year;
					if( SubYear.Equals(0) == false ) 
					{
						ItemData.StartTime.AddHours( SubYear );
					}
					int SubEndYear = Timer.Year - ItemData.EndTime.Year;
					if( SubEndYear.Equals(0) == false ) 
					{
						ItemData.StartTime.AddHours( SubEndYear );
					}
					
					// Open when StartTime <= now <= EndTime, with both built in the year the table
					// was parsed. For a window from 1 March 0:00 to 31 March 23:00 and now at 10
					// March 12:00, both comparisons are non-negative and Countdown is 21 days 11
					// hours.
					int StartCompareResult 	= DateTime.Compare( Timer, ItemData.StartTime );
					int EndCompareResult 	= DateTime.Compare( ItemData.EndTime, Timer );
					
					if( StartCompareResult < 0 || EndCompareResult < 0 )
					{
						Result = false;
					}
					else
					{
						Result = true;
						ItemData.Countdown = ItemData.EndTime - Timer;
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Countdown:" + ItemData.Countdown );
					}
					
					if( m_ShowLog == true )
					Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, StartTime:" + ItemData.StartTime.ToString() );
					
					if( m_ShowLog == true )
					Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, EndTime:" + ItemData.EndTime.ToString() );
					
					
					if( m_ShowLog == true )
					Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, NowTime:" + Timer.ToString() );
					
					break;
				case EPeriodMode.EPM_WEEKLY:
					// Open for the whole of the matching weekday. Countdown runs to 23:59:59
					// today, so at 20:00 it is 3 h 59 min 59 s.
					if( ItemData.DayOfWeek.Equals( Timer.DayOfWeek ) )
					{
						Result                 = true;
						
						DateTime EndTime = new DateTime( Timer.Year, Timer.Month, Timer.Day, 23, 59, 59 );
						ItemData.Countdown     = EndTime - Timer;
						
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, Countdown:" + ItemData.Countdown );
					}
					if( m_ShowLog == true )
					Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, ItemData.DayOfWeek:" + ItemData.DayOfWeek.ToString() + ", Timer.DayOfWeek:" + Timer.DayOfWeek.ToString() );
					break;
				
				case EPeriodMode.EPM_CONDITION:
					
					// Needs the player entity. The level is open when the player's level is at
					// least MinLevel and AchievementID is 0 or already completed. With no entity
					// it stays closed and logs an error.
					if( m_TownPlayerEntity != null )
					{
						if( m_ShowLog == true )
						Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, ItemData.MinLevel:" + ItemData.MinLevel + ", m_TownPlayerEntity.Level:" + m_TownPlayerEntity.Level );
						
						if( ItemData.MinLevel <= m_TownPlayerEntity.Level)
						{
							if( ItemData.AchievementID.Equals( 0 ) )
							{
								Result = true;
							}
							else
							{
								if( m_TownPlayerEntity.IsAchievementComplete( (ushort)ItemData.AchievementID) == true )
								{
									Result = true;
								}
								else
								{
									if( m_ShowLog == true )
									Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CheckCondition, IsAchievementComplete(" + ItemData.AchievementID + ") == false" );
								}
							}
						}
					}
					else
					{
						Peldevio.PeldevioDebug.Error( LOG_SCOPE , "CheckCondition, m_TownPlayerEntity == null" );
					}
					break;
				// Any other mode, including EPM_NONE, is closed.
				default:
					Peldevio.PeldevioDebug.Error( LOG_SCOPE , EPeriodMode.EPM_NONE.ToString() );
					break;
			}

			// Runs whatever the result, so the template also carries a fresh LevelState when this
			// returns.
			SetLevelState( ItemData );
			return Result;
		}
		
		public void SetTimeSpan( TimeSpan myTimeSpan )
		{
			m_TimeSpan = myTimeSpan;
		}

		/// <summary>
		/// Local clock shifted by the client's DeltaLocalTime in seconds; with DeltaLocalTime of
		/// -30 it reads 30 s behind DateTime.Now. Every period check and the energy countdown use
		/// this clock.
		/// </summary>
		public DateTime GetDateTime()
		{
			return DateTime.Now.AddSeconds( Game.GetInstance().GetGameClient().DeltaLocalTime );
		}

        /// <summary>
        /// Clears the target list and refills it with one LevelParameter per level that is still
        /// NEW and passes CheckCondition, in map-list order and then level-list order. The type
        /// must have at least one map, or the m_AdventureTypeList indexer throws.
        /// </summary>
        public void AddDataToArray( ArrayList myArrayList , EAdventureType myEAdventureType )
        {
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "AddDataToArray" );
			
			myArrayList.Clear();
			
			ArrayList _MapIDList = m_AdventureTypeList[ myEAdventureType ];
			
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "_MapIDList.Count:" + _MapIDList.Count + ", myEAdventureType:" + myEAdventureType.ToString());
			
			foreach( uint mapID in _MapIDList )
			{
				// Each map in an adventure list also has a level list, because every kept table
				// row adds to both containers.
				ArrayList _LevelList = m_LevelList[ mapID ];
				
				if( m_ShowLog == true )
				Peldevio.PeldevioDebug.Log( LOG_SCOPE , "_LevelList.Count:" + _LevelList.Count );
				
				if( _LevelList == null )
				{
					Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelList == null mapID:" + mapID );
					continue;
				}
				
				foreach( uint levelID in _LevelList )
				{
					ItemTemplateParameter temporaryData = GetItemTemplateData( mapID , levelID );
					if( temporaryData == null )
					{
						Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_LevelList == null mapID:" + mapID );
						continue;
					}
					// The state is refreshed before the filter, so a level cleared since the last
					// rebuild drops out without a period check.
					SetLevelState( temporaryData );

					if( temporaryData.LevelState != ELevelStateType.ELST_NEW )
					{
						continue;
					}
					
					bool CheckResult = CheckCondition( temporaryData );
					{
						if( CheckResult == true )
						{
							LevelParameter _LevelParameter 	= new LevelParameter();
							_LevelParameter.MapID 			= mapID;
							_LevelParameter.LevelID 		= levelID;
							myArrayList.Add( _LevelParameter );
						}
					}
				}
			}
        }
		#region Private Funciton
		
		//private Function
		private uint	GetLevelID( uint MapID , int Number )
		{
			// Position-to-LevelID lookup that returns 0 for an unknown map or a position at or
			// past the end. A negative Number passes the check and throws from the indexer.
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetLevelID, MapID:" + MapID + ", Number:" + Number );
			
			ArrayList _LevelList;
			if( m_LevelList.TryGetValue( MapID , out _LevelList ) == false )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "m_LevelList.TryGetValue(MapID, out _ArrayList) == false" );
				return 0;
			}
			
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "_ArrayList Count:" + _LevelList.Count );
			
			if( _LevelList.Count <= Number )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ArrayList.Count <= Number" );
				return 0;
			}

			return (uint)_LevelList[Number];
		}
		#endregion
		
		#region Parser
        //private Function
        private bool ParserLevelTable()
		{
			// Rebuilds every container from the level table. Returns false and leaves all
			// containers empty when the table has no rows.
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "ParserLevelTable" );
			
			//清除容器
			m_LevelDataDictionary.Clear();
			m_LevelList.Clear();
			m_SubjectType.Clear();
			m_AdventureTypeList.Clear();
			m_FunnyArrayList.Clear();
			m_ActivityArrayList.Clear();
			m_CurrentEventArrayList.Clear();
			m_VerificationArrayList.Clear();
			
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "LevelTable Count:" + EntityLibrary.TableManager.GetLevelTable().m_Container.Count );

			if( EntityLibrary.TableManager.GetLevelTable().m_Container.Count.Equals(0) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "ParserLevelTable, LevelTable().m_Container.Count.Equals(0)" );
				return false;
			}
			
			foreach( KeyValuePair< Peldevio.TableKey , EntityLibrary.Level> iter in EntityLibrary.TableManager.GetLevelTable().m_Container )
			{
				uint MapID 						= iter.Value.MapID;
				uint LevelID 					= iter.Value.LevelID;
				EntityLibrary.Level myLevel 	= iter.Value;

				// Both calls key by the same MapID and LevelID pair. A repeated pair is dropped
				// with an error in each, so the first row wins and keeps both its template and its
				// list position.
				AddDataByLevelDataDictionary	( MapID , LevelID , myLevel );
				AddDataByLevelList				( MapID , LevelID );
			}
			
			return true;
		}
		
		/// <summary>
		/// Files a map ID into its category lists. For example, 315 lies in 101..1099 and in
		/// 301..399, so it is appended to m_SubjectType[EST_SCIENCE] and then to
		/// m_AdventureTypeList[EAT_SUBJECT]. An ID of 1450 goes only to EAT_ACTIVITY.
		/// </summary>
		private void Classification( uint MapID )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "Classification" );
			
			EAdventureType _EAdventureType = EAdventureType.EAT_NONE;
			
			// The subject block is tested first, so the adventure ranges are only reached for IDs
			// above 1099 or below 101.
			if( m_SubjectUpperBoundary >= MapID
			 && m_SubjectLowerBoundary <= MapID )
			{
				//學科闖關
				_EAdventureType = EAdventureType.EAT_SUBJECT;
				
				ESubjecType _ESubjectype = ESubjecType.EST_NONE;
				if( m_LiteratureUpperBoundary >= MapID 
				 &&	m_LiteratureLowerBoundary <= MapID )
				{
					//國文闖關
					_ESubjectype = ESubjecType.EST_LITERATURE;
				}
				else if( m_MathematicsUpperBoundary >= MapID 
				 	  &&	m_MathematicsLowerBoundary <= MapID )
				{
					//數學闖關
					_ESubjectype = ESubjecType.EST_MATHEMATICS;
				}
				else if( m_ScienceUpperBoundary >= MapID 
				 	  &&	m_ScienceLowerBoundary <= MapID )
				{
					//自然闖關
					_ESubjectype = ESubjecType.EST_SCIENCE;
				}
				else if( m_HistoryUpperBoundary >= MapID 
				 	  &&	m_HistoryLowerBoundary <= MapID )
				{
					//社會闖關
					_ESubjectype = ESubjecType.EST_HISTORY;
				}
				else if( m_GeographyUpperBoundary >= MapID 
				 	  &&	m_GeographyLowerBoundary <= MapID )
				{
					//地理闖關
					_ESubjectype = ESubjecType.EST_GEOGRAPHY;
				}
				else if( m_Other_1_UpperBoundary >= MapID 
				 	  &&	m_Other_1_LowerBoundary <= MapID )
				{
					//文化常識闖關
					_ESubjectype = ESubjecType.ELSUT_CULTURE;
				}
				else if( m_Other_2_UpperBoundary >= MapID 
				 	  &&	m_Other_2_LowerBoundary <= MapID )
				{
					//其他學科2闖關
					_ESubjectype = ESubjecType.ELSUT_OTHER_2_SUBJECT;
				}
				else if( m_Other_3_UpperBoundary >= MapID 
				 	  &&	m_Other_3_LowerBoundary <= MapID )
				{
					//其他學科3闖關
					_ESubjectype = ESubjecType.ELSUT_OTHER_3_SUBJECT;
				}
				else if( m_Other_4_UpperBoundary >= MapID 
				 	  &&	m_Other_4_LowerBoundary <= MapID )
				{
					//其他學科4闖關
					_ESubjectype = ESubjecType.ELSUT_OTHER_4_SUBJECT;
				}
				else if( m_SubjectUpperBoundary >= MapID 
				 	  &&	m_Other_5_LowerBoundary <= MapID )
				{
					//其他學科5闖關
					_ESubjectype = ESubjecType.ELSUT_OTHER_5_SUBJECT;
				}
				
				// An ID like 200 or 1000 lies inside the subject block but in no sub-range. It
				// returns here, so the map is also left out of the adventure lists.
				if( _ESubjectype.Equals( ESubjecType.EST_NONE ) == true )
				{
					Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_ESubjectype.Equals(ESubjecType.EST_NONE) MapID:" + MapID );
					return;
				}
				
				//AddData
				ArrayList _ArrayList = null;
				if( m_SubjectType.TryGetValue( _ESubjectype , out _ArrayList ) == false )
				{
					_ArrayList = new ArrayList();
				}
				_ArrayList.Add( MapID );
				// Writing back stores the list when it was just created; for an existing list it
				// reassigns the same reference.
				m_SubjectType[ _ESubjectype ] = _ArrayList;
				
				if( m_ShowLog == true )
				Peldevio.PeldevioDebug.Log( LOG_SCOPE , "m_SubjectType[" + _ESubjectype.ToString() + "] add " + MapID );
			}
			else if( m_CurrectEventUpperBoundary >= MapID 
				 &&	 m_CurrectEventLowerBoundary <= MapID )
			{
				//時事闖關
				_EAdventureType = EAdventureType.EAT_CURRENT_EVENT;
			}
			else if( m_FiunnyUpperBoundary >= MapID 
				 &&	 m_FiunnyLowerBoundary <= MapID )
			{
				//趣味闖關
				_EAdventureType = EAdventureType.EAT_FUNNY;
			}
			else if( m_VerificationUpper_Boundary >= MapID 
				 &&	 m_VerificationLower_Boundary <= MapID )
			{
				//學力闖關
				_EAdventureType = EAdventureType.EAT_VERIFICATION;
			}
			else if( m_ActivityUpperBoundary >= MapID 
				 &&  m_ActivityLowerBoundary <= MapID )
			{
				//專題闖關
				_EAdventureType = EAdventureType.EAT_ACTIVITY;
			}
			
			// IDs outside every range, such as 50 or 1600, are logged and left out of all category
			// lists, though their levels stay reachable by MapID.
			if( _EAdventureType.Equals( EAdventureType.EAT_NONE ) == true )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOPE , "_EAdventureType.Equals(EAdventureType.EAT_NONE)" );
				return;
			}
			
			//AddData
			ArrayList _ArrayList1 = null;
			if( m_AdventureTypeList.TryGetValue( _EAdventureType , out _ArrayList1 ) == false )
			{
				_ArrayList1 = new ArrayList();
			}
			_ArrayList1.Add( MapID );
			m_AdventureTypeList[ _EAdventureType ] = _ArrayList1;
		}
		
		/// <summary>
		/// Stores one template per pair. The map is classified only when its first level arrives,
		/// so each map ID appears at most once in each category list.
		/// </summary>
		private void AddDataByLevelDataDictionary( uint MapID , uint LevelID , EntityLibrary.Level myLevel )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "SetActivityMap, MapID:" + MapID + " LevelID:" + LevelID + " myLevel:" + myLevel.LevelName );
			

			ItemTemplateParameter _ItemTemplateParameter = CreateItemTemplateData( myLevel );
			
			Dictionary< uint , ItemTemplateParameter > _ItemTemplateParameter1;
			// A second row for an existing pair logs an error and keeps the first template.
			if( m_LevelDataDictionary.TryGetValue( MapID , out _ItemTemplateParameter1 ) == true )
			{
				if( _ItemTemplateParameter1.ContainsKey( LevelID ) == true )
				{
					Peldevio.PeldevioDebug.Error( LOG_SCOPE , " Key is exist" );
					return;
				}
				
				_ItemTemplateParameter1.Add( LevelID , _ItemTemplateParameter );
			}
			else
			{
				_ItemTemplateParameter1 = new Dictionary< uint , ItemTemplateParameter >();
				
				_ItemTemplateParameter1.Add( LevelID , _ItemTemplateParameter );
				m_LevelDataDictionary.Add( MapID , _ItemTemplateParameter1 );
				
				Classification( MapID );
			}
		}
		
		/// <summary>
		/// Appends LevelIDs in table-row order. The index into this list is the Number that the
		/// position-based lookups take.
		/// </summary>
		private void AddDataByLevelList( uint MapID , uint LevelID )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "AddDataByLevelList, MapID:" + MapID + " LevelID:" + LevelID );
			
			ArrayList _ArrayList;
			// A repeated LevelID for the same map is dropped, so positions stay unique.
			if( m_LevelList.TryGetValue( MapID , out _ArrayList ) == true )
			{
				if( _ArrayList.Contains( LevelID ) == true )
				{
					Peldevio.PeldevioDebug.Error( LOG_SCOPE , "LevelID is exist" );
					return;
				}
				_ArrayList.Add( LevelID );
			}
			else
			{
				_ArrayList = new ArrayList();
				_ArrayList.Add( LevelID );
				m_LevelList.Add( MapID , _ArrayList );
			}
		}
		
		/// <summary>
		/// Copies a table row into a new template with no level state set. DAILY keeps only the
		/// hours, on 1 January of the current year, so StartHour and EndHour must be 0..23 or the
		/// DateTime constructor throws. PERIOD builds the full window in the current year.
		/// </summary>
		private ItemTemplateParameter CreateItemTemplateData( EntityLibrary.Level myLevel )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "CreateItemTemplateData, CreateItemTemplateData, LevelName:" + myLevel.LevelName + ", MapName:" + myLevel.MapName + 
							  ", PeriodMode:" + myLevel.PeriodMode + ", Energy:" + myLevel.Energy + ", MinLevel:" + myLevel.MinLevel + ", AchievementID:" + myLevel.AchievementID + ", DayOfWeek:" + myLevel.DayOfWeek + 
							  ", StartMonth:" + myLevel.StartMonth + ", StartDay:" + myLevel.StartDay + ", StartHour:" + myLevel.StartHour + 
							  ", EndMonth:" + myLevel.EndMonth + ", EndDay:" + myLevel.EndDay + ", EndHour:" + myLevel.EndHour + ", OnlyOnce:" + myLevel.OnlyOnce );
			
			ItemTemplateParameter _ItemTemplateParameter 	= new ItemTemplateParameter();
			
			_ItemTemplateParameter.RemainingTime  	= 0;
			_ItemTemplateParameter.PeriodMode 		= (EPeriodMode)(int)myLevel.PeriodMode;
			_ItemTemplateParameter.MapID  			= myLevel.MapID;
			_ItemTemplateParameter.LevelID  		= myLevel.LevelID;
			_ItemTemplateParameter.Type  			= myLevel.Type;
			_ItemTemplateParameter.MapName  		= myLevel.MapName;
			_ItemTemplateParameter.LevelName  		= myLevel.LevelName;
			_ItemTemplateParameter.Energy  			= myLevel.Energy;
			_ItemTemplateParameter.MinLevel 		= myLevel.MinLevel;
			_ItemTemplateParameter.AchievementID 	= myLevel.AchievementID;
			_ItemTemplateParameter.CompleteAchievementID = myLevel.CompleteAchievementID;
			_ItemTemplateParameter.DayOfWeek		= (DayOfWeek)(int)myLevel.DayOfWeek;
			if( _ItemTemplateParameter.PeriodMode.Equals( EPeriodMode.EPM_DAILY ) )
			{
				_ItemTemplateParameter.StartTime = new DateTime(DateTime.Now.Year,1,1,(int)myLevel.StartHour,0,0); 
				_ItemTemplateParameter.EndTime = new DateTime(DateTime.Now.Year,1,1,(int)myLevel.EndHour,0,0); 
			}
			else if( _ItemTemplateParameter.PeriodMode.Equals( EPeriodMode.EPM_PERIOD ) )
			{
				// With no start month or day, start and end are both set to the parse time, so
				// CheckCondition finds the window closed.
				if( myLevel.StartMonth.Equals( 0 ) || myLevel.StartDay.Equals( 0 ) )
				{
					Peldevio.PeldevioDebug.Error( LOG_SCOPE , "StartMonth.Equals(0) || StartDay.Equals(0)" );
					_ItemTemplateParameter.StartTime = DateTime.Now;
					_ItemTemplateParameter.EndTime = DateTime.Now;
				}
				else
				{
					_ItemTemplateParameter.StartTime = new DateTime(DateTime.Now.Year,(int)myLevel.StartMonth,(int)myLevel.StartDay,(int)myLevel.StartHour,0,0); 
					_ItemTemplateParameter.EndTime = new DateTime(DateTime.Now.Year,(int)myLevel.EndMonth,(int)myLevel.EndDay,(int)myLevel.EndHour,0,0); 
				}
			}
			
			_ItemTemplateParameter.OnlyOnce  		= myLevel.OnlyOnce;
			
			return _ItemTemplateParameter;
		}
		#endregion
		/// <summary>
		/// Returns the cached instance, not a copy, so state, times and countdowns written by
		/// callers persist. Returns null when the map or level is unknown.
		/// </summary>
		public ItemTemplateParameter GetItemTemplateData( uint MapID , uint LevelID )
		{
			if( m_ShowLog == true )
			Peldevio.PeldevioDebug.Log( LOG_SCOPE , "GetItemTemplateData, GetLevelData MapID:" + MapID + ", LevelID:" + LevelID );
			
			Dictionary< uint , ItemTemplateParameter > _MapIDDictionary;
			if( m_LevelDataDictionary.TryGetValue( MapID , out _MapIDDictionary ) == true )
			{
				if( m_ShowLog == true )
				Peldevio.PeldevioDebug.Log( LOG_SCOPE , "_MapIDDictionary Count:" + _MapIDDictionary.Count );
				
				ItemTemplateParameter _LevelParameter;
				if( _MapIDDictionary.TryGetValue( LevelID , out _LevelParameter ) == true )
				{
					if( m_ShowLog == true )
					Peldevio.PeldevioDebug.Log( LOG_SCOPE , "_LevelParameter:" + _LevelParameter.LevelName );
					return _LevelParameter;
				}
			}
			else
			{
				if( m_ShowLog == true )
				Peldevio.PeldevioDebug.Log( LOG_SCOPE , "MapID:" + MapID + "is not exist in m_LevelDataDictionary" );
			}
			return null;
		}
    }
}
