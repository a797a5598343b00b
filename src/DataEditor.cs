/*
 * Writes a JSON string to the DataEditor PlayerPrefs key, or empties it; GameDB.Awake loads that
 * string instead of the Data resource when it is non-empty.
 */
using UnityEngine;

public class DataEditor : MonoBehaviour
{
	public static bool init = false;
	// Use this for initialization
	void Start ()
	{
	}

	
	void UpdateTable(string json)
	{
		PlayerPrefs.SetString("DataEditor", json);
	}
	
	void ClearEditor() 
	{
		PlayerPrefs.SetString("DataEditor", string.Empty);
	}
}
