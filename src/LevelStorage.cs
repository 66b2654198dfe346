/*
 * Builds and fills a paged grid of LevelSlot children. RepositionLevelSlot activates all children,
 * reuses existing slots in the order they are found, and clones m_LevelSlotTemplate for any
 * missing cells, placing each one by row and column. Both UpdateSlot overloads run that layout
 * first. One then hides every slot; the other shows one page of at most ITEM_COUNT_PER_PAGE
 * records and hides the rest. PageUp and PageDown only move m_nPageIndex, so the data overload of
 * UpdateSlot must be called again to show the new page, and it must run once before paging down
 * because it is what sets m_nMaxPage. Clicks from cloned slots are relayed unchanged through
 * OnSendClickSelectBtn.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelStorage : MonoBehaviour
{
    const string LOG_SCOP = "LevelStorage";
    #region OuterEvent
	/// <summary>
	/// 發送點選攻擊按鈕的事件
	/// </summary>
	public delegate void SendClickSelectBtn(int nLevel, int nIndex);
	/// <summary>
	/// Raised by OnReceiveClickSelectBtn with the level and index a clicked LevelSlot reported.
	/// </summary>
	public SendClickSelectBtn OnSendClickSelectBtn;
	#endregion


    #region InnerField
	/// <summary>
	/// 顯示格子的物件
	/// </summary>
	public LevelSlot m_LevelSlotTemplate;

	/// <summary>
	/// 下個 Frame 是否要重新排序
	/// </summary>
	public bool m_RepositionNow = false;
    
    /// <summary>
    /// 關係到Reposition，為了除錯方便
    /// </summary>
    public bool m_CheckMulti = false;

	/// <summary>
	/// 關卡Storage打開要執行動畫的對象
	/// </summary>
	public GameObject m_OpenTweenTarget;

	/// <summary>
	/// 關卡Storage關閉要執行動畫的對象
	/// </summary>
	public GameObject m_CloseTweenTarget;

	/// <summary>
	/// 關卡Storage打開還要再打開其他Tween的對象
	/// </summary>
	public GameObject m_OpenTweenTargetAddOpenTweenTarget;

	/// <summary>
	/// 關卡Storage打開還要再打開其他Tween的對象群
	/// </summary>
	public int m_OpenTweenTargetAddOpenTweenTargetGroup = 0;
	
	/// <summary>
	/// 開始buttonn
	/// </summary>
	public GameObject m_AddBeginButton;

    /// <summary>
    /// 目前的頁數索引
    /// </summary>
    private int m_nPageIndex;

    /// <summary>
    /// 最大頁數
    /// </summary>
    private int m_nMaxPage;
    #endregion


    #region InnerProperty

    /// <summary>
    /// 此關卡底下放此類物件最多可放幾組
    /// </summary>
	public int m_MaxItemCount = 8;

	/// <summary>
    /// 根據畫面解析度，將內部所有元素擺放成幾行
	/// </summary>
	public int m_MaxRows = 5;

	/// <summary>
	/// 根據畫面解析度，將內部所有元素擺放成幾列
	/// </summary>
	public int m_MaxColumns = 3;

	/// <summary>
	/// 間格x (根據最大錯處，要鋪成這樣)
	/// </summary>
	public int m_SpacingX = 128;

    /// <summary>
    /// 間格y
    /// </summary>
	public int m_SpacingY = 64;

    /// <summary>
    /// 間距
    /// </summary>
	public int m_Padding = 10;

    /// <summary>
    /// 目前選擇的物件指標
    /// </summary>
    public int m_CurrentCheckedSlot = 99;
    
	/// <summary>
	/// 是否打開除錯訊息
	/// </summary>
	static bool m_ShowLog = false;
    #endregion

	#region Method
    //在Inventory中翻上頁 
    public void PageUp()
    {
        if (m_ShowLog)
        {
             Peldevio.PeldevioDebug.Log(LOG_SCOP, "PageUp");
        }

        //往上一頁
        m_nPageIndex--;

        //限制
        m_nPageIndex = Math.Max(m_nPageIndex, 0);

        // The index is clamped at 0, and the visible slots are not refreshed here.
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "PageUp, m_nPageIndex=" + m_nPageIndex);
        }

        return;
    }

    //在Inventory中翻頁 
    public void PageDown()
    {
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "PageDown");
        }

        //往下一頁
        m_nPageIndex++;

        //限制
        m_nPageIndex = Math.Min(m_nPageIndex, m_nMaxPage - 1);

        // With m_nMaxPage = 3 the index stops at 2. While m_nMaxPage is still 0, the clamp gives
        // -1.
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "PageDown, m_nPageIndex=" + m_nPageIndex);
        }

        return;
    }

    //設定依據一些資訊，可以做資料的排序
    public void UpdateSlot()
    {
        //Debug
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "UpdateSlot");
        }

        //值固定就是要把MAX所有的格子放上去
        m_MaxItemCount = MAX_GRID_COUNT;

        //基本樣板顯示初始化 - 重新定位位置
        RepositionLevelSlot();

        //根據真實資料填格子內
        LevelSlot[] _Slots = GetComponentsInChildren<LevelSlot>();

        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "UpdateSlot: _Slots.Length=" + _Slots.Length);
        }

        //什麼都沒有
        if (_Slots.Length == 0 )
        {
            return;
        }

        //處理Slot裡面的狀況
        for (int _nView = 0; _nView < m_MaxItemCount && _nView < _Slots.Length; _nView++ )
        {   
            // Every slot found, up to MAX_GRID_COUNT, is deactivated with no data, leaving the
            // grid laid out but empty.
            _Slots[_nView].UpdateSlot( false, null );
        }

        return;
    }
    
    /// <summary>
    /// This value only caps RepositionLevelSlot. Its rows-by-columns loops end first whenever
    /// m_MaxRows*m_MaxColumns is smaller, so the default 5×3 grid lays out 15 slots.
    /// </summary>
    const int MAX_GRID_COUNT = 50;              //最大格子數量
    const int ITEM_COUNT_PER_PAGE = 15;          //每頁塞入的格子數量
    //根據資料設定要做的狀態
    public void UpdateSlot(ArrayList ItemDataArray, bool bLevelName )
    {
        //Debug
        if ( m_ShowLog )
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "UpdateSlot: start");
        }

        //找到陣列中的第幾個箱子以及第幾個物品
        if (ItemDataArray.Count <= 0)
        {
            // A null list throws at Count. An empty list logs a warning and leaves through
            // ReturnToTown before any slot is touched.
            Peldevio.PeldevioDebug.Warning(LOG_SCOP, "UpdateSlot: Count out of range");
            LevelSeletUI.GetInstance().ReturnToTown();
            return;
        }
        
        //最大頁數
        m_nMaxPage = (int)Math.Ceiling( ItemDataArray.Count / ( ( float )ITEM_COUNT_PER_PAGE ) );
        
        // The page count computed above is the ceiling of Count/15: 32 records give 3 pages
        // (indices 0 to 2), and 30 records give exactly 2.
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "UpdateSlot: ItemDataArray.Count=" + ItemDataArray.Count );
        }

        if ( m_ShowLog )
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "UpdateSlot: m_nMaxPage=" + m_nMaxPage);
        }

		//值固定就是要把MAX所有的格子放上去
        m_MaxItemCount = MAX_GRID_COUNT;

        //基本樣板顯示初始化 - 重新定位位置
        RepositionLevelSlot();

        //根據真實資料填格子內
        LevelSlot[] _Slots = GetComponentsInChildren<LevelSlot>();

        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "UpdateSlot: _Slots.Length=" + _Slots.Length);
        }

        //什麼都沒有
        if (_Slots.Length == 0 )
        {
            return;
        }
        
        //處理Slot裡面的狀況
        int _nView = 0;
        // Slot _nView shows record _nView + m_nPageIndex*15, so on page 2 slot 0 shows record 30.
        for (; _nView < ITEM_COUNT_PER_PAGE; _nView++)
        {
            //真實的物品索引
			int _nReal = _nView + m_nPageIndex * ITEM_COUNT_PER_PAGE;

            //考慮最後一頁可能不完整
            if (_nReal == (m_nPageIndex + 1) * ITEM_COUNT_PER_PAGE)
            {
                break;
            }

            //資料已經結束
            if ( _nReal == ItemDataArray.Count )
            {
                // On the last page the fill stops where the data ends. With 32 records on page 2,
                // slots 0 and 1 show records 30 and 31, slot 2 breaks here, and the loop below
                // hides slot 2 onward.
                break;
            }

            //位置正確
            if ( _nReal < 0 || _nReal >= ItemDataArray.Count )
            {
                Peldevio.PeldevioDebug.Error(LOG_SCOP, "UpdateSlot, out of range, _nReal = " + _nReal);
                return;
            }

            LevelSelect.ItemTemplateParameter _ItemData;
			// This is a direct cast, so an element of another type throws InvalidCastException
			// instead of reaching the null check.
			_ItemData = (LevelSelect.ItemTemplateParameter)(ItemDataArray[_nReal]);

            if ( _ItemData == null )
            {
                Peldevio.PeldevioDebug.Error(LOG_SCOP, "UpdateSlot, _ItemData == null");
                return;
            }

            // The default 5 rows and 3 columns hold ITEM_COUNT_PER_PAGE slots; a grid set smaller
            // holds fewer. Entries beyond the slot count abort the fill, and the trailing slots are
            // not hidden.
            if ( _nView < 0 || _nView >= _Slots.Length )
            {
                Peldevio.PeldevioDebug.Error(LOG_SCOP, "UpdateSlot, out of range, _nView = " + _nView);
                return;
            }

			// Passing true activates the slot before its labels and sprites are filled.
			_Slots[ _nView ].UpdateSlot( true, _ItemData );
        }

        //把其他的格子填完
        for ( ; _nView < _Slots.Length; _nView++ )
        {
            if ( _nView < 0 || _nView >= _Slots.Length )
            {
                Peldevio.PeldevioDebug.Error(LOG_SCOP, "UpdateSlot, out of range, _nView = " + _nView);
                return;
            }
            // Picks up at the first unfilled slot and hides it and every later slot, including any
            // extra children beyond the grid.
            _Slots[_nView].UpdateSlot( false, null );
        }
        
        //Debug
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "UpdateSlot: end");
        }
    }
	
	void Start()
	{
		// Without a template, nothing is laid out at start.
		if ( !_CheckArgument() )
		{
			return;
		}
		
		Reposition();
	}

	void OnLeave()
	{
		// Only active slots are found here, so slots hidden by UpdateSlot are not destroyed.
		// Destroy removes the objects at the end of the frame.
		LevelSlot[] _Slots = GetComponentsInChildren<LevelSlot>();
		for ( int _nView=0; _nView<_Slots.Length; _nView++ )
		{
			GameObject _Go = _Slots[_nView].gameObject;
			LevelSlot _Slot = _Go.GetComponent<LevelSlot>();
			if ( _Slot != null )
			{
			}
			Destroy(_Go);
		}
	}

    /// <summary>
    /// 檢查參數的正確性
    /// </summary>
    /// <returns>正確就回傳true，失敗則回傳false</returns>
    bool _CheckArgument()
    {
        if ( m_LevelSlotTemplate == null )
        {
            Peldevio.PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_LevelSlotTemplate null.");
            return false;
        }
        return true;
    }

    void Update()
    {
        // Reposition the slots in an update so that all of the
        // following changes have a chance to take place first.
        if (m_RepositionNow)
        {
            // The flag is cleared before the layout runs, so setting it once triggers exactly one
            // Reposition.
            m_RepositionNow = false;
            Reposition();
        }
    }

    void Reposition()
    {
        // Unlike Start, this skips layout without logging anything when there is no template.
        if (m_LevelSlotTemplate != null)
        {
            RepositionLevelSlot();
        }
    }
    
    /// <summary>
    /// 將底下所有物件呼叫 SetActive(false)
    /// </summary>
    void _ClearChild()
    {
        if(m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "_ClearChild: start");
        }
        Transform tableTransform = gameObject.transform;
        // Iterating a Transform visits only direct children, so nested objects keep their own
        // active state.
        foreach ( Transform itemTransform in tableTransform )
        {
            itemTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 將底下所有物件呼叫 SetActive(true)
    /// </summary>
    void _ShowChild()
    {
        if(m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "_ShowChild: start");
        }

        Transform tableTransform = gameObject.transform;
        foreach ( Transform itemTransform in tableTransform )
        {
            // Every direct child is activated, not only LevelSlot ones.
            itemTransform.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// 設定格子的UI位置
    /// </summary>
    void RepositionLevelSlot()
    {
        // Children are activated first because GetComponentsInChildren without includeInactive
        // skips inactive objects. Without this step, slots hidden by an earlier UpdateSlot would
        // be missed, and new clones would be created for their cells.
        if(m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "RepositionLevelSlot: start");
        }

        //打開底下所有物件
        _ShowChild();

        // Get all of the children
        LevelSlot[] _Slots = GetComponentsInChildren<LevelSlot>();

        if(m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "RepositionLevelSlot: _Slots.Length=" + _Slots.Length );
        }

        //目前有多少個物品
        int _nCountSlot = 0;

        //包圍盒物件-直接估算面積
        Bounds _Bound = new Bounds();

        //找出最大的菜單的區域面積
        for ( int _nRowIndex = 0; _nRowIndex < m_MaxRows; _nRowIndex ++ )
        {
            for ( int _nColumnIndex = 0; _nColumnIndex < m_MaxColumns; _nColumnIndex ++ )
            {
                //目標物件
                GameObject _ChoiceItem;

                // Existing slots are reused in the order GetComponentsInChildren returned them;
                // only cells beyond that count get a new clone.
                if ( _Slots.Length > _nCountSlot )
                {
                    //物件來拿
                    _ChoiceItem = _Slots[_nCountSlot].gameObject;

                    //取名字
                    _ChoiceItem.name = _nCountSlot.ToString();
                }
                else
                {
                    if(m_ShowLog)
                    {
                        Peldevio.PeldevioDebug.Log(LOG_SCOP, "RepositionLevelSlot: add, count=" + _nCountSlot );
                    }

                    // 生出物件來
                    _ChoiceItem = NGUITools.AddChild( gameObject, m_LevelSlotTemplate.gameObject );

                    // 自動填入事件的物件填入
                    LevelSlot _NowLevelSlot = _ChoiceItem.GetComponent<LevelSlot>();
                    // Only clones made here are subscribed, and each only once, because reused
                    // slots never enter this branch.
                    if ( _NowLevelSlot != null )
                    {
						_NowLevelSlot.OnSendClickSelectBtn += new LevelSlot.SendClickSelectBtn( OnReceiveClickSelectBtn );
					}

                    //取名字
                    _ChoiceItem.name = _nCountSlot.ToString();
                }

                //生出物件放正確位置
                Transform _ItemTransform = _ChoiceItem.transform;
                // Cell centre: with the defaults, column 2, row 1 sits at x = 10 + 2.5*128 = 330
                // and y = -(10 + 1.5*64) = -106; rows grow downward.
                _ItemTransform.localPosition = new Vector3( m_Padding + ( _nColumnIndex + 0.5f ) * m_SpacingX, -m_Padding - ( _nRowIndex + 0.5f ) * m_SpacingY, 0 );

                //開始拉伸到適當的地方
                _Bound.Encapsulate( new Vector3( m_Padding * 2f + ( _nColumnIndex + 1 ) * m_SpacingX, -m_Padding * 2f - ( _nRowIndex + 1 ) * m_SpacingY, 0 ) );

                //次數增加
                 _nCountSlot++;

                //滿了嗎?
                if ( _nCountSlot >= m_MaxItemCount )
                {
                    // Reaching m_MaxItemCount returns at once, so the end log below is skipped.
                    if(m_ShowLog)
                    {
                        Peldevio.PeldevioDebug.Log(LOG_SCOP, "RepositionLevelSlot: break");
                    }
                    return;
                }
            }
        }

        if(m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOP, "RepositionLevelSlot: end");
        }
    }

	/// <summary>
	/// 當接到選擇按鈕的事件時
	/// </summary>
	void OnReceiveClickSelectBtn(int nLevel, int nIndex)
	{
		if ( m_ShowLog )
		{
			EditorLog.Log(LOG_SCOP, "OnReceiveClickAttackBtn: start");
		}

		// Forwards the values unchanged; with no subscriber, the click is dropped.
		if ( OnSendClickSelectBtn != null )
		{
			OnSendClickSelectBtn(nLevel, nIndex);
		}
	}
    #endregion
}
