/*
 * A toggle slot that shows one equipped item's icon by item ID, plus a marker point that is lit
 * only when a requested item type equals this slot's ItemType. UpdateItem gets the icon name from
 * the item template table, and an ID of 0 empties the slot.
 */
using UnityEngine;
using EntityLibrary;
public class EquipmentSlot : UIToggle
{
    public UISprite m_Point;
    public UISprite m_Icon;
    public ushort m_ItemID;
    public EItemType ItemType = EItemType.EIT_MAX;
    public void UpdatePointActive(EItemType eItemType)
    {
        if(m_Point == null)
        {
            return;
        }

        if(eItemType != ItemType)
        {
            m_Point.gameObject.SetActive(false);
            return;
        }

        m_Point.gameObject.SetActive(true);
    }
    
	public void UpdateItem(ushort ItemID)
	{
	    // When the same nonzero ID is already shown, the table lookup is skipped; an ID of 0
	    // always falls through, so clearing still runs.
	    if (m_ItemID != 0 && m_ItemID == ItemID)
	    {
	        return;
	    }

	    if (ItemID != 0)
	    {
	        m_ItemID = ItemID;

    	    ItemTemplate Temp = TableManager.GetItemTemplate(m_ItemID);
	        if(Temp != null)
	        {
	            m_Icon.spriteName = Temp.Icon;
                m_Icon.transform.gameObject.SetActive(true);
	        }
            else
            {
                Debug.LogError("UpdateItem. Item ID" + ItemID.ToString() + "icon Name fail.");
            }
	    }
	    else
	    {
	        m_ItemID = 0;

            if (m_Icon.gameObject.activeSelf)
            {
                m_Icon.gameObject.SetActive(false);                
            }
	    }
	}
}
