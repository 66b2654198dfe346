/*
 * Shop panel for buying energy with gems. Update keeps calling Init until the prefab and its four
 * option pages have loaded. ShowUI then refreshes the pages for the caller's context. The click
 * handlers check the chosen package before _BuyEnergy either charges the local debug values or
 * sends a gem payment request. A package that would push energy past the maximum is held in
 * m_unBuyActionIDTemp behind a yes/no query, which the shared message-box handlers resume or drop.
 * The player entity must be set through SetTownPlayerEntity before the panel can show.
 */
using UnityEngine;
using EntityLibrary;

/// <summary>
/// 購買行動力的介面
/// </summary>

public class BuyActionUI : UIScriptBase {

	#region 變數宣告
//////////////////////共用的參數
	public enum EFunctionType
	{
		/// <summary>
		/// Context passed to ShowUI. In _BuyEnergy each value between EFT_NOTHING and EFT_MAX picks
		/// the MsgBoxUI function of the same name for the not-enough-gems prompt; EFT_NOTHING and
		/// EFT_MAX queue no prompt.
		/// </summary>
		EFT_NOTHING = 0,
		EFT_TOWN_BUY_ACTION_GEM_COMFIRM,  
		EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM,  
		EFT_LEVEL_BUY_ACTION_GEM_COMFIRM,  
        EFT_LEVEL_GAME_START_GEM_COMFIRM,  
		EFT_MAX
	}
	public const string m_sBackBtnEvent = "BuyActionUIBtnPanel.CancelButton";//返回鍵的事件ID
	
	TownPlayerEntity		m_TownPlayerEntity;
	
	/// <summary>
	/// Holds the context from the last ShowUI call. It starts as EFT_MAX, which the switch in
	/// _BuyEnergy ignores.
	/// </summary>
	EFunctionType			m_eFunction = EFunctionType.EFT_MAX;//功能
	/// <summary>
	/// Package ID waiting on the over-max query. Every buy click clears it to 0, it is set only
	/// when that query is queued, and _OnClickYNUIYesButton reads it back.
	/// </summary>
	uint					m_unBuyActionIDTemp;
	/// <summary>
	/// Slots stay null until Init builds them, so _UpdateAllOption must not run before Init has
	/// finished.
	/// </summary>
	BuyActionPage[]			m_BuyActionPageList = new BuyActionPage[m_nBuyActionPageMaxNum];
	
	bool					m_bDebugLog = false;
	bool					m_bDebugShowInfo = false;
	
	const string			LOG_SCOP = "BuyActionUI";
	const int 				m_nBuyActionPageMaxNum = 4;
	const string			m_sPrefabID = "BuyActionUIPrefab";
//////////////////////項目背景
	const string			m_sPanelID = "BuyActionUIPanel";//背景ＵＩ名稱
	const string			m_sLinePanelID = "LinePanel1";//背景ＵＩ名稱
//////////////////////錯誤訊息
	const string			m_sErrorTitle = "錯誤訊息";
//////////////////////詢問訊息
	const string			m_sQueryTitle = "詢問訊息";
	const string			m_sEnergyFullTitle = "ENERGY_SHOP_FULL_TITLE";
	const string			m_sEnergyFull = "ENERGY_SHOP_FULL";
	const string			m_sEnergyOverMaxTitle = "ENERGY_SHOP_MAX_TITLE";
	const string			m_sEnergyOverMax = "ENERGY_SHOP_MAX";
	
	#endregion
	
	#region 顯示與設定	
	//顯示購買介面
	public void ShowUI( EFunctionType eFuncType )
	{
		// Without an entity the current and maximum energy cannot be read, so the panel stays
		// closed.
		if( m_TownPlayerEntity == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "ShowUI, m_TownPlayerEntity is null" );
			return;
		}
		
		if( m_bDebugLog )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "ShowUI: energy=" + _GetPlayerEnergy() + "/" + m_TownPlayerEntity.MaxEnergy );
		}
		
		// When energy is full, e.g. 10/10, only a notice is queued and the panel does not open.
		if( _GetPlayerEnergy() >= m_TownPlayerEntity.MaxEnergy )
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_NOTHING, 
					MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, 
					StringTranslator.GetText( m_sEnergyFullTitle ), 
					StringTranslator.GetText( m_sEnergyFull ), 0 );
			return;
		}
		
		base.ShowUI();
		
		// The context is stored before the pages refresh, and _BuyEnergy reads it later to choose
		// the gem prompt.
		m_eFunction = eFuncType;
		_UpdateAllOption();
	}
	//
	public EFunctionType GetFunction()
	{
		return m_eFunction;
	}
	//
	public void SetTownPlayerEntity( TownPlayerEntity value )
	{
		// Only the first entity is kept, and later calls are ignored. Start and OnDestroy clear
		// the field.
		if( m_TownPlayerEntity != null )
		{
			return;
		}
		
		m_TownPlayerEntity = value;
	}
	#endregion
	
	#region Menu Flow
	void Awake()
	{
	}
	
	void Start() 
	{
		m_TownPlayerEntity = null;
		// Start subscribes the handlers and OnDestroy unsubscribes them with the same event IDs.
		// The two lists must stay in step, or a destroyed object stays referenced by the events.
		Register();
	}
	
	void OnDestroy()
	{
		m_TownPlayerEntity = null;
		UnRegister();
	}
	//監聽事件
	void Register()
	{
		//返回鈕
		UIEventManager.OnClickEvent.GetEvent( m_sBackBtnEvent ).OnEvent += _OnClickBackButton;
		//確定購買
		UIEventManager.OnClickEvent.GetEvent( "BuyActionUIBtnPanel.OKButton" ).OnEvent += _OnClickBuyBtn;
		//是非詢問介面
		UIEventManager.OnClickEvent.GetEvent( "MsgBoxYNUIPanel.CancelButton" ).OnEvent += _OnClickYNUIBackButton;
		// These buttons belong to the shared message box, so the handlers run for every yes/no
		// query and filter on the box's current function.
		UIEventManager.OnClickEvent.GetEvent( "MsgBoxYNUIPanel.YesButton" ).OnEvent += _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent( "MsgBoxYNUIPanel.NoButton" ).OnEvent += _OnClickYNUINoButton;
	}
	//取消監聽事件
	void UnRegister()
	{
		//返回鈕
		UIEventManager.OnClickEvent.GetEvent( m_sBackBtnEvent ).OnEvent -= _OnClickBackButton;
		//確定購買
		UIEventManager.OnClickEvent.GetEvent( "BuyActionUIBtnPanel.OKButton" ).OnEvent -= _OnClickBuyBtn;
		//是非詢問介面
		UIEventManager.OnClickEvent.GetEvent( "MsgBoxYNUIPanel.CancelButton" ).OnEvent -= _OnClickYNUIBackButton;
		UIEventManager.OnClickEvent.GetEvent( "MsgBoxYNUIPanel.YesButton" ).OnEvent -= _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent( "MsgBoxYNUIPanel.NoButton" ).OnEvent -= _OnClickYNUINoButton;
	}
	
	void Update() 
	{
		// Init is retried each frame until it sets m_bInit.
		if( !m_bInit )
		{
			Init();
			return;
		}	
	}
	
	void Init()
	{
		// While a level is loading, Init waits for a later frame.
		if( Application.isLoadingLevel ) 
		{
			return;
		}	
		
		//載入 PREFAB
		if( _LoadPrefabAtMain( m_sPrefabID ) )
		{
			// If any page fails, Init returns without setting m_bInit, and the next frame rebuilds
			// every page from index 0.
			for( int i=0; i<m_nBuyActionPageMaxNum; ++i )
			{
				m_BuyActionPageList[i] = new BuyActionPage(i);
				if( !m_BuyActionPageList[i].Init() )
				{
					return;
				}
			}
			
			// The panel is placed at the second Z order and hidden until ShowUI opens it.
			UI.UIManager.SetUIPositionZ( m_PanelGameObject, UICommonConst.m_fSecondZOrder );
			m_PanelGameObject.SetActive( false );
		}
		else
		{
			return;
		}
		
		m_bInit = true;
	}

	void OnGUI()
	{
		_ShowDebugInfo();
	}
	#endregion

	#region 按下按鍵
	void _OnClickBackButton()
	{
		m_PanelGameObject.SetActive( false );
	}
	
	void _OnClickBuyBtn()
	{
		// The panel is hidden first, so it stays closed on every exit below, including the error
		// and query paths.
		HideUI();
		
		// The touched index is zero-based and table IDs are one-based, e.g. index 0 gives ID 1.
		uint _unID = (uint)( UI.UIManager.GetCurrentTouchCustomDataIndex() + 1 );
		
		if( m_bDebugLog )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_OnClickBuyBtn: _unID=" + _unID );
		}
		
		m_unBuyActionIDTemp = 0;
		
		if( m_TownPlayerEntity == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "_OnClickBuyBtn: m_TownPlayerEntity=null" );
			return;
		}
		
		EnergyPrice _Data = TableManager.GetEnergyPrice( _unID );
		if( _Data == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "_OnClickBuyBtn: _Data=null, _unID=" + _unID );
			return;
		}
		
		// Energy is checked again at click time because it may have changed since ShowUI.
		if( _GetPlayerEnergy() >= m_TownPlayerEntity.MaxEnergy )
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_NOTHING, 
					MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, 
					StringTranslator.GetText( m_sEnergyFullTitle ), 
					StringTranslator.GetText( m_sEnergyFull ), 0 );
			return;
		}
		
		byte _byEnergyGain = 0;
		// A full-energy package is bought directly only at 0 energy, with a gain equal to
		// MaxEnergy. Any energy left over, e.g. 3/10, raises the over-max query instead.
		if( _Data.FullEnergy )
		{
			if( _GetPlayerEnergy() > 0 )//代表想買滿行動力的方案但行動力又不是歸零時
			{
				m_unBuyActionIDTemp = _unID;
				CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_BUY_ACTION_QUERY_MAX, 
						MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
						StringTranslator.GetText( m_sEnergyOverMaxTitle ), 
						StringTranslator.GetText( m_sEnergyOverMax ), 0 );
				return;
			}
			_byEnergyGain = m_TownPlayerEntity.MaxEnergy;
		}
		else
		{
			// The sum is taken in long. For example, energy 8 plus package 5 against max 10 gives
			// 13 > 10, so the query appears; energy 5 reaches exactly 10 and buys directly.
			if( _GetPlayerEnergy() + (long)_Data.Energy > m_TownPlayerEntity.MaxEnergy )
			{
				m_unBuyActionIDTemp = _unID;
				CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_BUY_ACTION_QUERY_MAX, 
						MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
						StringTranslator.GetText( m_sEnergyOverMaxTitle ), 
						StringTranslator.GetText( m_sEnergyOverMax ), 0 );
				return;
			}
			// Only the low byte of the table's Energy value is kept.
			_byEnergyGain = (byte)_Data.Energy;
		}
		
		// Reached only when the package fits under the maximum.
		_BuyEnergy( _byEnergyGain, _unID );
		
	}
	#endregion
	
	#region 按鈕內容與設定
	void _UpdateAllOption()
	{
		for( int i=0; i<m_nBuyActionPageMaxNum; ++i )
		{
			m_BuyActionPageList[i].UpdateOptionContent( _GetPlayerDiamond() );
		}
	}
	#endregion
	
	#region Method
	uint _GetPlayerDiamond()
	{
		// In debug-local mode the counters come from UserData instead of the entity. The same
		// switch is used in _GetPlayerEnergy and _BuyEnergy.
		if( UserData.m_bDebugLocal )
		{
			return (uint)UserData.m_nDebugDiamond;
		}
		
		return m_TownPlayerEntity.Gem;
	}
	
	int _GetPlayerEnergy()
	{
		if( UserData.m_bDebugLocal )
		{
			return UserData.m_nDebugEnergy;
		}
		else
		{
			// Returns 0 when the entity is missing, which callers treat as empty energy.
			if( m_TownPlayerEntity == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOP, "_GetPlayerEnergy: m_TownPlayerEntity=null" );
				return 0;
			}
			return m_TownPlayerEntity.Energy;
		}
	}
	
	void _BuyEnergy( byte byGain, uint unEnergyID )
	{
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyEnergy: byGain=" + byGain + ", unEnergyID=" + unEnergyID );
		
		// Local test mode skips the price lookup and the server here; _BuyEnergyByLocal runs its
		// own checks.
		if( UserData.m_bDebugLocal )//本地端測試
		{
			_BuyEnergyByLocal( byGain, unEnergyID );
			return;
		}
		
		// Server path: the price is read again from the table. Only unEnergyID reaches PayByGems,
		// so byGain is used here only for logging.
		EnergyPrice _Data = TableManager.GetEnergyPrice( unEnergyID );
		if( _Data == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "_BuyEnergy: _Data=null, unEnergyID=" + unEnergyID );
			return;
		}
		// 詢問是否要買鑽石
		if( _GetPlayerDiamond() < _Data.Price )
		{
			switch( m_eFunction )
			{
				case EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM:
					CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_TOWN_BUY_ACTION_GEM_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
							StringTranslator.GetText( "GEM_SHOP_TITLE" ), StringTranslator.GetText( "GEM_SHOP" ), 0 );
					break;
				case EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM:
					CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
							StringTranslator.GetText( "GEM_SHOP_TITLE" ), StringTranslator.GetText( "GEM_SHOP" ), 0 );
					break;
				case EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM:
					CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_LEVEL_BUY_ACTION_GEM_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
							StringTranslator.GetText( "GEM_SHOP_TITLE" ), StringTranslator.GetText( "GEM_SHOP" ), 0 );
					break;
                case EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM:
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_LEVEL_GAME_START_GEM_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                            StringTranslator.GetText("GEM_SHOP_TITLE"), StringTranslator.GetText("GEM_SHOP"), 0);
                    break;
			}
			return;
		}
		// 買行動力
		Game.GetInstance().GetGameClient().Town.PayByGems(TownRequestPaymentEvent.EOrderType.EOT_ENERGY, unEnergyID);
	}
	
	void _BuyEnergyByLocal( byte byGain, uint unEnergyID )
	{
		if( m_bDebugLog )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyEnergyByLocal: UserData.m_nDebugEnergy=" + UserData.m_nDebugEnergy + ", unEnergyID=" + unEnergyID );
		}
		
		EnergyPrice _Data = TableManager.GetEnergyPrice( unEnergyID );
		if( _Data == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "_BuyEnergyByLocal: _Data=null, unEnergyID=" + unEnergyID );
			return;
		}
		// Compared in long against the table price; a shortfall only logs.
		if( UserData.m_nDebugDiamond < (long)_Data.Price )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyEnergyByLocal: Diamond not enough" );
			return;
		}
		
		// Example: 100 diamonds, price 30, gain 5 and energy 3 become 70 diamonds and 8 energy.
		UserData.m_nDebugDiamond = UserData.m_nDebugDiamond - (int)_Data.Price;
		UserData.m_nDebugEnergy += byGain;
		
		if( m_bDebugLog )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyEnergyByLocal: energy=" + UserData.m_nDebugEnergy );
		}
	}
	#endregion
	
	#region 按下YN介面按鍵
	void _OnClickYNUIBackButton()
	{
	}
	
	void _OnClickYNUIYesButton()
	{
		// Reads which query the shared box is showing. Only the over-max query is handled here;
		// other functions are ignored.
		MsgBoxUI.EFunctionType _EFucntionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		switch( _EFucntionType )
		{
			case MsgBoxUI.EFunctionType.EFT_BUY_ACTION_QUERY_MAX:
			{
				Peldevio.PeldevioDebug.Log( LOG_SCOP, "_OnClickYNUIYesButton, eFuncType=" + _EFucntionType );
				if( m_TownPlayerEntity == null )
				{
					Peldevio.PeldevioDebug.Error( LOG_SCOP, "_OnClickYNUIYesButton: m_TownPlayerEntity=null" );
					return;
				}
				
				EnergyPrice _Data = TableManager.GetEnergyPrice( m_unBuyActionIDTemp );
				if( _Data == null )
				{
					Peldevio.PeldevioDebug.Error( LOG_SCOP, "_OnClickYNUIYesButton: _Data=null, _unID=" + m_unBuyActionIDTemp );
					return;
				}
				
				// Energy may have changed while the query was open; if it is now full, the handler
				// ends with only a log.
				if( _GetPlayerEnergy() >= m_TownPlayerEntity.MaxEnergy )
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, "_OnClickYNUIYesButton: Energy Full" );
					return;
				}
				
				// Unlike _OnClickBuyBtn, there is no over-max test here. A Yes buys the whole
				// package amount, or MaxEnergy for a full-energy package.
				byte _byEnergyGain = 0;
				if( _Data.FullEnergy )
				{
					_byEnergyGain = m_TownPlayerEntity.MaxEnergy;
				}
				else
				{
					_byEnergyGain = (byte)_Data.Energy;
				}
				
				_BuyEnergy( _byEnergyGain, m_unBuyActionIDTemp );
				break;
			}
		}
	}
	
	void _OnClickYNUINoButton()
	{
		MsgBoxUI.EFunctionType _EFucntionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction();
		switch( _EFucntionType )
		{
			case MsgBoxUI.EFunctionType.EFT_BUY_ACTION_QUERY_MAX:
			{
				// Calls the inherited parameterless ShowUI, which skips the energy check, the page
				// refresh and the context update done by ShowUI(EFunctionType).
				ShowUI();
				break;
			}
		}
	}
	#endregion
	
	#region Debug
	void _ShowDebugInfo()
	{
		// The debug overlay is drawn only when m_bDebugShowInfo is set.
		if( !m_bDebugShowInfo )
		{
			return;
		}
		
		Rect rectInfo = new Rect( 10f, 50f, 300f, 60f );
		GUIStyle guiStyle = new GUIStyle();
		guiStyle.alignment = TextAnchor.MiddleLeft;
		GUI.Box( new Rect( 0, 0, 300f, 600f ), string.Empty );
		
		// Labels are stacked 20 px apart, starting at y = 70; the gem line, when present, lands at
		// 150.
		rectInfo.y += 20f;
		GUI.Label( rectInfo, "m_nDebugRealMoney=" + UserData.m_nDebugRealMoney );
		rectInfo.y += 20f;
		GUI.Label( rectInfo, "m_nDebugDiamond=" + UserData.m_nDebugDiamond );
		rectInfo.y += 20f;
		GUI.Label( rectInfo, "m_nDebugGold=" + UserData.m_nDebugGold );
		rectInfo.y += 20f;
		GUI.Label( rectInfo, "m_nDebugEnergy=" + UserData.m_nDebugEnergy );
		
		// Entity
		if( m_TownPlayerEntity != null )
		{
			rectInfo.y += 20f;
			GUI.Label( rectInfo, "m_nPlayerGem=" + m_TownPlayerEntity.Gem );
		}
	}
	#endregion
}
