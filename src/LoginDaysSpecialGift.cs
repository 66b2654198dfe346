/*
 * Fills one login reward card from a LoginGift and the player's login day count. The name, tip and
 * icon come from the item template when AppendixType is 1, the money icon is used for type 3, and
 * the EneryIcon parameter is used otherwise. These values are written to child labels and sprites
 * found by name. The card then shows one of two message groups, with a silver or gold medal,
 * depending on whether the gift's ID equals nDays; the days label is set to nDays in both cases.
 */
using UnityEngine;
using Peldevio;
using EntityLibrary;

public class LoginDaysSpecialGift : MonoBehaviour
{
    public GameObject Msg1Root;
    public GameObject Msg2Root;
    public GameObject DaysRoot;

    public void SetGift(LoginGift Gift, int nDays)
    {
        if (null == Gift)
        {
            PeldevioDebug.Warning("LoginDaysSpecialGift", "SetGift LoginGift is null");
            return;
        }
        // The default icon for any AppendixType other than 1 or 3, and for type 1 when the
        // template is not found; in those cases the name and tip stay empty.
        string Icon = TableManager.GetParameterData().EneryIcon;
        string Name = string.Empty;
        string Tip = string.Empty;
        if (Gift.AppendixType == 1u)
        {
            ItemTemplate item = TableManager.GetItemTemplate(Gift.Parameter1);
            if (null != item)
            {
                Name = item.Name;
                Icon = item.Icon;
                Tip = item.Tip;
            }
        }
        else if (Gift.AppendixType == 3u)
        {
            Icon = TableManager.GetParameterData().MoneyIcon;
        }

        // Labels and sprites are matched by GameObject name, so only children named Name, Tip,
        // Icon and Medal are filled.
        UILabel[] Labels = base.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel x in Labels)
        {
            if ("Name" == x.name)
            {
                x.text = Name;
            }
            else if ("Tip" == x.name)
            {
                x.text = Tip;
            }
        }

        UISprite Medal = null;
        UISprite[] Sprites = base.gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite x in Sprites)
        {
            if ("Icon" == x.name)
            {
                x.spriteName = Icon;
            }
            else if ("Medal" == x.name)
            {
                Medal = x;
            }
        }

        // Gift.ID is compared as a day number. When the gift's day lies ahead, Msg1 shows the days
        // remaining; for example, ID 7 with nDays 4 shows 3. When it lies behind, Msg1 shows nDays
        // itself. Either way the medal is silver.
        if (Gift.ID != nDays)
        {
            NGUITools.SetActiveChildren(Msg1Root, true);
            NGUITools.SetActiveChildren(Msg2Root, false);
            int nMsg = nDays;
            if (Gift.ID > nDays)
            {
                nMsg = (int)Gift.ID - nDays;
            }
            UILabel[] MsgLabels = Msg1Root.GetComponentsInChildren<UILabel>();
            foreach (UILabel x in MsgLabels)
            {
                if ("Msg" == x.name)
                {
                    x.text = StringTranslator.GetText("LOGIN_DAYS_REQUIRE", nMsg.ToString());
                }
            }

            if (null != Medal)
            {
                Medal.spriteName = TableManager.GetParameterData().SilverMedalIcon;
            }
        }
        else
        {
            // The gift is for exactly the current day count, so the second message group and the
            // gold medal are shown instead.
            NGUITools.SetActiveChildren(Msg1Root, false);
            NGUITools.SetActiveChildren(Msg2Root, true);
            UILabel[] MsgLabels = Msg2Root.GetComponentsInChildren<UILabel>();
            foreach (UILabel x in MsgLabels)
            {
                if ("Msg" == x.name)
                {
                    x.text = StringFunction.ReplaceNewLineChar(StringTranslator.GetText("LOGIN_DAYS_GIFT_MSG"));
                }
            }

            if (null != Medal)
            {
                Medal.spriteName = TableManager.GetParameterData().GoldMedalIcon;
            }
        }

        UILabel[] DaysLabels = DaysRoot.GetComponentsInChildren<UILabel>();
        foreach (UILabel x in DaysLabels)
        {
            if ("Msg" == x.name)
            {
                x.text = StringTranslator.GetText("LOGIN_DAYS", nDays.ToString());
            }
        }
    }
}
