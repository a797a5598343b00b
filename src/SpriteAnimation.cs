/*
 * Plays a looping frame sequence on this object's SpriteRenderer. Entries come from animData when
 * set, or else from the GameDB table TableKey under AnimName. Each entry is
 * "sprite:seconds[:x:y]", giving a sprite index, display time scaled by animSpeed, and optionally
 * a local position.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	public float animSpeed = 1f;	

	public string AnimName;		// animation name
	public string TableKey;	
	public Sprite[] sprites;

	public string[] animData;	// manual animation data.
	private float timer;
	private int animIdx;

	private SpriteRenderer ren;
	private Hashtable animTable;
	

	// Use this for initialization
	void Start () {
		ren = GetComponent<SpriteRenderer>();
		if (animData != null && animData.Length > 0) {
			animTable = new Hashtable();
			animTable[AnimName] = animData;
		}
	}
	
	void OnEnable () {
		// Resetting the timer makes a re-enabled animation show its next entry at once; animIdx is
		// kept.
		timer = 0f;
	}

	// Update is called once per frame
	void Update () {
		if (timer <= 0f) {
			if (animTable == null) {
				animTable = GameDB.GetTable(TableKey);
			}
			IList anim_data = animTable[AnimName] as IList;

			try {
				string d = anim_data[animIdx].ToString();
				// Example: "3:0.1:2:4" shows sprites[3] for 0.1 s at local (2, 4), while "3:0.1"
				// resets x and y to 0.
				string[] p = d.Split(":"[0]);
				int s_idx = int.Parse(p[0]);
				float ani_time = float.Parse(p[1]);

				if (p.Length > 3) {
					Vector3 v = transform.localPosition;
					v.x = float.Parse(p[2]);
					v.y = float.Parse(p[3]);
					transform.localPosition = v;
				} else {
					Vector3 v = transform.localPosition;
					v.x = 0f;
					v.y = 0f;
					transform.localPosition = v;
				}

				ren.sprite = sprites[s_idx];
				timer = ani_time;

				animIdx = (animIdx + 1) % anim_data.Count;
			} catch (System.Exception) {	//index was outside the bounds to array
				if (anim_data != null) {
					animIdx = (animIdx + 1) % anim_data.Count;
				}
			}			
		} else {
			timer -= Time.deltaTime * animSpeed;
		}
	}
}
