/*
 * Applies colours sent as SetColor messages to this object's SpriteRenderer.
 */
using UnityEngine;

public class SpriteColor : MonoBehaviour {

	private SpriteRenderer ren;

	// Use this for initialization
	void Awake () {
		ren = GetComponent<SpriteRenderer>();
	}

	void SetColor(Color c)
	{
		ren.color = c;
	}
}
