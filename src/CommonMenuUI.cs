/*
 * A popup menu component that opens its prefab lazily from Update and then builds button lists
 * according to the requested menu type. ShowMenuUI only records the type and starts a short timer.
 * When the timer fires, DelayShowMenuUI fills m_PrepareBtnMap with button data keyed by view
 * index, clones a source item into the grid for each entry, and fills in each clone's label and
 * data ID. A second timer then resets the scroll bar and reveals the panel. Help entries are read
 * from the guide table using IDs computed by _TransGuideID, and the size of each help sub-menu is
 * scanned once and cached.
 */
using UnityEngine;

public class CommonMenuUI : MonoBehaviour 
{
	#region 外部
	public enum EMenuType
	{
		EMT_MAIN = 0,		//主菜单
		EMT_OTHER,			//其他菜单事件
		EMT_HELP,			//帮助菜单
		EMT_HELP_SUB_1,		//帮助菜单子选项
		EMT_HELP_SUB_2,		//帮助菜单子选项
		EMT_HELP_SUB_3,		//帮助菜单子选项
		EMT_HELP_SUB_4,		//帮助菜单子选项
		EMT_HELP_SUB_5,		//帮助菜单子选项
		EMT_HELP_SUB_6,		//帮助菜单子选项
		EMT_HELP_SUB_7,		//帮助菜单子选项
		EMT_HELP_SUB_8,		//帮助菜单子选项
		EMT_MAX
	};
	public enum EOptionTypeMain
	{
		EOTM_ACCOUNT_BIND = 0,			//绑定账户		(暂时不开放)
		EOTM_LOGOUT,			//切换账号
		EOTM_OTHER,				//更多
		EOTM_MAX
	};
	public enum EOptionTypeOther
	{
		EOTO_HELP = 0,			//游戏帮助
		EOTO_CONTACT,			//我要反馈
		EOTO_PRIVATE,			//隐私申明		(暂时不开放)
		EOTO_CAST,				//意见投稿
		EOTO_MAX
	};
	public enum EOptionTypeHelp
	{
		EOTH_HELP_SUB_1 = 0,
		EOTH_HELP_SUB_2,
		EOTH_HELP_SUB_3,
		EOTH_HELP_SUB_4,
		EOTH_HELP_SUB_5,
		EOTH_HELP_SUB_6,
		EOTH_HELP_SUB_7,
		EOTH_HELP_SUB_8,
		EOTH_MAX
	};
	#endregion

	#region 内部定义
	/// <summary>
	/// Event names are used in pairs by Register and UnRegister; the option name's last part
	/// matches the name given to every cloned grid item.
	/// </summary>
	public const string m_sBackBtnEvent = "CommonMenuUIPanel.CancelButton";
	public const string m_sOptionBtnEvent = "ClipViewPanel.CloneItem";
	private const string LOG_SCOP = "CommonMenuUI";
	#endregion

	#region 内部变量
	#region 时间相关
	/// <summary>
	/// Delay between ShowMenuUI and the menu actually being built.
	/// </summary>
	private const float m_fShowUIWaitSec = 0.1f;
	/// <summary>
	/// Delay between building the grid and resetting the scroll bar and showing the panel.
	/// </summary>
	private const float m_fInitScrollWaitSec = 0.1f;
	#endregion
	#region 界面相关
	private const string m_sClipViewPanelID = "/ClipViewPanel";
	private const string m_sSourceItemID = "/SourceItem";
	private const string m_sVScrollBarID = "/VScroll Bar";
	private const string m_sCloneItemID = "CloneItem";
	private const string m_sStatusBackGroundID = "StatusBackGround";
	private const string m_sStatusLabelID = "StatusLabel";
	private const string m_sOptionBtnLabelID = "Label";

	private string m_sCommonMenuUIPrefabID = "CommonMenuUIPrefab";
	private string m_sPanelID = "CommonMenuUIPanel";
	private string m_sGridID = "CommonMenuUIPanel/ClipViewPanel/UIGrid";
	private string m_sTitleTextPicID = "CommonMenuUIPanel/TitleTextPic";

	/// <summary>
	/// Update keeps calling Init until this becomes true, and only then ticks the two timers, so a
	/// ShowMenuUI request waits for initialization to finish.
	/// </summary>
	private bool m_bInit = false;
	private GameObject m_MenuUIGameObject = null;
	private UIPanel m_MenuUIPanel = null;
	private UIPanel m_ClipViewPanel = null;
	private GameObject[] m_GridItemList = null;
	private UIScrollBar m_VScrollBar = null;
	private UIGrid m_Grid = null;
	private UISprite m_TitleTextPic = null;
	#endregion
	#region 菜单计数
	/// <summary>
	/// Per-sub-menu option limit; it also sets the ID stride of 256 (limit + 1) in _TransGuideID.
	/// </summary>
	private const int m_nGuideSubMenuMaxNum = 255;
	/// <summary>
	/// Set to true after the first sub-menu count, so the guide-table scan runs once per component.
	/// </summary>
	private bool m_bDirtyCalcMenuCount = false;
	/// <summary>
	/// One cached option count per help sub-menu, EMT_HELP_SUB_1 through EMT_HELP_SUB_8, which is 8
	/// entries.
	/// </summary>
	private int[] m_GuideSubMenuCount = new int[(int)EMenuType.EMT_HELP_SUB_8 - (int)EMenuType.EMT_HELP_SUB_1 + 1];
	#endregion
	#region 菜单点击按钮相关
	private struct SPrepareButtonData
	{
		public string m_sContent;
		public int m_nOptionType;
	};
	/// <summary>
	/// Stays EMT_MAX until ShowMenuUI is called; EMT_MAX falls to the default branch of
	/// DelayShowMenuUI and builds nothing.
	/// </summary>
	private EMenuType m_eMenuType = EMenuType.EMT_MAX;
	private UI.UITimer m_ShowUITimer = new UI.UITimer();
	private UI.UITimer m_InitScrollTimer = new UI.UITimer();
	/// <summary>
	/// Multiplied by the item index and applied to the item's local x position; index 2 gives 252.
	/// </summary>
	private float m_fGirdItemOffsetY = 126;
	/// <summary>
	/// Keys are view indices 0..n-1, which UpdateGridItem reads back in order; values hold the
	/// label text and the option type.
	/// </summary>
	private System.Collections.Generic.Dictionary<uint, SPrepareButtonData> m_PrepareBtnMap = new System.Collections.Generic.Dictionary<uint, SPrepareButtonData>();
	#endregion
	#endregion

	#region 外部方法
	/// <summary>
	/// 弹出菜单框
	/// </summary>
	/// <param name="eType">菜单类型</param>
	public void ShowMenuUI(EMenuType eType)
	{
		// While a show request is pending, further calls are ignored, so the first requested type
		// wins.
		if(m_ShowUITimer.IsEnable())
		{
			Peldevio.PeldevioDebug.Log(LOG_SCOP, "ShowMenuUI, timer error, eType=" + eType);
			return;
		}
		m_eMenuType = eType;
		// The menu is built later, in DelayShowMenuUI, when _OnTickShowMenuTimer sees this timer
		// fire.
		m_ShowUITimer.EnableTimer(true, m_fShowUIWaitSec, false);
	}
	/// <summary>
	/// 隐藏菜单框
	/// </summary>
	public void HideMenuUI()
	{
		if(null != m_MenuUIGameObject)
		{
			m_MenuUIGameObject.SetActive(false);
		}
	}
	/// <summary>
	/// 获取当前菜单类型
	/// </summary>
	/// <returns>菜单类型</returns>
	public EMenuType GetMenuType()
	{
		return m_eMenuType;
	}
	/// <summary>
	/// 显示游戏帮助对话框
	/// </summary>
	public void ShowHelpUI(EMenuType eType, int nOptionType)
	{
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "ShowHelpUI, eType=" + eType + ", nOptionType=" + nOptionType);
		// For example, EMT_HELP_SUB_1 with option 0 gives (3-3+1)*256+0+1 = 257.
		int _nID = _TransGuideID(eType, nOptionType);
		EntityLibrary.Guide _Guide = EntityLibrary.TableManager.GetGuide((uint)_nID);
		if(null == _Guide)
		{
			Peldevio.PeldevioDebug.Error(LOG_SCOP, "ShowHelpUI, _Guide is null, _nID=" + _nID);
			return;
		}
		string _sTitle = _Guide.Name;
		// Newline markers in the table text are converted before display.
		string _sContent = StringFunction.ReplaceNewLineChar(_Guide.Content);
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "ShowHelpUI, _nID=" + _nID + ", string=" + _Guide.Content);
		// The help text is shown through the shared message-box queue rather than in this menu.
		CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_SYSTEM_HELP, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_BIG, _sTitle, _sContent, 0);
	}
	/// <summary>
	/// 转换帮助子菜单类型
	/// </summary>
	/// <param name="nOptionType">子菜单类型</param>
	/// <returns>菜单类型</returns>
	public int TransHelpSubMenuType(int nOptionType)
	{
		// Maps a help sub-menu index to its menu type: 0 gives EMT_HELP_SUB_1 (3), and 2 gives
		// EMT_HELP_SUB_3 (5). There is no range check.
		int _nMenuType = (int)EMenuType.EMT_HELP_SUB_1 + nOptionType;
		return _nMenuType;
	}
	#endregion

	#region 内部方法
	private void Awake()
	{
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "Awake");
	}
	private void Start()
	{
		// Unity's null comparison treats a destroyed object as null, so Init opens a fresh menu
		// afterwards.
		if(m_MenuUIGameObject)
		{
			Destroy(m_MenuUIGameObject);
		}
		Register();
	}
	private void OnDestroy()
	{
		if(m_MenuUIGameObject)
		{
			// The menu object is closed through Game.CloseUI rather than destroyed directly.
			Game.CloseUI(m_MenuUIGameObject);
		}
		UnRegister();
	}
	/// <summary>
	/// Both click events stay subscribed from Start until OnDestroy; UnRegister must remove the
	/// same handlers.
	/// </summary>
	private void Register()
	{
		UIEventManager.OnClickEvent.GetEvent(m_sBackBtnEvent).OnEvent += _OnClickBackButton;
		UIEventManager.OnClickEvent.GetEvent(m_sOptionBtnEvent).OnEvent += _OnClickOptionButton;
	}
	private void UnRegister()
	{
		UIEventManager.OnClickEvent.GetEvent(m_sBackBtnEvent).OnEvent -= _OnClickBackButton;
		UIEventManager.OnClickEvent.GetEvent(m_sOptionBtnEvent).OnEvent -= _OnClickOptionButton;
	}

	private void Update()
	{
		if(!m_bInit)
		{
			Init();
		}
		else
		{
			_OnTickShowMenuTimer();
			_OnTickInitScrollTimer();
		}
	}
	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		// Initialization is postponed while a level is loading and retried on the next Update.
		if(Application.isLoadingLevel)
		{
			return;
		}
		if(null == m_MenuUIGameObject)
		{
			// The prefab is opened only once and kept across retries, even if the panel lookups
			// below fail.
			m_MenuUIGameObject = Game.OpenUIAtMain(m_sCommonMenuUIPrefabID, true);
			if(null == m_MenuUIGameObject)
			{
				Peldevio.PeldevioDebug.Log(LOG_SCOP, "Init, m_MenuUIGameObject is null");
				return ;
			}
		}
		// Any failed lookup returns with m_bInit still false; the next call, with the menu already
		// opened, runs the lookups again.
		if(!UIPageBase.FindPanel(out m_MenuUIPanel, m_sPanelID))
		{
			// Any failed lookup returns with m_bInit still false; the next call, with the menu
			// already opened, runs the lookups again.
			return ;
		}
		m_ClipViewPanel = GameObject.Find(m_sPanelID + m_sClipViewPanelID).GetComponent<UIPanel>();
		if(null == m_ClipViewPanel)
		{
			Debug.LogError("CommonMenuUI Init: m_ClipViewPanel is null");
			return ;
		}
		m_VScrollBar = GameObject.Find(m_sPanelID + m_sVScrollBarID).GetComponent<UIScrollBar>();
		if(null == m_VScrollBar)
		{
			Debug.LogError("CommonMenuUI Init: m_VScrollBar is null");
			return;
		}
		m_Grid = GameObject.Find(m_sGridID).GetComponent<UIGrid>();
		if(null == m_Grid)
		{
			Debug.LogError("CommonMenuUI Init: m_Grid is null");
			return ;
		}
		m_TitleTextPic = GameObject.Find(m_sTitleTextPicID).GetComponent<UISprite>();
		if(null == m_TitleTextPic)
		{
			Debug.LogError("CommonMenuUI Init: m_TitleTextPic is null");
			return ;
		}
		// The menu stays hidden until a timed ShowMenuUI request builds it.
		m_MenuUIGameObject.SetActive(false);
		m_bInit = true;
	}
	private void OnGUI()
	{
	}
	#endregion

	#region 菜单弹出逻辑
	/// <summary>
	/// 响应时间-显示菜单
	/// </summary>
	private void _OnTickShowMenuTimer()
	{
		if(m_ShowUITimer.TickTimer())
		{
			DelayShowMenuUI();
		}
	}
	/// <summary>
	/// 响应时间-初始化滚动列表
	/// </summary>
	private void _OnTickInitScrollTimer()
	{
		if(m_InitScrollTimer.TickTimer())
		{
			// The assignment to 1 first makes the value actually change, because the grid code has
			// already set it to 0.
			m_VScrollBar.value = 1.0f;
			m_VScrollBar.value = 0.0f;
			// Reveals the panel that DelayShowMenuUI hid while the items were being laid out.
			UI.UIManager.ShowUIPanel(m_MenuUIPanel.gameObject, true);
		}
	}
	/// <summary>
	/// 延时显示菜单UI
	/// </summary>
	public void DelayShowMenuUI()
	{
		// 打开UI
		m_MenuUIGameObject.SetActive(true);
		// 准备按钮
		m_PrepareBtnMap.Clear();
		// Each branch sets a title sprite and fills m_PrepareBtnMap. After the switch, the grid is
		// rebuilt and refreshed, the scroll timer starts and the panel is hidden until that timer
		// fires. Any early return skips those steps, leaving the menu object active.
		switch(m_eMenuType)
		{
		case EMenuType.EMT_MAIN:
			m_TitleTextPic.spriteName = "t06";
			// A country version other than China or Taiwan adds no options, which produces an
			// empty grid.
			switch(Client.GetCountryVersion())
			{
			case Client.ECountryVersion.ECV_CHINA:
				// Button IDs are view positions starting at 0, while the option type keeps its
				// enum value, so China's first button carries EOTM_LOGOUT.
				_PrepareOptionData(0, StringTranslator.GetText("MENU_MAIN_ACCOUNT_LOGOUT"), (int)EOptionTypeMain.EOTM_LOGOUT);
				_PrepareOptionData(1, StringTranslator.GetText("MENU_MAIN_OTHER"), (int)EOptionTypeMain.EOTM_OTHER);
				break;
			case Client.ECountryVersion.ECV_TAIWAN:
				_PrepareOptionData(0, StringTranslator.GetText("MENU_MAIN_ACCOUNT_BIND"), (int)EOptionTypeMain.EOTM_ACCOUNT_BIND);
				_PrepareOptionData(1, StringTranslator.GetText("MENU_MAIN_ACCOUNT_LOGOUT"), (int)EOptionTypeMain.EOTM_LOGOUT);
				_PrepareOptionData(2, StringTranslator.GetText("MENU_MAIN_OTHER"), (int)EOptionTypeMain.EOTM_OTHER);
				break;
			}
			break;
		case EMenuType.EMT_OTHER:
			m_TitleTextPic.spriteName = "t02";
			switch(Client.GetCountryVersion())
			{
			case Client.ECountryVersion.ECV_CHINA:
				_PrepareOptionData(0, StringTranslator.GetText("MENU_OTHER_HELP"), (int)EOptionTypeOther.EOTO_HELP);
				break;
			case Client.ECountryVersion.ECV_TAIWAN:
				_PrepareOptionData(0, StringTranslator.GetText("MENU_OTHER_HELP"), (int)EOptionTypeOther.EOTO_HELP);
				_PrepareOptionData(1, StringTranslator.GetText("MENU_OTHER_CONTACT"), (int)EOptionTypeOther.EOTO_CONTACT);
				_PrepareOptionData(2, StringTranslator.GetText("MENU_OTHER_PRIVATE"), (int)EOptionTypeOther.EOTO_PRIVATE);
				_PrepareOptionData(3, StringTranslator.GetText("MENU_OTHER_CAST"), (int)EOptionTypeOther.EOTO_CAST);
				break;
			}
			break;
		case EMenuType.EMT_HELP:
			m_TitleTextPic.spriteName = "t05";
			// Runs 8 times; option -1 gives guide ID (i+1)*256, for example 256 for i=0 and 2048
			// for i=7, which is the row holding that sub-menu's title.
			for(int _i=0; _i<(int)EMenuType.EMT_HELP_SUB_8-(int)EMenuType.EMT_HELP_SUB_1+1; ++_i)
			{
				EMenuType _eMenuType = EMenuType.EMT_HELP_SUB_1 + _i;
				int _nID = _TransGuideID(_eMenuType, -1);
				EntityLibrary.Guide _Guide = EntityLibrary.TableManager.GetGuide((uint)_nID);
				if(null == _Guide)
				{
					Peldevio.PeldevioDebug.Error(LOG_SCOP, "ShowMenuUI, _Guide is null, _nID=" + _nID);
					// A missing title row returns before the grid is rebuilt.
					return;
				}
				// The option type stored is the sub-menu index, which TransHelpSubMenuType maps
				// back to a menu type.
				_PrepareOptionData((uint)_i, _Guide.Name, _i);
			}
			break;
		case EMenuType.EMT_HELP_SUB_1: case EMenuType.EMT_HELP_SUB_2: case EMenuType.EMT_HELP_SUB_3: case EMenuType.EMT_HELP_SUB_4:
		case EMenuType.EMT_HELP_SUB_5: case EMenuType.EMT_HELP_SUB_6: case EMenuType.EMT_HELP_SUB_7: case EMenuType.EMT_HELP_SUB_8:
			m_TitleTextPic.spriteName = "t05";
			// Titles of the sub-menu's entries come from the cached per-sub-menu count.
			_PrepareGuideSubMenu(m_eMenuType);
			break;
		default:
			Peldevio.PeldevioDebug.Log(LOG_SCOP, "ShowMenuUI, style error, m_eMenuType=" + m_eMenuType);
			return;
		}
		// 初始化表项
		_InitGridItem();
		// 刷新表项
		UpdateGridItem();
		// 等待初始化滑动条
		m_InitScrollTimer.EnableTimer(true, m_fInitScrollWaitSec, false);
		// 隐藏子选项
		UI.UIManager.ShowUIPanel(m_MenuUIPanel.gameObject, false);
	}
	#endregion

	#region 菜单选项逻辑
	/// <summary>
	/// 初始化表项
	/// </summary>
	private void _InitGridItem()
	{
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "_InitGridItem");
		// The number of prepared buttons sets the size of the clone array.
		int _nItemNum = m_PrepareBtnMap.Count;
		Peldevio.PeldevioDebug.Log(LOG_SCOP, " _InitGridItem: _nItemNum=" + _nItemNum);
		if(null == m_GridItemList)
		{
			// The first build only allocates; later builds destroy every grid child and resize the
			// array. Unity's Destroy takes effect at the end of the frame.
			m_GridItemList = new GameObject[_nItemNum];
		}
		else
		{
			for(int _i=0; _i<m_Grid.transform.childCount; ++_i)
			{
				GameObject _Item = m_Grid.transform.GetChild(_i).gameObject;
				Destroy(_Item);
			}
			System.Array.Resize(ref m_GridItemList, _nItemNum);
		}
		// The hidden source item under the panel is the template for every button.
		GameObject _Source = GameObject.Find(m_sPanelID + m_sSourceItemID);
		if(null == _Source)
		{
			Debug.LogError("CommonMenuUI __InitGridItem: _Source is null");
			return ;
		}
		// Creates one clone per prepared entry, renamed and parented to the grid.
		for(byte _cbCnt=0; _cbCnt<_nItemNum; ++_cbCnt)
		{
			Transform _Item = this.transform;
			// The clone is placed at this component's transform and then reparented; its final
			// position is set in _UpdateGridItemContent.
			GameObject _Clone = Instantiate(_Source, _Item.position, _Item.rotation) as GameObject;
			if(null == _Clone)
			{
				Debug.LogError("CommonMenuUI __InitGridItem: _Clone is null");
				return ;
			}
			m_GridItemList[_cbCnt] = _Clone;
			_Clone.name = m_sCloneItemID;
			_Clone.transform.parent = m_Grid.transform;
		}
		// Asks the grid to lay out its new children.
		m_Grid.repositionNow = true;
		m_VScrollBar.value = 0;
	}
	/// <summary>
	/// 隐藏表项
	/// </summary>
	private void _HideGridItem()
	{
		if(null == m_GridItemList)
		{
			Debug.LogError("CommonMenuUI __HideGridItem: m_GridItemList is null");
			return ;
		}
		// Every clone is hidden first, so only entries refilled below become visible.
		byte _cbLength = (byte)m_GridItemList.Length;
		for(byte _cbCnt=0; _cbCnt<_cbLength; ++_cbCnt)
		{
			GameObject _Clone = m_GridItemList[_cbCnt];
			if(null == _Clone)
			{
				Debug.LogError("CommonMenuUI __HideGridItem: _Clone is null");
				return ;
			}
			_Clone.SetActive(false);
		}
	}
	/// <summary>
	/// 刷新表项
	/// </summary>
	private void UpdateGridItem()
	{
		// Nothing is refreshed while the menu object is inactive.
		if(!(m_MenuUIGameObject.activeSelf))
		{
			return ;
		}
		Peldevio.PeldevioDebug.Log(LOG_SCOP, " UpdateGridItem");
		// 隐藏表项
		_HideGridItem();
		// 刷新表项
		int _nItemNum = m_PrepareBtnMap.Count;
		for(int _i=0; _i<_nItemNum; ++_i)
		{
			SPrepareButtonData _Data;
			// Keys must run from 0 to count-1 without gaps; the first gap stops the refresh and
			// leaves later items hidden.
			if(!m_PrepareBtnMap.TryGetValue((uint)_i, out _Data))
			{
				Peldevio.PeldevioDebug.Error(LOG_SCOP, " UpdateGridItem: data not found, _nViewIndex=" + _i);
				return ;
			}
			_UpdateGridItemContent(_i, _Data.m_nOptionType, _Data.m_sContent);
		}
		m_Grid.repositionNow = true;
		m_VScrollBar.value = 0;
	}
	/// <summary>
	/// 更新表项数据
	/// </summary>
	/// <param name="nIndex">下标索引</param>
	/// <param name="nID">子菜单类型</param>
	/// <param name="sContent">文本信息</param>
	private void _UpdateGridItemContent(int nIndex, int nID, string sContent)
	{
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "_UpdateGridItemContent, nIndex=" + nIndex + ",nID=" + nID);
		// nIndex must be within the clone array, which _InitGridItem sized to the same count.
		GameObject _Item = m_GridItemList[(int)nIndex];
		if(null == _Item)
		{
			Debug.LogError("CommonMenuUI __UpdateGridItemContent: _Item is null");
			return ;
		}
		// 显示
		_Item.SetActive(true);
		// 设置客户端数据ID
		UI.UIManager.SetCustomDataID(_Item, (int)nID);
		// 附加位置
		_Item.transform.localPosition = new Vector3(nIndex*m_fGirdItemOffsetY, 0.0f, -1);
		_Item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// 附加文本
		UILabel _BtnLabel = _Item.transform.FindChild(m_sOptionBtnLabelID).GetComponent<UILabel>();
		if(null == _BtnLabel)
		{
			Debug.LogError("CommonMenuUI __UpdateGridItemContent: _BtnLabel is null");
			return ;
		}
		_BtnLabel.text = sContent;
	}
	#endregion

	#region 按钮响应逻辑
	/// <summary>
	/// 按钮响应-返回
	/// </summary>
	private void _OnClickBackButton()
	{
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "_OnClickBackButton");
		// Hides the menu without clearing the grid; the next show rebuilds it.
		m_MenuUIGameObject.SetActive(false);
	}
	/// <summary>
	/// 按钮响应-选项
	/// </summary>
	private void _OnClickOptionButton()
	{
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "_OnClickOptionButton");
		// In this code an option click only closes the menu, whichever item was pressed.
		m_MenuUIGameObject.SetActive(false);
	}
	#endregion

	#region 菜单计算逻辑
	/// <summary>
	/// 填充选项数据
	/// </summary>
	/// <param name="unBtnID">按钮ID</param>
	/// <param name="sContent">描述</param>
	/// <param name="nOptionType">子菜单类型</param>
	private void _PrepareOptionData(uint unBtnID, string sContent, int nOptionType)
	{
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "_PrepareOptionData, unBtnID=" + unBtnID + ", sContent=" + sContent + ", nOptionType=" + nOptionType);
		SPrepareButtonData _Data;
		{
			_Data = new SPrepareButtonData();
			_Data.m_sContent = sContent;
			_Data.m_nOptionType = nOptionType;
		}
		// Dictionary.Add throws on a duplicate ID, so the map must be cleared before each build,
		// which DelayShowMenuUI does.
		m_PrepareBtnMap.Add(unBtnID, _Data);
	}
	/// <summary>
	/// 转换帮助ID
	/// </summary>
	/// <param name="eType">菜单类型</param>
	/// <param name="nOptionType">子菜单类型</param>
	/// <returns>数据表ID</returns>
	private int _TransGuideID(EMenuType eType, int nOptionType)
	{
		// IDs are grouped 256 per sub-menu: sub-menu k (0-based) option j gives (k+1)*256+j+1. For
		// example, EMT_HELP_SUB_2 option 3 gives 2*256+4 = 516, and option -1 gives the title ID
		// 512.
		int _nID = ((int)eType-(int)EMenuType.EMT_HELP_SUB_1+1)*((int)m_nGuideSubMenuMaxNum+1)+nOptionType+1;
		return _nID;
	}
	/// <summary>
	/// 计算对子菜单数量
	/// </summary>
	private void _CalcGuideSubMenuCount()
	{
		// The scan is expensive (up to 8×255 lookups), so it runs only on the first call.
		if(m_bDirtyCalcMenuCount)
		{
			return;
		}
		m_bDirtyCalcMenuCount = true;
		// 外层循环是子菜单数量
		// 算法暂时找一种最简单的，因为只取一次
		for(int _i=0; _i<(int)EMenuType.EMT_HELP_SUB_8-(int)EMenuType.EMT_HELP_SUB_1+1; ++_i)
		{
			// The count is the index of the first missing guide row. If no row is missing within
			// 255 tries, the count stays at its default of zero.
			for(int _j=0; _j<m_nGuideSubMenuMaxNum; ++_j)
			{
				EMenuType _eMenuType = EMenuType.EMT_HELP_SUB_1 + _i;
				int _nID = _TransGuideID(_eMenuType, _j);
				EntityLibrary.Guide _Guide = EntityLibrary.TableManager.GetGuide((uint)_nID);
				if(null == _Guide)
				{
					m_GuideSubMenuCount[_i] = _j;
					break;
				}
			}
		}
		// Logs each cached count once, after the scan.
		for(int _i=0; _i<(int)EMenuType.EMT_HELP_SUB_8-(int)EMenuType.EMT_HELP_SUB_1+1; ++_i)
		{
			Peldevio.PeldevioDebug.Log(LOG_SCOP, "_CalcGuideSubMenuCount, m_GuideSubMenuCount, _nMenu=" + _i + ", count=" + m_GuideSubMenuCount[_i]);
		}
	}
	/// <summary>
	/// 填充帮助选项数据
	/// </summary>
	/// <param name="eType">菜单类型</param>
	private void _PrepareGuideSubMenu(EMenuType eType)
	{
		// Zero-based sub-menu index into m_GuideSubMenuCount; EMT_HELP_SUB_4 gives 3.
		int _nSubMenuType = (int)eType - (int)EMenuType.EMT_HELP_SUB_1;
		Peldevio.PeldevioDebug.Log(LOG_SCOP, "_PrepareGuideSubMenu, eType=" + eType + ", _nSubMenuType=" + _nSubMenuType);
		_CalcGuideSubMenuCount();
		// Clears again so the map holds only this sub-menu's entries.
		m_PrepareBtnMap.Clear();
		for(int _i=0; _i<m_GuideSubMenuCount[_nSubMenuType]; ++_i)
		{
			int _nID = _TransGuideID(eType, _i);
			EntityLibrary.Guide _Guide = EntityLibrary.TableManager.GetGuide((uint)_nID);
			if(null == _Guide)
			{
				Peldevio.PeldevioDebug.Error(LOG_SCOP, "_PrepareGuideSubMenu, _Guide is null, _nID=" + _nID);
				return;
			}
			// View index and option type are both the option's position in the sub-menu.
			_PrepareOptionData((uint)_i, _Guide.Name, _i);
		}
	}
	#endregion
}
