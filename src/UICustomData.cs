using UnityEngine;

public class UICustomData : MonoBehaviour {

    // 預設值為false, 若設為true, 在點選此物件時, 會觸發父物件的 DataID.
    public bool m_IsUseParentEventID = false;


    /// <summary>
    /// Starts at -1 until SetID is called.
    /// </summary>
    private int m_ID = -1; // 用來存放ID

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public int GetID()
    {
        return m_ID;
    }

    public void SetID(int nValue)
    {
        m_ID = nValue;
    }

    // Widget Table Index for widget.Show
    public int m_Index = UICommonConst.m_nInvalidIndex;

    
}
