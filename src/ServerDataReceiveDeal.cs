/*
 * Checks server replies that arrive as WWW text. Each receive method parses the body with LitJson,
 * tests errorCode, and passes the raw text with a success flag to the ServerProtocolImpl on the
 * same GameObject. Start must have run first, since it fetches that component.
 */
using UnityEngine;
using System;
using LitJson;

public class ServerDataReceiveDeal : MonoBehaviour
{
    private ServerProtocolImpl serverProtocolImpl;

    private string LOG_SCOP = "ServerDataReceiveDeal ";
	// Use this for initialization
	void Start ()
    {
        serverProtocolImpl = this.GetComponent<ServerProtocolImpl>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// サーバーからのデータは正しいかどうかをチェックする関数
    /// </summary>
    bool IsCurrentData(JsonData p_jdata)
    {
        // errorCode is read as text and parsed. Any positive value fails, zero or negative passes,
        // and a non-numeric value makes Int32.Parse throw.
        int errorCode = Int32.Parse(p_jdata["errorCode"].ToString());
        if (errorCode > 0)
        {
            Debug.Log("errorCode: " + errorCode);
            return false;
        }

        return true;
    }

    /// <summary>
    /// ユーザーの登録情報を処理する
    /// </summary>
    bool ReceiveUserLogin(WWW p_www)
    {
        Debug.Log( LOG_SCOP + "ReceiveUserLogin");

        string jsonData = p_www.text;
        JsonData jdata = JsonHandler.JsonToObject<JsonData>( jsonData );
        if (!IsCurrentData(jdata))
        {
            // The raw string, not the parsed JsonData, is passed on, so the handler parses it
            // again. The handler is called before false is returned.
            serverProtocolImpl.OnServerReceiveUserLogin(jsonData, false);
            return false;
        }

        serverProtocolImpl.OnServerReceiveUserLogin(jsonData, true);
        return true;
    }
    bool ReceiveUserRegister(WWW p_www)
    {
        Debug.Log(LOG_SCOP+"ReceiveUserRegister");

        string jsonData = p_www.text;
        JsonData jdata = JsonHandler.JsonToObject<JsonData>( jsonData );
        if (!IsCurrentData(jdata))
        {
            serverProtocolImpl.OnServerReceiveUserRegister(jsonData, false);
            return false;
        }

        serverProtocolImpl.OnServerReceiveUserRegister(jsonData, true);
        return true;
    }


    bool ReceiveOpenID(WWW p_www)
    {
        Debug.Log(LOG_SCOP + "ReceiveUserLogin");

        string jsonData = p_www.text;
        JsonData jdata = JsonHandler.JsonToObject<JsonData>( jsonData );
        if (!IsCurrentData(jdata))
        {
            serverProtocolImpl.OnServerReceiveOpenID(jsonData, false);
            return false;
        }

        serverProtocolImpl.OnServerReceiveOpenID(jsonData, true);
        return true;
    }
}
