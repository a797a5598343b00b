/*
 * Switches the assigned target GameObject on as soon as this component awakes.
 */
using UnityEngine;

public class DestroyInEditor : MonoBehaviour
{
	public GameObject target;
	
	void Awake ()
	{	
    	target.SetActive(true);
	}
}
