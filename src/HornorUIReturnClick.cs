/*
 * On click, hides PrefabObj if it is active and, when training is waiting for EPFT_CLICK_GIFT,
 * sets that flag; clicks while the object is inactive do nothing.
 */
using UnityEngine;

public class HornorUIReturnClick : MonoBehaviour
{
    public GameObject PrefabObj;

    void OnClick()
    {
        if(null == PrefabObj)
        {
            return;
        }

        if(true == PrefabObj.activeInHierarchy)
        {
            PrefabObj.SetActive(false);
            if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() != CTrainCommand.EProgramFlagType.EPFT_CLICK_GIFT)
            {
                return;
            }
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_CLICK_GIFT);
        }
    }
};
