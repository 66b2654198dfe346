/*
 * Drives six category toggles that share one radio group and turns the checked one into an
 * EItemType. Start binds each assigned toggle's change event to its own handler. Each handler
 * ignores the uncheck half of a change, stores its type in m_CurrentItemType and passes it to
 * OnClickFinish. OnUpdateClickType works the other way, checking the toggle for a given type. The
 * weapon and function handlers can also set a waiting TrainManager flag, and OnLeave removes the
 * handlers bound in Start.
 */
using UnityEngine;
using EntityLibrary;

public class ItemTypeStorage : MonoBehaviour {

    public delegate void ClickItemTypeFinish(EntityLibrary.EItemType ItemType);
    public ClickItemTypeFinish OnClickFinish;
    public UIPanel m_UIPanel = null;
    public UIToggle m_Body = null;
    public UIToggle m_Face = null;
    public UIToggle m_Hair = null;
    public UIToggle m_Head = null;
    public UIToggle m_Weapon = null;
    public UIToggle m_Function = null;
    /// <summary>
    /// The last selected category; it stays EIT_HAIR until a handler runs or OnUpdateClickType is
    /// called.
    /// </summary>
    public EItemType m_CurrentItemType = EItemType.EIT_HAIR;
    // Use this for initialization
    void Start() 
    {
        // Skips unassigned toggles; setting radioButtonRoot to this transform places every
        // assigned toggle in one radio group.
        if (m_Body)
        {
            EventDelegate.Add(m_Body.onChange, OnClickBodyIcon);
            m_Body.radioButtonRoot = transform;
        }
        if (m_Face)
        {
            EventDelegate.Add(m_Face.onChange, OnClickFaceIcon);
            m_Face.radioButtonRoot = transform;
        }
        if (m_Hair)
        {
            EventDelegate.Add(m_Hair.onChange, OnClickHairIcon);
            m_Hair.radioButtonRoot = transform;
        }
        if (m_Head)
        {
            EventDelegate.Add(m_Head.onChange, OnClickHeadIcon);
            m_Head.radioButtonRoot = transform;
        }
        if (m_Weapon)
        {
            EventDelegate.Add(m_Weapon.onChange, OnClickWeaponIcon);
            m_Weapon.radioButtonRoot = transform;
        }
        if (m_Function)
        {
            EventDelegate.Add(m_Function.onChange, OnClickFunctionIcon);
            m_Function.radioButtonRoot = transform;
        }
    }
    /// <summary>
    /// Removes exactly the handlers Start added, using the same null guards.
    /// </summary>
    public void OnLeave()
    {
        if (m_Body)
        {
            EventDelegate.Remove(m_Body.onChange, OnClickBodyIcon);
        }
        if (m_Face)
        {
            EventDelegate.Remove(m_Face.onChange, OnClickFaceIcon);
        }
        if (m_Hair)
        {
            EventDelegate.Remove(m_Hair.onChange, OnClickHairIcon);
        }
        if (m_Head)
        {
            EventDelegate.Remove(m_Head.onChange, OnClickHeadIcon);
        }
        if (m_Weapon)
        {
            EventDelegate.Remove(m_Weapon.onChange, OnClickWeaponIcon);
        }
        if (m_Function)
        {
            EventDelegate.Remove(m_Function.onChange, OnClickFunctionIcon);
        }
    }

    /// <summary>
    /// Records the type and checks its toggle. The toggles for the six listed types must be
    /// assigned, since they are used here without the null checks Start applies. Any other value
    /// only updates m_CurrentItemType.
    /// </summary>
    public void OnUpdateClickType(EItemType ItemType)
    {
        m_CurrentItemType = ItemType;
        switch (m_CurrentItemType)
        {
            case EItemType.EIT_BODY:
                m_Body.value = true;
                break;
            case EItemType.EIT_FACE:
                m_Face.value = true;
                break;
            case EItemType.EIT_FUNCTION:
                m_Function.value= true;
                break;
            case EItemType.EIT_HAIR:
                m_Hair.value = true;
                break;
            case EItemType.EIT_HEAD:
                m_Head.value = true;
                break;
            case EItemType.EIT_WEAPON:
                m_Weapon.value = true;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// UIToggle.current is the toggle whose change is being reported; a false value is the
    /// previously selected toggle being unchecked, and it is ignored. The five handlers below
    /// follow the same pattern.
    /// </summary>
    private void OnClickBodyIcon()
    {
        bool value = UIToggle.current.value;
        if (!value)
            return;
        m_CurrentItemType = EItemType.EIT_BODY;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType);
        }
    }

    private void OnClickFaceIcon()
    {
        bool value = UIToggle.current.value;
        if (!value)
            return;
        m_CurrentItemType = EItemType.EIT_FACE;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType);
        }
    }

    private void OnClickHairIcon()
    {
        bool value = UIToggle.current.value;
        if (!value)
            return;
        m_CurrentItemType = EItemType.EIT_HAIR;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType);
        }
    }

    private void OnClickHeadIcon()
    {
        bool value = UIToggle.current.value;
        if (!value)
            return;
        m_CurrentItemType = EItemType.EIT_HEAD;
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType);
        }
    }

    private void OnClickWeaponIcon()
    {
        bool value = UIToggle.current.value;
        if (!value)
            return;
        m_CurrentItemType = EItemType.EIT_WEAPON;
        // The TrainManager flag is set before OnClickFinish is called, so listeners already see
        // the updated step.
        _HandleTrainWeaponButton();
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType);
        }
    }

    private void OnClickFunctionIcon()
    {
        bool value = UIToggle.current.value;
        if (!value)
            return;
        m_CurrentItemType = EItemType.EIT_FUNCTION;
        _HandleTrainFunctionButton();
        if (OnClickFinish != null)
        {
            OnClickFinish(m_CurrentItemType);
        }
    }

    /// <summary>
    /// Sets the item page flag only when TrainManager is enabled and is currently waiting on
    /// exactly that flag.
    /// </summary>
    private void _HandleTrainFunctionButton()
    {
        if (TrainManager.GetInstance().IsEnable())
        {
            if ( TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_CLICK_ITEM_PAGE)
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_ITEM_PAGE);
            }
        }

    }

    /// <summary>
    /// Same check as the function tab hook, but for the weapon page flag.
    /// </summary>
    private void _HandleTrainWeaponButton()
    {
        if (TrainManager.GetInstance().IsEnable())
        {
            if ( TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_CLICK_WEAPON_PAGE)
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_WEAPON_PAGE);
            }
        }

    }

}
