/*
 * Plays an opening sequence of child UITextures, fading each in and out with TweenAlpha, and
 * starts background sound "1" on the Client found on "Main". A texture is picked when its name
 * contains the number one below m_nCurrentTextureID. OnTweenFinished chains the steps: after a
 * fade-in it fades the same object out, and after a fade-out it moves to the next texture. When
 * the fade-in at or past m_MaxTexture ends, the state becomes waiting. A key press in Update then
 * fades it out, which leads to the finished state.
 */
using UnityEngine;

public class OpeningTextureControler : MonoBehaviour
{
    private enum EControlState
    {
        ECS_TWEEN,
        ECS_WAIT,
        ECS_FINISHED
    }
    
    public int  m_MaxTexture = 3;
    public float fDuration = 2.0f;

    private EControlState eState;
    private TweenAlpha CurTweenAlpha;
    /// <summary>
    /// Starts at 2 and is set to 1 only for the China version with ELV_ALVIRO login; with
    /// m_MaxTexture 3 the names containing "1" and then "2" are shown, or just "2".
    /// </summary>
    private int m_nCurrentTextureID = 2;
    
    public bool Finished
    {
        get{ return eState == EControlState.ECS_FINISHED;}
    }
    
    public bool Waiting
    {
        get{ return eState == EControlState.ECS_WAIT;}
    }
    
    void Start()
    {
        Peldevio.PeldevioDebug.Detail("OpeningTextureControler", "Start");
		GameObject.Find("Main").GetComponent<Client>().PlayBackSound( "1" );
        _HandleVersionLogo();
        
        UITexture curTexture = GetCurTexture();
        if (null == curTexture)
        {
            // With no matching texture the sequence ends at once and no tween starts.
            eState = EControlState.ECS_FINISHED;
            return;
        }
        Peldevio.PeldevioDebug.Detail("OpeningTextureControler", "Tween" + curTexture.name);
        curTexture.alpha = 0;
        CurTweenAlpha = TweenAlpha.Begin(curTexture.gameObject, fDuration, 1);
        // EventDelegate.Set replaces the existing onFinished callbacks rather than adding another,
        // so each tween triggers exactly one OnTweenFinished.
        EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
    }

    void _HandleVersionLogo()
    {
        var CountryVer = Client.GetCountryVersion();
        switch( CountryVer )
        {
        case Client.ECountryVersion.ECV_CHINA:
            {
                ELoginVersion lgVer = Client.GetLoginVersion();
                switch( lgVer )
                {
                case ELoginVersion.ELVCOOLGW:
                    {
                        m_nCurrentTextureID = 2;
                    }
                    break;

                case ELoginVersion.ELV_ALVIRO:
                    {
                        m_nCurrentTextureID = 1;
                    }
                    break;
                }
            }
            break;

        case Client.ECountryVersion.ECV_TAIWAN:
            {
                m_nCurrentTextureID = 2;
            }
            break;
        }
    }

    void OnTweenFinished()
    {
        Peldevio.PeldevioDebug.Detail("OpeningTextureControler", "OnTweenFinished");
        
        if (m_nCurrentTextureID >= m_MaxTexture)
        {
            // On the last texture, a finished tween with alpha 0 was the final fade-out; otherwise
            // the fade-in has ended and a key press is awaited.
            if (CurTweenAlpha.alpha <= 0)
            {
                eState = EControlState.ECS_FINISHED;
            }
            else
            {
                eState = EControlState.ECS_WAIT;
            }
            return;
        }

        if (CurTweenAlpha.alpha >= 1)
        {
            // Alpha 1 means a fade-in just ended, so the object whose tween finished,
            // UITweener.current, is faded back out.
            CurTweenAlpha = TweenAlpha.Begin(UITweener.current.gameObject, fDuration, 0);
            EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
        }
        else
        {
            // A fade-out just ended, so the next number is taken, for example 2 becomes 3 and
            // selects names containing "2".
            m_nCurrentTextureID++;
            
            UITexture curTexture = GetCurTexture();
            if (null == curTexture)
            {
                eState = EControlState.ECS_FINISHED;
                return;
            }
            curTexture.alpha = 0;
            CurTweenAlpha = TweenAlpha.Begin(curTexture.gameObject, fDuration, 1);
            EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
        }
        
    }
    
    void Update()
    {
        // Only while the last texture is fully shown; once the fade-out starts its alpha drops
        // below 1, so later keys are ignored.
        if (m_nCurrentTextureID >= m_MaxTexture && CurTweenAlpha.alpha >= 1 && Input.anyKeyDown )
        {
            if (UserData.GetInstance().m_bAutoLogin)
            {
                // Both login flags are set only when auto-login is saved; the fade-out starts
                // either way.
                LoginStage.GetStage().m_bAotoLoginRequestion = true;
                LoginStage.GetStage().m_bSendLoginRequestion = true;
            }
            CurTweenAlpha = TweenAlpha.Begin(CurTweenAlpha.gameObject, fDuration, 0);
            EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
        }

    }
    
    UITexture GetCurTexture()
    {
        string curTextureID = (m_nCurrentTextureID-1).ToString();
        UITexture[] childTextures = gameObject.GetComponentsInChildren<UITexture>();
        
        foreach (UITexture child in childTextures)
        {
            // Substring match; the first match in GetComponentsInChildren order is returned.
            if (child.name.Contains(curTextureID))
            {
                return child;
            }
        }
        return null;
    }
}
