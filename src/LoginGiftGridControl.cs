using UnityEngine;

public class LoginGiftGridControl : MonoBehaviour
{
    public void RefreshGrid(int LoginDays)
    {
    }
}
