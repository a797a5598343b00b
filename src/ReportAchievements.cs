/*
 * Reports achievement progress, achievement increments and high scores through Unity's Social API.
 * Each call takes one string argument, and every result callback is empty.
 */
using UnityEngine;

public class ReportAchievements : MonoBehaviour
{
	public KongregateWrapper kong;
	
	
	static System.Action<bool> OnReport = (bool v) => {};
	static System.Action<bool> OnIncreAchievement = (bool v) => {};
	static System.Action<bool> OnGetAchievements = (bool v) => {};

	void ClearAchievement(string param) {
		
		float progress = 100.0f;
		string ach = param;
		// param is "id" or "id,value". Splitting at the last comma lets the id contain commas, so
		// "a,b,50" reports id "a,b" at 50. Without a value, progress is 100.
		int find = param.LastIndexOf(",");
		if (find > -1) {
			ach = param.Substring(0, find);
			progress = float.Parse(param.Substring(find + 1));
		}
		
		console.log("ClearAchievement >>> " + ach + " :: " + progress);
		Social.ReportProgress(ach, progress, (bool success) => {
		});
	}
	
	void IncrementAchievement(string param) {
				
		int num = 1;
		string ach = param;
		// Uses the same format with an integer count that defaults to 1. Social.Active must be the
		// Google Play Games platform, or the cast below throws.
		int find = param.LastIndexOf(",");
		if (find > -1) {
			ach = param.Substring(0, find);
			num = int.Parse(param.Substring(find + 1));		
		}
		
		console.log("IncrementAchievement >>> " + ach + " :: " + num);
		((GooglePlayGames.PlayGamesPlatform) Social.Active).IncrementAchievement(
			ach, num, (bool success) => {
		});
	}
	
	
	void ReportHighScore(string scoreNum) {		
		Social.ReportScore(int.Parse(scoreNum), SweetRunSettings.LEADERBOARD_ID, (bool success) => {
		});
	}
}
