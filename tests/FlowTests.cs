/*
 * End-to-end tests that drive the whole game through its screens: intro, login panel, title,
 * tutorial, the run, pause and result. Start and Play take scripted steps such as "wait 4", "click
 * Name", "tap x y", "key Escape", "down"/"up" and "focus false", and Printed returns collected
 * console output; a bare Printed() call is used to drop older output before the step under test.
 * Progress is saved through PlayerPrefs keys from SweetRunSettings, and Relaunch or
 * Application.LoadLevel restart the game so later steps read what was saved. Several tests set
 * static fields (PlayGamesPlatform.RefuseSignIn, SweetRunLogin.IsLogin, IS_MOBILE, the
 * SweetRunScoreResult flags) to reach branches directly.
 */
using System.Collections;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static SweetRunSettings;

public class FlowTests : GameTest
{
	static int Pref(string key) => PlayerPrefs.GetInt(key);
	static string Num(string name) => Get<NumText>(name).text;
	static float Alpha(string name) => Get<SpriteRenderer>(name).color.a;
	static string Text(string name) => Get<TextObject>(name).text;
	/// <summary>
	/// Index of the single active medal among the first three children of "Right"; Single throws if
	/// none or more than one is active.
	/// </summary>
	static int Medal => Enumerable.Range(0, 3).Single(i => Find("Right").transform.GetChild(i).gameObject.activeSelf);

	/// <summary>
	/// Four seconds cover the intro before the login panel is clicked; two more let the title
	/// appear.
	/// </summary>
	static void Title(string login) => Start("wait 4", "click " + login, "wait 2");

	static void ToResult(string login)
	{
		Title(login);
		// A tap at y 100 is in the lower half, which the tutorial test shows is what starts the
		// run.
		Play("click Start", "wait 0.5", "tap 400 100");
		// Waits at most 3000 frames for the result screen; if it never appears, the later asserts
		// fail.
		for (int i = 0; i < 3000 && !Active("Result"); i++)
			Frames(1);
	}

	/// <summary>
	/// Medal 0 reads scoreMessage1_EN; the literal "\n" pairs in the table become real line breaks
	/// so they compare with the shown text.
	/// </summary>
	static string[] Messages(int medal) => ((IList)GameDB.GetTable("UI")["scoreMessage" + (medal + 1) + "_EN"]).Cast<string>().Select(m => m.Replace("\\n", "\n")).ToArray();

	[Fact]
	public void IntroFadesInLogoThenLoginAndReloadSkipsIt()
	{
		Start("wait 0.6");
		Assert.True(Active("Intro"));
		// At 0.6 seconds the logo is expected to be partway through fading in.
		Assert.InRange(Alpha("Logo"), 0.1f, 0.9f);
		Assert.False(Active("LoginPanel"));
		Play("wait 3.5");
		Assert.False(Active("Intro"));
		Assert.True(Active("LoginPanel"));
		// Reloading the scene is expected to skip the intro and go straight to the login panel.
		Application.LoadLevel(0);
		Frames(2);
		Assert.False(Active("Intro"));
		Assert.True(Active("LoginPanel"));
	}

	[Fact]
	public void PlayOfflineReachesTitleWhereEscapeQuits()
	{
		// Set to 1 first, so the 0 checked below shows that choosing offline clears it.
		PlayerPrefs.SetInt(PLAY_ONLINE, 1);
		Title("PlayOffline");
		Assert.True(Active("Title"));
		Assert.False(Active("LoginPanel"));
		Assert.Equal(0, Pref(PLAY_ONLINE));
		Play("key Escape");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PlayOnlineSignsInAndReachesTitle()
	{
		Title("PlayOnline");
		Assert.Contains("[play-games] sign-in succeeded", Printed());
		Assert.Equal(1, Pref(PLAY_ONLINE));
		Assert.True(Active("Title"));
		Assert.Equal(1f, Alpha("Leaderboard"));
	}

	[Fact]
	public void RefusedSignInReachesOfflineTitle()
	{
		PlayGamesPlatform.RefuseSignIn = true;
		PlayerPrefs.SetInt(PLAY_ONLINE, 1);
		Title("PlayOnline");
		Assert.Contains("[play-games] sign-in refused", Printed());
		Assert.Equal(0, Pref(PLAY_ONLINE));
		Assert.True(Active("Title"));
		// A refused sign-in leaves the leaderboard button at half alpha, against full alpha when
		// online.
		Assert.Equal(0.5f, Alpha("Leaderboard"));
	}

	[Fact]
	public void AutoLoginSwitchIsSavedAndSignsInOnNextStart()
	{
		Start("wait 4", "click AutoLogin", "wait 0.1");
		Assert.True(Active("on"));
		Assert.False(Active("off"));
		Play("click PlayOnline", "wait 1");
		Assert.Equal(1, Pref(AUTO_LOGIN));
		// The saved AUTO_LOGIN value is what lets the next start sign in and skip the login panel.
		Relaunch();
		Printed();
		Play("wait 4");
		Assert.Contains("[play-games] sign-in succeeded", Printed());
		Assert.False(Active("LoginPanel"));
		Assert.True(Active("Title"));
	}

	[Fact]
	public void StartLoginBranches()
	{
		// Even with AUTO_LOGIN saved, the first start is expected to show the login panel with the
		// switch on.
		PlayerPrefs.SetInt(AUTO_LOGIN, 1);
		Start("wait 4");
		Assert.True(Active("LoginPanel"));
		Assert.True(Active("on"));
		SweetRunLogin.IsLogin = true;
		Program.Start();
		Frames(2);
		Assert.False(Active("LoginPanel"));
		Assert.True(Active("Title"));
		SweetRunLogin.IsLogin = false;
		// Off mobile, the title is expected to show PlayOnGoogle instead of the online menu.
		IS_MOBILE = false;
		Program.Start();
		Frames(2);
		Assert.False(Active("LoginPanel"));
		Assert.False(Active("OnlineMenu"));
		Assert.True(Active("PlayOnGoogle"));
	}

	[Fact]
	public void TitleShowsSavedScoresMedalsMusicAndBanner()
	{
		PlayerPrefs.SetInt(HIGH_SCORE, 1234);
		PlayerPrefs.SetInt(MEDAL_HISTORY + 1, 3);
		PlayerPrefs.SetInt(MEDAL_HISTORY + 2, 12);
		Title("PlayOffline");
		Assert.Equal("1234", Num("HighScore"));
		Assert.Equal(new[] { "0", "3", "12" }, new[] { Num("MedalCount0"), Num("MedalCount1"), Num("MedalCount2") });
		// A medal with a count of 0 is shown at half alpha and counted ones at full.
		Assert.Equal(new[] { 0.5f, 1, 1 }, new[] { Alpha("Medal0"), Alpha("Medal1"), Alpha("Medal2") });
		Assert.Equal(0.5f, Alpha("Achievements"));
		string p = Printed();
		Assert.Contains("[audio] play BGM_intro", p);
		Assert.Contains("[ads] banner YOUR_BANNER_AD_UNIT_ID loaded", p);
	}

	[Fact]
	public void TitleButtonsOnline()
	{
		Title("PlayOnline");
		Play("click Leaderboard", "click Achievements", "click Home", "click PlayOnGoogle", "click Giftiz");
		string p = Printed();
		Assert.Contains("[play-games] ShowLeaderboardUI YOUR_LEADERBOARD_ID\n", p);
		Assert.Contains("[play-games] ShowAchievementsUI\n", p);
		Assert.Contains("[url] " + HOMEPAGE_URL, p);
		Assert.Contains("[url] " + PLAY_URL, p);
		Assert.Contains("[giftiz] button clicked", p);
		// Logging out clears PLAY_ONLINE and returns to the login panel.
		Play("click Logout", "wait 0.5");
		Assert.Contains("[play-games] SignOut", Printed());
		Assert.Equal(0, Pref(PLAY_ONLINE));
		Assert.True(Active("LoginPanel"));
		Assert.False(Active("Title"));
	}

	[Fact]
	public void TutorialStartsTheRunOnTheLowerHalf()
	{
		Title("PlayOffline");
		Play("click Start", "wait 0.5");
		Assert.True(Active("Tutorial"));
		Assert.False(Active("Title"));
		// A tap in the upper half (y 400) is expected to leave the tutorial in place.
		Play("tap 400 400", "wait 1.5");
		Assert.True(Active("Tutorial"));
		Assert.False(Active("GameRoot"));
		Play("tap 400 100", "wait 1.5");
		Assert.True(Active("GameRoot"));
		Assert.Null(Find("Tutorial"));
	}

	[Fact]
	public void EscapeInTutorialGoesBackToTitle()
	{
		Title("PlayOffline");
		Play("click Start", "wait 0.5", "key Escape", "wait 0.5");
		Assert.True(Active("Title"));
		Assert.False(Active("Tutorial"));
	}

	[Fact]
	public void PauseButtonTapAndFocusLoss()
	{
		StartRun();
		Printed();
		// Holding on the pause button at (770, 450) pauses; the obstacle position is read right
		// after to show the run stays frozen.
		Play("down 770 450", "wait 0.3", "up");
		Vector3 at = Find("Obstacles").transform.GetChild(0).position;
		Play("wait 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Active("PauseUI"));
		Assert.False(Active("PauseButton"));
		Assert.Equal(at, Find("Obstacles").transform.GetChild(0).position);
		Play("tap 400 300", "wait 0.2");
		Assert.NotEqual(0f, Time.timeScale);
		Assert.False(Active("PauseUI"));
		Assert.True(Active("PauseButton"));
		// The tap that resumes play is not expected to also make the character jump.
		Assert.DoesNotContain("Jump", Printed());
		Play("focus false");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Active("PauseUI"));
	}

	[Fact]
	public void ResultCountsUpKeepsHighScoreReportsAndTypesMessage()
	{
		// Every medal count starts at 5, so the one that becomes 6 shows which medal the run
		// earned.
		for (int i = 0; i < 3; i++)
			PlayerPrefs.SetInt(MEDAL_HISTORY + i, 5);
		ToResult("PlayOnline");
		// After 8 frames the score is still counting up, strictly between 0 and the final score.
		Frames(8);
		int score = utils.GetInt(GameDB.GetTable("game")["score"]);
		Assert.InRange(int.Parse(Text("ScoreText")), 1, score - 1);
		Frames(25);
		// Captured while the message is still being typed; it must be a proper prefix of the final
		// text.
		string typed = Text("Message");
		Play("wait 2");
		Hashtable ui = GameDB.GetTable("UI");
		// Scores above goodScore earn medal 2, above badScore medal 1, otherwise medal 0.
		int medal = score > utils.GetInt(ui["goodScore"]) ? 2 : score > utils.GetInt(ui["badScore"]) ? 1 : 0;
		Assert.Equal(score.ToString(), Text("ScoreText"));
		Assert.Equal(medal, Medal);
		Assert.Equal(Enumerable.Range(0, 3).Select(i => i == medal ? 6 : 5), Enumerable.Range(0, 3).Select(i => Pref(MEDAL_HISTORY + i)));
		Assert.Equal(score, Pref(HIGH_SCORE));
		Assert.Contains(Text("Message"), Messages(medal));
		Assert.StartsWith(typed, Text("Message"));
		Assert.InRange(typed.Length, 1, Text("Message").Length - 1);
		string p = Printed();
		Assert.Contains("[play-games] ReportScore " + score + " YOUR_LEADERBOARD_ID\n", p);
		Assert.Contains("[play-games] ReportProgress YOUR_ACHIEVEMENT_", p);
		Play("click tweet", "click facebook");
		p = Printed();
		// Tweeting is expected to report achievement 8 at 100.
		Assert.Contains("[play-games] ReportProgress YOUR_ACHIEVEMENT_8_ID 100\n", p);
		Assert.Contains("[url] https://twitter.com/intent/tweet?", p);
		Assert.Contains("[url] " + FB_URL, p);
		Play("click menu", "wait 3");
		Assert.True(Active("Title"));
		Assert.Equal(score.ToString(), Num("HighScore"));
		// After a relaunch the high score still shows, so it was read back from the saved prefs.
		Relaunch();
		Play("wait 4", "click PlayOffline", "wait 1");
		Assert.Equal(score.ToString(), Num("HighScore"));
	}

	[Fact]
	public void ResultRetryStartsANewRunAndEscapeGoesToTitle()
	{
		ToResult("PlayOffline");
		// Retry is expected to start a new run with the score shown as "0p".
		Play("wait 2", "click retry", "wait 1");
		Assert.True(Active("GameRoot"));
		Assert.False(Active("Title"));
		Assert.False(Active("Result"));
		Assert.Equal("0p", Num("Score"));
		for (int i = 0; i < 3000 && !Active("Result"); i++)
			Frames(1);
		Play("key Escape", "wait 0.5");
		Assert.True(Active("Title"));
		Assert.False(Active("Result"));
	}

	[Fact]
	public void ResultMedalThresholdsAchievementsAndHighScore()
	{
		Title("PlayOnline");
		int best = 0;
		// Each case gives the score, the two run flags, the expected medal and the digits of the
		// achievements expected to be reported; 100 giving medal 0, 101 and 300 medal 1 and 301
		// medal 2 match the rule in the previous test with badScore 100 and goodScore 300.
		foreach (var (score, stomp, candy, medal, ach) in new[] {
			(49, false, true, 0, "1"), (301, false, false, 2, "367"), (100, true, true, 0, "4"),
			(101, false, true, 1, "25"), (300, true, true, 1, "24") }) {
			// Program.Start resets the scene, and the result screen is then activated directly
			// with the chosen score and flags, without playing a run.
			Program.Start();
			Printed();
			SweetRunScoreResult.IsStompRed = stomp;
			SweetRunScoreResult.IsEatCandy = candy;
			GameDB.GetTable("game")["score"] = score;
			Find("Result").SetActive(true);
			Play("wait 2");
			best = Mathf.Max(best, score);
			string p = Printed();
			Assert.Equal(medal, Medal);
			Assert.Equal(best, Pref(HIGH_SCORE));
			Assert.Contains(Text("Message"), Messages(medal));
			// Each achievement 1 to 8 must appear in the output exactly when its digit is in ach.
			for (char a = '1'; a <= '8'; a++)
				Assert.True(ach.Contains(a) == p.Contains("YOUR_ACHIEVEMENT_" + a + "_ID"), score + ": achievement " + a);
		}
		// Medals 0, 2, 0, 1 and 1 were earned across the cases, giving counts of 2, 2 and 1.
		Assert.Equal(new[] { 2, 2, 1 }, Enumerable.Range(0, 3).Select(i => Pref(MEDAL_HISTORY + i)));
	}
}
