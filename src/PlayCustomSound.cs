/*
 * Plays a named sound prefab through AudioManager when the NGUI event picked by trigger fires on
 * this object and the component is enabled. PlaySoundPrefab is public and static, so other code
 * can call it without an instance. Every sound is attached to the object at the path Main/UISound,
 * and nothing plays when that object is missing. A private static switch, set to true here, stops
 * all sounds when false.
 */
using UnityEngine;
using Audio;
using Peldevio;

public class PlayCustomSound : MonoBehaviour {

    private const string LOG_SCOP = "PlayCustomSound";

    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease
    }

    public Trigger trigger = Trigger.OnClick;

    
    public string SoundName = string.Empty;

    // 內部預設為false 正式版上線需設為 false， 設為true 會顯示debug訊息.
    private static bool m_bDebugLog = false;

    public static void PlaySoundPrefab(string sPrefabName)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "PlaySound, sPrefabName=" + sPrefabName);
        }

        if (false == m_bEnablePlaySound)
        {
            return;
        }

        // GameObject.Find runs on every call and returns only an active object. The path matches
        // UICommonConst.m_sCommonUISoundAttachName, so the two must change together.
        GameObject UISoundAttach = GameObject.Find("Main/UISound");
        if (UISoundAttach == null)
        {
            return;
        }

        

        AudioEnvironmentSensor oEnvironmentSensor = new AudioEnvironmentSensor();
        oEnvironmentSensor.SourceGameObject = UISoundAttach;
        AudioManager.GetInstance().PlayAudio(oEnvironmentSensor, sPrefabName);
    }

    private static bool m_bEnablePlaySound = true;    

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
            {
                PlaySoundPrefab(SoundName);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
                PlaySoundPrefab(SoundName);
            }
        }
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            PlaySoundPrefab(SoundName);
        }
    }
}
