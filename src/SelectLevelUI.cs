/*
 * Keeps one SelectLevelUI reachable through GetInstance, which looks up the object at path Main/UI
 * and uses the component there, adding one if needed. After start, Update calls Init every frame
 * until a frame arrives with no level loading; it then sets m_bInit and stops. m_bInit is public,
 * so setting it back to false runs the wait again.
 */
using UnityEngine;
using Peldevio;

/// <summary>
/// 選關卡ui
/// </summary>
public class SelectLevelUI : MonoBehaviour
{
	private const string LOG_SCOP = "SelectLevelUI";			//記得定義，用於log輸出

	#region InnerField
	public bool m_bInit = false;												//是否初始化
	private static SelectLevelUI m_Instance = null;												//SelectLevelUI繼承mono，所以生出靜態變數 -- 單例模式
    #endregion
    #region Method


	/// <summary>
	/// debug錯誤訊息使用
	/// </summary>
	private static bool m_bDebugLog = false;

	/// <summary>
    /// 取出單位的singleton實體
    /// </summary>
    /// <returns></returns>
    public static SelectLevelUI GetInstance()
    {
        if ( m_Instance != null )
        {
            return m_Instance;
        }

        //找名字
        GameObject _InstanceTarget = GameObject.Find("Main/UI");

        // When Main/UI is absent, null is returned and nothing is cached, so the next call
        // searches again.
        if (_InstanceTarget)
        {
            m_Instance = _InstanceTarget.GetComponent<SelectLevelUI>();

            if (m_Instance != null)
            {
                return m_Instance;
            }

            // Reached only when Main/UI has no SelectLevelUI; the component is added there and
            // cached.
            m_Instance = _InstanceTarget.AddComponent<SelectLevelUI>();

            if (m_Instance == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "GetInstance: m_Instance is null");
                return null;
            }
        }
        return m_Instance;
    }

    /// <summary>
    /// Mono呼叫的Awake函數
    /// </summary>
    private void Awake()
    {
        PeldevioDebug.Log(LOG_SCOP, "Awake");
    }

    /// <summary>
    /// Mono呼叫的Start函數
    /// </summary>
    void Start()
    {
        Register();
    }
    /// <summary>
    /// 當釋放此物件時要做的動作
    /// </summary>
    void OnDestroy()
    {
        UnRegister();
    }
    void Register()
    {
    }
    void UnRegister()
    {
    }
    /// <summary>
    /// Mono呼叫的Update函數
    /// </summary>
    void Update()
    {
	    if ( !m_bInit )
	    {
		    Init();
		    return;
	    }
    }

    private void Init()
    {
        PeldevioDebug.Log(LOG_SCOP, "Init");

        // While a level is loading, m_bInit stays false, so Init logs and is retried on the next
        // Update.
        if (Application.isLoadingLevel)
        {
            return;
        }

        m_bInit = true;
    }

	/// <summary>
	/// Mono呼叫的OnGUI函數
	/// </summary>
	void OnGUI()
	{
	}
	#endregion
}
