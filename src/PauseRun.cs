/*
 * Pauses play by zeroing Time.timeScale, swapping the pause button for the UI root, and pausing
 * when focus is lost. IsPauseBtnDown is static so other input code can ignore taps on the button.
 */
using UnityEngine;
using System.Collections;

public class PauseRun : MonoBehaviour {
	public static bool IsPauseBtnDown = false;
	public GameObject uiRoot;
	public GameObject pauseBtn;
	GUIStyle style = new GUIStyle();

	// Use this for initialization
	void Start () {
	}

	void OnGUI()
	{
		// The button covers the whole screen with an empty style, so any click while time is
		// stopped resumes play.
		if (Time.timeScale == 0f &&
		    GUI.Button(new Rect(0,0, Screen.width, Screen.height), string.Empty, style)) {
			StartCoroutine(UnPause());
		}
	}

	IEnumerator UnPause() {
		IsPauseBtnDown = true;
		yield return 0;
		Time.timeScale = 1f;
		uiRoot.SetActive(false);
		pauseBtn.SetActive(true);
		IsPauseBtnDown = false;
	}

	void Pause()
	{
		pauseBtn.SetActive(false);
		Time.timeScale = 0f;
		uiRoot.SetActive(true);
	}
	
	void OnButtonEvent(ButtonObject btn)
	{
		if (btn.gameObject == pauseBtn)
		{
			Pause();
			IsPauseBtnDown = false;
		}
	}

	void OnMouseEnterButton (ButtonObject btn)
	{
		if (btn.gameObject == pauseBtn)
		{
			IsPauseBtnDown = true;
		}
	}

	void OnMouseExitButton(ButtonObject btn)
	{
		if (btn.gameObject == pauseBtn)
		{
			IsPauseBtnDown = false;
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (!focus)
			Pause();
	}
}
