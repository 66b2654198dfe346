// Stand-in for the AlviRo platform's Android login plugin (Java class com.quamezo.alviroplugin.AlviRoPlugin,
// created with the player's activity) and its sign-in service, which are not part of this repository.
// Login signs this device's player in at once, as the AlviRo member id handed out at the first login,
// with a fresh token each time; the game polls IsLogin, GetToken and GetMID (QuamezoPlugin, LoginStage).
// Pay is answered as Billing answers every payment.
using System;

namespace Plugins
{
	public class AlviRoPlugin
	{
		static int s_LastMemberID;

		string m_MemberID;
		string m_Token = string.Empty;

		public void Login()
		{
			if (m_MemberID == null)
				m_MemberID = (++s_LastMemberID).ToString();
			m_Token = Guid.NewGuid().ToString("N");
		}
		public void Logout() { m_Token = string.Empty; }
		public bool IsLogin() { return m_Token != string.Empty; }
		/// <summary>The player never cancels this login.</summary>
		public bool IsCancel() { return false; }
		public string GetToken() { return m_Token; }
		public string GetMID() { return IsLogin() ? m_MemberID : string.Empty; }
		public void Pay(float Money, string ProductInfo, string Licence) { Billing.Pay("AlviRo", Money + " for " + ProductInfo); }
	}

	/// <summary>Stand-in for Unity's Java class com.unity3d.player.UnityPlayer: the activity the player runs in,
	/// which plugins are created with.</summary>
	public class UnityPlayer
	{
		public static readonly object currentActivity = new object();
	}
}
