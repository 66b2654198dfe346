/*
 * Static helpers for the society screens. They fill a row's labels and icon from a SocietyEntity,
 * turn a logout time into a localized elapsed-time string, read the local player's scholarship and
 * login days, and show the search-failure message box. A scholarship of 0 is treated as 1 both for
 * entities and for the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientComponents; 
using EntityLibrary;

public static class SocietyUITools  
{
    private static Dictionary<string, int> SexMap = null;

    public static void SetSocietyEntityInfo(GameObject UIObj, SocietyEntity SEnt)
    {
        if(null == UIObj)
        {
            return;
        }

		if(null == SEnt)
		{
            return;
		}

        // A Scholarship of 0 is looked up as row 1; if the table has no row, the IconLabel and the
        // Icon sprite are left unchanged.
        ushort ScholarshipID = SEnt.Scholarship > 0 ? SEnt.Scholarship : (ushort)1;
        EntityLibrary.Scholarship ScholarshipData = EntityLibrary.TableManager.GetScholarship(ScholarshipID);

        UILabel [] SubLabelName = UIObj.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < SubLabelName.Length; i++)
        {
            // Labels are matched by exact name here; InfoLabel3 shows the OnLine text for online
            // entities and otherwise the time elapsed since LogoutTime.
            switch (SubLabelName[i].name)
            {
                case "InfoLabel1":
                    SubLabelName[i].text = SEnt.TargetName;
                    break;
                case "InfoLabel2":
                    SubLabelName[i].text = "LV" + SEnt.PlayerLevel.ToString();
                    break;
                case "InfoLabel3":
                    SubLabelName[i].text = SEnt.Online == true ? "OnLine" : GetDurationString(SEnt.LogoutTime);
                    break;

                case "IconLabel":
                    if (ScholarshipData != null)
                    {
                        SubLabelName[i].text = ScholarshipData.Text;
                    }
                    break;
                default:
                    break;
            }
        }

        if (ScholarshipData != null)
        {
            //Icon (We can’t guess the icon)
            UISprite[] Subsprite = UIObj.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < Subsprite.Length; i++)
            {
                if ("Icon" == Subsprite[i].name)
                {
                    Subsprite[i].spriteName = ScholarshipData.Icon;
                }
            }
        }

       
    }

    public static string GetDurationString(ulong unTime)
    {
        // unTime is compared with the current UTC time in whole seconds since the Unix epoch, and
        // the largest nonzero unit is reported. A gap of 90061 seconds is 1 day 1 hour 1 minute,
        // so the MAIL_LESS_THAN_MONTH text with 1 is returned; 3700 seconds gives the hours text
        // with 1; under 60 seconds gives MAIL_LESS_THAN_MIN.
        DateTime TheStartTime = new DateTime(1970, 1, 1);
        TimeSpan nowTimeSpan = DateTime.UtcNow - TheStartTime;
        ulong NewTime = (ulong)nowTimeSpan.TotalSeconds;

        nowTimeSpan = new TimeSpan(0, 0, (int)(NewTime - unTime));
        if (nowTimeSpan.Days > 0)
        {
            return StringTranslator.GetText("MAIL_LESS_THAN_MONTH", nowTimeSpan.Days.ToString());
        }
        if (nowTimeSpan.Hours > 0)
        {
            return StringTranslator.GetText("MAIL_LESS_THAN_DAYS", nowTimeSpan.Hours.ToString());
        }
        if (nowTimeSpan.Minutes > 0)
        {
            return StringTranslator.GetText("MAIL_LESS_THAN_HOUR", nowTimeSpan.Minutes.ToString());
        }
        return StringTranslator.GetText("MAIL_LESS_THAN_MIN");
    }

    /// <summary>
    /// Returns 1 instead of 0 when there is no client, no player entity or a zero scholarship, so
    /// callers such as the gift check always get a level of at least 1.
    /// </summary>
    public static ushort GetPlayerScholarship()
    {
        if(Game.GetInstance().GetGameClient() == null)
        {
            return 1;
        }

        Peldevio.Entity PlayerEnt = Game.GetInstance().GetGameClient().Town.GetPlayerEntity();
        if (null == PlayerEnt)
        {
            return 1;
        }

        TownPlayerEntity TheTownPlayerEntity = PlayerEnt.CastTo<TownPlayerEntity>();
        if(TheTownPlayerEntity.Scholarship == 0)
        {
            return 1;
        }

        return TheTownPlayerEntity.Scholarship;
    }

    /// <summary>
    /// Falls back to 1 when there is no client, no player or no achievement record; otherwise it
    /// returns LoginDays unchanged, including 0.
    /// </summary>
    public static ushort GetPlayerLoginDays()
    {
        if(Game.GetInstance().GetGameClient() == null)
        {
            return 1;
        }

        Peldevio.Entity PlayerEnt = Game.GetInstance().GetGameClient().Town.GetPlayerEntity();
        if (null == PlayerEnt)
        {
            return 1;
        }

        TownPlayerEntity TheTownPlayerEntity = PlayerEnt.CastTo<TownPlayerEntity>();
        if(null == TheTownPlayerEntity.m_AchievementRecordEntity)
        {
            return 1;
        }

        return TheTownPlayerEntity.m_AchievementRecordEntity.LoginDays;

    }

    public static void ShowSearchFailMsgBox()
    {
      CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, StringTranslator.GetText("SOCIETY_SEARCH_USER"), StringTranslator.GetText("SOCIETY_SEARCH_USER_RESULT"), 0);
    }
}
