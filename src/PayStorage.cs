/*
 * Builds and lays out the grid of PaySlot children and relays their clicks. InitPayList fills
 * m_PayList with the payment types allowed for the client's country and login version. UpdatePay
 * sizes the grid to that list, places or creates slots through RepositionPaySlot, and assigns one
 * type per slot. Each slot it creates is wired to OnReceiveClickSelectBtn, which forwards the
 * chosen type to this component's own subscribers. Setting m_RepositionNow makes Update lay the
 * grid out again on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldevio;

public class PayStorage : MonoBehaviour
{
    static bool m_ShowLog = false;
    private const string LOG_SCOP = "PayStorage";

    public delegate void SendClickSelectBtn(PaySlot.EPayType eType);
    public SendClickSelectBtn OnSendClickSelectBtn;

    // Inspector
    public PaySlot m_PaySlotTemplate = null;
    public bool m_RepositionNow = false;
    public bool m_CheckMulti = false;
    public GameObject m_OpenTweenTarget = null;
    public GameObject m_CloseTweenTarget = null;
    public GameObject m_OpenTweenTargetAddOpenTweenTarget = null;
    public int m_OpenTweenTargetAddOpenTweenTargetGroup = 0;
    public GameObject m_AddBeginButton = null;

    public int m_MaxItemCount = PaySlot.MAX_PAY_TYPE_NUM;
    public int m_MaxRows = 4;
    public int m_MaxColumns = 2;
    public int m_Spacing = 128;
    public int m_Padding = 10;

    public int m_CurrentCheckedSlot = 99;
    private List<PaySlot.EPayType> m_PayList = new List<PaySlot.EPayType>();

    /// <summary>
    /// Appends to m_PayList without clearing it, so every call adds the types again. China with
    /// login ELVCOOLGW gets Ali and Union, China with ELV_ALVIRO gets AlviRo, and Taiwan gets the
    /// BC card type. Any other combination leaves the list unchanged.
    /// </summary>
    public void InitPayList()
    {
        switch (Client.GetCountryVersion())
        {
            case Client.ECountryVersion.ECV_CHINA:
                {
                    switch (Client.GetLoginVersion())
                    {
                        case ELoginVersion.ELVCOOLGW:
                            {
                                m_PayList.Add(PaySlot.EPayType.EPT_ALI);
                                m_PayList.Add(PaySlot.EPayType.EPT_UNION);
                            }
                            break;
                        case ELoginVersion.ELV_ALVIRO:
                            {
								m_PayList.Add(PaySlot.EPayType.EPT_ALVIRO);
                            }
                            break;
                    }
                }
                break;
            case Client.ECountryVersion.ECV_TAIWAN:
                {
                    m_PayList.Add(PaySlot.EPayType.EPT_TW);
                }
                break;
        }
    }

    public void UpdatePay()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "Register");
        }

        // The item count follows the list, so the layout below places exactly as many slots as
        // there are payment types, and at least one.
        m_MaxItemCount = m_PayList.Count;

        RepositionPaySlot();

        PaySlot[] _PaySlots = this.GetComponentsInChildren<PaySlot>();
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "UpdatePay: _PaySlots.Length=" + _PaySlots.Length);
        }

        if (_PaySlots.Length == 0)
        {
            return;
        }

        // Slots are taken in GetComponentsInChildren order, and slot i receives m_PayList[i].
        for (int i = 0; i < m_PayList.Count; ++i)
        {
            _PaySlots[i].UpdatePay(m_PayList[i]);
        }

        // Positions from the list length up to MAX_PAY_TYPE_NUM are given EPT_MAX, so those slots
        // hide themselves.
        for (int i = m_MaxItemCount; i < PaySlot.MAX_PAY_TYPE_NUM; ++i)
        {
            _PaySlots[i].UpdatePay(PaySlot.EPayType.EPT_MAX);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (_CheckArgument() == false)
        {
            return;
        }
        Reposition();
    }

    /// <summary>
    /// Destroys every PaySlot child. Unity's Destroy takes effect at the end of the frame, so
    /// lookups made later in the same frame still find these slots.
    /// </summary>
    void OnLeave()
    {
        PaySlot[] _PaySlots = this.GetComponentsInChildren<PaySlot>();
        for (int i = 0; i < _PaySlots.Length; ++i)
        {
            GameObject _GameObject = _PaySlots[i].gameObject;
            Destroy(_GameObject);
        }

    }

    private bool _CheckArgument()
    {
        if (m_PaySlotTemplate == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_PaySlotTemplate null.");
            return false;
        }

        return true;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_RepositionNow == true)
        {
            m_RepositionNow = false;
            Reposition();
        }
    }

    private void Reposition()
    {
        if (m_PaySlotTemplate != null)
        {
            RepositionPaySlot();
        }
    }

    private void _ClearChild()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_ClearChild: start");
        }

        Transform _Trans = this.gameObject.transform;
        foreach (Transform _Transform in _Trans)
        {
            _Transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Walks the grid row by row, reusing existing PaySlot children by index and cloning
    /// m_PaySlotTemplate when it runs out. New clones subscribe this component to their click event
    /// and get their slot number; reused ones keep what they had. The counter is tested only after
    /// a slot is placed, so at least one slot is placed even when m_MaxItemCount is zero. At most
    /// m_MaxRows times m_MaxColumns slots are placed.
    /// </summary>
    private void RepositionPaySlot()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "RepositionPaySlot: start");
        }

        PaySlot[] _PaySlots = this.GetComponentsInChildren<PaySlot>();
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "RepositionPaySlot: _PaySlots.Length=" + _PaySlots.Length);
        }

        int _iCounter = 0;
        Bounds _ItemBounds = new Bounds();

        for (int i = 0; i < m_MaxRows; i++)
        {
            for (int j = 0; j < m_MaxColumns; j++)
            {
                GameObject _Parent;
                if (_PaySlots.Length > _iCounter)
                {
                    _Parent = _PaySlots[_iCounter].gameObject;
                    _Parent.name = _iCounter.ToString();
                }
                else
                {
                    _Parent = NGUITools.AddChild(this.gameObject, m_PaySlotTemplate.gameObject);
                    PaySlot _PaySlot = _Parent.GetComponent<PaySlot>();
                    if (_PaySlot != null)
                    {
                        _PaySlot.OnSendClickSelectBtn += new PaySlot.SendClickSelectBtn(OnReceiveClickSelectBtn);
                        _PaySlot.m_Slot = _iCounter;
                    }
                    _Parent.name = _iCounter.ToString();
                }

                Transform _T = _Parent.transform;
                // Cell centre: with padding 10 and spacing 128, row 1 column 0 lands at x = 10 +
                // 0.5*128 = 74 and y = -10 - 1.5*128 = -202, so rows grow downward. The bounds
                // corner for that cell is x = 20 + 128 = 148 and y = -20 - 256 = -276.
                _T.localPosition = new Vector3(m_Padding + (j + 0.5f) * m_Spacing, -m_Padding - (i + 0.5f) * m_Spacing, 0.0f);
                _ItemBounds.Encapsulate(new Vector3(m_Padding * 2 + (j + 1) * m_Spacing, -m_Padding * 2 - (i + 1) * m_Spacing, 0.0f));

                if (++_iCounter >= m_MaxItemCount)
                {
                    if (m_ShowLog)
                    {
                        PeldevioDebug.Log(LOG_SCOP, "RepositionPaySlot: break");
                    }
                    return;
                }
            }
        }

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "RepositionPaySlot: start");
        }
    }

    void OnReceiveClickSelectBtn(PaySlot.EPayType eType)
    {
        if (m_ShowLog)
        {
            EditorLog.Log(LOG_SCOP, "OnReceiveClickAttackBtn: start");
        }

        if (OnSendClickSelectBtn != null)
        {
            OnSendClickSelectBtn(eType);
        }
    }
}
