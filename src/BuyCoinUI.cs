/*
 * Coin shop panel. Update retries Init until the prefab, five coin pages and the hot and cheap tag
 * panels are all found. ShowUI records the caller's context, fills each page, and moves each tag
 * panel to the Y position of the page whose Currency row carries that tag. A buy click checks the
 * chosen row, refuses a total at or above uint.MaxValue, and queues a gem-shop prompt chosen by
 * the context when diamonds fall short. Otherwise _BuyCoin charges the local debug values, or
 * sends a gem payment and then raises OnSendCloseUI.
 */
using UnityEngine;
using EntityLibrary;

/// <summary>
/// 購買金幣的介面
/// </summary>

public class BuyCoinUI : UIScriptBase {

	#region 變數宣告
//////////////////////共用的參數
	//介面功能
	public enum EFunctionType
	{
		/// <summary>
		/// Context passed to ShowUI. Each value between EFT_NOTHING and EFT_MAX selects the
		/// MsgBoxUI gem-shop prompt of the same name in _OnClickBuyBtn, and the value is handed
		/// back through OnSendCloseUI.
		/// </summary>
		EFT_NOTHING = 0,
		EFT_BAG_BUY_COIN_GEM_COMFIRM,
		EFT_STORE_BUY_ITEM_GEM_COMFIRM,
		EFT_REVIVE_COST_GEM_COMFIRM,
		EFT_MAX
	}
	
	public enum ETagType
	{
		/// <summary>
		/// Compared against Currency.Tag: 1 means hot and 2 means cheap.
		/// </summary>
		ETT_NOTHING = 0,
		ETT_HOT,
		ETT_CHEAP,
		ETT_MAX
	}
	
	public const string		m_sBackBtnEvent = "BuyCoinUIBtnPanel.CancelButton";//返回鍵的事件ID
	const string			LOG_SCOP = "BuyCoinUI";
	const int 				m_nBuyCoinPageMaxNum = 5;
	const string			m_sPrefabID = "BuyCoinUIPrefab";
//////////////////////項目背景
	const string			m_sPanelID = "BuyCoinUIPanel";//背景ＵＩ名稱
	const string			m_sCheapPanelID = m_sPanelID + "/CheapPanel";//背景ＵＩ名稱
	const string			m_sHotPanelID = m_sPanelID + "/HotPanel";//背景ＵＩ名稱
	
	public delegate void SendCloseUI(EFunctionType eType);
	/// <summary>
	/// Raised with the current context only after a server payment request. Local purchases,
	/// refusals and the back button do not raise it.
	/// </summary>
	public SendCloseUI			OnSendCloseUI;
	
	UIPanel					m_CheapPanel;
	UIPanel					m_HotPanel;

	/// <summary>
	/// Set before the scan in _InitTagField, so the scan runs at most once, even if a row is
	/// missing.
	/// </summary>
	bool					m_bInitTagField = false;
	TownPlayerEntity		m_TownPlayerEntity;
	
	EFunctionType			m_eFunction = EFunctionType.EFT_MAX;//功能
	BuyCoinPage[]			m_BuyCoinPageList = new BuyCoinPage[m_nBuyCoinPageMaxNum];
	/// <summary>
	/// Stays -1 until _InitTagField finds a tagged row. The position updates skip an out-of-range
	/// index with a warning.
	/// </summary>
	int						m_nCheapIndex = -1;
	int						m_nHotIndex = -1;
	
	bool					m_bDebugLog = true;
	#endregion
	
	#region 顯示與設定	
	//顯示購買金幣介面
	public void ShowUI( EFunctionType eFuncType )
	{
		base.ShowUI();
		
		m_eFunction = eFuncType;
		// The tag scan must run before positioning, because the hot and cheap indices come from
		// it.
		_InitTagField();
		_UpdateAllOption();
		_UpdateHotOption( m_nHotIndex );
		_UpdateCheapOption( m_nCheapIndex );
		
	}
	//
	public EFunctionType GetFunction()
	{
		return m_eFunction;
	}
	//
	public void SetTownPlayerEntity( TownPlayerEntity value )
	{
		// Only the first entity is kept. Start and OnDestroy clear the field.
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
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "Awake" );
	}
	
	void Start() 
	{
		m_TownPlayerEntity = null;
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
		UIEventManager.OnClickEvent.GetEvent( "BuyCoinUIBtnPanel.OKButton" ).OnEvent += _OnClickBuyBtn;
	}
	//取消監聽事件
	void UnRegister()
	{
		//返回鈕
		UIEventManager.OnClickEvent.GetEvent( m_sBackBtnEvent ).OnEvent -= _OnClickBackButton;
		//確定購買
		UIEventManager.OnClickEvent.GetEvent( "BuyCoinUIBtnPanel.OKButton" ).OnEvent -= _OnClickBuyBtn;
	}
	void Update() 
	{
		if( !m_bInit )
		{
			Init();
			return;
		}	
	}
	void Init()
	{
		if( Application.isLoadingLevel ) 
		{
			return;
		}	
		
		//讀取物件
		if( _LoadPrefabAtMain( m_sPrefabID ) )
		{
			// If a page fails, Init returns and the next frame rebuilds every page from index 0.
			for( int i=0; i<m_nBuyCoinPageMaxNum; ++i )
			{
				m_BuyCoinPageList[i] = new BuyCoinPage(i);
				if( !m_BuyCoinPageList[i].Init() )
				{
					return;
				}
			}
			
			// If either tag panel is missing, Init also retries on the next frame.
			if( !UIPageBase.FindPanel( out m_CheapPanel, m_sCheapPanelID ) )
			{
				return;
			}
			if( !UIPageBase.FindPanel( out m_HotPanel, m_sHotPanelID ) )
			{
				return;
			}
			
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
	}
	#endregion
	
	#region 按下按鍵
	void _OnClickBackButton()
	{
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "_OnClickBackButton" );
		m_PanelGameObject.SetActive( false );
	}
	
	void _OnClickBuyBtn()
	{
		HideUI();
		
		// Uses the same one-based numbering as BuyCoinPage: index 0 gives Currency row 1.
		uint _unID = (uint)( UI.UIManager.GetCurrentTouchCustomDataIndex() + 1 );
		if( m_bDebugLog )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_OnClickBuyBtn: _unID=" + _unID );
		}
		
		if( m_TownPlayerEntity == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "_OnClickBuyBtn: m_TownPlayerEntity=null, _unID=" + _unID );
			return;
		}
		
		EntityLibrary.Currency _Data = EntityLibrary.TableManager.GetCurrency( _unID );
		if( _Data == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "_OnClickBuyBtn: _Data=null, _unID=" + _unID );
			return;
		}
		
		// The sum is taken in long so it cannot wrap. For example, 4,294,967,000 + 500 =
		// 4,294,967,500, which is ≥ 4,294,967,295, so the notice is shown instead.
		if( (long)_GetPlayerMoney() + _Data.Money >= uint.MaxValue )
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_NOTHING, 
					MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, 
					StringTranslator.GetText( "MONEY_SHOP_MAX_TITLE" ), 
					StringTranslator.GetText( "MONEY_SHOP_MAX" ), 0 );
			return;
		}
		
		// When diamonds fall short, a prompt chosen by the context is queued; EFT_NOTHING and
		// EFT_MAX queue nothing. In every case nothing is bought.
		if( _GetPlayerDiamond() < _Data.Price )
		{
			// 詢問是否要買鑽石
			switch( m_eFunction )
			{
				case EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM:
					CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_BAG_BUY_COIN_GEM_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
							StringTranslator.GetText( "GEM_SHOP_TITLE" ), StringTranslator.GetText( "GEM_SHOP" ), 0 );
					break;
				case EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM:
					CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_STORE_BUY_ITEM_GEM_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
							StringTranslator.GetText( "GEM_SHOP_TITLE" ), StringTranslator.GetText( "GEM_SHOP" ), 0 );
					break;
				case EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM:
					CommonUIManager.GetInstance().AddMessageBoxQueue( MsgBoxUI.EFunctionType.EFT_REVIVE_COST_GEM_COMFIRM, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, 
							StringTranslator.GetText( "GEM_SHOP_TITLE" ), StringTranslator.GetText( "GEM_SHOP" ), 0 );
					break;
			}
			return;
		}
		_BuyCoin( _unID );
	}
	#endregion
	
	#region 按鈕內容與設定

	void _InitTagField()
	{
		if( m_bInitTagField )
		{
			return;
		}
		m_bInitTagField = true;
		
		if( m_bDebugLog )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_InitTagField" );
		}
		for( int i=0; i<m_nBuyCoinPageMaxNum; ++i )
		{
			uint unID = (uint)( i + 1 );
			EntityLibrary.Currency _Data = EntityLibrary.TableManager.GetCurrency( unID );
			if( _Data == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOP, "_InitTagField: _unID=" + unID );
				return;
			}
			// If several rows share a tag, the last row scanned wins. Rows with other tag values
			// leave the indices unchanged.
			if( _Data.Tag == (uint)ETagType.ETT_HOT )
			{
				m_nHotIndex = i;
				
				if( m_bDebugLog )
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, "_InitTagField: m_nHotIndex=" + m_nHotIndex );
				}
			}
			
			if( _Data.Tag == (uint)ETagType.ETT_CHEAP )
			{
				m_nCheapIndex = i;
				
				if( m_bDebugLog )
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, "_InitTagField: m_nCheapIndex=" + m_nCheapIndex );
				}
			}
		}
	}
	
	void _UpdateAllOption()
	{
		for( int i=0; i<m_nBuyCoinPageMaxNum; ++i )
		{
			m_BuyCoinPageList[i].UpdateOptionContent( _GetPlayerDiamond() );
		}
	}
	
	void _UpdateHotOption( int nIndex )
	{
		if( nIndex < 0 || nIndex >= m_nBuyCoinPageMaxNum )
		{
			Peldevio.PeldevioDebug.Warning( LOG_SCOP, "_UpdateHotOption: nIndex=" + nIndex );
			return;
		}
		
		// The tag panel takes the page panel's local Y, e.g. a page at -120 puts the hot panel at
		// -120.
		float _fPosY = m_BuyCoinPageList[nIndex].GetPanel().transform.localPosition.y;
		UI.UIManager.SetUIPositionY( m_HotPanel.gameObject, _fPosY );
	}
	
	void _UpdateCheapOption( int nIndex )
	{
		if( nIndex < 0 || nIndex >= m_nBuyCoinPageMaxNum )
		{
			Peldevio.PeldevioDebug.Warning( LOG_SCOP, "_UpdateCheapOption: nIndex=" + nIndex );
			return;
		}
		
		float _fPosY = m_BuyCoinPageList[nIndex].GetPanel().transform.localPosition.y;
		UI.UIManager.SetUIPositionY( m_CheapPanel.gameObject, _fPosY );
	}
	#endregion
	
	#region Method
	uint _GetPlayerMoney()
	{
		if( UserData.m_bDebugLocal )
		{
			return (uint)UserData.m_nDebugGold;
		}
		else
		{
			// Returns 0 when the entity is missing.
			if( m_TownPlayerEntity == null )
			{
				Peldevio.PeldevioDebug.Error( LOG_SCOP, "_GetPlayerMoney: m_TownPlayerEntity=null" );
				return 0;
			}
			return m_TownPlayerEntity.Money;
		}
	}
	
	void _BuyCoin( uint unMoneyID )
	{
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyCoin: unMoneyID=" + unMoneyID );
		
		if( UserData.m_bDebugLocal )//本地端測試
		{
			_BuyCoinByLocal( unMoneyID );
			return;
		}
		
		EntityLibrary.Currency _Data = EntityLibrary.TableManager.GetCurrency( unMoneyID );
		if( _Data == null )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "_BuyCoin: _Data=null, unMoneyID=" + unMoneyID );
			return;
		}
		// Only the row ID is sent. The close callback follows at once, without waiting for a
		// reply.
		Game.GetInstance().GetGameClient().Town.PayByGems( EntityLibrary.TownRequestPaymentEvent.EOrderType.EOT_MONEY, unMoneyID );
		
		if( OnSendCloseUI != null )
		{
			OnSendCloseUI( m_eFunction );
		}
	}
	
	void _BuyCoinByLocal( uint unMoneyID )
	{
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyCoinByLocal: UserData.m_nDebugGold=" + UserData.m_nDebugGold + ", unMoneyID=" + unMoneyID );
		EntityLibrary.Currency _Data = EntityLibrary.TableManager.GetCurrency( unMoneyID );
		if( _Data == null )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyCoinByLocal: _Data=null, unMoneyID=" + unMoneyID );
			return;
		}
		if( UserData.m_nDebugDiamond < (long)_Data.Price )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyCoinByLocal: Diamond not enough" );
			return;
		}
		// Unlike the click check, this allows a total exactly equal to uint.MaxValue.
		if( UserData.m_nDebugGold + (long)_Data.Money > uint.MaxValue )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyCoinByLocal: Money out of range" );
			return;
		}
		
		// Example: 50 diamonds, price 20, gold 1000 and money 500 become 30 diamonds and 1500
		// gold.
		UserData.m_nDebugDiamond = UserData.m_nDebugDiamond - (int)_Data.Price;
		UserData.m_nDebugGold += (int)_Data.Money;
		
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "_BuyCoinByLocal: UserData.m_nDebugGold=" + UserData.m_nDebugGold );
	}
	
	uint _GetPlayerDiamond()
	{
		if( UserData.m_bDebugLocal )
		{
			return (uint)UserData.m_nDebugDiamond;
		}
		return m_TownPlayerEntity.Gem;
	}
	#endregion
}
