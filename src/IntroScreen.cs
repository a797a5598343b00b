/*
 * Plays the logo intro once per run. The logo fades in, InitLogin is sent to loginScreen, and
 * after a pause the logo and its background fade out. SkipIntro then sends StartLogin and hides
 * this object. IsShow is static, so later loads of the scene go straight to StartLogin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroScreen : MonoBehaviour {

	public GameObject loginScreen;
	public DisplayAds ads;	
	public SpriteRenderer logo;
	public SpriteRenderer logoBG;
	
	GUIStyle style = new GUIStyle();
	bool ignoreInput = true;
	static bool IsShow = true;
	
	// Use this for initialization
	void Start () {
		
		if (!IsShow) {
			SkipIntro();
		} else {
			StartCoroutine(ShowLogo());
		}
		
	}
	
	IEnumerator ShowLogo() {
		Color c = logo.color;
		c.a = 0;
		
		float timer = 0;
		yield return new WaitForSeconds (0.25f);
		while (timer < 1) {
			timer += Time.deltaTime * 1.25f;
			float t = Mathf.Min(timer, 1.0f);
			// Ease-out curve. Each fade lasts 0.8 s because the timer grows by 1.25 per second.
			t = 2 * t - t *t;
			c.a = t;
			logo.color = c;
			yield return null;	
		}
		c.a = 1;

		
		loginScreen.SendMessage("InitLogin");
		yield return new WaitForSeconds (1.25f);
		
		// fade out
		timer = 0;
		while (timer < 1) {
			timer += Time.deltaTime * 1.25f;
			float t = Mathf.Min(timer, 1.0f);
			t = 2 * t - t *t;
			c.a = 1 - t;
			logo.color = c;
			logoBG.color = c;
			yield return null;	
		}
				
		SkipIntro();
	}
	
	IEnumerator AdTimeout(float t) {
		yield return new WaitForSeconds(t);
		SkipIntro();
	}
	
	void SkipIntro() {
		IsShow = false;
		loginScreen.SendMessage("StartLogin");
		gameObject.SetActive(false);
	}
}
