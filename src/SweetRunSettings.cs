/*
 * Holds static PlayerPrefs key names, store and service ids, share links and two global flags
 * shared by the other components. MEDAL_HISTORY is a prefix that gets a tier digit appended.
 * TWEET_URL takes the tweet text through its {0} format slot.
 */
using UnityEngine;

public class SweetRunSettings {
	
	public static string PLAY_ONLINE = "SweetRun.PlayOnline";
	public static string AUTO_LOGIN = "SweetRun.AutoLogin";
	
	public static string HIGH_SCORE = "SweetRunHighScore";
	/// <summary>
	/// The result screen appends "0", "1" or "2" for the fail, average and good tiers.
	/// </summary>
	public static string MEDAL_HISTORY = "SweetRunMedal";
	public static string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	
	public static string ACHIEVEMENT_1 = "YOUR_ACHIEVEMENT_1_ID";
	public static string ACHIEVEMENT_2 = "YOUR_ACHIEVEMENT_2_ID";
	public static string ACHIEVEMENT_3 = "YOUR_ACHIEVEMENT_3_ID";
	public static string ACHIEVEMENT_4 = "YOUR_ACHIEVEMENT_4_ID";
	public static string ACHIEVEMENT_5 = "YOUR_ACHIEVEMENT_5_ID";
	public static string ACHIEVEMENT_6 = "YOUR_ACHIEVEMENT_6_ID";
	public static string ACHIEVEMENT_7 = "YOUR_ACHIEVEMENT_7_ID";
	public static string ACHIEVEMENT_8 = "YOUR_ACHIEVEMENT_8_ID";
	
	public static string TWEET_URL = "https://twitter.com/intent/tweet?original_referer=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.Drameria.MiniGameFesta&text={0}&url=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.Drameria.SweetsRun";
	public static string TWEET_MSG = string.Empty;
	public static string FB_URL = "https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.Drameria.SweetsRun";
	
	public static string BANNER_AD_ID = "YOUR_BANNER_AD_UNIT_ID";
	public static string FULLSCREEN_AD_ID = "YOUR_FULLSCREEN_AD_UNIT_ID";
	public static string HOMEPAGE_URL = "https://homepage.example/";
	public static string PLAY_URL = "https://play.google.com/store/apps/details?id=com.Drameria.SweetsRun";
	
	/// <summary>
	/// A stored 1 under this key marks the donation as made. The donate button then shows its done
	/// sprite, and the result screen stops requesting a banner.
	/// </summary>
	public static string DONATE_FLAG = "SweetRun.Donate.52941946904640529479";
	
	/// <summary>
	/// False hides the donate button, skips store setup and login, and keeps the result screen from
	/// requesting a banner.
	/// </summary>
	public static bool IS_MOBILE = true;		// Mobile/Desktop
	public static bool IsLifeBonus = false;
}
