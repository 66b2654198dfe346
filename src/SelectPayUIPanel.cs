/*
 * Drives the payment-method panel and sends purchases to the matching payment route. Once base
 * data is ready, Init builds the method list in PayStorage, lays out the slots and shows the
 * panel; Start has already subscribed to PayStorage clicks. A click turns the diamond package
 * chosen in the buy-diamond UI into a price and gem count and calls SendPayPackage. SendPayPackage
 * picks a route from the country, the login version and the chosen type. Cancelling or paying
 * hides the selection UI and reopens the buy-diamond UI.
 */
using UnityEngine;
using System;
using Peldevio;
using EntityLibrary;

public class SelectPayUIPanel : MonoBehaviour
{
    #region define
    const string LOG_SCOP = "SelectPayUIPanel";
    #endregion

    #region inspector
    static bool m_ShowLog = false;

    public PayStorage m_PayStorage;
    public UIPanel m_UIPanel;
    #endregion

    #region member
    bool m_bInit = false;

    #endregion

    #region button

    /// <summary>
    /// Returns to the buy-diamond screen without sending anything.
    /// </summary>
    public void OnClickCancelBtn()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickCancelBtn");
        }

        CommonUIManager.GetInstance().GetSelectPayUI().ShowUI(false);
        CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI();
    }

    #endregion

    #region utilize

    /// <summary>
    /// Starts a payment without asking for a method. Only the AlviRo channel in China does
    /// anything; Taiwan only logs a warning.
    /// </summary>
    public static void SendPayPackageDirectly(uint unPrice, uint unGem)
    {
        PeldevioDebug.Log(LOG_SCOP, "SendPayPackageDirectly: unPrice=" + unPrice + ", unGem=" + unGem);

        if (UserData.m_bDebugSkipPay)
        {
            PeldevioDebug.Log(LOG_SCOP, "SendPayPackageDirectly: m_bDebugSkipPay");
            return;
        }

        switch (Client.GetCountryVersion())
        {
            case Client.ECountryVersion.ECV_CHINA:
                {
                    switch (Client.GetLoginVersion())
                    {
						case ELoginVersion.ELV_ALVIRO:
							{
								//付款
								float ftMoney = (float)Math.Round((Double)(unPrice * 0.01f));
								// ftMoney is unPrice times 0.01, rounded to a whole number: 600
								// gives 6, and 1999 gives about 19.99, which rounds to 20. The
								// item name comes from the PAY_GEM_NAME text with the gem count
								// filled in.
								QuamezoPlugin.OpenAlviRoPay(ftMoney, StringTranslator.GetText("PAY_GEM_NAME", unGem.ToString()), string.Empty);
							}
							break;
					}
                }
                break;

            case Client.ECountryVersion.ECV_TAIWAN:
                {
                    PeldevioDebug.Warning(LOG_SCOP, "SendPayPackageDirectly, not support");
                }
                break;
        }
    }

    /// <summary>
    /// The caller names the payment type, and it must be one the current country and login version
    /// accept; any other type only logs an error.
    /// </summary>
    public static void SendPayPackage(PaySlot.EPayType ePayType, uint unPrice, uint unGem)
    {
        PeldevioDebug.Log(LOG_SCOP, "SendPayPackage: ePayType=" + ePayType + ", unPrice=" + unPrice + ", unGem=" + unGem);

        // With the debug flag set, the method returns before recording the type or showing the
        // wait UI.
        if (UserData.m_bDebugSkipPay)
        {
            PeldevioDebug.Log(LOG_SCOP, "SendPayPackage: m_bDebugSkipPay");
            return;
        }

        // The type is recorded before routing, so SelectPayUI.PayType holds it even when the
        // switch below ends in an error log.
        CommonUIManager.GetInstance().GetSelectPayUI().PayType = ePayType;

        switch (Client.GetCountryVersion())
        {
            case Client.ECountryVersion.ECV_CHINA:
                {
                    switch (Client.GetLoginVersion())
                    {
                        // ELVCOOLGW goes through Town.RequestPayment with the price passed as is,
                        // not scaled and rounded as on the AlviRo route.
                        case ELoginVersion.ELVCOOLGW:
                            {
                                switch (ePayType)
                                {
                                    case PaySlot.EPayType.EPT_ALI:
                                        Game.GetInstance().GetGameClient().Town.RequestPayment(EPaymentMethod.EPM_ALIPAY, unPrice);
                                        break;
                                    case PaySlot.EPayType.EPT_UNION:
                                        Game.GetInstance().GetGameClient().Town.RequestPayment(EPaymentMethod.EPM_UNIONPAY, unPrice);
                                        break;
                                    default:
                                        PeldevioDebug.Error(LOG_SCOP, "SendPayPackage: ePayType=" + ePayType);
                                        break;
                                }
                            }
                            break;
						case ELoginVersion.ELV_ALVIRO:
							{
								switch (ePayType)
								{
									case PaySlot.EPayType.EPT_ALVIRO:
										//付款
										float ftMoney = (float)Math.Round((Double)(unPrice * 0.01f));
										QuamezoPlugin.OpenAlviRoPay(ftMoney, StringTranslator.GetText("PAY_GEM_NAME", unGem.ToString()), string.Empty);
										break;
									default:
										PeldevioDebug.Error(LOG_SCOP, "SendPayPackage: ePayType=" + ePayType);
										break;
								}
							}
							break;
					}
                }
                break;

            case Client.ECountryVersion.ECV_TAIWAN:
                {
                    switch (ePayType)
                    {
                        case PaySlot.EPayType.EPT_TW:
                            PeldevioDebug.Warning(LOG_SCOP, "SendPayPackage, ePayType=" + ePayType);
                            break;
                        default:
                            PeldevioDebug.Error(LOG_SCOP, "SendPayPackage: ePayType=" + ePayType);
                            break;
                    }
                }
                break;
        }

        // The wait UI, when it exists, is shown on every path past the debug check, including the
        // error and Taiwan warning paths.
        if (CommonUIManager.GetInstance().GetWaitUI() != null)
        {
            CommonUIManager.GetInstance().GetWaitUI().ShowUI();
        }
    }
    #endregion

    #region 欲執行的程式從這裡開始

    // Use this for initialization
    void Start()
    {
		if (_CheckArgument() == false)
		{
			return;
		}

		Register();
	}

	void OnDestroy()
	{
		UnRegister();
	}

	private bool _CheckArgument()
	{
		if (m_PayStorage == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_PayStorage null.");
			return false;
		}

		if (m_UIPanel == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_UIPanel null.");
			return false;
		}

		return true;
	}

    #endregion

	#region update

	// Update is called once per frame
	void Update()
	{
		// Init waits for base data, and Init itself may return early while a level loads. m_bInit
		// is set only when Init completes, so both checks repeat every frame until then.
		if ( m_bInit == false )
		{
			if (BaseDataManager.GetInstance().GetReadyToUse() == false)
			{
				return;
			}

			Init();
			return;
		}
	}

	#endregion

	#region register and other

	void Register()
	{
        m_PayStorage.OnSendClickSelectBtn += new PayStorage.SendClickSelectBtn(OnReceiveClickSelectBtn);
	}

	void UnRegister()
	{
        // Removing a newly built delegate works because delegates compare by target and method, so
        // this detaches the one added in Register.
        m_PayStorage.OnSendClickSelectBtn -= new PayStorage.SendClickSelectBtn(OnReceiveClickSelectBtn);
	}

	#endregion

	#region Init

	void Init()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "Init");
        }

		//這裡很重要,如果再載入地圖中的話,會禁止Game.GetPlayer()，那會卡住
		if (Application.isLoadingLevel)
		{
			return;
		}

        // InitPayList appends, so it must run only once; setting m_bInit below keeps this block
        // from running again.
        m_PayStorage.InitPayList();
        
        m_PayStorage.UpdatePay();

		UI.UIManager.ShowUIPanel(m_UIPanel.gameObject, true);
		m_bInit = true;
    }

    void OnReceiveClickSelectBtn(PaySlot.EPayType eType)
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnReceiveClickAttackBtn: start");
        }

        int _nDiamondID = CommonUIManager.GetInstance().GetBuyDiamondUI().BuyDiamondID;

        // A BuyDiamondID of -1 stops the purchase with an error log. Any other value is cast to
        // uint and looked up in the GemPrice table.
        if (_nDiamondID == -1)
        {
            PeldevioDebug.Error(LOG_SCOP, "OnReceiveClickSelectBtn. _nDiamondID error.");
            return;
        }

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnReceiveClickAttackBtn: RequestPayment eType=" + eType + ", _nDiamondID=" + _nDiamondID);
        }

        GemPrice _Data = TableManager.GetGemPrice((uint)_nDiamondID);
        if (_Data == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "OnReceiveClickSelectBtn: _Data is null");
            return;
        }

        // The table row's Price and Gem feed SendPayPackage. After sending, the selection UI
        // closes and the buy-diamond UI reopens, the same as on cancel.
        SendPayPackage(eType, _Data.Price, _Data.Gem);

        CommonUIManager.GetInstance().GetSelectPayUI().ShowUI(false);
        CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI();
    }

    #endregion

}
