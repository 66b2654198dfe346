using UnityEngine;

public class ScholarshipGridControl : MonoBehaviour
{
    public void RefreshGrid()
    {
    }
}
