/*
 * Opens the two-column equipment tip panel once, binds the widgets of its current and comparison
 * sub-pages, raises it to the top Z order and hides it until TipUI shows it.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;
using UI;

public class TipEquip2Page
{
    public const string m_sTipItemUIPrefabID = "TipEquip2UIPrefab";
    public const string m_sPanelID = "TipEquip2UIPanel";
    public const string m_sBackBtnEvent = m_sPanelID + "." + "BackBtnBoard";

    private const string LOG_SCOP = "TipEquip2Page";
    public GameObject m_PanelGameObject;
    public TipEquipCurrentSubPage m_CurrentPage = new TipEquipCurrentSubPage();
    public TipEquipCompareSubPage m_ComparePage = new TipEquipCompareSubPage();

    /// <summary>
    /// Work runs only while m_PanelGameObject is null, so once the panel exists later calls return
    /// true at once. The sub-pages are initialised after the panel opens and before it is hidden,
    /// because their GameObject.Find lookups only see active objects.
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
            if (!m_ComparePage.Init())
            {
                return false;
            }
            UIManager.SetUIPositionZ(m_PanelGameObject, UICommonConst.m_fTopZOrder);
            m_PanelGameObject.SetActive(false);
        }
        return true;
    }
}
