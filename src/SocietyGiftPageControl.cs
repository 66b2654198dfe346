/*
 * Drives the gift page, which holds two grids: the gifts from the society gift table and the
 * friends the society component reports as able to receive a gift. Opening the page through its
 * UIToggle shows the target panel and rebuilds both grids. An OnNotifySocietyEntityChange event,
 * subscribed in OnEnable and removed in OnDestroy, rebuilds only the friend grid. Gift rows carry
 * the gift ID and friend rows the friend's TargetID in an IDObject, and GetSelectGiftID reads the
 * ID back from whichever gift toggle is on.
 */
using Peldevio;

using System.Collections.Generic;
using EntityLibrary;

using UnityEngine;

public class SocietyGiftPageControl : MonoBehaviour
{
    const string LOG_SCOPE = "SocietyGiftPageControl ";

    public GameObject target;
    public GameObject Grid;
    public GameObject Template;
    public GameObject ItemGrid;
    public GameObject ItemTemplate;

    private bool m_ShowLog = false;

    void OnEnable()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnEnable");

        UIToggle uit = GetComponent<UIToggle>();

        if (uit != null)
            OnActivate(uit.value);

        SubscribeComponent();
    }

    void OnDestroy()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnDestroy");

        UnSubscribeComponent();
    }

    void OnActivate(bool isActive)
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnActivate, isActive:" + isActive);

        if (null == target)
            return;

        NGUITools.SetActive(target, isActive);

        OnActivatePanel();
    }

    /// <summary>
    /// Only the friend grid depends on society entities, so the gift grid is left alone here; the
    /// same guards as OnActivatePanel are needed because RefrshGiftFriend reads the game client
    /// without testing it.
    /// </summary>
    void OnNotifySocietyEntityChange()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnNotifySocietyEntityChange");

        if (target == null)
            return;

        if (!target.activeInHierarchy)
            return;

        if (Game.GetInstance().GetGameClient() == null)
            return;

        RefrshGiftFriend();
    }

    void SubscribeComponent()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "SubscribeComponent");

        if (Game.GetInstance().GetGameClient() == null)
            return;

        // Removing then adding leaves exactly one handler when the object is enabled more than
        // once.
        Game.GetInstance().GetGameClient().Society.OnNotifySocietyEntityChange -= new ClientComponents.SocietyComponent.OnSocietyHandler(OnNotifySocietyEntityChange);
        Game.GetInstance().GetGameClient().Society.OnNotifySocietyEntityChange += new ClientComponents.SocietyComponent.OnSocietyHandler(OnNotifySocietyEntityChange);
    }

    void UnSubscribeComponent()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "UnSubscribeComponent");

        if (Game.GetInstance().GetGameClient() == null)
            return;

        Game.GetInstance().GetGameClient().Society.OnNotifySocietyEntityChange -= new ClientComponents.SocietyComponent.OnSocietyHandler(OnNotifySocietyEntityChange);
    }

    void OnActivatePanel()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnActivatePanel");

        if (target == null)
            return;

        if (!target.activeInHierarchy)
            return;

        // Both refresh methods assume the game client exists, so this check must stay ahead of
        // them.
        if (Game.GetInstance().GetGameClient() == null)
            return;

        RefrshGiftList();
        RefrshGiftFriend();
    }

    void RefrshGiftList()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "RefrshGiftList");

        if (null == ItemTemplate)
        {
            PeldevioDebug.Warning(GetType().Name, "ItemTemplate is null");

            return;
        }

        if (null == ItemGrid)
        {
            PeldevioDebug.Warning(GetType().Name, "ItemGrid is null");

            return;
        }

        UIGrid grid = ItemGrid.GetComponent<UIGrid>();
        if (null == grid)
        {
            PeldevioDebug.Warning(GetType().Name, "UIGrid is null");

            return;
        }

        // Same clearing loop as the friend grid; it relies on NGUITools.Destroy detaching each
        // child immediately so childCount falls.
        while (grid.transform.childCount > 0)
        {
            GameObject go = grid.transform.GetChild(0).gameObject;

            NGUITools.Destroy(go);
        }

        // The gift row source is found by name in the scene, not taken from the ItemTemplate
        // field, which is only checked for null; GameObject.Find returns only active objects.
        GameObject goTemplate = GameObject.Find("GiftItemTemplate");
        if (null == goTemplate)
        {
            Debug.LogWarning("RefrshGiftItem: GiftItemTemplate is null");

            return;
        }

        // The player's scholarship level; gifts whose SchoolLevel is higher are still listed but
        // get no icon.
        ushort nLevel = SocietyUITools.GetPlayerScholarship();

        // Every table entry gets a row, in the container's enumeration order; a failed clone ends
        // the build without Reposition.
        foreach (KeyValuePair<Peldevio.TableKey, SocietyGift> pair in TableManager.GetSocietyGiftTable().m_Container)
        {
            GameObject _NewObj = NGUITools.AddChild(grid.transform.gameObject, goTemplate);
            if (null == _NewObj)
                return;

            _NewObj.name = pair.Value.ID.ToString();

            IDObject id = _NewObj.GetComponentInChildren<IDObject>();
            if (id)
            {
                id.ID = pair.Value.ID;
            }

            // The label shows the name of the scholarship level the gift requires and is set
            // before the level check, so locked gifts still show their requirement; for example, a
            // level 2 player sees a SchoolLevel 3 gift as a row with a label but no icon.
            Scholarship scholarship = TableManager.GetScholarship(pair.Value.SchoolLevel);
            UILabel label = _NewObj.GetComponentInChildren<UILabel>();
            if (label != null && scholarship != null)
            {
                label.text = scholarship.Name;
            }

            if (pair.Value.SchoolLevel > nLevel)
            {
                //not show
                continue;
            }

            string strIcon = pair.Value.Icon;
            // Item gifts take their icon from the item template named by Parameter1 and keep the
            // gift's own Icon if no template is found; other appendix types use the gift's Icon.
            if (pair.Value.Appendix == (uint)EMailAppendixType.EMAT_ITEM)
            {
                //根据道具表数据
                ItemTemplate itemTmp = TableManager.GetItemTemplate(pair.Value.Parameter1);
                if(itemTmp != null)
                {
                    strIcon = itemTmp.Icon;
                }
            }

            // Each gift row must have a direct child named Icon.
            GameObject goIcon = _NewObj.transform.FindChild("Icon").gameObject;
            UISprite itemIcon = goIcon.GetComponent<UISprite>();
            if (itemIcon)
            {
                itemIcon.spriteName = strIcon;
            }
        }

        grid.Reposition();
    }

    void RefrshGiftFriend()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "RefrshGiftFriend");

        // No null check on the game client here; callers test it before calling.
        ClientComponents.SocietyComponent sc = Game.GetInstance().GetGameClient().Society;
        if (sc == null)
        {
            PeldevioDebug.Warning(GetType().Name, "SocietyComponent is null");

            return;
        }

        if (null == Template)
        {
            PeldevioDebug.Warning(GetType().Name, "Template is null");

            return;
        }

        if (null == Grid)
        {
            PeldevioDebug.Warning(GetType().Name, "Grid is null");

            return;
        }

        UIGrid grid = Grid.GetComponent<UIGrid>();
        if (null == grid)
        {
            PeldevioDebug.Warning(GetType().Name, "UIGrid is null");

            return;
        }

        while (grid.transform.childCount > 0)
        {
            GameObject go = grid.transform.GetChild(0).gameObject;

            NGUITools.Destroy(go);
        }

        int _Count = 0;

        // Friend rows follow the same steps as the gift rows' IDs: index names, reset transform,
        // activation and TargetID in IDObject; the Template field is the clone source, and _Count
        // only names the rows.
        foreach (EntityLibrary.SocietyEntity ent in sc.GetCanGiftSocietyEntity())
        {
            GameObject _NewObj = NGUITools.AddChild(grid.transform.gameObject, Template);
            if (null == _NewObj)
            {
                PeldevioDebug.Warning(GetType().Name, " _NewObj is null");

                return;
            }

            _NewObj.name = _Count.ToString();

            _NewObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            _NewObj.transform.localScale = new Vector3(1f, 1f, 1f);

            _NewObj.SetActive(true);

            IDObject _IDObj = _NewObj.GetComponent<IDObject>();
            if (null == _IDObj)
            {
                PeldevioDebug.Warning(GetType().Name, " _IDObj is null");

                return;
            }

            _IDObj.ID = ent.TargetID;

            SocietyUITools.SetSocietyEntityInfo(_NewObj, ent);

            _Count++;
        }

        grid.Reposition();
    }

    /// <summary>
    /// Returns the IDObject ID of the first toggled-on gift under ItemGrid, or 0 when none is on or
    /// ItemGrid is missing; the byte cast keeps only the low eight bits, so an ID of 300 comes back
    /// as 44.
    /// </summary>
    byte GetSelectGiftID()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "GetSelectGiftID");

        if (null == ItemGrid)
            return 0;

        UIToggle[] toggles = ItemGrid.GetComponentsInChildren<UIToggle>();
        for (int i = 0; i < toggles.Length; ++i)
        {
            if (toggles[i].value == false)
                continue;

            // A toggle without an IDObject on the same object is skipped rather than ending the
            // search.
            IDObject id = toggles[i].transform.gameObject.GetComponent<IDObject>();
            if (null == id)
                continue;

            return (byte)(id.ID);
        }

        return 0;
    }
}
