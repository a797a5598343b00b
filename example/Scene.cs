/*
 * Builds the game's whole object tree in code and wires each component's fields to the objects it
 * drives. The tree has a camera carrying every audio source, a drifting background, and a Game
 * root holding the prefabs and the intro, login, title, tutorial, run and result screens. Build is
 * the entry point, and the private helpers each make one kind of object, from a bare positioned
 * object up to buttons, number texts, labels and trigger boxes. Roots are created inactive and
 * switched on only after their fields are filled, so under Unity's rules their components wake
 * into a finished tree.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's one scene in code: the objects, the game's components on them and their
/// fields, as the scripts' messages need them. Application.LoadLevel runs it again.
/// The screen is 800x480 and one world unit is one pixel, origin at the centre; the run itself
/// (runner and stage) is three times larger, in the units the data tables are written in.
/// </summary>
public static class Scene
{
	public static void Build()
	{
		// Made inactive so the components added below wake only once every audio source child
		// exists.
		GameObject cam = Make("Main Camera", null, 0, 0, false);
		cam.tag = "MainCamera";
		// Half the 480-pixel screen height, so one world unit is one pixel.
		cam.AddComponent<Camera>().orthographicSize = 240;
		// Music gets one looping AudioSource per key, each on a child object named by that key.
		foreach (string key in new[] { "BGM_intro", "BGM_menu", "BGM_menu2", "BGM_sweetrun", "BGM_great", "BGM_average", "BGM_fail" })
			Make(key, cam).AddComponent<AudioSource>().loop = true;
		// Sound effects are made the same way but do not loop.
		foreach (string key in new[] { "Levelup 1", "Speedup 1", "Rush", "Jump 1", "Jump 1_1", "Jump 2", "Stomp 1", "Slide 1",
			"Hit 1 echo", "Hit 2", "Candy Eat 1", "Candy pass 1", "Bump" })
			Make(key, cam).AddComponent<AudioSource>();
		cam.AddComponent<SoundLibrary>();
		cam.AddComponent<ShakeObject>();
		cam.SetActive(true);

		GameObject background = Make("Background", null, 0, 0, false);
		Drifter("Cloud", background, "sky", 150, -25);
		Drifter("Hill", background, "hill", -120, -60);
		UpDown balloon = Art("Balloon", background, 250, 60, 40, 60).gameObject.AddComponent<UpDown>();
		balloon.scale = 10;
		ScaleUpDown sun = Art("Sun", background, -280, 160, 80, 80).gameObject.AddComponent<ScaleUpDown>();
		sun.minScale = 0.9f;
		sun.maxScale = 1.1f;
		sun.speed = 0.5f;
		background.SetActive(true);

		// Stays inactive until the end of Build, so nothing under it wakes before every
		// cross-reference is set.
		GameObject root = Make("Game", null, 0, 0, false);
		root.AddComponent<GameDB>();
		DisplayAds ads = root.AddComponent<DisplayAds>();
		root.AddComponent<ReportAchievements>();

		// Prefabs, cloned by the stage and the score.
		GameObject prefabs = Make("Prefabs", root, 0, 0, false);
		// The colliders sit on the ground line: the box's centre at 5 with height 10 spans 0 to
		// 10, and the girl's centre at 8 with height 16 spans 0 to 16, in the stage's units.
		GameObject box = Obstacle("ob_box", prefabs, 0, new Vector3(0, 5, 0), new Vector3(10, 10, 1));
		// The bar keeps a centred collider but is raised 20 stage units (60 pixels once the
		// stage's scale of 3 applies), so its box spans 15 to 25.
		GameObject bar = Obstacle("ob_bar", prefabs, 20, Vector3.zero, new Vector3(10, 10, 1));
		GameObject girl = Obstacle("girl", prefabs, 0, new Vector3(0, 8, 0), new Vector3(10, 16, 1));
		SpriteAnimation stomped = girl.AddComponent<SpriteAnimation>();
		stomped.AnimName = "Stomp";
		stomped.animData = new[] { "0:0.1", "1:0.1" };
		stomped.sprites = new[] { Blank("girl_0", 10, 16), Blank("girl_1", 10, 16) };
		// Added disabled, so the animation does not run on its own.
		stomped.enabled = false;
		GameObject candy = Obstacle("Candy", prefabs, 0, Vector3.zero, new Vector3(8, 8, 1));
		NumText addPoints = Text("AddPoints", prefabs, 0, 0, 4, NumText.ALIGN_FONT.CENTER);
		addPoints.gameObject.SetActive(false);

		// Intro and login.
		GameObject intro = Make("Intro", root);
		IntroScreen introScreen = intro.AddComponent<IntroScreen>();
		introScreen.logoBG = Art("LogoBG", intro, 0, 0, 800, 480);
		introScreen.logo = Art("Logo", intro, 0, 0, 300, 150);
		// The logo starts fully transparent.
		introScreen.logo.color = new Color(1, 1, 1, 0);
		introScreen.ads = ads;

		GameObject login = Make("Login", root);
		SweetRunLogin sweetRunLogin = login.AddComponent<SweetRunLogin>();
		sweetRunLogin.enabled = false;
		GameObject panel = Make("LoginPanel", login, 0, 0, false);
		Button("PlayOnline", panel, 0, 40);
		Button("PlayOffline", panel, 0, -20);
		ButtonObject autoLogin = Button("AutoLogin", panel, 0, -80, 60, 30);
		SwitchObject autoSwitch = autoLogin.gameObject.AddComponent<SwitchObject>();
		// The switch's on and off children are empty objects handed to SwitchObject.
		autoSwitch.on = Make("on", autoLogin.gameObject);
		autoSwitch.off = Make("off", autoLogin.gameObject);
		sweetRunLogin.autoLogin = autoSwitch;
		sweetRunLogin.loginScreen = panel;
		// The intro gets the whole Login object, while the login component gets only its panel.
		introScreen.loginScreen = login;

		// Title.
		GameObject title = Make("Title", root, 0, 0, false);
		SweetRunTitle sweetRunTitle = title.AddComponent<SweetRunTitle>();
		sweetRunLogin.titleScreen = title;
		sweetRunTitle.logo = Art("TitleLogo", title, 0, 150, 360, 120).gameObject;
		sweetRunTitle.startButton = Button("Start", title, 0, -60, 160, 50);
		sweetRunTitle.highScoreText = Text("HighScore", title, 0, 40, 6, NumText.ALIGN_FONT.CENTER);
		// Three medals sit in a row at x -100, 0 and 100, each with its count 50 units below.
		sweetRunTitle.medals = new SpriteRenderer[3];
		sweetRunTitle.medalCount = new NumText[3];
		for (int i = 0; i < 3; i++) {
			sweetRunTitle.medals[i] = Art("Medal" + i, title, -100 + 100 * i, -140, 40, 40);
			sweetRunTitle.medalCount[i] = Text("MedalCount" + i, title, -100 + 100 * i, -190, 3, NumText.ALIGN_FONT.CENTER);
		}
		GameObject onlineMenu = Make("OnlineMenu", title);
		foreach (ButtonObject b in new[] { Button("Logout", onlineMenu, 300, 80), Button("Leaderboard", onlineMenu, 300, 20), Button("Achievements", onlineMenu, 300, -40) })
			b.gameObject.AddComponent<SpriteColor>();
		sweetRunTitle.onlineMenu = onlineMenu;
		// FindIn searches only this menu and returns the Logout button's object made just above.
		sweetRunTitle.logout = FindIn(onlineMenu, "Logout");
		// Home is given to no field; its ButtonObject reaches the title component by sending its
		// messages upwards, as every button here does.
		Button("Home", title, -300, 80);
		sweetRunTitle.playOnGoogle = Button("PlayOnGoogle", title, -300, 20).gameObject;
		sweetRunTitle.giftizButton = Art("Giftiz", title, -300, -40, 60, 40);
		// With no targetRenderer set, ButtonObject takes the Giftiz renderer on the same object as
		// its hit area.
		sweetRunTitle.giftizButton.gameObject.AddComponent<ButtonObject>();
		// These are alternative sprites for the Giftiz button, all the same 60 by 40 as the placed
		// one.
		sweetRunTitle.m_textureInvisible = Blank("giftiz_invisible", 60, 40);
		sweetRunTitle.m_textureNaked = Blank("giftiz_naked", 60, 40);
		sweetRunTitle.m_textureBadge = Blank("giftiz_badge", 60, 40);
		sweetRunTitle.m_textureWarning = Blank("giftiz_warning", 60, 40);
		SpriteRenderer donateButton = Art("Donate", title, -300, -100, 120, 40);
		donateButton.gameObject.AddComponent<ButtonObject>();
		// The donate component shares the object with its button and keeps that renderer, plus a
		// donate_OK sprite of the same size.
		SweetRunDonate donate = donateButton.gameObject.AddComponent<SweetRunDonate>();
		donate.render = donateButton;
		donate.donate_OK = Blank("donate_OK", 120, 40);

		// Tutorial.
		GameObject tutorial = Make("Tutorial", root, 0, 0, false);
		StartRunTutorial startRunTutorial = tutorial.AddComponent<StartRunTutorial>();
		startRunTutorial.page = Art("Page", tutorial, 0, 40, 400, 200).gameObject;
		startRunTutorial.tap = Art("Tap", tutorial, 0, -120, 60, 60).gameObject;
		sweetRunTitle.tutorial = tutorial;

		// The run.
		GameObject gameRoot = Make("GameRoot", root, 0, 0, false);
		// The tutorial is handed the run's root, which starts inactive.
		startRunTutorial.gameRoot = gameRoot;
		PauseRun pauseRun = gameRoot.AddComponent<PauseRun>();
		pauseRun.pauseBtn = Button("PauseButton", gameRoot, 370, 210, 40, 40).gameObject;
		pauseRun.uiRoot = Art("PauseUI", gameRoot, 0, 0, 300, 100).gameObject;
		// The pause overlay starts hidden while the pause button stays visible.
		pauseRun.uiRoot.SetActive(false);

		// Player and Obstacles share position (0, -150) and scale 3, so the runner and the
		// obstacles use the same units as the data tables.
		GameObject player = Make("Player", gameRoot, 0, -150);
		player.transform.localScale = new Vector3(3, 3, 1);
		SweetRunHeart heart = player.AddComponent<SweetRunHeart>();
		heart.destroyState = Blank("heart_broken", 30, 30);
		// On screen the runner sits at x -268.5 and y -151.5: that is -89.5 × 3, and -150 + (-0.5
		// × 3).
		GameObject runnerObject = Make("Runner", player, -89.5f, -0.5f);
		BoxCollider runnerBox = runnerObject.AddComponent<BoxCollider>();
		runnerBox.isTrigger = true;
		// This is a trigger 12 wide and 20 tall whose bottom edge lies at the runner's origin,
		// since centre 10 is half of height 20.
		runnerBox.center = new Vector3(0, 10, 0);
		runnerBox.size = new Vector3(12, 20, 1);
		runnerObject.AddComponent<SpriteAnimController>();
		Runner runner = runnerObject.AddComponent<Runner>();
		GameObject body = Make("Body", runnerObject);
		// Scale 50 under the player's 3 gives 150 overall; the renderer starts with no sprite.
		body.transform.localScale = new Vector3(50, 50, 1);
		SpriteRenderer bodyRenderer = body.AddComponent<SpriteRenderer>();
		// The effect objects start inactive.
		runner.jumpParticle = Make("JumpDust", runnerObject, 0, 0, false);
		runner.slideParticle = Make("SlideDust", runnerObject, 0, 0, false);
		runner.trail = Make("Trail", runnerObject, 0, 0, false);
		SpriteTrail spriteTrail = runner.trail.AddComponent<SpriteTrail>();
		// The trail copies the body's renderer onto three child renderers of Trail.
		spriteTrail.target = bodyRenderer;
		spriteTrail.trail = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
			spriteTrail.trail[i] = Make("Trail" + i, runner.trail).AddComponent<SpriteRenderer>();
		runner.dust = Make("Dust", runnerObject, 0, 0, false);
		sweetRunTitle.runner = runner;

		GameObject hud = Make("HUD", gameRoot);
		RunScore runScore = hud.AddComponent<RunScore>();
		// Score is right-aligned at top right, candy is left-aligned at top left, and level is
		// centred, with 6, 3 and 2 digits.
		runScore.scoreText = Text("Score", hud, 320, 210, 6, NumText.ALIGN_FONT.RIGHT);
		runScore.candyText = Text("Candy", hud, -300, 210, 3, NumText.ALIGN_FONT.LEFT);
		runScore.speedText = Text("Level", hud, 0, 210, 2, NumText.ALIGN_FONT.CENTER);
		runScore.speedText.gameObject.AddComponent<FloatObject>();
		runScore.speedupGUI = Art("SpeedUp", hud, 0, 0, 300, 80);
		runScore.speedupGUI.gameObject.SetActive(false);
		// The first sprite is the start banner and the second the speed-up banner.
		runScore.speedupSprite = new[] { Blank("banner_start", 300, 80), Blank("banner_speedup", 300, 80) };
		runScore.addPoints = addPoints.gameObject;
		runScore.addTarget = runnerObject;

		GameObject sugar = Make("Sugar", hud, -300, 170);
		SweetRunSugar sweetRunSugar = sugar.AddComponent<SweetRunSugar>();
		// CandyUI and Rush share the same spot, and Rush starts hidden.
		sweetRunSugar.candyUI = Art("CandyUI", sugar, 40, 0, 110, 30).gameObject;
		sweetRunSugar.rush = Art("Rush", sugar, 40, 0, 110, 30).gameObject;
		sweetRunSugar.rush.SetActive(false);
		sweetRunSugar.candy = new GameObject[4];
		// Four sugar icons sit 25 units apart, at screen x -300, -275, -250 and -225.
		for (int i = 0; i < 4; i++)
			sweetRunSugar.candy[i] = Art("Sugar" + i, sugar, 25 * i, 0, 20, 20).gameObject;

		SpriteRenderer heartUI = Art("HeartUI", hud, -370, 210, 30, 30);
		heartUI.gameObject.AddComponent<FloatObject>().height = 3;
		heartUI.gameObject.AddComponent<ShakeObject>();
		heart.ui = heartUI;

		GameObject stage = Make("Obstacles", gameRoot, 0, -150);
		stage.transform.localScale = new Vector3(3, 3, 1);
		SweetRunStage sweetRunStage = stage.AddComponent<SweetRunStage>();
		sweetRunStage.prefabs = new[] { box, bar, girl };
		sweetRunStage.candies = new[] { candy };
		sweetRunStage.scoreUI = runScore;
		sweetRunStage.heartUI = heartUI.gameObject;
		// It is parented to the root rather than the stage, so its 800 by 50 strip is placed in
		// screen pixels at y -215 and the stage's scale does not affect it.
		sweetRunStage.frontRow = Art("FrontRow", root, 0, -215, 800, 50).gameObject;
		sweetRunStage.frontRow.SetActive(false);

		// Result.
		GameObject result = Make("Result", root, 0, 0, false);
		SweetRunScoreResult sweetRunScoreResult = result.AddComponent<SweetRunScoreResult>();
		sweetRunScoreResult.leftUI = Make("Left", result);
		sweetRunScoreResult.rightUI = Make("Right", result);
		sweetRunScoreResult.bottomUI = Make("Bottom", result);
		// Labels take their box size as local scale: 200 by 40 at font 32 for the score, and 300
		// by 100 at font 20 for the wrapped message.
		sweetRunScoreResult.scoreText = Label("ScoreText", sweetRunScoreResult.leftUI, -200, 80, 200, 40, 32);
		sweetRunScoreResult.msgText = Label("Message", sweetRunScoreResult.leftUI, -200, -20, 300, 100, 20);
		sweetRunScoreResult.msgText.style.wordWrap = true;
		sweetRunScoreResult.resultCG = new GameObject[3];
		for (int i = 0; i < 3; i++)
			sweetRunScoreResult.resultCG[i] = Art("Medal" + i, sweetRunScoreResult.rightUI, 200, 40, 120, 120).gameObject;
		string[] resultButtons = { "retry", "menu", "tweet", "facebook" };
		// The buttons are spaced 100 apart, at x -150, -50, 50 and 150 along the bottom.
		for (int i = 0; i < resultButtons.Length; i++)
			Button(resultButtons[i], sweetRunScoreResult.bottomUI, -150 + 100 * i, -170, 90, 40);
		sweetRunStage.runResult = result;

		// Switching the root on last wakes the whole Game tree with all its fields in place.
		root.SetActive(true);
	}

	/// <summary>
	/// The first object of that name under the scene's roots, active or not.
	/// </summary>
	public static GameObject Find(string name)
	{
		// Each root is searched in turn, depth first, and the first match wins; for example,
		// "Medal0" names both a title medal and a result picture, and the title's comes first
		// because Title was made before Result.
		foreach (GameObject r in Host.Roots) {
			GameObject found = FindIn(r, name);
			if (found != null)
				return found;
		}
		// Returns null when no root holds the name.
		return null;
	}

	static GameObject FindIn(GameObject parent, string name)
	{
		// The object itself is checked first, then each child in index order, each searched fully
		// before the next.
		if (parent.name == name)
			return parent;
		for (int i = 0; i < parent.transform.childCount; i++) {
			GameObject found = FindIn(parent.transform.GetChild(i).gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}

	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object as a scene root.
		if (parent != null)
			go.transform.parent = parent.transform;
		// This is set after parenting, so x and y are relative to the parent.
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A blank placeholder sprite of w x h pixels, shown at one pixel a unit (scale 100).
	/// </summary>
	static SpriteRenderer Art(string name, GameObject parent, float x, float y, int w, int h)
	{
		GameObject go = Make(name, parent, x, y);
		go.transform.localScale = new Vector3(100, 100, 1);
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = Blank(name, w, h);
		return r;
	}

	static Sprite Blank(string name, int w, int h)
	{
		// The pivot is at the centre, so the x and y given to Art place the sprite's middle.
		Sprite s = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	static ButtonObject Button(string name, GameObject parent, float x, float y, int w = 120, int h = 40)
	{
		// The default hit area is 120 by 40 pixels, the size of the Art sprite.
		return Art(name, parent, x, y, w, h).gameObject.AddComponent<ButtonObject>();
	}

	static NumText Text(string name, GameObject parent, float x, float y, int digits, NumText.ALIGN_FONT align)
	{
		// Every number text uses NumFont; only the digits and alignment vary.
		NumText t = Make(name, parent, x, y).AddComponent<NumText>();
		t.fontName = "NumFont";
		t.numDigits = digits;
		t.align = align;
		return t;
	}

	static TextObject Label(string name, GameObject parent, float x, float y, float w, float h, int fontSize)
	{
		GameObject go = Make(name, parent, x, y);
		// The box size goes in as the object's scale, not as a sprite size.
		go.transform.localScale = new Vector3(w, h, 1);
		TextObject t = go.AddComponent<TextObject>();
		// Each label gets its own style, so changing one, as the message's wordWrap does, leaves
		// the others alone.
		t.style = new GUIStyle();
		t.style.fontSize = fontSize;
		return t;
	}

	/// <summary>
	/// An obstacle, a girl or a candy: a trigger box in the stage's units.
	/// </summary>
	static GameObject Obstacle(string name, GameObject parent, float y, Vector3 center, Vector3 size)
	{
		GameObject go = Make(name, parent, 0, y);
		// The sprite size truncates the collider size to whole pixels, and every size given here
		// is already whole.
		go.AddComponent<SpriteRenderer>().sprite = Blank(name, (int)size.x, (int)size.y);
		BoxCollider c = go.AddComponent<BoxCollider>();
		// As triggers, like the runner's box, these report overlaps without pushing anything.
		c.isTrigger = true;
		c.center = center;
		c.size = size;
		return go;
	}

	static void Drifter(string name, GameObject parent, string speedKey, float y, float speed)
	{
		ScrollObject s = Art(name, parent, 0, y, 120, 60).gameObject.AddComponent<ScrollObject>();
		s.SpeedKey = speedKey;
		// The speeds passed in are negative, so speed × 1.2 is the faster end: -25 gives -30 to
		// -25, and -60 gives -72 to -60.
		s.minVelocity = new Vector2(speed * 1.2f, 0);
		s.maxVelocity = new Vector2(speed, 0);
		// The allowed area reaches 80 pixels past each side of the 800-wide screen (half-width
		// 400), but vertically only to its top and bottom.
		s.minPosition = new Vector2(-480, -240);
		s.maxPosition = new Vector2(480, 240);
		// Each drifter starts just off the right edge, at x 460 to 470, within 20 units above or
		// below its height.
		s.minStartPosition = new Vector2(460, y - 20);
		s.maxStartPosition = new Vector2(470, y + 20);
	}
}
