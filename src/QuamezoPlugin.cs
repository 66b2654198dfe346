using Peldevio;
using LitJson;

/// <summary>
/// Static bridge to the Android payment and login plugins; every call goes through Unity's JNI
/// wrappers, so it only works in an Android player build.
/// </summary>
public class QuamezoPlugin
{
	private const string LOG_SCOP = "QuamezoPlugin";

	public enum EPayType 
	{
		EPT_ALIPAY,
		EPT_UNIONPAY,
		EPT_UNIPAY,
		EPT_ALVIRO,
	};

	private static UnityEngine.AndroidJavaClass m_Player;
	private static UnityEngine.AndroidJavaObject m_UniPayJavaClass = null;
	private static UnityEngine.AndroidJavaObject m_AlviRoJavaClass;
	
	/// <summary>
	/// Creates the UnityPlayer class and the AlviRo plugin object once, bound to the activity
	/// current at that time, and caches both for every later AlviRo call.
	/// </summary>
	private static void InitAlviRo()
	{
		if(m_Player == null)
		{
			m_Player = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		if (m_AlviRoJavaClass == null)
        {
            UnityEngine.AndroidJavaObject _currentActivity = m_Player.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
            m_AlviRoJavaClass = new UnityEngine.AndroidJavaObject("com.quamezo.alviroplugin.AlviRoPlugin", _currentActivity);
        }
	}
	
	public static void OpenAlviRoLogin()
	{
		InitAlviRo();
		m_AlviRoJavaClass.Call("Login");
	}
	
	public static void OpenAlviRoLogout()
	{
		InitAlviRo();
		m_AlviRoJavaClass.Call("Logout");
	}
	
	public static bool IsAlviRoLogin()
	{
		InitAlviRo();
		return m_AlviRoJavaClass.Call<bool>("IsLogin");
	}
	
	public static bool IsAlviRoCancel()
	{
		InitAlviRo();
		return m_AlviRoJavaClass.Call<bool>("IsCancel");
	}
	
	public static string GetAlviRoLoginToken()
	{
		InitAlviRo();
		return m_AlviRoJavaClass.Call<string>("GetToken");
	}
	
	public static string GetAlviRoMID()
	{
		InitAlviRo();
		return m_AlviRoJavaClass.Call<string>("GetMID");
	}

	/// <summary>
	/// Unlike the other AlviRo calls this does not run InitAlviRo first, so one of them must have
	/// run before this or the cached object is still null.
	/// </summary>
	public static void OpenAlviRoPay( float Money, string ProductInfo, string CPInfo)
	{
		PeldevioDebug.Log(LOG_SCOP, "OpenAlviRoPay: Money=" + Money + ", ProductInfo=" + ProductInfo + ", CPInfo=" + CPInfo);
		
		string sLisence = "{\"version\":\"android\",\"id\":\"YOUR_APP_ID\"}";
		// CPInfo is only logged; the plugin's Pay receives the amount, the product text and the
		// fixed licence JSON.
		m_AlviRoJavaClass.Call("Pay", Money, ProductInfo, sLisence);
	}
	
	/// <summary>
	/// Picks the plugin by PayType; each type matches at most one branch, and EPT_ALVIRO matches
	/// none, so that value does nothing here.
	/// </summary>
	public static void Pay(string OrderInfo, EPayType PayType)
	{
		if( m_Player == null )
		{
			m_Player = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		
		if( PayType == EPayType.EPT_ALIPAY )
		{
			// Alipay and UnionPay build a new plugin object per payment and dispose it when the
			// call returns, unlike UniPay, which is cached.
			using(UnityEngine.AndroidJavaClass jcUnityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				UnityEngine.AndroidJavaObject jo = jcUnityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
				
				using(UnityEngine.AndroidJavaObject javaAlipay = new UnityEngine.AndroidJavaObject("com.galsavik.unityplugin.AlipayPlugin", jo))
				{
					javaAlipay.Call("doAlipay", OrderInfo);
				}
			}
		}
		if( PayType == EPayType.EPT_UNIONPAY )
		{
			using(UnityEngine.AndroidJavaClass jcUnityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				UnityEngine.AndroidJavaObject jo = jcUnityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
				
				using(UnityEngine.AndroidJavaObject javaUnionPay = new UnityEngine.AndroidJavaObject("com.galsavik.unityplugin.UnionPayPlugin", jo))
				{
					javaUnionPay.Call("doUnionPay", OrderInfo);
				}
			}
		}
		if( PayType == EPayType.EPT_UNIPAY )
		{
			// The UniPay object is created on first use and kept, so later payments reuse the
			// activity captured at that first call.
			if(m_UniPayJavaClass == null)
			{
				UnityEngine.AndroidJavaObject _currentActivity = m_Player.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
				m_UniPayJavaClass = new UnityEngine.AndroidJavaObject("com.galsavik.unityplugin.UniPayPlugin", _currentActivity);
			}
			
			m_UniPayJavaClass.Call("doUniPay", OrderInfo);
		}
	}
}
