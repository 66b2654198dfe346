using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Peldevio;

/// <summary>
/// A sort question. The player clicks the four answer toggles under this object in the order they
/// belong, and OnFinish reports that order once all four are picked.
/// </summary>
public class QuestionsSort : MonoBehaviour
{
    private const string LOG_SCOP = "QuestionsSort";

    /// <summary>
    /// The argument is the four-digit code built in GetSortResult.
    /// </summary>
    public delegate void QuestionsSortFinish(ushort Answer);
    public event QuestionsSortFinish OnFinish;

    // The toggles in the order the player picked them.
    List<UIToggle> m_SortToggles = new List<UIToggle>();
    // The answers in the order they came, before any shuffling.
    List<string> m_Answers = new List<string>();
    bool m_ShowLog = false;

    void Start()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "Start");
        }

        // As in QuestionsMatch, the digit in each toggle's name chooses the handler, and the first
        // of "1" to "4" found wins. Inactive toggles are included so that hidden ones are wired too.
        UIToggle[] cboxes = GetComponentsInChildren<UIToggle>(true);
        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            UIToggle tmpToggle = cboxes[idx];
            if (tmpToggle.name.Contains("1"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClick1);
            }
            else if (tmpToggle.name.Contains("2"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClick2);
            }
            else if (tmpToggle.name.Contains("3"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClick3);
            }
            else if (tmpToggle.name.Contains("4"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClick4);
            }
        }
    }

    public void SetName(ArrayList AnswerList, bool UseRandom)
    {
        // Entries 0 to 3 are the answers. Fewer than four entries leaves the screen untouched.
        if (AnswerList.Count < 4)
        {
            PeldevioDebug.Error(LOG_SCOP, "OnQuestionEvent Fail");
            return;
        }

        m_SortToggles.Clear();
        UIToggle[] cboxes = GetComponentsInChildren<UIToggle>(true);
        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            cboxes[idx].value = false;
        }

        // m_Answers keeps the unshuffled order. The result digits are positions in this list, not
        // positions on screen, so shuffling the labels does not change what a given order reports.
        m_Answers.Clear();
        m_Answers.Add((string)AnswerList[0]);
        m_Answers.Add((string)AnswerList[1]);
        m_Answers.Add((string)AnswerList[2]);
        m_Answers.Add((string)AnswerList[3]);

        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            UILabel tmp = cboxes[idx].GetComponentInChildren<UILabel>();
            if (UseRandom)
            {
                // Each draw takes one of the remaining entries and removes it from the caller's
                // AnswerList, as QuestionsMatch does with its answers.
                int iRandom = UnityEngine.Random.Range(0, AnswerList.Count);
                tmp.text = (string)AnswerList[iRandom];
                AnswerList.RemoveAt(iRandom);
            }
            else
            {
                tmp.text = (string)AnswerList[idx];
            }
        }
    }

    void OnClick1()
    {
        OnClickAnswer("1");
    }

    void OnClick2()
    {
        OnClickAnswer("2");
    }

    void OnClick3()
    {
        OnClickAnswer("3");
    }

    void OnClick4()
    {
        OnClickAnswer("4");
    }

    void OnClickAnswer(string Name)
    {
        // UIToggle.current is the toggle whose onChange is firing, so this is valid only inside
        // the callback.
        UIToggle tmpToggle = UIToggle.current;

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickAnswer" + Name + ", value:" + tmpToggle.value);
        }

        // Turning a toggle off takes its answer out of the order, and the later picks move up.
        if (tmpToggle.value == false)
        {
            m_SortToggles.Remove(tmpToggle);
            return;
        }

        _HandleTrainAnswerTrue(Name);

        m_SortToggles.Add(tmpToggle);
        if (m_SortToggles.Count < 4)
        {
            return;
        }

        ushort SortResult = GetSortResult();
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickAnswer : Answer :" + SortResult.ToString());
        }
        // As in QuestionsMatch, the state is reset only when a listener is set.
        if (OnFinish != null)
        {
            OnFinish(SortResult);
            m_SortToggles.Clear();
        }
    }

    /// <summary>
    /// Each pick becomes one decimal digit, the first pick the thousands and the last the ones. The
    /// digit is the one-based position in m_Answers of the answer whose text the picked toggle's
    /// label equals, or 0 if none does. For example, picking AnswerList[0], [2], [1], [3] in that
    /// order reports 1324.
    /// </summary>
    ushort GetSortResult()
    {
        int Result = 0;
        for (int iS = 0; iS < m_SortToggles.Count; ++iS)
        {
            UILabel tmp = m_SortToggles[iS].GetComponentInChildren<UILabel>();
            int Digit = 0;
            for (int iA = 0; iA < m_Answers.Count; ++iA)
            {
                if (tmp.text == m_Answers[iA])
                {
                    Digit = iA + 1;
                }
            }
            Result = Result * 10 + Digit;
        }
        return (ushort)Result;
    }

    /// <summary>
    /// This advances the training step of the clicked answer, as QuestionsMatch does for its Q4
    /// steps.
    /// </summary>
    void _HandleTrainAnswerTrue(string Name)
    {
        if (TrainManager.GetInstance() == null || !TrainManager.GetInstance().IsEnable())
        {
            return;
        }

        switch (Name)
        {
            case "1":
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q5_ANSWER_1);
                break;
            case "2":
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q5_ANSWER_2);
                break;
            case "3":
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q5_ANSWER_3);
                break;
            case "4":
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q5_ANSWER_4);
                break;
        }
    }
}
