/*
 * Lays out and refreshes a list of item slots under this object in one of three modes: bag slots
 * (ItemSlot), store buy slots (StoreItemSlot) or store sell slots (SellItemSlot). Missing slots
 * are cloned from the matching template. The Reposition methods build or trim the child slots and
 * place them on a padded grid. The Update methods then push data from a TownPlayerEntity or the
 * item template table into those children in hierarchy order. Slot clicks are relayed outward
 * through the public delegate fields, and bag icon selection and long press can also advance flags
 * held by TrainManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Peldevio;
using Peldevio.IO;
using EntityLibrary;

public class ItemStorage : MonoBehaviour
{    
    private const string LOG_SCOP = "ItemStorage";
    /// <summary>
    /// Callback shapes passed on to the owner: store slot buttons report a template ItemID, sell
    /// slot buttons an entity's EntityID, and bag icons report both.
    /// </summary>
    public delegate void ClickButtonFinish(uint ItemID);
    public delegate void ClickButtonFinish2(ulong EntityID);
    public delegate void ClickIconFinish(uint ItemID,ulong EntityID);
    public ClickIconFinish OnClickIconFinish;
    public ClickButtonFinish OnClickBuyButton;
    public ClickButtonFinish OnClickTestAvatarButton;
    public ClickButtonFinish OnClickBuyTipIconButton;
    public ClickButtonFinish2 OnClickSellButton;
    public ClickButtonFinish2 OnClickSellTipIconButton;
    public ItemSlot m_ItemSlotTemplate = null;
    public StoreItemSlot m_StoreItemSlotTemplate = null;
    public SellItemSlot m_SellItemSlotTemplate = null;
    /// <summary>
    /// Caps how many slots RepositionItemSlot places or creates; the two store reposition methods
    /// overwrite it, together with m_MaxRows and m_MaxColumns, with the number of entries they
    /// count.
    /// </summary>
    public int m_MaxItemCount = 8;
    public int m_MaxRows = 4;
    public int m_MaxColumns = 2;
    /// <summary>
    /// Grid cell size in local units: a slot centre is padding + (index + 0.5) * spacing, so with
    /// the defaults the second row sits at y = -10 - 1.5 * 128 = -202.
    /// </summary>
    public int m_Spacing = 128;
    public int m_Padding = 10;
    /// <summary>
    /// Requests a single layout on the next Update; it is cleared before Reposition runs, so one
    /// request gives one pass.
    /// </summary>
    public bool m_RepositionNow = false;
    public EntityLibrary.EItemType m_ItemType = EntityLibrary.EItemType.EIT_HAIR;
    /// <summary>
    /// Offset into the player's item list for the current type; UpdateItem fills bag slot j from
    /// list entry j + m_BagNumber.
    /// </summary>
    public int m_BagNumber = default(int);
    /// <summary>
    /// Child index of the bag slot last found checked, written by OnClickIcon; it holds 99 until a
    /// checked slot is found.
    /// </summary>
    public int m_CurrentCheckedSlot = 99;
    /// <summary>
    /// Gates all debug logging in this class; being static, it applies to every instance at once.
    /// </summary>
    static private bool m_ShowLog = false;
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Destroys every slot child of all three kinds, detaching the sell and store click relays from
    /// each slot before its object goes.
    /// </summary>
    public void OnLeave()
    {
        SellItemSlot[] childs = gameObject.GetComponentsInChildren<SellItemSlot>();
        int j = 0;
        while (j < childs.Length)
        {
            GameObject go = childs[j].gameObject;
            SellItemSlot sellslot = go.GetComponent<SellItemSlot>();
            if (sellslot != null)
            {
                sellslot.OnClickSell -= new SellItemSlot.ClickSellFinish(OnClickSell);
                sellslot.OnClickSellIcon -= new SellItemSlot.ClickSellFinish(OnClickSellTipIcon);
            }
            Destroy(go);
            j++;
        }

        StoreItemSlot[] chulds = gameObject.GetComponentsInChildren<StoreItemSlot>();
        for (int i = 0; i < chulds.Length; ++i)
        {
            GameObject go = chulds[i].gameObject;
            StoreItemSlot storeitemslot = go.GetComponent<StoreItemSlot>();
            if (storeitemslot != null)
            {
                storeitemslot.OnClickBuy -= new StoreItemSlot.ClickBuyFinish(OnClickBuy);
                storeitemslot.OnClickTest -= new StoreItemSlot.ClickBuyFinish(OnClickTest);
                storeitemslot.OnClickBuyIcon -= new StoreItemSlot.ClickBuyFinish(OnClickBuyTipIcon);
            }
            Destroy(go);
        }

        ItemSlot[] childss = gameObject.GetComponentsInChildren<ItemSlot>();
        for (int i = 0; i < childss.Length; ++i)
        {
            GameObject go = childss[i].gameObject;
            ItemSlot itemslot = go.GetComponent<ItemSlot>();
            if (itemslot != null)
            {
                EventDelegate.Add(itemslot.onChange, OnClickIcon);
                // Uses the same "BagUIPanel." + slot key under which RepositionItemSlot subscribed
                // the long-press handler.
                UIEventManager.OnLongPressEvent.GetEvent("BagUIPanel." + itemslot.m_Slot).OnEvent -= _OnLongPressItemSlot;
            }
            Destroy(go);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_RepositionNow)
        {
            m_RepositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Chooses the layout by which template is assigned, checked in the order bag, then store buy.
    /// Sell layout needs a player entity, so it is done only by calling RepositionStoreSellItemSlot
    /// directly.
    /// </summary>
    public void Reposition()
    {
        if (m_ItemSlotTemplate != null)
        {
            RepositionItemSlot();
        }
        else if (m_StoreItemSlotTemplate != null)
        {
            RepositionStoreItemSlot();
        }
        else if (m_SellItemSlotTemplate != null)
        {
 
        }
    }
    /// <summary>
    /// This handler and the four below forward a slot click to the matching public delegate, and do
    /// nothing when no listener is set.
    /// </summary>
    void OnClickBuy(uint ItemID)
    {
        if (OnClickBuyButton != null)
            OnClickBuyButton(ItemID);
    }

    void OnClickTest(uint ItemID)
    {
        if (OnClickTestAvatarButton != null)
            OnClickTestAvatarButton(ItemID);
    }

    void OnClickBuyTipIcon(uint ItemID)
    {
        if (OnClickBuyTipIconButton != null)
            OnClickBuyTipIconButton(ItemID);
    }


    void OnClickSell(ulong EntityID)
    {
        if (OnClickSellButton != null)
            OnClickSellButton(EntityID);
    }

    void OnClickSellTipIcon(ulong EntityID)
    {
        if (OnClickSellTipIconButton != null)
            OnClickSellTipIconButton(EntityID);
    }

    /// <summary>
    /// Sizes the sell list to the player's item count for m_ItemType, as one column with one row
    /// per item. Children beyond that count are unhooked and destroyed, existing ones are reused
    /// and renamed by index, and missing ones are cloned from the sell template and wired to the
    /// click relays. With 3 items and 5 children, children 3 and 4 are destroyed and children 0 to
    /// 2 are repositioned.
    /// </summary>
    public void RepositionStoreSellItemSlot(TownPlayerEntity PlayerEntity)
    {
        m_MaxItemCount = 0;
        // A type with no list keeps the count at 0, which destroys every sell child and returns
        // before any layout.
        if (PlayerEntity.m_ItemEntityes.ContainsKey(m_ItemType))
        {
            m_MaxItemCount = PlayerEntity.m_ItemEntityes[m_ItemType].Count;
        }

        m_MaxRows = m_MaxItemCount;
        m_MaxColumns = 1;

        // Cloned slots bind their drag contents to this panel so that dragging an entry scrolls
        // the list; if the panel is not found, they are left unbound.
        GameObject parent = GameObject.Find("SellUIPanel");
        UIDraggablePanel drag = null;
        if (parent != null)
        {
            drag = parent.GetComponent<UIDraggablePanel>();
        }

        SellItemSlot[] childs = gameObject.GetComponentsInChildren<SellItemSlot>();
        for (int i = 0; i < childs.Length; i++)
        {
            // The childs array still holds the destroyed slots, but the layout loop stops at index
            // m_MaxItemCount and never reaches them.
            if (i + 1 > m_MaxItemCount)
            {
                GameObject go = childs[i].gameObject;
                SellItemSlot storeitemslot = go.GetComponent<SellItemSlot>();
                if (storeitemslot != null)
                {
                    storeitemslot.OnClickSell -= new SellItemSlot.ClickSellFinish(OnClickSell);
                    storeitemslot.OnClickSellIcon -= new SellItemSlot.ClickSellFinish(OnClickSellTipIcon);
                }
                Destroy(go);
            }
        }

        if (m_MaxItemCount == 0)
            return;
        int j = 0;
        Bounds bounds = new Bounds();
        for (int r = 0; r < m_MaxRows; r++)
        {
            for (int c = 0; c < m_MaxColumns; c++)
            {
                GameObject go;
                // Reuses the child at index j when there is one; otherwise a new slot is cloned
                // from the template.
                if (childs.Length > j && childs[j] != null)
                {
                    go = childs[j].gameObject;
                    go.name = j.ToString();
                }
                else
                {
                    //add new item slot
                    go = NGUITools.AddChild(gameObject, m_SellItemSlotTemplate.gameObject);
                    go.name = j.ToString();
                    UIButton[] btns = go.GetComponentsInChildren<UIButton>();
                    foreach (UIButton btn in btns)
                    {
                        // Appends the slot index to each button name so that buttons in different
                        // clones get distinct names; for example, a button named Sell in slot 2
                        // becomes Sell2.
                        btn.name = btn.name + go.name;
                    }
                    SellItemSlot storeitem = go.GetComponent<SellItemSlot>();
                    if (storeitem != null)
                    {
                        storeitem.OnClickSell += new SellItemSlot.ClickSellFinish(OnClickSell);
                        storeitem.OnClickSellIcon += new SellItemSlot.ClickSellFinish(OnClickSellTipIcon);
                        UIDragPanelContents contens = storeitem.GetComponentInChildren<UIDragPanelContents>();
                        if (contens !=null && drag !=null)
                        {
                            contens.draggablePanel = drag;
                        }
                    }
                }
                //set position
                Transform tr = go.transform;
                // Centres the slot in cell (r, c), growing right and downward: with padding 10 and
                // spacing 128, row 2 column 0 lands at (74, -330).
                tr.localPosition = new Vector3(m_Padding + (c + 0.5f) * m_Spacing, -m_Padding - (r + 0.5f) * m_Spacing, 0f);
                // Grows to the far corner of the filled area, for example (148, -404) for row 2
                // column 0; the bounds value is local to this method.
                bounds.Encapsulate(new Vector3(m_Padding * 2f + (c + 1) * m_Spacing, -m_Padding * 2f - (r + 1) * m_Spacing, 0f));
                // Stops once m_MaxItemCount slots are placed, so a last row that is not full
                // leaves its remaining cells empty.
                if (++j >= m_MaxItemCount)
                {
                    return;
                }
            }
        }
    }


    /// <summary>
    /// Runs the same build, trim and place cycle as the sell layout, but counts template table
    /// entries whose TabPageID is nonzero and whose Type equals m_ItemType. UpdateStoreBuyItem
    /// walks the table with the same filter and in the same order, so slot j lines up with the jth
    /// matching template.
    /// </summary>
    public void RepositionStoreItemSlot()
    {
        m_MaxItemCount = 0;
        GenericTable<ItemTemplate> TableItem = TableManager.GetItemTemplateTable();
        // Without a table the count stays 0 and the method returns before any existing children
        // are trimmed.
        if (TableItem == null)
            return;
        foreach (KeyValuePair<Peldevio.TableKey, ItemTemplate> keyValue in TableItem.m_Container)
        {
            ItemTemplate entity = keyValue.Value;
            if (entity.TabPageID != 0 && entity.Type == (UInt32)m_ItemType)
                m_MaxItemCount++;
        }

        m_MaxRows = m_MaxItemCount;
        m_MaxColumns = 1;

        // Store buy slots bind to this panel for drag scrolling, in the same way the sell slots
        // bind to SellUIPanel.
        GameObject parent = GameObject.Find("BuyUIPanel");
        UIDraggablePanel drag = null;
        if (parent != null)
        {
            drag = parent.GetComponent<UIDraggablePanel>();
        }

        StoreItemSlot[] childs = gameObject.GetComponentsInChildren<StoreItemSlot>();
        for (int i = 0; i < childs.Length; ++i)
        {
            if (i + 1 > m_MaxItemCount)
            {
                GameObject go = childs[i].gameObject;
                StoreItemSlot storeitemslot = go.GetComponent<StoreItemSlot>();
                if (storeitemslot != null)
                {
                    storeitemslot.OnClickBuy -= new StoreItemSlot.ClickBuyFinish(OnClickBuy);
                    storeitemslot.OnClickTest -= new StoreItemSlot.ClickBuyFinish(OnClickTest);
                    storeitemslot.OnClickBuyIcon -= new StoreItemSlot.ClickBuyFinish(OnClickBuyTipIcon);
                }
                Destroy(go);
            }
        }

        if (m_MaxItemCount == 0)
            return;
        int j = 0;
        Bounds bounds = new Bounds();
        for (int r = 0; r < m_MaxRows; r++)
        {
            for (int c = 0; c < m_MaxColumns; c++)
            {
                GameObject go;
                if (childs.Length > j && childs[j] != null)
                {
                    go = childs[j].gameObject;
                    go.name = j.ToString();
                }
                else
                {
                    //add new item slot
                    go = NGUITools.AddChild(gameObject, m_StoreItemSlotTemplate.gameObject);
                    go.name = j.ToString();
                    UIButton[] btns = go.GetComponentsInChildren<UIButton>();
                    foreach (UIButton btn in btns)
                    {
                        btn.name = btn.name + go.name;
                    }
                    StoreItemSlot storeitem = go.GetComponent<StoreItemSlot>();
                    if (storeitem != null)
                    {
                        storeitem.OnClickBuy += new StoreItemSlot.ClickBuyFinish(OnClickBuy);
                        storeitem.OnClickTest += new StoreItemSlot.ClickBuyFinish(OnClickTest);
                        storeitem.OnClickBuyIcon += new StoreItemSlot.ClickBuyFinish(OnClickBuyTipIcon);
                        UIDragPanelContents contens = storeitem.GetComponentInChildren<UIDragPanelContents>();
                        if (contens != null && drag != null)
                        {
                            contens.draggablePanel = drag;
                        }
                    }
                }
                //set position
                Transform tr = go.transform;
                tr.localPosition = new Vector3(m_Padding + (c + 0.5f) * m_Spacing, -m_Padding - (r + 0.5f) * m_Spacing, 0f);
                bounds.Encapsulate(new Vector3(m_Padding * 2f + (c + 1) * m_Spacing, -m_Padding * 2f - (r + 1) * m_Spacing, 0f));
                if (++j >= m_MaxItemCount)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Lays out bag slots column by column, so the index runs down a column first; the store lists
    /// are filled row by row instead. This method keeps the configured row, column and count values
    /// and does not destroy extra children. New slots store their index in m_Slot, join a radio
    /// group rooted at this transform, and subscribe to the long-press event keyed "BagUIPanel." +
    /// index. With 4 rows and 2 columns, index 5 sits at column 1, row 1.
    /// </summary>
    public void RepositionItemSlot()
    {
        ItemSlot[] childs = gameObject.GetComponentsInChildren<ItemSlot>();
        int j = 0;
        Bounds bounds = new Bounds();

        for (int c = 0; c < m_MaxColumns; c++)
        {
            for (int r = 0; r < m_MaxRows; r++)
            {
                GameObject go;
                if (childs.Length > j)
                {
                    go = childs[j].gameObject;
                }
                else
                {
                    //add new item slot
                    go = NGUITools.AddChild(gameObject, m_ItemSlotTemplate.gameObject);
                    ItemSlot itemslot = go.GetComponent<ItemSlot>();
                    if (itemslot != null)
                    {
                        EventDelegate.Add(itemslot.onChange, OnClickIcon);
                        itemslot.m_Slot = j;
                        itemslot.radioButtonRoot = transform;
                        UIEventManager.OnLongPressEvent.GetEvent("BagUIPanel."+j).OnEvent += _OnLongPressItemSlot;
                    }
                }
                // Renames slots on every pass, so reused children also take their current index as
                // their name.
                go.name = j.ToString();
                //set position
                Transform tr = go.transform;
                tr.localPosition = new Vector3(m_Padding + (c + 0.5f) * m_Spacing, -m_Padding - (r + 0.5f) * m_Spacing, 0f);
                bounds.Encapsulate(new Vector3(m_Padding * 2f + (c + 1) * m_Spacing, -m_Padding * 2f - (r + 1) * m_Spacing, 0f));
                if (++j >= m_MaxItemCount)
                {
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Runs on both the check and the uncheck of any bag toggle, and continues only for the newly
    /// checked one. It records the index of the first checked slot in child order, sends that
    /// slot's ItemID and EntityID to OnClickIconFinish, and then may advance a waiting TrainManager
    /// flag.
    /// </summary>
    private void OnClickIcon()
    {
        bool value = UIToggle.current.value;
        if (!value)
            return;
        ItemSlot[] itemslots = gameObject.GetComponentsInChildren<ItemSlot>();
        if (itemslots.Length == 0)
            return;
        for (int i = 0, imax = itemslots.Length; i < imax; ++i)
        {
            UIToggle slot = itemslots[i];
            if (slot.value)
            {
                m_CurrentCheckedSlot = i;
                break;
            }
        }
        if (OnClickIconFinish != null)
        {
            OnClickIconFinish(itemslots[m_CurrentCheckedSlot].m_ItemID, itemslots[m_CurrentCheckedSlot].m_EntityID);
        }
        _HandleTrainIcon();
    }
    
    /// <summary>
    /// All bag slots share this handler, so the pressed slot is read from the current touch's
    /// object rather than from the event itself. A press on an object without an ItemSlot is
    /// ignored; otherwise the item tip opens for that slot's item and equip state.
    /// </summary>
    private void _OnLongPressItemSlot()
    {
        if(m_ShowLog)
            PeldevioDebug.Log(LOG_SCOP,"_OnLongPressItemSlot");

        GameObject current = null;
        current = UICamera.currentTouch.current;
        if(current == null)
            return;
        ItemSlot itemslot = current.GetComponent<ItemSlot>();
        if(itemslot == null)
            return;
        if(m_ShowLog)
            PeldevioDebug.Log(LOG_SCOP,"_OnLongPressItemSlot: index="+itemslot.m_Slot +", ItemID=" +itemslot.m_ItemID);
        CommonUIManager.GetInstance().ShowItemTip(itemslot.m_ItemID, itemslot.m_bEquip);
        _HandleTrainIconTip();
    }

    /// <summary>
    /// Fills bag slot j with the player's item at index j + m_BagNumber in the list for m_ItemType,
    /// or clears it with null when the list is missing or too short. With m_BagNumber 8 and 10
    /// items, slots 0 and 1 show items 8 and 9 and the rest are cleared.
    /// </summary>
    public void UpdateItem(TownPlayerEntity PlayerEntity)
    {
        ItemSlot[] childs= gameObject.GetComponentsInChildren<ItemSlot>();
        if(m_ShowLog)
            PeldevioDebug.Log(LOG_SCOP,"UpdateItem: Length="+childs.Length);
        if(childs.Length == 0)
            return;
        for (int j = 0; j < childs.Length; j++)
        {
            if ( childs.Length < j+1)
                return;
            if (PlayerEntity.m_ItemEntityes.ContainsKey(m_ItemType) && 
                PlayerEntity.m_ItemEntityes[m_ItemType].Count > j + m_BagNumber)
            {
                childs[j].UpdateItem(PlayerEntity.m_ItemEntityes[m_ItemType][ j + m_BagNumber]);
            }
            else
            {
                childs[j].UpdateItem(null);
            }
        } 
    }

    /// <summary>
    /// Unchecks every bag toggle directly; m_CurrentCheckedSlot keeps its last value.
    /// </summary>
    public void ClearCheckState()
    {
        ItemSlot[] childs= gameObject.GetComponentsInChildren<ItemSlot>();
        if(m_ShowLog)
            PeldevioDebug.Log(LOG_SCOP,"ClearCheckState: Length="+childs.Length);
        if(childs.Length == 0)
            return;
        for (int j = 0; j < childs.Length; j++)
        {
            ItemSlot itemslot = childs[j];
            if (itemslot != null)
            {
                if(m_ShowLog)
                    PeldevioDebug.Log(LOG_SCOP,"ClearCheckState: set false, i="+j);
                itemslot.value = false;
            }
        } 
    }
    /// <summary>
    /// Gives slot j the jth template that passes the RepositionStoreItemSlot filter, together with
    /// the total Number the player owns of that template's ID, summed over every entity of
    /// m_ItemType. For example, two stacks of 3 and 2 give 5. Filling stops when the slots run out.
    /// </summary>
    public void UpdateStoreBuyItem(TownPlayerEntity PlayerEntity)
    {
        StoreItemSlot[] childs = gameObject.GetComponentsInChildren<StoreItemSlot>();
        if (childs.Length == 0)
            return;
        int j = 0;
        GenericTable<ItemTemplate> TableItem = TableManager.GetItemTemplateTable();
        foreach (KeyValuePair<Peldevio.TableKey, ItemTemplate> keyValue in TableItem.m_Container)
        {
            ItemTemplate entity = keyValue.Value;
            if (entity.TabPageID != 0 && entity.Type == (UInt32)m_ItemType)
            {
                int count = 0;
                if (PlayerEntity.m_ItemEntityes.ContainsKey(m_ItemType))
                {
                    foreach (ItemEntity itememtity in PlayerEntity.m_ItemEntityes[m_ItemType])
                    {
                        if (itememtity.ItemID == entity.ID)
                        {
                            count += itememtity.Number;
                        }
                    }
                }
                if (childs.Length < j + 1)
                    break;
                childs[j].OnUpdate(entity, count);
                j++;
            }
        } 

        // Function items hide the test button on every slot; every other type shows it.
        if (m_ItemType == EItemType.EIT_FUNCTION)
        {
            foreach (StoreItemSlot child in childs)
            {
                child.m_TestButton.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (StoreItemSlot child in childs)
            {
                child.m_TestButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Gives each sell slot one of the player's items of m_ItemType in list order and stops when
    /// the slots run out; slots beyond the list keep whatever they last showed.
    /// </summary>
    public void UpdateStoreSellItem(TownPlayerEntity PlayerEntity)
    {
        SellItemSlot[] childs = gameObject.GetComponentsInChildren<SellItemSlot>();
        if (childs.Length == 0)
            return;
        int j = 0;
        if (PlayerEntity.m_ItemEntityes.ContainsKey(m_ItemType))
        {
            foreach (ItemEntity itememtity in PlayerEntity.m_ItemEntityes[m_ItemType])
            {
                if (childs.Length < j + 1)
                    return;
                childs[j].OnUpdate(itememtity);
                j++;
            }
        }
    }

    /// <summary>
    /// Acts only while TrainManager is enabled: if it is waiting on the weapon or potion click
    /// flag, it sets that same flag, and otherwise nothing changes.
    /// </summary>
    private void _HandleTrainIcon()
    {
        if (TrainManager.GetInstance().IsEnable())
        {
            if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_CLICK_WEAPON_OF_ITEM)
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_WEAPON_OF_ITEM);
            }
            if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_CLICK_POTION_OF_ITEM)
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_POTION_OF_ITEM);
            }
        }

    }

    /// <summary>
    /// Sets the item tip flag only when TrainManager is enabled and is currently waiting on exactly
    /// that flag.
    /// </summary>
    private void _HandleTrainIconTip()
    {
        if (!TrainManager.GetInstance().IsEnable())
        {
            return;
        }

        if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_SHOW_ITEM_TIP)
        {
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_SHOW_ITEM_TIP);
        }
    }
}
