/*
 * Builds a paged list of achievement rows under an NGUI grid on this object. RefreshGrid reads the
 * achievement template table into m_AchievementList, keeping only completed entries when bFilter
 * is set, and then lays out page 0. SetPage checks the page against the list, destroys the old
 * rows and creates one Template copy for each entry on the page. Each row shows the real name and
 * icons only if the town player has completed that achievement. The method then repositions the
 * grid, resets the scroll bar and enables the next and previous buttons. NextPage and PreviousPage
 * step through SetPage, so a page out of range leaves Page as it was.
 */
using UnityEngine;
using System.Collections.Generic;
using EntityLibrary;
using Peldevio;

public class AchievementGridControl : MonoBehaviour {
    public GameObject Template;
    /// <summary>
    /// Rows per page; with 10, page 2 covers list indices 20 to 29.
    /// </summary>
    public int ObjectPerPage = 10;
    private List<AchievementTemplate> m_AchievementList = new List<AchievementTemplate>();
    public bool bFilter;
    public UIButton NextButton;
    public UIButton PreviousButton;
    /// <summary>
    /// Written only by SetPage, and only after the range check passes.
    /// </summary>
    public int Page;


    void OnDestroy()
    {
        m_AchievementList.Clear();
    }

    public void RefreshGrid()
    {
        TownPlayerEntity oTownPlayer = GetTownPlayerEntity();

        if (oTownPlayer == null)
        {
            PeldevioDebug.Warning(GetType().Name, "RefreshGrid TownPlayerEntity is null");
            return;
        }

        m_AchievementList.Clear();

        var list = TableManager.GetAchievementTemplateTable().m_Container;
        var it = list.GetEnumerator();

        while (it.MoveNext())         
        {
            // With the filter on, an entry is dropped unless the player has completed its ID, cast
            // to ushort for the lookup.
            if (bFilter && !oTownPlayer.IsAchievementComplete((ushort) it.Current.Value.ID))
            {
                continue;
            }
            m_AchievementList.Add(it.Current.Value);
        }

        // Runs after the list is rebuilt, so page 0 is laid out from the new contents. If the list
        // is empty, page 0 is still laid out, which clears the old rows.
        SetPage(0);
    }

    /// <summary>
    /// Empties the list and the rows but leaves Page and the button states as they were.
    /// </summary>
    public void ClearGrid()
    {
        m_AchievementList.Clear();
        UIGrid oGrid = GetComponent<UIGrid>();
        if (null == oGrid)
        {
            return;
        }

        // The loop always reads child 0, so it ends only once each destroyed child has left the
        // grid's transform.
        while (oGrid.transform.childCount > 0)
        {
            GameObject child = oGrid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(child);
        }
    }

    /// <summary>
    /// Returns null when there is no game client or the town has no player entity; otherwise it
    /// casts the entity.
    /// </summary>
    EntityLibrary.TownPlayerEntity GetTownPlayerEntity()
    {
        if (Game.GetInstance().GetGameClient() == null)
        {
            return null;
        }

        Peldevio.Entity entity = Game.GetInstance().GetGameClient().Town.GetPlayerEntity();
        if (entity == null)
        {
            return null;
        }
        return entity.CastTo<EntityLibrary.TownPlayerEntity>();
    }

    public void NextPage()
    {
        SetPage(Page + 1);
    }

    public void PreviousPage()
    {
        SetPage(Page - 1);
    }

    public void SetPage(int nPage)
    {
        // Rejects negative pages, so PreviousPage on page 0 does nothing.
        if (nPage < 0)
            return;

        // Page 0 always passes, even on an empty list, so old rows are cleared; with 10 per page
        // and 25 items, page 2 (min 20) passes and page 3 (min 30) is rejected.
        int min = nPage * ObjectPerPage;
        if (min >= m_AchievementList.Count && nPage > 0)
            return;

        // Page is set before the player and grid checks, so if either check fails, Page changes
        // while the old rows stay.
        Page = nPage;

        TownPlayerEntity oTownPlayerEntity = GetTownPlayerEntity();
        if (oTownPlayerEntity == null)
        {
            return;
        }

        UIGrid oGrid = GetComponent<UIGrid>();
        if (null == oGrid)
        {
            return;
        }

        while (oGrid.transform.childCount > 0)
        {
            GameObject child = oGrid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(child);
        }
        int max = min + ObjectPerPage;

        // Visits indices from min up to the smaller of max and Count; for example, 25 items on
        // page 2 gives indices 20 to 24.
        for (int i = min; i < m_AchievementList.Count; ++i)
        {
			// If the exceed ,break
			if(i >= max)
				break;

            AchievementTemplate achievement = m_AchievementList[i];
            bool isComplete =oTownPlayerEntity.IsAchievementComplete((ushort) achievement.ID) ;
            GameObject newObject = NGUITools.AddChild(gameObject, Template);
            if (null == newObject)
            {
                PeldevioDebug.Log(GetType().Name, " _NewObj is null");
                // Leaves early: rows already added stay, but the reposition, scroll reset and
                // button updates are skipped.
                return;
            }

            newObject.name = achievement.ID.ToString();
            newObject.transform.localPosition = new Vector3(0, 0, 0);
            newObject.transform.localScale = new Vector3(1, 1, 1);
            newObject.SetActive(true);

            //Content Label
            UILabel[] labels = newObject.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                switch (label.name)
                {
                    case "Name":                        
                        // An incomplete achievement hides its name, but its Content label still
                        // shows the exposition.
                        label.text = (isComplete ? achievement.Name : "???");
                        break;

                    case "Content":
                        label.text = achievement.Exposition;
                        break;

                    default:
                        break;
                }
            }

            // An incomplete row keeps the icon sprites from the template.
            if (!isComplete)
            {
                continue;
            }
			
            UISprite[] oSprites = newObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite kSprite in oSprites)
            {
                switch (kSprite.name)
                {
                    case "Icon1":
                        kSprite.spriteName = achievement.Icon1;
                        break;
                    case "Icon2":
                        kSprite.spriteName = achievement.Icon2;
                        break;
                    default:
                        break;
                }
            }
        }

        // Runs after all rows are added, so the layout includes the new children.
        oGrid.Reposition();

        UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if(null != panel)
            panel.verticalScrollBar.value = 0;


        if (null != NextButton)
        {
            // Next stays enabled only if items lie past this page; with 20 items on page 1, max is
            // 20, which is not below 20, so Next is disabled.
            NextButton.enabled = (max < m_AchievementList.Count);
            NextButton.UpdateColor(NextButton.enabled, true);
        }

        if (null != PreviousButton){

            // Previous is enabled on every page but page 0.
            PreviousButton.enabled = (min > 0);
            PreviousButton.UpdateColor(PreviousButton.enabled, true);
        }
    }
}
