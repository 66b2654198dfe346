/*
 * Opens the single-column equipment tip panel once, binds its current sub-page, raises the panel
 * to the top Z order and leaves it hidden for TipUI.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;
using UI;

public class TipEquipPage
{
    public const string m_sTipItemUIPrefabID = "TipEquipUIPrefab";
    public const string m_sPanelID = "TipEquipUIPanel";
    public const string m_sBackBtnEvent = m_sPanelID + "." + "BackBtnBoard";

    private const string LOG_SCOP = "TipEquipPage";
    public GameObject m_PanelGameObject;
    public TipEquipCurrentSubPage m_CurrentPage = new TipEquipCurrentSubPage();

    /// <summary>
    /// Follows the same sequence as TipEquip2Page.Init with one sub-page. Nothing reruns once the
    /// panel exists, and hiding comes last so the sub-page's lookups still find active objects.
    /// </summary>
    public bool Init()
    {
        if (null == m_PanelGameObject)
        {
            m_PanelGameObject = Game.OpenUIAtMain(m_sTipItemUIPrefabID, true);
            if (null == m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_PanelGameObject is null");
                return false;
            }
            if (!m_CurrentPage.Init())
            {
                return false;
            }
            UIManager.SetUIPositionZ(m_PanelGameObject, UICommonConst.m_fTopZOrder);
            m_PanelGameObject.SetActive(false);
        }
        return true;
    }
}
