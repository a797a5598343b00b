/*
 * Runs the end-of-run result screen. OnShow reads the score from GameDB, clears achievements and
 * picks a medal tier. It counts that tier in PlayerPrefs, plays the tier music and shows the tier
 * picture. It then slides the panels in while counting the score up, saves and reports the score,
 * and types out a random tier message. ButtonObject.ActiveLayer 0 blocks input until the counting
 * ends. Buttons reload the level, and SweetRunTitle.IsTitleScreen decides between the title and a
 * new run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SweetRunScoreResult : MonoBehaviour {
	
	public GameObject leftUI;
	public GameObject rightUI;
	public GameObject bottomUI;
	public GameObject[] resultCG;
	public TextObject scoreText;
	public TextObject msgText;
	int scoreNum = 0;
	
	public static bool IsStompRed = false;
	public static bool IsEatCandy = false;

	// Use this for initialization
	void Start () {
		StartCoroutine(OnShow());
	}
	
	IEnumerator OnShow()
	{		
		if(PlayerPrefs.GetInt(SweetRunSettings.DONATE_FLAG, 0) == 0 && SweetRunSettings.IS_MOBILE)
		{
			SendMessageUpwards("DisplayBanner");	
			
			Vector3 pos = transform.localPosition;
			// The panel is raised by 10 units whenever the banner is requested.
			pos.y += 10;
			transform.localPosition = pos;
		}
		
		float timer = 0;
		Vector3 lpos = leftUI.transform.localPosition;
		Vector3 rpos = rightUI.transform.localPosition;
		Vector3 bpos = bottomUI.transform.localPosition;
		
		Hashtable game = GameDB.GetTable("game");
		scoreNum = utils.GetInt(game["score"],0);

		ButtonObject.ActiveLayer = 0;
		
		Hashtable ui = GameDB.GetTable("UI");
		int badScore = utils.GetInt(ui["badScore"], 100);
		int goodScore = utils.GetInt(ui["goodScore"], 200);
		
		int cgIdx = 0;
		
		if(scoreNum < 50)
		{
			SendMessageUpwards("ClearAchievement", SweetRunSettings.ACHIEVEMENT_1);
		}
		
		if(IsStompRed)
		{
			SendMessageUpwards("ClearAchievement", SweetRunSettings.ACHIEVEMENT_4);			
		}
		
		if(scoreNum > 200 && !IsEatCandy)
		{
			SendMessageUpwards("ClearAchievement", SweetRunSettings.ACHIEVEMENT_6);			
		}
		
		Hashtable obs = GameDB.GetTable("obstacles");
		// The pattern index is read plus one and clamped to at least 1; a value of 2 or more
		// reports the mission.
		int pattern = utils.GetInt(obs["currentLevelPattern"],0) + 1;
		
		if(pattern < 1) pattern = 1;
		console.log("Result Level >> " + pattern);
		
		if(pattern >= 2)
		{
	  		GiftizBinding.missionComplete();
		}
	
		// The comparisons are strict. With the defaults 100 and 200, a score of 250 gives tier 2,
		// 150 gives tier 1 and exactly 100 gives tier 0.
		if(scoreNum > goodScore)
		{
			int count = PlayerPrefs.GetInt(SweetRunSettings.MEDAL_HISTORY + "2", 0);
			// The per-tier count is kept under MEDAL_HISTORY plus the tier digit and capped at
			// 999.
			PlayerPrefs.SetInt(SweetRunSettings.MEDAL_HISTORY + "2", Mathf.Min(999,count + 1));
			SendMessageUpwards("IncrementAchievement", SweetRunSettings.ACHIEVEMENT_7);
			cgIdx = 2;
			Camera.main.SendMessage("CrossFadeMusic", "BGM_great");
			
			SendMessageUpwards("ClearAchievement", SweetRunSettings.ACHIEVEMENT_3);
		}
		else
		if(scoreNum > badScore)
		{
			int count = PlayerPrefs.GetInt(SweetRunSettings.MEDAL_HISTORY + "1", 0);
			PlayerPrefs.SetInt(SweetRunSettings.MEDAL_HISTORY + "1", Mathf.Min(999,count + 1));
			cgIdx = 1;
			Camera.main.SendMessage("CrossFadeMusic", "BGM_average");
			SendMessageUpwards("ClearAchievement", SweetRunSettings.ACHIEVEMENT_2);
			
			if(!IsStompRed)
			{
				SendMessageUpwards("ClearAchievement", SweetRunSettings.ACHIEVEMENT_5);
			}
		}
		else
		{
			int count = PlayerPrefs.GetInt(SweetRunSettings.MEDAL_HISTORY + "0", 0);
			PlayerPrefs.SetInt(SweetRunSettings.MEDAL_HISTORY + "0", Mathf.Min(999,count + 1));
			Camera.main.SendMessage("CrossFadeMusic", "BGM_fail");
		}
		
		for(int i = 0; i < resultCG.Length; i++)
		{
			// Only resultCG[cgIdx] stays active.
			resultCG[i].SetActive(cgIdx == i);
		}
		
		while(timer < 1)
		{
			timer += Time.deltaTime * 1.75f;
			float t = Mathf.Min(1, timer);
			t = 2*t-t*t;
			
			lpos.x = Mathf.Lerp(-300,0,t);
			rpos.x = Mathf.Lerp( 300,0,t);
			
			bpos.y = Mathf.Lerp(-300,0,t);
			
			leftUI.transform.localPosition  = lpos;
			rightUI.transform.localPosition = rpos;
			bottomUI.transform.localPosition = bpos;
			
			// Uses the raw timer, which Mathf.Lerp clamps, so the last frame shows exactly
			// scoreNum.
			scoreText.text = Mathf.RoundToInt(Mathf.Lerp(0, scoreNum, timer)) + string.Empty;
			
			yield return 0;
		}
			
		int hs = PlayerPrefs.GetInt(SweetRunSettings.HIGH_SCORE);
		if(scoreNum > hs)
		{
			PlayerPrefs.SetInt(SweetRunSettings.HIGH_SCORE, scoreNum);
		}
		
		// The score is reported whether or not it beats the stored best.
		SendMessageUpwards("ReportHighScore", scoreNum + string.Empty);
		ButtonObject.ActiveLayer = 1;
			
		// Tier 1 reads "scoreMessage2_EN"; Random.Range excludes its upper bound, so any entry in
		// the list can be picked.
		string msgKey = "scoreMessage" + (cgIdx+1) + "_EN";
		
		IList msgList = ui[msgKey] as IList;
		
		int randMsg = Random.Range(0, msgList.Count);
		string msg = msgList[randMsg] + string.Empty;
		
		// Turns literal backslash-n sequences in the data into line breaks.
		msg = msg.Replace("\\n","\n");
		timer = 0;
		while(timer < 1)
		{
			timer += Time.deltaTime * 1.0f;
			// Reveals the message over about a second: with 20 characters at timer 0.5, 10 are
			// shown. The text is set only when that count changes.
			int ss = Mathf.RoundToInt(Mathf.Lerp(0, msg.Length, timer));
			if(msgText.text.Length != ss)
			{
				msgText.text = msg.Substring(0,ss);
			}
			yield return 0;
		}
	}
	
	IEnumerator OnButtonEvent(ButtonObject btn)
	{
		if(btn.name == "retry")
		{
			SendMessageUpwards("DestroyBanner");	
			
		   	ButtonObject.ActiveLayer = 0;
		   	yield return new WaitForSeconds(0.3f);
		   	// Input is blocked for 0.3 s before the reload.
		   	ButtonObject.ActiveLayer = 1;

		   	// False makes the reloaded level start a run; the menu button sets it true to land on
		   	// the title.
		   	SweetRunTitle.IsTitleScreen = false;
		   	
		   	Application.LoadLevel(Application.loadedLevel);
		}
		else
		if(btn.name == "menu")
		{
			SendMessageUpwards("DestroyBanner");	
						
		   	ButtonObject.ActiveLayer = 0;
		   	yield return new WaitForSeconds(0.3f);
		   	ButtonObject.ActiveLayer = 1;

		   	SweetRunTitle.IsTitleScreen = true;
		   	
		   	Application.LoadLevel(Application.loadedLevel);
		}
		else
		if(btn.name == "tweet")
		{
			SendMessageUpwards("ClearAchievement", SweetRunSettings.ACHIEVEMENT_8);
			
			// The tweet text slot is filled with an empty message.
			string msg = string.Empty;
			string url = string.Format(SweetRunSettings.TWEET_URL, msg);
			Application.OpenURL(url);		   	
		}
		else
		if(btn.name == "facebook")
		{
			Application.OpenURL(SweetRunSettings.FB_URL);
		}		
	}
	
	void Update()
	{
		// Returns to the title at once, with no delay and no banner removal.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			SweetRunTitle.IsTitleScreen = true;
			Application.LoadLevel(Application.loadedLevel);
		}			
	}
}
