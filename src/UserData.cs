/*
 * Keeps login preferences in a single shared instance and persists them through PlayerPrefs,
 * storing booleans as 0 or 1. The static debug fields sit alongside as plain globals.
 * ReadClientData loads the saved values, SaveClientData writes them all and clears the logout
 * flag, and SaveLogoutFlag writes just that flag.
 */
using UnityEngine;
using Peldevio;

public class UserData
{
    private const string LOG_SCOPE = "UserData";

    /// <summary>
    /// Created eagerly with the class; GetInstance always returns this object.
    /// </summary>
    private static UserData m_UserData = new UserData();
    public const int FontSize = 1;
    public bool m_bAutoLogin = false;
    public bool m_bAutoLoginByFacebook = false;
    public string m_UserID = string.Empty;
    public string m_UserPwd = string.Empty;
    public bool m_bLogoutFlag = false;

     public static bool m_bDebugSkipPay = false;
     public static bool m_bDebugLocal = false;
     public static int m_nDebugRealMoney = 5000;
     public static int m_nDebugDiamond = 0;
     public static int m_nDebugGold = 0;
     public static int m_nDebugEnergy = 0;

    public static UserData GetInstance()
    {
        return m_UserData;
    }

    public void ReadClientData()
    {
        m_bAutoLogin = IntToBool(PlayerPrefs.GetInt("m_bAutoLogin"));
        // The other keys are read only when auto-login was saved as on; otherwise those fields
        // keep their current values. A missing key reads as 0, which means false.
        if ( m_bAutoLogin == true )
        {
            m_bAutoLoginByFacebook = IntToBool(PlayerPrefs.GetInt("m_bAutoLoginByFacebook"));

            m_UserID = PlayerPrefs.GetString("m_UserID");
            m_UserPwd = PlayerPrefs.GetString("m_UserPwd");

            m_bLogoutFlag = IntToBool( PlayerPrefs.GetInt("bLogoutFlag") );
        }
        // The password is logged as *** rather than its value.
        PeldevioDebug.Log(LOG_SCOPE ,"ReadClientData, m_bAutoLogin:" + m_bAutoLogin
                             + ", m_bAutoLoginByFacebook:" + m_bAutoLoginByFacebook
                             + ", m_UserID:" + m_UserID
                             + ", m_UserPwd:" + "***"
                             + ", m_bLogoutFlag:" + m_bLogoutFlag );
    }

    public void SaveClientData()
    {
        PeldevioDebug.Log(LOG_SCOPE ,"SaveClientData, m_bAutoLogin:" + m_bAutoLogin
                             + ", m_bAutoLoginByFacebook:" + m_bAutoLoginByFacebook
                             + ", m_UserID:" + m_UserID
                             + ", m_UserPwd:" + "***"
                             + ", m_bLogoutFlag:" + false );

        PlayerPrefs.SetInt("m_bAutoLogin", BoolToInt(m_bAutoLogin));            
        PlayerPrefs.SetInt("m_bAutoLoginByFacebook", BoolToInt( m_bAutoLoginByFacebook ));

        PlayerPrefs.SetString("m_UserID", m_UserID);
        PlayerPrefs.SetString("m_UserPwd", m_UserPwd);

        // Saving the full client data always resets the logout flag to off; SaveLogoutFlag is the
        // only way to store it as on.
        PlayerPrefs.SetInt("bLogoutFlag", BoolToInt(false) );

        PlayerPrefs.Save();
    }

    public void SaveLogoutFlag(bool bValue)
    {
        PeldevioDebug.Log(LOG_SCOPE ,"SaveLogoutFlag, bValue:" + bValue );
        PlayerPrefs.SetInt("bLogoutFlag", BoolToInt(bValue) );
        PlayerPrefs.Save();
    }

    public bool IntToBool(object obj)
    {
        // Only exactly 1 maps to true; 0, 2 or -1 all give false.
        if ( System.Convert.ToInt32(obj) == 1 )
            return true;
        else
            return false;
    }
    
    public int BoolToInt(object obj)
    {
        if ( System.Convert.ToBoolean(obj) == true )
            return 1;
        else
            return 0;
    }
}
