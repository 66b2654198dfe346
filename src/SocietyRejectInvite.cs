/*
 * Rejects the friend request of the row this button sits in: the nearest parent IDObject supplies
 * the entity ID, which goes to the society component's RespondFriend with false. Nothing happens
 * without a row ID, a game client or a society component.
 */
using Peldevio;


using UnityEngine;

public class SocietyRejectInvite : MonoBehaviour
{
    void OnClick()
    {
        IDObject obj = NGUITools.FindInParents<IDObject>(gameObject);
        if (null == obj)
            return;

        Debug.Log("Reject Society EID[" + obj.ID + "]");

        if (Game.GetInstance().GetGameClient() == null)
            return;

        ClientComponents.SocietyComponent sc = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.SocietyComponent>((int)ClientComponents.EClientComponentID.ECCID_SOCIETY);
        if (sc == null)
        {
            return;
        }

        sc.RespondFriend(obj.ID, false);
    }
}
