/*
 * Shows the gem count in a label through a static entry point: SetGem finds the GemGroup component
 * and writes the number as text.
 */
using UnityEngine;
using Peldevio;

public class GemGroup : MonoBehaviour
{
    private const string LOG_SCOP = "GemGroup";
    private static bool m_ShowLog = false;
    public UILabel m_GemLabel;
    private static GemGroup m_Instance;

    public static bool SetGem(uint unGem)
    {        
        if (true == m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "SetGem. unGem=" + unGem);
        }

        GemGroup component = GemGroup.GetInstance();
        if (component == null)
        {
            return false;
        }

        component.m_GemLabel.text = unGem.ToString();
        return true;
    }

    /// <summary>
    /// Caches the first successful lookup. It searches for a GameObject named by LOG_SCOP and
    /// returns null if that object or its GemGroup component is missing, in which case SetGem
    /// returns false.
    /// </summary>
    public static GemGroup GetInstance()
    {
        if(m_Instance != null)
        {
            return m_Instance;
        }

        GameObject owner = GameObject.Find(LOG_SCOP);
        if (owner == null)
        {
            return null;
        }

        GameObject gameobject = owner.gameObject;
        if (gameobject == null)
        {
            return null;
        }

        m_Instance = gameobject.GetComponent<GemGroup>();
        if(m_Instance == null)
        {
            return null;
        }
        return m_Instance;
    }

    void Start()
    {
        if (!_CheckArgument())
        {
            return;
        }

        // The label starts at 0 until SetGem is called.
        m_GemLabel.text = "0";
    }

    private bool _CheckArgument()
    {
        if(m_GemLabel == null)
        {
            PeldevioDebug.Error(LOG_SCOP, "_CheckArgument. m_GemLabel null.");
            return false;
        }
        return true;
    }
};
