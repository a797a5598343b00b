/*
 * Parses the game-data JSON once on Awake into the static Tables hashtable, taking the DataEditor
 * PlayerPrefs string before the Data resource.
 */
using UnityEngine;
using System.Collections;

public class GameDB : MonoBehaviour
{
	//the database

	public static Hashtable Tables;
	
	void Awake()
	{
		string dataEditor = PlayerPrefs.GetString("DataEditor", string.Empty);
		if (dataEditor == string.Empty) {
			TextAsset data = Resources.Load<TextAsset>("Data");
			dataEditor = data.text;
		}
		
		Tables = UnityMiniJSON.Json.Deserialize(dataEditor) as Hashtable;
	}

	
	//get/add new hashtable
	public static Hashtable GetTable(string key)
	{
		Hashtable o = Tables[key] as Hashtable;
		if (o == null)
		{
			// A missing or non-table entry is replaced by a new empty table stored under the key,
			// so callers get a table rather than null.
			o = new Hashtable();
			Tables[key] = o;
		}
		
		return o;
	}
}
