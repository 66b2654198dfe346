using System.Collections;
using UnityEngine;

public class QuestionsSort : MonoBehaviour
{
    public delegate void QuestionsSortFinish(ushort Answer);
    public event QuestionsSortFinish OnFinish;

    public void SetName(ArrayList AnswerList, bool UseRandom)
    {
    }
}
