/*
 * Drives FXManager by hand through an IMGUI test panel. Start points the sensor at Source, and
 * Update pumps FXManager.Update each frame. OnGUI draws four columns of buttons that play, stop,
 * show, hide and clear effects, toggle the manager, and edit the shared sensor's scale, type and
 * audio name. The ID from the last PlayFX is kept so the stop and visibility buttons act on that
 * effect.
 */
using UnityEngine;

public class TestFX : MonoBehaviour {

    public GameObject Source;    
    public string FXName;
    
    /// <summary>
    /// Holds the ID from the most recent PlayFX; an earlier effect's ID is lost once another is
    /// played.
    /// </summary>
    private int m_FXID; 
    private FX.FXEnvironmentSensor m_FXEnvironmentSensor = new FX.FXEnvironmentSensor();   

	// Use this for initialization
	void Start () {
        // With no Source the sensor keeps a null source, so PlayJob refuses every play.
        if( Source == null )
            return ;

        m_FXEnvironmentSensor.SourceGameObject = Source;
	}
	
	// Update is called once per frame
	void Update () {
        // FXManager isn't a MonoBehaviour, so finished effects are only removed and reported when
        // this call runs.
        FX.FXManager.GetInstance().Update();        
       
	}

    void OnGUI()
    {
        //Test

        float _Left = 10;
        float _Top = 10;
        float _Width = 200;
        float _Height = 50;

        // Each column starts at top 10 and moves down by one button height per button, so the
        // second button sits at 60.
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "PlayFX"))
        {
            Debug.Log("FXType" + m_FXEnvironmentSensor.FXType);
            FX.FXManager.GetInstance().PlayFX(m_FXEnvironmentSensor , FXName, ref m_FXID);
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "StopFX"))
        {
            FX.FXManager.GetInstance().StopFX(m_FXID);
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "VisibleFX True"))
        {
            FX.FXManager.GetInstance().VisibleFX(m_FXID,true);
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "VisibleFX False"))
        {
            FX.FXManager.GetInstance().VisibleFX(m_FXID,false);
        }

        _Top = 10;
        _Left += _Width + 10;
        // Scale affects only effects played afterwards, since PlayJob applies it once at play
        // time.
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Set Sensor Scale 0.5f"))
        {
            m_FXEnvironmentSensor.Scale = 0.2f;
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Set Sensor Scale 1"))
        {
            m_FXEnvironmentSensor.Scale = 1f;
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Clear FX"))
        {
            FX.FXManager.GetInstance().Release();
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "StopAllFXOnGameObject"))
        {
            FX.FXManager.GetInstance().StopAllFXOnGameObject(Source);
        }
        

        _Top = 10;
        _Left += _Width + 10;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Enable"))
        {
            FX.FXManager.GetInstance().Enable( true );            
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Disable"))
        {
            // While disabled, scene-FX plays are refused, and running scene FX are removed on the
            // next Update.
            FX.FXManager.GetInstance().Enable( false );                      
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Set Sensor Type=SCENEFX"))
        {
            m_FXEnvironmentSensor.FXType = FX.EFXType.EFXT_SCENE_FX;
        }

        _Top += _Height;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Set Sensor Type=FX"))
        {
            m_FXEnvironmentSensor.FXType = FX.EFXType.EFXT_FX;
        }


        _Top = 10;
        _Left += _Width + 10;
        if (GUI.Button(new Rect(_Left, _Top, _Width, _Height), "Set Sensor audio"))
        {
            m_FXEnvironmentSensor.AudioName = "TEST_AUDIO";
        }
    }
}
