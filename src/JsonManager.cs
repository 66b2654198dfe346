/*
 * Loads a text resource holding one JSON object per line into a Hashtable keyed by each object's
 * country. Url and title lookups then go through that key.
 */
using UnityEngine;
using System.Collections;

public class JsonManager : MonoBehaviour {

	private JsonType jsonObj;
	public string ResourcesPath = "CountryURL/Data";
	Hashtable urlMaps;
	void Start () 
	{
		// リソースフォルダからJsonテキストを取得
		TextAsset Jsons = (TextAsset)Resources.Load(ResourcesPath, typeof(TextAsset));
		if(Jsons==null)
		{
			Debug.LogError("error! file is not exist");
			return;
		}
		
		string[] jsonLists = Jsons.ToString().Split('\n');
		urlMaps = new Hashtable();
		// The segment after the final '\n' is not parsed. A repeated country makes Hashtable.Add
		// throw.
		for (int i = 0; i < jsonLists.Length-1; i++) 
		{
			jsonObj = JsonHandler.JsonToObject<JsonType>( jsonLists[i] );
			urlMaps.Add(jsonObj.country, jsonObj);
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public string GetUrlByCountry(string p_str)
	{
		JsonType _type = (JsonType)urlMaps[p_str];
		return _type.url;
	}

	public string GetUrlByTitle(string p_str)
	{
		// Uses the same country key as GetUrlByCountry but returns the title.
		JsonType _type = (JsonType)urlMaps[p_str];
		return _type.title;
	}

	void OnGUI()
	{
	}
}


public class JsonType {
	public string country{ get; set; }
	public string title{ get; set; }
	public string url{ get; set; }
}
