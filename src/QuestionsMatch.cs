/*
 * Runs a four-by-four matching question on NGUI toggles. The player checks an item on the left,
 * then one on the right, and a line toggle joining the two is switched on. Start hooks each item
 * toggle's onChange to a click handler, OnLeave unhooks them, and SetName fills the labels and
 * resets every toggle. The handlers share m_LeftName, m_RightName and m_LineNames, and they work
 * through SetRightVisible, CheckLineName and SetLineVisible. Once all four left items are linked,
 * SetLineVisible encodes the links as a four-digit number and passes it to onOnMatchFinish, and
 * clicks are also reported to an enabled training manager.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Peldevio;
using LitJson;

public class QuestionsMatch : MonoBehaviour
{

    private const string LOG_SCOP = "QuestionsMatch";
    /// <summary>
    /// Parents of the left and right item toggles; the digit 1 to 4 in each toggle's name
    /// identifies the item.
    /// </summary>
    public GameObject m_LeftGameObject;
    public GameObject m_RightGameObject;
    /// <summary>
    /// One container per left item, holding line toggles whose names carry the digit of the right
    /// item they reach; SetLineVisible picks the container by m_LeftName.
    /// </summary>
    public GameObject m_Lines1GameObject;
    public GameObject m_Lines2GameObject;
    public GameObject m_Lines3GameObject;
    public GameObject m_Lines4GameObject;
    /// <summary>
    /// Receives the four-digit code built in SetLineVisible, one digit per left item in left order.
    /// </summary>
    public delegate void OnMatchFinish(ushort Answer);
    /// <summary>
    /// A finished match resets the selection state only when this is set.
    /// </summary>
    public OnMatchFinish onOnMatchFinish = null;

    /// <summary>
    /// Digit string of the selected left item, "1" to "4", or empty when none is selected;
    /// m_RightName works the same way for the right side.
    /// </summary>
    public string m_LeftName = string.Empty;
    public string m_RightName = string.Empty;
    /// <summary>
    /// Indexed by left item minus one; each entry holds the digit of the linked right item, or is
    /// empty. Start, SetName and the m_bTest reset fill it with one empty entry per left toggle,
    /// and the handlers index entries 0 to 3, so four left toggles are needed.
    /// </summary>
    public List<string> m_LineNames = new List<string>();
    /// <summary>
    /// Set only around the programmatic check in SetRightVisible, so that CheckLineName ignores the
    /// right-click that check raises.
    /// </summary>
    bool m_bChangeLeft = false;

    /// <summary>
    /// Setting this true, for example in the Inspector, makes the next Update clear all toggles and
    /// links once; Update then sets it back to false.
    /// </summary>
    public bool m_bTest = false; // test
    private const string LOG_SCOPE = "QuestionsMatch";
    /// <summary>
    /// Private and false from the start, so the log calls below stay silent unless code changes
    /// this.
    /// </summary>
    bool m_ShowLog = false;

    void Awake()
    {

    }
    // Use this for initialization
    void Start()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "Start");
        }

        // Each left toggle adds one empty link slot. Its name binds it to the handler for the
        // first of the digits 1 to 4 it contains, checked in that order, and a name with none of
        // them gets no handler.
        UIToggle[] cboxes = m_LeftGameObject.GetComponentsInChildren<UIToggle>(true);
        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            m_LineNames.Add(string.Empty);
            UIToggle tmpToggle = cboxes[idx];
            if (tmpToggle.name.Contains("1"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickLeft1);
            }
            else if (tmpToggle.name.Contains("2"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickLeft2);
            }
            else if (tmpToggle.name.Contains("3"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickLeft3);
            }
            else if (tmpToggle.name.Contains("4"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickLeft4);
            }

        }
        // Right toggles get handlers by the same name rules but add no link slots.
        cboxes = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            UIToggle tmpToggle = cboxes[idx];
            if (tmpToggle.name.Contains("1"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickRight1);
            }
            else if (tmpToggle.name.Contains("2"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickRight2);
            }
            else if (tmpToggle.name.Contains("3"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickRight3);
            }
            else if (tmpToggle.name.Contains("4"))
            {
                EventDelegate.Add(tmpToggle.onChange, OnClickRight4);
            }
        }
    }


    /// <summary>
    /// Removes the handlers Start added, finding the toggles again by the same name rules. It is
    /// public and not a Unity message, so the owner must call it. Selection state and labels are
    /// left as they are.
    /// </summary>
    public void OnLeave()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnLeave");
        }


        UIToggle[] cboxes = m_LeftGameObject.GetComponentsInChildren<UIToggle>(true);
        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            UIToggle tmpToggle = cboxes[idx];
            if (tmpToggle.name.Contains("1"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickLeft1);
            }
            else if (tmpToggle.name.Contains("2"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickLeft2);
            }
            else if (tmpToggle.name.Contains("3"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickLeft3);
            }
            else if (tmpToggle.name.Contains("4"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickLeft4);
            }

        }
        cboxes = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            UIToggle tmpToggle = cboxes[idx];
            if (tmpToggle.name.Contains("1"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickRight1);
            }
            else if (tmpToggle.name.Contains("2"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickRight2);
            }
            else if (tmpToggle.name.Contains("3"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickRight3);
            }
            else if (tmpToggle.name.Contains("4"))
            {
                EventDelegate.Remove(tmpToggle.onChange, OnClickRight4);
            }
        }

    }

    /// <summary>
    /// One-shot reset: clears both selections and every link, rebuilds the empty link slots, and
    /// switches off every left, right and line toggle, inactive ones included. Labels and m_Answers
    /// are kept.
    /// </summary>
    void Update()
    {
        if (m_bTest)
        {
            m_RightName = string.Empty;
            m_LeftName = string.Empty;
            m_LineNames.Clear();
            {
                UIToggle[] cboxes = m_LeftGameObject.GetComponentsInChildren<UIToggle>(true);
                for (int idx = 0; idx < cboxes.Length; ++idx)
                {
                    m_LineNames.Add(string.Empty);
                    UIToggle tmpToggle = cboxes[idx];
                    tmpToggle.value = false;
                }
                cboxes = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
                for (int idx = 0; idx < cboxes.Length; ++idx)
                {
                    UIToggle tmpToggle = cboxes[idx];
                    tmpToggle.value = false;
                }

                cboxes = m_Lines1GameObject.GetComponentsInChildren<UIToggle>(true);
                for (int idx = 0; idx < cboxes.Length; ++idx)
                {
                    UIToggle tmpToggle = cboxes[idx];
                    tmpToggle.value = false;
                }

                cboxes = m_Lines2GameObject.GetComponentsInChildren<UIToggle>(true);
                for (int idx = 0; idx < cboxes.Length; ++idx)
                {
                    UIToggle tmpToggle = cboxes[idx];
                    tmpToggle.value = false;
                }

                cboxes = m_Lines3GameObject.GetComponentsInChildren<UIToggle>(true);
                for (int idx = 0; idx < cboxes.Length; ++idx)
                {
                    UIToggle tmpToggle = cboxes[idx];
                    tmpToggle.value = false;
                }

                cboxes = m_Lines4GameObject.GetComponentsInChildren<UIToggle>(true);
                for (int idx = 0; idx < cboxes.Length; ++idx)
                {
                    UIToggle tmpToggle = cboxes[idx];
                    tmpToggle.value = false;
                }

            }
            m_bTest = false;
        }
    }


    /// <summary>
    /// Expects AnswerList to hold the four left texts at 0 to 3 and the right answers from 4 on.
    /// With fewer than eight entries it logs an error and changes nothing.
    /// </summary>
    public void SetName(ArrayList AnswerList, bool UseRandom)
    {
        if (AnswerList.Count < 8)
        {
            PeldevioDebug.Error(LOG_SCOP, "OnQuestionEvent Fail");
            return;
        }


        // Same reset as the m_bTest branch in Update, so a new question starts with no selection
        // and no links.
        m_RightName = string.Empty;
        m_LeftName = string.Empty;
        m_LineNames.Clear();
        {
            UIToggle[] cboxes = m_LeftGameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                m_LineNames.Add(string.Empty);
                UIToggle tmpToggle = cboxes[idx];
                tmpToggle.value = false;
            }
            cboxes = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle tmpToggle = cboxes[idx];
                tmpToggle.value = false;
            }

            cboxes = m_Lines1GameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle tmpToggle = cboxes[idx];
                tmpToggle.value = false;
            }

            cboxes = m_Lines2GameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle tmpToggle = cboxes[idx];
                tmpToggle.value = false;
            }

            cboxes = m_Lines3GameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle tmpToggle = cboxes[idx];
                tmpToggle.value = false;
            }

            cboxes = m_Lines4GameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle tmpToggle = cboxes[idx];
                tmpToggle.value = false;
            }

        }


        {
            // Left labels take AnswerList entries by toggle position, so the first left toggle
            // shows AnswerList[0]; a toggle without a child UILabel keeps its text.
            UIToggle[] cboxes = m_LeftGameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle tmpToggle = cboxes[idx];
                UILabel tmp = tmpToggle.GetComponentInChildren<UILabel>();
                if (tmp)
                {
                    tmp.text = (string)AnswerList[idx];
                }

            }
        }


        // m_Answers keeps the right texts in their original order. SetLineVisible matches labels
        // back to it to tell which answer was linked, whatever order the labels are shown in.
        m_Answers.Clear();
        m_Answers.Add((string)AnswerList[4]);
        m_Answers.Add((string)AnswerList[5]);
        m_Answers.Add((string)AnswerList[6]);
        m_Answers.Add((string)AnswerList[7]);
        UIToggle[] cboxes_right = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
        // For each of the first four right toggles, the random branch draws an index in [4,
        // Count), because int Random.Range excludes its maximum. It then removes that entry from
        // the caller's list so it can't be drawn again. With exactly eight entries the draws come
        // from 4, 3, 2 and 1 remaining answers, which gives a shuffle of the four.
        if (UseRandom)
        {
            UILabel tmp = null;
            // Example: with eight entries, a first draw of 6 puts AnswerList[6] on right toggle 0
            // and shifts entry 7 down to index 6, so the next draw is from 4 to 6.
            int iRandom = UnityEngine.Random.Range(4, AnswerList.Count);
            UIToggle tmpToggle_right = cboxes_right[0];
            tmp = tmpToggle_right.GetComponentInChildren<UILabel>();
            tmp.text = (string)AnswerList[iRandom];
            AnswerList.RemoveAt(iRandom);

            iRandom = UnityEngine.Random.Range(4, AnswerList.Count);
            tmpToggle_right = cboxes_right[1];
            tmp = tmpToggle_right.GetComponentInChildren<UILabel>();
            tmp.text = (string)AnswerList[iRandom];
            AnswerList.RemoveAt(iRandom);

            iRandom = UnityEngine.Random.Range(4, AnswerList.Count);
            tmpToggle_right = cboxes_right[2];
            tmp = tmpToggle_right.GetComponentInChildren<UILabel>();
            tmp.text = (string)AnswerList[iRandom];
            AnswerList.RemoveAt(iRandom);

            iRandom = UnityEngine.Random.Range(4, AnswerList.Count);
            tmpToggle_right = cboxes_right[3];
            tmp = tmpToggle_right.GetComponentInChildren<UILabel>();
            tmp.text = (string)AnswerList[iRandom];
            AnswerList.RemoveAt(iRandom);

        }
        else
        {
            // Without random order, right toggle idx shows AnswerList[idx + 4], the same order as
            // m_Answers.
            for (int idx = 0; idx < cboxes_right.Length; ++idx)
            {
                UIToggle tmpToggle = cboxes_right[idx];
                UILabel tmp = tmpToggle.GetComponentInChildren<UILabel>();
                if (tmp)
                {
                    tmp.text = (string)AnswerList[idx + 4];
                }
            }
        }

    }



    /// <summary>
    /// Raised by the toggle's onChange, where UIToggle.current is the toggle that changed.
    /// Unchecking a left item only runs the training check and returns. Checking it selects the
    /// item, restores its saved link on the right side and redraws the line.
    /// </summary>
    void OnClickLeft1()
    {
        bool bValue = UIToggle.current.value;

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickLeft1, value:" + bValue);
        }
        
        

        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }
            return;
        }

        // The click is reported to the training manager before any selection state changes.
        _HandleTrainAnswerTrue("Left1");

        m_LeftName = "1";

        // m_LineNames[0] is left 1's saved link. When it is empty, SetRightVisible deselects the
        // right item currently held instead of restoring one.
        SetRightVisible(m_LineNames[0]);

        // Draws left 1's line only if a right item is now selected.
        SetLineVisible(true);

    }

    /// <summary>
    /// Same as OnClickLeft1 for left item 2, using link slot 1.
    /// </summary>
    void OnClickLeft2()
    {
        bool bValue = UIToggle.current.value;

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickLeft2, value:" + bValue);
        }

        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }
            return;
        }

        _HandleTrainAnswerTrue("Left2");

        m_LeftName = "2";
        SetRightVisible(m_LineNames[1]);

        SetLineVisible(true);
    }
    /// <summary>
    /// Same as OnClickLeft1 for left item 3, using link slot 2.
    /// </summary>
    void OnClickLeft3()
    {
        bool bValue = UIToggle.current.value;


        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickLeft3, value:" + bValue);
        }

        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }
            return;
        }

        _HandleTrainAnswerTrue("Left3");

        m_LeftName = "3";
        SetRightVisible(m_LineNames[2]);

        SetLineVisible(true);
    }
    /// <summary>
    /// Same as OnClickLeft1 for left item 4, using link slot 3.
    /// </summary>
    void OnClickLeft4()
    {
        bool bValue = UIToggle.current.value;


        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickLeft4, value:" + bValue);
        }

        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }
            return;
        }

        _HandleTrainAnswerTrue("Left4");

        m_LeftName = "4";
        SetRightVisible(m_LineNames[3]);

        SetLineVisible(true);
    }


    /// <summary>
    /// On check, selects right item 1, drops it again if another left item already links to it, and
    /// then draws the line from the selected left item. On uncheck, the training check can stop the
    /// handler before any line is hidden.
    /// </summary>
    void OnClickRight1()
    {
        bool bValue = UIToggle.current.value;


        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickRight1, value:" + bValue);
        }


        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }

            if (m_RightName.Contains("Right1"))
            {
                SetLineVisible(false);
            }

            return;
        }

        _HandleTrainAnswerTrue("Right1");

        m_RightName = "1";
        // CheckLineName may clear m_RightName; SetLineVisible(true) then returns without drawing.
        CheckLineName();
        SetLineVisible(true);

    }
    /// <summary>
    /// Right item 2 counterpart of OnClickRight1.
    /// </summary>
    void OnClickRight2()
    {
        bool bValue = UIToggle.current.value;


        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickRight2, value:" + bValue);
        }


        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }

            if (m_RightName.Contains("Right2"))
            {
                SetLineVisible(false);
            }

            return;
        }

        _HandleTrainAnswerTrue("Right2");

        m_RightName = "2";
        CheckLineName();
        SetLineVisible(true);

    }
    /// <summary>
    /// Right item 3 counterpart of OnClickRight1.
    /// </summary>
    void OnClickRight3()
    {
        bool bValue = UIToggle.current.value;


        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickRight3, value:" + bValue);
        }


        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }

            if (m_RightName.Contains("Right3"))
            {
                SetLineVisible(false);
            }

            return;
        }

        _HandleTrainAnswerTrue("Right3");

        m_RightName = "3";
        CheckLineName();
        SetLineVisible(true);

    }
    /// <summary>
    /// Right item 4 counterpart of OnClickRight1.
    /// </summary>
    void OnClickRight4()
    {
        bool bValue = UIToggle.current.value;


        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnClickRight4, value:" + bValue);
        }


        if (bValue == false)
        {
            if (_HandleTrainAnswerFalse())
            {
                return;
            }

            if (m_RightName.Contains("Right4"))
            {
                SetLineVisible(false);
            }

            return;
        }

        _HandleTrainAnswerTrue("Right4");

        m_RightName = "4";
        CheckLineName();
        SetLineVisible(true);

    }

    /// <summary>
    /// Keeps a right item from being linked to a second left item. If the just-selected right digit
    /// is already in m_LineNames, SetRightVisible(string.Empty) unchecks that toggle and clears
    /// m_RightName. Example: with m_LineNames = ["2", "", "", ""] and left 3 selected, clicking
    /// right 2 is undone.
    /// </summary>
    void CheckLineName()
    {
        // m_bChangeLeft is true only while SetRightVisible restores a left item's saved link.
        if (m_bChangeLeft)
        {
            return;
        }


        // Without both a left and a right selection there is no pair to check.
        if (m_LeftName == string.Empty || m_RightName == string.Empty)
        {
            return;
        }

        foreach (var itNameString in m_LineNames)
        {
            if (itNameString == m_RightName)
            {
                SetRightVisible(string.Empty);
            }
        }
    }

    /// <summary>
    /// Given a digit, checks the right toggle whose name contains it and makes that digit
    /// m_RightName. Given an empty string, unchecks the toggle matching the current m_RightName and
    /// clears it. Only the first matching toggle is touched, and nothing happens while no left item
    /// is selected.
    /// </summary>
    void SetRightVisible(string NewRightName)
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "SetRightVisible, NewRightName:" + NewRightName);
        }
        
        if (m_LeftName == string.Empty)
        {
            return;
        }

        UIToggle[] toggles = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
        for (int idx = 0; idx < toggles.Length; ++idx)
        {
            UIToggle cb = toggles[idx];
            if (NewRightName == string.Empty)
            {
                if (cb.name.Contains(m_RightName))
                {
                    // m_RightName is cleared before the uncheck, which can raise that toggle's
                    // onChange, so its handler sees no current right item.
                    m_RightName = string.Empty;
                    cb.value = false;
                    if (m_ShowLog)
                    {
                        PeldevioDebug.Log(LOG_SCOP, "SetRightVisible, m_RightName:" + m_RightName + ", cb.name:" + cb.name + ", cb.value:" + cb.value);
                    }
                    return;
                }
            }
            else if (cb.name.Contains(NewRightName))
            {
                m_RightName = NewRightName;
                // Setting the value can raise OnClickRightN. Its CheckLineName would then find
                // this digit in m_LineNames, because it is the restored link itself, and deselect
                // it.
                m_bChangeLeft = true;
                cb.value = true;
                m_bChangeLeft = false;
                if (m_ShowLog)
                {
                    PeldevioDebug.Log(LOG_SCOP, "SetRightVisible, m_RightName:" + m_RightName + ", cb.name:" + cb.name + ", cb.value:" + cb.value);
                }
                return;
            }
        }

    }

    /// <summary>
    /// Maps the selected left digit to its line container; any other value, including empty, gives
    /// null.
    /// </summary>
    GameObject GetCurrentLineGameObject()
    {
        switch (m_LeftName)
        {
            case "1":
                {
                    return m_Lines1GameObject;
                }
            case "2":
                {
                    return m_Lines2GameObject;
                }
            case "3":
                {
                    return m_Lines3GameObject;
                }
            case "4":
                {
                    return m_Lines4GameObject;
                }
            default:
                {
                    return null;
                }
        }
    }

    /// <summary>
    /// The four right-side answer texts in their original AnswerList order, entries 4 to 7, filled
    /// by SetName.
    /// </summary>
    List<string> m_Answers = new List<string>();

    /// <summary>
    /// Shows or hides the line from the selected left item to m_RightName and records the result in
    /// that left item's link slot. It reports the match once all four slots are filled. Showing
    /// needs both selections; hiding needs at least one.
    /// </summary>
    void SetLineVisible(bool bVisible)
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "SetLineVisible, bVisible:" + bVisible + ", m_LeftName:" + m_LeftName + ", m_RightName:" + m_RightName);
        }
        
        if (bVisible)
        {
            // Selecting only one side therefore draws nothing.
            if (m_LeftName == string.Empty || m_RightName == string.Empty)
            {
                return;
            }
        }


        if (m_LeftName == string.Empty && m_RightName == string.Empty)
        {
            return;
        }
        

        GameObject _LineGameObject = GetCurrentLineGameObject();
        // With no left item selected the pair can't be resolved, so both selections are dropped.
        if (_LineGameObject == null)
        {
            m_RightName = string.Empty;
            m_LeftName = string.Empty;
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "SetLineVisible, _LineGameObject == null");
            }
            return;
        }

        // Line toggles are found by the right digit in their names, and only the first match is
        // handled before the return.
        UIToggle[] cboxes = _LineGameObject.GetComponentsInChildren<UIToggle>(true);

        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            UIToggle cb = cboxes[idx];
            if (cb.name.Contains(m_RightName))
            {
                cb.value = bVisible;
                // Hiding clears m_RightName, so the link slot written below becomes empty and the
                // left item is unlinked.
                if (!bVisible)
                {
                    m_RightName = string.Empty;
                    if (m_ShowLog)
                    {
                        PeldevioDebug.Log(LOG_SCOP, "SetLineVisible, bVisible == false");
                    }
                }

                switch (m_LeftName)
                {
                    case "1":
                        {
                            m_LineNames[0] = m_RightName;
                        }
                        break;
                    case "2":
                        {
                            m_LineNames[1] = m_RightName;
                        }
                        break;
                    case "3":
                        {
                            m_LineNames[2] = m_RightName;
                        }
                        break;
                    case "4":
                        {
                            m_LineNames[3] = m_RightName;
                        }
                        break;
                }

                // All four left items are linked. Each saved digit minus one indexes the right
                // toggles by hierarchy position, so that order must follow the digits in their
                // names.
                if (m_LineNames[0] != string.Empty && m_LineNames[1] != string.Empty && m_LineNames[2] != string.Empty && m_LineNames[3] != string.Empty)
                {
                    int i = Convert.ToUInt16(m_LineNames[0]) - 1;
                    int j = Convert.ToUInt16(m_LineNames[1]) - 1;
                    int k = Convert.ToUInt16(m_LineNames[2]) - 1;
                    int l = Convert.ToUInt16(m_LineNames[3]) - 1;

                    {
                        UIToggle[] toggles = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
                        UIToggle tmpToggle = null;
                        UILabel tmp = null;

                        tmpToggle = toggles[i];
                        tmp = tmpToggle.GetComponentInChildren<UILabel>();

                        // Each left item becomes one decimal digit. Left 1 is thousands, left 2
                        // hundreds, left 3 tens and left 4 ones. The digit is the one-based
                        // position in m_Answers of the answer whose text the linked right label
                        // equals. For example, if left 1 links to the label showing
                        // AnswerList[6], that gives 3 * 1000 = 3000. If no answer matches, the
                        // index from above is left in place.
                        for (int iA = 0; iA < m_Answers.Count; ++iA)
                        {
                            if (tmp.text == m_Answers[iA])
                            {
                                i = (iA + 1) * 1000;
                            }
                        }

                        tmpToggle = toggles[j];
                        tmp = tmpToggle.GetComponentInChildren<UILabel>();

                        for (int iA = 0; iA < m_Answers.Count; ++iA)
                        {
                            if (tmp.text == m_Answers[iA])
                            {
                                j = (iA + 1) * 100;
                            }
                        }

                        tmpToggle = toggles[k];
                        tmp = tmpToggle.GetComponentInChildren<UILabel>();

                        for (int iA = 0; iA < m_Answers.Count; ++iA)
                        {
                            if (tmp.text == m_Answers[iA])
                            {
                                k = (iA + 1) * 10;
                            }
                        }

                        tmpToggle = toggles[l];
                        tmp = tmpToggle.GetComponentInChildren<UILabel>();

                        for (int iA = 0; iA < m_Answers.Count; ++iA)
                        {
                            if (tmp.text == m_Answers[iA])
                            {
                                l = (iA + 1) * 1;
                            }
                        }

                    }

                    // The largest possible value is 4444, so the ushort cast keeps it. In
                    // SetName's non-random order, with each left n linked to right n, the sum is
                    // 1000 + 200 + 30 + 4 = 1234.
                    ushort MatchResult = (ushort)(i + j + k + l);
                    if (m_ShowLog)
                    {
                        PeldevioDebug.Log(LOG_SCOP, "SetLineVisible : Answer :" + MatchResult.ToString());
                    }
                    // State is reset only when a listener exists. m_LineNames is left empty, so
                    // SetName or the m_bTest reset must refill it before another click indexes a
                    // slot.
                    if (onOnMatchFinish != null)
                    {
                        onOnMatchFinish.Invoke(MatchResult);
                        m_RightName = string.Empty;
                        m_LeftName = string.Empty;
                        m_LineNames.Clear();
                    }
                }

                return;
            }
        }
    }

    /// <summary>
    /// Switches the last toggle of each group on and the others off, in the right and left groups
    /// and in every line container; m_LineNames is not changed.
    /// </summary>
    public void CleanAllCheckBox()
    {
        CleanCheckBox();
        CleanLineCheckBox(m_Lines1GameObject);
        CleanLineCheckBox(m_Lines2GameObject);
        CleanLineCheckBox(m_Lines3GameObject);
        CleanLineCheckBox(m_Lines4GameObject);
    }

    /// <summary>
    /// Called without the include-inactive flag, so only active line toggles are affected, and the
    /// last of them in hierarchy order is the one turned on. A null container clears both
    /// selections instead.
    /// </summary>
    void CleanLineCheckBox(GameObject LineGameObject)
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "CleanLineCheckBox, LineGameObject:" + LineGameObject);
        }

        GameObject _LineGameObject = LineGameObject;
        if (_LineGameObject == null)
        {
            m_RightName = string.Empty;
            m_LeftName = string.Empty;
            return;
        }

        UIToggle[] cboxes = _LineGameObject.GetComponentsInChildren<UIToggle>();
        for (int idx = 0; idx < cboxes.Length; ++idx)
        {
            UIToggle cb = cboxes[idx];
            if (idx.Equals(cboxes.Length - 1))
            {
                cb.value = true;
            }
            else
            {
                cb.value = false;
            }
            if (m_ShowLog)
            {
                PeldevioDebug.Log(LOG_SCOP, "CleanCheckBox, cb.name:" + cb.name + ", cb.value" + cb.value);
            }
        }
    }

    /// <summary>
    /// Same last-one-on pattern, for the right group first and then the left group, inactive
    /// toggles included.
    /// </summary>
    void CleanCheckBox()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "CleanCheckBox");
        }

        {
            UIToggle[] cboxes = m_RightGameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle cb = cboxes[idx];
                if (idx.Equals(cboxes.Length - 1))
                {
                    cb.value = true;
                }
                else
                {
                    cb.value = false;
                }
                if (m_ShowLog)
                {
                    PeldevioDebug.Log(LOG_SCOP, "CleanCheckBox, cb.name:" + cb.name + ", cb.value" + cb.value);
                }
            }
        }
        {
            UIToggle[] cboxes = m_LeftGameObject.GetComponentsInChildren<UIToggle>(true);
            for (int idx = 0; idx < cboxes.Length; ++idx)
            {
                UIToggle cb = cboxes[idx];
                if (idx.Equals(cboxes.Length - 1))
                {
                    cb.value = true;
                }
                else
                {
                    cb.value = false;
                }
                if (m_ShowLog)
                {
                    PeldevioDebug.Log(LOG_SCOP, "CleanCheckBox, cb.name:" + cb.name + ", cb.value" + cb.value);
                }
            }
        }
    }

    /// <summary>
    /// Returns true while an enabled training manager waits on any of the eight Q4 answer flags.
    /// The right-item handlers then skip hiding the line on uncheck; the left-item handlers return
    /// either way.
    /// </summary>
    bool _HandleTrainAnswerFalse()
    {
        if (TrainManager.GetInstance() != null && TrainManager.GetInstance().IsEnable())
        {
            switch (TrainManager.GetInstance().GetCurrentWaitProgramFlag())
            {
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L1):
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R1):
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L2):
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R2):
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L3):
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R3):
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L4):
                case (CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R4):
                    {
                        return true;
                    }
                default:
                    {

                    }
                    break;
            }
        }
        return false;
    }
    /// <summary>
    /// Sets the training flag that matches the clicked item, found from "Left" or "Right" and the
    /// digit in name; for example, "Right3" sets EPFT_Q4_ANSWER_R3. Left 1 is reported only when
    /// its flag is the one awaited, while the others are set whenever the manager is enabled.
    /// </summary>
    void _HandleTrainAnswerTrue(string name)
    {
        if (TrainManager.GetInstance() == null || !TrainManager.GetInstance().IsEnable())
        {
            return;
        }

        if (name.Contains("Left"))
        {
            if (name.Contains("1") && TrainManager.GetInstance().GetCurrentWaitProgramFlag() == CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L1)
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L1);
            }
            if (name.Contains("2"))
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L2);
            }
            if (name.Contains("3"))
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L3);
            }
            if (name.Contains("4"))
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_L4);
            }
        }

        if (name.Contains("Right"))
        {
            if (name.Contains("1"))
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R1);
            }
            if (name.Contains("2"))
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R2);
            }
            if (name.Contains("3"))
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R3);
            }
            if (name.Contains("4"))
            {
                TrainManager.GetInstance().SetProgramFlag(CTrainCommand.EProgramFlagType.EPFT_Q4_ANSWER_R4);
            }
        }
    }
}
