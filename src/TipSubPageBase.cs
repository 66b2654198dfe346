/*
 * Holds the title, content and icon widgets shared by tip sub-pages, and the child names used to
 * find them. UpdateData fills all three from the item template table.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;

public class TipSubPageBase : UIPageBase
{
    public const string m_sTitleLabelIDBase     = "TitleLabel";
    public const string m_sContentLabelIDBase   = "ContentLabel";
    public const string m_sIconPicIDBase        = "IconPic";

    private const string LOG_SCOP = "TipSubPageBase";
    public GameObject m_PanelGameObject;
    public UILabel m_TitleLabel;
    public UILabel m_ContentLabel;
    public UISprite m_IconPic;

    /// <summary>
    /// Sub-classes must bind the widgets first. A missing template is logged and leaves the widgets
    /// unchanged. TipEquipSubPageBase overrides this to also fill stat fields.
    /// </summary>
    public virtual void UpdateData(uint unItemID)
    {
        ItemTemplate _Item = TableManager.GetItemTemplate(unItemID);
        if (_Item == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "UpdateData, _Item is null, unItemID=" + unItemID);
            return;
        }
        m_TitleLabel.text = _Item.Name;
        m_ContentLabel.text = _Item.Tip;
        m_IconPic.spriteName = _Item.Icon;
    }
}
