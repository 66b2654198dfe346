/*
 * Drives a settings menu with one toggle per option; the main type has music and sound. Update
 * first opens the menu prefab and finds its scroll panel, scroll bar, grid and title sprite. A
 * show request then waits on a short timer, after which DelayShowMenuUI fills m_PrepareBtnMap,
 * clones one grid item per entry, labels the items and loads saved toggle states from PlayerPrefs.
 * The back button saves each toggle under its option's enum name, applies it to the audio manager
 * and hides the menu. m_PrepareBtnMap keys and m_GridItemList slots share the same view indices.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LuaInterface;
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;
using UI;

public class SystemSettingUI : MonoBehaviour
{
    public enum EMenuType
    {
        EMT_MAIN = 0,
        EMT_MAX,
    }
    /// <summary>
    /// The numbers are stored on grid items as custom data IDs and cast back during save and load.
    /// The names are the PlayerPrefs keys, e.g. "EOTM_MUSIC", and the numbers index the table in
    /// _GetDefaultValue.
    /// </summary>
    public enum EOptionTypeMain
    {
        EOTM_MUSIC = 0,
        EOTM_SOUND,
        EOTM_MAX,
    }
    /// <summary>
    /// One prepared row: the label text and the option type, as an int EOptionTypeMain value, for
    /// the grid item at the map key's index.
    /// </summary>
    private struct SPrepareButtonData
    {
        public string m_sContent;
        public int m_nOptionType;
    }

    /// <summary>
    /// Click event name subscribed in Start and removed in OnDestroy.
    /// </summary>
    public const string m_sBackBtnEvent = "SystemSettingUIPanel.CancelButton";
    private const string LOG_SCOP = "SystemSettingUI";
    private const float m_fShowUIWaitSec = 0.1f;//延迟显示，等待隐藏子UI完成
    private const float m_fInitScrollWaitSec = 0.1f;//延迟滚上去，解决一次加载item显示与位置不更新的问题
    private const string m_sClipViewPanelID = "/SettingClipViewPanel";//剪切视角panel
    private const string m_sSourceItemID = "/SourceItem";//源格子
    private const string m_sVScrollBarID = "/VScroll Bar";//滚动条
    private const string m_sCloneItemID = "CloneItem";//复制的格子
    private const string m_sStatusBackGroundID = "StatusBackGround";
    private const string m_sStatusLabelID = "StatusLabel";
    private const string m_sOptionBtnLabelID = "Label";
    private const string m_sCheckBtnID = "Checkbox";

    private bool   m_bInit;
    private GameObject m_MenuUIGameObject;
    private UIPanel m_ClipViewPanel;
    private GameObject[] m_GridItemList;
    private UIScrollBar m_VScrollBar;
    private UIGrid m_Grid;
    private UISprite m_TitleTextPic;
    private EMenuType m_eMenuType = EMenuType.EMT_MAX;

    private UITimer m_ShowUITimer = new UITimer();//延迟显示平台等待时间
    private UITimer m_InitScrollTimer = new UITimer();//延迟下滚到顶部时间
    /// <summary>
    /// Step between consecutive items, applied to local x in _UpdateGridItemContent: item 0 sits at
    /// x=0 and item 1 at x=126.
    /// </summary>
    private float m_fGirdItemOffsetY = 126;//格子之间距离
    /// <summary>
    /// Keyed by view index from 0; UpdateGridItem looks up keys 0..Count-1, so the keys must be
    /// contiguous.
    /// </summary>
    private Dictionary<uint, SPrepareButtonData> m_PrepareBtnMap = new Dictionary<uint, SPrepareButtonData>();
    private string m_sSystemSettingUIPrefabID = "SystemSettingUIPrefab";
    private string m_sPanelID = "SystemSettingUIPanel";
    private string m_sGridID = "SystemSettingUIPanel/SettingClipViewPanel/UIGrid";//格子组id
    private string m_sTitleTextPicID = "SystemSettingUIPanel/TitleTextPic";

    /// <summary>
    /// Only records the type and starts the delay timer. The menu appears when Update's tick sees
    /// the timer fire, and Update ticks only after Init has succeeded. A request while the timer is
    /// still running is logged and dropped, and the first type is kept.
    /// </summary>
    public void ShowMenuUI(EMenuType eType)
    {
        if (m_ShowUITimer.IsEnable())
        {
            PeldevioDebug.Log(LOG_SCOP, "ShowMenuUI, timer error, eType=" + eType);
            return;
        }
        m_eMenuType = eType;
        m_ShowUITimer.EnableTimer(true, m_fShowUIWaitSec, false);
    }
    /// <summary>
    /// Only deactivates the menu; unlike the back button, it neither saves nor applies the toggles.
    /// </summary>
    public void HideMenuUI()
    {
        if (null != m_MenuUIGameObject)
        {
            m_MenuUIGameObject.SetActive(false);
        }
    }
    public EMenuType GetMenuType()
    {
        return m_eMenuType;
    }

    /// <summary>
    /// API
    /// </summary>
    void Awake()
    {
        PeldevioDebug.Log(LOG_SCOP, "Awake");
    }
    void Start()
    {
        if (m_MenuUIGameObject)
        {
            Destroy(m_MenuUIGameObject);
        }
        Register();
    }
    void OnDestroy()
    {
        if (m_MenuUIGameObject)
        {
            Game.CloseUI(m_MenuUIGameObject);
        }
        UnRegister();
    }
    /// <summary>
    /// Paired with UnRegister in OnDestroy so the handler does not stay attached after this
    /// component is gone.
    /// </summary>
    void Register()
    {
        UIEventManager.OnClickEvent.GetEvent(m_sBackBtnEvent).OnEvent += _OnClickBackButton;
    }
    void UnRegister()
    {
        UIEventManager.OnClickEvent.GetEvent(m_sBackBtnEvent).OnEvent -= _OnClickBackButton;
    }
    /// <summary>
    /// Init is retried every frame until it sets m_bInit. The timers are not ticked on those
    /// frames, so a pending show request waits.
    /// </summary>
    void Update()
    {
        if (!m_bInit)
        {
            Init();
            return;
        }

        _OnTickShowMenuTimer();
        _OnTickInitScrollTimer();
    }
    /// <summary>
    /// Nothing is created while a level is loading. If any lookup fails, m_bInit stays false and
    /// the next frame retries. The menu, already opened by then, is not opened again; the component
    /// lookups run again.
    /// </summary>
    void Init()
    {
        if (Application.isLoadingLevel)
        {
            return;
        }
        if (null == m_MenuUIGameObject)
        {
            m_MenuUIGameObject = Game.OpenUIAtMain(m_sSystemSettingUIPrefabID, true);
            if (null == m_MenuUIGameObject)
            {
                PeldevioDebug.Log(LOG_SCOP, "Init, m_MenuUIGameObject is null");
                return;
            }
        }
        // Paths join the panel ID and the child ID, e.g.
        // "SystemSettingUIPanel/SettingClipViewPanel".
        m_ClipViewPanel = GameObject.Find(m_sPanelID + m_sClipViewPanelID).GetComponent<UIPanel>();
        if (null == m_ClipViewPanel)
        {
            Debug.LogError("SystemSettingUI Init: m_ClipViewPanel is null");
            return;
        }
        m_VScrollBar = GameObject.Find(m_sPanelID + m_sVScrollBarID).GetComponent<UIScrollBar>();
        if (null == m_VScrollBar)
        {
            Debug.LogError("SystemSettingUI Init: m_VScrollBar is null");
            return;
        }
        m_Grid = GameObject.Find(m_sGridID).GetComponent<UIGrid>();
        if (null == m_Grid)
        {
            Debug.LogError("SystemSettingUI Init: m_Grid is null");
            return;
        }
        m_TitleTextPic = GameObject.Find(m_sTitleTextPicID).GetComponent<UISprite>();
        if (null == m_TitleTextPic)
        {
            Debug.LogError("SystemSettingUI Init: m_TitleTextPic is null");
            return;
        }
        // Hidden only after the lookups, because GameObject.Find skips inactive objects. The menu
        // then stays hidden until DelayShowMenuUI.
        m_MenuUIGameObject.SetActive(false);
        m_bInit = true;
    }
    void OnGUI()
    {
    }
    private void _OnTickShowMenuTimer()
    {
        if (m_ShowUITimer.TickTimer())//定时显示ui
        {
            DelayShowMenuUI();
        }
    }
    /// <summary>
    /// Runs when the timer started at the end of DelayShowMenuUI fires. Setting 1 and then 0 makes
    /// the last assignment a change, because _InitGridItem and UpdateGridItem already left the bar
    /// at 0.
    /// </summary>
    private void _OnTickInitScrollTimer()
    {
        if (m_InitScrollTimer.TickTimer())//第一次创建后下滚列表用来刷新列表
        {
            m_VScrollBar.value = 1;
            m_VScrollBar.value = 0;
        }
    }
    /// <summary>
    /// Order matters. The menu is activated first because UpdateGridItem does nothing while it is
    /// inactive. The map is cleared because _SetButtonText uses Dictionary.Add, which throws on a
    /// key left from an earlier show. _LoadSetting runs after UpdateGridItem because it reads the
    /// option type that UpdateGridItem stores on each item.
    /// </summary>
    public void DelayShowMenuUI()
    {
        m_MenuUIGameObject.SetActive(true);
        m_PrepareBtnMap.Clear();
        switch (m_eMenuType)
        {
            case EMenuType.EMT_MAIN:
                {
                    m_TitleTextPic.spriteName = "t01";
                    _SetButtonText(0, StringTranslator.GetText("SETTING_MUSIC"),(int)EOptionTypeMain.EOTM_MUSIC);
                    _SetButtonText(1, StringTranslator.GetText("SETTING_SOUND"),(int)EOptionTypeMain.EOTM_SOUND);
                }
                break;
            // An unknown type returns before any grid work, leaving the menu active with an empty
            // map.
            default:
                {
                    PeldevioDebug.Log(LOG_SCOP, "ShowMenuUI, style error, m_eMenuType=" + m_eMenuType);
                }
                return;
        }
        _InitGridItem();
        UpdateGridItem();
        _LoadSetting(false);
        m_InitScrollTimer.EnableTimer(true, m_fInitScrollWaitSec, false);
    }
    /// <summary>
    /// Rebuilds the items for the current map. The first call allocates the array; later calls
    /// destroy the grid's children and resize the array. For the main type Count is 2, so two
    /// clones of SourceItem are made and parented under the grid.
    /// </summary>
    private void _InitGridItem()
    {
        PeldevioDebug.Log(LOG_SCOP, "_InitGridItem");
        int nItemNum = m_PrepareBtnMap.Count;
        PeldevioDebug.Log(LOG_SCOP, " _InitGridItem: _nItemNum=" + nItemNum);
        if (m_GridItemList == null)
        {
            m_GridItemList = new GameObject[nItemNum];
        }
        else
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same
            // throughout this loop.
            for (int i = 0; i < m_Grid.transform.childCount; ++i)
            {
                GameObject obj2 = m_Grid.transform.GetChild(i).gameObject;
                Destroy(obj2);
            }
            Array.Resize<GameObject>(ref m_GridItemList, nItemNum);
        }
        GameObject _SourceItem = GameObject.Find(m_sPanelID + m_sSourceItemID);
        if (null == _SourceItem)
        {
            Debug.LogError("SystemSettingUI __InitGridItem: _Source is null");
            return;
        }
        for (byte i = 0; i < nItemNum; ++i)
        {
            Transform _Transform = transform;
            GameObject _Clone = Instantiate(_SourceItem, _Transform.position, _Transform.rotation) as GameObject;
            if (null == _Clone)
            {
                Debug.LogError("SystemSettingUI __InitGridItem: _Clone is null");
                return;
            }
            m_GridItemList[i] = _Clone;
            _Clone.name = m_sCloneItemID;
            _Clone.transform.parent = m_Grid.transform;
        }
        m_Grid.repositionNow = true;
        m_VScrollBar.value = 0;//修正刷新后滚动条位置不正确的问题
    }
    /// <summary>
    /// Stops at the first null entry, so items after it keep their earlier active state.
    /// </summary>
    private void _HideGridItem()//隐藏列表项
    {
        if (m_GridItemList == null)
        {
            Debug.LogError("SystemSettingUI __HideGridItem: m_GridItemList is null");
            return;
        }
        for (byte i = 0; i < m_GridItemList.Length; ++i)
        {
            GameObject _Clone = m_GridItemList[i];
            if (null == _Clone)
            {
                Debug.LogError("SystemSettingUI __HideGridItem: _Clone is null");
                return;
            }
            _Clone.SetActive(false);
        }
    }
    /// <summary>
    /// Hides every item, then shows and fills one item per map entry in index order. A missing key
    /// stops the loop and leaves the later items hidden.
    /// </summary>
    private void UpdateGridItem()
    {
        if (!m_MenuUIGameObject.activeSelf)
        {
            return;
        }
        PeldevioDebug.Log(LOG_SCOP, " UpdateGridItem");
        _HideGridItem();//先隐藏列表项
        int nItemCount = m_PrepareBtnMap.Count; ;
        for (int i = 0; i < nItemCount; ++i)//根据准备的数据更新
        {
            SPrepareButtonData _PrepareData;
            if (!m_PrepareBtnMap.TryGetValue((uint)i, out _PrepareData))
            {
                PeldevioDebug.Error(LOG_SCOP, " UpdateGridItem: data not found, _nViewIndex=" + i);
                return;
            }
            _UpdateGridItemContent(i, _PrepareData.m_nOptionType, _PrepareData.m_sContent);
        }
        m_Grid.repositionNow = true;
        m_VScrollBar.value = 0;
    }
    /// <summary>
    /// Tags the item with the option type through its custom data ID, which _SaveSetting and
    /// _LoadSetting read back. The item is placed at nIndex * m_fGirdItemOffsetY on x with z=-1,
    /// and its label sits under the Checkbox child.
    /// </summary>
    private void _UpdateGridItemContent(int nIndex, int nID, string sContent)
    {
        PeldevioDebug.Log(LOG_SCOP, "_UpdateGridItemContent, nIndex=" + nIndex + ",nID=" + nID);
        GameObject _Item = m_GridItemList[nIndex];
        if (null == _Item)
        {
            Debug.LogError("SystemSettingUI _UpdateGridItemContent: _Item is null");
            return;
        }
        _Item.SetActive(true);
        UIManager.SetCustomDataID(_Item, nID);
        _Item.transform.localPosition = new Vector3(nIndex * m_fGirdItemOffsetY, 0, -1);
        _Item.transform.localScale = new Vector3(1, 1, 1);

        UIToggle _Checkbox = _Item.transform.FindChild(m_sCheckBtnID).GetComponent<UIToggle>();
        if (null == _Checkbox)
        {
            Debug.LogError("SystemSettingUI _UpdateGridItemContent: _Checkbox is null");
            return;
        }
        UILabel _BtnLabel = _Checkbox.transform.FindChild(m_sOptionBtnLabelID).GetComponent<UILabel>();
        if (null == _BtnLabel)
        {
            Debug.LogError("SystemSettingUI _UpdateGridItemContent: _BtnLabel is null");
            return;
        }
        _BtnLabel.text = sContent;
    }
    /// <summary>
    /// Saving happens before hiding, so _SaveSetting reads the toggles as the player left them.
    /// </summary>
    private void _OnClickBackButton()
    {
        PeldevioDebug.Log(LOG_SCOP, "_OnClickBackButton");
        _SaveSetting();
        m_MenuUIGameObject.SetActive(false);
    }
    private void _OnClickOptionButton()
    {
        PeldevioDebug.Log(LOG_SCOP, "_OnClickOptionButton");
    }
    /// <summary>
    /// Uses Add, so unBtnID must not have been used since the map was last cleared; it becomes the
    /// item's view index.
    /// </summary>
    private void _SetButtonText(uint unBtnID, string sContent, int nOptionType)
    {
        SPrepareButtonData _PrepareData;
        _PrepareData.m_sContent = sContent;
        _PrepareData.m_nOptionType = nOptionType;
        m_PrepareBtnMap.Add(unBtnID, _PrepareData);
        
    }
    /// <summary>
    /// Each toggle is written as 1 or 0 under its option's enum name and applied immediately.
    /// PlayerPrefs.Save runs once after the loop; a missing item or checkbox returns early and
    /// skips it.
    /// </summary>
    private void _SaveSetting()
    {
        PeldevioDebug.Log(LOG_SCOP, "_SaveSetting");
        int nViewCount = m_PrepareBtnMap.Count;
        for (byte nItem = 0; nItem < nViewCount; ++nItem)
        {
            GameObject _Item = m_GridItemList[nItem];
            if (null == _Item)
            {
                Debug.LogError("SystemSettingUI _SaveSetting: _Item is null");
                return;
            }

            EOptionTypeMain eType = (EOptionTypeMain)UIManager.GetCustomDataID(_Item);
            UIToggle _Checkbox = _Item.transform.FindChild(m_sCheckBtnID).GetComponent<UIToggle>();
            if (null == _Checkbox)
            {
                Debug.LogError("SystemSettingUI _SaveSetting: _Checkbox is null");
                return;
            }
            PeldevioDebug.Log(LOG_SCOP, " _SaveSetting: _nItem=" + nItem + ", _CheckBox.value=" + _Checkbox.value);
            string sKey = eType.ToString();
            SaveClientData(sKey, _Checkbox.value);

            _ApplySetting(eType, _Checkbox.value);
        }
        SaveClientDataFinish();
    }
    /// <summary>
    /// Sets startsActive, not value. With bDefault false, a key never saved reads as 0 from
    /// PlayerPrefs.GetInt, and IntToBool turns that into false. With bDefault true, the table in
    /// _GetDefaultValue is used instead.
    /// </summary>
    private void _LoadSetting(bool bDefault)
    {
        PeldevioDebug.Log(LOG_SCOP, "_LoadSetting");
        int nViewCount = m_PrepareBtnMap.Count;
        for (byte nItem = 0; nItem < nViewCount; ++nItem)
        {
            GameObject _Item = m_GridItemList[nItem];
            if (null == _Item)
            {
                Debug.LogError("SystemSettingUI _LoadSetting: _Item is null");
                return;
            }

            EOptionTypeMain eType = (EOptionTypeMain)UIManager.GetCustomDataID(_Item);
            UIToggle _Checkbox = _Item.transform.FindChild(m_sCheckBtnID).GetComponent<UIToggle>();
            if (null == _Checkbox)
            {
                Debug.LogError("SystemSettingUI _Checkbox: _Checkbox is null");
                return;
            }

            if (bDefault)
            {
                _Checkbox.startsActive = _GetDefaultValue(eType);
            }
            else
            {
                string sKey = eType.ToString();
                _Checkbox.startsActive = ReadClientData(sKey);
            }
            PeldevioDebug.Log(LOG_SCOP, " _Checkbox: _nItem=" + nItem + ", _CheckBox.value=" + _Checkbox.value);
        }
    }
    /// <summary>
    /// Music and sound are switched separately on the audio manager; any other type is ignored.
    /// </summary>
    private void _ApplySetting(EOptionTypeMain eType, bool bEnable)
    {
        if (eType == EOptionTypeMain.EOTM_MUSIC) Audio.AudioManager.GetInstance().MusicEnable(bEnable);
        if (eType == EOptionTypeMain.EOTM_SOUND) Audio.AudioManager.GetInstance().SoundEnable(bEnable);
    }
    /// <summary>
    /// Indexed by enum value: EOTM_MUSIC (0) and EOTM_SOUND (1) both default to true, and EOTM_MAX
    /// (2) lies past the end of the table.
    /// </summary>
    private bool _GetDefaultValue(EOptionTypeMain eType)
    {
        bool[] bBtnList = 
        {
             true, true, //main
        };
        return bBtnList[(int)eType];
    }

    private bool ReadClientData(string sVarName)
    {
        return IntToBool(PlayerPrefs.GetInt(sVarName));
    }
    private void SaveClientData(string sVarName, bool bValue)
    {
        PlayerPrefs.SetInt(sVarName, BoolToInt(bValue));
    }
    private void SaveClientDataFinish()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only exactly 1 maps to true; 0, 2 and -1 all give false.
    /// </summary>
    private bool IntToBool(object obj)
    {
        if (Convert.ToInt32(obj) == 1)
        {
            return true;
        }
        return false;
    }
    int BoolToInt(object obj)
    {
        if (Convert.ToBoolean(obj))
        {
            return 1;
        }
        return 0;
    }
}
