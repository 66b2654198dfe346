using UnityEngine;
using System.Collections.Generic;
using EntityLibrary;
using Peldevio;

/// <summary>
/// Shows every row of the login gift table as a copy of Template under its UIGrid, with a gold
/// medal on the days already reached and a silver one on the days still to come.
/// </summary>
public class LoginGiftGridControl : MonoBehaviour
{
    public GameObject Template;

    /// <summary>
    /// Rebuilds the rows from the login gift table. A gift's ID is its day, so every ID up to
    /// LoginDays counts as reached. Without a grid the old rows stay as they were.
    /// </summary>
    public void RefreshGrid(int LoginDays)
    {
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

        foreach (KeyValuePair<TableKey, LoginGift> pair in TableManager.GetLoginGiftTable().m_Container)
        {
            LoginGift gift = pair.Value;
            bool isReached = (gift.ID <= LoginDays);

            GameObject newObject = NGUITools.AddChild(gameObject, Template);
            if (null == newObject)
            {
                PeldevioDebug.Log(GetType().Name, " _NewObj is null");
                return;
            }

            newObject.name = gift.ID.ToString();
            newObject.transform.localPosition = new Vector3(0, 0, 0);
            newObject.transform.localScale = new Vector3(1, 1, 1);
            newObject.SetActive(true);

            // The icon follows LoginDaysSpecialGift: energy by default, the item's own icon for
            // AppendixType 1 and the money icon for 3.
            string Icon = TableManager.GetParameterData().EneryIcon;
            if (gift.AppendixType == 1u)
            {
                ItemTemplate item = TableManager.GetItemTemplate(gift.Parameter1);
                if (null != item)
                {
                    Icon = item.Icon;
                }
            }
            else if (gift.AppendixType == 3u)
            {
                Icon = TableManager.GetParameterData().MoneyIcon;
            }

            UILabel[] labels = newObject.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                if (label.name == "Name")
                {
                    label.text = gift.Name;
                }
            }

            UISprite[] oSprites = newObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite kSprite in oSprites)
            {
                switch (kSprite.name)
                {
                    case "Icon":
                        kSprite.spriteName = Icon;
                        break;
                    case "Medal":
                        kSprite.spriteName = (isReached ? TableManager.GetParameterData().GoldMedalIcon : TableManager.GetParameterData().SilverMedalIcon);
                        break;
                    default:
                        break;
                }
            }
        }

        oGrid.Reposition();
    }
}
