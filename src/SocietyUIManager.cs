/*
 * Manages the friend UI prefab and the yes/no boxes for inviting and removing friends.
 * OnEnterStage fetches the society component and subscribes to its search and error notifications
 * and to three message-box buttons; OnLeaveStage removes them all and closes the UI. A search
 * result queues an invite box and stores the found ID, and ShowRemoveFriendMsgBox queues a remove
 * box and stores its ID. The yes button then acts on the request named by the box's function type
 * and resets that ID to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using EntityLibrary;
using ClientComponents;
using Peldevio;

public sealed class SocietyUIManager
{
	readonly string LOG_SCOP = "SocietyUIManager";

	GameObject m_SocietyUIPrefab = null;
    /// <summary>
    /// Holds the found player's ID between the invite box and its yes click. It is reset to 0 after
    /// the invite is sent.
    /// </summary>
    ulong m_unSearchID = 0;
    /// <summary>
    /// Static so the static ShowRemoveFriendMsgBox can set it. The instance yes handler reads it,
    /// so all instances share this value.
    /// </summary>
    static ulong m_unRemoveID = 0;

    SocietyComponent m_SocietyComponent = null;

	public SocietyUIManager()
	{
	}

    public void OnEnterStage()
    {
        m_SocietyComponent =
            Game.GetInstance().GetGameClient().GetClientComponent<ClientComponents.SocietyComponent>(
                (int)ClientComponents.EClientComponentID.ECCID_SOCIETY);
        if (m_SocietyComponent != null)
        {
            m_SocietyComponent.OnNotifySearchPlayer += OnReceiveSearchInfo;
            m_SocietyComponent.OnNotifySocietyError += OnNotifySocietyError;
        }

        // Button handlers are added even when the component is null. OnLeaveStage removes the same
        // handlers, so enter and leave must stay paired.
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.CancelButton").OnEvent += 
            new UIEvent.OnEventHandler(_OnClickYNUIBackButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent +=
            new UIEvent.OnEventHandler(_OnClickYNUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent += 
            new UIEvent.OnEventHandler(_OnClickYNUINoButton);
    }

    public void OnLeaveStage()
    {
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.CancelButton").OnEvent -=
            new UIEvent.OnEventHandler(_OnClickYNUIBackButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.YesButton").OnEvent -=
            new UIEvent.OnEventHandler(_OnClickYNUIYesButton);
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNUIPanel.NoButton").OnEvent -=
            new UIEvent.OnEventHandler(_OnClickYNUINoButton);

        if (m_SocietyComponent != null)
        {
            m_SocietyComponent.OnNotifySearchPlayer -= OnReceiveSearchInfo;
            m_SocietyComponent.OnNotifySocietyError -= OnNotifySocietyError;
        }

        CloseUI();
    }

    public void OnUpdate()
    {
    }

	//	顯示介面

    public void ToggleUI(bool bShow)
    {
        if (null == m_SocietyUIPrefab)
        {
            m_SocietyUIPrefab = Game.OpenUI("FriendUIPrefab", false);
        }

        if (m_SocietyUIPrefab == null)
        {
            return;
        }

        // Returns early when visibility already matches, so repeated calls with the same value do
        // nothing.
        if (m_SocietyUIPrefab.activeInHierarchy == bShow) return;

        NGUITools.SetActive(m_SocietyUIPrefab, bShow);
    }

    private void CloseUI()
    {
        if (Game.CloseUI(m_SocietyUIPrefab))
        {
            m_SocietyUIPrefab = null;
        }
    }

    /// <summary>
    /// Only the first entry is used. An empty list shows the search-failed box and leaves
    /// m_unSearchID unchanged.
    /// </summary>
    private void OnReceiveSearchInfo(List<EntityLibrary.SSocietyData> SDataList)
    {
        if (SDataList.Count == 0)
        {
            SocietyUITools.ShowSearchFailMsgBox();
            return;
        }

        PeldevioDebug.Log(LOG_SCOP, "OnReceiveSearchInfo TargetID[" + SDataList[0].m_unTargetID + "] Name[" + SDataList[0].m_strName + "].");
        CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_SOCIETY_SEARCH,
                                            MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                                            StringTranslator.GetText("SOCIETY_INVITE_FRIEND_TITLE"),
                                            StringTranslator.GetText("SOCIETY_INVITE_FRIEND_COMFIRM", SDataList[0].m_strName),
                                            0);

        m_unSearchID = SDataList[0].m_unTargetID;
    }

    private void OnNotifySocietyError(ESocietyErrorType eType)
    {
        // Only ESET_FRIEND_FULL shows a box. Other error types are ignored.
        switch (eType)
        {
            case ESocietyErrorType.ESET_FRIEND_FULL:
                {
                    CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING,
                                            MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                                            StringTranslator.GetText("SOCIETY_INVITE_FAIL_TITLE"),
                                            StringTranslator.GetText("SOCIETY_INVITE_FAIL"),
                                            0);
                    break;
                }
        }
    }

    /// <summary>
    /// Cancel and No do nothing, so a stored search or remove ID stays until a later yes sends it
    /// or a new request overwrites it.
    /// </summary>
    private void _OnClickYNUIBackButton()
    {
        return;
    }

    /// <summary>
    /// The function type of the answered box picks the action. EFT_SOCIETY_SEARCH invites
    /// m_unSearchID and EFT_SOCIETY_REMOVE removes m_unRemoveID, each then reset to 0. Other types,
    /// such as the EFT_NOTHING error box, fall to default and do nothing.
    /// </summary>
    private void _OnClickYNUIYesButton()
    {
        switch (CommonUIManager.GetInstance().GetMsgBoxUI().GetYNUIFunction())
        {
            case MsgBoxUI.EFunctionType.EFT_SOCIETY_SEARCH:
                m_SocietyComponent.InviteFriend(m_unSearchID);
                m_unSearchID = 0;
                break;
            case MsgBoxUI.EFunctionType.EFT_SOCIETY_REMOVE:
                m_SocietyComponent.RemoveFriend(m_unRemoveID);
                m_unRemoveID = 0;
                break;
            default:
                return;
        }
    }

    private void _OnClickYNUINoButton()
    {
        return;
    }

    /// <summary>
    /// Static, so it works without the manager instance. It looks up the component and the society
    /// entity itself and returns silently if either is missing. The box, showing the entity's
    /// TargetName, is queued only for a known friend.
    /// </summary>
    public static void ShowRemoveFriendMsgBox(ulong unID)
    {
        SocietyComponent Comp = Game.GetInstance().GetGameClient().GetClientComponent<SocietyComponent>((int)EClientComponentID.ECCID_SOCIETY);
        if (Comp == null)
        {
            return;
        }

        SocietyEntity SE = Comp.GetSocietyEntity(unID);

        if (SE == null)
        {
            return;
        }

        CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_SOCIETY_REMOVE,
                                                MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL,
                                                StringTranslator.GetText("SOCIETY_DELETE_FRIEND_TITLE"),
                                                StringTranslator.GetText("SOCIETY_DELETE_FRIEND_COMFIRM", SE.TargetName),
                                                0);
        m_unRemoveID = unID;
    }
}
