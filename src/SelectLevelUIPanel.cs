/*
 * Fills the level-select grid. Each Create AllLevelGrid call reads levels from
 * LevelSelect.LevelSelectSystem and lets the system compute each level's state. It then overrides
 * some states to ELST_LOCK by an energy rule and a one-new rule, collects the entries into
 * m_LevelArrayList and passes that list to LevelStorage.UpdateSlot. The page buttons reuse the
 * same list after the storage moves its page, unless TrainManager is enabled. Slot clicks come
 * from LevelStorage through the delegate registered in Start and go to LevelSeletUI after a range
 * check. Update shows the panel once BaseDataManager is ready.
 */
using UnityEngine;
using System.Collections;
using Peldevio;

public class SelectLevelUIPanel : MonoBehaviour 
{
	const string LOG_SCOP = "SelectLevelUIPanel";
	static bool	m_ShowLog = false;
	
	public LevelStorage		 m_LevelStorage = null;
	public UIPanel 			 m_UIPanel = null;
	public UISprite			 m_TitleUISprite = null;
	public UISprite 		 m_LevelLVUISprite = null;
	
	private bool			 m_bInit = false;
	/// <summary>
	/// Level entries built by the latest Create call. Each call replaces the list, and the page
	/// buttons reuse it to refill the slots.
	/// </summary>
	private System.Collections.ArrayList m_LevelArrayList = null;
	
	/// ------------------------- Event Func -------------------------
	public void OnClickCancelBtn() 
	{
		if (m_ShowLog)
			EditorLog.Log(LOG_SCOP, "OnClickCancelBtn");
		
		LevelSeletUI.GetInstance().OnNewBackButton();
	}
	
	// Page Up
	public void OnClickPageUpBtn() 
	{	
		if (m_ShowLog)
			EditorLog.Log(LOG_SCOP, "OnClickPageUpBtn");
		
		// While training is enabled, both page buttons do nothing.
		if (_HandleTrainPageBtn())
			return;
		
		m_LevelStorage.PageUp();
		// The slots are redrawn from the stored list after the storage has moved its page.
		m_LevelStorage.UpdateSlot(m_LevelArrayList, true);
		
	}
	// Page Down
	public void OnClickPageDownBtn() 
	{		
		if (m_ShowLog)
			EditorLog.Log(LOG_SCOP, "OnClickPageDownBtn");
		
		if (_HandleTrainPageBtn())
			return;
		
		m_LevelStorage.PageDown();
		m_LevelStorage.UpdateSlot(m_LevelArrayList, true);
	}
	/// ------------------------- Event Func -------------------------
	
	public void SetTitleUI(string sTitleName, uint unLV)
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "SetTitleUI, sTitleName:" + sTitleName + ", unLV:" + unLV);
			
		// An empty title hides the title sprite. Any other title is used as the sprite's name.
		if(sTitleName.Equals(string.Empty))
		{
			NGUITools.SetActive(m_TitleUISprite.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_TitleUISprite.gameObject, true);
			m_TitleUISprite.spriteName = sTitleName;
		}
		// The level-number sprite is always hidden, and unLV is only written to the log.
		NGUITools.SetActive(m_LevelLVUISprite.gameObject, false);
	}
	
	public void CreateSubjectAllLevelGrid(LevelSelect.ESubjecType SubjecType)
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "CreateSubjectAllLevelGrid, SubjecType:" + SubjecType);
		
		// The player's MaxEnergy is the limit used to lock levels. Without a player, nothing is
		// built and the grid keeps what it showed before.
		if (LevelSeletUI.GetInstance().TownPlayer == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "CreateSubjectAllLevelGrid: TownPlayer == null");
			return;
		}
		
		// The main pass walks the subject's main levels in order and only updates their states;
		// they are not added to the list. The first ELST_NEW level stays new if its Energy is at
		// most MaxEnergy and is locked otherwise. Every later ELST_NEW level is locked either way.
		// For example, with MaxEnergy 50, new levels needing 40 and 30 end as new and lock, while
		// levels needing 60 and 30 end as lock and lock.
		bool bOneNew = false;
		
		int nSubjectLVCount = LevelSelect.LevelSelectSystem.GetInstance().GetSubjectLVCount(SubjecType);
		// Caculate show Stage
		for(int nMainLv=0; nMainLv<nSubjectLVCount; nMainLv++)
		{
			if (m_ShowLog)
				PeldevioDebug.Log(LOG_SCOP, "CreateSubjectAllLevelGrid, _nMainLv=" + nMainLv);
			
			LevelSelect.ItemTemplateParameter _MainData = LevelSelect.LevelSelectSystem.GetInstance().GetSubjectLVItemData(
				SubjecType, nMainLv);
			// A missing entry ends the whole build without calling UpdateSlot. State changes
			// already made stay in place.
			if (_MainData == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "CreateSubjectAllLevelGrid, _MainData == null");
				return;
			}
			
			// level stage, main state first
			LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_MainData);
			
			if (m_ShowLog)
				PeldevioDebug.Log(LOG_SCOP, "CreateSubjectAllLevelGrid, main state=" + _MainData.LevelState);
			
			// set new level to lock if energy not enough
			if(_MainData.LevelState == LevelSelect.ELevelStateType.ELST_NEW)
			{
				if(bOneNew)
				{
					if (m_ShowLog)
						PeldevioDebug.Log(LOG_SCOP, "CreateSubjectAllLevelGrid, main lock");
					
					LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_MainData, 
						LevelSelect.ELevelStateType.ELST_LOCK);
				}
				else if(_MainData.Energy > LevelSeletUI.GetInstance().TownPlayer.MaxEnergy)
				{
					LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_MainData, 
						LevelSelect.ELevelStateType.ELST_LOCK);
					bOneNew = true;
				}
				else
				{
					bOneNew = true;
				}
			}
		}
		// This flag is shared by every map of the subject, so across the whole sub pass at most
		// one sub level keeps ELST_NEW.
		bool bSubOneNew = false;
		
		m_LevelArrayList = null;
		m_LevelArrayList = new System.Collections.ArrayList();
		
		for(int nMainLv=0; nMainLv<nSubjectLVCount; nMainLv++)
		{
			uint unMapID = LevelSelect.LevelSelectSystem.GetInstance().GetSubjectLVMapID(
				SubjecType, nMainLv);
			// Points the system at this map before its sub levels are read. After the loop it
			// holds the last map's ID.
			LevelSelect.LevelSelectSystem.GetInstance().MapID = unMapID;
			
			int nSubCount = LevelSelect.LevelSelectSystem.GetInstance().GetSubjectLevelLVCount(
				unMapID);
			
			// Sub Lock
			for(int nSubLv=0; nSubLv<nSubCount; nSubLv++)
			{
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateSubjectAllLevelGrid, _unMapID:" + unMapID + ", _nSubLv=" + nSubLv);
				
				LevelSelect.ItemTemplateParameter _SubData = LevelSelect.LevelSelectSystem.GetInstance().GetSubjectLevelLVData(
					unMapID, nSubLv);
				if (_SubData == null)
				{
					PeldevioDebug.Error(LOG_SCOP, "CreateSubjectAllLevelGrid, _SubData == null");
					return;
				}
				
				// The entry is added before its state is set. Because the list holds the same
				// objects whose states change below, UpdateSlot sees the final states.
				m_LevelArrayList.Add(_SubData);
				
				LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData);
				
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateSubjectAllLevelGrid, sub state=" + _SubData.LevelState);
				
				// set new level to lock if energy not enough
				if(_SubData.LevelState == LevelSelect.ELevelStateType.ELST_NEW)
				{
					if(bSubOneNew)
					{
						if (m_ShowLog)
							PeldevioDebug.Log(LOG_SCOP, "CreateSubjectAllLevelGrid,sub lock");
						
						LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData, 
							LevelSelect.ELevelStateType.ELST_LOCK);
					}
					else if(_SubData.Energy > LevelSeletUI.GetInstance().TownPlayer.MaxEnergy)
					{
						LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData, 
							LevelSelect.ELevelStateType.ELST_LOCK);
						bSubOneNew = true;
					}
					else
					{
						bSubOneNew = true;
					}
				}
			}
		}
		
		// init Storage before call UpdateSlot
		m_LevelStorage.UpdateSlot(m_LevelArrayList, true);
	}
	
	public void CreateAdventureAllLevelGrid(LevelSelect.EAdventureType myEAdventureType)
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "CreateAdventureAllLevelGrid, myEAdventureType:" + myEAdventureType);
		
		if (LevelSeletUI.GetInstance().TownPlayer == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "CreateAdventureAllLevelGrid: TownPlayer == null");
			return;
		}
		
		// Same main pass as in CreateSubjectAllLevelGrid, with one difference. For
		// EAT_CURRENT_EVENT the computed states are kept, no main level is locked, and bOneNew is
		// never set.
		bool bOneNew = false;
		
		int nMapCount = LevelSelect.LevelSelectSystem.GetInstance().GetAdventureTypeListMapCount(myEAdventureType);
		
		// Caculate show Stage
		for(int nMainLv=0; nMainLv<nMapCount; nMainLv++)
		{
			if (m_ShowLog)
				PeldevioDebug.Log(LOG_SCOP, "CreateAdventureAllLevelGrid, _nMainLv=" + nMainLv);
			
			LevelSelect.ItemTemplateParameter _MainData = LevelSelect.LevelSelectSystem.GetInstance().GetAdventureTypeItemData(
				myEAdventureType, nMainLv);
			if (_MainData == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "CreateAdventureAllLevelGrid, _MainData == null");
				return;
			}
			
			// level stage, main state first
			LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_MainData);
			
			if (m_ShowLog)
				PeldevioDebug.Log(LOG_SCOP, "CreateAdventureAllLevelGrid, main state=" + _MainData.LevelState);
			
			switch(myEAdventureType)
			{
			case LevelSelect.EAdventureType.EAT_CURRENT_EVENT:
				break;
			default:
				// set new level to lock if energy not enough
				if(_MainData.LevelState == LevelSelect.ELevelStateType.ELST_NEW)
				{
					if(bOneNew)
					{
						if (m_ShowLog)
							PeldevioDebug.Log(LOG_SCOP, "CreateAdventureAllLevelGrid, main lock");
						
						LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_MainData, 
							LevelSelect.ELevelStateType.ELST_LOCK);
					}
					else if(_MainData.Energy > LevelSeletUI.GetInstance().TownPlayer.MaxEnergy)
					{
						LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_MainData, 
							LevelSelect.ELevelStateType.ELST_LOCK);
						bOneNew = true;
					}
					else
					{
						bOneNew = true;
					}
				}
				break;
			}
		}
		
		// The sub pass matches the subject version but reads maps and levels through the adventure
		// lookups. The one-new rule applies here to every adventure type, EAT_CURRENT_EVENT
		// included.
		bool	bSubOneNew = false;
		m_LevelArrayList = null;
		m_LevelArrayList = new System.Collections.ArrayList();
		
		for(int nMainLv=0; nMainLv<nMapCount; nMainLv++)
		{
			uint unMapID = LevelSelect.LevelSelectSystem.GetInstance().GeAdventureTypeMapID(
				myEAdventureType, nMainLv);
			
			LevelSelect.LevelSelectSystem.GetInstance().MapID = unMapID;
			
			int nSubCount = LevelSelect.LevelSelectSystem.GetInstance().GetLevelsCount(
				unMapID);
			
			// Sub Lock
			for(int nSubLv=0; nSubLv<nSubCount; nSubLv++)
			{
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateAdventureAllLevelGrid, _unMapID:" + unMapID + ", _nSubLv=" + nSubLv);
				
				LevelSelect.ItemTemplateParameter _SubData = LevelSelect.LevelSelectSystem.GetInstance().GetLevelData(
					unMapID, nSubLv);
				if (_SubData == null)
				{
					PeldevioDebug.Error(LOG_SCOP, "CreateAdventureAllLevelGrid, _SubData == null");
					return;
				}
				
				m_LevelArrayList.Add(_SubData);
				
				LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData);
				
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateAdventureAllLevelGrid, sub state=" + _SubData.LevelState);
				
				// set new level to lock if energy not enough
				if(_SubData.LevelState == LevelSelect.ELevelStateType.ELST_NEW)
				{
					if(bSubOneNew)
					{
						if (m_ShowLog)
							PeldevioDebug.Log(LOG_SCOP, "CreateAdventureAllLevelGrid,sub lock");
						
						LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData, 
							LevelSelect.ELevelStateType.ELST_LOCK);
					}
					else if(_SubData.Energy > LevelSeletUI.GetInstance().TownPlayer.MaxEnergy)
					{
						LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData, 
							LevelSelect.ELevelStateType.ELST_LOCK);
						bSubOneNew = true;
					}
					else
					{
						bSubOneNew = true;
					}
				}
			}
		}
		
		// init Storage before call UpdateSlot
		m_LevelStorage.UpdateSlot(m_LevelArrayList, true);
	}
	
	
	public void CreateFunnyAllLevelGrid()
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "CreateFunnyAllLevelGrid");
		
		if (LevelSeletUI.GetInstance().TownPlayer == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "CreateFunnyAllLevelGrid: TownPlayer == null");
			return;
		}
		
		// Funny levels have no main pass and no one-new rule. A level is locked only when its
		// Energy exceeds MaxEnergy; otherwise the system computes its state. For example, with
		// MaxEnergy 50, a level needing 51 is locked but one needing 50 is not.
		m_LevelArrayList = null;
		m_LevelArrayList = new System.Collections.ArrayList();
		
		int nSubCount = LevelSelect.LevelSelectSystem.GetInstance().GetFunnyLevelCount();
		
		for(int nSubLv=0; nSubLv<nSubCount; nSubLv++)
		{
			if (m_ShowLog)
				PeldevioDebug.Log(LOG_SCOP, "CreateFunnyAllLevelGrid, _nSubLv=" + nSubLv);
			
			LevelSelect.ItemTemplateParameter _SubData = LevelSelect.LevelSelectSystem.GetInstance().GetFunnyLevelData(nSubLv);
			if (_SubData == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "CreateFunnyAllLevelGrid, _SubData == null");
				return;
			}
			
			m_LevelArrayList.Add(_SubData);
			
			if(_SubData.Energy > LevelSeletUI.GetInstance().TownPlayer.MaxEnergy)
			{
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateFunnyAllLevelGrid,sub lock");
				
				LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData, 
					LevelSelect.ELevelStateType.ELST_LOCK);
			}
			else
			{
				LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData);
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateFunnyAllLevelGrid, sub state=" + _SubData.LevelState);
			}
		}
		
		// init Storage before call UpdateSlot
		m_LevelStorage.UpdateSlot(m_LevelArrayList, true);
	}
	public void CreateActivityAllLevelGrid()
	{
		if (m_ShowLog)
			PeldevioDebug.Log(LOG_SCOP, "CreateActivityAllLevelGrid");
		
		if (LevelSeletUI.GetInstance().TownPlayer == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "CreateFunnyAllLevelGrid: TownPlayer == null");
			return;
		}
		
		m_LevelArrayList = null;
		m_LevelArrayList = new System.Collections.ArrayList();
		
		// Same rules as CreateFunnyAllLevelGrid, but it reads the activity count and entries
		// instead.
		int nSubCount = LevelSelect.LevelSelectSystem.GetInstance().GetActivityLevelCount();
		
		for(int nSubLv=0; nSubLv<nSubCount; nSubLv++)
		{
			if (m_ShowLog)
				PeldevioDebug.Log(LOG_SCOP, "CreateActivityAllLevelGrid, _nSubLv=" + nSubLv);
			
			LevelSelect.ItemTemplateParameter _SubData = LevelSelect.LevelSelectSystem.GetInstance().GetActivityLevelData(nSubLv);
			if (_SubData == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "CreateFunnyAllLevelGrid, _SubData == null");
				return;
			}
			
			m_LevelArrayList.Add(_SubData);
			
			if(_SubData.Energy > LevelSeletUI.GetInstance().TownPlayer.MaxEnergy)
			{
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateActivityAllLevelGrid,sub lock");
				
				LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData, 
					LevelSelect.ELevelStateType.ELST_LOCK);
			}
			else
			{
				LevelSelect.LevelSelectSystem.GetInstance().SetLevelState(_SubData);
				if (m_ShowLog)
					PeldevioDebug.Log(LOG_SCOP, "CreateActivityAllLevelGrid, sub state=" + _SubData.LevelState);
			}
		}
		
		// init Storage before call UpdateSlot
		m_LevelStorage.UpdateSlot(m_LevelArrayList, true);
	}
	
	/// ------------------------- Event Func -------------------------
	
	void Start()
	{
		PeldevioDebug.Log(LOG_SCOP, "Start");
		
		// When a reference is missing, Register is skipped, so slot clicks are not forwarded.
		if (!_CheckArgument())
			return;
				
		Register();
	}
	void OnDestroy()
	{
		PeldevioDebug.Log(LOG_SCOP, "OnDestroy");
		
		UnRegister();
	}
	
	private bool _CheckArgument()
	{
		if(m_LevelStorage == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_LevelStorage null.");
			return false;
		}	
		if(m_UIPanel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_UIPanel null.");
			return false;
		}
		if(m_TitleUISprite == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_TitleUISprite null.");
			return false;
		}
		// Besides checking references, this hides the title and level-number sprites until
		// SetTitleUI shows the title. A missing later reference stops the check before that sprite
		// is hidden.
		m_TitleUISprite.gameObject.SetActive(false);
		
		if(m_LevelLVUISprite == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_LevelLVUISprite null.");
			return false;
		}
		m_LevelLVUISprite.gameObject.SetActive(false);
		
		return true;
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		// Retries every frame until the data is ready and Init succeeds. Init returns without
		// setting the flag while a level is loading.
		if (!m_bInit)
		{
			if (!BaseDataManager.GetInstance().GetReadyToUse())
				return;
				
			Init();
			return;
		}		
	}
	
	private void Register()
	{
		m_LevelStorage.OnSendClickSelectBtn += 
			new LevelStorage.SendClickSelectBtn(OnReceiveClickSelectBtn);
	}
	void UnRegister()
	{
		// Removing with a new delegate instance works because delegates compare equal by their
		// target and method.
		m_LevelStorage.OnSendClickSelectBtn -=
			new LevelStorage.SendClickSelectBtn(OnReceiveClickSelectBtn);
	}
	
	private void Init()
	{
		if (m_ShowLog)
			EditorLog.Log(LOG_SCOP, "Init");
		
		if (Application.isLoadingLevel)
			return;
		
		UI.UIManager.ShowUIPanel(m_UIPanel.gameObject, true);
		m_bInit = true;
		
	}
	
	private void OnReceiveClickSelectBtn(int nLevel, int nIndex)
	{
		if (m_ShowLog)
			EditorLog.Log(LOG_SCOP, "OnReceiveClickSelectBtn: m_nLevel=" + nLevel + ", m_nIndex=" + nIndex);
		
		// Both values must be 1 or greater. Zero or negative values are logged and dropped.
		if (nLevel <= 0 || nIndex <= 0)
		{
			PeldevioDebug.Error(LOG_SCOP, "OnReceiveClickSelectBtn. out of range, m_nLevel=" + nLevel 
				+ ", m_nIndex=" + nIndex);
			return;
		}
		
		LevelSeletUI.GetInstance().OnReceiveClickSelectBtn(nLevel, nIndex);		
	}
	
	/// -------------------------  Extern Module  -------------------------
	private bool _HandleTrainPageBtn()
	{
		// Returns true when TrainManager is enabled, which makes both page handlers return before
		// paging.
		if (!TrainManager.GetInstance().IsEnable())
			return false;
		
		return true;
	}
	/// -------------------------  Extern Module  -------------------------
}
