/*
 * Drives the friend list page. Opening it through its UIToggle shows the panel, resets sorting to
 * default ascending and rebuilds the grid from the friends the society component returns for the
 * current sort. RefreshPanel lets sort buttons change or flip the order, and
 * OnNotifySocietyEntityChange, subscribed in OnEnable and removed in OnDestroy, rebuilds the list
 * when the data changes. Each rebuild requests a badge refresh that Update applies with
 * NewFriendCount, and it clears the New flag of every friend it draws.
 */
using Peldevio;


using UnityEngine;

public class SocietyListPageControl : MonoBehaviour
{
    const string LOG_SCOPE = "SocietyUIPanelControl ";

    public GameObject target;
    public GameObject Grid;
    public GameObject Template;
    public GameObject CountLabel;
    public GameObject ButtonLabel;

    /// <summary>
    /// Current sort type and direction passed to GetFriendSocietyEntity; both are reset on every
    /// activation and changed by RefreshPanel.
    /// </summary>
    private ClientComponents.SocietyComponent.ESortType NowSortType = ClientComponents.SocietyComponent.ESortType.EST_DEFAULT;
    private bool bDesc = false;

    private bool bRefreshButtonLabel = false;

    private bool m_ShowLog = false;

	// Use this for initialization
    void OnEnable()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnEnable");

        UIToggle it = GetComponent<UIToggle>();
        if (it != null)
            OnActivate(it.value);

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
            Debug.Log(LOG_SCOPE + "OnActivate");

        if (null == target)
            return;

        NGUITools.SetActive(target, isActive);

        // The reset comes before the rebuild so an activation always starts from the default
        // order.
        NowSortType = ClientComponents.SocietyComponent.ESortType.EST_DEFAULT;
        bDesc = false;

        OnActivatePanel();
    }

	// Update is called once per frame
	void Update ()
    {
        if (bRefreshButtonLabel && gameObject.activeInHierarchy)
        {
            bRefreshButtonLabel = false;

            if (null == ButtonLabel)
                return;

            // A count of 0, or no game client, hides the badge.
            ushort usCount = (Game.GetInstance().GetGameClient() == null) ? (ushort)0 
                : (ushort)Game.GetInstance().GetGameClient().Society.NewFriendCount;

            if (m_ShowLog)
                Debug.Log(LOG_SCOPE + " _usCount:" + usCount);

            if (0 == usCount)
            {
                ButtonLabel.SetActive(false);

                return;
            }

            ButtonLabel.SetActive(true);

            UILabel label = ButtonLabel.GetComponentInChildren<UILabel>();

            if (null != label)
            {
                label.text = usCount.ToString ();
            }
        }
	}

    void SubscribeComponent()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "SubscribeComponent");

        if (Game.GetInstance().GetGameClient() == null)
            return;

        Game.GetInstance().GetGameClient().Society.OnNotifySocietyEntityChange -= new ClientComponents.SocietyComponent.OnSocietyHandler(OnActivatePanel);
        Game.GetInstance().GetGameClient().Society.OnNotifySocietyEntityChange += new ClientComponents.SocietyComponent.OnSocietyHandler(OnActivatePanel);
    }

    void UnSubscribeComponent()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "UnSubscribeComponent");

        if (Game.GetInstance().GetGameClient() == null)
            return;

        Game.GetInstance().GetGameClient().Society.OnNotifySocietyEntityChange -= new ClientComponents.SocietyComponent.OnSocietyHandler(OnActivatePanel);
    }

    void OnActivatePanel()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnActivatePanel");

        // Requested first so the badge updates even when the page is hidden and the rebuild
        // returns early.
        RefreshButtonLabel();

        if (target == null)
            return;

        if (!target.activeInHierarchy)
            return;

        if (Game.GetInstance().GetGameClient() == null)
            return;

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

        // Relies on NGUITools.Destroy detaching each child at once; otherwise the loop would not
        // end.
        while (grid.transform.childCount > 0)
        {
            GameObject go = grid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(go);
        }

        // Moves the scroll view back to its start so the rebuilt list is not left at an old
        // offset.
        UIDraggablePanel dpanel = NGUITools.FindInParents<UIDraggablePanel>(Grid);

        if (dpanel != null)
        {
            dpanel.SetDragAmount(0f, 0f, false);
        }

        int _Count = 0;

        foreach (EntityLibrary.SocietyEntity ent in sc.GetFriendSocietyEntity(NowSortType, bDesc))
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
            // 重置
            ent.New = false;
            // Once its row is drawn, the friend is marked as no longer new, so later rebuilds see
            // New as false; MakeClean is then called on the entity.
            ent.MakeClean();

            _Count++;
        }

        grid.Reposition();

        // 剩余申请好友
        RefreshCount(_Count);

        PeldevioDebug.Log(GetType().Name, "Friend Number[" + _Count + "]");
    }

    /// <summary>
    /// Example: choosing a sort type gives ascending, choosing the same type again flips to
    /// descending and again back to ascending, and choosing a different type switches to it
    /// ascending; the list is rebuilt each time.
    /// </summary>
    public void RefreshPanel(ClientComponents.SocietyComponent.ESortType SortType)
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "RefreshPanel");

        if (NowSortType == SortType)
            bDesc = !bDesc;
        else
        {
            NowSortType = SortType;
            bDesc = false;
        }

        OnActivatePanel();
    }

    void RefreshCount(int nCount)
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnEnable, RefreshCount:" + nCount);

        if (null == CountLabel)
        {
            Debug.LogWarning(LOG_SCOPE + "RefreshCount null == CountLabel");

            return;
        }

        UILabel label = CountLabel.GetComponent<UILabel>();

        if (null != label)
        {
            // For example, 12 friends with a MaxFriendCount of 100 gives "12/100".
            label.text = nCount.ToString() + "/" + 
                EntityLibrary.TableManager.GetParameterData().MaxFriendCount;

            Debug.Log(LOG_SCOPE + " _label.text:" + label.text);
        }
    }

    void RefreshButtonLabel()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "RefreshButtonLabel");

        bRefreshButtonLabel = true;
    }
}
