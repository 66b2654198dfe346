/*
 * Shows the login gift panel in town after the player's login-day count changes. The town event
 * only sets a flag. The per-frame update acts on that flag once no level is loading and the stage
 * is the town stage. Showing the panel loads it lazily, hides the main menu and fills the gift
 * grid with a day number wrapped to the table's range. It also fills the featured special gift.
 * Leaving a stage closes the panel, and the cached object is dropped only if closing succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientComponents;
using EntityLibrary;
using Peldevio;

public class LoginGiftUISystem : IGameSystem
{
    /// <summary>
    /// Set by the login-days event and cleared in OnUpdate, so repeated events before the next
    /// check open the panel only once.
    /// </summary>
    bool m_bChanged = false;
    GameObject m_LoginGiftUIPrefab = null;
    readonly string LOG_SCOP = "LoginGiftUIManager";

    public LoginGiftUISystem()
    {
    }

    public override void OnStartUp()
    {
        Active = true;
        Game.GetInstance().GetGameClient().Town.OnLoginDaysChange += OnLoginDaysChange;
    }

    public override void OnUpdate()
    {
        if (Application.isLoadingLevel)
        {
            return;
        }

        // The flag stays set outside the town stage, so the panel appears on the next town frame;
        // if TrainManager is enabled the flag is cleared without showing anything.
        if (m_bChanged && Game.GetInstance().GetGameStage().GetType() == typeof(TownStage))
        {
            if (!TrainManager.GetInstance().IsEnable())
                ToggleUI(true);
            m_bChanged = false;
        }
    }

    public override void OnShutdown()
    {
        Game.GetInstance().GetGameClient().Town.OnLoginDaysChange -= OnLoginDaysChange;
    }

    public override void OnGUI()
    {
    }

    public override void OnEnterStage()
    {
    }

    public override void OnLeaveStage()
    {
        CloseUI();
        Active = true;
    }

    public void ToggleUI(bool bShow)
    {
        if (null == m_LoginGiftUIPrefab)
        {
            m_LoginGiftUIPrefab = Game.OpenUI("LoginGiftUIPrefab", false);
        }
        if (m_LoginGiftUIPrefab == null)
        {
            return;
        }
 
        // Returning when already in the requested state stops the main menu from being hidden
        // again and the grids from being refreshed twice.
        if (m_LoginGiftUIPrefab.activeInHierarchy == bShow)
            return;
        m_LoginGiftUIPrefab.SetActive(bShow);
        if (bShow)
        {
            TownStage.GetStage().ShowMainMenu(false);
            int nLoginDays = GetLoginDays();
            LoginGiftGridControl LoginGiftGridControl_ = m_LoginGiftUIPrefab.GetComponentInChildren<LoginGiftGridControl>();
            if( null == LoginGiftGridControl_ )
            {
                PeldevioDebug.Error(LOG_SCOP, "LoginGiftGridControl is null");
                return;
            }
            LoginGiftGridControl_.RefreshGrid(nLoginDays);

            LoginGift SpecialGift = GetClosestSpecialGift(nLoginDays);
            LoginDaysSpecialGift LoginDaysSpecialGift_ = m_LoginGiftUIPrefab.GetComponentInChildren<LoginDaysSpecialGift>();
            if (null == LoginDaysSpecialGift_)
            {
                PeldevioDebug.Error(LOG_SCOP, "LoginDaysSpecialGift is null");
                return;
            }
            LoginDaysSpecialGift_.SetGift(SpecialGift, nLoginDays);
        }
    }

    public void CloseUI()
    {
        if (Game.CloseUI(m_LoginGiftUIPrefab))
        {
            m_LoginGiftUIPrefab = null;
        }
    }

    void OnLoginDaysChange()
    {
        m_bChanged = true;
    }

    /// <summary>
    /// Returns the first special gift, in table iteration order, whose ID is at least nDays, else
    /// the first special gift seen, or null if none; with special IDs 7 then 14, nDays 10 gives 14
    /// and nDays 20 gives 7.
    /// </summary>
    LoginGift GetClosestSpecialGift(int nDays)
    {
        LoginGift Closest = null;
        foreach (KeyValuePair<TableKey, LoginGift> pair in TableManager.GetLoginGiftTable().m_Container)
        {
            if (!pair.Value.Special)
                continue;

            if( Closest == null )
            {
                Closest = pair.Value;
            }

            if (pair.Value.ID >= nDays)
                return pair.Value;
        }

        return Closest;
    }

    /// <summary>
    /// Wraps the player's days into 1..largest gift ID; with a largest ID of 28, 30 gives 2, 56
    /// gives 0 and so 28, and 28 stays 28.
    /// </summary>
    int GetLoginDays()
    {
        int nPlayerLoginDays = SocietyUITools.GetPlayerLoginDays();
        // Starting at 1 means an empty table yields 1 and keeps the modulo from dividing by zero.
        int nMaxGift = 1;
        foreach (KeyValuePair<TableKey, LoginGift> pair in TableManager.GetLoginGiftTable().m_Container)
        {
            if (nMaxGift < pair.Value.ID)
                nMaxGift = (int)(pair.Value.ID);
        }
        if (nPlayerLoginDays > nMaxGift)
        {
            nPlayerLoginDays %= nMaxGift;
            if (nPlayerLoginDays == 0)
                return nMaxGift;
        }
        return nPlayerLoginDays;
    }
}
