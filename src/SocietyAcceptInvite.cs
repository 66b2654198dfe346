using UnityEngine;

/// <summary>
/// Accept button inside a request row; the target ID comes from the row's IDObject.
/// </summary>
public class SocietyAcceptInvite : MonoBehaviour
{
    void OnClick()
    {
        IDObject obj = NGUITools.FindInParents<IDObject>(gameObject);
        if (null == obj)
            return;

        Debug.Log("Accept Society EID[" + obj.ID + "]");

        if (Game.GetInstance().GetGameClient() == null)
            return;

        ClientComponents.SocietyComponent sc = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.SocietyComponent>((int)ClientComponents.EClientComponentID.ECCID_SOCIETY);
        if (sc == null)
        {
            return;
        }

        sc.RespondFriend(obj.ID, true);
    }
}
