using System;
using System.Collections.Generic;
using UnityEngine;
using ClientComponents;
using EntityLibrary;

public sealed class MailUIManager
{
    const string m_strGridPath = "MailWindowRoot/PanelWindow/GridRoot/PanelClipView/MoveGrid";
    const string m_strTemplatePath = "MailTemplate";
    const string m_strCountPath = "MailWindowRoot/PanelWindow/CountRoot/CountLabel";
    const string m_strInfoLabel = "InformationRoot/InfoLabel";
    const string m_strMsgLabel = "MessageRoot/MessageLabel";
    const string m_strTimeLabel = "TimeRoot/TimeLabel";
    const string m_strIconSprite = "IconRoot/Icon";
    const string m_strSocietyLabelPath = "MailWindowRoot/PanelWindow/TabRoot/TabPanel/SocietyRoot/SocietyButton/CountRoot";
    const string m_strSystemLabelPath = "MailWindowRoot/PanelWindow/TabRoot/TabPanel/SystemRoot/SystemButton/CountRoot";
    const string GIFT_ICON_GEM = "IC_Gift03";

    List<GameObject> m_GridItemtList = new List<GameObject>();
    Dictionary<GameObject, UInt64> m_GridItemIDMap = new Dictionary<GameObject, UInt64>();
    ClientComponents.MailComponent m_MailComponent;
    UIScrollBar m_ScrollBar;

    enum EMailBoxType
    {
        EMBT_SYSTEM = 0,
        EMBT_SOCIETY,
    }

    EMailBoxType m_EMailBoxType = EMailBoxType.EMBT_SYSTEM;
    GameObject m_MailUIPrefab;
    UInt64 m_unGetID = 0;

    bool m_ShowLog = false;
    readonly string LOG_SCOPE = "MailUIManager";

    public MailUIManager()
    {
    }

    public void OnEnterStage()
    {
        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnEnter");

        m_MailComponent = Game.GetInstance().GetGameClient().GetClientComponent< ClientComponents.MailComponent >((int)ClientComponents.EClientComponentID.ECCID_MAIL);

        m_MailComponent.OnNotifyMailChange += OnMailChange;
        m_MailComponent.OnNotifyGiftChange += OnGiftChange;
        UIEventManager.OnClickEvent.GetEvent("TabPanel.SystemButton").OnEvent += new UIEvent.OnEventHandler(OnSystemButton);
        UIEventManager.OnClickEvent.GetEvent("TabPanel.SocietyButton").OnEvent += new UIEvent.OnEventHandler(OnSocietyButton);
        UIEventManager.OnClickEvent.GetEvent("PanelWindow.ReturnButton").OnEvent += new UIEvent.OnEventHandler(OnReturnButton);
        UIEventManager.OnClickEvent.GetEvent("PanelClipView.MailItem").OnEvent += new UIEvent.OnEventHandler(OnClickMailList);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.CancelButton").OnEvent += this._OnClickYNUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += this._OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += this._OnClickYNUINoButton; 
    }

    public void OnLeaveStage()
    {
        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnLeave");

        m_GridItemtList.Clear();
        m_GridItemIDMap.Clear();

        m_MailComponent.OnNotifyMailChange -= OnMailChange;
        m_MailComponent.OnNotifyGiftChange -= OnGiftChange;
        UIEventManager.OnClickEvent.GetEvent("TabPanel.SystemButton").OnEvent -= new UIEvent.OnEventHandler(OnSystemButton);
        UIEventManager.OnClickEvent.GetEvent("TabPanel.SocietyButton").OnEvent -= new UIEvent.OnEventHandler(OnSocietyButton);
        UIEventManager.OnClickEvent.GetEvent("PanelWindow.ReturnButton").OnEvent -= new UIEvent.OnEventHandler(OnReturnButton);
        UIEventManager.OnClickEvent.GetEvent("PanelClipView.MailItem").OnEvent -= new UIEvent.OnEventHandler(OnClickMailList);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.CancelButton").OnEvent -= this._OnClickYNUIBackButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= this._OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= this._OnClickYNUINoButton;
        CloseUI();
    }

    public void OnUpdate()
    {
    }

    public void TogglelUI( bool bShow )
    {
        if (IsActive() == bShow)
        {
            return;
        }

        m_EMailBoxType = EMailBoxType.EMBT_SYSTEM;

        if (m_MailUIPrefab == null)
        {
            m_MailUIPrefab = Game.OpenUI( "MailUIPrefab", false );
        }

        if ( bShow)
        {
            ShowUI();
        }

        else
        {
            HideUI();
        }
    }

    public bool IsActive()
    {
        if (null == m_MailUIPrefab)
        {
            return false;
        }

        return m_MailUIPrefab.activeInHierarchy;
    }

    void ShowUI()
    {
        if (m_MailUIPrefab == null)
        {
            return;
        }

        m_MailUIPrefab.SetActive( true );

        RefreshMailBox();
    }

    void HideUI()
    {
        if (m_MailUIPrefab == null)
        {
            return;
        }

        m_MailUIPrefab.SetActive( false );
    }

    void CloseUI()
    {
        if ( Game.CloseUI( m_MailUIPrefab ) )
        {
            m_MailUIPrefab = null;
        }
    }

    void RefreshMailBox()
    {
        ClearMailGrid();

        if (m_MailComponent == null)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, " RefreshMailBox: m_MailComponent is null" );
            return;
        }

        GameObject _GridObject = GameObject.Find(m_strGridPath);
        if (null == _GridObject)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, " RefreshMailBox: _GridObject is null" );
            return;
        }
        UIGrid _Grid = _GridObject.GetComponent<UIGrid>();
        if (null == _Grid)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, " RefreshMailBox: _Grid is null" );
            return;
        }

        GameObject _Template = GameObject.Find(m_strTemplatePath);
        if (null == _Template)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, " RefreshMailBox: _Template is null" );
            return;
        }

        if (EMailBoxType.EMBT_SYSTEM == m_EMailBoxType)
        {
            int _unMailIndex = 0;
            foreach (EntityLibrary.MailEntity _MEnt in m_MailComponent.MailEntityList())
            {
                GameObject CloneObj = NGUITools.AddChild(_GridObject, _Template);
                if (null == CloneObj)
                {
                    Peldevio.PeldevioDebug.Log(LOG_SCOPE, " RefreshMailBox: _Clone is null" );
                    return;
                }
                CloneObj.name = "MailItem";
                CloneObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                CloneObj.transform.localScale = new Vector3(1f, 1f, 1f);
                CloneObj.SetActive(true);

                _unMailIndex++;
                SetMailUIContent(CloneObj, _MEnt);

                m_GridItemtList.Add(CloneObj);
                m_GridItemIDMap[CloneObj] = _MEnt.ID.GetID();

                if (_unMailIndex >= TableManager.GetParameterData().MailBoxSize)
                {
                    break;
                }

                _MEnt.Unread = false;
                _MEnt.MakeClean();
            }

            UpdateCount( _unMailIndex, (int)TableManager.GetParameterData().MailBoxSize );
        }
        else if (EMailBoxType.EMBT_SOCIETY == m_EMailBoxType)
        {
            int _unGiftIndex = 0;
            foreach (EntityLibrary.MailGiftEntity _MGEnt in m_MailComponent.GiftEntityList())
            {
                GameObject CloneObj = NGUITools.AddChild(_GridObject, _Template);
                if (null == CloneObj)
                {
                    Peldevio.PeldevioDebug.Log(LOG_SCOPE, " RefreshMailBox: _Clone is null" );
                    return;
                }
                CloneObj.name = "MailItem";
                CloneObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                CloneObj.transform.localScale = new Vector3(1f, 1f, 1f);
                CloneObj.SetActive(true);
                SetMailUIContent(CloneObj, _MGEnt);

                m_GridItemtList.Add(CloneObj);
                m_GridItemIDMap[CloneObj] = _MGEnt.ID.GetID();

                _unGiftIndex++;
                if (_unGiftIndex >= TableManager.GetParameterData().GiftBoxSize)
                {
                    break;
                }
            }

            UpdateCount( _unGiftIndex, (int)TableManager.GetParameterData().GiftBoxSize );
        }

        _Grid.Reposition();
        UpdateMailBoxCounter();
    }

    void ClearMailGrid()
    {
        m_GridItemtList.Clear();
        m_GridItemIDMap.Clear();

        GameObject _GridObject = GameObject.Find(m_strGridPath);
        if (null == _GridObject)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, " ClearMailGrid: _GridObject is null" );
            return;
        }
        UIGrid _Grid = _GridObject.GetComponent<UIGrid>();
        if (null == _Grid)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, " ClearMailGrid: _Grid is null" );
            return;
        }

        while (_Grid.transform.childCount > 0)
        {
            GameObject ChildObj = _Grid.transform.GetChild(0).gameObject;
            NGUITools.Destroy(ChildObj);
        }

        _Grid.Reposition();
    }

    void UpdateCount( int nCount, int nMax )
    {
        GameObject _Counter = GameObject.Find(m_strCountPath);
        if (null == _Counter)
        {
            return;
        }

        UILabel _Label = _Counter.GetComponent<UILabel>();
        if (null == _Label)
        {
            return;
        }

        _Label.text = nCount.ToString() + "/" + nMax.ToString();
    }

    void UpdateMailBoxCounter()
    {
        GameObject _SystemCounterRootObj = GameObject.Find(m_strSystemLabelPath);
        if (null != _SystemCounterRootObj)
        {
            int _SystemNum = m_MailComponent.GetUnreadMailCount();
            if( _SystemNum > 0 )
            {
                NGUITools.SetActiveChildren(_SystemCounterRootObj, true);
                GameObject _SystemLabelObj = _SystemCounterRootObj.transform.FindChild( "CountLabel" ).gameObject;
                UILabel _SystenCountLabel = _SystemLabelObj.GetComponent<UILabel>();
                _SystenCountLabel.text = _SystemNum.ToString();
            }
            else
            {
                NGUITools.SetActiveChildren(_SystemCounterRootObj, false);
            }
        }

        GameObject _SocietyCounterRootObj = GameObject.Find( m_strSocietyLabelPath );
        if (null != _SocietyCounterRootObj)
        {
            int _SocietyNum = m_MailComponent.GetUnreadGiftCount();
            if (_SocietyNum > 0)
            {
                NGUITools.SetActiveChildren(_SocietyCounterRootObj, true);
                GameObject _SocietyLabelObj = _SocietyCounterRootObj.transform.FindChild("CountLabel").gameObject;
                UILabel _SocietyCountLabel = _SocietyLabelObj.GetComponent<UILabel>();
                _SocietyCountLabel.text = _SocietyNum.ToString();
            }
            else
            {
                NGUITools.SetActiveChildren(_SocietyCounterRootObj, false);
            }
        }
    }

    void SetMailUIContent(GameObject CloneObj, EntityLibrary.MailEntity MEnt)
    {
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "SetMailUIContent_Mail ");
        }

        GameObject _MsgObj = CloneObj.transform.FindChild( m_strMsgLabel ).gameObject;
        UILabel _MsgLabel = _MsgObj.GetComponent<UILabel>();

        if (null != _MsgLabel)
        {
            _MsgLabel.text = MEnt.Message;
        }

        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "SetMailUIContent_Mail : type=" + MEnt.Appendix + ", count=" + MEnt.Count);
        }

        string strInfo = "";
        string strIconName = "";
        if (MEnt.Appendix == ( uint )EntityLibrary.EMailAppendixType.EMAT_ITEM)
        {
            EntityLibrary.ItemTemplate _MailItemTemplate = EntityLibrary.TableManager.GetItemTemplate(MEnt.ItemID);
            if (null != _MailItemTemplate && MEnt.Count > 0)
            {
                strInfo = StringTranslator.GetText("MAIL_APPENDIX_ITEM", _MailItemTemplate.Name, MEnt.Count.ToString());
                strIconName = _MailItemTemplate.Icon;
            }
        }
        else if (MEnt.Appendix == ( uint )EntityLibrary.EMailAppendixType.EMAT_MONEY)
        {
            strInfo = StringTranslator.GetText("MAIL_APPENDIX_MONEY", MEnt.Count.ToString());
            strIconName = EntityLibrary.TableManager.GetParameterData().MoneyIcon;
        }
        else if (MEnt.Appendix == ( uint )EntityLibrary.EMailAppendixType.EMAT_ENERGY)
        {
            strInfo = StringTranslator.GetText("MAIL_APPENDIX_ENERGY", MEnt.Count.ToString());
            strIconName = EntityLibrary.TableManager.GetParameterData().EneryIcon;
        }
        else if (MEnt.Appendix == ( uint )EntityLibrary.EMailAppendixType.EMAT_GEM)
        {
            if (m_ShowLog)
            {
                Peldevio.PeldevioDebug.Log(LOG_SCOPE, "SetMailUIContent_Mail : gem, count=" + MEnt.Count);
            }

            strInfo = StringTranslator.GetText("MAIL_APPENDIX_GEM", MEnt.Count.ToString());
            strIconName = GIFT_ICON_GEM;
        }

        GameObject _InfoObj = CloneObj.transform.FindChild( m_strInfoLabel ).gameObject;
        UILabel _InfoLabel = _InfoObj.GetComponent<UILabel>();
        _InfoLabel.text = "Information";

        if (null != _InfoLabel)
        {
            _InfoLabel.text = strInfo;
        }

        GameObject _TimeObj = CloneObj.transform.FindChild( m_strTimeLabel ).gameObject;
        UILabel _TimeLabel = _TimeObj.GetComponent<UILabel>();

        if (null != _TimeLabel)
        {
            _TimeLabel.text = SocietyUITools.GetDurationString(MEnt.SendTime);
        }

        GameObject _IconObj = CloneObj.transform.FindChild( m_strIconSprite ).gameObject;
        UISprite _IconSprite = _IconObj.GetComponent<UISprite>();
        if (null != _IconSprite)
        {
            _IconSprite.spriteName = strIconName;
        }
    }

    void SetMailUIContent(GameObject CloneObj, EntityLibrary.MailGiftEntity MGEnt)
    {
        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "SetMailUIContent_Gift");
        }

        GameObject _MsgObj = CloneObj.transform.FindChild( m_strMsgLabel ).gameObject;
        UILabel _MsgLabel = _MsgObj.GetComponent<UILabel>();

        if (null != _MsgLabel)
        {
            _MsgLabel.text = StringTranslator.GetText("SEND_GIFT_TO_YOU", MGEnt.SenderName);
        }

        EntityLibrary.SocietyGift SGift = EntityLibrary.TableManager.GetSocietyGift(MGEnt.GiftID);
        if (SGift == null)
        {
            Peldevio.PeldevioDebug.Error(LOG_SCOPE, "SetMailUIContent GiftID[" + MGEnt.GiftID + "] is null");
            return;
        }

        if (m_ShowLog)
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "SetMailUIContent_Gift: type=" + SGift.Appendix + ", count=" + SGift.Parameter1);
        }

        string strInfo = "";
        string strIconName = "";
        if (SGift.Appendix == (uint)EntityLibrary.EMailAppendixType.EMAT_ITEM)
        {
            EntityLibrary.ItemTemplate ItemTemplate = EntityLibrary.TableManager.GetItemTemplate(SGift.Parameter1);
            if (ItemTemplate != null && SGift.Parameter2 > 0)
            {
                strInfo = StringTranslator.GetText("MAIL_APPENDIX_ITEM", ItemTemplate.Name, SGift.Parameter2.ToString());
                strIconName = ItemTemplate.Icon;
            }
        }
        else if (SGift.Appendix == (uint)EntityLibrary.EMailAppendixType.EMAT_MONEY)
        {
            strInfo = StringTranslator.GetText("MAIL_APPENDIX_MONEY", SGift.Parameter1.ToString());
            strIconName = EntityLibrary.TableManager.GetParameterData().MoneyIcon;
        }
        else if (SGift.Appendix == (uint)EntityLibrary.EMailAppendixType.EMAT_ENERGY)
        {
            strInfo = StringTranslator.GetText("MAIL_APPENDIX_ENERGY", SGift.Parameter1.ToString());
            strIconName = EntityLibrary.TableManager.GetParameterData().EneryIcon;
        }
        else if (SGift.Appendix == (uint)EntityLibrary.EMailAppendixType.EMAT_GEM)
        {
            if (m_ShowLog)
            {
                Peldevio.PeldevioDebug.Log(LOG_SCOPE, "SetMailUIContent_Gift: gem, count=" + SGift.Parameter1);
            }

            strInfo = StringTranslator.GetText("MAIL_APPENDIX_GEM", SGift.Parameter1.ToString());
            strIconName = GIFT_ICON_GEM;
        }

        GameObject _InfoObj = CloneObj.transform.FindChild( m_strInfoLabel ).gameObject;
        UILabel _InfoLabel = _InfoObj.GetComponent<UILabel>();

        if (null != _InfoLabel)
        {
            _InfoLabel.text = strInfo;
        }

        GameObject _TimeObj = CloneObj.transform.FindChild(m_strTimeLabel ).gameObject;
        UILabel _TimeLabel = _TimeObj.GetComponent<UILabel>();

        if (null != _TimeLabel)
        {
            _TimeLabel.text = SocietyUITools.GetDurationString(MGEnt.SendTime);
        }

        GameObject _IconObj = CloneObj.transform.FindChild( m_strIconSprite ).gameObject;
        UISprite _IconSprite = _IconObj.GetComponent<UISprite>();
        if (null != _IconSprite)
        {
            _IconSprite.spriteName = strIconName;
        }
    }

    private void OnSystemButton()
    {
        if( m_EMailBoxType == EMailBoxType.EMBT_SYSTEM )
        {
            return;
        }

        m_EMailBoxType = EMailBoxType.EMBT_SYSTEM;
        RefreshMailBox();
    }

    private void OnSocietyButton()
    {
        if(m_EMailBoxType == EMailBoxType.EMBT_SOCIETY)
        {
            return;
        }

        m_EMailBoxType = EMailBoxType.EMBT_SOCIETY;
        RefreshMailBox();
    }

    private void OnReturnButton()
    {
        TogglelUI(false);
        TownStage.GetStage().ShowMainMenu(true);
    }

    private void OnClickMailList()
    {
        UInt64 _GetID = 0;

        if (!m_GridItemIDMap.TryGetValue(UICamera.currentTouch.current, out _GetID))
        {
            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnClickMailList: None Value");
            return;
        }

        if (m_EMailBoxType == EMailBoxType.EMBT_SYSTEM)
        {
            EntityLibrary.MailEntity _MailEntity = m_MailComponent.GetMailEntity(_GetID);
            if (null == _MailEntity)
            {
                Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Click MailID[" + _GetID + "] Success.");
            }

            ShowGetMailMsgBox( MsgBoxUI.EFunctionType.EFT_GET_MAIL, _GetID);
        }
        else if (m_EMailBoxType == EMailBoxType.EMBT_SOCIETY)
        {
            EntityLibrary.MailGiftEntity _MailGiftEntity = m_MailComponent.GetGiftEntity(_GetID);
            if (null == _MailGiftEntity)
            {
                Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Click MailGiftID[" + _GetID + "] Success.");
            }

            ShowGetMailMsgBox(MsgBoxUI.EFunctionType.EFT_GET_GIFT, _GetID);
        }
    }

    bool ShowGetMailMsgBox(MsgBoxUI.EFunctionType EType, UInt64 unID )
    {
        CommonUIManager.GetInstance().AddMessageBoxQueue(
            EType,
            MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
            StringTranslator.GetText("MAIL_GET_ITEM_TITLE"),
            StringTranslator.GetText("MAIL_GET_ITEM"),
            0);
        m_unGetID = unID;

        return true;
    }

    void ShowBagFullMsgBox()
    {
        CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING, MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL, "CONFIRM", "CONFIRM", 0);
    }

    private void OnMailChange()
    {
        if (!IsActive())
        {
            return;
        }

        if (m_EMailBoxType != EMailBoxType.EMBT_SYSTEM)
        {
            return;
        }

        RefreshMailBox();
    }

    private void OnGiftChange()
    {
        if (!IsActive())
        {
            return;
        }

        if (m_EMailBoxType != EMailBoxType.EMBT_SOCIETY)
        {
            return;
        }

        RefreshMailBox();
    }

    void _OnClickYNUIBackButton()
    {
        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUIBackButton Clear Get ID["+m_unGetID+"]");
        m_unGetID = 0;
    }

    void _OnClickYNUIYesButton()
    {
        switch (CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction())
        {
            case MsgBoxUI.EFunctionType.EFT_GET_MAIL:
                {
                    EntityLibrary.MailEntity Mail = m_MailComponent.GetMailEntity(m_unGetID);
                    if (null == Mail)
                    {
                        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUIYesButton MailID[" + m_unGetID + "] MailEntity is null");
                        return;
                    }

                    if( _CheckAddItem(Mail.Appendix, Mail.ItemID, Mail.Count) )
                    {
                        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Get MailID[" + m_unGetID + "]");
                        m_MailComponent.GetMailItem(m_unGetID);
                    }
                    else
                    {
                        ShowBagFullMsgBox();
                    }
                }
                break;

            case MsgBoxUI.EFunctionType.EFT_GET_GIFT:
                {
                    EntityLibrary.MailGiftEntity Mail = m_MailComponent.GetGiftEntity(m_unGetID);
                    if (null == Mail)
                    {
                        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUIYesButton MailGiftEntity[" + m_unGetID + "] MailGiftEntity is null");
                        return;
                    }

                    EntityLibrary.SocietyGift SGift = EntityLibrary.TableManager.GetSocietyGift(Mail.GiftID);
                    if (null == SGift)
                    {
                        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUIYesButton MailGiftEntity[" + m_unGetID + "] SocietyGiftID[" + Mail.GiftID + "] is null");
                        return;
                    }

                    if( _CheckAddItem(SGift.Appendix, SGift.Parameter1, SGift.Parameter2) )
                    {
                        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Get MailGiftEntity[" + m_unGetID + "] SocietyGiftID[" + Mail.GiftID + "]");
                        m_MailComponent.GetGiftItem(m_unGetID);
                    }
                    else
                    {
                        ShowBagFullMsgBox();
                    }
                }
                break;
            default:
                return;
        }

        m_unGetID = 0;
    }

    void _OnClickYNUINoButton()
    {
        Peldevio.PeldevioDebug.Log(LOG_SCOPE, "_OnClickYNUINoButton Clear Get ID["+m_unGetID+"]");
        m_unGetID = 0;
    }

    bool _CheckAddItem( uint unAppendix, uint unItemID, uint unNumber )
    {
        if( unAppendix != (uint)EntityLibrary.EMailAppendixType.EMAT_ITEM )
        {
            return true;
        }

        ClientComponents.TownComponent Town = Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.TownComponent>((int)ClientComponents.EClientComponentID.ECCID_TOWN);
        if (Town == null)
        {
            return true;
        }

        Peldevio.Entity PlayerE = Town.GetPlayerEntity();
        if (PlayerE == null)
        {
            return true;
        }

        EntityLibrary.TownPlayerEntity PlayerTE = PlayerE.CastTo<EntityLibrary.TownPlayerEntity>();
        return PlayerTE.CheckAddItem((UInt16)unItemID, (UInt16)unNumber);
    }
}
