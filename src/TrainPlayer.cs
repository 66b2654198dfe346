using UnityEngine;

/// <summary>
/// Every Unity message handler here is empty, so attaching this component changes no behaviour.
/// </summary>
public class TrainPlayer : MonoBehaviour {

    private const string LOG_SCOP = "TrainPlayer";
	// Use this for initialization
	protected void Start () {	    
	}
	
	protected void OnDestroy () {
	}

    void Awake()
    {
        
    }

	// Update is called once per frame	
    void Update()
    {        
    }

    void OnGUI()
    {
    }
}
