/*
 * Keeps a full-screen fade mask and its fade state. Update waits for BaseDataManager to report
 * ready, then opens the fade UI prefab, finds the object named "Mask", hides it and caches its
 * UITexture; GetReadToUse returns false until the mask is found. SetMaskFadeinoutType starts an
 * alpha tween to 1 (fade in) or 0 (fade out). OnTweenFinished then moves the state to the matching
 * FINISH value, which callers read through GetMaskFadeinoutType.
 */
using UnityEngine;
using Peldevio;

public class FadeinoutMonoBehaviour : MonoBehaviour
{
    private const string LOG_SCOPE = "FadeinoutMonoBehaviour";
    private const float m_fDuration = 1f;
    private bool m_ShowLog = false;
    private TweenAlpha m_CurTweenAlpha;
    private UITexture m_Texture;
    private GameObject m_MaskGameObject;
    private GameObject m_FadeinoutPrefab;
    private bool m_bAssetBundleInit = false;
    private EMaskFadeinoutType m_EFadeinoutType = EMaskFadeinoutType.EFT_NONE;

    public bool GetReadToUse()
    {
        if(m_MaskGameObject == null)
        {
            return false;
        }
        return true;
    }

    public void SetMaskActive(bool bActive)
    {
        if (m_MaskGameObject == null)
        {
            return;
        }
        m_MaskGameObject.SetActive(bActive);
    }

    public void SetMaskFadeinoutType(EMaskFadeinoutType myEFadeinoutType)
    {
        SetMaskFadeinoutType(myEFadeinoutType, 1f);
    }

    /// <summary>
    /// Without a mask, the tween is skipped and a fade in or fade out request jumps straight to its
    /// FINISH value, so code polling GetMaskFadeinoutType sees it as done; other types leave the
    /// state unchanged.
    /// </summary>
    public void SetMaskFadeinoutType(EMaskFadeinoutType myEFadeinoutType, float myDuration)
    {
        if (m_MaskGameObject == null)
        {
            switch(myEFadeinoutType)
            {
                case EMaskFadeinoutType.EFT_MASK_FADE_IN:
                        m_EFadeinoutType = EMaskFadeinoutType.EFT_MASK_FADE_IN_FINISH;
                    break;

                case EMaskFadeinoutType.EFT_MASK_FADE_OUT:
                        m_EFadeinoutType = EMaskFadeinoutType.EFT_MASK_FADE_OUT_FINISH;
                    break;


            }
            PeldevioDebug.Log(LOG_SCOPE, "SetMaskFadeinoutType, m_MaskGameObject == null, m_EFadeinoutType:" + m_EFadeinoutType);
            return;
        }

        m_EFadeinoutType = myEFadeinoutType;

        switch (m_EFadeinoutType)
        {
            case EMaskFadeinoutType.EFT_MASK_FADE_IN:
                NGUITools.SetActive(m_MaskGameObject, true);
                m_CurTweenAlpha = TweenAlpha.Begin(m_MaskGameObject, myDuration, 1f);
                // EventDelegate.Set replaces any earlier onFinished handler, so only one
                // OnTweenFinished call is tied to the current tween.
                EventDelegate.Set(m_CurTweenAlpha.onFinished, OnTweenFinished);
                break;

            case EMaskFadeinoutType.EFT_MASK_FADE_OUT:
                NGUITools.SetActive(m_MaskGameObject, true);
                m_CurTweenAlpha = TweenAlpha.Begin(m_MaskGameObject, myDuration, 0f);
                EventDelegate.Set(m_CurTweenAlpha.onFinished, OnTweenFinished);
                break;

            // A zero-duration tween to the tween's current alpha halts any fade in place. No
            // finish handler is attached, so the state stays EFT_NONE.
            case EMaskFadeinoutType.EFT_NONE:
                NGUITools.SetActive(m_MaskGameObject, true);
                m_CurTweenAlpha = TweenAlpha.Begin(m_MaskGameObject, 0f, m_CurTweenAlpha.alpha);
                break;
        }

        if(true == m_ShowLog && m_CurTweenAlpha != null)
        {
            PeldevioDebug.Log(LOG_SCOPE, "SetMaskFadeinoutTypem_CurTweenAlpha:" + m_CurTweenAlpha.alpha + ", EMaskFadeinoutType:" + myEFadeinoutType + ", m_Texture.alpha:" + m_Texture.alpha);
        }
    }

    public EMaskFadeinoutType GetMaskFadeinoutType
    {
        get {
            return m_EFadeinoutType; 
        }
    }

    /// <summary>
    /// Runs every frame, but each step only fills a field that is still null, so after setup only
    /// the log check does any work.
    /// </summary>
    void Update()
    {
        if (false == m_bAssetBundleInit)
        {
            if (BaseDataManager.GetInstance().GetReadyToUse() == true)
            {
                m_bAssetBundleInit = true;
            }
            else
            {
                return;
            }
        }

        //prefab
        if (m_FadeinoutPrefab == null)
        {
            m_FadeinoutPrefab = Game.OpenUI("FadeinoutUIPrefab", true);
        }

        //m_MaskGameObject
        if (m_FadeinoutPrefab != null && m_MaskGameObject == null)
        {
            // The first object found in the scene with this name is used as the mask, and it
            // starts hidden until a fade is requested.
            m_MaskGameObject = GameObject.Find("Mask");

            //默认关闭
            if(m_MaskGameObject != null)
            {
                NGUITools.SetActive(m_MaskGameObject, false);
            }
        }

        if (m_MaskGameObject != null && m_Texture == null)
        {
            m_Texture = m_MaskGameObject.GetComponent<UITexture>();
        }

        if(true == m_ShowLog && m_CurTweenAlpha != null && m_CurTweenAlpha.alpha > 0f && m_CurTweenAlpha.alpha < 1f)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnUpdate m_CurTweenAlpha:" + m_CurTweenAlpha.alpha + ", EMaskFadeinoutType:" + m_EFadeinoutType + ", m_Texture.alpha:" + m_Texture.alpha);
        }
    }

    public void OnRelease()
    {

    }

    /// <summary>
    /// Only promotes the state when the tween actually reached its end value; for example, a fade
    /// out ending at alpha 0 becomes EFT_MASK_FADE_OUT_FINISH, and any other state is left as it
    /// is.
    /// </summary>
    public void OnTweenFinished()
    {
        if(true == m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnTweenFinished, m_CurTweenAlpha:" + m_CurTweenAlpha.alpha + ", EMaskFadeinoutType:" + m_EFadeinoutType);
        }

        switch (m_EFadeinoutType)
        {
            case EMaskFadeinoutType.EFT_MASK_FADE_OUT:
                if(m_CurTweenAlpha.alpha <= 0f)
                {
                    m_EFadeinoutType = EMaskFadeinoutType.EFT_MASK_FADE_OUT_FINISH;
                }
                break;

            case EMaskFadeinoutType.EFT_MASK_FADE_IN:
                if(m_CurTweenAlpha.alpha >= 1f)
                {
                    m_EFadeinoutType = EMaskFadeinoutType.EFT_MASK_FADE_IN_FINISH;
                }
                break;

            default:
                break;
        }
    }
};
