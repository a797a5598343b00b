/*
 * Shows a tutorial panel before the first run in a session, and otherwise starts play at once. Run
 * slides the panel in and then waits for OnGUI to set isDone, which happens when the lower half of
 * the screen is tapped. It then slides the panel out and calls PlayGame, while TapAnimation bobs
 * the tap hint the whole time. PlayGame starts the music, activates gameRoot and destroys this
 * object, which also ends both coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartRunTutorial : MonoBehaviour {

	public GameObject page;
	public GameObject tap;
	public GameObject gameRoot;
	
	/// <summary>
	/// Static, so it survives level reloads; it is cleared after the first showing so later runs
	/// skip the tutorial.
	/// </summary>
	public static bool IsShowTutorial = true;
	
	bool isDone;
	
	void Start () {
		if(IsShowTutorial)
		{
			StartCoroutine(Run());
			StartCoroutine(TapAnimation());
			IsShowTutorial = false;
		}
		else
		{
			PlayGame();
		}
	}

	IEnumerator TapAnimation()
	{
		while(true)
		{
			float timer = 0;
			Vector3 pos = tap.transform.localPosition;
			float initposy = pos.y;
			
			while(timer < 2)
			{
				timer += Time.deltaTime * 3;
				float t = Mathf.Min(2,timer);
				// For t in 0..2, 2t−t² rises to 1 at t=1 and falls back to 0 at t=2. The hint
				// therefore rises 5 units and returns in about 2/3 s.
				t = 2*t-t*t;
	
				pos.y = t * 5 + initposy;
				tap.transform.localPosition = pos;				
				yield return 0;
			}
			yield return new WaitForSeconds(0.25f);
		}
	}
	
	IEnumerator Run()
	{
		float timer = 0;
		Vector3 pos = transform.localPosition;
		
		Camera.main.SendMessage("CrossFadeMusic", string.Empty);
		
		while(timer < 1)
		{
			timer += Time.deltaTime * 1.2f;
			float t = Mathf.Min(1, timer);
			t = 2*t-t*t;
			
			// Eases out from 40% of the screen width to 0 in about 0.83 s.
			pos.x = Mathf.Lerp(Screen.width*0.4f, 0, t);
			transform.localPosition = pos;
			yield return 0;
		}
		
		while(!isDone) yield return 0;
		
		timer = 0;
		while(timer < 1)
		{
			timer += Time.deltaTime * 1.2f;
			float t = Mathf.Min(1, timer);
			t *= t;
			
			pos.x = Mathf.Lerp(0, -Screen.width*0.4f, t);
			transform.localPosition = pos;
			yield return 0;
		}
		
		PlayGame();
	}
	
	public static float MusicTimer = 0;
	
	void PlayGame()
	{
		Hashtable param = new Hashtable();
		param["key"] = "BGM_sweetrun";
		param["time"] = MusicTimer;
		Camera.main.SendMessage("SetPlayTime", param);
		
		Camera.main.SendMessage("CrossFadeMusic", "BGM_sweetrun");
		gameRoot.SetActive(true);
		
		// Steps the music start offset by 6 s and wraps at 30, giving 0, 6, 12, 18, 24, 0 on
		// successive runs.
		MusicTimer = (MusicTimer + 6) % 30;
		Destroy(gameObject);		
	}
	
	void OnGUI()
	{
		GUIStyle style = new GUIStyle();
		// An invisible button: the empty GUIStyle draws nothing over the lower half of the screen.
		Rect r = new Rect(0, Screen.height*0.5f, Screen.width, Screen.height*0.5f);
		if(GUI.Button(r,string.Empty,style))
		{
			isDone = true;
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			SweetRunTitle.IsTitleScreen = true;
			Application.LoadLevel(Application.loadedLevel);
		}			
	}
	
}
