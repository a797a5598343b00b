/*
 * Draws fading copies behind a target sprite. Each frame, one trail renderer takes the previous
 * renderer's sprite and sits at the target position plus a growing multiple of offset.
 */
using UnityEngine;
using System.Collections;

public class SpriteTrail : MonoBehaviour {
	public SpriteRenderer target;
	public SpriteRenderer[] trail;	
	public Vector3 offset = new Vector3(-10f, 0, 1);

	// Use this for initialization
	void OnEnable () {
		for (int i = 0; i < trail.Length; ++i) {
			var c = trail[i].color;
			// With 3 renderers, alpha is 0.375, 0.25 and 0.125.
			c.a = 0.5f - (i + 1) * 0.5f / (trail.Length + 1);
			trail[i].color = c;
		}
		StartCoroutine(Run());
	}

	IEnumerator Run () {
		while (enabled) {
			Sprite prevSprite = target.sprite;
			Vector3 prevPos = target.transform.position;
			for (int i = 0; i < trail.Length; ++i) {
				Sprite tempSprite = trail[i].sprite;

				trail[i].sprite = prevSprite;
				trail[i].transform.position = prevPos + offset * (i + 1);
				prevSprite = tempSprite;

				yield return 0;
			}
		}
	}
}
