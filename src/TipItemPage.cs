/*
 * Opens the item tip panel once, binds its current sub-page, raises the panel to the top Z order
 * and leaves it hidden until TipUI shows it.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;
using UI;

public class TipItemPage
{
    public const string m_sTipItemUIPrefabID = "TipItemUIPrefab";
    public const string m_sPanelID = "TipItemUIPanel";
    public const string m_sBackBtnEvent = m_sPanelID +"." + "BackBtnBoard";

    private const string LOG_SCOP = "TipItemPage";
    public GameObject m_PanelGameObject;
    public TipItemCurrentSubPage m_CurrentPage = new TipItemCurrentSubPage();

    /// <summary>
    /// Nothing reruns once the panel exists. The sub-page binds before the panel is hidden, because
    /// GameObject.Find skips inactive objects.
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
