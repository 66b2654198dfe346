/*
 * Wraps a FadeinoutMonoBehaviour, found on the GameObject named "Main", behind one static instance
 * and forwards mask activation, readiness, fade type and release calls to it. Until the component
 * is found, fade-type requests are kept in fields. OnUpdate must be called repeatedly: it looks
 * the component up and, once it appears, replays the kept type and duration. Before then,
 * readiness and the two-argument setter log an error; the other calls return without effect or
 * report EFT_NONE.
 */
using UnityEngine;

public class MyFadeinoutSystem
{
    
    const string LOG_SCOPE = "FadeinoutSystem";
    private FadeinoutMonoBehaviour m_Fadeinout = null;
    /// <summary>
    /// Default duration for the replay when only the one-argument SetMaskFadeinoutType ran before
    /// the component existed.
    /// </summary>
    float m_Duration = 1.0f;
    /// <summary>
    /// EFT_NONE means no request is pending; OnUpdate replays only a type other than this.
    /// </summary>
    EMaskFadeinoutType m_EFadeinoutType = EMaskFadeinoutType.EFT_NONE;
    
    public MyFadeinoutSystem()
    {
    }

    static MyFadeinoutSystem m_MyFadeinoutSystem = new MyFadeinoutSystem();
    static public MyFadeinoutSystem GetInstance()
    {
        return m_MyFadeinoutSystem;
    }
	
	public void SetMaskActive(bool bActive)
	{
		if (null == m_Fadeinout)
		{
			return;
		}
		m_Fadeinout.SetMaskActive( bActive );
	}
	
	public bool GetReadToUse()
	{
		if (null == m_Fadeinout)
		{
			Peldevio.PeldevioDebug.Error( LOG_SCOPE, "GetReadToUse, m_Fadeinout == null" );
			return false;
		}
    
		return m_Fadeinout.GetReadToUse();
	}
	
	public void SetMaskFadeinoutType(EMaskFadeinoutType myEFadeinoutType)
	{
		if (null == m_Fadeinout)
		{
			// Only the type is kept, so the replay pairs it with whatever m_Duration holds: 1.0 by
			// default, or a duration kept by an earlier call.
			m_EFadeinoutType = myEFadeinoutType;
			return;
		}
		m_Fadeinout.SetMaskFadeinoutType(myEFadeinoutType);
	}
	public void SetMaskFadeinoutType(EMaskFadeinoutType myEFadeinoutType, float myDuration)
	{
		if (null == m_Fadeinout)
		{
			m_EFadeinoutType = myEFadeinoutType;
			m_Duration = myDuration;
			Peldevio.PeldevioDebug.Error( LOG_SCOPE, "SetMaskFadeinoutType, m_Fadeinout == null" );
			return;
		}
		m_Fadeinout.SetMaskFadeinoutType(myEFadeinoutType, myDuration);
	}
    
    public EMaskFadeinoutType GetMaskFadeinoutType
    {
        get
        {
			if (null == m_Fadeinout)
			{
				return EMaskFadeinoutType.EFT_NONE;
			}
            return m_Fadeinout.GetMaskFadeinoutType;
        }
    }
    
    public void OnUpdate() 
    {
        if (null == m_Fadeinout)
        {
            // GameObject.Find returns null when no active object named "Main" exists, so the
            // search is simply tried again on the next OnUpdate.
            GameObject obj = GameObject.Find("Main");
            if (null != obj)
            {
                m_Fadeinout = obj.GetComponent<FadeinoutMonoBehaviour>();
                
                if (null != m_Fadeinout && m_EFadeinoutType != EMaskFadeinoutType.EFT_NONE)
                {
                    // Applies the request made before the component existed, with the kept
                    // duration.
                    m_Fadeinout.SetMaskFadeinoutType(m_EFadeinoutType, m_Duration);
                }
            }
        }
    }
    
    public void OnRelease()
    {
        if (null == m_Fadeinout)
        {
            return;
        }
        
        m_Fadeinout.OnRelease();
    }
}
