/*
 * Owns the payment-selection window's root object and records the payment type last sent. Update
 * keeps calling Init until the prefab has been opened through Game.OpenUIAtMain. The window starts
 * hidden, ShowUI toggles it, and OnDestroy closes it through Game.CloseUI.
 */
using UnityEngine;
using EntityLibrary;
using Peldevio;

public class SelectPayUI : MonoBehaviour
{
	private const string LOG_SCOP = "SelectPayUI";

	bool m_bInit = false;

	private GameObject m_MainUIGameObject = null;
    private PaySlot.EPayType m_ePayType = PaySlot.EPayType.EPT_MAX;

	private string m_sMainUIPrefabID = "SelectPayUIPrefab";

    #region properties

    public void ShowUI(bool bShow)
    {
        if (null != m_MainUIGameObject)
        {
            m_MainUIGameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Written by SelectPayUIPanel.SendPayPackage before a payment is routed; it starts as EPT_MAX.
    /// </summary>
    public PaySlot.EPayType PayType
    {
        get
        {
            return m_ePayType;
        }
        set
        {
            m_ePayType = value;
        }
    }

    #endregion

    #region 欲執行的程式從這裡開始

    void Awake()
	{
        PeldevioDebug.Log(LOG_SCOP, "Awake");
	}

	// Use this for initialization
	void Start()
	{
		// Clears any window left from before; on a fresh component the field is still null, so
		// nothing happens.
		if (m_MainUIGameObject)
		{
			GameObject.Destroy(m_MainUIGameObject);
		}

		Register();
	}

	void OnDestroy()
	{
		//如果之前初始化有開過場景就要關掉.
		if (m_MainUIGameObject)
		{
			Game.CloseUI(m_MainUIGameObject);
		}

		UnRegister();
	}

	#endregion

	#region update

	// Update is called once per frame
	void Update()
	{
		if (m_bInit == false)
		{
			Init();
			return;
		}
    }

	#endregion

	#region register and other

	void Register()
	{
	}

	void UnRegister()
	{
	}

    #endregion

    #region Init

    void Init()
    {
        PeldevioDebug.Log(LOG_SCOP, "Init");

        //這裡很重要,如果再載入地圖中的話,會禁止Game.GetPlayer()，那會卡住
        if (Application.isLoadingLevel)
        {
            return;
        }

        // Opens the prefab only once. If opening fails, m_bInit stays false and the next frame
        // tries again.
        if (m_MainUIGameObject == null)
        {
            m_MainUIGameObject = Game.OpenUIAtMain(m_sMainUIPrefabID, true);

            if (m_MainUIGameObject == null)
            {
                PeldevioDebug.Log(LOG_SCOP, "Init, m_MainUIGameObject is null");
                return;
            }

			m_MainUIGameObject.SetActive(false);
		}

		m_bInit = true;
    }

    #endregion

    #region OnGUI

    void OnGUI()
    {
    }
	#endregion
}
