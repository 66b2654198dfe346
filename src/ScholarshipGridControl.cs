using UnityEngine;
using System.Collections.Generic;
using EntityLibrary;
using Peldevio;

/// <summary>
/// Shows every row of the scholarship table as a copy of Template under its UIGrid, with the ones
/// the player has reached shown in full.
/// </summary>
public class ScholarshipGridControl : MonoBehaviour
{
    public GameObject Template;

    /// <summary>
    /// Rebuilds the rows from the scholarship table. The player's Scholarship is the highest ID
    /// reached, so every ID up to it counts as reached. If there is no player entity or grid, the
    /// old rows stay as they were.
    /// </summary>
    public void RefreshGrid()
    {
        TownPlayerEntity oTownPlayer = GetTownPlayerEntity();
        if (oTownPlayer == null)
        {
            PeldevioDebug.Warning(GetType().Name, "RefreshGrid TownPlayerEntity is null");
            return;
        }

        UIGrid oGrid = GetComponent<UIGrid>();
        if (null == oGrid)
        {
            return;
        }

        while (oGrid.transform.childCount > 0)
        {
            GameObject child = oGrid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(child);
        }

        foreach (KeyValuePair<TableKey, Scholarship> pair in TableManager.GetScholarshipTable().m_Container)
        {
            Scholarship scholarship = pair.Value;
            bool isReached = (scholarship.ID <= oTownPlayer.Scholarship);

            GameObject newObject = NGUITools.AddChild(gameObject, Template);
            if (null == newObject)
            {
                PeldevioDebug.Log(GetType().Name, " _NewObj is null");
                return;
            }

            newObject.name = scholarship.ID.ToString();
            newObject.transform.localPosition = new Vector3(0, 0, 0);
            newObject.transform.localScale = new Vector3(1, 1, 1);
            newObject.SetActive(true);

            UILabel[] labels = newObject.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                switch (label.name)
                {
                    case "Name":
                        // As with achievements, a scholarship not yet reached shows "???" for its
                        // name while its description is always shown.
                        label.text = (isReached ? scholarship.Name : "???");
                        break;

                    case "Content":
                        label.text = scholarship.Exposition;
                        break;

                    default:
                        break;
                }
            }

            // Scholarships not yet reached keep the template's icon.
            if (!isReached)
            {
                continue;
            }

            UISprite[] oSprites = newObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite kSprite in oSprites)
            {
                if (kSprite.name == "Icon")
                {
                    kSprite.spriteName = scholarship.Icon;
                }
            }
        }

        oGrid.Reposition();
    }

    /// <summary>
    /// Returns null when there is no game client or no town player.
    /// </summary>
    TownPlayerEntity GetTownPlayerEntity()
    {
        if (Game.GetInstance().GetGameClient() == null)
        {
            return null;
        }

        Peldevio.Entity entity = Game.GetInstance().GetGameClient().Town.GetPlayerEntity();
        if (entity == null)
        {
            return null;
        }
        return entity.CastTo<TownPlayerEntity>();
    }
}
