/*
 * Toggle slot showing one item's icon with an optional equip marker and count label. One
 * UpdateItem overload fills it from an ItemEntity (entity ID, equip flag, count), and the other
 * shows only an item template by ID and clears entity data. A null entity or an ID of 0 resets the
 * fields to zero or false and hides the icon, marker and count.
 */
using UnityEngine;
using System;
using EntityLibrary;
public class ItemSlot : UIToggle
{
    public UISprite m_Icon;
    public UISprite m_Equip;
    public UILabel m_Number;
    public int m_Slot;
    public ushort m_ItemID;
    public UInt64 m_EntityID;
    public bool m_bEquip;    
    /// <summary>
    /// m_Icon is required, while m_Equip and m_Number are optional. With no m_Equip, the method
    /// returns right after storing the equip flag, before the count label is touched.
    /// </summary>
    public void UpdateItem(ItemEntity AddItemEntity)
    {
        if (AddItemEntity != null)
        {
            m_ItemID = AddItemEntity.ItemID;
            ItemTemplate Temp = TableManager.GetItemTemplate(m_ItemID);
            if(Temp != null)
            {
                m_Icon.spriteName = Temp.Icon;
                m_Icon.transform.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("UpdateItem. Item ID" + m_ItemID.ToString() + "icon Name fail.");
            }                        

            m_EntityID = AddItemEntity.ID.GetID();

            m_bEquip = AddItemEntity.Equip;
            if (m_Equip == null)
            {
                return;
            }

            if (m_bEquip)
	        {
                m_Equip.transform.gameObject.SetActive(true);
	        }
	        else
	        {
                m_Equip.transform.gameObject.SetActive(false);
	        }


            // A count of 0 or below hides the label; for example, Number 3 shows "3" and Number 0
            // shows nothing.
            if (m_Number != null)
            {
                if (AddItemEntity.Number > 0)
                {
                    m_Number.text = AddItemEntity.Number.ToString();
                    m_Number.transform.gameObject.SetActive(true);
                }
                else
                {
                    m_Number.transform.gameObject.SetActive(false);
                }                
            }
        }
        else
        {
            m_bEquip = false;            
            m_EntityID = 0uL;
            m_ItemID = 0;
            m_Icon.transform.gameObject.SetActive(false);

            if (m_Number != null)
            {
                m_Number.transform.gameObject.SetActive(false);
            }

            if (m_Equip == null)
            {
                return;
            }

            m_Equip.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Template-only display. Unlike EquipmentSlot, it does not skip a repeated ID, and it always
    /// clears m_EntityID and m_bEquip, so the slot no longer refers to a specific item entity.
    /// </summary>
    public void UpdateItem(ushort ItemID)
    {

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
                
            m_EntityID = 0uL;
            m_bEquip = false;
            if (m_Equip != null)
            {
                m_Equip.transform.gameObject.SetActive(false);
            }

            if (m_Number != null)
            {
                m_Number.transform.gameObject.SetActive(false);
            }
        }
        else
        {
            m_bEquip = false;
            m_EntityID = 0uL;
            m_ItemID = 0;
            m_Icon.transform.gameObject.SetActive(false);

            if (m_Equip != null)
            {
                m_Equip.transform.gameObject.SetActive(false);
            }

            if (m_Number != null)
            {
                m_Number.transform.gameObject.SetActive(false);
            }
        }
    }
};
