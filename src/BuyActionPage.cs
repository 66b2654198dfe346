/*
 * Fills one row of the energy purchase list from the energy price table. Init binds the row's
 * panel and its two child fields. UpdateOptionContent then writes the energy amount and the price,
 * and colors the price by whether the player can pay. The zero-based m_nCommonIndex picks both the
 * panel, by name suffix, and the table row, as index plus one. Init must succeed before
 * UpdateOptionContent, which reads m_Panel without a null check.
 */
using EntityLibrary;
using UnityEngine;
using System;
using UI;

//------------------------------------
// 購買體力
//------------------------------------
public class BuyActionPage : UIPageBase
{
	public const string m_sBuyBtnEventID = "BuyActionUIBtnPanel.OKButton";
	
	const string m_sFullAction = "Full";
	
	const string m_sPanelID = "BuyActionUILinePanel";
	
	const String LOG_SCOP = "BuyActionPage";

	private UIPanel m_Panel = null;
	
	private UIFieldBase m_RewardActionField = new UIFieldBase();
	private UIField2 m_RealPriceField = new UIField2();

	private bool m_bDebugLog = false;
	
	/// <summary>
	/// With the default of -1, the panel suffix and the table id both come out as 0.
	/// </summary>
	public BuyActionPage(int nIndex = -1)
	{
		m_nCommonIndex = nIndex;
	} 
	
	public bool Init()
	{
		// Index 0 yields the id BuyActionUILinePanel1, and the child field paths below are built
		// under this id.
		string _id = m_sPanelID + (m_nCommonIndex+1);
		if (!UIPageBase.FindPanel( out m_Panel, _id))
		{
			return false;
		}
		
		m_RewardActionField.SetPanelID(_id+"/RewardActionPanel");
		m_RealPriceField.SetPanelID(_id+"/RealPricePanel");
		
		if (!m_RealPriceField.Init())
		{
			return false;
		}
		if (!m_RewardActionField.Init())
		{
			return false;
		}
		// Renaming drops the numeric suffix, so a later scene lookup by the numbered id no longer
		// matches this panel.
		m_Panel.name = m_sPanelID;
		return true;
	}
	
	public UIPanel GetPanel()
	{
		return m_Panel;
	}
	
	public void UpdateOptionContent(uint unPlayerDiamond)
	{		
		float _fPosY = m_Panel.transform.localPosition.y;
       	if (m_bDebugLog)
       	{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "UpdateOptionContent: m_nCommonIndex="+m_nCommonIndex+", _fPosY="+_fPosY );
		}
       	
		uint _id = (uint)(m_nCommonIndex+1);
		EnergyPrice _Data = TableManager.GetEnergyPrice(_id);
		if ( null == _Data )
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOP, "UpdateOptionContent: _Data is null" );
			return;
		}

		// An Energy of 0 shows the Full label instead of a number; otherwise 12000 is shown as
		// 12,000.
		if (_Data.Energy==0)
		{
			m_RewardActionField.UpdateData(m_sFullAction);			
		}
		else
		{
			string _energy = _Data.Energy.ToString("###,##0");
			m_RewardActionField.UpdateData(_energy);
		}

		// The leading x is a literal in the format, so a price of 1500 becomes x1,500.
		string _sPrice = _Data.Price.ToString("x###,##0");
		m_RealPriceField.UpdateData(_sPrice, String.Empty);
		// Red marks a price the player cannot afford; a price exactly equal to the player's
		// diamonds stays white.
		if (unPlayerDiamond<_Data.Price)
		{
			m_RealPriceField.SetLabelColor(Color.red);
		}
		else
		{
			m_RealPriceField.SetLabelColor(Color.white);
		}
	}

}
