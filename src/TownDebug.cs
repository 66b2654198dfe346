/*
 * Holds debug switches for the town scene and maps three debug buttons to test actions. With the
 * fight-result switch on, the first button queues sample scholarship, achievement and rank message
 * boxes; with the train switch on, the third sets the train test program flag. IsDebug reports
 * whether either switch is set.
 */
using Peldevio;
using UnityEngine;

public class TownDebug
{
    private const string LOG_SCOP = "TownDebug";
    private bool m_bDebugLog;
    private TrainEffectUI m_TrainEffectUI;
    /// <summary>
    /// Static, so this switch is shared by every TownDebug instance and can be set without one.
    /// </summary>
    public static bool m_bIsDebugFightResult = false;
    private bool m_bIsDebugTrain = false;

    public void Init()
    {
        m_TrainEffectUI = null;
    }

    public void DeInit()
    {
        m_TrainEffectUI = null;
    }

    public void Register()
    {
        if (m_bDebugLog) PeldevioDebug.Log(LOG_SCOP, "Register, start");

        if (m_bDebugLog) PeldevioDebug.Log(LOG_SCOP, "Register, end");
    }

    public void UnRegister()
    {
        if (m_bDebugLog) PeldevioDebug.Log(LOG_SCOP, "UnRegister, start");

        if (m_bDebugLog) PeldevioDebug.Log(LOG_SCOP, "UnRegister, end");
    }

    public void OnFunction1Button()
    {
        // The train switch is tested first, so when both switches are on the first button does
        // nothing.
        if (m_bIsDebugTrain)
        {
            return;
        }
        else if (m_bIsDebugFightResult)
        {
            CommonUIManager.GetInstance().AddMsgboxScholarshipIDList(1);

            CommonUIManager.GetInstance().AddMsgboxAchievementIDList(1);

            // test of for adding rank mail to message box
            CommonUIManager.GetInstance().AddRankMessageBoxQueue(
                MsgBoxUI.EFunctionType.EFT_RANK,
                MsgBoxUI.EMsgBoxStyle.EMBS_YES_NO_CANCEL_RANK,
                "test title",
                (uint)12,
                (ulong)34566,
                EntityLibrary.ERankType.ERT_SINGLE_PLAYER_SCORE,
                16);
        }
    }

    public void OnFunction2Button()
    {
        if (m_bIsDebugTrain)
        {
            return;
        }
    }

    public void OnFunction3Button()
    {
        if (m_bIsDebugTrain)
        {
            TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_TEST);
            return;
        }
    }

    public bool IsDebug()
    {
        return m_bIsDebugTrain || m_bIsDebugFightResult;
    }

    private TrainEffectUI GetTrainEffectUI()
    {
        // Cached after the first success; when no UICamera object exists, null is returned and the
        // search repeats on the next call.
        if (null != m_TrainEffectUI) return m_TrainEffectUI;

        GameObject cUICamera = GameObject.Find("UICamera");

        if (cUICamera)
        {
            m_TrainEffectUI = cUICamera.GetComponent<TrainEffectUI>();
        }
        return m_TrainEffectUI;
    }
}
// end of file
