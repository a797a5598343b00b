/*
 * Keeps the visible world width equal to that of a 16:9 screen at any aspect ratio. Zoom eases
 * CameraHalfHeight to a new value over about 0.67 s.
 */
using UnityEngine;
 using System.Collections;
 
public class FixedScreenRatio : MonoBehaviour
 {	
	private float r;
	private float fr;
	public float CameraHalfHeight = 80;

	void Update(){
		fr = 16.0f / 9.0f;
		r = Screen.width * 1.0f / Screen.height;
		// Example: at 4:3 the ratio is 1.333, so a half height of 80 becomes 80 * 1.778 / 1.333,
		// about 106.7.
		camera.orthographicSize = CameraHalfHeight * fr / r;
	}
		
	IEnumerator Zoom(float to) {
		float timer = 0;
		float from = CameraHalfHeight;
		while (timer < 1.0f) {
			timer += Time.deltaTime * 1.5f;
			float tt = Mathf.Min(timer, 1.0f);
			tt *= tt;
			CameraHalfHeight = Mathf.Lerp(from, to, tt);
			yield return null;
		}
	}
}
