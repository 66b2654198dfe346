/*
 * Shows one store item in a slot and forwards button events to delegates along with the slot's
 * item ID. Start adds handlers to UIEventManager events keyed by BuyUIPanel. plus each button's
 * name, and OnLeave removes the same ones. Nothing in this class calls OnLeave, so the handlers
 * stay registered until it is called. OnUpdate fills the slot from an item template and sets
 * m_ItemID last.
 */
using UnityEngine;
using Peldevio;

/// <summary>
/// Added this file for handling slot buy event
/// </summary>
public class StoreItemSlot : MonoBehaviour
{
	public delegate void ClickBuyFinish(uint ItemID);

	/// <summary>
	/// Assigned from outside; each delegate is called only when set, and receives m_ItemID, which
	/// is 0 until OnUpdate runs.
	/// </summary>
	public ClickBuyFinish OnClickBuy;
	public ClickBuyFinish OnClickTest;
	public ClickBuyFinish OnClickBuyIcon;

	public UISprite m_Close    = null;
	public UISprite m_Hot      = null;
	public UISprite m_Icon     = null;
	public UISprite m_New      = null;
	public UISprite m_Special  = null;
	public UILabel m_MoneyFail = null;
	public UILabel m_Money     = null;
	public UILabel m_MyNumber  = null;
	public UILabel m_ItemName  = null;
	public UILabel m_TitleFail = null;
	public UIButton m_BuyButton  = null;
	public UIButton m_TestButton = null;
	public UIButton m_BuyIconButton = null;
	public uint m_ItemID;

	void Start()
	{
		if(m_BuyButton)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyUIPanel." + m_BuyButton.name).OnEvent += OnBuy;
		}
		
		if (m_TestButton)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyUIPanel." + m_TestButton.name).OnEvent += OnTest;
		}
		
		if (m_BuyIconButton)
		{
			// The icon button uses the long-press event, not the click event used by the other two
			// buttons.
			UIEventManager.OnLongPressEvent.GetEvent("BuyUIPanel." + m_BuyIconButton.name).OnEvent += OnBuyIcon;
		}
	}
	
	public void OnLeave()
	{
		if(m_BuyButton)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyUIPanel." + m_BuyButton.name).OnEvent -= OnBuy;
		}
		
		if (m_TestButton)
		{
			UIEventManager.OnClickEvent.GetEvent("BuyUIPanel." + m_TestButton.name).OnEvent -= OnTest;
		}
		
		if (m_BuyIconButton)
		{
			UIEventManager.OnLongPressEvent.GetEvent("BuyUIPanel." + m_BuyIconButton.name).OnEvent -= OnBuyIcon;
		}
	}

	public void OnBuy()
	{
		if(OnClickBuy != null)
		{
			OnClickBuy(m_ItemID);
		}
	}
	
	public void OnTest()
	{
		if(OnClickTest != null)
		{
			OnClickTest(m_ItemID);
		}
	}

	public void OnBuyIcon()
	{
		if(OnClickBuyIcon != null)
		{
			OnClickBuyIcon(m_ItemID);
		}
	}


	public void OnUpdate(EntityLibrary.ItemTemplate ItemTemplateData,int MyNumber)
	{
		// The ID is cleared first and every badge and failure widget hidden, so a reused slot
		// keeps none of its previous item's state; only HOT, NEW or SALE in TextureName turns a
		// badge back on.
		m_ItemID = 0;
		m_Close.gameObject.SetActive(false);
		m_Hot.gameObject.SetActive(false);
		m_New.gameObject.SetActive(false);
		m_Special.gameObject.SetActive(false);
		m_MoneyFail.gameObject.SetActive(false);
		m_TitleFail.gameObject.SetActive(false);

		m_Icon.spriteName = ItemTemplateData.Icon;
		if (ItemTemplateData.TextureName == "HOT" )
		{
			m_Hot.gameObject.SetActive(true);
		}
		if ( ItemTemplateData.TextureName == "NEW" )
		{
			m_New.gameObject.SetActive(true);
		}
		if ( ItemTemplateData.TextureName == "SALE" )
		{
			m_Special.gameObject.SetActive(true);
		}
		m_Money.text  = ItemTemplateData.Price.ToString();
		m_MyNumber.text = MyNumber.ToString();
		m_ItemName.text = ItemTemplateData.Name;

		m_ItemID = ItemTemplateData.ID;
	}
}
