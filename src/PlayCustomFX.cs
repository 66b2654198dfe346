/*
 * Plays a named effect prefab through FXManager when the NGUI event picked by trigger fires on
 * this object and the component is enabled. The hover and press callbacks get a bool, and each
 * maps true and false to separate triggers. The effect's source is m_AttachGameObject, set from
 * outside, not this object.
 */
using UnityEngine;
using Peldevio;
using FX;

public class PlayCustomFX : MonoBehaviour {

    private const string LOG_SCOP = "PlayCustomFX";

    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease
    }

    public Trigger trigger = Trigger.OnClick;

    
    public string FXName = string.Empty;

    public GameObject m_AttachGameObject;

    // 內部預設為false 正式版上線需設為 false， 設為true 會顯示debug訊息.
    private static bool m_bDebugLog = false;

    public void PlayFXPrefab(string sPrefabName)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "PlayFXPrefab");
        }

        // Checked after the debug log, so a call is still logged when playing is switched off.
        if (false == m_bEnablePlayFX)
        {
            return;
        }

        FXEnvironmentSensor oEnvironmentSensor = new FXEnvironmentSensor();
        oEnvironmentSensor.SourceGameObject = m_AttachGameObject;

        FXManager.GetInstance().PlayFX(oEnvironmentSensor, sPrefabName);
    }

    /// <summary>
    /// Private and static: one value for every instance. Nothing in this class assigns it after its
    /// initial true.
    /// </summary>
    private static bool m_bEnablePlayFX = true;    

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
            {
                PlayFXPrefab(FXName);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
                PlayFXPrefab(FXName);
            }
        }
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            PlayFXPrefab(FXName);
        }
    }
}
