using System.Collections;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
	/// <summary>
	/// Sound sources sit on objects named by their sound key.
	/// </summary>
	static AudioSource Src(string key) => Get<AudioSource>(key);

	[Fact]
	public void SoundPlaysStopsFadesMutesAndWarns()
	{
		Start();
		GameObject cam = Camera.main.gameObject;
		cam.SendMessage("PlaySound", "Jump 1");
		Assert.True(Src("Jump 1").isPlaying);
		cam.SendMessage("StopSound", "Jump 1");
		Assert.False(Src("Jump 1").isPlaying);
		// After 40 frames of menu music a cross-fade to the fail music leaves both between 0.2 and
		// 0.45 after 20 frames; 21 frames later the menu music is stopped at 0 and the fail music
		// plays at 0.675.
		cam.SendMessage("CrossFadeMusic", "BGM_menu");
		Frames(40);
		cam.SendMessage("CrossFadeMusic", "BGM_fail");
		Frames(20);
		Assert.InRange(Src("BGM_menu").volume, 0.2f, 0.45f);
		Assert.InRange(Src("BGM_fail").volume, 0.2f, 0.45f);
		Frames(21);
		Assert.False(Src("BGM_menu").isPlaying);
		Assert.Equal(0f, Src("BGM_menu").volume, 4);
		Assert.True(Src("BGM_fail").isPlaying);
		Assert.Equal(0.675f, Src("BGM_fail").volume, 4);
		// FadeSound takes the key followed by three numbers as strings; 7 frames later Bump is at
		// 0.48.
		cam.SendMessage("FadeSound", new[] { "Bump", "0", "1", "2" });
		Frames(7);
		Assert.Equal(0.48f, Src("Bump").volume, 4);
		// Muting is checked by position: sources move to (5000, 5000, 5000) and return to the
		// origin when unmuted.
		cam.SendMessage("MuteSound", true);
		Assert.Equal(new Vector3(5000, 5000, 5000), Src("Rush").transform.localPosition);
		cam.SendMessage("MuteSound", false);
		Assert.Equal(Vector3.zero, Src("Rush").transform.localPosition);
		cam.SendMessage("SetPlayTime", new Hashtable { ["key"] = "BGM_fail", ["time"] = 12.5f });
		Assert.Equal(12.5f, Src("BGM_fail").time);
		// Clears earlier output so the check sees only the warning for the unknown key.
		Printed();
		cam.SendMessage("PlaySound", "Nope");
		Assert.Contains("No Sound : Nope", Printed());
	}

	[Fact]
	public void SoundVolumesFollowPrefsClampedAtZeroAndTheVoiceIsTracked()
	{
		// The prefs are set before the library is added so its setup reads them: with main 2, bg
		// -1 gives music 0, sf 4 gives 0.8 and voice 1 gives 0.2.
		PlayerPrefs.SetInt("mainVolume", 2);
		PlayerPrefs.SetInt("bgVolume", -1);
		PlayerPrefs.SetInt("sfVolume", 4);
		PlayerPrefs.SetInt("voiceVolume", 1);
		GameObject go = new GameObject("Sound");
		AudioSource music = Child(go, "Song"), fx = Child(go, "Hit"), voice = Child(go, "vc_hi"), voice2 = Child(go, "vc_yo");
		music.loop = true;
		SoundLibrary lib = go.AddComponent<SoundLibrary>();
		Assert.Equal(new[] { 0f, 0.8f, 0.2f }, new[] { music.volume, fx.volume, voice.volume });
		// A negative main volume zeros all three; main 1 with bg 3 then gives music 0.225.
		PlayerPrefs.SetInt("bgVolume", 3);
		PlayerPrefs.SetInt("mainVolume", -5);
		lib.UpdateVolume();
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { music.volume, fx.volume, voice.volume });
		PlayerPrefs.SetInt("mainVolume", 1);
		lib.UpdateVolume();
		Assert.Equal(0.225f, music.volume, 4);
		// With two voice clips started, the library still reports a voice playing, and
		// StopCurrentVoice stops the later one.
		lib.PlaySound("vc_hi");
		lib.PlaySound("vc_yo");
		Assert.True(lib.IsVoicePlaying());
		lib.StopCurrentVoice();
		Assert.False(voice2.isPlaying);
		Assert.False(lib.IsVoicePlaying());
	}

	static AudioSource Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<AudioSource>();
	}

	[Fact]
	public void AdsShowBannerInterstitialAndAdBuddizAndGoWithTheLevel()
	{
		// Reaching the title loads a bottom banner and shows an AdBuddiz ad; the "Game" object
		// answers banner and interstitial messages.
		Start("wait 4", "click PlayOffline", "wait 1");
		string title = Printed();
		Assert.Contains("[ads] banner YOUR_BANNER_AD_UNIT_ID loaded at Bottom", title);
		Assert.Contains("[adbuddiz] ShowAd", title);
		GameObject root = Find("Game");
		root.SendMessage("DestroyBanner");
		Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID destroyed", Printed());
		root.SendMessage("DisplayBanner");
		root.SendMessage("DisplayFullAd");
		Assert.Contains("[ads] interstitial YOUR_FULLSCREEN_AD_UNIT_ID loaded", Printed());
		Assert.True(root.GetComponent<DisplayAds>().interstitial.IsLoaded());
		// Reloading the level and stepping one frame destroys both the banner and the
		// interstitial.
		Application.LoadLevel(0);
		Host.Frame();
		string gone = Printed();
		Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID destroyed", gone);
		Assert.Contains("interstitial YOUR_FULLSCREEN_AD_UNIT_ID destroyed", gone);
	}

	[Fact]
	public void DonateIsRefusedUnpaidAndACompletedPurchaseRemovesAdsAndGivesTheHeart()
	{
		// The PlayerPrefs key where a completed donation is stored as 1.
		const string flag = "SweetRun.Donate.52941946904640529479";
		Start("wait 4", "click PlayOffline", "wait 2");
		Printed();
		// Clicking Donate alone is refused, leaves the flag at 0 and destroys no ads.
		Play("click Donate");
		string refused = Printed();
		Assert.Contains("purchaseProduct sweetsrun.donation1: refused", refused);
		Assert.DoesNotContain("destroyed", refused);
		Assert.Equal(0, PlayerPrefs.GetInt(flag));
		// Completing the purchase sets the flag, shows donate_OK, disables the button and destroys
		// the banner; the run then shows the heart.
		OpenIABEventManager.CompletePurchaseForTest("sweetsrun.donation1");
		Assert.Equal(1, PlayerPrefs.GetInt(flag));
		Assert.Equal("donate_OK", Get<SpriteRenderer>("Donate").sprite.name);
		Assert.False(Get<ButtonObject>("Donate").enabled);
		Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID destroyed", Printed());
		Play("click Start", "wait 0.5", "tap 400 100", "wait 1.5");
		Assert.True(Active("HeartUI"));
		// After a reload the title keeps donate_OK and prints no ad lines at all.
		Application.LoadLevel(0);
		Play("wait 1");
		Assert.True(Active("Title"));
		Assert.Equal("donate_OK", Get<SpriteRenderer>("Donate").sprite.name);
		Assert.DoesNotContain("[ads", Printed());
	}

	[Fact]
	public void GameDataComesFromTheFileOrTheDataEditorKey()
	{
		Start();
		// Numbers come back as long, so -90L is compared, not -90.
		Assert.Equal(-90L, GameDB.GetTable("runner")["posx"]);
		Hashtable made = GameDB.GetTable("nothing");
		// An unknown table is created on first request and the same instance is returned
		// afterwards.
		Assert.Same(made, GameDB.GetTable("nothing"));
		GameObject editor = new GameObject("Editor");
		editor.AddComponent<DataEditor>();
		// Data pushed through UpdateTable takes effect after a reload; ClearEditor and another
		// reload restore the value from the file.
		editor.SendMessage("UpdateTable", "{\"runner\":{\"posx\":5}}");
		Application.LoadLevel(0);
		Host.Frame();
		Assert.Equal(5L, GameDB.GetTable("runner")["posx"]);
		editor = new GameObject("Editor");
		editor.AddComponent<DataEditor>();
		editor.SendMessage("ClearEditor");
		Application.LoadLevel(0);
		Host.Frame();
		Assert.Equal(-90L, GameDB.GetTable("runner")["posx"]);
	}

	[Fact]
	public void SaveHidesDataInAScreenshotPngAndRefusesChanges()
	{
		SaveSystem save = new GameObject("Save").AddComponent<SaveSystem>();
		string path = save.GetSaveFilePath("slot");
		Assert.Equal(Application.persistentDataPath + "/save/slot.data", path);
		// Before OnEnterSave and a frame there is no screenshot, and saving or loading returns
		// null.
		Assert.Null(save.SaveToFile(path, "x"));
		Assert.Null(save.LoadFromFile(path));
		save.SendMessage("OnEnterSave");
		Assert.Null(save.GetScreenshot());
		Host.Frame();
		Assert.Equal(800, save.GetScreenshot().width);
		// 600 characters plus non-ASCII text round-trip through the saved image.
		string data = new string('#', 600) + "Süß";
		Assert.NotNull(save.SaveToFile(path, data));
		Texture2D tex = save.LoadFromFile(path);
		Assert.Equal(data, save.LoadDataFromTexture(tex)["data"]);
		Color32 c = tex.GetPixel(20, 0);
		// Flipping one low bit, blue at (20, 0) or red at (6, 0), makes loading return null, as
		// does a plain white 4×4 texture.
		c.b ^= 1;
		tex.SetPixel(20, 0, c);
		Assert.Null(save.LoadDataFromTexture(tex));
		tex = save.LoadFromFile(path);
		c = tex.GetPixel(6, 0);
		c.r ^= 1;
		tex.SetPixel(6, 0, c);
		Assert.Null(save.LoadDataFromTexture(tex));
		tex = new Texture2D(4, 4);
		for (int i = 0; i < 16; i++)
			tex.SetPixel(i % 4, i / 4, Color.white);
		Assert.Null(save.LoadDataFromTexture(tex));
	}

	[Fact]
	public void AchievementsSplitAtTheLastCommaAndIncrementNeedsPlayGames()
	{
		GameObject go = new GameObject("Reports");
		go.AddComponent<ReportAchievements>();
		// Before Play Games is activated, incrementing prints an InvalidCastException and
		// ClearAchievement still logs its split arguments.
		go.SendMessage("IncrementAchievement", "a,b,3");
		go.SendMessage("ClearAchievement", "a,b,12.5");
		string offline = Printed();
		Assert.Contains("InvalidCastException", offline);
		Assert.Contains("ClearAchievement >>> a,b :: 12.5", offline);
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(null);
		go.SendMessage("IncrementAchievement", "a,b,3");
		go.SendMessage("IncrementAchievement", "c");
		go.SendMessage("ClearAchievement", "a,b,12.5");
		go.SendMessage("ClearAchievement", "d");
		go.SendMessage("ReportHighScore", "120");
		string online = Printed();
		// The id is cut at the last comma, so "a,b,3" reports id "a,b" with 3; with no comma,
		// incrementing uses 1 and clearing reports 100.
		Assert.Contains("[play-games] IncrementAchievement a,b 3\n", online);
		Assert.Contains("[play-games] IncrementAchievement c 1\n", online);
		Assert.Contains("[play-games] ReportProgress a,b 12.5\n", online);
		Assert.Contains("[play-games] ReportProgress d 100\n", online);
		Assert.Contains("[play-games] ReportScore 120 YOUR_LEADERBOARD_ID\n", online);
	}

	[Fact]
	public void UtilsConvertAnyNumberAndDefaultTheRest()
	{
		Assert.Equal(3f, utils.GetFloat((byte)3));
		Assert.Equal(2.5f, utils.GetFloat(2.5m));
		Assert.Equal(-1.5f, utils.GetFloat(" -1.5e0 "));
		Assert.Equal(7, utils.GetInt(7L));
		// Numeric strings are parsed and truncated to int, so "3.7" gives 3; null, non-numeric
		// text, chars and bools fall back to the default.
		Assert.Equal(3, utils.GetInt("3.7"));
		Assert.Equal(4, utils.GetInt(null, 4));
		Assert.Equal(4f, utils.GetFloat("abc", 4));
		Assert.Equal(4f, utils.GetFloat('A', 4));
		Assert.Equal(4f, utils.GetFloat(true, 4));
		Assert.True(utils.GetBool(2.0));
		// "0" reads as false even with a default of true, while an unrecognised object returns the
		// default.
		Assert.False(utils.GetBool("0", true));
		Assert.True(utils.GetBool(new object(), true));
		Assert.Empty(utils.GetList(null));
		Assert.Empty(utils.GetTable("x"));
		// Lerp does not clamp t: 1.5 gives 15 and -0.5 gives -5.
		Assert.Equal(15f, utils.Lerp(0, 10, 1.5f));
		Assert.Equal(-5f, utils.Lerp(0, 10, -0.5f));
	}
}
