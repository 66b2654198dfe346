/*
 * Checks text against the filtering table held by TableManager. ReplaceFilteringString removes
 * every listed string from the text, and IsFilteringString reports whether any listed string
 * occurs in it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EntityLibrary;

/// <summary>
/// 過濾系統
/// </summary>
public class FilteringSystem
{
	private static bool m_Showlog = false;
	/// <summary>
	/// 把過濾掉的字串刪掉，並把替換後的字串返回
	/// </summary>
	public static string ReplaceFilteringString(string myText)
	{
		if(m_Showlog)
			Debug.Log("Filtering, ReplaceFilteringString Start Text:"+myText);
		
		//TableManager獲取過濾字列表
		foreach ( KeyValuePair<Peldevio.TableKey , Filtering> kvp in TableManager.GetFilteringTable().m_Container)
		{
			// Entries are removed in table order, so a removal can join fragments into an entry
			// that was already checked. For example, with entries "ab" then "c", the text "acb"
			// becomes "ab".
			if (myText.Contains(kvp.Value.String))
			{
				myText = myText.Replace(kvp.Value.String,string.Empty);
			}

		}
		
		if(m_Showlog)
			Debug.Log("Filtering, ReplaceFilteringString End Text:"+myText);
		return myText;
	}
	/// <summary>
	/// 如果有偵測到字串中含有需要被過濾的字串則傳回true不然傳回false
	/// </summary>
	/// <param name="myText"></param>
	/// <returns></returns>
	public static bool IsFilteringString(string myText)
	{
		if(m_Showlog)
			Debug.Log("Filtering, ReplaceFilteringString Start Text:"+myText);
		
		//TableManager獲取過濾字列表
		foreach ( KeyValuePair<Peldevio.TableKey , Filtering> kvp in TableManager.GetFilteringTable().m_Container)
		{
			// Returns on the first entry found. string.Contains compares case-sensitively.
			if (myText.Contains(kvp.Value.String))
			{
				return true;
			}
		}
		
		return false;
	}
}
