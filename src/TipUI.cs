/*
 * Manages three tip panels: an item tip, an equipment tip and an equipment comparison tip. Update
 * retries Init each frame until all three pages have opened and bound their panels. The Show
 * methods then activate a panel and fill its sub-pages by item ID. Clicking a back button hides
 * that button's panel. If the train manager is enabled and waiting on the hide-item-tip flag, the
 * click also sets that flag.
 */
using System.Reflection;
using LuaInterface;
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;

public class TipUI : MonoBehaviour
{
    private const string LOG_SCOP = "TipUI";
    private bool   m_bInit;
    private TipItemPage m_TipItemPage = new TipItemPage();
    private TipEquipPage m_TipEquipPage = new TipEquipPage();
    private TipEquip2Page m_TipEquip2Page = new TipEquip2Page();

    /// <summary>
    /// Requires Init to have succeeded, because the panel objects are created there.
    /// </summary>
    public void ShowItemTipUI(uint unItemID)
    {
        m_TipItemPage.m_PanelGameObject.SetActive(true);
        m_TipItemPage.m_CurrentPage.UpdateData(unItemID);
    }
    public void ShowEquipTipUI(uint unItemID)
    {
        m_TipEquipPage.m_PanelGameObject.SetActive(true);
        m_TipEquipPage.m_CurrentPage.UpdateData(unItemID);
    }
    /// <summary>
    /// Fills the current column from unItemIDCurrent and the comparison column from unItemIDEquip.
    /// </summary>
    public void ShowEquip2TipUI(uint unItemIDCurrent, uint unItemIDEquip)
    {
        m_TipEquip2Page.m_PanelGameObject.SetActive(true);
        m_TipEquip2Page.m_CurrentPage.UpdateData(unItemIDCurrent);
        m_TipEquip2Page.m_ComparePage.UpdateData(unItemIDEquip);
    }
    /// <summary>
    /// Skips any panel not yet created and, unlike the back buttons, does not notify the train
    /// manager.
    /// </summary>
    public void HideTipUI()
    {
        if (null != m_TipItemPage.m_PanelGameObject)
        {
            m_TipItemPage.m_PanelGameObject.SetActive(false);
        }
        if (null != m_TipEquipPage.m_PanelGameObject)
        {
            m_TipEquipPage.m_PanelGameObject.SetActive(false);
        }
        if (null != m_TipEquip2Page.m_PanelGameObject)
        {
            m_TipEquip2Page.m_PanelGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// API
    /// </summary>
    void Awake()
    {
    }
    void Start()
    {
        if (m_TipItemPage.m_PanelGameObject)
        {
            Destroy(m_TipItemPage.m_PanelGameObject);
        }
        if (m_TipEquipPage.m_PanelGameObject)
        {
            Destroy(m_TipEquipPage.m_PanelGameObject);
        }
        if (m_TipEquip2Page.m_PanelGameObject)
        {
            Destroy(m_TipEquip2Page.m_PanelGameObject);
        }
        Register();
    }
    void OnDestroy()
    {
        if (m_TipItemPage.m_PanelGameObject)
        {
            Game.CloseUI(m_TipItemPage.m_PanelGameObject);
        }
        if (m_TipEquipPage.m_PanelGameObject)
        {
            Game.CloseUI(m_TipEquipPage.m_PanelGameObject);
        }
        if (m_TipEquip2Page.m_PanelGameObject)
        {
            Game.CloseUI(m_TipEquip2Page.m_PanelGameObject);
        }
        UnRegister();
    }
    /// <summary>
    /// Subscribes one handler to each page's back button event; UnRegister in OnDestroy removes the
    /// same three.
    /// </summary>
    void Register()
    {
        UIEventManager.OnClickEvent.GetEvent(TipItemPage.m_sBackBtnEvent).OnEvent += _OnClickItemUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(TipEquipPage.m_sBackBtnEvent).OnEvent += _OnClickEquipUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(TipEquip2Page.m_sBackBtnEvent).OnEvent += _OnClickEquip2UIBackButton;
    }
    void UnRegister()
    {
        UIEventManager.OnClickEvent.GetEvent(TipItemPage.m_sBackBtnEvent).OnEvent -= _OnClickItemUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(TipEquipPage.m_sBackBtnEvent).OnEvent -= _OnClickEquipUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(TipEquip2Page.m_sBackBtnEvent).OnEvent -= _OnClickEquip2UIBackButton;
    }
    void Update()
    {
        if (!m_bInit)
        {
            Init();
            return;
        }
    }
    /// <summary>
    /// Pages initialise in order, and the first failure ends this attempt. Pages already opened
    /// keep their panels, so their Init returns true at once on the next try.
    /// </summary>
    void Init()
    {
        if (Application.isLoadingLevel)
        {
            return;
        }
        if (!m_TipItemPage.Init())
        {
            return;
        }
        if (!m_TipEquipPage.Init())
        {
            return;
        }
        if (!m_TipEquip2Page.Init())
        {
            return;
        }

        m_bInit = true;
    }
    void OnGUI()
    {
    }
    private void _OnClickItemUIBackButton()
    {
        m_TipItemPage.m_PanelGameObject.SetActive(false);
        _HandleTrainHideTip();
    }
    private void _OnClickEquipUIBackButton()
    {
        m_TipEquipPage.m_PanelGameObject.SetActive(false);
        _HandleTrainHideTip();
    }
    private void _OnClickEquip2UIBackButton()
    {
        m_TipEquip2Page.m_PanelGameObject.SetActive(false);
        _HandleTrainHideTip();
    }
    /// <summary>
    /// Only the back button handlers call this. It sets the hide-item-tip flag only when the train
    /// manager is enabled and that is the flag it is currently waiting for; otherwise nothing
    /// changes.
    /// </summary>
    private void _HandleTrainHideTip()
    {
        if (!TrainManager.GetInstance().IsEnable())
        {
            return;
        }
        if (TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_HIDE_ITEM_TIP)
        {
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_HIDE_ITEM_TIP);
        }
    }
}
