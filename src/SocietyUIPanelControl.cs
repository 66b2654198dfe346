/*
 * Builds the content of one society page (friend list, invite IDs or pending confirmations) under
 * a target object whenever that page is shown or the society component reports an entity change.
 * Enabling reads the object's own UIToggle and passes its state to OnActivate, which shows or
 * hides the target, refreshes the enclosing UIPanel and calls RefreshPanel. RefreshPanel runs only
 * while the target is active in the hierarchy and a game client exists, then picks the builder for
 * PageType. The list and confirm builders clear their grid, clone one row per entity, store each
 * entity's TargetID on the row's IDObject and reposition the grid.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ClientComponents;
using EntityLibrary;
using Peldevio; 

public class SocietyUIPanelControl : MonoBehaviour
{
    #region DATA
    /// <summary>
    /// Public, so each instance chooses which builder RefreshPanel runs; the default is the friend
    /// list.
    /// </summary>
    public enum EPageType
    {
		EPT_LIST = 0,
		EPT_INVITE,
		EPT_CONFIRM,
        EPT_GIFT,
    }
    private const string LOG_SCOPE = "SocietyUIPanelControl ";
    public GameObject target   = null;
	public GameObject Grid     = null;
	public GameObject Template = null;
    public EPageType PageType  = EPageType.EPT_LIST;

    /// <summary>
    /// Private and false by default, so the Debug.Log traces in every method stay off unless this
    /// value is changed in code.
    /// </summary>
    private bool     m_ShowLog    = false;

    #endregion


    #region [UNITY FUNCTION]
    void OnEnable()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl OnEnable");
        }

        UIToggle thisUIToggle = GetComponent<UIToggle>();
        if (thisUIToggle != null)
        {
            OnActivate(thisUIToggle.value);
        }

        // Removing before adding keeps the handler registered once across repeated enables, since
        // removing an absent handler does nothing; the handler is dropped only in OnDestroy, not
        // on disable.
        this.UnSubscribeComponent();
        this.SubscribeComponent();
    }
    void OnDestroy()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl OnDestroy");
        }

        this.UnSubscribeComponent();
    }

    /// <summary>
    /// Called with the toggle state from OnEnable; on false the target is hidden and RefreshPanel
    /// then returns early because the target is no longer active.
    /// </summary>
    void OnActivate(bool isActive)
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl OnActivate, isActive:" + isActive);
        }

        if (null == target)
        {
            return;
        }

		NGUITools.SetActive(target, isActive);
        // Refreshing the enclosing panel lets it redraw the widgets that were just shown or
        // hidden.
        UIPanel theUIPanel = NGUITools.FindInParents<UIPanel>(target);
		if(theUIPanel != null)
		{
			theUIPanel.Refresh();
		}

		RefreshPanel();
    }

    void RefreshPanel()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl RefreshPanel");
        }

        if (null == target)
        {
            return;
        }

        // Entity-change notifications keep arriving while a page is hidden, and this check makes
        // them skip rebuilding it.
        if (false == target.activeInHierarchy)
        {
            return;
        }

        if(Game.GetInstance().GetGameClient() == null)
        {
            return;
        }

        //RefreshPanel
        switch (PageType)
        {
            case EPageType.EPT_LIST:
                this.OnActiveListPanel();
                break;
            case EPageType.EPT_INVITE:
                this.OnActiveInvitePanel();
                break;
            case EPageType.EPT_CONFIRM:
                this.OnActiveConfirmPanel();
                break;
            case EPageType.EPT_GIFT:
                this.OnActiveGiftPanel();
                break;
            default:
                break;
        }
    }
    #endregion


    private void SubscribeComponent()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl SubscribeComponent");
        }

        if(Game.GetInstance().GetGameClient() == null)
        {
            return;
        }

        SocietyComponent thisComponent = Game.GetInstance().GetGameClient().GetClientComponent<SocietyComponent>((int)EClientComponentID.ECCID_SOCIETY);

        // RefreshPanel is the handler, so every entity change reruns the builder for PageType
        // while the target is active.
        thisComponent.OnNotifySocietyEntityChange += this.RefreshPanel;
    }

    private void UnSubscribeComponent()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl UnSubscribeComponent");
        }

        if(Game.GetInstance().GetGameClient() == null)
        {
            return;
        }

        SocietyComponent thisComponent = Game.GetInstance().GetGameClient().GetClientComponent<SocietyComponent>((int)EClientComponentID.ECCID_SOCIETY);

        thisComponent.OnNotifySocietyEntityChange -= this.RefreshPanel;
    }

    private void OnActiveListPanel()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl OnActiveListPanel");
        }

		SocietyComponent Component = Game.GetInstance().GetGameClient().GetClientComponent<SocietyComponent>((int)EClientComponentID.ECCID_SOCIETY);
        if (null == Component)
        {
            PeldevioDebug.Warning(GetType().Name, "SocietyComponent is null");
            return;
        }

		if(null == Template)
					{
						PeldevioDebug.Warning(GetType().Name, "Template is null");
						return;
					}
		if(null == Grid)
		{
            PeldevioDebug.Warning(GetType().Name, "Grid is null");
			return;
		}

		UIGrid UIGrid1 = Grid.GetComponent<UIGrid>();
		if(null == UIGrid1)
		{
            PeldevioDebug.Warning(GetType().Name, "UIGrid is null");
			return;
		}


        //Erase the list
        while (UIGrid1.transform.childCount > 0)
        {
            // Always taking child 0 works because NGUITools.Destroy detaches the object from its
            // parent before Unity's end-of-frame Destroy, so childCount drops on each pass.
            GameObject EraseObject = UIGrid1.transform.GetChild(0).gameObject;
            NGUITools.Destroy(EraseObject);
        }

		int CrewNumber = 0;
		// One row is built per entity from GetFriendSocietyEntity, cloned from Template; each
		// clone is activated below whatever the template's own state.
		foreach (SocietyEntity SocietyEnt in Component.GetFriendSocietyEntity())
		{
            GameObject NewObj = NGUITools.AddChild(UIGrid1.transform.gameObject, Template);
			if(null == NewObj)
			{
                PeldevioDebug.Warning(GetType().Name, " _NewObj is null");
				// A failed clone, or a clone without an IDObject, ends the whole build, leaving
				// earlier rows in place and skipping Reposition and the count log.
				return;
			}

            NewObj.name = "Player";
            // Position and scale are reset so the grid alone decides each row's place when
            // Reposition runs.
            NewObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            NewObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			NewObj.SetActive(true);

			IDObject IDObj = NewObj.GetComponent<IDObject>();
            if (null == IDObj)
			{
                PeldevioDebug.Warning(GetType().Name, " _IDObj is null");
				return;
			}
			// The row keeps the entity's TargetID on its IDObject so code on the row can tell
			// which entity it stands for; InfoLabel1 shows the same value as text.
			IDObj.ID = SocietyEnt.TargetID;

			
			UILabel [] SubLabelName = NewObj.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < SubLabelName.Length; i++)
			{
				// Names are matched with Contains, so a label named InfoLabel10 would also take
				// the InfoLabel1 text, and the first matching test in the chain wins.
				if(SubLabelName[i].name.Contains("InfoLabel1"))
				{
					SubLabelName[i].text = SocietyEnt.TargetID.ToString();
				}
                else if (SubLabelName[i].name.Contains("InfoLabel2"))
                {
                    SubLabelName[i].text = "TestInfo2";
                }
                else if (SubLabelName[i].name.Contains("InfoLabel3"))
				{
                    SubLabelName[i].text = "TestInfo3";
				}
			}
			
			
			//Icon (We can’t guess the icon)
			Transform IconTransform1 = NewObj.transform.FindChild("IconRoot/Icon");
			UISprite Icon1 = IconTransform1.gameObject.GetComponent<UISprite>();
			
			if(null != Icon1)
			{
			}
			
			CrewNumber++;


		}//End for

		// Reposition lays out all rows at once after they are added; the count logged below is the
		// number of rows built.
		UIGrid1.Reposition();

        PeldevioDebug.Log(GetType().Name, "Friend Number[" + CrewNumber + "]");
    }

    private void OnActiveInvitePanel()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl OnActiveInvitePanel");
        }

        SocietyComponent Component = Game.GetInstance().GetGameClient().GetClientComponent<SocietyComponent>((int)EClientComponentID.ECCID_SOCIETY);

        if (null == Component)
        {
            PeldevioDebug.Warning(GetType().Name, "SocietyComponent is null");
            return;
        }

        //Default information (My IDs, etc.)
        Peldevio.Entity PlayerEnt = Component.GetPlayerEntity();
        if(null == PlayerEnt)
        {
            return;
        }

        // Labels whose names contain ID1 to ID4 read entries 0 to 3 of this list, each written as
        // at least five digits with leading zeros, so 42 shows as 00042.
        List<ushort> ListID = Component.GetSectionID(PlayerEnt.ID.GetID());

		// MyID and SearchID are looked up by name under target; a missing one is skipped without a
		// warning.
		Transform MyIDTransform1 = target.transform.FindChild("MyID");
		if(null != MyIDTransform1)
		{
			UILabel [] MySubLabelName = MyIDTransform1.gameObject.GetComponentsInChildren<UILabel>();
			for(int i = 0; i < MySubLabelName.Length; i ++)
			{
				if(MySubLabelName[i].name.Contains("ID1"))
				{
                    MySubLabelName[i].text = ListID[0].ToString("D5");
				}
				else if(MySubLabelName[i].name.Contains("ID2"))
				{
                    MySubLabelName[i].text = ListID[1].ToString("D5");
				}
				else if(MySubLabelName[i].name.Contains("ID3"))
				{
                    MySubLabelName[i].text = ListID[2].ToString("D5");
				}
				else if(MySubLabelName[i].name.Contains("ID4"))
				{
                    MySubLabelName[i].text = ListID[3].ToString("D5");
				}
			}
		}

        Transform SearchIDTransform1 = target.transform.FindChild("SearchID");
        if(null != SearchIDTransform1)
        {
            UILabel [] SubLabelName1 = SearchIDTransform1.gameObject.GetComponentsInChildren<UILabel>();
            for(int i = 0; i < SubLabelName1.Length; i ++)
            {
                // Each activation empties every label under SearchID, so text from an earlier
                // visit is not kept.
                SubLabelName1[i].text = String.Empty;
            }
        }
    }

	private void OnActiveGiftPanel()
	{
        if (m_ShowLog == true)
		{
            Debug.Log("SocietyUIPanelControl OnActiveGiftPanel");
		}
	}

    private void OnActiveConfirmPanel()
    {
        if (m_ShowLog == true)
        {
            Debug.Log("SocietyUIPanelControl OnActiveConfirmPanel");
        }

        SocietyComponent Component = Game.GetInstance().GetGameClient().GetClientComponent<SocietyComponent>((int)EClientComponentID.ECCID_SOCIETY);

        if (null == Component)
        {
            PeldevioDebug.Warning(GetType().Name, "SocietyComponent is null");
            return;
        }

        // Unlike the list page, this page finds its grid among the target's children rather than
        // through the Grid field. Its row template is found by name with GameObject.Find, which
        // returns only an active object.
        UIGrid theUIGrid = target.GetComponentInChildren<UIGrid>();
        if(null == theUIGrid)
        {
            PeldevioDebug.Warning(GetType().Name, "UIGrid is null");
            return;
        }

        //Erase the list
        while (theUIGrid.transform.childCount > 0)
        {
            GameObject EraseObject = theUIGrid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(EraseObject);
        }

        //Pop the list
        GameObject ConfirmTemplate = GameObject.Find("ConfirmTemplate");
        if(null == ConfirmTemplate)
        {
            PeldevioDebug.Warning(GetType().Name, "ConfirmTemplate is null");
            return;
        }

        int CrewNumber = 0;
        // Rows come from GetWaitAgreeSocietyEntity and are built the same way as friend rows, with
        // the TargetID stored on each row's IDObject.
        foreach(SocietyEntity SocietyEnt in Component.GetWaitAgreeSocietyEntity())
        {
            GameObject NewObj = NGUITools.AddChild(theUIGrid.transform.gameObject, ConfirmTemplate);
            if (null == NewObj)
            {
                PeldevioDebug.Warning(GetType().Name, " _NewObj is null");
                return;
            }

            NewObj.name = "Player";
            NewObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            NewObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            NewObj.SetActive(true);

            IDObject IDObj = NewObj.GetComponent<IDObject>();
            if (null == IDObj)
            {
                PeldevioDebug.Warning(GetType().Name, " _IDObj is null");
                return;
            }
            IDObj.ID = SocietyEnt.TargetID;

            
            UILabel [] SubLabelName = NewObj.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < SubLabelName.Length; i++)
            {
                if(SubLabelName[i].name.Contains("InfoLabel1"))
                {
                    SubLabelName[i].text = "TestInfo1";
                }
                else if (SubLabelName[i].name.Contains("InfoLabel2"))
                {
                    SubLabelName[i].text = "TestInfo2";
                }
                else if (SubLabelName[i].name.Contains("InfoLabel3"))
                {
                    SubLabelName[i].text = "TestInfo3";
                }
            }
            
            
            //Icon (We can’t guess the icon)
            Transform IconTransform1 = NewObj.transform.FindChild("IconRoot/Icon");
            UISprite Icon1 = IconTransform1.gameObject.GetComponent<UISprite>();
            
            if(null != Icon1)
            {
            }
            
            CrewNumber++;


        }//End for

        // Lays out the rebuilt rows; reached only if every row was created with an IDObject.
        theUIGrid.Reposition();
    }
}
