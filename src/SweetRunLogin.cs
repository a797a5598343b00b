/*
 * Drives the login screen. StartLogin sends desktop straight to the title. On mobile it shows the
 * login screen unless the user is already logged in or both the auto-login and online prefs are
 * set. PlayOnline authenticates through Google Play Games, and PlayOffline goes to the title.
 * Update moves to the title once the static IsLogin is set. GoToTitle disables this component,
 * which stops that polling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SweetRunLogin : MonoBehaviour {
	
	public SwitchObject autoLogin;
	public GameObject titleScreen;
	public GameObject loginScreen;
	
	/// <summary>
	/// Static, so it survives level reloads and makes later StartLogin calls hide the screen.
	/// </summary>
	public static bool IsLogin = false;
	
	void StartLogin()
	{
		enabled = true;
		
		if(!SweetRunSettings.IS_MOBILE)
		{
			GoToTitle();			
		}
		else
		if(IsLogin)
		{
			loginScreen.SetActive(false);		
		}
		else
		{
			int auto = PlayerPrefs.GetInt(SweetRunSettings.AUTO_LOGIN, 0);
			int online = PlayerPrefs.GetInt(SweetRunSettings.PLAY_ONLINE, 0);
			autoLogin.isOn = (auto==1);
			
			// When both prefs are 1 the screen stays hidden here, and InitLogin starts Login
			// directly.
			if(auto != 1 || online != 1)
			{
				loginScreen.SetActive(true);
			}
		}		
	}
	
	void InitLogin()
	{
		int auto = PlayerPrefs.GetInt(SweetRunSettings.AUTO_LOGIN, 0);
		int online = PlayerPrefs.GetInt(SweetRunSettings.PLAY_ONLINE, 0);
		
		if(auto == 1 && online == 1)
		{
			StartCoroutine(Login());
		}		
	}
	
	void GoToTitle()
	{
		titleScreen.SetActive(true);				
		loginScreen.SetActive(false);		
		enabled = false;
	}
	
	void OnButtonEvent(ButtonObject btn)
	{
		if(btn.name == "PlayOnline")
		{
			Play(true);
		}
		else
		if(btn.name == "PlayOffline")
		{
		    IsLogin = true;
			Play(false);
		}		
	}
	
	IEnumerator Login()
	{
		loginScreen.SetActive(false);
		yield return 0;
		
		GooglePlayGames.PlayGamesPlatform.Activate();		
		
		Social.localUser.Authenticate((bool success) => {
			console.log("login >> " + success);
			// IsLogin is set even on failure, so Update leaves for the title either way; only the
			// online pref records the outcome.
			PlayerPrefs.SetInt(SweetRunSettings.PLAY_ONLINE, success?1:0);
			IsLogin = true;
		});		
	}
	
	void Play(bool online)
	{
		// Saves the auto-login toggle as it stands when a play button is pressed.
		PlayerPrefs.SetInt(SweetRunSettings.AUTO_LOGIN, autoLogin.isOn?1:0);			
		
		if(online)
		{
			StartCoroutine(Login());	
		}
		else
		{
			PlayerPrefs.SetInt(SweetRunSettings.PLAY_ONLINE, 0);
			GoToTitle();	
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		if(IsLogin)
		{
			GoToTitle();
		}
	}
	
}
