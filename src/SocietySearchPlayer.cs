/*
 * Reads the four section IDs typed under target and asks the society component to search for that
 * player. Each value must parse as an unsigned number that fits in 16 bits; otherwise the click
 * either does nothing or shows the search failure box.
 */
using Peldevio;

using System;

using UnityEngine;

public class SocietySearchPlayer : MonoBehaviour
{
    public GameObject target;

    void OnClick()
    {
        if (Game.GetInstance().GetGameClient() == null)
            return;

        ClientComponents.SocietyComponent sc = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.SocietyComponent>((int)ClientComponents.EClientComponentID.ECCID_SOCIETY);
        if (sc == null)
        {
            return;
        }

        uint _id1 = 0;
        uint _id2 = 0;
        uint _id3 = 0;
        uint _id4 = 0;

        UILabel[] srchlabel = target.GetComponentsInChildren<UILabel>();
        for (int j = 0; j < srchlabel.Length; j++)
        {
            // Every label under target, matching or not, must hold at least five characters, so
            // IDs are entered with leading zeros such as 00042; a shorter or non-numeric entry
            // ends the click silently, and an ID1 to ID4 label that is absent leaves that part 0.
            if (srchlabel[j].text.Length < 5)
                return;

            if (srchlabel[j].name.Contains("ID1"))
            {
                if (!uint.TryParse(srchlabel[j].text, out _id1))
                    return;
            }
            else if (srchlabel[j].name.Contains("ID2"))
            {
                if (!uint.TryParse(srchlabel[j].text, out _id2))
                    return;
            }
            else if (srchlabel[j].name.Contains("ID3"))
            {
                if (!uint.TryParse(srchlabel[j].text, out _id3))
                    return;
            }
            else if (srchlabel[j].name.Contains("ID4"))
            {
                if (!uint.TryParse(srchlabel[j].text, out _id4))
                    return;
            }
        }

        PeldevioDebug.Log(GetType().Name, "Search Player Society SectionID[" + _id1.ToString("D5") + " " + _id2.ToString("D5")
            + " " + _id3.ToString("D5") + " " + _id4.ToString("D5") + "]");

        // Parsing as uint accepts values up to 4294967295, so 70000 passes the parse but exceeds
        // 65535 and fails here instead of being truncated by the casts below.
        if (_id1 > System.UInt16.MaxValue
            || _id2 > System.UInt16.MaxValue
            || _id3 > System.UInt16.MaxValue
            || _id4 > System.UInt16.MaxValue)
        {
            SocietyUITools.ShowSearchFailMsgBox();

            return;
        }

        sc.SearchPlayer((ushort)_id1, (ushort)_id2, (ushort)_id3, (ushort)_id4);
    }
}
