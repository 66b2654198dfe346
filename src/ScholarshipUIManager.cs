/*
 * Shows and hides the scholarship UI prefab, opening it on first use and closing it when the stage
 * is left. ToggleUI opens the prefab lazily, skips work when visibility already matches and
 * refreshes the grid each time the UI is shown. CloseUI forgets the prefab only when Game.CloseUI
 * reports success.
 */
using UnityEngine;
using ClientComponents;
using EntityLibrary;

public sealed class ScholarshipUIManager
{
    private GameObject m_SholarshipUIPrefab = null;

    readonly string LOG_SCOP = "ScholarshipUIManager";

    public ScholarshipUIManager()
    {

    }

    public void OnEnterStage()
    {

    }

    public void OnLeaveStage()
    {
        CloseUI();
    }


    public void OnUpdate()
    {

    }



    public void ToggleUI(bool bShow)
    {
        if (null == m_SholarshipUIPrefab)
        {
            m_SholarshipUIPrefab = Game.OpenUI("ScholarshipUIPrefab", false);
        }

        if (m_SholarshipUIPrefab == null)
        {            
            return;
        }

        // Returning here keeps the grid from being refreshed again while it is already shown.
        if (m_SholarshipUIPrefab.activeInHierarchy == bShow) return;
        m_SholarshipUIPrefab.SetActive(bShow);

        if (bShow)
        {
            ScholarshipGridControl grid = m_SholarshipUIPrefab.GetComponentInChildren<ScholarshipGridControl>();

            if (null == grid)
            {
                Peldevio.PeldevioDebug.Error(LOG_SCOP, "ScholarshipGridControl is null");
                return;
            }

            grid.RefreshGrid();
        }
    }

    private void CloseUI()
    {
        if (Game.CloseUI(m_SholarshipUIPrefab))
        {
            m_SholarshipUIPrefab = null;
        }
    }
}
