/*
 * Wraps an NGUI panel, found by ID, and its named child widgets in a small class hierarchy.
 * UICommonFieldBase stores the panel ID, finds the panel in Init, and shows or hides it by
 * toggling its GameObject. Each subclass extends SetPanelID to build child paths from the panel ID
 * and UICommonConst names, and extends Init to find those children after the base lookup succeeds.
 * SetPanelID must run before Init, through the string constructor or directly. Init must return
 * true before any setter, UpdateData or show and hide call, since these use the found widgets
 * directly.
 */
using UnityEngine;
using Peldevio;
using UI;

public class UICommonFieldBase : UIPageBase
{
    private const string LOG_SCOPE = "UICommonFieldBase";
    
    private UIPanel m_Panel;

    private string m_sPanelID;

    public UICommonFieldBase()
    {

    }

    public UICommonFieldBase(string sPanelID)
    {
        SetPanelID(sPanelID);
    }

    /// <summary>
    /// Overrides call the base first, so the panel ID and each parent's paths are set before their
    /// own path is built.
    /// </summary>
    public virtual void SetPanelID(string sPanelID)
    {
        m_sPanelID       = sPanelID;
    }

    public virtual bool Init()
    {
        // Init returns false when the panel is not found, and callers then skip the rest of setup.
        if (false == FindPanel(out m_Panel, m_sPanelID))
        {
            return false;
        }

        return true;
    }

    public override void ShowUI()
    {
        m_Panel.gameObject.SetActive(true);
    }

    public override void HideUI()
    {
        m_Panel.gameObject.SetActive(false);
    }

    public UIPanel GetPanel()
    {
        return m_Panel;
    }

    /// <summary>
    /// These pass m_Panel as the root to the inherited three-argument lookups, so each search is
    /// given this field's panel.
    /// </summary>
    protected bool FindChildPanel(out UIPanel TargetUI, string sID)
    {
        return FindChildPanel(m_Panel, out TargetUI, sID);
    }

    protected bool FindChildLabel(out UILabel TargetUI, string sID)
    {
        return FindChildLabel(m_Panel, out TargetUI, sID);
    }

    protected bool FindChildSprite(out UISprite TargetUI, string sID)
    {
        return FindChildSprite(m_Panel, out TargetUI, sID);
    }

    protected bool FindChildButton(out UIButton TargetUI, string sID)
    {
        return FindChildButton(m_Panel, out TargetUI, sID);
    }
}

public class UIFieldBase : UICommonFieldBase
{
    private const string LOG_SCOPE = "UIFieldBase";

    private UILabel m_Label;

    

    private string 
                    m_sLabelID;


    public UIFieldBase()
    {
        
    }


    /// <summary>
    /// Chains to the empty base constructor and then calls the most derived SetPanelID once, which
    /// sets every path down the chain.
    /// </summary>
    public UIFieldBase(string sPanelID)
    {
        SetPanelID(sPanelID);
    }

    public override void SetPanelID(string sPanelID)
    {
        base.SetPanelID(sPanelID);

        // For example, "Shop/Item" gives "Shop/Item/Label".
        m_sLabelID = sPanelID + "/" + UICommonConst.m_sFieldLabel1ID;
    }

    public override bool Init()
    {
        if (false == base.Init())
        {
            return false;
        }

        // Looks up the label by its full path with FindLabel, not with the child helpers of the
        // base class.
        if (false == FindLabel(out m_Label, m_sLabelID))
        {
            return false;
        }        

        return true;
    }

    public void UpdateData(string sLabelString)
    {
        m_Label.text = sLabelString;
    }

    public void SetLabelColor(Color color)
    {
        m_Label.color = color;
    }
}


// Field + BG
public class UIFieldBG : UIFieldBase
{
    private const string LOG_SCOPE = "UIFieldBG";

    private UISprite m_BackGroundPic;

    private string
                    m_sBackGroundPicID;

    public UIFieldBG()
    {

    }


    public UIFieldBG(string sPanelID)
    {
        SetPanelID(sPanelID);
    }

    public override void SetPanelID(string sPanelID)
    {
        base.SetPanelID(sPanelID);

        m_sBackGroundPicID = sPanelID + "/" + UICommonConst.m_sFieldSpriteID;
    }

    public override bool Init()
    {
        if (false == base.Init())
        {
            return false;
        }

        if (false == FindSprite(out m_BackGroundPic, m_sBackGroundPicID))
        {
            return false;
        }

        return true;
    }

    public void SetSizeX(float fX)
    {
        // The int cast truncates toward zero, so 12.7 becomes 12.
        m_BackGroundPic.width = (int)fX;
    }

    public void SetSizeY(float fY)
    {
        m_BackGroundPic.height = (int)fY;
    }

    public void SetSize(float fX, float fY)
    {
        m_BackGroundPic.width = (int)fX;
        m_BackGroundPic.height = (int)fY;
    }
}

// 兩個 Label 的 Field
public class UIField2 : UIFieldBase
{
    private const string LOG_SCOPE = "UIFieldBase";

    private UILabel m_Label2;


    private string
                    m_sLabel2ID;


    public UIField2()
    {

    }


    public UIField2(string sPanelID)
    {
        SetPanelID(sPanelID);
    }

    public override void SetPanelID(string sPanelID)
    {
        base.SetPanelID(sPanelID);
        
        // Label2 sits beside the first label under the same panel, so "Shop/Item" gives
        // "Shop/Item/Label2".
        m_sLabel2ID = sPanelID + "/" + UICommonConst.m_sFieldLabel2ID;
    }

    public override bool Init()
    {
        if (false == base.Init())
        {
            return false;
        }

        if (false == FindLabel(out m_Label2, m_sLabel2ID))
        {
            return false;
        }

        return true;
    }

    public void UpdateData(string sLabel1String, string sLabel2String)
    {
        // Calls the inherited one-label UpdateData, so the first label is set the same way as in
        // UIFieldBase.
        UpdateData(sLabel1String);

        m_Label2.text = sLabel2String;
    }

    public void SetLabel2Color(Color color)
    {
        m_Label2.color = color;
    }
}


// Field2 + BG
public class UIField2BG : UIField2
{
    private const string LOG_SCOPE = "UIFieldBase";

    /// <summary>
    /// UIField2BG derives from UIField2, not UIFieldBG, so it keeps its own BG sprite and path.
    /// </summary>
    private UISprite m_BackGroundPic;

    private string
                    m_sBackGroundPicID;

    public UIField2BG()
    {

    }


    public UIField2BG(string sPanelID)
    {
        SetPanelID(sPanelID);
    }

    public override void SetPanelID(string sPanelID)
    {
        base.SetPanelID(sPanelID);

        m_sBackGroundPicID = sPanelID + "/" + UICommonConst.m_sFieldSpriteID;
    }

    public override bool Init()
    {
        if (false == base.Init())
        {
            return false;
        }

        if (false == FindSprite(out m_BackGroundPic, m_sBackGroundPicID))
        {
            return false;
        }

        return true;
    }

    public void SetSizeX(float fX)
    {
        // Unlike UIFieldBG, this passes the float to UIManager instead of casting it to an int
        // width here.
        UI.UIManager.SetUISizeX(m_BackGroundPic.gameObject, fX);
    }

    public void SetSizeY(float fY)
    {
        UI.UIManager.SetUISizeY(m_BackGroundPic.gameObject, fY);

    }

    public void SetSize(float fX, float fY)
    {
        UI.UIManager.SetUISize(m_BackGroundPic.gameObject, fX, fY);
    }
}

// 兩個SpritePack 當背景的 Icon Field
public class UIIconField2 : UICommonFieldBase
{
    private const string LOG_SCOPE = "UIIconField2";
   
    private UISprite m_BackGroundPic;

    private UISprite m_BackGroundPic2;

    private string
                    m_sBackGroundPicID;

    private string
                    m_sBackGroundPicID2;


    public UIIconField2()
    {

    }


    public UIIconField2(string sPanelID)
    {
        SetPanelID(sPanelID);
    }

    public override void SetPanelID(string sPanelID)
    {
        base.SetPanelID(sPanelID);

        m_sBackGroundPicID      = sPanelID + "/" + UICommonConst.m_sFieldSpriteID;          // 背景(左)
        m_sBackGroundPicID2     = sPanelID + "/" + UICommonConst.m_sFieldSprite2ID;         // 前景
    }

    public override bool Init()
    {
        if (false == base.Init())
        {
            return false;
        }

        if (false == FindSprite(out m_BackGroundPic, m_sBackGroundPicID))
        {
            return false;
        }

        // Both sprites are required; Init returns false if either one is missing.
        if (false == FindSprite(out m_BackGroundPic2, m_sBackGroundPicID2))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// BG是左方
    /// BG2是前景
    /// </summary>
    public void UpdateData(string sPicName, string sPicName2)
    {
        m_BackGroundPic.spriteName = sPicName;
        m_BackGroundPic2.spriteName = sPicName2;
    }

    /// <summary>
    /// This overload toggles only the two sprites, while the parameterless ShowUI toggles the whole
    /// panel.
    /// </summary>
    public void ShowUI(bool bValue)
    {
        m_BackGroundPic.gameObject.SetActive(bValue);
        m_BackGroundPic2.gameObject.SetActive(bValue);
    }
   
}
