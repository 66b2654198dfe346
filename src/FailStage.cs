/*
 * Game stage for the failure screen, handed out as one shared instance by GetStage. OnEnter
 * releases, registers and then loads the "Fail" scene, and OnLeave unregisters before releasing.
 * Release, Register and UnRegister have empty bodies, and OnUpdate only returns early while a
 * level is loading.
 */
using UnityEngine;
using Peldevio;

public class FailStage : IGameStage
{
    private const string LOG_SCOP = "FailStage";
    /// <summary>
    /// Enter and leave logging stays off unless this is set to true.
    /// </summary>
    private bool m_ShowLog = false;

    public FailStage()
    {

    }

    static private FailStage s_Instance = new FailStage();
    static public FailStage GetStage()
    {
        return s_Instance;
    }

    public void Release()
    {
    }

    #region IGameStage

    public void OnEnter()
    {
        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnEnter");
        }

        Release();
        Register();
        Application.LoadLevel("Fail");
    }

    public void OnLeave()
    {
        UnRegister();

        Release();

        if (m_ShowLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "OnLeave");
        }
    }

    public void OnUpdate()
    {
        if (Application.isLoadingLevel == true)
        {
            return;
        }
        
        
    }

    public void OnGUI()
    {

    }

    public void OnLevelLoaded()
    {

    }

#endregion

    private void Register()
    {
    }

    private void UnRegister()
    {
    }
}
