/*
 * Drives whole runs through the game's command interpreter and frame stepping, then checks runner
 * state, played sounds, GameDB tables and scene objects. Each test begins with StartRun from the
 * base class and often sets runner values such as IsInvincible or sugarRushNum before stepping. T
 * fetches a GameDB table, G reads a float from the game table, N counts sound plays in the printed
 * output, F reads private fields, and Until steps frames until a condition holds.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	/// <summary>
	/// Holds every printed line since the first N call; Printed() empties the base buffer, so
	/// without this each N call would lose earlier plays and counts would not be cumulative.
	/// </summary>
	string log = "";
	static Hashtable T(string n) => GameDB.GetTable(n);
	static Runner R => Get<Runner>("Runner");
	static string State => Get<SpriteAnimController>("Runner").GetState();
	static float G(string k) => utils.GetFloat(T("game")[k]);
	/// <summary>
	/// The separator includes the newline, so "play Jump 1\n" does not match inside "play Jump
	/// 1_1\n"; a log with one of each splits into 2 pieces on "play Jump 1\n", giving 1.
	/// </summary>
	int N(string sound) => (log += Printed()).Split("play " + sound + "\n").Length - 1;
	/// <summary>
	/// Looks only at non-public instance fields; a wrong name makes GetField return null and
	/// GetValue then throws.
	/// </summary>
	static object F(object o, string n) => o.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

	static void Until(Func<bool> f)
	{
		// Steps one frame at a time for at most 900 frames, and the assert afterwards turns a
		// condition that never comes true into a failure instead of a hang.
		for (int i = 0; i < 900 && !f(); i++)
			Frames(1);
		Assert.True(f());
	}

	[Fact]
	public void TapJumpsTwiceDragSlides()
	{
		StartRun();
		R.IsInvincible = true;
		Play("tap 400 100", "wait 0.2");
		Assert.Equal("Jump", State);
		Assert.True(R.transform.localPosition.y > 5);
		// The third tap comes during the second jump, and each jump sound is still counted once,
		// so it starts no further jump.
		Play("tap 400 100", "wait 0.1", "tap 400 100");
		Assert.Equal(1, N("Jump 1"));
		Assert.Equal(1, N("Jump 1_1"));
		// Landing plays Jump 2; Land still shows 0.1 s later but has given way to Run by 0.3 s.
		Until(() => State != "Jump");
		Assert.Equal("Land", State);
		Assert.Equal(1, N("Jump 2"));
		Play("wait 0.1");
		Assert.Equal("Land", State);
		Play("wait 0.2");
		Assert.Equal("Run", State);
		// A horizontal drag slides: the collider height drops from 20 to 4 and is back at 20 with
		// Run after 0.6 s.
		Play("down 400 100", "move 450 100", "up");
		Assert.Equal("Slide", State);
		BoxCollider box = Get<BoxCollider>("Runner");
		Assert.Equal(4, box.size.y);
		Play("wait 0.6");
		Assert.Equal(20, box.size.y);
		Assert.Equal("Run", State);
	}

	[Fact]
	public void ATimedTapClearsAnObstacle()
	{
		StartRun();
		T("runner")["sugarRushNum"] = 99;
		Until(() => Find("ob_box(Clone)(1-0)") != null);
		Transform ob = Find("ob_box(Clone)(1-0)").transform;
		// The tap comes once the box has scrolled past x -40; after it passes -110 the runner is
		// not falling and points were scored.
		Until(() => ob.localPosition.x < -40);
		Play("tap 400 100");
		Until(() => ob.localPosition.x < -110);
		Assert.False(utils.GetBool(T("runner")["_isFalling"]));
		Assert.True(G("score") > 0);
	}

	[Fact]
	public void StageSpawnsAdvancesAndSpeedsUp()
	{
		StartRun();
		R.IsInvincible = true;
		T("runner")["sugarRushNum"] = 99;
		Hashtable ob = T("obstacles");
		// Candy clones are parented under the Obstacles object.
		Assert.Equal("Obstacles", Find("Candy(Clone)(1-0)").transform.parent.name);
		Assert.Equal(0, ob["currentLevelPattern"]);
		Until(() => Find("ob_box(Clone)(1-0)") != null);
		// The level pattern moving from 0 to 1 shows the SpeedUp banner, yet speed stays 1 until
		// the first points, which set it to 1.025.
		Until(() => 1.Equals(ob["currentLevelPattern"]));
		Assert.True(Active("SpeedUp"));
		Assert.Equal("banner_speedup", Get<SpriteRenderer>("SpeedUp").sprite.name);
		Assert.Equal(1, G("speed"));
		Until(() => G("score") > 0);
		Assert.Equal(1.025f, G("speed"));
		// A speed set by hand to 1.2 is still 1.2 after scoring passes 20.
		T("game")["speed"] = 1.2f;
		Until(() => G("score") > 20);
		Assert.Equal(1.2f, G("speed"));
	}

	[Fact]
	public void ScoreAndHud()
	{
		StartRun();
		Until(() => G("score") > 0);
		int pts = (int)G("score");
		// The first points are 10 × (1 + candy), rounded; for example candy 0.5 gives 15.
		Assert.Equal(Mathf.RoundToInt(10 * (1 + G("candy"))), pts);
		GameObject add = Find("AddPoints(Clone)");
		Assert.Equal(pts + "", add.GetComponent<NumText>().text);
		// The floating AddPoints label shows that value and rises on the next frame.
		float y = add.transform.position.y;
		Frames(1);
		Assert.True(add.transform.position.y > y);
		Assert.Equal(pts + "p", Get<NumText>("Score").text);
		Assert.Equal(G("candy") + "", Get<RunScore>("HUD").candyText.text);
		Until(() => 1.Equals(T("obstacles")["currentLevelPattern"]));
		// Level text shows the pattern index plus one.
		Assert.Equal("2", Get<NumText>("Level").text);
	}

	[Fact]
	public void CandyFillsMeterAndSugarRush()
	{
		StartRun();
		// The first sugar step arrives with candy at 0.2 and only the Sugar0 icon lit.
		Until(() => G("sugar") == 1);
		Assert.Equal(0.2f, G("candy"));
		Assert.True(Active("Sugar0"));
		Assert.False(Active("Sugar1"));
		Until(() => G("sugar") == 3);
		Assert.True(Active("Sugar2"));
		// From candy 2.9, entering rush leaves candy at 3, sugar at 0, time scale 2, one Rush
		// sound and the trail shown.
		T("game")["candy"] = 2.9f;
		Until(() => T("game")["rushMode"] != null);
		Assert.Equal(3, G("candy"));
		Assert.Equal(0, G("sugar"));
		Assert.Equal(2, Time.timeScale);
		Assert.Equal(1, N("Rush"));
		Assert.True(Active("Trail"));
		Frames(1);
		Assert.True(Get<SweetRunSugar>("Sugar").rush.activeSelf);
		Until(() => N("Bump") == 1);
		GameObject bump = Find("bump");
		Frames(3);
		// The bumped obstacle rises above y 10 within three frames.
		Assert.True(bump.transform.localPosition.y > 10);
		T("game")["sugar"] = 2;
		float c = 0;
		// c keeps the candy value from the frame before the pass sound; ending rush then leaves
		// the runner invincible and takes 0.1 off candy, and time scale and trail return one frame
		// later.
		Until(() => { if (N("Candy pass 1") > 0) return true; c = G("candy"); return false; });
		Assert.Null(T("game")["rushMode"]);
		Assert.True(R.IsInvincible);
		Assert.Equal(c - 0.1f, G("candy"));
		Assert.Equal(0, G("sugar"));
		Frames(1);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("Trail"));
	}

	[Fact]
	public void HeartAbsorbsAHitThenTheRunnerFalls()
	{
		// Donating first gives the run a heart: the first hit swaps the heart sprite to
		// destroyState and the runner keeps running, and the second hit makes it fall.
		Donate();
		StartRun();
		T("runner")["sugarRushNum"] = 99;
		Assert.True(Active("HeartUI"));
		Until(() => N("Hit 1 echo") == 1);
		Assert.Same(Get<SweetRunHeart>("Player").destroyState, Get<SpriteRenderer>("HeartUI").sprite);
		Frames(1);
		Assert.Equal("Run", State);
		Until(() => N("Hit 1 echo") == 2);
		Frames(2);
		Assert.Equal("Fall", State);
		// While falling, Fall is the only enabled SpriteAnimation on the runner.
		Assert.Equal(new[] { "Fall" }, R.GetComponentsInChildren<SpriteAnimation>().Where(a => a.enabled).Select(a => a.AnimName));
		Assert.True(Active("GameRoot"));
		Until(() => Active("Result"));
		Assert.False(Active("GameRoot"));
	}

	[Fact]
	public void GirlIsStomped()
	{
		StartRun();
		R.IsInvincible = true;
		T("runner")["sugarRushNum"] = 99;
		// Pattern 1 brings the girl clone; tapping once she is past x -72 stomps her, plays Stomp
		// 1 and keeps the runner in Jump.
		T("obstacles")["currentPattern"] = 1;
		GameObject girl = null;
		Until(() => (girl = Find("girl(Clone)(2-1)")) != null && girl.transform.localPosition.x < -72);
		Play("tap 400 100");
		Until(() => N("Stomp 1") == 1);
		Assert.True(SweetRunScoreResult.IsStompRed);
		Assert.True(girl.GetComponent<SpriteAnimation>().enabled);
		Assert.Equal("Jump", State);
		Frames(1);
		Assert.Equal("girl_0", girl.GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void AddScoreModifiers()
	{
		StartRun();
		// Sets candy and speed, calls AddScore directly and returns the score change.
		int Add(int difficulty, float candy, float speed)
		{
			int s = (int)G("score");
			T("game")["candy"] = candy;
			T("game")["speed"] = speed;
			Get<RunScore>("HUD").AddScore(difficulty);
			return (int)G("score") - s;
		}
		// With candy 0: difficulty 0 or 1 gives 10, 3 gives 20, 4 gives 30, and speed 2 makes
		// difficulty 1 give 40; candy 1 with difficulty 2 gives 25.
		Assert.Equal(10, Add(0, 0, 0.5f));
		Assert.Equal(10, Add(1, 0, 1));
		Assert.Equal(20, Add(3, 0, 1));
		Assert.Equal(30, Add(4, 0, 1));
		Assert.Equal(40, Add(1, 0, 2));
		Assert.Equal(25, Add(2, 1, 1));
	}

	[Fact]
	public void StagePatternRules()
	{
		StartRun();
		GameObject st = Find("Obstacles");
		SweetRunStage stage = st.GetComponent<SweetRunStage>();
		Hashtable ob = T("obstacles");
		for (int i = 1; i < 4; i++) {
			st.SendMessage("SetupNextPattern");
			// Each call advances the level pattern, capped at 2; after three calls numRequire is 6
			// and nextSpeed 1.4.
			Assert.Equal(Math.Min(i, 2), ob["currentLevelPattern"]);
		}
		Assert.Equal(6, F(stage, "numRequire"));
		Assert.Equal(1.4f, F(stage, "nextSpeed"));
		// A single level-up entry whose level list holds 9 leaves difficulty at 2; the list is
		// held by reference, so setting its entry to 1 makes the next call set difficulty 1.
		ArrayList level = new ArrayList { 9 };
		ob["levelUpPattern"] = new ArrayList { new Hashtable { ["level"] = level } };
		ob["difficulty"] = 2;
		st.SendMessage("SetupNextPattern");
		Assert.Equal(2, ob["difficulty"]);
		level[0] = 1;
		st.SendMessage("SetupNextPattern");
		Assert.Equal(1, ob["difficulty"]);
		ob["scrollSpeed"] = 50;
		T("game")["speed"] = 1;
		// The message takes comma-separated numbers; "0.5,1" at scroll speed 50 and speed 1 gives
		// nextObs 1 and obsType 1.
		st.SendMessage("PrepareNextObstacle", "0.5,1");
		Assert.Equal(1f, F(stage, "nextObs"));
		Assert.Equal(1, F(stage, "obsType"));
		T("game")["speed"] = 4;
		// At speed 4, "0.5,0,35" gives nextCandy 0.5 and candyPos 35.
		st.SendMessage("PrepareNextCandy", "0.5,0,35");
		Assert.Equal(0.5f, F(stage, "nextCandy"));
		Assert.Equal(35f, F(stage, "candyPos"));
	}

	[Fact]
	public void RunnerTriggerBranches()
	{
		StartRun();
		Runner r = R;
		Transform stage = Find("Obstacles").transform;
		GameObject Hit(string name, Transform parent)
		{
			GameObject g = new GameObject(name);
			g.transform.parent = parent;
			r.SendMessage("OnTriggerEnter", g.AddComponent<BoxCollider>());
			return g;
		}
		r.IsInvincible = true;
		// When invincible, the obstacle stays active but its collider is switched off.
		GameObject o = Hit("ob", stage);
		Assert.True(o.activeSelf);
		Assert.False(o.collider.enabled);
		r.IsInvincible = false;
		r.rushModeTimer = 1;
		// With a running rush timer the obstacle is renamed bump and plays Bump.
		o = Hit("ob", stage);
		Assert.Equal("bump", o.name);
		Assert.True(o.activeSelf);
		Assert.Equal(1, N("Bump"));
		r.rushModeTimer = 0;
		SweetRunSettings.IsLifeBonus = true;
		// A life bonus is used up by the hit, which plays the hit sound and leaves the runner
		// invincible.
		Hit("ob", stage);
		Assert.False(SweetRunSettings.IsLifeBonus);
		Assert.True(r.IsInvincible);
		Assert.Equal(1, N("Hit 1 echo"));
		r.IsInvincible = false;
		GameObject group = new GameObject("group");
		group.transform.parent = stage;
		// An obstacle inside a group under the stage deactivates the whole group and starts the
		// fall.
		Hit("ob", group.transform);
		Assert.False(group.activeSelf);
		Assert.Equal(2, N("Hit 1 echo"));
		Assert.True(utils.GetBool(T("runner")["_isFalling"]));
		// Further hits during the fall play no hit sound, and Fall shows after one frame.
		Hit("ob", stage);
		Assert.Equal(2, N("Hit 1 echo"));
		Frames(1);
		Assert.Equal("Fall", State);
	}
}
