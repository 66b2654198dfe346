/*
 * Fills the invite page with the player's own ID and clears the search inputs. When the object is
 * enabled, the page's UIToggle state shows or hides the target panel. If the panel is visible, the
 * society component's section IDs for the player entity are written into the MyID labels, and the
 * SearchID labels are emptied so SocietySearchPlayer reads fresh input.
 */
using Peldevio;

using System;
using System.Collections.Generic;

using UnityEngine;

public class SocietyInvitePageControl : MonoBehaviour
{
    public GameObject target;

    // Use this for initialization
    void OnEnable()
    {
        UIToggle it = GetComponent<UIToggle>();
        if (it != null)
            OnActivate(it.value);
    }

    void OnActivate(bool isActive)
    {
        if (null == target)
            return;

        NGUITools.SetActive(target, isActive);

        OnActivatePanel();
    }

	void OnActivatePanel ()
	{
        // Reached only through OnActivate, which has already checked target for null.
        if (!target.activeInHierarchy)
            return;

        if (Game.GetInstance().GetGameClient() == null)
            return;

        ClientComponents.SocietyComponent sc = Game.GetInstance().GetGameClient().Society;

        if (sc == null)
        {
            PeldevioDebug.Log(GetType().Name, "SocietyComponent is null");

            return;
        }

        Entity ent = sc.GetPlayerEntity();
        if (ent == null)
            return;

        // Expects at least four sections; labels under MyID are matched by name, with ID1 to ID4
        // taking elements 0 to 3.
        List<UInt16> SectionID = sc.GetSectionID(ent.ID.GetID());

        Transform myid = target.transform.FindChild("MyID");
        if(null != myid)
        {
            UILabel[] srchlabel = myid.gameObject.GetComponentsInChildren<UILabel>();
            for (int j = 0; j < srchlabel.Length; j++)
            {
                if (srchlabel[j].name.Contains("ID1"))
                {
                    // D5 pads to five digits, so 42 shows as 00042, which matches the
                    // five-character minimum that SocietySearchPlayer checks.
                    srchlabel[j].text = SectionID[0].ToString("D5");
                }
                else if (srchlabel[j].name.Contains("ID2"))
                {
                    srchlabel[j].text = SectionID[1].ToString("D5");
                }
                else if (srchlabel[j].name.Contains("ID3"))
                {
                    srchlabel[j].text = SectionID[2].ToString("D5");
                }
                else if (srchlabel[j].name.Contains("ID4"))
                {
                    srchlabel[j].text = SectionID[3].ToString("D5");
                }
            }
        }

        Transform searchid = target.transform.FindChild("SearchID");
        if (null != searchid)
        {
            UILabel[] srchlabel = searchid.gameObject.GetComponentsInChildren<UILabel>();
            for (int j = 0; j < srchlabel.Length; j++)
            {
                srchlabel[j].text = string.Empty;
            }
        }
	}
}
