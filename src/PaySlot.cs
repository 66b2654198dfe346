/*
 * A single toggle in the payment-method grid: it shows the icon for one payment type or hides
 * itself, and it reports clicks. UpdatePay stores the type and picks a sprite name through
 * _GetPayIcon. OnClickSelectBtn later passes that stored type to whoever subscribed to
 * OnSendClickSelectBtn.
 */
using UnityEngine;
using Peldevio;
using EntityLibrary;

public class PaySlot : UIToggle
{
    public const int MAX_PAY_TYPE_NUM = 8;

    private const string LOG_SCOPE = "PayStorage";

    public enum EPayType
    {
        EPT_ALI,        // 支付寶
        EPT_UNION,      // 中國銀聯快捷支付
        EPT_TW,         // 臺灣BC卡
        EPT_ALVIRO,   // 當樂

        /// <summary>
        /// EPT_MAX is not a payment method; UpdatePay treats it as the signal to hide the slot.
        /// </summary>
        EPT_MAX,
    };

    public delegate void SendClickSelectBtn(EPayType eType);
    public SendClickSelectBtn OnSendClickSelectBtn;

    // inspector
    public int m_Slot = 0;
    public UISprite m_PayIcon = null;
    public UIButton m_SelectBtn = null;

    // member
    private EPayType m_eType;

    static bool m_ShowLog = false;

    // Use this for initialization
    private void Start()
    {
        if (_CheckArgument() == false)
        {
            return;
        }
    }

    private bool _CheckArgument()
    {
        if (m_PayIcon == null)
        {
            PeldevioDebug.Error(LOG_SCOPE, "_CheckArgument. m_PayIcon null.");
            return false;
        }

        return true;
    }

    private void _HideChild()
    {
        if (m_ShowLog)
        {
            EditorLog.Log(LOG_SCOPE, "_HideChild, m_Slot=" + m_Slot);
        }

        if (m_PayIcon != null)
            m_PayIcon.gameObject.SetActive(false);
        if (m_SelectBtn != null)
            m_SelectBtn.gameObject.SetActive(false);
    }

    public void UpdatePay(EPayType eType)
    {
        if (m_ShowLog)
        {
            EditorLog.Log(LOG_SCOPE, "UpdatePay, m_Slot=" + m_Slot + ", eType=" + eType);
        }

        m_eType = eType;
        // Example: UpdatePay(EPT_UNION) activates the slot and sets the sprite to UnionPay.
        // UpdatePay(EPT_MAX) deactivates the whole slot object and leaves the icon untouched.
        if (eType == EPayType.EPT_MAX)
        {
            // hide
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);

            m_PayIcon.spriteName = _GetPayIcon(eType); 
        }
    }

    /// <summary>
    /// Any value without a case, EPT_MAX included, logs an error and yields an empty sprite name.
    /// </summary>
    public static string _GetPayIcon(EPayType eType)
    {
        switch (eType)
        {
            case EPayType.EPT_ALI:
                return "AliPay";
            case EPayType.EPT_UNION:
                return "UnionPay";
            case EPayType.EPT_TW:
                return "bc008";
			case EPayType.EPT_ALVIRO:
				return "AlviRoIcon";
            default:
                PeldevioDebug.Error(LOG_SCOPE, "_GetPayIcon. m_PayIcon null.");
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Sends the type from the last UpdatePay call; before any call it is the enum default,
    /// EPT_ALI. With no subscriber, the click does nothing.
    /// </summary>
    public void OnClickSelectBtn()
    {
        if (m_ShowLog)
        {
            EditorLog.Log(LOG_SCOPE, "OnClickSelectBtn, m_Slot=" + m_Slot + ", m_eType=" + m_eType);
        }

        // send to UI
        if (OnSendClickSelectBtn != null)
        {
            OnSendClickSelectBtn(m_eType);
        }
    }
}
