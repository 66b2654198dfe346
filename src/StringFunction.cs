/*
 * Static string helpers. ReplaceNewLineChar turns each two-character backslash-n sequence into a
 * real newline, and SplitStringByChar splits on one character and can check the field count.
 * GetTimeString formats the current local time. Debug logging goes through EditorLog and is gated
 * by a private static flag that starts false.
 */
using UnityEngine;
using System;

public class StringFunction : MonoBehaviour {
    
    /// <summary>
    /// A verbatim-escaped pair, a backslash followed by n, not a newline character.
    /// </summary>
    private const string m_sNewLineString = "\\n";

    static string LOG_SCOP = "StringFunction";
    
    // 檔內字串換行格式.
    private static string m_sNewLineChar = '\n'.ToString();

    // 內部預設為false 正式版上線需設為 false， 設為true 會顯示debug訊息.
    private static bool m_bDebugLog = false;

    public static string ReplaceNewLineChar(string sOrigin)
    {
        if (m_bDebugLog)
        {
            EditorLog.Log(LOG_SCOP, "ReplaceNewLineChar: sOrigin=" + sOrigin);
        }

        // 把字串中 "\n" 的字串全部換成換行字元.
        string sNewLineString = sOrigin.Replace(m_sNewLineString, m_sNewLineChar);
        return sNewLineString;
    }

    public static string[] SplitStringByChar(string sOrigin, char cSeparateChar, byte byFieldNum)
    {
        if (m_bDebugLog)
        {
            EditorLog.Log(LOG_SCOP, "SplitStringByChar: sOrigin=" + sOrigin + ", cSeparateChar=" + cSeparateChar + ", byFieldNum=" + byFieldNum);
        }

        string[] sStringSEC = sOrigin.Split(cSeparateChar);

        if (m_bDebugLog)
        {
            EditorLog.Log(LOG_SCOP, "SplitStringByChar: Length=" + sStringSEC.Length);
        }

        // A byFieldNum of 0 skips the count check; otherwise a mismatch logs an error and returns
        // null, so splitting "a,b" on ',' with byFieldNum 3 gives null.
        if (byFieldNum == 0)
        {
            return sStringSEC;
        }
        else
        {
            if (byFieldNum != sStringSEC.Length)
            {
                EditorLog.Error(LOG_SCOP, "SplitStringByChar: split error, sOrigin=" + sOrigin + ", cSeparateChar=" + cSeparateChar);
                return null;
            }

            return sStringSEC;
        }
    }

    public static string GetTimeString()
    {
        string sResult;

        DateTime TimeNow = DateTime.Now;
        // HH gives 24-hour time and tt adds the current culture's AM/PM designator; a trailing
        // space follows.
        sResult = String.Format("{0:HH:mm:ss tt}", TimeNow);
        sResult += " ";

        return sResult;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
