/*
 * Builds the diamond shop screen from five GemPrice table rows. Each BuyDiamondPage fills one
 * row's price, discount and reward fields, while BuyDiamondUI owns the pages, places the hot and
 * cheap markers and routes the back and buy buttons. BuyDiamondUI keeps trying to load its prefab
 * from Update until Init succeeds, and ShowUI(EFunctionType) expects that load to have built the
 * pages. A buy click turns the touched row into a table ID and checks the gem total. It then
 * either edits local debug values, refuses in the Taiwan build, or goes to a direct or selected
 * payment. WaitUI is a separate top-layer panel that hides itself five seconds after ShowUI unless
 * shown with ShowUIForever.
 */
using UI;
using EntityLibrary;
using ClientComponents;
using UnityEngine;
using Peldevio;


/// <summary>
/// One shop row: m_nCommonIndex i maps to panel suffix i+1 and to GemPrice table ID i+1, so index 0
/// reads row "BuyDiamondUILinePanel1" and table ID 1.
/// </summary>
public class BuyDiamondPage : UIPageBase
{
    // Create Var
    const string LOG_SCOP = "BuyDiamondPage";
    /// <summary>
    /// Base name only; Init appends the index plus one to get the real panel path.
    /// </summary>
    private const string m_sPanelID = "BuyDiamondUILinePanel"; 
    public const string m_sBuyBtnEventID = "BuyDiamondUIBtnPanel.OKButton";
    
    // Origin SizeX
    private const float m_fOriginPicLargeSizeX = 422.0f;
    /// <summary>
    /// UpdateOptionContent narrows the reward field to this width while the original-price and sale
    /// fields are shown, and uses the large width when they are hidden.
    /// </summary>
    private const float m_fOriginPicSmallSizeX = 240.0f;
    
    // Function Member
    public BuyDiamondPage(int nIndex = -1)
    {
        // With the default -1 the page looks for panel suffix 0 and table ID 0.
        m_nCommonIndex = nIndex;
    }
    
    // Obj Field    
    UIPanel m_Panel;
    
    // Field
    UIFieldBase m_OnSaleField = new UIFieldBase();
    /// <summary>
    /// These fields are bound to child panels of the row in Init, and UpdateOptionContent must not
    /// run before that succeeds.
    /// </summary>
    UIFieldBG m_OriginPriceField = new UIFieldBG();
    UIField2BG m_RealPriceField = new UIField2BG();
    UIFieldBG m_RewardDiamondField = new UIFieldBG();
    
    // Debug Flag
    bool m_bDebugLog = false;
    
    /// <summary>
    /// Finds the row panel, points each of the four fields at its named child, and initializes them
    /// in turn; the first missing piece returns false, which makes BuyDiamondUI.Init stop and retry
    /// next frame.
    /// </summary>
    public bool Init()
    {
        string sPanelID = m_sPanelID + (m_nCommonIndex + 1).ToString();
        if(!FindPanel(out m_Panel, sPanelID))
            return false;
        
        m_OnSaleField.SetPanelID(sPanelID + "/OnSalePanel");
        m_OriginPriceField.SetPanelID(sPanelID + "/OriginPricePanel");
        m_RealPriceField.SetPanelID(sPanelID + "/RealPricePanel");
        m_RewardDiamondField.SetPanelID(sPanelID + "/RewardDiamondPanel");
        
        if(!m_OnSaleField.Init())
            return false;
        if(!m_OriginPriceField.Init())
            return false;
        if(!m_RealPriceField.Init())
            return false;
        if(!m_RewardDiamondField.Init())
            return false;
        
        // Modify Name
        m_Panel.name = m_sPanelID;
        
        return true;
    }
    
    public UIPanel GetPanel()
    {
        return m_Panel;
    }
    
    /// <summary>
    /// The argument is the player's money in the same hundredths units as GemPrice.Price; the row's
    /// price is drawn red when it is smaller than that price.
    /// </summary>
    public void UpdateOptionContent(uint unPlayerReallPrice)
    {
        float fPosY = m_Panel.transform.localPosition.y;
        if(m_bDebugLog)
            PeldevioDebug.Log(LOG_SCOP, "UpdateOptionContent: m_nCommonIndex=" + m_nCommonIndex + ", _fPosY=" + fPosY);
        
        uint unExampleID = (uint)(m_nCommonIndex + 1);
        GemPrice _Data = TableManager.GetGemPrice(unExampleID);
        // A missing table row leaves the fields showing whatever they held before.
        if(_Data == null)
        {
            PeldevioDebug.Log(LOG_SCOP, "UpdateOptionContent: _Data is null");
            return;
        }
        
        // Two decimals is the default. Taiwan and the ELV_ALVIRO login drop the decimals, and
        // any other country or login keeps the default.
        string sPriceFormat = "###,##0.00";
        // A China build with any other login keeps the two-decimal default as well.
        switch(Client.GetCountryVersion())
        {
        case Client.ECountryVersion.ECV_CHINA:
            switch(Client.GetLoginVersion())
            {
            case ELoginVersion.ELVCOOLGW:
                sPriceFormat = "###,##0.00";
                break;
            case ELoginVersion.ELV_ALVIRO:
                sPriceFormat = "###,##0";
                break;
            }
            break;
        case Client.ECountryVersion.ECV_TAIWAN:
            sPriceFormat = "###,##0";
            break;
        }
                
        // Reward Diamond
        string sMoneyString = _Data.Gem.ToString("###,##0") + StringTranslator.GetText("BUY_DIAMOND_UNIT");
        // Gem is shown as a whole number with grouping, e.g. 1200 gems becomes "1,200" followed by
        // the translated unit text.
        m_RewardDiamondField.UpdateData(sMoneyString);
        
        
        string sPriceSign = TableManager.GetParameterData().CurrencySign;
        string sPriceCode = TableManager.GetParameterData().CurrencyCodes;
        // Only a positive Discount shows the original price and the sale label; zero hides both.
        if(_Data.Discount > 0)
        {
            m_RewardDiamondField.SetSizeX(m_fOriginPicSmallSizeX);
            
            // Original Price
            float _fOriginalPrice = _Data.OriginalPrice * 0.01f;
            // Prices are stored in hundredths, e.g. OriginalPrice 12345 becomes 123.45, shown as
            // sign plus "123.45", or as "123" when the format drops the decimals.
            sMoneyString = sPriceSign + _fOriginalPrice.ToString(sPriceFormat);
            m_OriginPriceField.UpdateData(sMoneyString);
            m_OriginPriceField.ShowUI();
            
            // Discount
            float _fDiscount = _Data.Discount * 0.01f;
            // The percent format multiplies by 100, so Discount 20 gives 0.2 and prints "20% on
            // sale".
            sMoneyString = _fDiscount.ToString("0% on sale");
            m_OnSaleField.UpdateData(sMoneyString);
            m_OnSaleField.ShowUI();
        }
        else
        {
            m_RewardDiamondField.SetSizeX(m_fOriginPicLargeSizeX);
            m_OriginPriceField.HideUI();
            m_OnSaleField.HideUI();
        }
        
        // Price
        float _fPrice = _Data.Price * 0.01f;
        sMoneyString = sPriceSign + _fPrice.ToString(sPriceFormat);
        // The currency code goes to the field's second label, next to the signed price.
        m_RealPriceField.UpdateData(sMoneyString, sPriceCode);
        
        // Check Money
        if(unPlayerReallPrice < _Data.Price)
            m_RealPriceField.SetLabelColor(Color.red);
        else
            m_RealPriceField.SetLabelColor(Color.black);
    }
}

/// <summary>
/// Screen controller that creates the five pages once, fills them on every ShowUI and turns a buy
/// click into a purchase request.
/// </summary>
public class BuyDiamondUI : UIScriptBase 
{
    // Create Var
    const string LOG_SCOP = "BuyDiamondUI";
    /// <summary>
    /// The page count also bounds the table IDs used, 1 through 5, and the valid hot and cheap
    /// indices.
    /// </summary>
    private const int m_nBuyDiamondPageMaxNum = 5;
    public const string m_sBackBtnEvent = "BuyDiamondUIBtnPanel.CancelButton";
    private const string m_sPrefabID = "BuyDiamondUIPrefab";
    private const string m_sPanelID = "BuyDiamondUIPanel";
    
    private const string m_sCheapPanelID = "BuyDiamondUIPanel/CheapPanel";
    private const string m_sHotPanelID = "BuyDiamondUIPanel/HotPanel";
    
    /// <summary>
    /// ShowUI stores this value and GetFunction returns it; it stays EFT_MAX until the first ShowUI
    /// call.
    /// </summary>
    public enum EFunctionType
    {
        EFT_NOTHING,
        EFT_BAG_BUY_COIN_GEM_COMFIRM,
        EFT_STORE_BUY_ITEM_GEM_COMFIRM,
        EFT_TOWN_BUY_ACTION_GEM_COMFIRM,
        EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM,
        EFT_LEVEL_BUY_ACTION_GEM_COMFIRM,
        EFT_LEVEL_GAME_START_GEM_COMFIRM,
        EFT_REVIVE_COST_GEM_COMFIRM,
        EFT_ARENA_GAME_START_GEM_COMFIRM,
        EFT_MAX,
    }
    
    /// <summary>
    /// Values are compared with GemPrice.Tag, so a Tag of 1 marks the hot row and 2 the cheap row.
    /// </summary>
    public enum ETagType
    {
        ETT_NOTHING,
        ETT_HOT,
        ETT_CHEAP,
        ETT_MAX,
    }
    
    // Function Member
    public BuyDiamondUI()
    {
    }
    
    /// <summary>
    /// _InitTagField must run before the marker updates, because it sets the hot and cheap indices
    /// they read.
    /// </summary>
    public void ShowUI(EFunctionType eFuncType)
    {
        base.ShowUI();
        
        m_eFunction = eFuncType;
        
        _InitTagField();
        _UpdateAllOption();
        _UpdateHotOption(m_nHotIndex);
        _UpdateCheapOption(m_nCheapIndex);
    }
    
    public EFunctionType GetFunction()
    {
        return m_eFunction;    
    }
    
    #region value
    /// <summary>
    /// Only the first non-null value is kept; Start and OnDestroy clear it, so a value set before
    /// Start runs is dropped.
    /// </summary>
    public void SetTownPlayerEntity(TownPlayerEntity value)
    {
        if(m_TownPlayerEntity != null)
            return;
        
        m_TownPlayerEntity = value;
    }
    public void SetTownComponent(TownComponent value)
    {
        if(m_TownComponent != null)
            return;
        
        m_TownComponent = value;
    }
    
    /// <summary>
    /// Holds the table ID chosen when payment goes through the pay selection screen, or -1 before
    /// any such purchase.
    /// </summary>
    public int BuyDiamondID
    {
        set
        {
        m_nBuyDiamondID = value;        
        }
        get
        {
            return m_nBuyDiamondID;
        }
    }
    #endregion
    
    // Check Var    
    bool m_bInitTagField            = false;
    
    // Obj Field
    TownPlayerEntity m_TownPlayerEntity = null;
    TownComponent m_TownComponent = null;
    
    /// <summary>
    /// Filled in Init; the slots stay null until the prefab loads.
    /// </summary>
    BuyDiamondPage[] m_BuyDiamondPageList = new BuyDiamondPage[m_nBuyDiamondPageMaxNum];
    UIPanel m_CheapPanel;
    UIPanel m_HotPanel;
    
    // Index Field
    int m_nCheapIndex = -1;
    /// <summary>
    /// Stays -1 when no table row carries the tag; the marker update then only logs a warning.
    /// </summary>
    int m_nHotIndex = -1;
    EFunctionType m_eFunction = EFunctionType.EFT_MAX;
    int m_nBuyDiamondID = -1;
    
    // Debug Flag
    bool m_bDebugLog = false;
    /// <summary>
    /// While false, _CheckPayDirect returns false, so every non-local purchase goes through the pay
    /// selection screen.
    /// </summary>
    bool m_bDebugDirectPay = false;
    
    #region MonoBehaviour method
    void Awake()
    {
        PeldevioDebug.Log(LOG_SCOP, "Awake");
    }
    
    // Use this for initialization
    void Start () 
    {
        // Clears any entity or component set earlier, so SetTownPlayerEntity and SetTownComponent
        // only take effect after Start.
        m_TownPlayerEntity = null;
        m_TownComponent = null;
        
        Register();
    }
    
    void OnDestroy() 
    {
        m_TownPlayerEntity = null;
        m_TownComponent = null;
        
        UnRegister();
    }
    
    void Register()
    {
        // The OK event string matches BuyDiamondPage.m_sBuyBtnEventID; all rows raise one shared
        // event, and the clicked row is read later from the touch data.
        UIEventManager.OnClickEvent.GetEvent(m_sBackBtnEvent).OnEvent += _OnClickBackButton;
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.OKButton").OnEvent += _OnClickBuyBtn;
    }
    
    void UnRegister()
    {
        UIEventManager.OnClickEvent.GetEvent(m_sBackBtnEvent).OnEvent -= _OnClickBackButton;
        UIEventManager.OnClickEvent.GetEvent("BuyDiamondUIBtnPanel.OKButton").OnEvent -= _OnClickBuyBtn;
    }
    
    void Update () 
    {
        // Init is retried each frame until it sets m_bInit; nothing else happens in Update.
        if(m_bInit == false)
        {
            Init();
            return;
        }
    }
    #endregion
    
    void Init()
    {
        // Loading is put off while a level load is in progress.
        if(Application.isLoadingLevel == true)
            return;
        
        if(_LoadPrefabAtMain(m_sPrefabID) == true)
        {
            // InitUI
            for(int i = 0; i < m_nBuyDiamondPageMaxNum; i++)
            {
                m_BuyDiamondPageList[i] = new BuyDiamondPage(i);
                // A failed page stops Init early; the next Update rebuilds every page from the
                // start.
                if(m_BuyDiamondPageList[i].Init() == false)
                    return;
            }
            
            if(!UIPageBase.FindPanel(out m_CheapPanel, m_sCheapPanelID))
                return;
            if(!UIPageBase.FindPanel(out m_HotPanel, m_sHotPanelID))
                return;
            
            // Placed on the second z layer and hidden until ShowUI activates it.
            UIManager.SetUIPositionZ(m_PanelGameObject, UICommonConst.m_fSecondZOrder);
            m_PanelGameObject.SetActive(false);
        }
        else
            return;
        
        m_bInit = true;
    }
    
    void OnGUI()
    {
        
    }
    
    /// <summary>
    /// Scans table IDs 1 to 5 once for the hot and cheap tags and stores the row index of each.
    /// </summary>
    void _InitTagField()
    {
        if(m_bInitTagField)
            return;
        // The flag is set before the scan, so a missing row ends the scan for good and later rows
        // are never checked.
        m_bInitTagField = true;
        
        if(m_bDebugLog)
            PeldevioDebug.Log(LOG_SCOP, "_InitTagField");
        
        for(int i = 0; i < m_nBuyDiamondPageMaxNum; i++)
        {
            uint unExampleID = (uint)(i + 1);
            GemPrice _Data = TableManager.GetGemPrice(unExampleID);
            if(_Data == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "_InitTagField: _unID=" + unExampleID);
                return;
            }
            
            // If several rows share a tag, the last one scanned wins.
            if(_Data.Tag == (uint)ETagType.ETT_HOT)
            {
                m_nHotIndex = i;
                if(m_bDebugLog)
                    PeldevioDebug.Log(LOG_SCOP, "_InitTagField: m_nHotIndex=" + m_nHotIndex);
            }
            
            if(_Data.Tag == (uint)ETagType.ETT_CHEAP)
            {
                m_nCheapIndex = i;
                if(m_bDebugLog)
                    PeldevioDebug.Log(LOG_SCOP, "_InitTagField: m_nCheapIndex=" + m_nCheapIndex);
            }
        }
    }
    
    #region event method
    void _OnClickBackButton()
    {
        PeldevioDebug.Log(LOG_SCOP, "_OnClickBackButton");
        
        // Only deactivates the panel object and does not call HideUI.
        m_PanelGameObject.SetActive(false);
    }
    
    void _OnClickBuyBtn()
    {
        HideUI();
        
        // The touched row index is turned into a table ID, e.g. row 2 gives ID 3.
        uint unExampleID = (uint)(UIManager.GetCurrentTouchCustomDataIndex() + 1);
        
        if(m_bDebugLog)
            PeldevioDebug.Log(LOG_SCOP, "_OnClickBuyBtn: _unID=" + unExampleID);
        
        if(m_TownPlayerEntity == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "_OnClickBuyBtn: m_TownPlayerEntity=null, _unID=" + unExampleID);
            return;
        }
        
        // Check Gem
        GemPrice _Data = TableManager.GetGemPrice(unExampleID);
        if(_Data == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "_OnClickBuyBtn: _Data=null, _unID=" + unExampleID);
            return;
        }
        // When the current gems plus the row's gems reach uint.MaxValue, a message box is queued
        // and the purchase stops before _BuyDiamond.
        if(_GetPlayerDiamond() + _Data.Gem >= uint.MaxValue)
        {
            CommonUIManager.GetInstance().AddMessageBoxQueue(
                MsgBoxUI.EFunctionType.EFT_NOTHING,
                MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                StringTranslator.GetText("GEM_SHOP_MAX_TITLE"),
                StringTranslator.GetText("GEM_SHOP_MAX"),
                0);
            return;
        }
        
        _BuyDiamond(unExampleID);
    }
    #endregion
    
    void _UpdateAllOption()
    {
        for(int i = 0; i < m_nBuyDiamondPageMaxNum; i++)
        {
            // Every row gets the same money value and decides its own price color from it.
            m_BuyDiamondPageList[i].UpdateOptionContent(_GetPlayerRealMoney());
        }
    }
    
    void _UpdateHotOption(int nIndex)
    {
        // An index of -1 means _InitTagField found no row with the tag.
        if(nIndex < 0 || nIndex >= m_nBuyDiamondPageMaxNum)
        {
            PeldevioDebug.Warning(LOG_SCOP, "_UpdateHotOption: nIndex=" + nIndex);
            return;    
        }
        
        // The marker takes the row panel's local Y, so it lines up with that row.
        float fPosY = m_BuyDiamondPageList[nIndex].GetPanel().transform.localPosition.y;
        UIManager.SetUIPositionY(m_HotPanel.gameObject, fPosY);
    }
    
    void _UpdateCheapOption(int nIndex)
    {
        if(nIndex < 0 || nIndex >= m_nBuyDiamondPageMaxNum)
        {
            PeldevioDebug.Warning(LOG_SCOP, "_UpdateCheapOption: nIndex=" + nIndex);
            return;    
        }
        
        float fPosY = m_BuyDiamondPageList[nIndex].GetPanel().transform.localPosition.y;
        UIManager.SetUIPositionY(m_CheapPanel.gameObject, fPosY);
    }
    
    uint _GetPlayerDiamond()
    {
        // Outside local debug mode the gem count comes from the town player entity, or 0 with an
        // error if none is set.
        if(!UserData.m_bDebugLocal)
        {
            if(m_TownPlayerEntity == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "_GetPlayerDiamond: m_TownPlayerEntity=null");
                return 0;
            }
            return m_TownPlayerEntity.Gem;
        }
        else
            return (uint)UserData.m_nDebugGold;
    }
    
    /// <summary>
    /// Returns true only when m_bDebugDirectPay is set and the build is Taiwan, or China with the
    /// ELV_ALVIRO login.
    /// </summary>
    bool _CheckPayDirect()
    {
        bool bDirect = false;
        
        if(!m_bDebugDirectPay)
            return false;
        
        switch(Client.GetCountryVersion())
        {
        case Client.ECountryVersion.ECV_CHINA:
            {
                ELoginVersion _eLoginVersion = Client.GetLoginVersion();
                switch(_eLoginVersion)
                {
                case ELoginVersion.ELV_ALVIRO:
                    bDirect = true;
                    break;
                }
            }
            break;
        case Client.ECountryVersion.ECV_TAIWAN:
            bDirect = true;
            break;
        }
        
        return bDirect;
    }
    
    void _BuyDiamond(uint unMoneyID)
    {
        PeldevioDebug.Log(LOG_SCOP, "_BuyDiamond: unMoneyID=" + unMoneyID);
        
        if(UserData.m_bDebugLocal)
        {
            _BuyDiamondByLocal(unMoneyID);
            return;
        }
        
        // Check Country
        if(Client.GetCountryVersion() == Client.ECountryVersion.ECV_TAIWAN)
        {
            // In the Taiwan build a non-local purchase only shows a disabled-function message.
            CommonUIManager.GetInstance().AddMessageBoxQueue(
                MsgBoxUI.EFunctionType.EFT_NOTHING,
                MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,
                StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION_TITLE"),
                StringTranslator.GetText("SYSTEM_DISABLE_FUNCTION"),
                0);
            return;
        }
        
        // Check Money
        GemPrice _Data = TableManager.GetGemPrice(unMoneyID);
        if(_Data == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "_BuyDiamond: _Data=null, unMoneyID=" + unMoneyID);
            return;
        }
        
        if(_CheckPayDirect())
        {
            // Direct pay sends the price and gem amount at once and shows the screen again.
            SelectPayUIPanel.SendPayPackageDirectly(_Data.Price, _Data.Gem);
            ShowUI();
        }
        else
        {
            // The chosen ID is stored before the pay selection screen opens, so it can be read
            // back through BuyDiamondID.
            m_nBuyDiamondID = (int)unMoneyID;
            CommonUIManager.GetInstance().GetSelectPayUI().ShowUI(true);
        }
    }
    
    /// <summary>
    /// Local debug purchase: checks that the row exists, that the debug money covers its price, and
    /// that the gem total stays within range. Only then does it take the price and add the gems.
    /// </summary>
    void _BuyDiamondByLocal(uint unMoneyID)
    {
        PeldevioDebug.Log(LOG_SCOP, "_BuyDiamondByLocal: UserData.m_nDebugGold=" + UserData.m_nDebugGold + ", unMoneyID=" + unMoneyID);
        
        // Check Money
        GemPrice _Data = TableManager.GetGemPrice(unMoneyID);
        if(_Data == null)
        {
            PeldevioDebug.Log(LOG_SCOP, "_BuyDiamondByLocal: _Data=null, unMoneyID=" + unMoneyID);
            return;
        }
        if(UserData.m_nDebugRealMoney < _Data.Price)
        {
            PeldevioDebug.Log(LOG_SCOP, "_BuyDiamondByLocal: RealMoney not enough");
            return;
        }
        if(UserData.m_nDebugDiamond + _Data.Gem > uint.MaxValue)
        {
            PeldevioDebug.Log(LOG_SCOP, "_BuyDiamondByLocal: Gem out of range");
            return;
        }
        
        // Change Money
        UserData.m_nDebugRealMoney -= (int)_Data.Price;
        
        // Add Diamond
        UserData.m_nDebugDiamond += (int)_Data.Gem;
        
        PeldevioDebug.Log(LOG_SCOP, "_BuyDiamondByLocal: m_nDebugDiamond=" + UserData.m_nDebugDiamond);
    }
    
    /// <summary>
    /// Outside local debug mode this returns 10000, so only rows priced above 10000 hundredths,
    /// e.g. Price 12000, show a red price.
    /// </summary>
    uint _GetPlayerRealMoney()
    {
        if(!UserData.m_bDebugLocal)
        {
            return 10000;
        }
        else
            return (uint)UserData.m_nDebugRealMoney;
    }
}

public class BuyDiamondBtn : MonoBehaviour
{
    public void OnClickBuyDiamondBtn()
    {
        // Clicks are ignored while the training manager is enabled.
        if(TrainManager.GetInstance().IsEnable())
            return;
        
        // Opens the shop with no follow-up function.
        CommonUIManager.GetInstance().GetBuyDiamondUI().ShowUI(BuyDiamondUI.EFunctionType.EFT_NOTHING);
    }
}

/// <summary>
/// Wait panel on the top z layer that loads its prefab from Update and, by default, hides itself
/// after a fixed delay.
/// </summary>
public class WaitUI : UIScriptBase 
{    
    // Create Var
    const string LOG_SCOP = "WaitUI";
    const string m_sPrefabID = "WaitUIPrefab";
    const string m_sPanelID = "WaitUIPanel";
    
    // Auto Hide
    const float m_fHideUIWaitSec = 5.0f;
    
    // Function Member
    public WaitUI()
    {
    }
    
    // Check Value
    bool m_bEnableAutoHide = true;
    
    // Obj Field
    UITimer m_HideUITimer = new UITimer();
    
    // Debug Flag
    bool m_bDebugLog = false;
    
    /// <summary>
    /// Starts a five-second hide timer when auto hide is enabled; Update's tick then calls HideUI
    /// once it fires.
    /// </summary>
    public override void ShowUI()
    {
        base.ShowUI();
        
        if(m_bEnableAutoHide)
            m_HideUITimer.EnableTimer(true, m_fHideUIWaitSec);    
    }
    
    /// <summary>
    /// Turns the timer off so the panel stays until something else hides it.
    /// </summary>
    public void ShowUIForever()
    {
        base.ShowUI();
        
        m_HideUITimer.EnableTimer(false, 0.0f);
    }
    
    #region MonoBehaviour method
    void Awake()
    {
    }
    
    // Use this for initialization
    void Start () 
    {
        EditorLog.Log(LOG_SCOP, "Start");
        
        Register();
    }
    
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
    
    void Update () 
    {
        if(m_bInit == false)
        {
            Init();
            return;
        }
        
        // The timer is only ticked after Init succeeds, so it cannot fire before the prefab
        // exists.
        _OnTickHideUITimer();
    }
    #endregion
    
    void Init()
    {
        if(InitUI() == false)
            return;
        
        m_bInit = true;
    }
    
    bool InitUI()
    {
        // Either a failed prefab load or a failed child setup leaves m_bInit false, so Update
        // retries next frame.
        if(_LoadPrefabAtMain(m_sPrefabID) == true)
        {
            if(InitChild() == false)
                return false;
            
            // Top z layer, so it covers other UI, and it starts hidden.
            UIManager.SetUIPositionZ(m_PanelGameObject, UICommonConst.m_fTopZOrder);
            m_PanelGameObject.SetActive(false);
        }
        else
            return false;
        
        return true;
    }
    
    bool InitChild()
    {
        return true;
    }
    
    void OnGUI()
    {
    }
    
    void OnLevelLoaded()
    {
    	// Runs Init again after a level load, loading the prefab again even if it was loaded
    	// before.
    	Init();
    }
    
    void _OnTickHideUITimer()
    {
        // TickTimer returns true once the delay has passed, and the panel is then hidden.
        if(m_HideUITimer.TickTimer())
        {
            if(m_bDebugLog)
                PeldevioDebug.Log(LOG_SCOP, "_OnTickHideUITimer");
            HideUI();    
        }
    }
}
