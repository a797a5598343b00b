using System;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine stand-in and the game's static state afresh, with its saved
/// settings in a temp folder, and reads what the game printed.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.SetScreen(800, 480);
		Host.PersistentDataPath = folder;
		NewProcess();
		Console.SetOut(output);
	}

	/// <summary>Starts the program again: saved settings read back from their file, the game's statics afresh.</summary>
	protected static void Relaunch()
	{
		Host.PersistentDataPath = Host.PersistentDataPath;
		NewProcess();
		Program.Start();
	}

	static void NewProcess()
	{
		Host.Reset();
		typeof(IntroScreen).GetField("IsShow", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		SweetRunLogin.IsLogin = false;
		SweetRunTitle.IsTitleScreen = true;
		StartRunTutorial.IsShowTutorial = true;
		StartRunTutorial.MusicTimer = 0;
		ButtonObject.ActiveLayer = 1;
		PauseRun.IsPauseBtnDown = false;
		SweetRunSettings.IsLifeBonus = false;
		SweetRunSettings.IS_MOBILE = true;
		SweetRunScoreResult.IsStompRed = SweetRunScoreResult.IsEatCandy = false;
		GiftizBinding.giftizButtonState = GiftizBinding.GiftizButtonState.Idle;
		PlayGamesPlatform.RefuseSignIn = false;
		PlayGamesPlatform.Instance.localUser.Authenticate(null);
		PlayGamesPlatform.Instance.SignOut();
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		Host.Reset();
		Console.SetOut(console);
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	/// <summary>What the game printed since the last call.</summary>
	protected string Printed()
	{
		string s = output.ToString();
		output.GetStringBuilder().Clear();
		return s;
	}

	/// <summary>Starts the example's scene and runs its commands.</summary>
	protected static void Start(params string[] commands)
	{
		Program.Start();
		Play(commands);
	}

	protected static void Play(params string[] commands)
	{
		foreach (string c in commands)
			Program.Run(c);
	}

	/// <summary>Plays from the start to the run: offline login, Start, the tutorial's tap.</summary>
	protected static void StartRun()
	{
		Start("wait 4", "click PlayOffline", "wait 2", "click Start", "wait 0.5", "tap 400 100", "wait 1.5");
	}

	/// <summary>Donates at the title: the test's own call completes the purchase in the billing stand-in.</summary>
	protected void Donate()
	{
		Start("wait 4", "click PlayOffline", "wait 2");
		OpenIABEventManager.CompletePurchaseForTest("sweetsrun.donation1");
		Printed();
	}

	protected static GameObject Find(string name) => Scene.Find(name);

	protected static T Get<T>(string name) where T : Component => Scene.Find(name).GetComponent<T>();

	protected static bool Active(string name) => Scene.Find(name)?.activeInHierarchy == true;

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Host.Frame();
	}
}
