/*
 * On DestroyHeart, stops the UI sprite floating, sends it Shake with 0.45 and shows the destroyed
 * sprite.
 */
using UnityEngine;

public class SweetRunHeart : MonoBehaviour {
	
	public Sprite destroyState;
	public SpriteRenderer ui;
	
	void DestroyHeart () {
		ui.SendMessage("StopFloat");
		ui.SendMessage("Shake", 0.45f);
		ui.sprite = destroyState;
	}
	
}
