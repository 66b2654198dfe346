/*
 * Binds the item tip's title, content and icon under CurrentPanel using lookup helpers from its
 * base classes.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;

public class TipItemCurrentSubPage : TipItemSubPageBase
{
    public const string m_sPanelID = "CurrentPanel";
    public const string m_sTitleLabelID     = "CurrentPanel/" + m_sTitleLabelIDBase;
    public const string m_sContentLabelID   = "CurrentPanel/" + m_sContentLabelIDBase;
    public const string m_sIconPicID        = "CurrentPanel/" + m_sIconPicIDBase;

    private const string LOG_SCOP = "TipItemCurrentSubPage";
    /// <summary>
    /// Stops at the first lookup that fails; the constant paths resolve to e.g.
    /// "CurrentPanel/TitleLabel".
    /// </summary>
    public bool Init()
    {
        if (!FindLabel(out m_TitleLabel, m_sTitleLabelID))
        {
            return false;
        }
        if (!FindLabel(out m_ContentLabel, m_sContentLabelID))
        {
            return false;
        }
        if (!FindSprite(out m_IconPic, m_sIconPicID))
        {
            return false;
        }
        return true;
    }
}
