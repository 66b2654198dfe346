/*
 * Tracks the local player's ranking through one shared instance. It subscribes to RankComponent
 * events, caches the latest score rank, PK-score rank and the rank type of the last list update,
 * and raises flags that other code reads and resets through the split get and set properties.
 * OnInit first clears everything through OnRelease, then fetches the town and rank components and
 * registers handlers; the other methods use those components, so they rely on OnInit having run.
 * GetPlayerRankInfo joins the town player's name, scholarship and level with the value and rank
 * chosen by the cached rank type. ShowMessage and GetFBFeedTitle build on that.
 */
using ClientComponents;
using Peldevio;
using EntityLibrary;
using UI;

namespace Rank
{
	/// <summary>
	/// Pairs a rank entry with the player's position; m_Rank stays 0 unless GetPlayerRankInfo fills
	/// it.
	/// </summary>
	public class RankInfo
	{
		public SRankInfo m_SRankInfo;
		public uint      m_Rank = 0;
	}
	
    public class RankSystem
    {
    	private const string LOG_SCOPE = "RankSystem";
        /// <summary>
        /// Created once at type initialization, and GetInstance returns this same object, so every
        /// caller shares the cached ranks and flags.
        /// </summary>
        private static RankSystem s_RankSystem = new RankSystem();
    	private TownComponent  m_TownComponent;
    	private RankComponent  m_RankComponent;

    	/// <summary>
    	/// Set true by OnScoreRankChanged and cleared only by OnRelease or the setter, so a reader
    	/// polls it and resets it after acting.
    	/// </summary>
    	private bool           m_ScoreRankChangedRequestion = false;
    	/// <summary>
    	/// Raised by OnRankingListUpdate for the two known rank types only.
    	/// </summary>
    	private bool           m_EducationRankingListUpdateRequestion = false;
    	/// <summary>
    	/// Holds the raw byte of the last list update, unknown values included, and picks which
    	/// score and rank GetPlayerRankInfo reports.
    	/// </summary>
    	private byte           m_RankType   = (byte)ERankType.ERT_NONE;
    	private uint           m_ScoreRank   = 0;
    	private uint           m_PKScoreRank = 0;

    	/// <summary>
    	/// Gates only the verbose logs; warnings and errors are written regardless.
    	/// </summary>
    	private bool           m_ShowLog = false;
    	
        public static RankSystem GetInstance()
        {
            return s_RankSystem;
        }

        public void OnInit()
        {
        	// Clears fields and handlers first so a repeated OnInit starts from the reset state.
        	OnRelease();
        	
        	if (m_ShowLog)
        	{
        		PeldevioDebug.Log(LOG_SCOPE, "OnInit");
        	}
        	
			m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);
			m_RankComponent = Game.GetInstance().GetGameClient().GetClientComponent<RankComponent>((int)EClientComponentID.ECCID_RANK);
			Register();
        }

        public void OnRelease()
        {
        	m_TownComponent = null;
        	m_RankComponent = null;

        	m_ScoreRankChangedRequestion = false;
        	m_EducationRankingListUpdateRequestion = false;
        	m_RankType   = (byte)ERankType.ERT_NONE;
        	m_ScoreRank   = 0;
        	m_PKScoreRank = 0;

			UnRegister();
        }
        
        /// <summary>
        /// Each flag and the rank type is read and written through two separately named properties,
        /// one get-only and one set-only.
        /// </summary>
        public bool GetScoreRankChangedRequestion
        {
        	get
        	{
        		return m_ScoreRankChangedRequestion;
        	}
        }

        public bool SetScoreRankChangedRequestion
		{
            set
            {
                m_ScoreRankChangedRequestion = value;
            }
        }

        public bool GetEducationRankingListUpdateRequestion
        {
        	get
        	{
        		return m_EducationRankingListUpdateRequestion;
        	}
        }

        public bool SetEducationRankingListUpdateRequestion
		{
            set
            {
                m_EducationRankingListUpdateRequestion = value;
            }
        }

        public byte GetRankType
        {
        	get
        	{
        		return m_RankType;
        	}
        }

        public byte SetRankType
		{
            set
            {
                m_RankType = value;
            }
        }

        public RankInfo GetPlayerRankInfo()
        {
        	if (m_ShowLog)
        	{
        		PeldevioDebug.Log(LOG_SCOPE, "GetPlayerRankInfo");
        	}
        	
        	// A new object per call, so callers can keep or change the result without touching the
        	// cached ranks.
        	RankInfo     _RankInfo    = new RankInfo();
        	Entity       _TownPlayerEntity = m_TownComponent.GetPlayerEntity();
        	TownPlayerEntity _TownPlayerEntity1 = _TownPlayerEntity.CastTo<TownPlayerEntity>();
        	if (_TownPlayerEntity1 != null)
        	{
				_RankInfo.m_SRankInfo.Name = _TownPlayerEntity1.PlayerName;
				_RankInfo.m_SRankInfo.Scholarship = _TownPlayerEntity1.Scholarship;
				_RankInfo.m_SRankInfo.Value2 = _TownPlayerEntity1.Level;
				// Example: after OnRankingListUpdate with ERT_PK_SCORE and
				// OnPKScoreRankChanged(12), Value1 is the player's PKScore and m_Rank is 12.
				switch ((ERankType)GetInstance().GetRankType)
				{
					case ERankType.ERT_SINGLE_PLAYER_SCORE:
					{
						_RankInfo.m_SRankInfo.Value1 = _TownPlayerEntity1.Score;
						_RankInfo.m_Rank = m_ScoreRank;
					}
					break;
					
					case ERankType.ERT_PK_SCORE: 
					{
						_RankInfo.m_SRankInfo.Value1 = _TownPlayerEntity1.PKScore;
						_RankInfo.m_Rank = m_PKScoreRank;
					}
					break;
					
					// ERT_NONE or any unrecognised type gives 999 for both value and rank, as a
					// marker rather than a real standing.
					default:
					{
						PeldevioDebug.Warning(LOG_SCOPE, "GetPlayerRankInfo, RankType Unknowns");
						_RankInfo.m_SRankInfo.Value1 = 999;
						_RankInfo.m_Rank = 999;
					}
					break;
				}
				
				if (m_ShowLog)
				{
					PeldevioDebug.Log(LOG_SCOPE, "GetPlayerRankInfo, Rank[" + _RankInfo.m_Rank + "], Name[" + _RankInfo.m_SRankInfo.Name + "], Scholarship[" + _RankInfo.m_SRankInfo.Scholarship + "], Score[" + _RankInfo.m_SRankInfo.Value1 + "], Level[" + _RankInfo.m_SRankInfo.Value2 + "].");
				}
				return (_RankInfo);
        	}
        	else
        	{
        		if (m_ShowLog)
        		{
        			PeldevioDebug.Log(LOG_SCOPE, "GetPlayerRankInfo, _TownPlayerEntity == null");
        		}
        	}

        	// Reached only when the entity does not cast to TownPlayerEntity.
        	return (null);
        }

        public void ShowMessage()
        {
			// Asks the rank component for a ranking list with argument 0 before the cached rank
			// and score are read below.
			m_RankComponent.RequestRankingList(0);

			string   sTitle   = StringTranslator.GetText("TOP_CHANGE");
			// Each call builds a new RankInfo, but both read the same cached rank type and ranks,
			// so rank and score belong together.
			uint     nRank    = GetInstance().GetPlayerRankInfo().m_Rank;
			ulong    nScore   = GetInstance().GetPlayerRankInfo().m_SRankInfo.Value1;
			
			FX.FXEnvironmentSensor _FXEnvironmentSensor = new FX.FXEnvironmentSensor();
			_FXEnvironmentSensor.SourceGameObject = UIManager.GetUICamera();
			FX.FXManager.GetInstance().PlayFX(_FXEnvironmentSensor, "UI_MESSAGEFXPrefab");
			PlayCustomSound.PlaySoundPrefab("UI_MESSAGESoundPrefab");
			
			ERankType eRankType = (ERankType)GetInstance().GetRankType;
			CommonUIManager.GetInstance().AddRankMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_RANK, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK, sTitle, nRank, nScore, eRankType,  16);
        }

        /// <summary>
        /// Returns string.Empty for any type other than the two score types, ERT_NONE included.
        /// </summary>
        public string GetFBFeedTitle(string sPlayerName, uint nRank, ulong nScore, ERankType eRankType)
        {
			switch (eRankType)
			{
				case ERankType.ERT_SINGLE_PLAYER_SCORE:
				{
					return StringTranslator.GetText("RANK_FB_FEED_TITLE_SINGLE", sPlayerName, nRank.ToString(), nScore.ToString());
				}
				
				case ERankType.ERT_PK_SCORE: 
				{
					return StringTranslator.GetText("RANK_FB_FEED_TITLE_PK", sPlayerName, nRank.ToString(), nScore.ToString());
				}
			}
			
			return string.Empty;
        }
        
        private void Register()
        {
        	if (m_ShowLog)
        	{
        		PeldevioDebug.Log(LOG_SCOPE, "Register");
        	}

        	if (m_RankComponent == null)
        	{
        		PeldevioDebug.Error(LOG_SCOPE, "Register, m_RankComponent == null");
        	}
        	// Delegate removal in UnRegister matches by target and method, so the fresh delegate
        	// instances created there still detach these handlers.
        	m_RankComponent.OnPKScoreRankChanged          += new RankComponent.OnRankChangedHandler(OnPKScoreRankChanged);
		   	m_RankComponent.OnScoreRankChanged            += new RankComponent.OnRankChangedHandler(OnScoreRankChanged);
		   	m_RankComponent.OnRankingListUpdate           += new RankComponent.OnRankingListUpdateHandler(OnRankingListUpdate);
        }

        private void UnRegister()
        {
        	if (m_ShowLog)
        	{
        		PeldevioDebug.Log(LOG_SCOPE, "UnRegister");
        	}
			// Nothing to detach when no component is held.
			if (m_RankComponent != null)
			{
				m_RankComponent.OnPKScoreRankChanged          -= new RankComponent.OnRankChangedHandler(OnPKScoreRankChanged);
				m_RankComponent.OnScoreRankChanged            -= new RankComponent.OnRankChangedHandler(OnScoreRankChanged);
				m_RankComponent.OnRankingListUpdate           -= new RankComponent.OnRankingListUpdateHandler(OnRankingListUpdate);
			}
        }

        private void OnScoreRankChanged(uint Rank)
        {
        	if (m_ShowLog)
        	{
        		PeldevioDebug.Log(LOG_SCOPE, "OnScoreRankChanged");
        	}
			// Only the score rank raises a request flag; a PK rank change is just stored.
			SetScoreRankChangedRequestion = true;
			
			m_ScoreRank = Rank;
			
        }

        private void OnPKScoreRankChanged(uint Rank)
        {
        	if (m_ShowLog)
        	{
        		PeldevioDebug.Log(LOG_SCOPE, "OnPKScoreRankChanged");
        	}
			// No flag is raised, so the new value appears only when GetPlayerRankInfo is next
			// called while the cached type is ERT_PK_SCORE.
			m_PKScoreRank = Rank;
        }

        private void OnRankingListUpdate(byte RankType)
        {
        	if (m_ShowLog)
        	{
				PeldevioDebug.Log(LOG_SCOPE, "OnRankingListUpdate, RankType:" + RankType);
			}
			
			// Stored before the type is checked, so an unknown type still replaces the cached one
			// and makes GetPlayerRankInfo report 999.
			m_RankType = RankType;
			switch ((ERankType)RankType)
			{
				case ERankType.ERT_SINGLE_PLAYER_SCORE:
				case ERankType.ERT_PK_SCORE:
				{
					if (m_ShowLog)
					{
						PeldevioDebug.Log(LOG_SCOPE, "OnRankingListUpdate, RankType = " + RankType.ToString());
					}
					SetEducationRankingListUpdateRequestion = true;
				}
				break;
				
				default:
				{
					PeldevioDebug.Warning(LOG_SCOPE, "OnRankingListUpdate, RankType Unknowns");
					// Leaves the update flag untouched.
					return;
				}
			}
        }
    }
}
