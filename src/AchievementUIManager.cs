/*
 * Manages the achievement panel for a stage. The panel object is opened on the first ToggleUI
 * call, then shown or hidden, and its grid is refreshed or cleared to match. When the stage is
 * left the panel is closed and the field is reset, so the next toggle opens a new one.
 */
using UnityEngine;

public sealed class AchievementUIManager
{
	#region prefab
    private GameObject m_AchievementUIPrefab = null;
    #endregion
	
    #region log system
    private readonly string LOG_SCOP = "AchievementUIManager";

    #endregion



	public AchievementUIManager()
	{
	}

	/// <summary>
    /// 進入stage，調用該函數
    /// </summary>
    public void OnEnterStage()
    {
        
    }

	//====================================================================================
	/// <summary>
    /// 離開stage，調用該函數
    /// </summary>
    public void OnLeaveStage()
    {
        CloseUI();
    }


	//====================================================================================
	/// <summary>
    /// 每幀刷新，在GameStage.OnUpdateStage調用
    /// </summary>
    public void OnUpdate()
    {
    }

    /// <summary>
    /// 顯示或隱藏成就面板
    /// </summary>
	public void ToggleUI(bool bShow)
	{
		// The panel is opened hidden and only once, and it is kept in the field afterwards. If
		// opening fails, the method returns and the next call tries again.
		if (null == m_AchievementUIPrefab)
        {
			m_AchievementUIPrefab = Game.OpenUI("AchievementUIPrefab", false);
        }
        if (m_AchievementUIPrefab == null)
        {
            return;
        }
		
		// The check uses activeInHierarchy, so a panel whose parent is inactive reads as hidden
		// even after SetActive(true).
		if(m_AchievementUIPrefab.activeInHierarchy == bShow)
		{
			return;
		}
        m_AchievementUIPrefab.SetActive(bShow);

        AchievementGridControl gridControl = m_AchievementUIPrefab.GetComponentInChildren<AchievementGridControl>();
        if (null == gridControl)
        {
            Peldevio.PeldevioDebug.Error(LOG_SCOP, "AchievementGridControl is null");
            return;
        }
		// Showing turns off the grid filter before refreshing. Hiding clears the grid.
		if(bShow)
		{
            gridControl.bFilter = false;
            gridControl.RefreshGrid();
		}
		else
		{
			gridControl.ClearGrid();
		}
        
    }


    private void CloseUI()
    {
        // The field is cleared only when Game.CloseUI reports success, so that ToggleUI opens a
        // fresh panel.
        if (Game.CloseUI(m_AchievementUIPrefab))
        {
            m_AchievementUIPrefab = null;
        }
    }
}
