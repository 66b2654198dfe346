/*
 * On click, copies this button's filter flag into the linked grid and rebuilds it, but skips the
 * rebuild when the grid already has that flag.
 */
using UnityEngine;

public class AchievementFilterControl : MonoBehaviour {
    public AchievementGridControl GridControl;
    public bool bFilter;

    void OnClick()
    {
        if (null == GridControl)
        {
            return;
        }

        if (GridControl.bFilter == bFilter)
        {
            return;
        }

        GridControl.bFilter = bFilter;
        GridControl.RefreshGrid();
    }
}
