/*
 * Passes the entity ID from the nearest parent IDObject to
 * SocietyUIManager.ShowRemoveFriendMsgBox, and stops if there is no row ID or no game client.
 */
using Peldevio;


using UnityEngine;

public class SocietyRemoveFriend : MonoBehaviour
{
    void OnClick()
    {
        IDObject obj = NGUITools.FindInParents<IDObject>(gameObject);
        if (null == obj)
            return;

        Debug.Log("Remove Society EID[" + obj.ID + "]");

        if (Game.GetInstance().GetGameClient() == null)
            return;

        SocietyUIManager.ShowRemoveFriendMsgBox(obj.ID);
    }
}
