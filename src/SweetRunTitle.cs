/*
 * Runs the title screen. It shows ads unless the donate flag is set, plays the intro music
 * followed by a randomly chosen menu track, drops the logo, fades in the start button, and fills
 * in the high score and medal counts from PlayerPrefs. Buttons report through OnButtonEvent, and
 * the start button hides this screen and shows the tutorial. When IsTitleScreen is false, Start
 * skips all of this and calls StartGame. Update keeps the gift button sprite matched to the
 * binding's current state.
 */
using System;
using System.Collections;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class SweetRunTitle : MonoBehaviour
{
	public Runner runner;
	public GameObject tutorial;
	public GameObject logo;
	public ButtonObject startButton;
	public GameObject logout;
	public GameObject playOnGoogle;
	public NumText highScoreText;
	public SpriteRenderer[] medals;
	public NumText[] medalCount;
	public GameObject onlineMenu;
	
	//For gifts
	public SpriteRenderer giftizButton;
	public Sprite m_textureInvisible;
	public Sprite m_textureNaked;
	public Sprite m_textureBadge;
	public Sprite m_textureWarning;
	
	private bool isLogoAnim = true;
	/// <summary>
	/// This is static, so its value outlives scene reloads such as the one that Logout triggers.
	/// </summary>
	public static bool IsTitleScreen = true;
	
	private void Start()
	{
		if(!IsTitleScreen)
		{
			StartGame (); //No first callback..
			return;
		}
		
		if(PlayerPrefs.GetInt(SweetRunSettings.DONATE_FLAG, 0) == 0)
		{
			//We can display ADS and Banner here..
			SendMessageUpwards("DisplayAdBuddiz");
			SendMessageUpwards("DisplayBanner");
		}
		
		StartCoroutine(PlayIntroMusic());
		StartCoroutine(LogoAnimation());
		
		//Setup the display variables...
			
		int highScore = PlayerPrefs.GetInt(SweetRunSettings.HIGH_SCORE, 0);
		highScoreText.text = highScore + "";
		for(int i = 0; i < medals.Length; i++)
		{
			int m = PlayerPrefs.GetInt(SweetRunSettings.MEDAL_HISTORY + i, 0);
			// Medals that were never earned are drawn half transparent; the count is shown in both
			// cases.
			if(m == 0)
			{
				medals[i].color = new Color(1,1,1, 0.5f);
			}
			medalCount[i].text = m + "";
		}
		
		if(SweetRunSettings.IS_MOBILE)
		{
			// On mobile, an online flag other than 1 dims the online menu. On other platforms the
			// online items are hidden and the PlayOnGoogle button is shown.
			int online = PlayerPrefs.GetInt(SweetRunSettings.PLAY_ONLINE);
			if(online != 1)
			{
				onlineMenu.BroadcastMessage("SetColor", new Color(1,1,1, 0.5f));
			}
		}
		else
		{
			onlineMenu.SetActive(false);
			logout.SetActive(false);
			playOnGoogle.SetActive(true);
		}
	}
	
	//Play intro music first...
	private IEnumerator PlayIntroMusic()
	{
		Camera.main.SendMessage("CrossFadeMusic", "BGM_intro");
		yield return new WaitForSeconds(6);
		
		// Range(0, 10) returns 0 to 9, so each menu track has an even chance.
		if(UnityEngine.Random.Range(0, 10) < 5) Camera.main.SendMessage("CrossFadeMusic", "BGM_menu");
		else Camera.main.SendMessage("CrossFadeMusic", "BGM_menu2");
	}
	
	/// <summary>
	/// Drops the logo from 200 units above its start on a damped curve lasting about 1.18 s (timer
	/// rate 0.85). It then bobs the logo by 2 units until StartGame clears isLogoAnim.
	/// </summary>
	private IEnumerator LogoAnimation()
	{
		Vector3 pos = logo.transform.localPosition;
		float y1 = pos.y;
		 //How many circles = 1.5
		float c = Mathf.PI * 3;
		float timer = 0;
		
		
		startButton.gameObject.SetActive(false);
		// This is 0 during the drop and is set to 1 when the drop ends.
		ButtonObject.ActiveLayer = 0;
		while(timer < 1)
		{
			timer += Time.deltaTime * 0.85f;
			float t = Mathf.Min(1, timer);
			float p = 1;
			if(t > 0)
			{
				// At t = 1, sin(3π)/(3π) is 0, so the logo settles at y1. t = 0 is handled
				// separately because the formula would divide by zero there.
				p = Mathf.Sin(c * t)/(c*t);
			}
			pos.y = y1 + p * 200;
			logo.transform.localPosition = pos;
			yield return 0;
		}
		
		//grow...
		ButtonObject.ActiveLayer = 1;
		StartCoroutine(StartButtonAnimation());
		
		//Then bounce...
		isLogoAnim = true;
		// The timer continues from about 1, so the bobbing picks up the phase where the drop
		// ended.
		while(isLogoAnim)
		{
			//Animation for the logo here...
			timer += Time.deltaTime * 0.5f;
			float p = Mathf.Sin(c * timer);
			pos.y = y1 + p * 2;
			logo.transform.localPosition = pos;
			yield return 0;
		}
	}
	
	/// <summary>
	/// Fades the start button's alpha from 0 to 1 over 0.8 s with an ease-out curve.
	/// </summary>
	private IEnumerator StartButtonAnimation()
	{
		float timer = 0;
		Color col = Color.white;
		col.a = 0;
		startButton.gameObject.SetActive(true);
		startButton.targetRenderer.color = col;
		while(timer < 1)
		{
			timer += Time.deltaTime * 1.25f;
			float t = Mathf.Min(1, timer);
			t = 2 * t - t * t; //2t - t * t
			col.a = t;
			startButton.targetRenderer.color = col;
			yield return 0;
		}
		ButtonObject.ActiveLayer = 1;
		
	}

	
	/// <summary>
	/// Both a skipped title and the start button lead here. It shows the tutorial, deactivates this
	/// screen and stops the logo loop.
	/// </summary>
	private void StartGame()
	{
		tutorial.SetActive(true);
		gameObject.SetActive(false);
		isLogoAnim = false;
	}

	
	//Button events!
	private void OnButtonEvent(ButtonObject btn)
	{
		// The start button is matched by instance; every other button is matched by its GameObject
		// name.
		if(btn == startButton)
		{
			SendMessageUpwards("DestroyBanner");
			SendMessageUpwards("DestroyFullAd");
			
			//New run!
			StartRunTutorial.IsShowTutorial = true;
			StartRunTutorial.MusicTimer = 0;
			StartGame();
		}
		else if(btn.name == "Logout")
		{
			SendMessageUpwards("DestroyBanner");
			// Logout clears the online preference and signs out if the active social platform is
			// Play Games. It then reloads the current scene.
			PlayerPrefs.SetInt(SweetRunSettings.PLAY_ONLINE, 0);
			PlayGamesPlatform gp = Social.Active as PlayGamesPlatform;
			if(gp != null)
			{
				gp.SignOut();
			}
			SweetRunLogin.IsLogin = false;
			Application.LoadLevel(Application.loadedLevel);
		}
		else if(btn.name == "Leaderboard")
		{
			((PlayGamesPlatform) Social.Active).ShowLeaderboardUI(SweetRunSettings.LEADERBOARD_ID);
		}
		else if(btn.name == "Achievements")
		{
			Social.ShowAchievementsUI();
		}
		else if(btn.name == "Home")
		{
			Application.OpenURL(SweetRunSettings.HOMEPAGE_URL);
		}
		else if(btn.name == "PlayOnGoogle")
		{
			Application.OpenURL(SweetRunSettings.PLAY_URL);
		}
		else if(btn.name == "Giftiz") //For some silly gift codes...
		{
			console.log("GIFTIZ BUTTON!");
			GiftizBinding.buttonClicked();
		}
	}
	
	
	private void Update()
	{
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			Application.Quit();
		}
		
		
		// Each frame, the gift button is shown with the sprite for the current state, and hidden
		// when the sprite is null.
		Sprite tmpSprite = GetGiftizSprite();
		if(tmpSprite != null) {
			giftizButton.gameObject.SetActive(true);
			giftizButton.sprite = tmpSprite;
		}
		else giftizButton.gameObject.SetActive(false);
	}
	
	//For the giftiz...
	public Sprite GetGiftizSprite()
	{
		// Stays null for any state outside the four cases handled below.
		Sprite tmp = null;
		
		switch (GiftizBinding.giftizButtonState) {
		
		case GiftizBinding.GiftizButtonState.Invisible:
			tmp = m_textureInvisible;
			break;
			
		case GiftizBinding.GiftizButtonState.Idle:
			tmp = m_textureNaked;
			break;
			
		case GiftizBinding.GiftizButtonState.Notification:
			tmp = m_textureBadge;
			break;
			
		case GiftizBinding.GiftizButtonState.Warning:
			tmp = m_textureWarning;
			break;
		}
		return tmp;
	}
}
