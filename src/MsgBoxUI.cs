/*
 * Shows the game's message boxes through seven NGUI panels, one for each box style, and builds
 * those panels from prefabs when they are first needed. A Show method only copies its arguments
 * into the shared SShowMsgBoxArgu and arms a 0.1 second timer. Once Init has built the panels,
 * Update ticks that timer and passes the stored arguments to the matching _Delay method, which
 * fills in the labels, icons and button captions and activates one panel. A second timer then
 * resets the scroll bar of the two scrolling styles and makes their text visible. Button clicks
 * arrive as named UIEventManager events, subscribed in Start and removed in OnDestroy; the
 * handlers here only hide the panel, and the function type recorded on the page can still be read
 * through the Get methods.
 */
using System;
using UnityEngine;
using Peldevio;
using LitJson;
using UI;

/// <summary>
/// The order of the lifecycle matters. Start subscribes the click handlers, Update calls Init every
/// frame until setup completes and only then ticks the show and scroll timers, and OnDestroy closes
/// the panels and removes the same handlers. A Show call can arrive before Init has finished; its
/// arguments are held in m_ShowMsgBoxArgu, but the timers are not ticked until m_bInit is true.
/// </summary>
public class MsgBoxUI : MonoBehaviour
{
    /// <summary>
    /// Click-event keys, each formed as the panel name, a dot and the button name. Register and
    /// UnRegister pass these same strings to UIEventManager.OnClickEvent.GetEvent, so editing a key
    /// here changes both the subscription and its removal. Because the keys are public, code
    /// outside this class can name the same events.
    /// </summary>
    public const string m_sOKUIBackEvent = "MsgBoxOKUIPanel.CancelButton";
    public const string m_sOKUIOKEvent = "MsgBoxOKUIPanel.OKButton";
    public const string m_sOKBigUIBackEvent = "MsgBoxOKBigUIPanel.CancelButton";
    public const string m_sOKBigUIOKEvent = "MsgBoxOKBigUIPanel.OKButton";
    public const string m_sOKIconUIBackEvent = "MsgBoxOKIconUIPanel.CancelButton";
    public const string m_sOKIconUIOKEvent = "MsgBoxOKIconUIPanel.OKButton";
    public const string m_sYNUIBackEvent = "MsgBoxYNUIPanel.CancelButton";
    public const string m_sYNUIYesEvent = "MsgBoxYNUIPanel.YesButton";
    public const string m_sYNUINoEvent = "MsgBoxYNUIPanel.NoButton";
    public const string m_sYNBigUIBackEvent = "MsgBoxYNBigUIPanel.CancelButton";
    public const string m_sYNBigUIYesEvent = "MsgBoxYNBigUIPanel.YesButton";
    public const string m_sYNBigUINoEvent = "MsgBoxYNBigUIPanel.NoButton";
    public const string m_sYNIconUIBackEvent = "MsgBoxYNIconUIPanel.CancelButton";
    public const string m_sYNIconUIYesEvent = "MsgBoxYNIconUIPanel.YesButton";
    public const string m_sYNIconUINoEvent = "MsgBoxYNIconUIPanel.NoButton";
    public const string m_sYNRankUIBackEvent = "MsgBoxYNRankUIPanel.CancelButton";
    public const string m_sYNRankUIYesEvent = "MsgBoxYNRankUIPanel.YesButton";
    public const string m_sYNRankUINoEvent = "MsgBoxYNRankUIPanel.NoButton";
    /// <summary>
    /// Tag passed as the first argument of each PeldevioDebug call in this class.
    /// </summary>
    private const string LOG_SCOP = "MsgBoxUI";
    /// <summary>
    /// Seconds between a Show call and the panel being filled and activated. During this wait
    /// IsVisible already returns true, and a further Show call cancels the pending request instead
    /// of queuing behind it.
    /// </summary>
    private const float m_fShowUIWaitSec = 0.1f;
    /// <summary>
    /// Seconds between a panel being activated and the scroll reset in _OnTickInitScrollTimer. For
    /// the two big styles, the content label stays at alpha 0 for this long.
    /// </summary>
    private const float m_fInitScrollWaitSec = 0.1f;
    //按钮文本
    private const string m_sPublish = "MSGBOX_BTN_PUBLISH";
    /// <summary>
    /// Localisation keys for the button captions. They are passed to StringTranslator.GetText only
    /// when m_bDebugShowTextPic is false; with its default of true, the captions come from sprites
    /// instead.
    /// </summary>
    private const string m_sIngore = "MSGBOX_BTN_IGNORE";
    private const string m_sComfirm = "MSGBOX_BTN_COMFIRM";
    private const string m_sYes = "MSGBOX_BTN_YES";
    private const string m_sNo = "MSGBOX_BTN_NO";
    //是否已初始化
    private bool m_bInit;
    //是否输出调试日志
    private bool m_bDebugLog;
    //延迟显示界面计时器
    private UITimer m_ShowUITimer = new UITimer();
    //初始化滚动条计时器
    private UITimer m_InitScrollTimer = new UITimer();
    //弹窗参数
    private SShowMsgBoxArgu m_ShowMsgBoxArgu = default(SShowMsgBoxArgu);
    //各类界面
    private MsgBoxOKPage m_OKPage = new MsgBoxOKPage();
    /// <summary>
    /// Each page holds its panel GameObject, the widgets Init looked up inside it, and the
    /// m_eFunction of the last box shown on it. The page objects live as long as this component
    /// does, and Init fills a page only while its m_PanelGameObject is null.
    /// </summary>
    private MsgBoxOKBigPage m_OKBigPage = new MsgBoxOKBigPage();
    private MsgBoxOKIconPage m_OKIconPage = new MsgBoxOKIconPage();
    private MsgBoxYNPage m_YNPage = new MsgBoxYNPage();
    private MsgBoxYNBigPage m_YNBigPage = new MsgBoxYNBigPage();
    private MsgBoxYNIconPage m_YNIconPage = new MsgBoxYNIconPage();
    private MsgBoxYNRankPage m_YNRankPage = new MsgBoxYNRankPage();
    //按钮使用图片文字
    private bool m_bDebugShowTextPic = true;
    //弹窗类型
    public enum EShowMsgBoxType //弹窗类型
    {
        /// <summary>
        /// Chooses which _Delay method _OnTickShowMenuTimer calls with the stored arguments. Each
        /// Show method writes its own value here.
        /// </summary>
        ESMT_SHOW_MSGBOX, //普通弹窗
        ESMT_SHOW_MSGBOX_ICON, //带道具的弹窗
        ESMT_SHOW_MSGBOX_RANK, //带排名的弹窗
        /// <summary>
        /// No Show method writes this value; if it reached _OnTickShowMenuTimer, the default branch
        /// would log an error and show nothing.
        /// </summary>
        ESMT_MAX, //弹窗类型最大值
    }
    //功能类型
    public enum EFunctionType
    {
        /// <summary>
        /// Recorded as m_eFunction on the page that shows the box and returned by the matching
        /// Get...UIFunction method; nothing in this class branches on it.
        /// </summary>
        EFT_NOTHING = 0,    //无逻辑
        EFT_ACCOUT_BIND = 1,    //帐号提示绑定
        EFT_GET_MAIL = 2,    //获取邮件
        EFT_GET_GIFT = 3,    //领取礼包
        EFT_SOCIETY_SEARCH = 4,    //社交
        EFT_SOCIETY_REMOVE = 5, //社交
        EFT_RANK = 6,   //排名
        EFT_BUY_ACTION_QUERY_MAX = 7, //宝石/金币购买体力的提示
        EFT_LEVEL_BUY_ENERGY_COMFIRM = 8, //关卡界面购买体力
        EFT_STORE_BUY_MONEY_COMFIRM = 9, //商店界面购买物品
        EFT_REVIVE_COST_MONEY_COMFIRM = 10, //战斗界面购买复活
        EFT_BAG_BUY_COIN_GEM_COMFIRM = 11, //背包购买(宝石)
        EFT_STORE_BUY_ITEM_GEM_COMFIRM = 12, //商店购买道具(宝石)
        EFT_TOWN_BUY_ACTION_GEM_COMFIRM = 13, //小镇购买体力(宝石)
        EFT_CHAPTER_BUY_ACTION_GEM_COMFIRM = 14, //章节购买体力(宝石)
        EFT_LEVEL_BUY_ACTION_GEM_COMFIRM = 15, //关卡界面购买体力(宝石)
        EFT_LEVEL_GAME_START_GEM_COMFIRM = 16, //进入游戏的时候(宝石)
        EFT_REVIVE_COST_GEM_COMFIRM = 17, //复活购买(宝石)
        EFT_ARENA_GAME_START_GEM_COMFIRM = 18, //竞技场购买挑战(宝石)
        EFT_ARENG_ENERGY_COST = 19, //竞技场精力消耗
        EFT_ACHIVEMENT_COMPLETE = 20, //成就达成
        EFT_SCHOLARSHIP_COMPLETE = 21, //学分达成
        EFT_ITEM_REWARD = 22, //道具获得
        EFT_FAIL_STAGE_CONNECT = 23, //关卡或排行榜进入战斗失败(网络连接失败)
        EFT_FAIL_STAGE_EXIT = 24, //关卡或排行榜进入战斗失败(退出游戏场景)
        EFT_FAIL_STAGE_YN = 25, //关卡或排行榜进入战斗失败(非连接和退出游戏场景)
        EFT_DISABLE_ACCOUNT_BIND = 26, //菜单-帐号绑定-发布功能维护中
        EFT_DISABLE_LOGOUT = 27, //菜单-切换帐号-发布功能维护中
        EFT_DISABLE_CONTACT = 28, //菜单-联系客服-发布功能维护中
        EFT_DISABLE_PRIVATE = 29, //菜单-隐私协议-发布功能维护中
        EFT_SYSTEM_CAST = 30, //菜单-系统播报
        EFT_SYSTEM_HELP = 31, //菜单-操作说明
        EFT_SYSTEM_QUIT = 32, //菜单-退出游戏
        EFT_SYSTEM_LOGOUT = 33, //菜单-切换帐号
        EFT_REVICE_COST = 34, //战斗界面复活
        EFT_FIGHTING_EXIT = 35, //菜单-退出对战
        EFT_PK_SELECT = 36,    //快速对战
        /// <summary>
        /// Members without an explicit number continue counting from 36, so EFT_LOGIN1 is 37,
        /// EFT_LOGIN2 is 38, EFT_LOGIN3 is 39, EFT_LOGIN_LOOP is 40 and EFT_MAX is 41.
        /// </summary>
        EFT_LOGIN1, //提示性
        EFT_LOGIN2, //选项性
        EFT_LOGIN3, //毕业性
        EFT_LOGIN_LOOP, //登录循环token重登
        EFT_MAX, //弹窗类型最大值
    };
    //弹窗样式
    public enum EMsgBoxStyle
    {
        /// <summary>
        /// The style selects the page. _DelayShowMessageBoxUI handles OK_CANCEL, OK_CANCEL_BIG,
        /// YES_NO_CANCEL and YES_NO_CANCEL_BIG; _DelayShowIconMessageBoxUI handles the two ICON
        /// styles; _DelayShowRankMessageBoxUI handles RANK. If a style is sent through the wrong
        /// Show method, it falls into that _Delay method's default branch, which logs an error and
        /// activates no panel.
        /// </summary>
        EMBS_OK_CANCEL, //确定&取消   继续&取消
        EMBS_OK_CANCEL_BIG,    //确定&取消   继续&取消
        EMBS_OK_CANCEL_ICON, //确定&取消 Icon
        EMBS_YES_NO_CANCEL, //是&否
        EMBS_YES_NO_CANCEL_BIG, //是&否
        EMBS_YES_NO_CANCEL_ICON, //发布&忽略 Icon
        EMBS_YES_NO_CANCEL_RANK, //发布&忽略 Rank
        EMBS_MAX, //样式最大值
    };
    //按钮样式
    public enum EMsgBoxButtonStyle
    {
        /// <summary>
        /// Bit flags that callers combine with | into nButtonType and that this class tests with
        /// &amp;. For example, nButtonType 48 (16 | 32) masks to 16 in the publish test and to 32
        /// in the achievement test. Of these flags, only 16, 32 and 64 are tested in this class.
        /// </summary>
        EMBBN_NORMAL = 1, //普通两个按钮
        EMBBN_CANCEL = 2, //只有一个取消按钮
        EMBBN_NEXT = 4,//添加一个下一个
        EMBBN_OK_CANCEL = 8,//改为确定取消样式
        EMBBN_PUBLISH = 16,//改为发布忽略样式
        /// <summary>
        /// When both 32 and 64 are set, the achievement group is shown, because the icon pages test
        /// EMBBN_ACHIVEMENT_ICON first and test the scholarship flag only in an else-if.
        /// </summary>
        EMBBN_ACHIVEMENT_ICON = 32,//显示成就图标
        EMBBN_SCHOLARSHIP_ICON = 64,//显示学分图标
        EMBBN_MAX = 65,//样式最大值
    };
    //排行榜奖励
    public enum ERankRewardType
    {
        ERRT_Rank1,//周冠军
        ERRT_Rank2,//周亚军
        ERRT_Rank3,//周季军
        ERRT_MAX,//最大
    };
    //弹窗需要的参数
    public struct SShowMsgBoxArgu
    {
        /// <summary>
        /// A single instance lives in m_ShowMsgBoxArgu and is the only slot between a Show call and
        /// the delayed show. Each Show method writes only the fields its kind of box reads, so the
        /// other fields keep values from earlier calls. Because this is a struct, the
        /// ShowMsgBoxArgu property hands out a copy.
        /// </summary>
        public EShowMsgBoxType m_eShowType; // 弹窗类型
        public EFunctionType m_eType; // 类型
        public EMsgBoxStyle m_eStyle; // 样式
        public string m_sTitle; // 标题
        public string m_sContent;  // 文本
        /// <summary>
        /// Bit mask of EMsgBoxButtonStyle flags. The plain OK and OK big styles ignore it; every
        /// yes/no style, including icon and rank, reads the publish flag; both icon styles read the
        /// two icon flags.
        /// </summary>
        public int m_nButtonType;//按钮类型
        public string m_sIconAtlas;//Icon图标图集
        public string m_sIconSprite;//Icon图标名称
        public string m_sIconSprite2;//Icon图标名称2
        public string m_sName;//Icon名字
        public string m_sIconName;//Icon名字
        /// <summary>
        /// Declared as uint, so a negative rank cannot be stored. When the panel is filled, 0 and
        /// any value above 10 fall back to the shared badge.
        /// </summary>
        public uint m_nRank;//排名
        public ulong m_nScore;//分值
        public EntityLibrary.ERankType m_eRankType;//排行榜类型
        public ERankRewardType m_eRewardID;//排行榜奖励ID
    };

    /// <summary>
    /// Queues a plain text box for one of the four styles that are neither icon nor rank. Nothing
    /// is shown here: the arguments are stored and m_ShowUITimer is armed, and _OnTickShowMenuTimer
    /// fills and activates the panel once the wait ends. nButtonType defaults to 0, which leaves
    /// the publish flag clear for the yes/no styles.
    /// </summary>
    public void ShowMessageBoxUI(EFunctionType eType, EMsgBoxStyle eStyle, string sTitle, string sContent,
            int nButtonType = 0)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "ShowMessageBoxUI, eType=" + eType + ", eStyle:" + eStyle + ", sTitle:" + sTitle + ", sContent:" + sContent);
        }
        //判断如果还再初始化中，异常处理，先隐藏界面，防止出现2个界面
        if (m_ShowUITimer.IsEnable())
        {
            PeldevioDebug.Warning(LOG_SCOP, "ShowMessageBoxUI, show 2 msgbox at the same time, eType=" + eType);
            // A request is still waiting. Disarming the timer and hiding the panels drops it, and
            // the assignments below overwrite its arguments, so only the latest call is shown. The
            // check looks only at the pending timer; a panel already on screen from an earlier,
            // completed show is not hidden here.
            m_ShowUITimer.EnableTimer(false, 1f);
            HideUI();
        }
        // The icon and rank fields are left as earlier calls set them; the ESMT_SHOW_MSGBOX branch
        // of _OnTickShowMenuTimer does not read them.
        m_ShowMsgBoxArgu.m_eShowType = EShowMsgBoxType.ESMT_SHOW_MSGBOX;
        m_ShowMsgBoxArgu.m_eType = eType;
        m_ShowMsgBoxArgu.m_eStyle = eStyle;
        m_ShowMsgBoxArgu.m_sTitle = sTitle;
        m_ShowMsgBoxArgu.m_sContent = sContent;
        m_ShowMsgBoxArgu.m_nButtonType = nButtonType;
        //延迟显示界面
        m_ShowUITimer.EnableTimer(true, m_fShowUIWaitSec);
    }

    /// <summary>
    /// Queues an item box for EMBS_YES_NO_CANCEL_ICON or EMBS_OK_CANCEL_ICON, using the same
    /// delayed path as ShowMessageBoxUI. nButtonType has no default here because the icon pages
    /// read the icon flags from it; with neither 32 nor 64 set, the bag icon group is shown. Only
    /// the OK icon page displays sName.
    /// </summary>
    public void ShowIconMessageBoxUI(EFunctionType eType, EMsgBoxStyle eStyle, string sTitle, string sContent, string sIconSprite, string sIconSprite2, string sName, string sIconName, int nButtonType)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "ShowIconMessageBoxUI, eType=" + eType + ", eStyle:" + eStyle + ", sTitle:" + sTitle + ", sContent:" + sContent + ", sIconSprite=" + sIconSprite + ", sIconSprite=" + sIconSprite + ", nButtonType=" + nButtonType);
        }
        //判断如果还再初始化中，异常处理，先隐藏界面，防止出现2个界面
        if (m_ShowUITimer.IsEnable())
        {
            PeldevioDebug.Error(LOG_SCOP, "ShowIconMessageBoxUI, show 2 msgbox at the same time, eType=" + eType);
            m_ShowUITimer.EnableTimer(false, 1f);
            HideUI();
        }
        // The rank and score fields are left from earlier calls; the icon branch of
        // _OnTickShowMenuTimer does not read them.
        m_ShowMsgBoxArgu.m_eShowType = EShowMsgBoxType.ESMT_SHOW_MSGBOX_ICON;
        m_ShowMsgBoxArgu.m_eType = eType;
        m_ShowMsgBoxArgu.m_eStyle = eStyle;
        m_ShowMsgBoxArgu.m_sTitle = sTitle;
        m_ShowMsgBoxArgu.m_sContent = sContent;
        m_ShowMsgBoxArgu.m_sIconSprite = sIconSprite;
        m_ShowMsgBoxArgu.m_sIconSprite2 = sIconSprite2;
        m_ShowMsgBoxArgu.m_sName = sName;
        m_ShowMsgBoxArgu.m_sIconName = sIconName;
        m_ShowMsgBoxArgu.m_nButtonType = nButtonType;
        //延迟显示界面
        m_ShowUITimer.EnableTimer(true, m_fShowUIWaitSec);
    }

    /// <summary>
    /// Queues a ranking box for EMBS_YES_NO_CANCEL_RANK through the same delayed path. nRank and
    /// nScore are displayed as numbers, and nRank also selects the badge and crown sprites when the
    /// panel is filled.
    /// </summary>
    public void ShowRankMessageBoxUI(EFunctionType eType, EMsgBoxStyle eStyle, string sTitle,
        uint nRank, ulong nScore, EntityLibrary.ERankType eRankType, int nButtonType = 0)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "ShowRankMessageBoxUI, eType=" + eType + ", eStyle:" + eStyle + ", sTitle:" + sTitle + ", nRank:" + nRank + ", nScore:" + nScore + ", eRankType=" + eRankType + ", nButtonType:" + nButtonType);
        }
        //判断如果还再初始化中，异常处理，先隐藏界面，防止出现2个界面
        if (m_ShowUITimer.IsEnable())
        {
            PeldevioDebug.Error(LOG_SCOP, "ShowRankMessageBoxUI, show 2 msgbox at the same time, eType=" + eType);
            m_ShowUITimer.EnableTimer(false, 1f);
            HideUI();
        }
        // m_sContent is not written for this kind of box. The rank page has no content label, so
        // any content left from an earlier call is never displayed.
        m_ShowMsgBoxArgu.m_eShowType = EShowMsgBoxType.ESMT_SHOW_MSGBOX_RANK;
        m_ShowMsgBoxArgu.m_eType = eType;
        m_ShowMsgBoxArgu.m_eStyle = eStyle;
        m_ShowMsgBoxArgu.m_sTitle = sTitle;
        m_ShowMsgBoxArgu.m_nRank = nRank;
        m_ShowMsgBoxArgu.m_nScore = nScore;
        m_ShowMsgBoxArgu.m_eRankType = eRankType;
        m_ShowMsgBoxArgu.m_nButtonType = nButtonType;
        m_ShowUITimer.EnableTimer(true, m_fShowUIWaitSec);
    }

    /// <summary>
    /// Deactivates the seven panels through UIManager.SetUIActive without touching either timer. A
    /// request still pending in m_ShowUITimer therefore appears after this call unless the caller
    /// also disarms the timer, as the Show methods do before calling it.
    /// </summary>
    public void HideUI()
    {
        UIManager.SetUIActive(m_OKPage.m_PanelGameObject, false);
        UIManager.SetUIActive(m_OKBigPage.m_PanelGameObject, false);
        UIManager.SetUIActive(m_OKIconPage.m_PanelGameObject, false);
        UIManager.SetUIActive(m_YNPage.m_PanelGameObject, false);
        UIManager.SetUIActive(m_YNBigPage.m_PanelGameObject, false);
        UIManager.SetUIActive(m_YNIconPage.m_PanelGameObject, false);
        UIManager.SetUIActive(m_YNRankPage.m_PanelGameObject, false);
    }

    /// <summary>
    /// Returns true from the moment a Show call arms the timer, before any panel is active, and
    /// otherwise whenever any of the seven panels is active. It returns false only when nothing is
    /// pending and every panel is inactive.
    /// </summary>
    public bool IsVisible()
    {
        //显示界面计时器有效
        if (m_ShowUITimer.IsEnable())
        {
            return true;
        }

        //确定和取消的UI
        if (UIManager.IsUIActive(m_OKPage.m_PanelGameObject))
        {
            return true;
        }
        //确定和取消的大UI
        if (UIManager.IsUIActive(m_OKBigPage.m_PanelGameObject))
        {
            return true;
        }
        //确定和取消的ICON的UI
        if (UIManager.IsUIActive(m_OKIconPage.m_PanelGameObject))
        {
            return true;
        }

        //是和否的UI
        if (UIManager.IsUIActive(m_YNPage.m_PanelGameObject))
        {
            return true;
        }
        //是和否的大UI
        if (UIManager.IsUIActive(m_YNBigPage.m_PanelGameObject))
        {
            return true;
        }
        //是和否的ICON的UI
        if (UIManager.IsUIActive(m_YNIconPage.m_PanelGameObject))
        {
            return true;
        }
        //是和否的Rank的UI
        if (UIManager.IsUIActive(m_YNRankPage.m_PanelGameObject))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each Get...UIFunction method returns the function type recorded when that page was last
    /// filled. The click handlers hide the panel but do not clear this value, so it still describes
    /// the box that was just closed.
    /// </summary>
    public EFunctionType GetOKUIFunction()
    {
        return m_OKPage.m_eFunction;
    }

    public EFunctionType GetOKBigUIFunction()
    {
        return m_OKBigPage.m_eFunction;
    }

    public EFunctionType GetOKIconUIFunction()
    {
        return m_OKIconPage.m_eFunction;
    }

    public EFunctionType GetYNUIFunction()
    {
        return m_YNPage.m_eFunction;
    }

    public EFunctionType GetYNBigUIFunction()
    {
        return m_YNBigPage.m_eFunction;
    }

    public EFunctionType GetYNIconUIFunction()
    {
        return m_YNIconPage.m_eFunction;
    }

    public EFunctionType GetYNRankUIFunction()
    {
        return m_YNRankPage.m_eFunction;
    }

    /// <summary>
    /// Returns a copy of the stored arguments, because SShowMsgBoxArgu is a struct; changing the
    /// copy does not affect a pending show.
    /// </summary>
    public SShowMsgBoxArgu ShowMsgBoxArgu
    {
        get
        {
            return m_ShowMsgBoxArgu;
        }
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Destroys any panel object that the checked pages already hold, then subscribes the click
        // handlers. The panels are built later by Init, called from Update, which opens a page
        // only while its m_PanelGameObject is null.
        if (null != m_OKPage.m_PanelGameObject)
        {
            UnityEngine.Object.Destroy(m_OKPage.m_PanelGameObject);
        }
        if (null != m_OKBigPage.m_PanelGameObject)
        {
            UnityEngine.Object.Destroy(m_OKBigPage.m_PanelGameObject);
        }
        if (null != m_YNPage.m_PanelGameObject)
        {
            UnityEngine.Object.Destroy(m_YNPage.m_PanelGameObject);
        }
        if (null != m_YNBigPage.m_PanelGameObject)
        {
            UnityEngine.Object.Destroy(m_YNBigPage.m_PanelGameObject);
        }
        if (null != m_YNIconPage.m_PanelGameObject)
        {
            UnityEngine.Object.Destroy(m_YNIconPage.m_PanelGameObject);
        }
        if (null != m_YNRankPage.m_PanelGameObject)
        {
            UnityEngine.Object.Destroy(m_YNRankPage.m_PanelGameObject);
        }
        //注册事件
        Register();
    }

    /// <summary>
    /// Closes the panels through Game.CloseUI and then removes the click handlers, pairing the
    /// subscriptions made in Start so the handlers do not outlive this component.
    /// </summary>
    void OnDestroy()
    {
        //关闭界面
        if (null != m_OKPage.m_PanelGameObject)
        {
            Game.CloseUI(m_OKPage.m_PanelGameObject);
        }
        if (null != m_OKBigPage.m_PanelGameObject)
        {
            Game.CloseUI(m_OKBigPage.m_PanelGameObject);
        }
        if (null != m_YNPage.m_PanelGameObject)
        {
            Game.CloseUI(m_YNPage.m_PanelGameObject);
        }
        if (null != m_YNBigPage.m_PanelGameObject)
        {
            Game.CloseUI(m_YNBigPage.m_PanelGameObject);
        }
        if (null != m_YNIconPage.m_PanelGameObject)
        {
            Game.CloseUI(m_YNIconPage.m_PanelGameObject);
        }
        if (null != m_YNRankPage.m_PanelGameObject)
        {
            Game.CloseUI(m_YNRankPage.m_PanelGameObject);
        }
        //注销事件
        UnRegister();
    }

    /// <summary>
    /// Subscribes one handler for each button event key: the OK pages have Back and OK, and the
    /// yes/no pages have Back, Yes and No, making eighteen subscriptions in all. Each line has a
    /// matching removal in UnRegister, so a handler added here must also be removed there.
    /// </summary>
    private void Register()
    {
        UIEventManager.OnClickEvent.GetEvent(m_sOKUIBackEvent).OnEvent += _OnClickOKUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKUIOKEvent).OnEvent += _OnClickOKUIOkButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKBigUIBackEvent).OnEvent += _OnClickOKBigUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKBigUIOKEvent).OnEvent += _OnClickOKBigUIOkButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKIconUIBackEvent).OnEvent += _OnClickOKIconUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKIconUIOKEvent).OnEvent += _OnClickOKIconUIOkButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNUIBackEvent).OnEvent += _OnClickYNUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNUIYesEvent).OnEvent += _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNUINoEvent).OnEvent += _OnClickYNUINoButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNBigUIBackEvent).OnEvent += _OnClickYNBigUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNBigUIYesEvent).OnEvent += _OnClickYNBigUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNBigUINoEvent).OnEvent += _OnClickYNBigUINoButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNIconUIBackEvent).OnEvent += _OnClickYNIconUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNIconUIYesEvent).OnEvent += _OnClickYNIconUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNIconUINoEvent).OnEvent += _OnClickYNIconUINoButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNRankUIBackEvent).OnEvent += _OnClickYNRankUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNRankUIYesEvent).OnEvent += _OnClickYNRankUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNRankUINoEvent).OnEvent += _OnClickYNRankUINoButton;
    }

    /// <summary>
    /// Mirrors Register line for line with -=. A handler left out here would stay attached to its
    /// event after OnDestroy.
    /// </summary>
    private void UnRegister()
    {
        UIEventManager.OnClickEvent.GetEvent(m_sOKUIBackEvent).OnEvent -= _OnClickOKUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKUIOKEvent).OnEvent -= _OnClickOKUIOkButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKBigUIBackEvent).OnEvent -= _OnClickOKBigUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKBigUIOKEvent).OnEvent -= _OnClickOKBigUIOkButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKIconUIBackEvent).OnEvent -= _OnClickOKIconUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sOKIconUIOKEvent).OnEvent -= _OnClickOKIconUIOkButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNUIBackEvent).OnEvent -= _OnClickYNUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNUIYesEvent).OnEvent -= _OnClickYNUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNUINoEvent).OnEvent -= _OnClickYNUINoButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNBigUIBackEvent).OnEvent -= _OnClickYNBigUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNBigUIYesEvent).OnEvent -= _OnClickYNBigUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNBigUINoEvent).OnEvent -= _OnClickYNBigUINoButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNIconUIBackEvent).OnEvent -= _OnClickYNIconUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNIconUIYesEvent).OnEvent -= _OnClickYNIconUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNIconUINoEvent).OnEvent -= _OnClickYNIconUINoButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNRankUIBackEvent).OnEvent -= _OnClickYNRankUIBackButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNRankUIYesEvent).OnEvent -= _OnClickYNRankUIYesButton;
        UIEventManager.OnClickEvent.GetEvent(m_sYNRankUINoEvent).OnEvent -= _OnClickYNRankUINoButton;
    }

    /// <summary>
    /// Builds the seven pages once, in a fixed order. For each page it opens the prefab with
    /// Game.OpenUIAtMain, looks up the labels, buttons and icon groups by scene path, and hides the
    /// finished panel. Any failed lookup returns early and leaves m_bInit false, so Update calls
    /// this method again on the next frame. A page's block runs only while its panel is null, so
    /// pages whose panel already exists are skipped on later calls.
    /// </summary>
    private void Init()
    {
        // Nothing is built while a level is loading; m_bInit stays false and the attempt repeats
        // on the next Update.
        if (Application.isLoadingLevel)
        {
            return;
        }
        // 确定&取消界面
        if (null == m_OKPage.m_PanelGameObject)
        {
            // The lookups in each block must come before the panel is deactivated at the end of
            // that block, because GameObject.Find only returns active objects.
            m_OKPage.m_PanelGameObject = Game.OpenUIAtMain("MsgBoxOKUIPrefab", true);
            if (null == m_OKPage.m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKPage.m_PanelGameObject is null");
                return;
            }
            //界面节点
            m_OKPage.m_TitleLabel = GameObject.Find("MsgBoxOKUIPanel/TitleLabel").GetComponent<UILabel>();
            if (null == m_OKPage.m_TitleLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKPage.m_TitleLabel is null");
                return;
            }
            m_OKPage.m_ContentLabel = GameObject.Find("MsgBoxOKUIPanel/ContentLabel").GetComponent<UILabel>();
            if (null == m_OKPage.m_ContentLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKPage.m_ContentLabel is null");
                return;
            }
            m_OKPage.m_OKBtn = GameObject.Find("MsgBoxOKUIPanel/OKButton").GetComponent<UIButton>();
            if (null == m_OKPage.m_OKBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKPage.m_OKBtn is null");
                return;
            }
            //配置Depth
            UIManager.SetUIPositionZ(m_OKPage.m_PanelGameObject, UICommonConst.m_fTopZOrder);
            //隐藏界面
            m_OKPage.m_PanelGameObject.SetActive(false);
        }
        // 确定&取消的BIG UI
        if (null == m_OKBigPage.m_PanelGameObject)
        {
            m_OKBigPage.m_PanelGameObject = Game.OpenUIAtMain("MsgBoxOKBigUIPrefab", true);
            if (null == m_OKBigPage.m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKBigPage.m_PanelGameObject is null");
                return;
            }
            //界面节点
            m_OKBigPage.m_TitleLabel = GameObject.Find("MsgBoxOKBigUIPanel/TitleLabel").GetComponent<UILabel>();
            if (null == m_OKBigPage.m_TitleLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKBigPage.m_TitleLabel is null");
                return;
            }
            // The big pages also keep the BoxCollider of the content line and the scroll bar.
            // _DelayShowMessageBoxUI resizes the collider to the text height, and
            // _OnTickInitScrollTimer resets the scroll bar.
            m_OKBigPage.m_ContentColider = GameObject.Find("MsgBoxOKBigUIPanel/ContentClipPanel/UIGrid/Line").GetComponent<BoxCollider>();
            if (null == m_OKBigPage.m_ContentColider)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKBigPage.m_ContentColider is null");
                return;
            }
            m_OKBigPage.m_ContentScrollBar = GameObject.Find("MsgBoxOKBigUIPanel/ContentClipScrollBar").GetComponent<UIScrollBar>();
            if (null == m_OKBigPage.m_ContentScrollBar)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKBigPage.m_ContentScrollBar is null");
                return;
            }
            m_OKBigPage.m_ContentLabel = GameObject.Find("MsgBoxOKBigUIPanel/ContentClipPanel/UIGrid/Line/UILabel").GetComponent<UILabel>();
            if (null == m_OKBigPage.m_ContentLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKBigPage.m_ContentLabel is null");
                return;
            }
            m_OKBigPage.m_OKBtn = GameObject.Find("MsgBoxOKBigUIPanel/OKButton").GetComponent<UIButton>();
            if (null == m_OKBigPage.m_OKBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKBigPage.m_OKBtn is null");
                return;
            }
            //配置Depth
            UIManager.SetUIPositionZ(m_OKBigPage.m_PanelGameObject, UICommonConst.m_fTopZOrder);
            //隐藏界面
            m_OKBigPage.m_PanelGameObject.SetActive(false);
        }
        // 确定&取消的ICON的UI
        if (null == m_OKIconPage.m_PanelGameObject)
        {
            m_OKIconPage.m_PanelGameObject = Game.OpenUIAtMain("MsgBoxOKIconUIPrefab", true);
            if (null == m_OKIconPage.m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKIconPage.m_PanelGameObject is null");
                return;
            }
            //界面节点
            m_OKIconPage.m_TitleLabel = GameObject.Find("MsgBoxOKIconUIPanel/TitleLabel").GetComponent<UILabel>();
            if (null == m_OKIconPage.m_TitleLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKIconPage.m_TitleLabel is null");
                return;
            }
            m_OKIconPage.m_NameLabel = GameObject.Find("MsgBoxOKIconUIPanel/CurrentPanel/NameLabel").GetComponent<UILabel>();
            if (null == m_OKIconPage.m_NameLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKIconPage.m_NameLabel is null");
                return;
            }
            m_OKIconPage.m_IconNameLabel = GameObject.Find("MsgBoxOKIconUIPanel/CurrentPanel/IconNameLabel").GetComponent<UILabel>();
            if (null == m_OKIconPage.m_IconNameLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKIconPage.m_IconNameLabel is null");
                return;
            }
            m_OKIconPage.m_ContentLabel = GameObject.Find("MsgBoxOKIconUIPanel/CurrentPanel/ContentLabel").GetComponent<UILabel>();
            if (null == m_OKIconPage.m_ContentLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKIconPage.m_ContentLabel is null");
                return;
            }
            // Each icon group receives its scene path through SetPanelID before its Init is
            // called. If Init returns false, this method returns without logging anything of its
            // own, leaving m_bInit false.
            m_OKIconPage.m_BagIconField.SetPanelID("MsgBoxOKIconUIPanel/CurrentPanel/IconGroup/BagGroup");
            if (!m_OKIconPage.m_BagIconField.Init())
            {
                return;
            }
            m_OKIconPage.m_AchiveIconField.SetPanelID("MsgBoxOKIconUIPanel/CurrentPanel/IconGroup/AchiveGroup");
            if (!m_OKIconPage.m_AchiveIconField.Init())
            {
                return;
            }
            m_OKIconPage.m_ScholarIconField.SetPanelID("MsgBoxOKIconUIPanel/CurrentPanel/IconGroup/ScholarshipGroup");
            if (!m_OKIconPage.m_ScholarIconField.Init())
            {
                return;
            }
            m_OKIconPage.m_OKBtn = GameObject.Find("MsgBoxOKIconUIPanel/OKButton").GetComponent<UIButton>();
            if (null == m_OKIconPage.m_OKBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_OKIconPage.m_OKBtn is null");
                return;
            }
            //配置Depth
            UIManager.SetUIPositionZ(m_OKIconPage.m_PanelGameObject, UICommonConst.m_fTopZOrder);
            //隐藏界面
            m_OKIconPage.m_PanelGameObject.SetActive(false);
        }

        // 是&取消&否的UI
        if (null == m_YNPage.m_PanelGameObject)
        {
            m_YNPage.m_PanelGameObject = Game.OpenUIAtMain("MsgBoxYNUIPrefab", true);
            if (null == m_YNPage.m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNPage.m_PanelGameObject is null");
                return;
            }
            //界面节点
            m_YNPage.m_TitleLabel = GameObject.Find("MsgBoxYNUIPanel/TitleLabel").GetComponent<UILabel>();
            if (null == m_YNPage.m_TitleLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNPage.m_TitleLabel is null");
                return;
            }
            m_YNPage.m_ContentLabel = GameObject.Find("MsgBoxYNUIPanel/ContentLabel").GetComponent<UILabel>();
            if (null == m_YNPage.m_ContentLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNPage.m_ContentLabel is null");
                return;
            }
            m_YNPage.m_YesBtn = GameObject.Find("MsgBoxYNUIPanel/YesButton").GetComponent<UIButton>();
            if (null == m_YNPage.m_YesBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNPage.m_YesBtn is null");
                return;
            }
            m_YNPage.m_NoBtn = GameObject.Find("MsgBoxYNUIPanel/NoButton").GetComponent<UIButton>();
            if (null == m_YNPage.m_NoBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNPage.m_NoBtn is null");
                return;
            }
            //配置Depth
            UIManager.SetUIPositionZ(m_YNPage.m_PanelGameObject, UICommonConst.m_fTopZOrder);
            //隐藏界面
            m_YNPage.m_PanelGameObject.SetActive(false);
        }
        // 是&取消&否的大UI
        if (null == m_YNBigPage.m_PanelGameObject)
        {
            m_YNBigPage.m_PanelGameObject = Game.OpenUIAtMain("MsgBoxYNBigUIPrefab", true);
            if (null == m_YNBigPage.m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNBigPage.m_PanelGameObject is null");
                return;
            }
            //界面节点
            m_YNBigPage.m_TitleLabel = GameObject.Find("MsgBoxYNBigUIPanel/TitleLabel").GetComponent<UILabel>();
            if (null == m_YNBigPage.m_TitleLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNBigPage.m_TitleLabel is null");
                return;
            }
            m_YNBigPage.m_ContentColider = GameObject.Find("MsgBoxYNBigUIPanel/ContentClipPanel/UIGrid/Line").GetComponent<BoxCollider>();
            if (null == m_YNBigPage.m_ContentColider)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNBigPage.m_ContentColider is null");
                return;
            }
            m_YNBigPage.m_ContentScrollBar = GameObject.Find("MsgBoxYNBigUIPanel/ContentClipScrollBar").GetComponent<UIScrollBar>();
            if (null == m_YNBigPage.m_ContentScrollBar)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNBigPage.m_ContentScrollBar is null");
                return;
            }
            m_YNBigPage.m_ContentLabel = GameObject.Find("MsgBoxYNBigUIPanel/ContentClipPanel/UIGrid/Line/UILabel").GetComponent<UILabel>();
            if (null == m_YNBigPage.m_ContentLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNBigPage.m_ContentLabel is null");
                return;
            }
            m_YNBigPage.m_YesBtn = GameObject.Find("MsgBoxYNBigUIPanel/YesButton").GetComponent<UIButton>();
            if (null == m_YNBigPage.m_YesBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNBigPage.m_YesBtn is null");
                return;
            }
            m_YNBigPage.m_NoBtn = GameObject.Find("MsgBoxYNBigUIPanel/NoButton").GetComponent<UIButton>();
            if (null == m_YNBigPage.m_NoBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNBigPage.m_NoBtn is null");
                return;
            }
            //配置Depth
            UIManager.SetUIPositionZ(m_YNBigPage.m_PanelGameObject, UICommonConst.m_fTopZOrder);
            //隐藏界面
            m_YNBigPage.m_PanelGameObject.SetActive(false);
        }
        // 是&取消&否的ICON的UI
        if (null == m_YNIconPage.m_PanelGameObject)
        {
            m_YNIconPage.m_PanelGameObject = Game.OpenUIAtMain("MsgBoxYNIconUIPrefab", true);
            if (null == m_YNIconPage.m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNIconPage.m_PanelGameObject is null");
                return;
            }
            //界面节点
            m_YNIconPage.m_TitleLabel = GameObject.Find("MsgBoxYNIconUIPanel/TitleLabel").GetComponent<UILabel>();
            if (null == m_YNIconPage.m_TitleLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNIconPage.m_TitleLabel is null");
                return;
            }
            //物品
            m_YNIconPage.m_BagIconField.SetPanelID("MsgBoxYNIconUIPanel/IconGroup/BagGroup");
            if (!m_YNIconPage.m_BagIconField.Init())
            {
                return;
            }
            m_YNIconPage.m_AchiveIconField.SetPanelID("MsgBoxYNIconUIPanel/IconGroup/AchiveGroup");
            if (!m_YNIconPage.m_AchiveIconField.Init())
            {
                return;
            }
            m_YNIconPage.m_ScholarIconField.SetPanelID("MsgBoxYNIconUIPanel/IconGroup/ScholarshipGroup");
            if (!m_YNIconPage.m_ScholarIconField.Init())
            {
                return;
            }
            // The yes/no icon page has no name label; the icon name label is the last widget
            // looked up on this page.
            m_YNIconPage.m_ContentLabel = GameObject.Find("MsgBoxYNIconUIPanel/ContentLabel").GetComponent<UILabel>();
            if (null == m_YNIconPage.m_ContentLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNIconPage.m_ContentLabel is null");
                return;
            }
            m_YNIconPage.m_YesBtn = GameObject.Find("MsgBoxYNIconUIPanel/YesButton").GetComponent<UIButton>();
            if (null == m_YNIconPage.m_YesBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNIconPage.m_YesBtn is null");
                return;
            }
            m_YNIconPage.m_NoBtn = GameObject.Find("MsgBoxYNIconUIPanel/NoButton").GetComponent<UIButton>();
            if (null == m_YNIconPage.m_NoBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNIconPage.m_NoBtn is null");
                return;
            }
            m_YNIconPage.m_IconNameLabel = GameObject.Find("MsgBoxYNIconUIPanel/IconNameLabel").GetComponent<UILabel>();
            if (null == m_YNIconPage.m_IconNameLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNIconPage.m_IconNameLabel is null");
                return;
            }
            //配置Depth
            UIManager.SetUIPositionZ(m_YNIconPage.m_PanelGameObject, UICommonConst.m_fTopZOrder);
            //隐藏界面
            m_YNIconPage.m_PanelGameObject.SetActive(false);
        }

        // 是&取消&否的Rank的UI
        if (null == m_YNRankPage.m_PanelGameObject)
        {
            // The rank page keeps the rank and score labels and two sprites, the IconPic badge and
            // the RewardPic crown, which _DelayShowRankMessageBoxUI sets according to the rank.
            m_YNRankPage.m_PanelGameObject = Game.OpenUIAtMain("MsgBoxYNRankUIPrefab", true);
            if (null == m_YNRankPage.m_PanelGameObject)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_PanelGameObject is null");
                return;
            }
            //界面节点
            m_YNRankPage.m_TitleLabel = GameObject.Find("MsgBoxYNRankUIPanel/TitleLabel").GetComponent<UILabel>();
            if (null == m_YNRankPage.m_TitleLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_TitleLabel is null");
                return;
            }
            m_YNRankPage.m_RankLabel = GameObject.Find("MsgBoxYNRankUIPanelContentPanel/RankLabel").GetComponent<UILabel>();
            if (null == m_YNRankPage.m_RankLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_RankLabel is null");
                return;
            }
            m_YNRankPage.m_ScoreLabel = GameObject.Find("MsgBoxYNRankUIPanelContentPanel/ScoreLabel").GetComponent<UILabel>();
            if (null == m_YNRankPage.m_ScoreLabel)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_ScoreLabel is null");
                return;
            }
            m_YNRankPage.m_RewardPic = GameObject.Find("MsgBoxYNRankUIPanelContentPanel/RewardPic").GetComponent<UISprite>();
            if (null == m_YNRankPage.m_RewardPic)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_RewardPic is null");
                return;
            }
            m_YNRankPage.m_IconPic = GameObject.Find("MsgBoxYNRankUIPanelContentPanel/IconPic").GetComponent<UISprite>();
            if (null == m_YNRankPage.m_IconPic)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_IconPic is null");
                return;
            }
            m_YNRankPage.m_YesBtn = GameObject.Find("MsgBoxYNRankUIPanel/YesButton").GetComponent<UIButton>();
            if (null == m_YNRankPage.m_YesBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_YesBtn is null");
                return;
            }
            m_YNRankPage.m_NoBtn = GameObject.Find("MsgBoxYNRankUIPanel/NoButton").GetComponent<UIButton>();
            if (null == m_YNRankPage.m_NoBtn)
            {
                PeldevioDebug.Error(LOG_SCOP, "Init, m_YNRankPage.m_NoBtn is null");
                return;
            }
            //配置Depth
            UIManager.SetUIPositionZ(m_YNRankPage.m_PanelGameObject, UICommonConst.m_fTopZOrder);
            //隐藏界面
            m_YNRankPage.m_PanelGameObject.SetActive(false);
        }

        // Reached only if no block returned early during this call. From here on, Update stops
        // calling Init and starts ticking the timers.
        m_bInit = true;

    }

    void OnGUI()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Until setup finishes, each frame goes to Init and the timers are not ticked, so a Show
        // request made early waits until the panels exist.
        if (!m_bInit)
        {
            Init();
            return;
        }
        // The show tick runs first because it is what arms m_InitScrollTimer.
        _OnTickShowMenuTimer();
        _OnTickInitScrollTimer();
    }

    /// <summary>
    /// When m_ShowUITimer fires, passes the stored arguments to the _Delay method selected by
    /// m_eShowType. It then arms the scroll timer and hides the content text of the big styles
    /// until that timer fires.
    /// </summary>
    private void _OnTickShowMenuTimer()
    {
        if (m_ShowUITimer.TickTimer())
        {
            if (m_bDebugLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "_OnTickShowMenuTimer");
            }
            //设置界面属性
            switch (m_ShowMsgBoxArgu.m_eShowType)
            {
                case EShowMsgBoxType.ESMT_SHOW_MSGBOX:
                    _DelayShowMessageBoxUI(m_ShowMsgBoxArgu.m_eType, m_ShowMsgBoxArgu.m_eStyle, m_ShowMsgBoxArgu.m_sTitle, m_ShowMsgBoxArgu.m_sContent, m_ShowMsgBoxArgu.m_nButtonType);
                    // Armed for every show type. Only the two big styles have a scroll bar to
                    // reset; for the others, _OnTickInitScrollTimer changes nothing.
                    m_InitScrollTimer.EnableTimer(true, m_fInitScrollWaitSec);
                    break;
                case EShowMsgBoxType.ESMT_SHOW_MSGBOX_ICON:
                    _DelayShowIconMessageBoxUI(m_ShowMsgBoxArgu.m_eType, m_ShowMsgBoxArgu.m_eStyle, m_ShowMsgBoxArgu.m_sTitle, m_ShowMsgBoxArgu.m_sContent, m_ShowMsgBoxArgu.m_sIconAtlas, m_ShowMsgBoxArgu.m_sIconSprite, m_ShowMsgBoxArgu.m_sIconSprite2, m_ShowMsgBoxArgu.m_sName, m_ShowMsgBoxArgu.m_sIconName, m_ShowMsgBoxArgu.m_nButtonType);
                    m_InitScrollTimer.EnableTimer(true, m_fInitScrollWaitSec);
                    break;
                case EShowMsgBoxType.ESMT_SHOW_MSGBOX_RANK:
                    _DelayShowRankMessageBoxUI(m_ShowMsgBoxArgu.m_eType, m_ShowMsgBoxArgu.m_eStyle, m_ShowMsgBoxArgu.m_sTitle, m_ShowMsgBoxArgu.m_nRank, m_ShowMsgBoxArgu.m_nScore, m_ShowMsgBoxArgu.m_nButtonType);
                    m_InitScrollTimer.EnableTimer(true, m_fInitScrollWaitSec);
                    break;
                default:
                    // Not reachable through the Show methods, since each writes one of the three
                    // handled types. Returning here also skips the alpha change.
                    PeldevioDebug.Error(LOG_SCOP, "ShowIconMessageBoxUI, style error, m_eShowType=" + m_ShowMsgBoxArgu.m_eShowType);
                    return;
            }
            // The big styles' content goes to alpha 0 right after the panel is filled, so the text
            // is not visible before the scroll bar is reset.
            _SetLabelAlpha(false);
        }
    }

    /// <summary>
    /// When m_InitScrollTimer fires, resets the scroll bar of the big page named by m_eStyle and
    /// makes its content text visible again. For the other styles only the alpha call runs, and it
    /// changes nothing.
    /// </summary>
    private void _OnTickInitScrollTimer()
    {
        if (m_InitScrollTimer.TickTimer())
        {
            if (m_bDebugLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "_OnTickInitScrollTimer");
            }
            //设置位置
            switch (m_ShowMsgBoxArgu.m_eStyle)
            {
                case EMsgBoxStyle.EMBS_OK_CANCEL_BIG:
                    // Assigning 1 before 0 makes the final assignment a real change even when the
                    // bar already sat at 0, so the scroll position is applied for the new text
                    // rather than kept from the previous box.
                    m_OKBigPage.m_ContentScrollBar.value = 1.0f;
                    m_OKBigPage.m_ContentScrollBar.value = 0.0f;
                        break;
                case EMsgBoxStyle.EMBS_YES_NO_CANCEL_BIG:
                    m_YNBigPage.m_ContentScrollBar.value = 1.0f;
                    m_YNBigPage.m_ContentScrollBar.value = 0.0f;
                        break;
            }
            _SetLabelAlpha(true);
        }
    }

    /// <summary>
    /// Sets the content alpha to 0 or 1 for EMBS_OK_CANCEL_BIG and EMBS_YES_NO_CANCEL_BIG only. The
    /// style is read from the stored arguments rather than passed in, so both ticks act on the same
    /// page.
    /// </summary>
    private void _SetLabelAlpha(bool bShow)
    {
        float fAlpha = 0.0f;
        if (bShow)
        {
            fAlpha = 1.0f;
        }
        //设置透明度
        switch (m_ShowMsgBoxArgu.m_eStyle)
        {
            case EMsgBoxStyle.EMBS_OK_CANCEL_BIG:
                m_OKBigPage.m_ContentLabel.alpha = fAlpha;
                break;
            case EMsgBoxStyle.EMBS_YES_NO_CANCEL_BIG:
                m_YNBigPage.m_ContentLabel.alpha = fAlpha;
                break;
        }
    }

    /// <summary>
    /// Fills in and activates the page for one of the plain styles. Each case records eType on the
    /// page and sets the title and content. It then sets the button captions as sprites or as
    /// translated text, depending on m_bDebugShowTextPic. The OK styles get a single Confirm
    /// caption; the yes/no styles get Publish/Ignore or Yes/No according to the publish flag in
    /// nButtonType.
    /// </summary>
    private void _DelayShowMessageBoxUI(EFunctionType eType, EMsgBoxStyle eStyle, string sTitle, string sContent, int nButtonType)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_DelayShowMessageBoxUI, eType=" + eType + ", eStyle:" + eStyle + ", sTitle:" + sTitle + ", sContent:" + sContent);
        }
        GameObject Content = null;
        switch (eStyle)
        {
            case EMsgBoxStyle.EMBS_OK_CANCEL:
                m_OKPage.m_eFunction = eType;
                Content = m_OKPage.m_PanelGameObject;
                m_OKPage.m_TitleLabel.text = sTitle;
                m_OKPage.m_ContentLabel.text = sContent;
                // Caption mode. With m_bDebugShowTextPic set, the text label is hidden by passing
                // string.Empty and the sprite is shown; otherwise the sprite is hidden with
                // EBTPT_MAX and the label gets the translated text.
                if (m_bDebugShowTextPic)
                {
                    _SetButtonText(m_OKPage.m_OKBtn, string.Empty);
                    _SetButtonTextPic(m_OKPage.m_OKBtn, EButtonTextPicType.EBTPT_CONFIRM);
                }
                else
                {
                    _SetButtonTextPic(m_OKPage.m_OKBtn, EButtonTextPicType.EBTPT_MAX);
                    _SetButtonText(m_OKPage.m_OKBtn, StringTranslator.GetText(m_sComfirm));
                }
                break;
            case EMsgBoxStyle.EMBS_OK_CANCEL_BIG://大界面(位移校准)
                m_OKBigPage.m_eFunction = eType;
                Content = m_OKBigPage.m_PanelGameObject;
                m_OKBigPage.m_TitleLabel.text = sTitle;
                m_OKBigPage.m_ContentLabel.text = sContent;
                //计算内容高度
                float height = UIManager.CalcStringHeight(m_OKBigPage.m_ContentLabel);
                UIManager.SetColiderSizeY(m_OKBigPage.m_ContentColider, height);
                if (m_bDebugShowTextPic)
                {
                    _SetButtonText(m_OKBigPage.m_OKBtn, string.Empty);
                    _SetButtonTextPic(m_OKBigPage.m_OKBtn, EButtonTextPicType.EBTPT_CONFIRM);
                }
                else
                {
                    _SetButtonTextPic(m_OKBigPage.m_OKBtn, EButtonTextPicType.EBTPT_MAX);
                    _SetButtonText(m_OKBigPage.m_OKBtn, StringTranslator.GetText(m_sComfirm));
                }
                break;
            case EMsgBoxStyle.EMBS_YES_NO_CANCEL:
                m_YNPage.m_eFunction = eType;
                Content = m_YNPage.m_PanelGameObject;
                m_YNPage.m_TitleLabel.text = sTitle;
                m_YNPage.m_ContentLabel.text = sContent;
                // Masks out the publish flag, 16, from nButtonType; for example, 48 masks to 16
                // and 8 masks to 0.
                if(NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_PUBLISH&nButtonType))
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNPage.m_YesBtn, EButtonTextPicType.EBTPT_PUBLISH);
                        _SetButtonTextPic(m_YNPage.m_NoBtn, EButtonTextPicType.EBTPT_INGORE);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNPage.m_YesBtn, StringTranslator.GetText(m_sPublish));
                        _SetButtonText(m_YNPage.m_NoBtn, StringTranslator.GetText(m_sIngore));
                    }
                }
                else
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNPage.m_YesBtn, EButtonTextPicType.EBTPT_YES);
                        _SetButtonTextPic(m_YNPage.m_NoBtn, EButtonTextPicType.EBTPT_NO);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNPage.m_YesBtn, StringTranslator.GetText(m_sYes));
                        _SetButtonText(m_YNPage.m_NoBtn, StringTranslator.GetText(m_sNo));
                    }
                }
                break;
            case EMsgBoxStyle.EMBS_YES_NO_CANCEL_BIG://大界面(位移校准)
                m_YNBigPage.m_eFunction = eType;
                Content = m_YNBigPage.m_PanelGameObject;
                m_YNBigPage.m_TitleLabel.text = sTitle;
                m_YNBigPage.m_ContentLabel.text = sContent;
                //计算内容高度
                float height1 = UIManager.CalcStringHeight(m_YNBigPage.m_ContentLabel);
                UIManager.SetColiderSizeY(m_YNBigPage.m_ContentColider, height1);
                if (NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_PUBLISH & nButtonType))
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNBigPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNBigPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNBigPage.m_YesBtn, EButtonTextPicType.EBTPT_PUBLISH);
                        _SetButtonTextPic(m_YNBigPage.m_NoBtn, EButtonTextPicType.EBTPT_INGORE);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNBigPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNBigPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNBigPage.m_YesBtn, StringTranslator.GetText(m_sPublish));
                        _SetButtonText(m_YNBigPage.m_NoBtn, StringTranslator.GetText(m_sIngore));
                    }
                }
                else
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNBigPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNBigPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNBigPage.m_YesBtn, EButtonTextPicType.EBTPT_YES);
                        _SetButtonTextPic(m_YNBigPage.m_NoBtn, EButtonTextPicType.EBTPT_NO);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNBigPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNBigPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNBigPage.m_YesBtn, StringTranslator.GetText(m_sYes));
                        _SetButtonText(m_YNBigPage.m_NoBtn, StringTranslator.GetText(m_sNo));
                    }
                }
                break;
            // Icon and rank styles land here when sent through ShowMessageBoxUI; no panel is
            // activated and no sound plays.
            default:
                PeldevioDebug.Error(LOG_SCOP, "ShowMessageBoxUI, style error, eStyle=" + eStyle);
                return;
        }
        // Only this path plays a sound; icon and rank boxes open silently.
        PlayCustomSound.PlaySoundPrefab("a05SoundPrefab");
        // Content has been set by every case that reaches this line, because the default branch
        // returns first.
        Content.SetActive(true);
    }

    /// <summary>
    /// Fills in and activates one of the two icon pages. Both pages get the title, content and icon
    /// name; the OK icon page also displays sName. The icon flags in nButtonType decide which icon
    /// group receives the two sprite names. The yes/no icon page takes its captions from the
    /// publish flag, in the same way as the plain yes/no pages.
    /// </summary>
    private void _DelayShowIconMessageBoxUI(EFunctionType eType, EMsgBoxStyle eStyle, string sTitle, string sContent, string sIconAtlas, string sIconSprite, string sIconSprite2, string sName, string sIconName, int nButtonType)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_DelayShowIconMessageBoxUI, eType=" + eType + ", eStyle:" + eStyle + ", sTitle:" + sTitle + ", sContent:" + sContent + ", sIconSprite=" + sIconSprite + ", sIconSprite=" + sIconSprite + ", sName=" + sName + ", sIconName=" + sIconName + ", nButtonType=" + nButtonType);
        }
        GameObject Content = null;
        switch (eStyle)
        {
            case EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON:
                m_YNIconPage.m_eFunction = eType;
                Content = m_YNIconPage.m_PanelGameObject;
                m_YNIconPage.m_TitleLabel.text = sTitle;
                m_YNIconPage.m_ContentLabel.text = sContent;
                m_YNIconPage.m_IconNameLabel.text = sIconName;
                // All three groups are hidden first, so only the group chosen below is visible,
                // whatever the previous box used.
                m_YNIconPage.m_BagIconField.ShowUI(false);
                m_YNIconPage.m_AchiveIconField.ShowUI(false);
                m_YNIconPage.m_ScholarIconField.ShowUI(false);
                // The achievement flag is tested first, then the scholarship flag, with the bag
                // group as the fallback; nButtonType 96 (32 | 64) masks to 32 in this first test
                // and so shows the achievement group.
                if (NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_ACHIVEMENT_ICON & nButtonType))
                {
                    m_YNIconPage.m_AchiveIconField.ShowUI(true);
                    m_YNIconPage.m_AchiveIconField.UpdateData(sIconSprite, sIconSprite2);
                }
                else if (NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_SCHOLARSHIP_ICON & nButtonType))
                {
                    m_YNIconPage.m_ScholarIconField.ShowUI(true);
                    m_YNIconPage.m_ScholarIconField.UpdateData(sIconSprite, sIconSprite2);
                }
                else
                {
                    m_YNIconPage.m_BagIconField.ShowUI(true);
                    m_YNIconPage.m_BagIconField.UpdateData(sIconSprite, sIconSprite2);
                }

                if (NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_PUBLISH & nButtonType))
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNIconPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNIconPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNIconPage.m_YesBtn, EButtonTextPicType.EBTPT_PUBLISH);
                        _SetButtonTextPic(m_YNIconPage.m_NoBtn, EButtonTextPicType.EBTPT_INGORE);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNIconPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNIconPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNIconPage.m_YesBtn, StringTranslator.GetText(m_sPublish));
                        _SetButtonText(m_YNIconPage.m_NoBtn, StringTranslator.GetText(m_sIngore));
                    }
                }
                else
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNIconPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNIconPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNIconPage.m_YesBtn, EButtonTextPicType.EBTPT_YES);
                        _SetButtonTextPic(m_YNIconPage.m_NoBtn, EButtonTextPicType.EBTPT_NO);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNIconPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNIconPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNIconPage.m_YesBtn, StringTranslator.GetText(m_sYes));
                        _SetButtonText(m_YNIconPage.m_NoBtn, StringTranslator.GetText(m_sNo));
                    }
                }
                break;
            // Unlike the yes/no icon page, this page has one button, always captioned Confirm, and
            // the publish flag is not read.
            case EMsgBoxStyle.EMBS_OK_CANCEL_ICON:
                m_OKIconPage.m_eFunction = eType;
                Content = m_OKIconPage.m_PanelGameObject;
                m_OKIconPage.m_TitleLabel.text = sTitle;
                m_OKIconPage.m_NameLabel.text = sName;
                m_OKIconPage.m_IconNameLabel.text = sIconName;
                m_OKIconPage.m_ContentLabel.text = sContent;
                m_OKIconPage.m_BagIconField.ShowUI(false);
                m_OKIconPage.m_AchiveIconField.ShowUI(false);
                m_OKIconPage.m_ScholarIconField.ShowUI(false);
                if (NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_ACHIVEMENT_ICON & nButtonType))
                {
                    m_OKIconPage.m_AchiveIconField.ShowUI(true);
                    m_OKIconPage.m_AchiveIconField.UpdateData(sIconSprite, sIconSprite2);
                }
                else if (NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_SCHOLARSHIP_ICON & nButtonType))
                {
                    m_OKIconPage.m_ScholarIconField.ShowUI(true);
                    m_OKIconPage.m_ScholarIconField.UpdateData(sIconSprite, sIconSprite2);
                }
                else
                {
                    m_OKIconPage.m_BagIconField.ShowUI(true);
                    m_OKIconPage.m_BagIconField.UpdateData(sIconSprite, sIconSprite2);
                }

                if (m_bDebugShowTextPic)
                {
                    _SetButtonText(m_OKIconPage.m_OKBtn, string.Empty);
                    _SetButtonTextPic(m_OKIconPage.m_OKBtn, EButtonTextPicType.EBTPT_CONFIRM);
                }
                else
                {
                    _SetButtonTextPic(m_OKIconPage.m_OKBtn, EButtonTextPicType.EBTPT_MAX);
                    _SetButtonText(m_OKIconPage.m_OKBtn, StringTranslator.GetText(m_sComfirm));
                }
                break;
            default:
                PeldevioDebug.Error(LOG_SCOP, "ShowIconMessageBoxUI, style error, eStyle=" + eStyle);
                return;
        }
        // Activated without the sound that the plain boxes play.
        Content.SetActive(true);
    }

    /// <summary>
    /// Fills in the rank page. It shows the rank and score as numbers, chooses a badge sprite from
    /// the rank, shows a crown for the top ranks, and takes the captions from the publish flag.
    /// </summary>
    private void _DelayShowRankMessageBoxUI(EFunctionType eType, EMsgBoxStyle eStyle, string sTitle,
        uint nRank, ulong nScore, int nButtonType)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_DelayShowRankMessageBoxUI, eType=" + eType + ", eStyle:" + eStyle + ", sTitle:" + sTitle + ", nRank:" + nRank + ", nScore:" + nScore + ", nButtonType:" + nButtonType);
        }
        GameObject Content = null;
        switch (eStyle)
        {
            case EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK:
                m_YNRankPage.m_eFunction = eType;
                Content = m_YNRankPage.m_PanelGameObject;
                m_YNRankPage.m_TitleLabel.text = sTitle;
                // Rank and score are first printed in full; the branch below may replace the rank
                // text.
                m_YNRankPage.m_RankLabel.text = nRank.ToString();
                m_YNRankPage.m_ScoreLabel.text = nScore.ToString();
                // Ranks 1 to 10 each get their own badge, so rank 7 uses "BADGE_7". Rank 0 and
                // every rank from 11 upward share "BADGE_11".
                if (nRank > 0 && nRank < 11)
                {
                    m_YNRankPage.m_IconPic.spriteName = "BADGE_" + nRank;
                }
                else
                {
                    // Large ranks are capped in the label only: 12345 is displayed as "9999+",
                    // while 9999 itself prints as "9999".
                    if (nRank > 9999)
                    {
                        m_YNRankPage.m_RankLabel.text = "9999+";
                    }
                    m_YNRankPage.m_IconPic.spriteName = "BADGE_11";
                }
                // A crown is shown only for ranks 1 and 2, as "CROWN_1" and "CROWN_2"; for any
                // other rank the RewardPic object is hidden.
                if (nRank > 0 && nRank < 3)
                {
                    NGUITools.SetActive(m_YNRankPage.m_RewardPic.gameObject, true);
                    m_YNRankPage.m_RewardPic.spriteName = "CROWN_" + nRank;
                }
                else
                {
                    NGUITools.SetActive(m_YNRankPage.m_RewardPic.gameObject, false);
                }

                // The publish flag, 16, selects Publish/Ignore and otherwise Yes/No, exactly as on
                // the plain yes/no pages.
                if (NumberFunction.TransBool((int)EMsgBoxButtonStyle.EMBBN_PUBLISH & nButtonType))
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNRankPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNRankPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNRankPage.m_YesBtn, EButtonTextPicType.EBTPT_PUBLISH);
                        _SetButtonTextPic(m_YNRankPage.m_NoBtn, EButtonTextPicType.EBTPT_INGORE);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNRankPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNRankPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNRankPage.m_YesBtn, StringTranslator.GetText(m_sPublish));
                        _SetButtonText(m_YNRankPage.m_NoBtn, StringTranslator.GetText(m_sIngore));
                    }
                }
                else
                {
                    if (m_bDebugShowTextPic)
                    {
                        _SetButtonText(m_YNRankPage.m_YesBtn, string.Empty);
                        _SetButtonText(m_YNRankPage.m_NoBtn, string.Empty);
                        _SetButtonTextPic(m_YNRankPage.m_YesBtn, EButtonTextPicType.EBTPT_YES);
                        _SetButtonTextPic(m_YNRankPage.m_NoBtn, EButtonTextPicType.EBTPT_NO);
                    }
                    else
                    {
                        _SetButtonTextPic(m_YNRankPage.m_YesBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonTextPic(m_YNRankPage.m_NoBtn, EButtonTextPicType.EBTPT_MAX);
                        _SetButtonText(m_YNRankPage.m_YesBtn, StringTranslator.GetText(m_sYes));
                        _SetButtonText(m_YNRankPage.m_NoBtn, StringTranslator.GetText(m_sNo));
                    }
                }
                break;
            default:
                PeldevioDebug.Error(LOG_SCOP, "ShowRankMessageBoxUI, style error, eStyle=" + eStyle);
                return;
        }
        Content.SetActive(true);
    }

    /// <summary>
    /// Sets the caption on a button's child label named "CommentLabel". Passing string.Empty hides
    /// that label instead of showing blank text, which is how sprite-caption mode clears it; any
    /// other text reactivates the label.
    /// </summary>
    private void _SetButtonText(UIButton Btn, string sText)
    {
        if (null == Btn)
        {
            PeldevioDebug.Error(LOG_SCOP, "_SetButtonText: Btn is null");
            return;
        }

        UILabel _BtnLabel;
        // A button without that child logs an error and keeps its current caption.
        if (!UIPageBase.FindChildLabel(Btn.gameObject, out _BtnLabel, "CommentLabel"))
        {
            Debug.LogError("MsgBoxUI _SetButtonText: _BtnLabel is null");
            return;
        }
        if (sText == string.Empty)
        {
            _BtnLabel.gameObject.SetActive(false);
            return;
        }
        _BtnLabel.gameObject.SetActive(true);
        _BtnLabel.text = sText;
    }

    /// <summary>
    /// Selects the caption sprite; EBTPT_MAX means no sprite and hides the picture object.
    /// </summary>
    private enum EButtonTextPicType
    {
        EBTPT_PUBLISH,
        EBTPT_INGORE,
        EBTPT_CONFIRM,
        EBTPT_YES,
        EBTPT_NO,
        EBTPT_MAX, //图片名称最大值
    };

    /// <summary>
    /// Sets the name and size of a button's "TextPic" sprite from ePicType and activates it, or
    /// hides it for EBTPT_MAX. Callers pair each call with _SetButtonText so that only one of the
    /// picture and the text label is visible.
    /// </summary>
    private void _SetButtonTextPic(UIButton Btn, EButtonTextPicType ePicType)
    {
        if (null == Btn)
        {
            PeldevioDebug.Error(LOG_SCOP, "_SetButtonTextPic: Btn is null");
            return;
        }

        UISprite _BtnPic;
        if (!UIPageBase.FindChildSprite(Btn.gameObject, out _BtnPic, "TextPic"))
        {
            Debug.LogError("MsgBoxUI _SetButtonTextPic: _BtnLabel is null");
            return;
        }

        switch (ePicType)
        {
            case EButtonTextPicType.EBTPT_PUBLISH:
                _BtnPic.spriteName = "Publish";
                // The Publish, Ignore and Confirm captions use a 122 by 50 sprite; Yes and No use
                // 50 by 49.
                _BtnPic.width = 122;
                _BtnPic.height = 50;
                break;
            case EButtonTextPicType.EBTPT_INGORE:
                _BtnPic.spriteName = "Ignore";
                _BtnPic.width = 122;
                _BtnPic.height = 50;
                break;
            case EButtonTextPicType.EBTPT_CONFIRM:
                _BtnPic.spriteName = "Confirm";
                _BtnPic.width = 122;
                _BtnPic.height = 50;
                break;
            case EButtonTextPicType.EBTPT_YES:
                _BtnPic.spriteName = "Yes";
                _BtnPic.width = 50;
                _BtnPic.height = 49;
                break;
            case EButtonTextPicType.EBTPT_NO:
                _BtnPic.spriteName = "No";
                _BtnPic.width = 50;
                _BtnPic.height = 49;
                break;
            // Returns before the activation below, so the picture stays hidden.
            case EButtonTextPicType.EBTPT_MAX:
                _BtnPic.gameObject.SetActive(false);
                return;
        }
        // Reached for the five named captions, so a picture hidden by an earlier text-mode box
        // becomes visible again.
        _BtnPic.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each click handler below only logs and deactivates its own panel. None of them clears the
    /// page's m_eFunction or the stored arguments, and within a page the Back and OK buttons, or
    /// the Back, Yes and No buttons, behave the same here.
    /// </summary>
    private void _OnClickOKUIBackButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickOKUIBackButton");
        }
        //隐藏界面
        m_OKPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickOKUIOkButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickOKUIOkButton");
        }
        //隐藏界面
        m_OKPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickOKBigUIBackButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickOKBigUIBackButton");
        }
        //隐藏界面
        m_OKBigPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickOKBigUIOkButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickOKBigUIOkButton");
        }
        //隐藏界面
        m_OKBigPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickOKIconUIBackButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickOKIconUIOkButton");
        }
        //隐藏界面
        m_OKIconPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickOKIconUIOkButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickOKIconUIOkButton");
        }
        //隐藏界面
        m_OKIconPage.m_PanelGameObject.SetActive(false);
    }

    /// <summary>
    /// The three yes/no page handlers differ only in their log text; each hides m_YNPage's panel.
    /// </summary>
    private void _OnClickYNUIBackButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUIBackButton");
        }
        //隐藏界面
        m_YNPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNUIYesButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUIYesButton");
        }
        //隐藏界面
        m_YNPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNUINoButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUINoButton");
        }
        //隐藏界面
        m_YNPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNBigUIBackButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNBigUIBackButton");
        }
        //隐藏界面
        m_YNBigPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNBigUIYesButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNBigUIYesButton");
        }
        //隐藏界面
        m_YNBigPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNBigUINoButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNBigUINoButton");
        }
        //隐藏界面
        m_YNBigPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNIconUIBackButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUIBackButton");
        }
        //隐藏界面
        m_YNIconPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNIconUIYesButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUIYesButton");
        }
        //隐藏界面
        m_YNIconPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNIconUINoButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUINoButton");
        }
        //隐藏界面
        m_YNIconPage.m_PanelGameObject.SetActive(false);
    }

    /// <summary>
    /// As on the other yes/no pages, the rank page's Back, Yes and No handlers all just hide its
    /// panel, leaving m_eFunction for GetYNRankUIFunction.
    /// </summary>
    private void _OnClickYNRankUIBackButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUIBackButton");
        }
        //隐藏界面
        m_YNRankPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNRankUIYesButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUIYesButton");
        }
        //隐藏界面
        m_YNRankPage.m_PanelGameObject.SetActive(false);
    }

    private void _OnClickYNRankUINoButton()
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "_OnClickYNRankUINoButton");
        }
        //隐藏界面
        m_YNRankPage.m_PanelGameObject.SetActive(false);
    }
}
