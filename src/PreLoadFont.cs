/*
 * Holds a UIFont reference; Start, Update and OnRequest have empty bodies.
 */
using UnityEngine;

public class PreLoadFont : MonoBehaviour
{
    public UIFont m_UIFont;
	void Start() 
    { 
        
    }
	void Update() 
    {
    }
    
    public void OnRequest(string PlayerName)
    {
    }
}
