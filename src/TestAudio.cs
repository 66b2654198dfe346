/*
 * Test scene that drives AudioManager with on-screen buttons for one sensor attached to a chosen
 * object. Update ticks the manager's per-frame cleanup, and the buttons play, stop, mute, clear,
 * enable or disable sound, or switch the sensor's audio type.
 */
using UnityEngine;
using Audio;

//---------------------------------------------------------------------


public class TestAudio : MonoBehaviour
{
    public GameObject Source;
    public string AudioName = "TEST_AUDIO";
    /// <summary>
    /// One sensor is reused for every play, so a type change affects later plays and the jobs
    /// already holding this sensor.
    /// </summary>
    AudioEnvironmentSensor m_EnvironmentSensor = new AudioEnvironmentSensor();
    /// <summary>
    /// ID of the latest play; stop and mute act on that sound only.
    /// </summary>
    int m_AudioID;

    // Use this for initialization
    void Start ()
    {
        if( Source == null )
            return;

        m_EnvironmentSensor.SourceGameObject = Source;
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Without this call, finished or orphaned jobs are never removed.
        AudioManager.GetInstance().Update();
    }

    void OnGUI()
    {
        float Column0X = 10;
        float Column1X = Column0X;
        // 10*2+200 = 220, placing the second column just right of the 200-wide first one.
        float Column2X = Column1X * 2 + 200;

        float Y0 = 10;
        float Width = 200;
        float Height = 50;

        // Row n sits at Y0*n + Height*(n-1); for example, row 3 is at 30+100 = 130.
        if( GUI.Button(new Rect(Column1X, Y0, Width, Height), "PlayAudio") )
        {
            // On a refused play the ID stays as it was; if PlayJob fails it becomes 0.
            AudioManager.GetInstance().PlayAudio(m_EnvironmentSensor, AudioName, ref m_AudioID);
        }

        if( GUI.Button(new Rect(Column1X, Y0 * 2 + Height, Width, Height), "StopAudio") )
        {
            AudioManager.GetInstance().StopAudio(m_AudioID);
        }

        if( GUI.Button(new Rect(Column1X, Y0 * 3 + Height * 2, Width, Height), "MuteSound True") )
        {
            AudioManager.GetInstance().MuteSound(m_AudioID, true);
        }

        if( GUI.Button(new Rect(Column1X, Y0 * 4 + Height * 3, Width, Height), "MuteSound False") )
        {
            AudioManager.GetInstance().MuteSound(m_AudioID, false);
        }

        if( GUI.Button(new Rect(Column1X, Y0 * 5 + Height * 4, Width, Height), "Clear Audio") )
        {
            AudioManager.GetInstance().Release();
        }

        if( GUI.Button(new Rect(Column2X, Y0, Width, Height), "StopAllAudioOnGameObject") )
        {
            AudioManager.GetInstance().StopAllAudioOnGameObject(Source);
        }

        if( GUI.Button(new Rect(Column2X, Y0 * 2 + Height, Width, Height), "AudioEnable") )
        {
            AudioManager.GetInstance().Enable(EAudioType.EAT_SOUND, true);
        }

        if( GUI.Button(new Rect(Column2X, Y0 * 3 + Height * 2, Width, Height), "Disable") )
        {
            AudioManager.GetInstance().Enable(EAudioType.EAT_SOUND, false);
        }

        if( GUI.Button(new Rect(Column2X, Y0 * 4 + Height * 3, Width, Height), "set sensor Type=AUDIO") )
        {
            m_EnvironmentSensor.AudioType = EAudioType.EAT_SOUND;
        }

        if( GUI.Button(new Rect(Column2X, Y0 * 5 + Height * 4, Width, Height), "set sensor Type=SCENE_MUSIC") )
        {
            m_EnvironmentSensor.AudioType = EAudioType.EAT_SCENE_MUSIC;
        }
    }
}
