/*
 * Sends a click to the linked achievement grid: one page back when bPrevious is set, one page
 * forward otherwise, and nothing if no grid is set.
 */
using UnityEngine;

public class AchievementPageButton : MonoBehaviour {
    public AchievementGridControl AchievementGridCtrl;
    public bool bPrevious;

    void OnClick()
    {
        if(null == AchievementGridCtrl)
        {
            return;
        }

        if (bPrevious)
        {
            AchievementGridCtrl.PreviousPage();
        }
        else
        {
            AchievementGridCtrl.NextPage();
        }
    }
}
