/*
 * Drives an NGUI ranking panel. Start fetches the rank and town client components and hooks the
 * tab and return buttons. Update then looks up the panel widgets by name each frame until they are
 * found, opens the panel prefab once and starts it hidden. Show plays the show or hide tween and
 * can queue a default ranking request, which Update sends once the grid exists. When RankSystem
 * flags a fresh list, Update reads it from the rank component, rebuilds the rows through
 * CreateGrid and sets a countdown to the next Monday midnight. OnRelease removes the subscriptions
 * and drops every cached reference.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldevio;
using Rank;

/// <summary>
/// 排行介面
/// </summary>
public class RankUI : MonoBehaviour
{
    /// <summary>
    /// Log 範疇
    /// </summary>
    private const string LOG_SCOPE = "RankUI";

    #region Property

    /// <summary>
    /// 排行介面
    /// </summary>
    private GameObject m_RankUIPrefab;

    /// <summary>
    /// 表格物件
    /// </summary>
    private GameObject m_PanelWindowPanel;

    /// <summary>
    /// 隱藏動畫
    /// </summary>
    private GameObject m_RankHide;

    /// <summary>
    /// 顯示動畫
    /// </summary>
    private GameObject m_RankShow;

    /// <summary>
    /// 剩餘時間 UI
    /// </summary>
    private UILabel m_RemainingTimerUILabel;

    /// <summary>
    /// 表格物件
    /// </summary>
    private GameObject m_Grid;

    /// <summary>
    /// 表格物件
    /// </summary>
    private UIGrid m_UIGrid;

    /// <summary>
    /// 排名表格模板物件
    /// </summary>
    private GameObject m_ItemTemplate;

    /// <summary>
    /// Town 元件
    /// </summary>
    public ClientComponents.TownComponent m_TownComponent { get; set; }

    /// <summary>
    /// Rank 元件
    /// </summary>
    public ClientComponents.RankComponent m_RankComponent { get; set; }

    /// <summary>
    /// 勇士玩家 Entity
    /// </summary>
    public EntityLibrary.RankPlayerEntity m_RankPlayerEntity { get; set; }

    /// <summary>
    /// 滾動條
    /// </summary>
    private UIScrollBar m_UIScrollBar;

    /// <summary>
    /// Log
    /// </summary>
    private bool m_ShowLog = false;

    /// <summary>
    /// 改變 Education request
    /// </summary>
    private bool m_ChangeEducationRequest;

    /// <summary>
    /// DateTime 時間差
    /// </summary>
    System.TimeSpan m_TimeSpan = new System.TimeSpan();

    #endregion

    #region Public Method

    /// <summary>
    /// 註冊
    /// </summary>
    public void Register()
    {
        // Subscriptions go to click events keyed by widget path. UnRegister removes the same four
        // handlers, so both lists must stay in step or a handler stays attached after release.
        PeldevioDebug.Log( LOG_SCOPE, " Register" );

        UIEventManager.OnClickEvent.GetEvent("TabPanel.EducationButton").OnEvent += OnEducationButton;
        UIEventManager.OnClickEvent.GetEvent("TabPanel.GameButton").OnEvent += OnGameButton;
		UIEventManager.OnClickEvent.GetEvent("TabPanel.ActivityButton").OnEvent += OnActivityButton;
        UIEventManager.OnClickEvent.GetEvent("ReturnPanel.ReturnButton").OnEvent += OnBackButton;
    }   

    /// <summary>
    /// 解除註冊
    /// </summary>
    public void UnRegister()
    {
        PeldevioDebug.Log( LOG_SCOPE, " UnRegister" );

        UIEventManager.OnClickEvent.GetEvent("TabPanel.EducationButton").OnEvent -= OnEducationButton;
        UIEventManager.OnClickEvent.GetEvent("TabPanel.GameButton").OnEvent -= OnGameButton;
		UIEventManager.OnClickEvent.GetEvent("TabPanel.ActivityButton").OnEvent -= OnActivityButton;
        UIEventManager.OnClickEvent.GetEvent("ReturnPanel.ReturnButton").OnEvent -= OnBackButton;
    }

    /// <summary>
    /// 顯示排行介面
    /// 參數：顯示
    /// </summary>
    /// <param name="bShow">顯示</param>
    /// <returns>成功否</returns>
	public bool Show( bool bShow )
	{
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " Show, Show:" + bShow );
        }

		// Returns false until Update has opened the prefab, so a call made before that neither
		// animates nor queues a request.
		if ( m_RankUIPrefab == null )
		{
			return false;
		}

		bool bEnableUIDaiMation = true;
		if ( bEnableUIDaiMation == true )
		{
			// 功能表格 顯示～隱藏動畫
			if ( bShow == true )
			{
				// Both directions play their tween forward; showing and hiding differ only in
				// which object's UIPlayTween is triggered. A missing object or component skips the
				// animation but still returns true.
				if ( m_RankShow )
				{
					UIPlayTween UIPlayTweenTemp = m_RankShow.GetComponent< UIPlayTween >();
					if ( UIPlayTweenTemp )
					{
						UIPlayTweenTemp.Play( true );
					}
				}
			}
			else
			{
				if ( m_RankHide )
				{
					UIPlayTween UIPlayTweenTemp = m_RankHide.GetComponent<UIPlayTween>();
					if ( UIPlayTweenTemp )
					{
						UIPlayTweenTemp.Play( true );
					}
				}
			}
		}
		else
		{
			NGUITools.SetActive( m_RankUIPrefab, bShow );
		}

        if ( bShow )
        {
            // Queues a default request that Update sends as ERT_SINGLE_PLAYER_SCORE on the next
            // frame where the grid exists.
            m_ChangeEducationRequest = true;
        }
		
		return true;
	}
    
    /// <summary>
    /// 顯示排行介面
    /// </summary>
    /// <param name="EType">排行類型</param>
    /// <returns>成功否</returns>
    public bool Show ( EntityLibrary.ERankType EType )
    {
        if( Show( true ) )
        {
            // Show(true) has just set the default-request flag. Clearing it here keeps Update from
            // following this typed request with a single-player score request.
            m_ChangeEducationRequest = false;
            RequestRankingList( (byte)EType );
            return true;
        }

        return false;
    }   

    /// <summary>
    /// 返回鈕
    /// </summary>
    public void OnBackButton()
    { 
        PeldevioDebug.Log( LOG_SCOPE, " OnBackButton" );

        Show( false );
        // The panel hides through its hide tween while the town stage's main menu is shown again.
        TownStage.GetStage().ShowMainMenu( true );
    }
    
    /// <summary>
    /// 學園鈕
    /// </summary>
    public void OnEducationButton()
    {
        PeldevioDebug.Log( LOG_SCOPE, " OnEducationButton" );

        //　清除表格
        ClearGrid();

        // 競技
        byte byEducation = 0;

        // Each tab clears the old rows first. New rows appear later, when Update sees RankSystem's
        // update flag and rebuilds the grid. The byte goes unchanged to RankComponent as the rank
        // type.
        RequestRankingList( byEducation );
    }

    /// <summary>
    /// 遊戲鈕
    /// </summary>
    public void OnGameButton()
    {
        PeldevioDebug.Log( LOG_SCOPE, " OnGameButton" );

        //　清除表格
        ClearGrid();

		// 遊戲
		RequestRankingList( 1 ); 
    }

	/// <summary>
	/// 活動鈕
	/// </summary>
	public void OnActivityButton()
	{
        // Only empties the grid. No list is requested, so the grid stays empty until another
        // request's result is rebuilt.
        PeldevioDebug.Log( LOG_SCOPE, " OnActivityButton" );

        //　清除表格
        ClearGrid();
    }

    /// <summary>
    /// 請求排行
    /// 參數：排行型態
    /// </summary>
    /// <param name="myRankType">排行型態</param>
    public void RequestRankingList( byte myRankType )
    {
        PeldevioDebug.Log( LOG_SCOPE, " RequestRankingList, myRankType:" + myRankType.ToString() );

        // Only forwards the type. The result is picked up by Update when RankSystem raises its
        // update flag.
        m_RankComponent.RequestRankingList( myRankType );
    }

    /// <summary>
    /// 設定時間差
    /// </summary>
    /// <param name="myTimeSpan">時間差</param>
    public void SetTimeSpan ( System.TimeSpan myTimeSpan )
    {
        PeldevioDebug.Log( LOG_SCOPE, " SetTimeSpan, myTimeSpan:" + myTimeSpan.ToString() );

        // This offset is added to DateTime.Now in GetDateTime, so it shifts the weekly countdown.
        // It stays zero until this method is called.
        m_TimeSpan = myTimeSpan;
    }
    #endregion
    
    #region Private Method
    /// <summary>
    /// 起始
    /// </summary>
    private void Start()
    {
        PeldevioDebug.Log( LOG_SCOPE, " Start" );

        // RequestRankingList and CreateGrid call into these components directly, so both IDs must
        // resolve before any ranking request.
        m_RankComponent = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.RankComponent>( (int)ClientComponents.EClientComponentID.ECCID_RANK );
        m_TownComponent = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.TownComponent>( (int)ClientComponents.EClientComponentID.ECCID_TOWN );

        // Ties the button subscriptions to this component's lifetime; OnDestroy undoes them
        // through OnRelease.
        Register();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // These lookups run before the prefab is opened at the bottom of this method, so widgets
        // inside it are found on a later frame. Each lookup retries every frame while its field is
        // null.
        if ( m_Grid == null )
        {
            m_Grid = GameObject.Find( "RankGrid" );
        }

        // m_UIGrid is only taken from an existing m_Grid, so a non-null m_UIGrid implies m_Grid is
        // set, which ClearGrid relies on.
        if ( m_UIGrid == null &&
             m_Grid != null )
        {
            m_UIGrid = m_Grid.GetComponent< UIGrid >();
        }

        // 滾動條
        if ( m_UIScrollBar == null )
        {
            GameObject _GOScrollBar = GameObject.Find( "RankScrollBar" );
            if ( _GOScrollBar != null )
            {
                m_UIScrollBar = _GOScrollBar.GetComponent< UIScrollBar >();
            }
        }

        // 排名表格模板
        if ( m_ItemTemplate == null )
        {
            m_ItemTemplate = GameObject.Find( "RankItemTemplate" );
            if ( m_ItemTemplate != null )
            {
                // The template is hidden once found. Rows are active copies of it, made by
                // NGUITools.AddChild in SetRank and SetRankBySelf.
                NGUITools.SetActive( m_ItemTemplate, false );
            }
        }
        
        // 剩餘時間
        if ( m_RemainingTimerUILabel == null )
        {
            GameObject _RemainingTimerLabel = GameObject.Find( "RemainingTimerLabel" );
            if ( _RemainingTimerLabel != null )
            {
                m_RemainingTimerUILabel = _RemainingTimerLabel.GetComponent< UILabel >();
            }
        }

        // Requests and rebuilds wait for the grid component, so a list flagged earlier is handled
        // on the first frame the grid is ready.
        if ( m_UIGrid )
        {            
            if ( m_ChangeEducationRequest == true )
            {
                // Sends the default request queued by Show(true). The flag is cleared right after,
                // so each show sends this request once.
                RequestRankingList( (int)EntityLibrary.ERankType.ERT_SINGLE_PLAYER_SCORE );
                m_ChangeEducationRequest = false;
            }

            if ( RankSystem.GetInstance().GetEducationRankingListUpdateRequestion == true )
            {
                // The flag is reset before building, so each flagged list is rendered once. The
                // rank type RankSystem reports picks both the list read here and the score field
                // used in CreateGrid.
                RankSystem.GetInstance().SetEducationRankingListUpdateRequestion = false;

                // 排名列表
                List< EntityLibrary.SRankInfo > _RankList;
                m_RankComponent.GetRankingList( RankSystem.GetInstance().GetRankType, out _RankList );

                // 生成表格
                CreateGrid( _RankList );

                //生成剩餘時間
               CreateRemainingUI();
            }
        }

        if ( m_RankUIPrefab == null )
        {
            // Opened only while the reference is null. If OpenUI returns null, the next frame
            // tries again.
            m_RankUIPrefab = Game.OpenUI( "RankUIPrefab", true );

            if ( m_RankUIPrefab != null )
            {
                if ( m_PanelWindowPanel == null )
                {
                    m_PanelWindowPanel = GameObject.Find( "RankWindowPanel" );
                }

				if ( m_RankShow == null )
				{
					m_RankShow = GameObject.Find( "RankShow" );
				}

				if ( m_RankHide == null )
				{
					m_RankHide = GameObject.Find( "RankHide" );
				}

				// The panel starts hidden through the hide tween until Show(true) or
				// Show(ERankType) is called.
				Show( false );
            }
        }
    }

    /// <summary>
    /// 刪除
    /// </summary>
    void OnDestroy()
    {
        PeldevioDebug.Log( LOG_SCOPE, " OnRelease" );

		// Destruction takes the same release path as an explicit OnRelease call.
		OnRelease();
    }
    #endregion
    
    #region Release
    /// <summary>
    /// 釋放
    /// </summary>
    public void OnRelease()
    {
        PeldevioDebug.Log( LOG_SCOPE, " OnRelease" );

        // 解除註冊
        UnRegister();

        // 刪除排行介面
        if ( m_RankUIPrefab )
        {
            // ClearGrid below still uses the cached grid references, which are cleared only after
            // it runs.
            Game.CloseUI( m_RankUIPrefab );
        }

        ClearGrid();

        // 重置
        m_TownComponent = null;
        // With every reference cleared, Update's null checks would start the lookups and the
        // prefab opening over again.
        m_RankComponent = null;
        m_RankPlayerEntity = null;

        // 排行介面
        m_RankUIPrefab = null;

        // 表格物件
        m_PanelWindowPanel = null;

        // 隱藏動畫
        m_RankHide = null;

        // 顯示動畫
        m_RankShow = null;

        // 剩餘時間 UI
        m_RemainingTimerUILabel = null;

        // 表格物件
        m_Grid = null;
        m_UIGrid = null;

        // 排名表格模板物件
        m_ItemTemplate = null;

        // 滾動條
        m_UIScrollBar = null;

        // 改變 Education request
        m_ChangeEducationRequest = false;
    }

    /// <summary>
    /// 清除表格
    /// </summary>
    private void ClearGrid()
    {  
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " ClearGrid" );
        }

        // A null m_UIGrid means the grid is not found yet or was released; nothing is removed.
        if ( m_UIGrid == null )
        {
            PeldevioDebug.Error( LOG_SCOPE, " ClearGrid, m_UIGrid == null" );
            return;
        }

        // Remove all elements
        while ( m_Grid.transform.childCount > 0 )
        {
            // Always takes child 0, so the loop relies on each destroyed child leaving the
            // transform at once. Otherwise childCount would not drop.
            GameObject _Clone = m_Grid.transform.GetChild( 0 ).gameObject;

            NGUITools.Destroy( _Clone );
        }
        
        // 重新設定表格位置
        m_UIGrid.Reposition();
    }
    #endregion
    
    #region Create Template
    /// <summary>
    /// 生成表格
    /// </summary>
    /// <param name="RankList">排名列表</param>
    private void CreateGrid( List< EntityLibrary.SRankInfo > RankList )
    {
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " CreateGrid" );
        }

        // Each missing piece is logged separately. The existing rows are kept because ClearGrid
        // runs only after this check.
        if ( RankList == null 
            || m_UIGrid == null 
            || m_ItemTemplate == null )
        {
            if ( RankList == null )
            {
                PeldevioDebug.Error( LOG_SCOPE, " CreateGrid, RankList == null" );
            }

            if ( m_UIGrid == null )
            {
                PeldevioDebug.Error( LOG_SCOPE, " CreateGrid, m_UIGrid == null" );
            }

            if ( m_ItemTemplate == null )
            {
                PeldevioDebug.Error( LOG_SCOPE, " CreateGrid, m_ItemTemplate == null" );
            }

            return;
        }

        //Remove all elements
        ClearGrid();

        // 取得勇士玩家 Entity
        Peldevio.Entity _BaseEntity = m_RankComponent.GetPlayerEntity();
        // The rank entity supplies the player's server rank; the town entity supplies ID, name,
        // scholarship, level and score. If either is missing, no rows are built even though the
        // grid was already cleared.
        EntityLibrary.RankPlayerEntity _RankPlayerEntity = null == _BaseEntity ? null : _BaseEntity.CastTo< EntityLibrary.RankPlayerEntity >();
        
        // 取得 Entity
        _BaseEntity = m_TownComponent.GetPlayerEntity(); // 取得玩家 Entity
        EntityLibrary.TownPlayerEntity _TownPlayerEntity = null == _BaseEntity ? null : _BaseEntity.CastTo< EntityLibrary.TownPlayerEntity >();
        
        if ( _RankPlayerEntity == null ||
            _TownPlayerEntity == null )
        {
            if ( _RankPlayerEntity == null )
            {
                if ( m_ShowLog )
                {
                    PeldevioDebug.Log( LOG_SCOPE, " CreateGrid, _RankPlayerEntity == null" );
                }
            }

            if ( _TownPlayerEntity == null )
            {
                if ( m_ShowLog )
                {
                    PeldevioDebug.Log( LOG_SCOPE, " CreateGrid, _TownPlayerEntity == null" );
                }
            }

            return;
        }

        // 設定自己的 Rank 資訊
        EntityLibrary.SRankInfo _SRankInfo = new EntityLibrary.SRankInfo();
        // The local player's row is built from the town entity. The loop below skips the player's
        // own list entry by ID and places this row instead.
        _SRankInfo.PlayerID = _TownPlayerEntity.ID.GetID();
        _SRankInfo.Name = _TownPlayerEntity.PlayerName;
        _SRankInfo.Scholarship = _TownPlayerEntity.Scholarship;
        _SRankInfo.Value2 = (ulong)_TownPlayerEntity.Level;	

        // Value1 is the score that list entries are compared against, so it follows the rank type,
        // e.g. PKScore for ERT_PK_SCORE. Unknown types get 999 and a warning.
        switch ( (EntityLibrary.ERankType)RankSystem.GetInstance().GetRankType )
        {
        case EntityLibrary.ERankType.ERT_SINGLE_PLAYER_SCORE:
            _SRankInfo.Value1 = (ulong)_TownPlayerEntity.Score;	// 分數
            break;
        case EntityLibrary.ERankType.ERT_PK_SCORE:
            _SRankInfo.Value1 = (ulong)_TownPlayerEntity.PKScore;	// PK分數
            break;

        default:
            _SRankInfo.Value1 = 999;
            PeldevioDebug.Warning( LOG_SCOPE, " CreateGrid, RankType Unknowns" );
            break;
        }

        switch ((EntityLibrary.ERankType)RankSystem.GetInstance().GetRankType)
        {
        case EntityLibrary.ERankType.ERT_SINGLE_PLAYER_SCORE:
            // The server rank is shown only in the extra row appended after the loop.
            _SRankInfo.Rank = _RankPlayerEntity.ScoreRank; 
            break;
        case EntityLibrary.ERankType.ERT_PK_SCORE:
            _SRankInfo.Rank = _RankPlayerEntity.PKScoreRank;
            break;

        default:
            PeldevioDebug.Warning(LOG_SCOPE, " CreateGrid, RankType Unknowns");
            _SRankInfo.Rank = 999;
            break;
        }

        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " CreateGrid, RankList.Count:" + RankList.Count );
        }

        // Rows are merged by score. Entries above the player's Value1 take positions 1, 2 and so
        // on, the player goes before the first entry not above it, and later entries follow.
        // Example: own score 50 and list scores 90, 70, 40, 30 give 90 at 1, 70 at 2, self at 3,
        // 40 at 4 and 30 at 5, leaving _Index at 6.
        bool isSet = false;
        ushort _Index = 1;
        foreach ( var _SRankInfoValue in RankList )
        {
            // 限制 Rank 數量最大為 10
            if ( _Index > 10 )
            {
                // Once _Index passes 10, the remaining entries are skipped but still iterated. The
                // iteration that inserts the player adds two rows, so the top block can end at
                // position 11.
                continue;
            }
           
            // 如果是自己則跳過
            if ( _SRankInfoValue.PlayerID.Equals( _SRankInfo.PlayerID ) )
            {
                // The player's own entry from the server list is dropped so that the locally built
                // values appear instead.
                continue;
            }

            // 如果他的分數大於自己的分數
            if ( _SRankInfoValue.Value1 > _SRankInfo.Value1 )
            {
                // Passing _Index as both position and counter makes the shown number the row
                // order, not the entry's Rank field.
                SetRankBySelf( _SRankInfoValue, _SRankInfo.Name, _Index, _Index );
                ++_Index;
            }
            else // 他的分數不大於自己的分數
            {
                if ( !isSet ) // 自己也沒有被排序
                {
                    // isSet limits the player's insertion to one. If every entry outranks the
                    // player, no inserted row is made and only the final row shows the player.
                    SetRankBySelf( _SRankInfo, _SRankInfo.Name, _Index, _Index );
                    isSet = true;
                    ++_Index;
                }

                SetRankBySelf( _SRankInfoValue, _SRankInfo.Name, _Index, _Index );
                ++_Index;
            }
        }

        // 自己的 Rank
        SetRank( _SRankInfo, _SRankInfo.Name, 0, _Index );
        ++_Index;

        // 重新設定表格位置
        m_UIGrid.Reposition();

        // 重新設定滾動條的位置
        m_UIScrollBar.value = 0.0f;
    }

    /// <summary>
    /// 設定排行表格
    /// 參數一：SRankInfo
    /// 參數二：勇士名稱
    /// 參數三：排名下標
    /// 參數四：計數器
    /// </summary>
    /// <param name="mySRankInfo">排名資訊</param>
    /// <param name="myPlayerName">勇士名稱</param>
    /// <param name="myRankMove">排名下標</param>
    /// <param name="myCounter">計數器</param>
    private void SetRank( EntityLibrary.SRankInfo mySRankInfo, 
        string myPlayerName, 
        int myRankMove, 
        int myCounter )
    {
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " SetRank, mySRankInfo:" + mySRankInfo.Rank + ", myRankMove:" + myRankMove + ", myCounter:" + myCounter );
        }

        // Instantiate template
        GameObject _Clone = NGUITools.AddChild( m_Grid, m_ItemTemplate );
        // AddChild parents a copy of the hidden template under the grid. A null copy adds no row
        // and is logged only with verbose logging on.
        if ( null == _Clone )
        {
            if ( m_ShowLog )
            {
                PeldevioDebug.Log( LOG_SCOPE, " SetRank, _Clone is null" );
            }

            return;
        }

        // Activate	item
        NGUITools.SetActive( _Clone, true );

        // Create item template
        CreateItemTemplate( _Clone, 
            mySRankInfo, 
            myPlayerName, 
            myRankMove );

        // Initial position
        _Clone.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
        // Position and scale are reset to the grid origin, and CreateGrid's UIGrid.Reposition lays
        // the rows out afterwards. Names are zero-padded, e.g. counter 3 gives Item_03.
        _Clone.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

        // Set name
        _Clone.name = "Item_" + string.Format( "{0:00}", myCounter );

        // 取得排名
        uint _MyRank = mySRankInfo.Rank + (uint)myRankMove;

        // The summed rank is only logged here; CreateItemTemplate computes the displayed number
        // again.
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " SetRank" + _Clone.name + ", Rank:" + _MyRank + ", Name:" + mySRankInfo.Name );
        }
    }

    /// <summary>
    /// 設定排行表格
    /// 參數一：SRankInfo
    /// 參數二：勇士名稱
    /// 參數三：排名下標
    /// 參數四：計數器
    /// </summary>
    /// <param name="mySRankInfo">SRankInfo</param>
    /// <param name="myPlayerName">勇士名稱</param>
    /// <param name="myRank">排名下標</param>
    /// <param name="myCounter">計數器</param>
    private void SetRankBySelf( EntityLibrary.SRankInfo mySRankInfo, 
        string myPlayerName, 
        int myRank,
        int myCounter )
    {
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, "SetRankBySelf, myRank:" + myRank + ", Name:" + mySRankInfo.Name + ", myCounter:" + myCounter );
        }

        // Instantiate template
        GameObject _Clone = NGUITools.AddChild( m_Grid, m_ItemTemplate );
        if ( null == _Clone )
        {
            if ( m_ShowLog )
            {
                PeldevioDebug.Log( LOG_SCOPE, "SetRankBySelf, _Clone is null" );
            }

            return;
        }

        // Activate	item
        NGUITools.SetActive( _Clone, true );

        // Create item template
        CreateItemTemplateBySelf( _Clone, 
            mySRankInfo, 
            myPlayerName, 
            myRank );

        // Initial position
        _Clone.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
        // Unlike SetRank, the shown number is myRank itself, the row's position in the merged
        // list, not a server rank.
        _Clone.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

        // Set name
        _Clone.name = "Item_" + string.Format( "{0:00}", myCounter );
    }

    /// <summary>
    /// 生成排行條目模板
    /// 參數一：Clone
    /// 參數二：排名資訊
    /// 參數三：勇士名稱
    /// 參數四：排名位移
    /// </summary>
    /// <param name="Clone">Clone</param>
    /// <param name="mySRankInfo">排名資訊</param>
    /// <param name="PlayerName">勇士名稱</param>
    /// <param name="Displacement">排名位移</param>
    private void CreateItemTemplate( GameObject Clone, 
        EntityLibrary.SRankInfo mySRankInfo, 
        string PlayerName,
        int Displacement )
    {
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " CreateItemTemplate, [" + (mySRankInfo.Rank + Displacement) +
                "], Name[" + mySRankInfo.Name +
                "], Scholarship[" + mySRankInfo.Scholarship +
                "], Score[" + mySRankInfo.Value1 + 
                "], Level[" + mySRankInfo.Value2 + "]." );
        }

        // A rank of 0 only warns. The labels below show it as 9999+ with badge 11.
        if ( mySRankInfo.Rank <= 0 )
        {
            PeldevioDebug.Warning( LOG_SCOPE, "mySRankInfo.Rank <= 0" );
        }

        // 取得排名
        long _MyRank = (long)(mySRankInfo.Rank + Displacement);

        if ( Clone == null )
        {
            PeldevioDebug.Error( LOG_SCOPE, " CreateItemTemplate, Clone == null" );
            return;
        }

        // A missing scholarship entry is logged but not fatal: its label becomes empty and its
        // icon falls back to IC_Degree00.
        EntityLibrary.Scholarship _Scholarship = EntityLibrary.TableManager.GetScholarship( mySRankInfo.Scholarship );
        if ( _Scholarship == null )
        {
            PeldevioDebug.Error( LOG_SCOPE, " CreateItemTemplate, scholarship[" + mySRankInfo.Scholarship + "] == null " );
        }
        
        NGUITools.SetActive( Clone, true );
        // UILabel
        UILabel[] _UILabels = Clone.GetComponentsInChildren< UILabel >();
        // Widgets are matched by GameObject name, so a child renamed in the template keeps its
        // template value.
        foreach ( var _UILabel in _UILabels )
        {
            if ( _UILabel.name.Equals( "OrderLabel" ) )
            {
                // Ranks 1 to 9998 print as numbers; 0 and anything from 9999 up print 9999+.
                if ( _MyRank > 0 && _MyRank < 9999 )
                {
                    _UILabel.text = _MyRank.ToString();
                }
                else
                {
                    _UILabel.text = "9999+";
                }
            }
            else if ( _UILabel.name.Equals( "ClassNameInfoLabel" ) )
            {
                // This text does not depend on the entry, so it is the same on every row.
                _UILabel.text = StringTranslator.GetText( "SCHOLARSHIP_1" );
            }
            else if ( _UILabel.name.Equals( "LVInfoLabel" ) )
            {
                _UILabel.text = mySRankInfo.Value2.ToString();
            }
            else if ( _UILabel.name.Equals( "NameInfoLabel" ) )
            {
                _UILabel.text = mySRankInfo.Name;
            }
            else if ( _UILabel.name.Equals( "FractionLabel" ) )
            {
                _UILabel.text = mySRankInfo.Value1.ToString();
            }
            else if ( _UILabel.name.Equals( "ScholarshipLabel" ) )
            { 
                _UILabel.text = _Scholarship != null ? _Scholarship.Text : string.Empty;
            }
        }

        // UISprite
        UISprite[] _UISprites = Clone.GetComponentsInChildren< UISprite >();
        foreach ( var _UISprite in _UISprites )
        {	
            if ( _UISprite.name.Equals( "OrderIcon" ) )
            {
                // Ranks 1 to 10 select BADGE_1 to BADGE_10; any other rank uses BADGE_11.
                if ( _MyRank > 0 && _MyRank < 11 )
                {
                    _UISprite.spriteName = "BADGE_" + _MyRank.ToString();
                }
                else
                {
                    _UISprite.spriteName = "BADGE_11";
                }
            }
            else if ( _UISprite.name.Equals( "ScholarshipIcon" ) )
            {
                // 名譽等級
                if ( m_ShowLog )
                {
                    PeldevioDebug.Log( LOG_SCOPE, " CreateItemTemplate, Scholarship:" + mySRankInfo.Scholarship );
                }
                _UISprite.spriteName = _Scholarship != null ? _Scholarship.Icon : "IC_Degree00";
            }
            else if ( _UISprite.name.Equals( "FractionIcon" ) )
            {
                // 排行榜皇冠
                if ( _MyRank > 0 && _MyRank < 4 )
                {
                    _UISprite.spriteName = "CROWN_" + _MyRank.ToString();
                    NGUITools.SetActive( _UISprite.gameObject, true );
                }
                else
                {
                    NGUITools.SetActive( _UISprite.gameObject, false );
                }
            }
            else if ( _UISprite.name.Equals( "MasterIcon" ) )
            {
                // 達人
                if ( _MyRank > 0 &&
                    mySRankInfo.Name.Equals( PlayerName ) &&
                    _MyRank < 11 )
                {
                    NGUITools.SetActive( _UISprite.gameObject, true );
                }
                else
                {
                    NGUITools.SetActive( _UISprite.gameObject, false );
                }
            }
        }
    }

    /// <summary>
    /// 生成排行條目模板
    /// 參數一：Clone
    /// 參數二：排名資訊
    /// 參數三：勇士名稱
    /// 參數四：排名
    /// </summary>
    /// <param name="Clone">Clone</param>
    /// <param name="mySRankInfo">排名資訊</param>
    /// <param name="PlayerName">勇士名稱</param>
    /// <param name="myRank">排名</param>
    private void CreateItemTemplateBySelf( GameObject Clone, EntityLibrary.SRankInfo mySRankInfo, string PlayerName, int myRank )
    {
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " CreateItemTemplate, [" + myRank +
                "], Name[" + mySRankInfo.Name +
                "], Scholarship[" + mySRankInfo.Scholarship +
                "], Score[" + mySRankInfo.Value1 + 
                "], Level[" + mySRankInfo.Value2 + "]." );
        }

        // Fills the same widgets as CreateItemTemplate, but the number comes straight from myRank,
        // the merged-list position.
        if ( myRank <= 0 )
        {
            PeldevioDebug.Warning( LOG_SCOPE, "myRank <= 0" );
        }

        // 取得排名
        long _MyRank = (long)myRank;

        if ( Clone == null )
        {
            PeldevioDebug.Error( LOG_SCOPE, " CreateItemTemplate, Clone == null" );
            return;
        }
        NGUITools.SetActive( Clone, true );

        // Scholarship
        EntityLibrary.Scholarship _Scholarship = EntityLibrary.TableManager.GetScholarship( mySRankInfo.Scholarship );
        if ( _Scholarship == null )
        {
            PeldevioDebug.Error( LOG_SCOPE, " CreateItemTemplate, scholarship[" + mySRankInfo.Scholarship + "] == null " );            
        }

        // UILabel
        UILabel[] _UILabels = Clone.GetComponentsInChildren< UILabel >();
        foreach ( var _UILabel in _UILabels )
        {
            if ( _UILabel.name.Equals( "OrderLabel" ) )
            {
                if ( _MyRank > 0 && _MyRank < 9999 )
                {
                    _UILabel.text = _MyRank.ToString();
                }
                else
                {
                    _UILabel.text = "9999+";
                }
            }
            else if ( _UILabel.name.Equals( "ClassNameInfoLabel" ) )
            {
                _UILabel.text = StringTranslator.GetText( "SCHOLARSHIP_1" );
            }
            else if ( _UILabel.name.Equals( "LVInfoLabel" ) )
            {
                _UILabel.text = mySRankInfo.Value2.ToString();
            }
            else if ( _UILabel.name.Equals( "NameInfoLabel" ) )
            {
                _UILabel.text = mySRankInfo.Name;
            }
            else if ( _UILabel.name.Equals( "FractionLabel" ) )
            {
                _UILabel.text = mySRankInfo.Value1.ToString();
            }
            else if ( _UILabel.name.Equals( "ScholarshipLabel" ) )
            {
                _UILabel.text = _Scholarship != null ? _Scholarship.Text : string.Empty;
            }
        }

        // UISprite
        UISprite[] _UISprites = Clone.GetComponentsInChildren< UISprite >();
        foreach ( var _UISprite in _UISprites )
        {	
            if ( _UISprite.name.Equals( "OrderIcon" ) )
            {
                if ( _MyRank > 0 && _MyRank < 11 )
                {
                    _UISprite.spriteName = "BADGE_" + _MyRank.ToString();
                }
                else
                {
                    _UISprite.spriteName = "BADGE_11";
                }
            }
            else if ( _UISprite.name.Equals( "ScholarshipIcon" ) )
            {
                // 名譽等級
                if ( m_ShowLog )
                {
                    PeldevioDebug.Log( LOG_SCOPE, " CreateItemTemplate, Scholarship:" + mySRankInfo.Scholarship );
                }

                _UISprite.spriteName = (_Scholarship != null) ? _Scholarship.Icon : "IC_Degree00";
            }
            else if ( _UISprite.name.Equals( "FractionIcon" ) )
            {
                // 排行榜皇冠
                if ( _MyRank > 0 && _MyRank < 4 )
                {
                    _UISprite.spriteName = "CROWN_" + _MyRank.ToString();
                    NGUITools.SetActive( _UISprite.gameObject, true );
                }
                else
                {
                    NGUITools.SetActive( _UISprite.gameObject, false );
                }
            }
            else if ( _UISprite.name.Equals( "MasterIcon" ) )
            {
                // 達人
                if ( _MyRank > 0 &&
                    mySRankInfo.Name.Equals( PlayerName ) &&
                    _MyRank < 11 )
                {
                    NGUITools.SetActive( _UISprite.gameObject, true );
                }
                else
                {
                    NGUITools.SetActive( _UISprite.gameObject, false );
                }
            }
        }
    }
    #endregion

    #region SRankRemainingTime
    /// <summary>
    /// 生成剩餘時間
    /// </summary>
    private void CreateRemainingUI()
    {
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " CreateRemainingUI" );
        }

        // 取得倒數時間
        System.TimeSpan _RemainingTime = GetRemainingTime( System.DayOfWeek.Monday );

        string _Text = string.Empty;
        // The largest whole unit is chosen. 3 d 9 h shows "3 days" and 5 h 40 m shows "5 hours".
        // Under one minute leaves the text empty.
        if ( _RemainingTime.Days >= 1 )
        {
            // 日
            if ( m_ShowLog )
            {
                PeldevioDebug.Log( LOG_SCOPE, "Days:" + _RemainingTime.Days );
            }

            int _Day = (int)_RemainingTime.TotalDays;
            _Text = StringTranslator.GetText( "TOP_REMAINING_TIME" ) + " " + _Day.ToString() + " " + StringTranslator.GetText( "DAYS" );
        }
        else if ( _RemainingTime.TotalHours >= 1 )
        {
            // 小時
            if ( m_ShowLog )
            {
                PeldevioDebug.Log( LOG_SCOPE, "TotalHours:" + _RemainingTime.TotalHours );
            }

            int _Hour = (int)_RemainingTime.TotalHours;
            _Text = StringTranslator.GetText( "TOP_REMAINING_TIME" ) + " " + _Hour.ToString() + " " + StringTranslator.GetText( "HOURS" );
        }
        else if ( _RemainingTime.TotalMinutes >= 1 )
        {
            // 分
            if ( m_ShowLog )
            {
                PeldevioDebug.Log( LOG_SCOPE, "TotalMinutes:" + _RemainingTime.TotalMinutes );
            }

            int _Minutes = (int)_RemainingTime.TotalMinutes;
            _Text = StringTranslator.GetText( "TOP_REMAINING_TIME" ) + " " + _Minutes.ToString() + " " + StringTranslator.GetText( "MINUTES" );
        }
        
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " CreateRemainingUI, _Text:" + _Text );
        }

        // The label comes from the RemainingTimerLabel lookup in Update. That lookup is separate
        // from the grid lookup that gates this call.
        m_RemainingTimerUILabel.text = _Text;
    }

    /// <summary>
    /// 取得剩餘時間
    /// </summary>
    /// <param name="myDayOfWeek">星期幾</param>
    /// <returns></returns>
    private System.TimeSpan GetRemainingTime( System.DayOfWeek myDayOfWeek )
    {
        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " GetRemainingTimeDayOfWeek:" + myDayOfWeek.ToString() );
        }

        // 取得現在時間
        System.DateTime _NowDateTime = GetDateTime();

        // Days until the target weekday, kept within 1 to 7. Example: Thursday (4) to Monday (1)
        // gives 1 - 4 = -3, plus 7 = 4; on a Monday 0 becomes 7, the next Monday.
        int _Days = (int)myDayOfWeek - (int)_NowDateTime.DayOfWeek;
        if ( _Days <= 0 )
        {
            _Days += 7;
        }

        if ( m_ShowLog )
        {
            PeldevioDebug.Log( LOG_SCOPE, " GetRemainingTime_NowDateTime.DayOfWeek:" + _NowDateTime.DayOfWeek + 
                " - DayOfWeek:" + myDayOfWeek + 
                " = " + _Days );
        }

        // 計算星期幾的時間
        System.DateTime _MyDateTime = _NowDateTime.AddDays( (double)_Days );
        // Truncated to midnight, so at Thursday 15:00 the span is 3 d 9 h.
        _MyDateTime = new System.DateTime( _MyDateTime.Year, _MyDateTime.Month, _MyDateTime.Day, 0, 0, 0 );

        // 計算剩餘時間
        System.TimeSpan _LeftTime = _MyDateTime - _NowDateTime;

        // The target is one to seven days ahead, truncated to midnight, so the span is greater
        // than zero and at most seven days.
        return _LeftTime;
    }

    /// <summary>
    /// 取得現在時間
    /// </summary>
    /// <returns>現在時間</returns>
    private System.DateTime GetDateTime()
    {
        // Every countdown uses this adjusted clock, shifted by the offset from SetTimeSpan.
        return System.DateTime.Now + m_TimeSpan;
    }
    #endregion
}
