/*
 * Extends the tip sub-page with three stat fields for equipment. _InitEquipPanel binds the title,
 * content and icon under a given panel path, plus StatePanel1 to StatePanel3. UpdateData then
 * fills them from the item template and equipment detail tables.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;

public class TipEquipSubPageBase : TipSubPageBase
{
    private const string LOG_SCOP = "TipEquipSubPageBase";

    private UIFieldBase m_StateField1 = new UIFieldBase();
    private UIFieldBase m_StateField2 = new UIFieldBase();
    private UIFieldBase m_StateField3 = new UIFieldBase();

    /// <summary>
    /// Needs both table rows; if either is missing, it logs and leaves every widget as it was.
    /// Attack, HP and critical rate go to fields 1, 2 and 3 as text.
    /// </summary>
    public override void UpdateData(uint unItemID)
    {
        ItemTemplate _Item = TableManager.GetItemTemplate(unItemID);
        if (_Item == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "UpdateData, _Item is null, unItemID=" + unItemID);
            return;
        }
        EquipmentDetail _Equip = TableManager.GetEquipmentDetail(unItemID);
        if (_Equip == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "UpdateData, _Equip is null, unItemID=" + unItemID);
            return;
        }
        m_TitleLabel.text = _Item.Name;
        m_ContentLabel.text = _Item.Tip;
        m_IconPic.spriteName = _Item.Icon;
        m_StateField1.UpdateData(_Equip.Attack.ToString());
        m_StateField2.UpdateData(_Equip.HP.ToString());
        m_StateField3.UpdateData(_Equip.CriticalRate.ToString());
    }
    /// <summary>
    /// Returns false at the first widget or stat field that cannot be bound, leaving the later ones
    /// unset. Paths join sPanelID and the child name, e.g. "ComparePanel/IconPic" or
    /// "ComparePanel/StatePanel2". Each field gets its path before its Init runs.
    /// </summary>
    protected bool _InitEquipPanel(string sPanelID)
    {
        m_TitleLabel = GameObject.Find(sPanelID + "/" + m_sTitleLabelIDBase).GetComponent<UILabel>();
        if (null == m_TitleLabel)
        {
            Debug.LogError("TipEquipSubPageBase Init: m_TitleLabel. is null");
            return false;
        }
        m_ContentLabel = GameObject.Find(sPanelID + "/" + m_sContentLabelIDBase).GetComponent<UILabel>();
        if (null == m_ContentLabel)
        {
            Debug.LogError("TipEquipSubPageBase Init: m_ContentLabel. is null");
            return false;
        }
        m_IconPic = GameObject.Find(sPanelID + "/" + m_sIconPicIDBase).GetComponent<UISprite>();
        if (null == m_IconPic)
        {
            Debug.LogError("TipEquipSubPageBase Init: m_IconPic. is null");
            return false;
        }
        m_StateField1.SetPanelID(sPanelID + "/StatePanel1");
        m_StateField2.SetPanelID(sPanelID + "/StatePanel2");
        m_StateField3.SetPanelID(sPanelID + "/StatePanel3");
        if (!m_StateField1.Init())
        {
            return false;
        }
        if (!m_StateField2.Init())
        {
            return false;
        }
        if (!m_StateField3.Init())
        {
            return false;
        }
        return true;
    }
}
