/*
 * On Start, instantiates the assigned prefab and parents the copy under this object.
 */
using UnityEngine;

public class GiftizWrapper : MonoBehaviour
{
	public GameObject prefab;
	// Use this for initialization
	void Start ()
	{
		GameObject o = Instantiate(prefab) as GameObject;
		o.transform.parent = transform;
	}
};
