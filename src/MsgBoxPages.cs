using UnityEngine;

/// <summary>
/// The parts of one message box prefab that MsgBoxUI finds once in Init and fills in when it shows
/// the box, and the function the box was shown for.
/// </summary>
public class MsgBoxPageBase
{
    public GameObject m_PanelGameObject;
    public UILabel m_TitleLabel;
    public UILabel m_ContentLabel;
    public MsgBoxUI.EFunctionType m_eFunction;
}

/// <summary>A box with one OK button.</summary>
public class MsgBoxOKPage : MsgBoxPageBase
{
    public UIButton m_OKBtn;
}

/// <summary>An OK box whose long content scrolls.</summary>
public class MsgBoxOKBigPage : MsgBoxOKPage
{
    public BoxCollider m_ContentColider;
    public UIScrollBar m_ContentScrollBar;
}

/// <summary>An OK box that shows a bag, achievement or scholarship icon.</summary>
public class MsgBoxOKIconPage : MsgBoxOKPage
{
    public UILabel m_NameLabel;
    public UILabel m_IconNameLabel;
    public UIIconField2 m_BagIconField = new UIIconField2();
    public UIIconField2 m_AchiveIconField = new UIIconField2();
    public UIIconField2 m_ScholarIconField = new UIIconField2();
}

/// <summary>A box with Yes and No buttons.</summary>
public class MsgBoxYNPage : MsgBoxPageBase
{
    public UIButton m_YesBtn;
    public UIButton m_NoBtn;
}

/// <summary>A Yes/No box whose long content scrolls.</summary>
public class MsgBoxYNBigPage : MsgBoxYNPage
{
    public BoxCollider m_ContentColider;
    public UIScrollBar m_ContentScrollBar;
}

/// <summary>A Yes/No box that shows a bag, achievement or scholarship icon.</summary>
public class MsgBoxYNIconPage : MsgBoxYNPage
{
    public UILabel m_IconNameLabel;
    public UIIconField2 m_BagIconField = new UIIconField2();
    public UIIconField2 m_AchiveIconField = new UIIconField2();
    public UIIconField2 m_ScholarIconField = new UIIconField2();
}

/// <summary>A Yes/No box that shows a rank, its score and its reward.</summary>
public class MsgBoxYNRankPage : MsgBoxYNPage
{
    public UILabel m_RankLabel;
    public UILabel m_ScoreLabel;
    public UISprite m_RewardPic;
    public UISprite m_IconPic;
}
