/*
 * Keeps a static key-to-text map built from the StaticString table and formats text from it.
 * OnInit fills the map through ParserTable, OnRelease empties it, and the GetText overloads look
 * up a key and fill numbered placeholders. A lookup that cannot produce text returns the key
 * itself, so a label shows the key rather than nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peldevio;

public class StringTranslator
{
    private const string LOG_SCOPE = "StringTranslator";

    static private Dictionary<string, string> m_map = new Dictionary<string, string>();

    static private bool m_ShowLog = false;

    //--------------------------------------------------------------------------

    /// <summary>
    /// 資料表初始化
    /// </summary>
    static public void OnInit()
    {
        ParserTable();
    }

    /// <summary>
    /// 資料表釋放
    /// </summary>
    static public void OnRelease()
    {
        m_map.Clear();
    }

    /// <summary>
    /// 資料表解譯
    /// </summary>
    static public void ParserTable()
    {
        // Clearing first lets ParserTable run again safely; Dictionary.Add throws if the table
        // holds two entries with the same Key.
        m_map.Clear();

        foreach (KeyValuePair<TableKey, EntityLibrary.StaticString> pair in EntityLibrary.TableManager.GetStaticStringTable().m_Container)
        {
            if (m_ShowLog == true)
                EditorLog.Log(LOG_SCOPE, "ParserTable ,Key:" + pair.Value.Key + ",_Text:" + pair.Value.Text);
            m_map.Add(pair.Value.Key, pair.Value.Text);
        }
    }

    static public string GetText(string Key)
    {
        if (Key == string.Empty)
        {
            EditorLog.Error(LOG_SCOPE, "GetText, Key is empty");
            // Both the empty-key and the missing-key cases hand back the key, so a missing
            // translation shows up visibly.
            return Key;
        }

        string _Text = string.Empty;
        if (m_map.TryGetValue(Key, out _Text) == false)
        {
            EditorLog.Warning(LOG_SCOPE, "GetText, Key:" + Key + " is not exist");
            return Key;
        }

        if (m_ShowLog == true)
            EditorLog.Log(LOG_SCOPE, "GetText, Key:" + Key + ", _Text:" + _Text);

        return _Text;
    }

    static public string GetText(string sKey, string sArgu1)
    {
        if (sArgu1 == string.Empty)
        {
            EditorLog.Error(LOG_SCOPE, "GetText, sArgu1 is empty");
            return sKey;
        }

        // Formatting builds up one overload at a time. For stored text Lv <1>/<2>, GetText(key,
        // "3", "5") first yields Lv 3/<2> and then Lv 3/5.
        string sText = GetText(sKey);
        // Empty only when the stored text or the key itself is empty, since a failed lookup
        // returns the key.
        if (sText == string.Empty)
        {
            return sKey;
        }

        string sNewText = sText.Replace("<1>", sArgu1);

        return sNewText;
    }

    static public string GetText(string sKey, string sArgu1, string sArgu2)
    {
        if (sArgu2 == string.Empty)
        {
            EditorLog.Error(LOG_SCOPE, "GetText, sArgu2 is empty");
            return sKey;
        }

        // An empty sArgu1 makes the inner call return the bare key, and the <2> replacement is
        // then applied to that key.
        string sText = GetText(sKey, sArgu1);
        if (sText == string.Empty)
        {
            return sKey;
        }

        string sNewText = sText.Replace("<2>", sArgu2);

        return sNewText;
    }

    static public string GetText(string sKey, string sArgu1, string sArgu2, string sArgu3)
    {
        if (sArgu3 == string.Empty)
        {
            EditorLog.Error(LOG_SCOPE, "GetText, sArgu3 is empty");
            return sKey;
        }

        string sText = GetText(sKey, sArgu1, sArgu2);
        if (sText == string.Empty)
        {
            return sKey;
        }

        string sNewText = sText.Replace("<3>", sArgu3);

        return sNewText;
    }
}
