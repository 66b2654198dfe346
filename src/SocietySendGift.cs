/*
 * Reads which gift toggle is on in a grid and asks the society client component to send that gift.
 * The target is 0 when All is set; otherwise it is the ID held by the nearest IDObject above this
 * button. The selection, the client, the gift table row and the player's scholarship level are
 * checked in turn, and any failure ends the click with no request. Only a missing selection shows
 * a message box.
 */
using UnityEngine;

public class SocietySendGift : MonoBehaviour 
{
	//Gift list location
	public GameObject Grid     = null;
    /// <summary>
    /// Chooses the send target: true passes 0 as the target ID, false uses the ID of an enclosing
    /// IDObject.
    /// </summary>
    public bool     All = false; 
    private void OnClick()
    {
        // Zero is the no-selection value from GetSelectGiftID, so a gift whose ID is 0 can never
        // be sent and shows the warning instead.
        byte GiftID = GetSelectGiftID();

        // Did not select any item, the pop-up warning window
        if (GiftID == 0)
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SOCIETY_NONE_SELECT_TITLE"), StringTranslator.GetText("SOCIETY_NONE_SELECT"), 0);
            return;
        }

        if(Game.GetInstance().GetGameClient() == null)
        {
            return;
        }

        EntityLibrary.SocietyGift SGiftData = EntityLibrary.TableManager.GetSocietyGift(GiftID);
        if (SGiftData == null)
        {
            return;
        }

        //The player can’t use this item
        if(SGiftData.SchoolLevel > SocietyUITools.GetPlayerScholarship())
        {
            // A gift whose SchoolLevel is above the player's scholarship ends the click silently,
            // with no message; GetPlayerScholarship never reports below 1.
            return;
        }

        if (All == true)
        {
            ClientComponents.SocietyComponent SComponent = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.SocietyComponent>((int)ClientComponents.EClientComponentID.ECCID_SOCIETY);
            if (SComponent == null)
            {
                return;
            }

            SComponent.SendGift(0, GiftID);
        }
        else
        {
            // Searches upward from this button, so the target is whichever ancestor carries an
            // IDObject; a missing or invalid ID stops the send.
            IDObject IDObj = NGUITools.FindInParents<IDObject>(gameObject);
            if (null == IDObj)
            {
                return;
            }

            if(IDObj.IsInvalid())
            {
                return;
            }

            Debug.Log("Send Gift Society EID[" + IDObj.ID + "]");

            ClientComponents.SocietyComponent SComponent = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.SocietyComponent>((int)ClientComponents.EClientComponentID.ECCID_SOCIETY);
            if (SComponent == null)
            {
                return;
            }

            SComponent.SendGift(IDObj.ID, GiftID);
        }
    }

    /// <summary>
    /// Choose the gift ID
    /// </summary>
    private byte GetSelectGiftID()
    {
        //Grid is null
        if (null == Grid)
        {
            return 0;
        }

        //Traverse the UIToggle on Gird and find which is on
        UIToggle [] Items = Grid.GetComponentsInChildren<UIToggle>();
        // GetComponentsInChildren returns only active children by default, and the first toggle
        // that is on and has an IDObject wins; its ID is narrowed to a byte.
        for (int i = 0; i < Items.Length; i++)
        {
            //This UIToggle wasn’t selected in the current state
            if (!Items[i].value)
            {
                continue;
            }


            IDObject TheIDObj = Items[i].transform.gameObject.GetComponent<IDObject>();
            if (null == TheIDObj)
            {
                continue;
            }

            //return the ID
            return (byte)TheIDObj.ID;
        }

        return 0;
    }
}
