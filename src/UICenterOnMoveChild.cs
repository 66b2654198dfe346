using UnityEngine;

public class UICenterOnMoveChild : MonoBehaviour
{
    public delegate void OnCenteredFinished();
    public OnCenteredFinished onOnCenteredFinished = null;

    public GameObject centeredObject { get; private set; }

    public void Recenter()
    {
    }
}
