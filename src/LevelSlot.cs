/*
 * Displays one level entry in the level storage grid. UpdateSlot either deactivates the whole slot
 * or writes a level number, energy cost and state sprites from an item record, and stores the
 * level and index it derives from that record. OnClickSelectBtn later raises OnSendClickSelectBtn
 * with those stored values, so a click reports whatever record was last shown, or -1 and -1 if
 * none was. Start only logs missing widget references; UpdateSlot does not repeat those null
 * checks.
 */
using UnityEngine;
using Peldevio;

/// <summary>
/// LevelStorage 中的格子物件
/// </summary>
public class LevelSlot : UIToggle
{
	const string LOG_SCOPE="LevelStorage";
	private static bool m_ShowLog = false;       //是否要輸出除錯訊息

	/// <summary>
	/// 發送點選選擇按鈕的事件
	/// </summary>
	public delegate void SendClickSelectBtn(int nLevel, int nIndex);
	/// <summary>
	/// LevelStorage subscribes to this on each slot it instantiates. When nothing is subscribed,
	/// OnClickSelectBtn does nothing.
	/// </summary>
	public SendClickSelectBtn OnSendClickSelectBtn;

	/// <summary>
	/// 背景圖片物件
	/// </summary>
	public UISprite m_BGSprite;

	/// <summary>
	/// 體力物件
	/// </summary>
	public UILabel m_EnergyLabel;

	/// <summary>
	/// 關卡名稱物件
	/// </summary>
	public UILabel m_LevelNameLabel;

	/// <summary>
	/// 推剩餘時間物件
	/// </summary>
	public UILabel m_TimeLabel;

	/// <summary>
	/// 狀態圖片物件
	/// </summary>
	public UISprite m_StatusSprite;

	/// <summary>
	/// 選擇按鈕物件
	/// </summary>
	public UIButton m_SelectBtn;

    /// <summary>
    /// 第幾關
    /// </summary>
    public int m_nLevel = -1;

    /// <summary>
    /// 該關卡的索引值
    /// </summary>
    public int m_nIndex = -1;

	/// <summary>
	/// Mono呼叫的 Start 函數
	/// </summary>
	void Start()
	{
		// A failed check only logs an error: nothing is disabled, and later calls go ahead as
		// usual.
		if ( !_CheckArgument() )
		{
			return;
		}
	}

	/// <summary>
	/// 檢查參數的正確性
	/// </summary>
	/// <returns>正確就回傳true，失敗則回傳false</returns>
	bool _CheckArgument()
	{
		// The checks stop at the first missing reference, so each call logs only one error even
		// when several references are unassigned.
		if ( m_BGSprite == null )
		{
			PeldevioDebug.Error(LOG_SCOPE, "_CheckArgument. m_BGSprite null.");
			return false;
		}

		if ( m_EnergyLabel == null )
		{
			PeldevioDebug.Error(LOG_SCOPE, "_CheckArgument. m_EnergyLabel null.");
			return false;
		}

		if ( m_LevelNameLabel == null )
		{
			PeldevioDebug.Error(LOG_SCOPE, "_CheckArgument. m_LevelNameLabel null.");
			return false;
		}
		
		if ( m_TimeLabel == null )
		{
			PeldevioDebug.Error(LOG_SCOPE, "_CheckArgument. m_TimeLabel null.");
			return false;
		}
		
		if ( m_StatusSprite == null )
		{
			PeldevioDebug.Error(LOG_SCOPE, "_CheckArgument. m_StatusSprite null.");
			return false;
		}

		if ( m_SelectBtn == null )
		{
			PeldevioDebug.Error(LOG_SCOPE, "_CheckArgument. m_SelectBtn null.");
			return false;
		}

		return true;
	}

	/// <summary>
	/// 隱藏底下的物件
	/// </summary>
	void _HideChild()
	{
		if ( m_ShowLog )
		{
			EditorLog.Log(LOG_SCOPE, "_HideChild, m_nLevel=" + m_nLevel);
		}

		//體力暫時隱藏
		if ( m_EnergyLabel != null )
		{
			// Only these two child widgets are hidden; the slot object itself stays active.
			m_EnergyLabel.gameObject.SetActive(false);
		}

		//選擇按鈕暫時隱藏
		if ( m_SelectBtn != null )
		{
			m_SelectBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 更新關卡儲存格子
	/// </summary>
	/// <param name="bShow">要顯示還是要隱藏，true=要顯示，false=要隱藏</param>
	/// <param name="_ItemData">要顯示的格子資料</param>
	public void UpdateSlot(bool bShow, LevelSelect.ItemTemplateParameter _ItemData)
	{
		if ( false == bShow )
		{
			if ( m_ShowLog )
			{
				EditorLog.Log(LOG_SCOPE, "UpdateSlot: hide, m_nLevel="+m_nLevel+", m_nIndex="+m_nIndex);
			}
			// Hiding disables the whole slot object, including its button, and leaves m_nLevel and
			// m_nIndex at their previous values.
			gameObject.SetActive(false);
			return;
		}

		//代表整個格子的面積確保在前景
		gameObject.SetActive(true);

		// The slot is already active at this point, so null data leaves it visible with whatever
		// text and sprites it showed before.
		if ( _ItemData == null )
		{
			PeldevioDebug.Error(LOG_SCOPE, "UpdateSlot, _ItemData == null");
			return;
		}

		// Only the last decimal digit of MapID is kept: MapID 13 gives level 3, and so does MapID
		// 23.
		m_nLevel = ( (int)_ItemData.MapID ) % 10;
		m_nIndex = (int)_ItemData.LevelID;

		if ( m_ShowLog )
		{
			EditorLog.Log(LOG_SCOPE, "UpdateSlot, m_nLevel="+m_nLevel+", m_nIndex="+m_nIndex+
			              ", bShow="+bShow+", LevelName="+_ItemData.LevelName+
			              ", Energy="+_ItemData.Energy+", LevelState="+_ItemData.LevelState);
		}

		//計算過關的關卡名稱
		int nLevelName;
		// Worked example: level 3 with LevelID 4 gives (3-1)*10+4 = 24.
		nLevelName = (m_nLevel-1)*10 + (m_nIndex);

        m_LevelNameLabel.text = nLevelName.ToString();

		//關卡的體力數量
		if ( _ItemData.Energy.Equals(0u) )
		{
			m_EnergyLabel.text = string.Empty;
		}
		else
		{
			m_EnergyLabel.text = _ItemData.Energy.ToString();
		}

		//體力回復時間
		m_TimeLabel.text = string.Empty;

		switch ( _ItemData.LevelState )
		{
		case LevelSelect.ELevelStateType.ELST_CLEAR:		//過關
			m_StatusSprite.spriteName = "BG_CLEAR";
			m_BGSprite.spriteName = "關卡選擇_紅";
			break;
		case LevelSelect.ELevelStateType.ELST_LOCK:		//上鎖關卡
			m_StatusSprite.spriteName = "BG_LOCK";
			m_BGSprite.spriteName = "關卡選擇_灰";
			break;
		case LevelSelect.ELevelStateType.ELST_NEW:		//還未過關
			m_StatusSprite.spriteName = "BG_NEW";
			m_BGSprite.spriteName = "關卡選擇_紅";
			break;
		// An unknown state is logged, and both sprites keep their previous names.
		default:
			PeldevioDebug.Error(LOG_SCOPE, "UpdateSlot, LevelState =" + _ItemData.LevelState);
			break;
		}
	}

	/// <summary>
	/// 當按下選擇按鈕時
	/// </summary>
	public void OnClickSelectBtn()
	{
		if ( m_ShowLog )
		{
			EditorLog.Log(LOG_SCOPE, "OnClickSelectBtn, m_nLevel="+m_nLevel+", m_nIndex="+m_nIndex);
		}

		// Sends the level and index derived in UpdateSlot, not the raw MapID and LevelID.
		if ( OnSendClickSelectBtn != null )
		{
			OnSendClickSelectBtn( m_nLevel, m_nIndex );
		}
	}
}
