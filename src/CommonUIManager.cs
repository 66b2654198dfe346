/*
 * Attaches shared UI components (message box, menus, settings, tips, purchase panels, sound,
 * training effect, debug, wait and payment selection) to the "Main/UI" scene object, caches them,
 * and hands them out through getters. The single instance is attached to the "Main" object on
 * first request. Message boxes are queued rather than shown at once: fight results queue table
 * IDs, while other callers queue ready-made argument structs. Update shows at most one entry per
 * queue group per frame, and only while the message box is not visible. Fight-result IDs also wait
 * until the loaded scene is not one of the three fight scenes. Yes/No clicks arrive through named
 * UI events that Start registers and OnDestroy removes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peldevio;
using FX;
using EntityLibrary;

public class CommonUIManager : MonoBehaviour
{
	// parameters

	private const string	LOG_SCOP		= "CommonUIManager";

	// member variables

	private EntityLibrary.TownPlayerEntity	m_TownPlayerEntity		= null;
	
	/// <summary>
	/// Component references cached by InitUIScript from the "Main/UI" object; each stays null until
	/// attached and is reset by InitData.
	/// </summary>
	private MsgBoxUI						m_MsgBoxUI				= null;
	private CommonMenuUI					m_MenuUI				= null;
	private SystemSettingUI					m_SettingUI				= null;
	private TipUI							m_TipUI					= null;
	private BuyActionUI						m_BuyApUI				= null;
	private BuyCoinUI						m_BuyCoinUI				= null;
	private BuyDiamondUI					m_BuyDiamondUI			= null;
	private UISound							m_UISound				= null;
	/// <summary>
	/// Can also be supplied from outside through SetTrainEffectUI; InitUIScript attaches its own
	/// only while this is still null.
	/// </summary>
	private TrainEffectUI					m_TrainEffectUI			= null;
	private DebugUI							m_DebugUI				= null;
	private WaitUI							m_WaitUI				= null;
	private SelectPayUI						m_SelectPayUI			= null;

	/// <summary>
	/// Set lazily by GetInstance; nothing in this class sets it from Awake or Start.
	/// </summary>
	private static	CommonUIManager			m_Instance				= null;

	/// <summary>
	/// Raised by any fight-result Add call; lowered only by the tick when all three ID queues are
	/// empty.
	/// </summary>
	private bool							m_bEnableShowFightResultMsgbox	= false;
	/// <summary>
	/// Same role as the flag above, but for the three argument-struct queues.
	/// </summary>
	private bool							m_bEnableShowMsgbox				= false;

	/// <summary>
	/// First-in-first-out ID queues; the head entry is always removed before its table lookup, so
	/// an ID with no table row is dropped rather than retried.
	/// </summary>
	private List<UInt16>					m_unMsgboxScholarshipIDList		= new List<UInt16>();
	private List<UInt16>					m_unMsgboxItemIDList			= new List<UInt16>();
	private List<UInt16>					m_unMsgboxAchievementIDList		= new List<UInt16>();
	/// <summary>
	/// Argument queues for plain, icon and rank boxes, each drained from index 0 in insertion
	/// order.
	/// </summary>
	private List<MsgBoxUI.SShowMsgBoxArgu>	m_MsgboxArguList				= new List<MsgBoxUI.SShowMsgBoxArgu>();
	private List<MsgBoxUI.SShowMsgBoxArgu>	m_IconMsgboxArguList			= new List<MsgBoxUI.SShowMsgBoxArgu>();
	private List<MsgBoxUI.SShowMsgBoxArgu>	m_RankMsgboxArguList			= new List<MsgBoxUI.SShowMsgBoxArgu>();
	/// <summary>
	/// Gates only the trace logs; error logs are written regardless of this flag.
	/// </summary>
	private bool							m_bDebugLog						= false;

	// method

	public						CommonUIManager()
	{
	}

	/// <summary>
	/// Pre-initialize this instance.
	/// </summary>
	public void 				Init()
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "Init");
		}

		// Init and DeInit both only clear the cached references, so the next InitUIScript attaches
		// new components instead of reusing the old ones.
		InitData();
	}

	public void 				DeInit()
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "DeInit");
		}

		InitData();
	}

	/// <summary>
	/// Returns the cached instance; otherwise it looks up "Main" and adds a new component there. If
	/// "Main" is missing, it logs, returns null and retries on the next call.
	/// </summary>
	public static CommonUIManager		GetInstance		()
	{
		if(m_Instance != null)
			return m_Instance;
		GameObject					Temp			= GameObject.Find("Main");
		if(Temp == null)
		{
			Debug.LogError("CommonUIManager_Main is null");
			return null;
		}
		m_Instance	= Temp.AddComponent<CommonUIManager>();
		if(null == m_Instance)
		{
			PeldevioDebug.Error(LOG_SCOP, "GetInstance, m_Instance is null");
			return null;
		}
		return m_Instance;
	}

	public void							SetTownPlayerEntity	(EntityLibrary.TownPlayerEntity Obj)
	{ 
		m_TownPlayerEntity = Obj; 
	}

	/// <summary>
	/// Hides each panel that has been created and skips the ones that are null. The SelectPayUI
	/// getter used below attaches that component first if "Main/UI" exists and none is cached yet.
	/// </summary>
	public void							HideUIByExitTown()
	{
		if(null != GetMenuUI())
		{
			GetMenuUI().HideMenuUI();
		}
		if(null != GetBuyActionUI())
		{
			GetBuyActionUI().HideUI();
		}
		if(null != GetBuyCoinUI())
		{
			GetBuyCoinUI().HideUI();
		}
		if(null != GetBuyDiamondUI())
		{
			GetBuyDiamondUI().HideUI();
		}
		if(null != GetSettingUI())
		{
			GetSettingUI().HideMenuUI();
		}
		if(null != GetTipUI())
		{
			GetTipUI().HideTipUI();
		}
		if(null != GetTrainEffectUI())
		{
			GetTrainEffectUI().HideUI();
		}
		if(null != GetSelectPayUI())
		{
			GetSelectPayUI().ShowUI(false);
		}
	}

	public MsgBoxUI						GetMsgBoxUI			()
	{
		return m_MsgBoxUI;
	}

	public CommonMenuUI					GetMenuUI			()
	{
		return m_MenuUI;
	}

	public BuyActionUI					GetBuyActionUI		()
	{
		return m_BuyApUI;
	}

	public BuyCoinUI						GetBuyCoinUI		()
	{
		return m_BuyCoinUI;
	}

	public BuyDiamondUI					GetBuyDiamondUI		()
	{
		return m_BuyDiamondUI;
	}

	public SystemSettingUI				GetSettingUI		()
	{
		return m_SettingUI;
	}

	public TipUI						GetTipUI			()
	{
		return m_TipUI;
	}

	public UISound						GetUISound			()
	{
		return m_UISound;
	}

	public WaitUI						GetWaitUI		()
	{
		return m_WaitUI;
	}

	/// <summary>
	/// Overwrites any reference InitUIScript cached, and InitUIScript will not replace a non-null
	/// value.
	/// </summary>
	public void							SetTrainEffectUI	(TrainEffectUI UIObject)
	{
		m_TrainEffectUI = UIObject;
	}

	public TrainEffectUI				GetTrainEffectUI	()
	{
		return m_TrainEffectUI;
	}

	/// <summary>
	/// Lazy getter: it attaches and caches the component on first use. If "Main/UI" is not found,
	/// it returns null without logging, and the next call searches again.
	/// </summary>
	public SelectPayUI					GetSelectPayUI		()
	{
		if(m_SelectPayUI != null)
			return m_SelectPayUI;
		GameObject					Temp				= GameObject.Find("Main/UI");
		if(Temp)
		{
			m_SelectPayUI	= Temp.AddComponent<SelectPayUI>();
			if(m_SelectPayUI == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "GetSelectPayUI: m_SelectPayUI is null");
				return null;
			}
		}

		return m_SelectPayUI;
	}

	/// <summary>
	/// Attaches each missing component to "Main/UI" in a fixed order. Call it before queuing
	/// message boxes, because the Add*Queue methods drop entries while the message box is null.
	/// </summary>
	public void							InitUIScript		()
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "InitUIScript");
		}

		// MsgBoxUI
		if(m_MsgBoxUI == null)
		{
			// Each block repeats the lookup; if "Main/UI" is absent, the field stays null and the
			// method moves on to the next block.
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_MsgBoxUI = Main.AddComponent<MsgBoxUI>();
				// Returning here skips every later block, including the final SelectPayUI attach,
				// so the order of the blocks decides which components can be missing.
				if(null == m_MsgBoxUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_MsgBoxUI is null");
					return;
				}
			}
		}

		// MenuUI
		if(m_MenuUI == null)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_MenuUI = Main.AddComponent<CommonMenuUI>();
				if(null == m_MenuUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_MenuUI is null");
					return;
				}
			}
		}

		// SettingUI
		if(m_SettingUI == null)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_SettingUI = Main.AddComponent<SystemSettingUI>();
				if(null == m_SettingUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_SettingUI is null");
					return;
				}
			}
		}

		// TipUI
		if(null == m_TipUI)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_TipUI = Main.AddComponent<TipUI>();
				if(null == m_TipUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_TipUI is null");
					return;
				}
			}
		}

		// m_BuyApUI
		if(null == m_BuyApUI)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_BuyApUI = Main.AddComponent<BuyActionUI>();
				if(null == m_BuyApUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_BuyApUI is null");
					return;
				}
			}
		}

		// m_BuyCoinUI
		if(null == m_BuyCoinUI)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_BuyCoinUI = Main.AddComponent<BuyCoinUI>();
				if(null == m_BuyCoinUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_BuyCoinUI is null");
					return;
				}
			}
		}

		// m_BuyDiamondUI
		if(null == m_BuyDiamondUI)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_BuyDiamondUI = Main.AddComponent<BuyDiamondUI>();
				if(null == m_BuyDiamondUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_BuyDiamondUI is null");
					return;
				}
			}
		}
		
		// UI Sound
		if(null == m_UISound)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_UISound = Main.AddComponent<UISound>();
				if(null == m_UISound)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_UISound is null");
					return;
				}
			}
		}

		// Train Effect UI
		if(null == m_TrainEffectUI)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_TrainEffectUI = Main.AddComponent<TrainEffectUI>();
				if(null == m_TrainEffectUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_TrainEffectUI is null");
					return;
				}
			}
		}

		// DebugUI
		if(null == m_DebugUI)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_DebugUI = Main.AddComponent<DebugUI>();
				if(null == m_DebugUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_DebugUI is null");
					return;
				}
			}
		}

		// WaitUI
		if(m_WaitUI == null)
		{
			GameObject Main = GameObject.Find("Main/UI");
			if(Main)
			{
				m_WaitUI = Main.AddComponent<WaitUI>();
				if(null == m_WaitUI)
				{
					PeldevioDebug.Error(LOG_SCOP, "InitUIScript, m_WaitUI is null");
					return;
				}
			}
		}

		// Called only for its side effect of attaching and caching the payment-selection
		// component.
		GetSelectPayUI();
	}

	/// <summary>
	/// Only empties the ID queues; the fight-result flag is lowered on the next Update tick, once
	/// the emptiness check sees all three queues empty.
	/// </summary>
	public void							ClearMsgboxIDList		()
	{
		m_unMsgboxScholarshipIDList.Clear();
		m_unMsgboxItemIDList.Clear();
		m_unMsgboxAchievementIDList.Clear();
	}

	/// <summary>
	/// Queues an ID for display after the fight; duplicates are kept and shown once each.
	/// </summary>
	public void							AddMsgboxScholarshipIDList(UInt16 unID)
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "AddMsgboxScholarshipIDList: unID=" + unID);
		}
		m_unMsgboxScholarshipIDList.Add(unID);
		m_bEnableShowFightResultMsgbox = true;
	}

	public void							AddMsgboxItemIDList(UInt16 unID)
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "AddMsgboxItemIDList: unID=" + unID);
		}
		m_unMsgboxItemIDList.Add(unID);
		m_bEnableShowFightResultMsgbox = true;
	}

	public void							AddMsgboxAchievementIDList(UInt16 unID)
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "AddMsgboxAchievementIDList: unID=" + unID);
		}
		m_unMsgboxAchievementIDList.Add(unID);
		m_bEnableShowFightResultMsgbox = true;
	}

	/// <summary>
	/// Discards pending boxes that have not yet been shown; a box that is already visible is
	/// unaffected.
	/// </summary>
	public void							ClearMsgboxArguList		()
	{
		m_MsgboxArguList.Clear();
		m_IconMsgboxArguList.Clear();
		m_RankMsgboxArguList.Clear();
	}

	/// <summary>
	/// Wraps the arguments in a plain-box struct for the per-frame drain. If the message box
	/// component is not attached yet, the request is logged and discarded, not deferred.
	/// </summary>
	public void							AddMessageBoxQueue		(MsgBoxUI.EFunctionType eType, MsgBoxUI.EMsgBoxStyle eStyle, string sTitle, string sContent, int nButtonType = 0)
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "AddMessageBoxQueue, eType=" + eType + ", eStyle:" + eStyle +", sTitle:" + sTitle + ", sContent:" + sContent);
		}

		if(null == m_MsgBoxUI)
		{
			PeldevioDebug.Error(LOG_SCOP, "AddMessageBoxQueue: m_MsgBoxUI=null");
			return;
		}

		MsgBoxUI.SShowMsgBoxArgu _ShowArgu = new MsgBoxUI.SShowMsgBoxArgu();

		_ShowArgu.m_eShowType	= MsgBoxUI.EShowMsgBoxType.ESMT_SHOW_MSGBOX;
		_ShowArgu.m_eType		= eType;
		_ShowArgu.m_eStyle		= eStyle;
		_ShowArgu.m_sTitle		= sTitle;
		_ShowArgu.m_sContent	= sContent;
		_ShowArgu.m_nButtonType	= nButtonType;

		m_MsgboxArguList.Add(_ShowArgu);

		m_bEnableShowMsgbox = true;
	}

	/// <summary>
	/// Same queuing rule as AddMessageBoxQueue; the two icon sprite strings, the name and the icon
	/// name are carried through unchanged to ShowIconMessageBoxUI.
	/// </summary>
	public void							AddIconMessageBoxQueue		(MsgBoxUI.EFunctionType eType, MsgBoxUI.EMsgBoxStyle eStyle, string sTitle, string sContent, string sIconSprite, string sIconSprite2, string sName, string sIconName, int nButtonType)
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "AddIconMessageBoxQueue, eType=" + eType + ", eStyle:" + eStyle +", sTitle:" + sTitle + ", sContent:" + sContent + ", sIconSprite=" + sIconSprite + ", sIconSprite=" + sIconSprite + ", nButtonType=" + nButtonType);
		}

		if(null == m_MsgBoxUI)
		{
			PeldevioDebug.Error(LOG_SCOP, "AddIconMessageBoxQueue: m_MsgBoxUI=null");
			return;
		}
		
		MsgBoxUI.SShowMsgBoxArgu _ShowArgu = new MsgBoxUI.SShowMsgBoxArgu();

		_ShowArgu.m_eShowType		= MsgBoxUI.EShowMsgBoxType.ESMT_SHOW_MSGBOX_ICON;
		_ShowArgu.m_eType			= eType;
		_ShowArgu.m_eStyle			= eStyle;
		_ShowArgu.m_sTitle			= sTitle;
		_ShowArgu.m_sContent		= sContent;
		_ShowArgu.m_sIconSprite		= sIconSprite;
		_ShowArgu.m_sIconSprite2	= sIconSprite2;
		_ShowArgu.m_sName			= sName;
		_ShowArgu.m_sIconName		= sIconName;
		_ShowArgu.m_nButtonType		= nButtonType;

		m_IconMsgboxArguList.Add(_ShowArgu);

		m_bEnableShowMsgbox = true;
	}

	/// <summary>
	/// Rank boxes wait behind any pending plain and icon boxes, because the drain checks their
	/// queue last.
	/// </summary>
	public void							AddRankMessageBoxQueue		(MsgBoxUI.EFunctionType eType, MsgBoxUI.EMsgBoxStyle eStyle, string sTitle, UInt32 nRank, UInt64 nScore, ERankType eRankType, int nButtonType)
	{
		if(m_bDebugLog)
		{
			PeldevioDebug.Log(LOG_SCOP, "AddRankMessageBoxQueue, eType=" + eType + ", eStyle:" + eStyle +", sTitle:" + sTitle + ", nRank:" + nRank + ", nScore:" + nScore + ", eRankType=" + eRankType + ", nButtonType:" + nButtonType);
		}

		if(null == m_MsgBoxUI)
		{
			PeldevioDebug.Error(LOG_SCOP, "AddRankMessageBoxQueue: m_MsgBoxUI=null");
			return;
		}
		
		MsgBoxUI.SShowMsgBoxArgu _ShowArgu = new MsgBoxUI.SShowMsgBoxArgu();

		_ShowArgu.m_eShowType		= MsgBoxUI.EShowMsgBoxType.ESMT_SHOW_MSGBOX_RANK;
		_ShowArgu.m_eType			= eType;
		_ShowArgu.m_eStyle			= eStyle;
		_ShowArgu.m_sTitle			= sTitle;
		_ShowArgu.m_nRank			= nRank;
		_ShowArgu.m_nScore			= nScore;
		_ShowArgu.m_eRankType		= eRankType;
		_ShowArgu.m_nButtonType		= nButtonType;

		m_RankMsgboxArguList.Add(_ShowArgu);

		m_bEnableShowMsgbox = true;
	}

	/// <summary>
	/// Chooses between a plain item tip, a single equipment tip and a comparison tip. Both the tip
	/// UI and the town player must be set, and the item must have a template row.
	/// </summary>
	public void							ShowItemTip				(UInt32 unItemID, bool bIsEquip)
	{
		if(null == m_TipUI)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowTip, m_TipUI is null");
			return;
		}
		if(null == m_TownPlayerEntity)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowTip, m_TownPlayerEntity is null");
			return;
		}

		ItemTemplate _ItemData = TableManager.GetItemTemplate(unItemID);
		if(_ItemData == null)
		{
			PeldevioDebug.Error(LOG_SCOP, "ShowTip, _ItemData is null, _ItemData = " + _ItemData);
			return;
		}

		// Items with no equipment detail, or equipment whose type is not weapon, head or body,
		// fall back to the plain item tip.
		EquipmentDetail _EquipData = TableManager.GetEquipmentDetail(unItemID);
		if(_EquipData == null)
		{
			m_TipUI.ShowItemTipUI(unItemID);
			return;
		}
		else switch((EItemType)_ItemData.Type)
		{
		case EItemType.EIT_WEAPON:
		case EItemType.EIT_HEAD:
		case EItemType.EIT_BODY:
			break;
		default:
			m_TipUI.ShowItemTipUI(unItemID);
			return;
		}

		// An equipped item shows alone; an unequipped one is compared with the player's item in
		// the same slot. For example, an unequipped head item is compared with
		// m_TownPlayerEntity.Head.
		if(bIsEquip)
		{
			m_TipUI.ShowEquipTipUI(unItemID);
		}
		else
		{
			switch((EItemType)_ItemData.Type)
			{
			case EItemType.EIT_WEAPON:
				m_TipUI.ShowEquip2TipUI(unItemID, m_TownPlayerEntity.Weapon);
				break;
			case EItemType.EIT_HEAD:
				m_TipUI.ShowEquip2TipUI(unItemID, m_TownPlayerEntity.Head);
				break;
			case EItemType.EIT_BODY:
				m_TipUI.ShowEquip2TipUI(unItemID, m_TownPlayerEntity.Body);
				break;
			}
		}
	}

	/// <summary>
	/// Registration waits for Start so that it happens once the component is live; OnDestroy
	/// removes the same two handlers.
	/// </summary>
	private void						Start			()
	{
		Register();
	}

	private void						OnDestroy		()
	{
		UnRegister();
	}

	/// <summary>
	/// The event names must match the button names raised by the Yes/No panel, or the handlers
	/// below never fire.
	/// </summary>
	private void						Register		()
	{
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent += _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += _OnClickYNUINoButton;
	}

	private void						UnRegister		()
	{
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -= _OnClickYNUIYesButton;
		UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -= _OnClickYNUINoButton;
	}

	/// <summary>
	/// Does not touch m_TrainEffectUI or m_DebugUI, so those references survive Init and DeInit.
	/// </summary>
	private void						InitData		()
	{
		m_MsgBoxUI				= null;
		m_MenuUI				= null;
		m_SettingUI				= null;
		m_TipUI					= null;
		m_BuyApUI				= null;
		m_BuyCoinUI				= null;
		m_BuyDiamondUI			= null;
		m_UISound				= null;
		m_WaitUI				= null;
		m_SelectPayUI			= null;
	}
	
	/// <summary>
	/// The fight-result queue is ticked before the general queue. Android key handling runs last,
	/// so an Escape prompt queued here is first considered on the next frame.
	/// </summary>
	private void						Update			()
	{
		_TickShowFightResultMsgbox();
		_TickShowAllMsgbox();

		_HandleAndroidKeyControl();
	}

	/// <summary>
	/// Shows at most one fight-result box per frame, taken from the highest-priority non-empty ID
	/// queue.
	/// </summary>
	private void						_TickShowFightResultMsgbox	()
	{
		// 如果進入戰鬥, 等戰鬥結束之後再檢查及顯示訊息視窗
		if(m_bEnableShowFightResultMsgbox)
		{
			bool bCanShowMsgbox = false;
			
			// Any other scene name allows display, including scenes that are still loading.
			if(Application.loadedLevelName != "Fighting" && Application.loadedLevelName != "TrainFight" && Application.loadedLevelName != "PKFighting")
			{
				bCanShowMsgbox = true;
			}
			
			if(bCanShowMsgbox)
			{
				// Returning early here also skips the flag-clearing check below, so the flag stays
				// raised until the box can be shown.
				if(null == m_MsgBoxUI)
				{
					return;
				}

				if(m_MsgBoxUI.IsVisible())
				{
					return;
				}

				// The order sets priority: all scholarships go first, then items, then
				// achievements. A failed lookup returns false, and the next queue is tried in the
				// same frame.
				if(_TickShowScholarshipMsgbox())
				{
					return;
				}

				if(_TickShowItemMsgbox())
				{
					return;
				}
				
				if(_TickShowAchievementMsgbox())
				{
					return;
				}
			}
		}

		// 立刻更新判斷
		if(m_unMsgboxScholarshipIDList.Count == 0 && m_unMsgboxItemIDList.Count == 0 && m_unMsgboxAchievementIDList.Count == 0)
		{
			// Example: item IDs [5, 9] and achievement [3] are shown as 5, 9 and 3 on separate
			// frames after each box closes. The flag drops on a later frame where nothing was
			// shown and all queues are empty.
			m_bEnableShowFightResultMsgbox = false;
		}
	}

	/// <summary>
	/// Removes the head ID, looks up its scholarship row and shows a completion icon box. It
	/// returns true only when a box was shown.
	/// </summary>
	private bool						_TickShowScholarshipMsgbox	()
	{
		if(m_unMsgboxScholarshipIDList.Count > 0)
		{
			UInt16 _unID = m_unMsgboxScholarshipIDList[0];
			m_unMsgboxScholarshipIDList.RemoveAt(0);
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_TickShowScholarshipMsgbox: _unID=" + _unID);
			}
			Scholarship _Data = TableManager.GetScholarship(_unID);
			if(_Data == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "_TickShowScholarshipMsgbox: _Data=null, _unID=" + _unID);
				return false;
			}

			// Scholarship and achievement boxes play the UI message effect and sound from the UI
			// camera before they open; item boxes do not.
			FXEnvironmentSensor		_FXObject		= new FXEnvironmentSensor();
			_FXObject.SourceGameObject			= UI.UIManager.GetUICamera();
			FXManager.GetInstance().PlayFX(_FXObject, "UI_MESSAGEFXPrefab");
			PlayCustomSound.PlaySoundPrefab("UI_MESSAGESoundPrefab");

			m_MsgBoxUI.ShowIconMessageBoxUI(MsgBoxUI.EFunctionType.EFT_SCHOLARSHIP_COMPLETE,
															MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON,
															StringTranslator.GetText("SCHOLARSHIP_COMPLETE_TITLE"),
															_Data.Exposition,
															_Data.Icon,
															string.Empty,
															string.Empty,
															_Data.Text,
															80);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows the item's tip text, its icon and its name, with no effect or sound.
	/// </summary>
	private bool						_TickShowItemMsgbox	()
	{
		if(m_unMsgboxItemIDList.Count > 0)
		{
			UInt16 _unID = m_unMsgboxItemIDList[0];
			m_unMsgboxItemIDList.RemoveAt(0);
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_TickShowItemMsgbox: _unID=" + _unID);
			}
			ItemTemplate _Data = TableManager.GetItemTemplate(_unID);
			if(_Data == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "_TickShowItemMsgbox: ItemTemplate _Data=null, _unID=" + _unID);
				return false;
			}

			m_MsgBoxUI.ShowIconMessageBoxUI(MsgBoxUI.EFunctionType.EFT_ITEM_REWARD,
															MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL_ICON,
															StringTranslator.GetText("ITEM_REWARD_TITLE"),
															_Data.Tip,
															_Data.Icon,
															string.Empty,
															_Data.Name,
															string.Empty,
															16);
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Uses the achievement name as the content and passes two icon sprites instead of one.
	/// </summary>
	private bool						_TickShowAchievementMsgbox	()
	{
		if(m_unMsgboxAchievementIDList.Count > 0)
		{
			UInt16 _unID = m_unMsgboxAchievementIDList[0];
			m_unMsgboxAchievementIDList.RemoveAt(0);
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_TickShowAchievementMsgbox: _unID=" + _unID);
			}
			AchievementTemplate _Data = TableManager.GetAchievementTemplate(_unID);
			if(_Data == null)
			{
				PeldevioDebug.Error(LOG_SCOP, "OnCompleteAchivementEvent: AchievementTemplate _Data=null, _unID=" + _unID);
				return false;
			}
			
			FXEnvironmentSensor		_FXObject		= new FXEnvironmentSensor();
			_FXObject.SourceGameObject				= UI.UIManager.GetUICamera();
			FXManager.GetInstance().PlayFX(_FXObject, "UI_MESSAGEFXPrefab");
			PlayCustomSound.PlaySoundPrefab("UI_MESSAGESoundPrefab");
			
			m_MsgBoxUI.ShowIconMessageBoxUI(MsgBoxUI.EFunctionType.EFT_ACHIVEMENT_COMPLETE,
															MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_ICON,
															StringTranslator.GetText("ACHIVEMENT_COMPLETE_TITLE"),
															_Data.Name,
															_Data.Icon1,
															_Data.Icon2,
															string.Empty,
															string.Empty,
															48);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Mirrors the fight-result tick for the caller-built queues, without the scene check: plain
	/// boxes go first, then icon boxes, then rank boxes.
	/// </summary>
	private void						_TickShowAllMsgbox	()
	{
		if(m_bEnableShowMsgbox)
		{
			if(null == m_MsgBoxUI)
			{
				return;
			}
			
			if(m_MsgBoxUI.IsVisible())
			{
				return;
			}
			
			if(_TickShowMsgbox())
			{
				return;
			}

			if(_TickShowIconMsgbox())
			{
				return;
			}
			
			if(_TickShowRankMsgbox())
			{
				return;
			}
		}
		
		// 立刻更新判斷
		if(m_MsgboxArguList.Count == 0 && m_IconMsgboxArguList.Count == 0 && m_RankMsgboxArguList.Count == 0)
		{
			// When the queues are empty this clears the flag; it is not reached on a frame that
			// showed a box or returned early.
			m_bEnableShowMsgbox = false;
		}
	}

	/// <summary>
	/// Dequeues the oldest plain box and forwards its fields unchanged.
	/// </summary>
	private bool						_TickShowMsgbox		()
	{
		if(m_MsgboxArguList.Count > 0)
		{
			MsgBoxUI.SShowMsgBoxArgu _Argu = m_MsgboxArguList[0];
			m_MsgboxArguList.RemoveAt(0);
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_TickShowMsgbox, _Argu=" + _Argu.m_eType);
			}
			
			m_MsgBoxUI.ShowMessageBoxUI(_Argu.m_eType, _Argu.m_eStyle, _Argu.m_sTitle, _Argu.m_sContent, _Argu.m_nButtonType);

			return true;
		}

		return false;
	}

	private bool						_TickShowIconMsgbox	()
	{
		if(m_IconMsgboxArguList.Count > 0)
		{
			MsgBoxUI.SShowMsgBoxArgu _Argu = m_IconMsgboxArguList[0];
			m_IconMsgboxArguList.RemoveAt(0);
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_TickShowIconMsgbox, _Argu=" + _Argu.m_eType);
			}
			
			// Only achievement and scholarship icon boxes get the effect and sound; other function
			// types open silently.
			switch(_Argu.m_eType)
			{
			case MsgBoxUI.EFunctionType.EFT_ACHIVEMENT_COMPLETE:
			case MsgBoxUI.EFunctionType.EFT_SCHOLARSHIP_COMPLETE:
				FXEnvironmentSensor		_FXObject		= new FXEnvironmentSensor();
				_FXObject.SourceGameObject				= UI.UIManager.GetUICamera();
				FXManager.GetInstance().PlayFX(_FXObject, "UI_MESSAGEFXPrefab");
				PlayCustomSound.PlaySoundPrefab("UI_MESSAGESoundPrefab");
				break;
			}
			
			m_MsgBoxUI.ShowIconMessageBoxUI(_Argu.m_eType, _Argu.m_eStyle, _Argu.m_sTitle, _Argu.m_sContent, _Argu.m_sIconSprite, _Argu.m_sIconSprite2, _Argu.m_sName, _Argu.m_sIconName, _Argu.m_nButtonType);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Rank boxes always play the effect and sound before showing rank, score and rank type.
	/// </summary>
	private bool						_TickShowRankMsgbox	()
	{
		if(m_RankMsgboxArguList.Count > 0)
		{
			MsgBoxUI.SShowMsgBoxArgu _Argu = m_RankMsgboxArguList[0];
			m_RankMsgboxArguList.RemoveAt(0);
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_TickShowRankMsgbox, _Argu=" + _Argu.m_eType);
			}

			FXEnvironmentSensor		_FXObject		= new FXEnvironmentSensor();
			_FXObject.SourceGameObject				= UI.UIManager.GetUICamera();
			FXManager.GetInstance().PlayFX(_FXObject, "UI_MESSAGEFXPrefab");
			PlayCustomSound.PlaySoundPrefab("UI_MESSAGESoundPrefab");
			
			m_MsgBoxUI.ShowRankMessageBoxUI(_Argu.m_eType, _Argu.m_eStyle, _Argu.m_sTitle, _Argu.m_nRank, _Argu.m_nScore, _Argu.m_eRankType, _Argu.m_nButtonType);
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Runs only on Android. Key-up events are used, so holding the key does not repeat the action.
	/// </summary>
	private void						_HandleAndroidKeyControl	()
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_HandleAndroidKeyControl: Escape");
			}
			// Goes through the normal queue, so each Escape release adds another quit prompt, and
			// each prompt is shown in turn after the previous box closes.
			GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_SYSTEM_QUIT, MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL, StringTranslator.GetText("SYSTEM_QUIT_TITLE"), StringTranslator.GetText("SYSTEM_QUIT"), 0);
		}
		else if(Input.GetKeyUp(KeyCode.Menu))
		{
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_HandleAndroidKeyControl: Menu");
			}
		}
	}

	/// <summary>
	/// Reads the function type of the Yes/No box currently shown, so one handler can serve every
	/// Yes/No box. Only the quit prompt acts, by shutting the game down.
	/// </summary>
	public void							_OnClickYNUIYesButton	()
	{
		MsgBoxUI.EFunctionType eType = GetInstance().GetMsgBoxUI().GetYNUIFunction();
		switch(eType)
		{
		case MsgBoxUI.EFunctionType.EFT_SYSTEM_QUIT:
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUIYesButton: quit");
			}
			Game.GetInstance().Shutdown();
			break;
		}
	}
	
	/// <summary>
	/// No only logs for the quit prompt; for every other function type it does nothing here.
	/// </summary>
	public void							_OnClickYNUINoButton	()
	{
		MsgBoxUI.EFunctionType eType = GetInstance().GetMsgBoxUI().GetYNUIFunction();
		switch(eType)
		{
		case MsgBoxUI.EFunctionType.EFT_SYSTEM_QUIT:
			if(m_bDebugLog)
			{
				PeldevioDebug.Log(LOG_SCOP, "_OnClickYNUINoButton");
			}
			break;
		}
	}
}
