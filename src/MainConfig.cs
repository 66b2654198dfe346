using UnityEngine;

public class MainConfig : MonoBehaviour
{
	private const string LOG_SCOP = "MainConfig";

	public ELoginVersion m_LoginVersion = ELoginVersion.ELVCOOLGW;

	public bool m_FacebookLogin;

	public bool m_DownloadAsset;

	public Client.ECountryVersion m_CountryVersion;

	public EConfigVersion m_ConfigVersion;

	public bool m_DebugQuickInputAccount;

	public bool m_DebugShowVersionName = false;

	public string m_DebugVersionName;

	public bool m_DebugShowLogBtn = false;

	private static MainConfig				m_Instance				= null;

	private static bool						m_ShowLog				= false;

	public static MainConfig GetInstance()
	{
		if ( m_Instance != null )
		{
			return m_Instance;
		}

		GameObject TempGameObj = GameObject.Find( "MainConfigPrefab" );
		if ( TempGameObj == null )
		{
			return null;
		}

		m_Instance = TempGameObj.GetComponent< MainConfig >();
		if ( m_Instance == null )
		{
			return null;
		}

		return 	m_Instance;
	}

	void Start()
	{
		if ( !_CheckArgument() )
		{
			return;
		}
	}

	private bool _CheckArgument()
	{
		return true;
	}
}
