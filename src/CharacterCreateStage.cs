/*
 * A game stage that, on entry, hides the shared wait UI, loads the "CharacterCreate" scene and
 * saves client data. Once loading finishes, OnUpdate attaches a CharacterCreateUI component to the
 * "UICamera" object. Release drops that reference, so each new entry attaches the component again.
 */
using UnityEngine;
using Peldevio;

public class CharacterCreateStage : IGameStage
{
	const string LOG_SCOPE = "CharacterCreateStage";
	private CharacterCreateUI m_CharacterCreateUI = null;
	private bool m_ShowLog = false;

    // 建構函數
    public CharacterCreateStage()
    {

    }

    static CharacterCreateStage s_Instance = new CharacterCreateStage();

    public static CharacterCreateStage GetStage()
    {
        return s_Instance;
    }

    public void Release()
    {
		m_CharacterCreateUI = null;
    }

    public void OnEnter()
    {
		if (m_ShowLog == true)
		{
			PeldevioDebug.Log(LOG_SCOPE, "OnEnter");
		}
		Release();

        // 重置等待UI
        if (CommonUIManager.GetInstance().GetWaitUI() != null)
        {
            CommonUIManager.GetInstance().GetWaitUI().HideUI();
        }

		Application.LoadLevel("CharacterCreate");
		UserData.GetInstance ().SaveClientData ();
    }

    public void OnLeave()
    {
		if (m_ShowLog == true)
		{
			PeldevioDebug.Log(LOG_SCOPE, "OnLeave");
		}

		Release();
    }

    public void OnUpdate()
    {
		if (Application.isLoadingLevel == true)
		{
			return;
		}

		if (m_CharacterCreateUI == null)
		{
			GameObject myUICamera = GameObject.Find("UICamera");
			// Unity's bool conversion is false for a missing or destroyed object, so the lookup is
			// retried on the next update until the camera exists.
			if (true == myUICamera)
			{
				m_CharacterCreateUI = myUICamera.AddComponent<CharacterCreateUI>();
				if (m_CharacterCreateUI == null)
				{
					PeldevioDebug.Error(LOG_SCOPE, "InitUIScript, m_CharacterCreateUI is null");
					return;
				}
			}
		}
    }

    public void OnGUI()
    {
       
   
    }

    public void OnLevelLoaded()
    {
       
    }
}
