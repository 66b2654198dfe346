/*
 * Sends account requests to a fixed web service. UserLogin, UserRegister and UserOpenID each pack
 * their fields into a dictionary, SetForm turns it into a WWWForm with app_id added, and
 * IESendServer runs as a coroutine that posts it and waits for the reply. A successful reply is
 * handed on by SendMessage to a method named by the callback string, while a network error goes to
 * the matching public delegate instead. The callback names passed by the request methods must
 * therefore match the strings tested in IESendServer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class ServerProtocolImpl : MonoBehaviour
{
	/// <summary>
    /// 發送至伺服器的字串
    /// </summary>
    /// 
    private const string BASEURL = "https://api.gameservice.example/";
    /// <summary>
    /// Endpoint paths appended to BASEURL to form each request URL.
    /// </summary>
    private const string USER_REGISTER = "user/create";
    private const string LOGIN_STATUS = "user/login";
    private const string OPEN_ID = "user/get_openid";

	/// <summary>
    /// 連線逾時秒數
    /// </summary>
    private const int TIMEOUT = 10;
    private const int TIMEINTERVAL = 100;
    private const int APP_ID = 0;
    private const string APP_KEY = "YOUR_APP_KEY";  //請不要連app key都傳啊～～～
    private int timeCount = 0;
    private TimeSpan timeSpan;
    private DateTime startTime;
    private string callbackFunction;

    //獲取UnitySever的資訊的Delegate
    public delegate void OnReceiveServerInfo(string sText, bool bSuccess);

    public delegate void OnReceiveUserLogin(string sText, bool bSuccess);
    public delegate void OnReceiveUserRegister(string sText, bool bSuccess);
    public delegate void OnReceiveOpenID(string sText, bool bSuccess);

    //獲取UnitySever的資訊的Delegate實體
    public OnReceiveUserRegister OnServerReceiveUserRegister;
    /// <summary>
    /// In the shown code these delegates are called only from the network-error branch of
    /// IESendServer; an unassigned one is skipped.
    /// </summary>
    public OnReceiveUserLogin OnServerReceiveUserLogin;
    public OnReceiveOpenID OnServerReceiveOpenID;
    
    [HideInInspector]
    public string serverToken = string.Empty;
    [HideInInspector]
    public string serverSalt = string.Empty;
    [HideInInspector]
    public string session = string.Empty;
    [HideInInspector]
    public string memSeq = string.Empty;
    [HideInInspector]
    public string userPwd = string.Empty;
    [HideInInspector]
    public string userEmail = string.Empty;
    private string LOG_SCOP = "ServerProtocolImpl    ";

   
    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        
    }
	// Use this for initialization
    void Start()
    {
        
    }

	void OnDestroy()
    {
        
    }
	// Update is called once per frame
	void Update () 
    {
        
    }

    /// <summary>
    /// Copies every dictionary entry into the form as a field, then always appends app_id last.
    /// </summary>
    WWWForm SetForm(Dictionary<string, string> p_dict, bool p_start = false)
    {
        WWWForm _form = new WWWForm();
        foreach (KeyValuePair<string, string> _item in p_dict)
        {
            _form.AddField(_item.Key, _item.Value);
        }
        _form.AddField("app_id", APP_ID);

        return _form;
    }

    IEnumerator IESendServer(string p_url, string p_callback, WWWForm p_form = null)
    {
        //送www取得狀態
        WWW _www;
        // With no form the request goes out as a GET; with a form, Unity's WWW sends a POST.
        if (p_form == null)
        {
            _www = new WWW(p_url);
        }
        else
        {
            _www = new WWW(p_url, p_form);
        }
        // Suspends the coroutine until the request finishes, whether it succeeds or fails.
        yield return _www;

        // On a network error the callback is never called; the matching delegate is invoked
        // with bSuccess false and a reply whose errorCode no server reply uses.
        if (_www.error != null)
        {
            Debug.LogError("www Error = " + _www.error);
            string _failure = "{\"errorCode\":-1}";
            if (p_callback == "ReceiveUserLogin" && OnServerReceiveUserLogin != null)
                OnServerReceiveUserLogin(_failure, false);
            else if (p_callback == "ReceiveUserRegister" && OnServerReceiveUserRegister != null)
                OnServerReceiveUserRegister(_failure, false);
            else if (p_callback == "ReceiveOpenID" && OnServerReceiveOpenID != null)
                OnServerReceiveOpenID(_failure, false);
            yield return false;
        }
        else
        {
            // SendMessage calls the method named in p_callback on the components of this
            // GameObject, passing the finished WWW so the receiver can read its reply.
            SendMessage(p_callback, _www);
        }
    }

    public void UserLogin(string p_email, string p_pwd)
    {
        Debug.Log(LOG_SCOP + "UserLogin");
        var url = BASEURL + LOGIN_STATUS;
        Debug.Log(LOG_SCOP + ", url:" + url);
        Dictionary<string, string> _dict = new Dictionary<string, string>();
        _dict.Add("email", p_email);
        _dict.Add("password", p_pwd);

        var form = SetForm(_dict);
        StartCoroutine(IESendServer(url, "ReceiveUserLogin", form));
    }

    public void UserRegister(string p_email, string p_pwd)
    {
        Debug.Log(LOG_SCOP + "UserRegister");
        var url = BASEURL + USER_REGISTER;
        Debug.Log(LOG_SCOP + ", url:" + url);
        Dictionary<string, string> _dict = new Dictionary<string, string>();
        _dict.Add("email", p_email);
        _dict.Add("password", p_pwd);
        // Registration sends the same password as both password and repassword, so the two always
        // match.
        _dict.Add("repassword", p_pwd);

        var form = SetForm(_dict);
        StartCoroutine(IESendServer(url, "ReceiveUserRegister", form));
    }
	
	/// <summary>
	/// Unlike the other two requests, this one logs no URL and sends tokencode and sign instead of
	/// credentials.
	/// </summary>
	public void UserOpenID(string p_tokencode, string p_sign)
    {
        Debug.Log(LOG_SCOP + "UserOpenID");
        var url = BASEURL + OPEN_ID;
        Dictionary<string, string> _dict = new Dictionary<string, string>();
        _dict.Add("tokencode", p_tokencode);
        _dict.Add("sign", p_sign);

        var form = SetForm(_dict);
        StartCoroutine(IESendServer(url, "ReceiveOpenID", form));
    }

}
