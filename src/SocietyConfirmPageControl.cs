/*
 * Drives the page listing friend requests that still wait for the player's agreement. Opening the
 * page through its UIToggle shows the target panel and rebuilds the grid from the society
 * component's waiting entities. Each row carries the entity's TargetID in its IDObject, so buttons
 * inside the row can find which entity they act on. The same rebuild runs whenever the society
 * component raises OnNotifySocietyEntityChange; that handler is added in OnEnable and removed only
 * in OnDestroy. Every rebuild also sets a flag that Update consumes to refresh the badge showing
 * the waiting count.
 */
using Peldevio;

using System;

using UnityEngine;

public class SocietyConfirmPageControl : MonoBehaviour
{
    const string LOG_SCOPE = "SocietyUIPanelControl ";

    public GameObject target;
    public GameObject Grid;
    public GameObject Template;
    public GameObject CountLabel;
    public GameObject ButtonLabel;

    /// <summary>
    /// Set by RefreshButtonLabel and cleared by Update, so the badge is redrawn at most once per
    /// frame and only while this object is active; while it is inactive the request stays pending.
    /// </summary>
    private bool bRefreshButtonLabel = false;

    private bool m_ShowLog = false;

	// Use this for initialization
    void OnEnable()
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "OnEnable");

        // The toggle's current state decides whether the page is shown; without a UIToggle the
        // page is left as it is but still subscribes below.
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

        OnActivatePanel();
    }

	// Update is called once per frame
	void Update ()
    {
        // Example: a WaitAgreedCount of 3 shows the badge with the text "3", and 0 hides the
        // badge; a missing game client counts as 0.
        if (bRefreshButtonLabel && gameObject.activeInHierarchy)
        {
            bRefreshButtonLabel = false;

            if (null == ButtonLabel)
                return;

            System.UInt16 usCount = (Game.GetInstance().GetGameClient() == null) ? (System.UInt16)0 
                : (System.UInt16)Game.GetInstance().GetGameClient().Society.WaitAgreedCount;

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

        // Removing before adding keeps a single subscription when OnEnable runs again, because a
        // delegate built from the same method and instance compares equal, so the -= drops the
        // earlier one.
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

        // Requested before any early return, so the badge still updates when the page is hidden or
        // its data is missing.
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

        UIGrid grid = target.GetComponentInChildren<UIGrid>();
        if (null == grid)
        {
            PeldevioDebug.Warning(GetType().Name, "UIGrid is null");

            return;
        }

        // Relies on NGUITools.Destroy detaching the child at once; otherwise childCount would not
        // drop and the loop would not end.
        while (grid.transform.childCount > 0)
        {
            GameObject go = grid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(go);
        }

        UIDraggablePanel dpanel = NGUITools.FindInParents<UIDraggablePanel>(Grid);

        if (dpanel != null)
        {
            dpanel.SetDragAmount(0f, 0f, false);
        }

        // The clone source is found by name with GameObject.Find, which only sees active objects,
        // instead of the Template field; clones are set active explicitly below.
        GameObject goTemplate = GameObject.Find("ConfirmTemplate");
        if (null == goTemplate)
        {
            PeldevioDebug.Warning(GetType().Name, "ConfirmTemplate is null");

            return;
        }

        int _Count = 0;

        foreach (EntityLibrary.SocietyEntity ent in sc.GetWaitAgreeSocietyEntity())
        {
            GameObject _NewObj = NGUITools.AddChild(grid.transform.gameObject, goTemplate);
            if (null == _NewObj)
            {
                PeldevioDebug.Warning(GetType().Name, " _NewObj is null");

                return;
            }

            // Rows are named by index (0, 1, 2 and so on) in the order the society component
            // returns them; a failed clone or a missing IDObject stops the build with the rows
            // made so far and skips Reposition and the count.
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

            // Row buttons such as SocietyRejectInvite read this ID through FindInParents to know
            // which entity they act on.
            _IDObj.ID = ent.TargetID;

            SocietyUITools.SetSocietyEntityInfo(_NewObj, ent);

            _Count++;
        }

        grid.Reposition();

        // 剩余申请好友
        RefreshCount(_Count);
    }

    void RefreshCount(int nCount)
    {
        if (m_ShowLog)
            Debug.Log(LOG_SCOPE + "RefreshCount");

        if (null == CountLabel)
            return;

        UILabel label = CountLabel.GetComponent<UILabel>();

        if (null != label)
        {
            // Shows the rows built against the configured maximum; for example, 4 rows with a
            // MaxFriendCount of 50 gives "4/50".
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
