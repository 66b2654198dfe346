/*
 * Sets the UILabel on the same GameObject to the translated text of KEY once, at Start; it is not
 * refreshed afterwards.
 */
using UnityEngine;
using Peldevio;

public class UILabelShowString : MonoBehaviour 
{
	//------------------------------------------------------------------------------
	//資料成員	
	//------------------------------------------------------------------------------
    private const string LOG_SCOPE = "UILabelShowString";
    public string KEY = string.Empty;
  
	//------------------------------------------------------------------------------
	//函式成員	
	//------------------------------------------------------------------------------
	// Use this for initialization
	void Start () 
    {
        UILabel _UILabel = this.GetComponent<UILabel>();
        if (_UILabel == null)
        {
            PeldevioDebug.Error(LOG_SCOPE, "_UILabel == null");
            return;
        }
        // If StringTranslator has not been filled before this Start runs, the lookup fails and the
        // label shows KEY itself.
        _UILabel.text = StringTranslator.GetText(KEY);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
