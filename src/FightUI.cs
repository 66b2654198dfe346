/*
 * Fight-screen UI glue that turns game notifications into queued message boxes and listens to the
 * yes/no icon box buttons. Register and UnRegister should be called as a pair, since they add and
 * remove the same two click handlers on events looked up by name. Scholarship upgrades queue the
 * new ID and reward events queue the item ID with CommonUIManager.
 */
using EntityLibrary;
using Peldevio;

public class FightUI
{
    private const string LOG_SCOP = "FightUI";
    private bool m_ShowLog = false;

    public FightUI() { }

    public void Init()
    {
    }

    public void DeInit()
    {
    }

    public void InitUIScript()
    {
    }

    public void Register()
    {
        // The lookup keys must match the ones in UnRegister exactly, or the handlers stay attached
        // after leaving.
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent += _OnClickYNIconUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent += _OnClickYNIconUINoButton;
    }

    public void UnRegister()
    {
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.YesButton").OnEvent -= _OnClickYNIconUIYesButton;
        UIEventManager.OnClickEvent.GetEvent("MsgBoxYNIconUIPanel.NoButton").OnEvent -= _OnClickYNIconUINoButton;
    }

    public void OnScholarshipUpgrade(ushort OldScholarshipID, ushort NewScholarshipID)
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnScholarshipUpgrade: old=" + OldScholarshipID +
                ", new=" + NewScholarshipID);
        }

        // Only the new ID is queued; the old ID is used just for the log line.
        CommonUIManager.GetInstance().AddMsgboxScholarshipIDList(NewScholarshipID);
    }


    public void OnRewardEvent(Peldevio.EntityEvent Evt)
    {
        // A null result from CastTo ends the handler without queuing anything.
        EntityLibrary.GameNotifyRewardEvent RewardEvt = Evt.CastTo<EntityLibrary.GameNotifyRewardEvent>();
        if (null == RewardEvt)
        {
            return;
        }

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnRewardEvent: ItemID[" + RewardEvt.ItemID
                + "], Amount[" + RewardEvt.Amount + "].");
        }

        // Amount appears only in the log; only ItemID reaches the message box queue.
        CommonUIManager.GetInstance().AddMsgboxItemIDList(RewardEvt.ItemID);
    }

    private void _OnClickYNIconUIYesButton()
    {
        // The yes button acts on whichever function the shown yes/no icon box was opened for; only
        // the scholarship-complete case is handled, and it does nothing but log.
        MsgBoxUI.EFunctionType eFunctionType = CommonUIManager.GetInstance().GetMsgBoxUI().GetYNIconUIFunction();
        switch (eFunctionType)
        {
            case MsgBoxUI.EFunctionType.EFT_SCHOLARSHIP_COMPLETE:
                {

                    // This log is not gated by m_ShowLog, so it prints on every such click.
                    PeldevioDebug.Log(LOG_SCOP, "_OnClickYNIconUIYesButton, EFT_SCHOLARSHIP_COMPLETE");
                }
                break;
        }
    }

    private void _OnClickYNIconUINoButton()
    {
        
    }
}
