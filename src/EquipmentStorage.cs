/*
 * Equipment panel that owns eight EquipmentSlot toggles (body, face, hair, head, weapon and three
 * function items) and turns their selection into one callback. Start wires each present slot's
 * onChange to its own click handler and groups the slots under this transform, and OnLeave removes
 * the same handlers. UpdateEquipment pushes a TownPlayerEntity's item IDs into the slots and
 * refreshes the function-item count and full labels. UpdatePoint and ClearPoint drive each slot's
 * marker, and ClearCheckState unchecks every slot. A click on a checked slot records its item type
 * in m_CurrentItemType and raises OnClickFinish; weapon and first-function clicks also report to
 * TrainManager.
 */
using UnityEngine;
using EntityLibrary;

public class EquipmentStorage : MonoBehaviour
{
    /// <summary>
    /// Receives the selected slot's item type and a number: 0 for body, face, hair, head and
    /// weapon, or 1 to 3 for the function slot index.
    /// </summary>
    public delegate void ClickEquipmentFinish(EItemType ItemType, int Number);
    public ClickEquipmentFinish OnClickFinish;
    
    public EquipmentSlot m_BodyItemSlot;
    public EquipmentSlot m_FaceItemSlot;
    public EquipmentSlot m_HairItemSlot;        
    public EquipmentSlot m_HeadItemSlot;
    public EquipmentSlot m_WeaponItemSlot;    
    public EquipmentSlot m_Function1ItemSlot;
    public EquipmentSlot m_Function2ItemSlot;    
    public EquipmentSlot m_Function3ItemSlot;

    //塞药水数目
    public UILabel m_Function1ItemUILabel;
    /// <summary>
    /// Count labels for function slots 2 and 3, alongside slot 1's label above; each shows the
    /// carried amount and is hidden while its slot is empty.
    /// </summary>
    public UILabel m_Function2ItemUILabel;
    public UILabel m_Function3ItemUILabel;
    
    //塞药水数目已满
    public UILabel m_Function1MaxUILabel;
    /// <summary>
    /// Full labels for function slots 2 and 3; UpdateEquipment shows one only when the carried
    /// amount equals the template's CarryingAmount.
    /// </summary>
    public UILabel m_Function2MaxUILabel;
    public UILabel m_Function3MaxUILabel;
    /// <summary>
    /// Item type of the last checked slot. It stays EIT_MAX until a slot is checked and is not
    /// reset when a slot is unchecked.
    /// </summary>
    public EItemType m_CurrentItemType = EItemType.EIT_MAX;
    
    /// <summary>
    /// The null checks let a layout omit any slot. Setting radioButtonRoot to this transform puts
    /// all slots in one NGUI radio group, so checking one unchecks the others, and the handlers
    /// below return when their toggle turns off.
    /// </summary>
    void Start()
    {
        if (m_BodyItemSlot)
        {
            EventDelegate.Add(m_BodyItemSlot.onChange, OnClickBodyIcon);
            m_BodyItemSlot.radioButtonRoot = transform;
        }

        if (m_FaceItemSlot)
        {
            EventDelegate.Add(m_FaceItemSlot.onChange, OnClickFaceIcon);
            m_FaceItemSlot.radioButtonRoot = transform;
        }

        if (m_HairItemSlot)
        {
            EventDelegate.Add(m_HairItemSlot.onChange, OnClickHairIcon);
            m_HairItemSlot.radioButtonRoot = transform;
        }

        if (m_HeadItemSlot)
        {
            EventDelegate.Add(m_HeadItemSlot.onChange, OnClickHeadIcon);
            m_HeadItemSlot.radioButtonRoot = transform;
        }

        if (m_WeaponItemSlot)
        {
            EventDelegate.Add(m_WeaponItemSlot.onChange, OnClickWeaponIcon);
            m_WeaponItemSlot.radioButtonRoot = transform;
        }

        if(m_Function1ItemSlot)
        {
            EventDelegate.Add(m_Function1ItemSlot.onChange, OnClickFunction1Icon);
            m_Function1ItemSlot.radioButtonRoot = transform;
        }

        if (m_Function2ItemSlot)
        {
            EventDelegate.Add(m_Function2ItemSlot.onChange, OnClickFunction2Icon);
            m_Function2ItemSlot.radioButtonRoot = transform;
        }

        if (m_Function3ItemSlot)
        {
            EventDelegate.Add(m_Function3ItemSlot.onChange, OnClickFunction3Icon);
            m_Function3ItemSlot.radioButtonRoot = transform;
        }
    }

    /// <summary>
    /// Mirrors Start by removing the same handler from the same slot; a handler left out here stays
    /// registered on that slot's onChange.
    /// </summary>
    public void OnLeave()
    {
        if (m_BodyItemSlot)
        {
            EventDelegate.Remove(m_BodyItemSlot.onChange, OnClickBodyIcon);
        }

        if (m_FaceItemSlot)
        {
            EventDelegate.Remove(m_FaceItemSlot.onChange, OnClickFaceIcon);
        }

        if (m_HairItemSlot)
        {
            EventDelegate.Remove(m_HairItemSlot.onChange, OnClickHairIcon);
        }

        if (m_HeadItemSlot)
        {
            EventDelegate.Remove(m_HeadItemSlot.onChange, OnClickHeadIcon);
        }

        if (m_WeaponItemSlot)
        {
            EventDelegate.Remove(m_WeaponItemSlot.onChange, OnClickWeaponIcon);
        }

        if(m_Function1ItemSlot)
        {
            EventDelegate.Remove(m_Function1ItemSlot.onChange, OnClickFunction1Icon);
        }

        if (m_Function2ItemSlot)
        {
            EventDelegate.Remove(m_Function2ItemSlot.onChange, OnClickFunction2Icon);
        }

        if (m_Function3ItemSlot)
        {
            EventDelegate.Remove(m_Function3ItemSlot.onChange, OnClickFunction3Icon);
        }
    }
    
    /// <summary>
    /// Unlike Start, this does not null-check the slots, so all eight must be assigned. Each slot's
    /// UpdateItem skips an unchanged nonzero ID, so calling it on every refresh only redraws slots
    /// that changed.
    /// </summary>
    public void UpdateEquipment(TownPlayerEntity PlayerEntity)
    {
        m_HairItemSlot.UpdateItem(PlayerEntity.Hair);
        m_BodyItemSlot.UpdateItem(PlayerEntity.Body);
        m_FaceItemSlot.UpdateItem(PlayerEntity.Face);
        m_HeadItemSlot.UpdateItem(PlayerEntity.Head);
        m_WeaponItemSlot.UpdateItem(PlayerEntity.Weapon);
        m_Function1ItemSlot.UpdateItem(PlayerEntity.FunctionItem1);
        m_Function2ItemSlot.UpdateItem(PlayerEntity.FunctionItem2);
        m_Function3ItemSlot.UpdateItem(PlayerEntity.FunctionItem3);

		// Every full label is hidden first, so a slot that dropped below its limit or emptied does
		// not keep a stale label; the blocks below re-show only the full ones.
		if(m_Function1MaxUILabel)
		{
			m_Function1MaxUILabel.gameObject.SetActive(false);			
		}

		if(m_Function2MaxUILabel)
		{
			m_Function2MaxUILabel.gameObject.SetActive(false);			
		}

		if(m_Function3MaxUILabel)
		{
			m_Function3MaxUILabel.gameObject.SetActive(false);			
		}

        // Example: FunctionItem1 is set, FunctionItemAmount1 = 5 and the template's CarryingAmount
        // = 5, so the count label reads "5" and the full label shows; an amount of 4 leaves the
        // full label hidden.
        if (PlayerEntity.FunctionItem1 != 0)
        {
            if(m_Function1ItemUILabel)
            {
                m_Function1ItemUILabel.gameObject.SetActive(true);
                m_Function1ItemUILabel.text = PlayerEntity.FunctionItemAmount1.ToString();
            }
			//检查数量是否达到最大
			ItemTemplate temp = EntityLibrary.TableManager.GetItemTemplate(PlayerEntity.FunctionItem1);
			if (temp.CarryingAmount == PlayerEntity.FunctionItemAmount1)
			{
				if (m_Function1MaxUILabel)
				{
					m_Function1MaxUILabel.gameObject.SetActive(true);
				}
			}
        }
        else
        {
            // For an empty function slot, only the count label is hidden here; its full label was
            // already hidden above.
            if(m_Function1ItemUILabel)
            {
                m_Function1ItemUILabel.gameObject.SetActive(false);
            }
        }

        // Function slot 2 uses the same count and full-label logic, and slot 3 below does the
        // same.
        if(PlayerEntity.FunctionItem2 != 0)
        {
            if(m_Function2ItemUILabel)
            {
                m_Function2ItemUILabel.gameObject.SetActive(true);
                m_Function2ItemUILabel.text = PlayerEntity.FunctionItemAmount2.ToString();
            }
			//检查数量是否达到最大
			ItemTemplate temp = EntityLibrary.TableManager.GetItemTemplate(PlayerEntity.FunctionItem2);
			if (temp.CarryingAmount == PlayerEntity.FunctionItemAmount2)
			{
				if (m_Function2MaxUILabel)
				{
					m_Function2MaxUILabel.gameObject.SetActive(true);
				}
			}
        }
        else
        {
            if(m_Function2ItemUILabel)
            {
                m_Function2ItemUILabel.gameObject.SetActive(false);
            }
        }

        if(PlayerEntity.FunctionItem3 != 0)
        {
            if(m_Function3ItemUILabel)
            {
                m_Function3ItemUILabel.gameObject.SetActive(true);
                m_Function3ItemUILabel.text = PlayerEntity.FunctionItemAmount3.ToString();
            }
			//检查数量是否达到最大
			ItemTemplate temp = EntityLibrary.TableManager.GetItemTemplate(PlayerEntity.FunctionItem3);
			if (temp.CarryingAmount == PlayerEntity.FunctionItemAmount3)
			{
				if (m_Function3MaxUILabel)
				{
					m_Function3MaxUILabel.gameObject.SetActive(true);
				}
			}
        }
        else
        {
            if(m_Function3ItemUILabel)
            {
                m_Function3ItemUILabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets value on each toggle directly, which unchecks all eight slots and leaves
    /// m_CurrentItemType unchanged.
    /// </summary>
    public void ClearCheckState()
    {
        m_BodyItemSlot.value = false;
        m_FaceItemSlot.value = false;
        m_HairItemSlot.value = false;
        m_HeadItemSlot.value = false;
        m_WeaponItemSlot.value = false;
        m_Function1ItemSlot.value = false;
        m_Function2ItemSlot.value = false;
        m_Function3ItemSlot.value = false;
    }

    /// <summary>
    /// Every slot whose ItemType equals eItemType shows its marker point, and all the others hide
    /// theirs.
    /// </summary>
    public void UpdatePoint(EItemType eItemType)
    {
        m_BodyItemSlot.UpdatePointActive(eItemType);
        m_FaceItemSlot.UpdatePointActive(eItemType);
        m_HairItemSlot.UpdatePointActive(eItemType);
        m_HeadItemSlot.UpdatePointActive(eItemType);
        m_WeaponItemSlot.UpdatePointActive(eItemType);
        m_Function1ItemSlot.UpdatePointActive(eItemType);
        m_Function2ItemSlot.UpdatePointActive(eItemType);
        m_Function3ItemSlot.UpdatePointActive(eItemType);
    }

        
    /// <summary>
    /// Passing EIT_MAX hides the marker on each slot whose ItemType is not EIT_MAX; a slot left at
    /// that default value would still match and show its marker.
    /// </summary>
    public void ClearPoint()
    {
        m_BodyItemSlot.UpdatePointActive(EItemType.EIT_MAX);
        m_FaceItemSlot.UpdatePointActive(EItemType.EIT_MAX);
        m_HairItemSlot.UpdatePointActive(EItemType.EIT_MAX);
        m_HeadItemSlot.UpdatePointActive(EItemType.EIT_MAX);
        m_WeaponItemSlot.UpdatePointActive(EItemType.EIT_MAX);
        m_Function1ItemSlot.UpdatePointActive(EItemType.EIT_MAX);
        m_Function2ItemSlot.UpdatePointActive(EItemType.EIT_MAX);
        m_Function3ItemSlot.UpdatePointActive(EItemType.EIT_MAX);
    }

    /// <summary>
    /// UIToggle.current is the toggle that raised onChange. Returning when its value is false
    /// ignores the uncheck half of a selection change, so OnClickFinish fires once per selection.
    /// </summary>
    void OnClickBodyIcon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }

        m_CurrentItemType = EItemType.EIT_BODY;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 0);
        }
    }

    void OnClickFaceIcon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }

        m_CurrentItemType = EItemType.EIT_FACE;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 0);
        }
    }

    void OnClickHairIcon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }

        m_CurrentItemType = EItemType.EIT_HAIR;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 0);
        }
    }

    void OnClickHeadIcon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }

        m_CurrentItemType = EItemType.EIT_HEAD;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 0);
        }
    }

    /// <summary>
    /// The training step is reported before OnClickFinish, so TrainManager sees the flag before any
    /// listener reacts.
    /// </summary>
    void OnClickWeaponIcon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }
        
        m_CurrentItemType = EItemType.EIT_WEAPON;
        _HandleTrainWeaponButton();
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 0);
        }

    }

    /// <summary>
    /// Only function slot 1 reports to TrainManager; slots 2 and 3 only raise OnClickFinish with
    /// their index.
    /// </summary>
    void OnClickFunction1Icon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }

        m_CurrentItemType = EItemType.EIT_FUNCTION;

        _HandleTrainFunctionButton();
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 1);
        }
    }

    void OnClickFunction2Icon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }

        m_CurrentItemType = EItemType.EIT_FUNCTION;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 2);
        }
    }

    void OnClickFunction3Icon()
    {
        bool chk = UIToggle.current.value;

        if (chk != true)
        {
            return;
        }

        m_CurrentItemType = EItemType.EIT_FUNCTION;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType, 3);
        }
    }

    /// <summary>
    /// Advances the training flow only when training is enabled and is currently waiting for
    /// exactly EPFT_CLICK_FIGHT_ITEM; otherwise training ignores the click.
    /// </summary>
    void _HandleTrainFunctionButton()
    {
        if(!TrainManager.GetInstance().IsEnable())
        {
            return;
        }

        if(TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_CLICK_FIGHT_ITEM)
        {
            return;
        }
        TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_FIGHT_ITEM);
    }

    /// <summary>
    /// Uses the same guard as the function handler, but for EPFT_CLICK_WEAPON_OF_EQUIP.
    /// </summary>
    void _HandleTrainWeaponButton()
    {
        if (!TrainManager.GetInstance().IsEnable())
        {
            return;
        }

        if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_CLICK_WEAPON_OF_EQUIP)
        {
            return;
        }
        TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_WEAPON_OF_EQUIP);
    }
};
