using UnityEngine;

/// <summary>
/// Both handlers are empty, so the component has no effect of its own.
/// </summary>
public class EnableLongPress : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
	void Update () {
	
	}
}
