/*
 * Clicking asks the SocietyListPageControl on ControlObj to rebuild its list in the order given by
 * SortType, and does nothing if either object is missing.
 */
using UnityEngine;

public class SocietySortFriend : MonoBehaviour {
    public GameObject ControlObj = null;
    public ClientComponents.SocietyComponent.ESortType SortType = ClientComponents.SocietyComponent.ESortType.EST_DEFAULT;

    private void OnClick()
    {
        if(null == ControlObj)
        {
            return;
        }

        SocietyListPageControl PageControl = ControlObj.GetComponent<SocietyListPageControl>();
        if(null == PageControl)
        {
            return;
        }

        PageControl.RefreshPanel(SortType);
    }
}
