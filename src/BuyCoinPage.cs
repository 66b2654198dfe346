/*
 * One row of the coin shop. Init binds the row's panel and its price and reward fields by index.
 * UpdateOptionContent fills them from the Currency row at index + 1 and colours the price by
 * whether the given diamond count covers it.
 */
using UnityEngine;

/// <summary>
/// 購買金幣分頁
/// </summary>

public class BuyCoinPage : UIPageBase {

	#region 變數宣告
	
	public const string		m_sBuyBtnEventID = "BuyCoinUIBtnPanel.OKButton";
	
	const string			LOG_SCOP = "BuyCoinPage";
	const float				m_fOriginPicLargeSizeX = 422f;
	const float				m_fOriginPicSmallSizeX = 240f;
	const string			m_sPanelID = "BuyCoinUILinePanel";
	
	UIPanel					m_Panel;

	UIField2BG				m_RealPriceField = new UIField2BG();
    UIFieldBG               m_RewardCoinField = new UIFieldBG();
	#endregion
	
	#region Method
	
	public BuyCoinPage( int nIndex = -1 )
	{
		m_nCommonIndex = nIndex;
	}
	
	public bool Init()
	{
		// Index 0 gives panel "BuyCoinUILinePanel1", with fields under "/RealPricePanel" and
		// "/RewardCoinPanel". The default index -1 gives "BuyCoinUILinePanel0".
		string _sPanelName = m_sPanelID + (m_nCommonIndex+1).ToString();
		if( !FindPanel( out m_Panel, _sPanelName ) )
		{
			return false;
		}
		
		m_RealPriceField.SetPanelID( _sPanelName + "/RealPricePanel" );
		m_RewardCoinField.SetPanelID( _sPanelName + "/RewardCoinPanel" );
		
		if( !m_RealPriceField.Init() )
		{
			return false;
		}
		if( !m_RewardCoinField.Init() )
		{
			return false;
		}
        
        m_Panel.name = m_sPanelID;
        
		return true;
	}
	
	public UIPanel GetPanel()
	{
		return m_Panel;
	}
	
	public void UpdateOptionContent( uint unPlayerDiamond )
	{
		float _fPosY = m_Panel.transform.localPosition.y;
		
		Peldevio.PeldevioDebug.Log( LOG_SCOP, "UpdateOptionContent: m_nCommonIndex=" + m_nCommonIndex + ", _fPosY=" + _fPosY );
		
		uint unID = (uint)( m_nCommonIndex + 1 );
		EntityLibrary.Currency _CurrenvyData = EntityLibrary.TableManager.GetCurrency( unID );
		if( _CurrenvyData == null )
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "UpdateOptionContent: _Data is null" );
			return;
		}
		
		string sTemp = _CurrenvyData.Money.ToString( "###,##0" );
		m_RewardCoinField.UpdateData( sTemp );
		
		// The leading x is a literal, and the digits are grouped with the current culture's
		// separator, e.g. 1500 gives "x1,500" and 0 gives "x0".
		sTemp = _CurrenvyData.Price.ToString( "x###,##0" );
		m_RealPriceField.UpdateData( sTemp, string.Empty );
		
		// The price turns red when diamonds fall short, e.g. 20 < 30; an equal count is treated as
		// affordable.
		if( unPlayerDiamond < _CurrenvyData.Price )
		{
			m_RealPriceField.SetLabelColor( Color.red );
		}
		else
		{
			m_RealPriceField.SetLabelColor( Color.black );
		}
	}
	
	#endregion
}
