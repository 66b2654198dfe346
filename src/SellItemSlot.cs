using UnityEngine;
using EntityLibrary;

/// <summary>
/// One slot of the store's sell list: shows an owned item's name, icon, count and selling price,
/// and reports its entity ID when the sell button is clicked or the icon long-pressed.
/// </summary>
public class SellItemSlot : MonoBehaviour
{
	/// <summary>
	/// Every callback receives this slot's m_EntityID.
	/// </summary>
	public delegate void ClickSellFinish(ulong EntityID);
	public event ClickSellFinish OnClickSell;
	public event ClickSellFinish OnClickSellIcon;

	public UISprite m_Icon     = null;
	public UISprite m_New      = null;
	public UILabel m_Money     = null;
	public UILabel m_MyNumber  = null;
	public UILabel m_ItemName  = null;
	public UIButton m_SellButton     = null;
	public UIButton m_SellIconButton = null;
	public ulong m_EntityID;

	// The event keys Start subscribed under, kept so OnDestroy can unsubscribe after the buttons
	// themselves are gone.
	string m_SellEventName = null;
	string m_SellIconEventName = null;

	void Start()
	{
		if (m_SellButton)
		{
			// Events are keyed by "SellUIPanel." plus the button name. ItemStorage appends the slot
			// index to the button names before this runs, so each slot has its own event.
			m_SellEventName = "SellUIPanel." + m_SellButton.name;
			UIEventManager.OnClickEvent.GetEvent(m_SellEventName).OnEvent += OnSell;
		}

		if (m_SellIconButton)
		{
			// The sell icon responds to a long press, not a click.
			m_SellIconEventName = "SellUIPanel." + m_SellIconButton.name;
			UIEventManager.OnLongPressEvent.GetEvent(m_SellIconEventName).OnEvent += OnSellIcon;
		}
	}

	/// <summary>
	/// ItemStorage destroys surplus slots, so the handlers added in Start are removed here.
	/// </summary>
	void OnDestroy()
	{
		if (m_SellEventName != null)
		{
			UIEventManager.OnClickEvent.GetEvent(m_SellEventName).OnEvent -= OnSell;
		}

		if (m_SellIconEventName != null)
		{
			UIEventManager.OnLongPressEvent.GetEvent(m_SellIconEventName).OnEvent -= OnSellIcon;
		}
	}

	void OnSell()
	{
		if (OnClickSell != null)
		{
			OnClickSell(m_EntityID);
		}
	}

	void OnSellIcon()
	{
		if (OnClickSellIcon != null)
		{
			OnClickSellIcon(m_EntityID);
		}
	}

	/// <summary>
	/// The "new" mark shows while the item's m_bNew is set; the sell panel clears that flag when it
	/// closes.
	/// </summary>
	public void OnUpdate(ItemEntity Item)
	{
		m_EntityID = Item.ID.GetID();
		m_MyNumber.text = Item.Number.ToString();
		m_New.gameObject.SetActive(Item.m_bNew);

		ItemTemplate ItemTemplateData = TableManager.GetItemTemplate(Item.ItemID);
		if (ItemTemplateData == null)
		{
			return;
		}
		m_Icon.spriteName = ItemTemplateData.Icon;
		m_Money.text = ItemTemplateData.SellingPrice.ToString();
		m_ItemName.text = ItemTemplateData.Name;
	}
}
