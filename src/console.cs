/*
 * Thin wrappers that pass a message to Debug.Log and Debug.LogWarning.
 */
using UnityEngine;

public class console
{
	public static void log(object msg)
	{
		Debug.Log(msg);
	}

	public static void warning(object msg)
	{
		Debug.LogWarning(msg);
	}
}
