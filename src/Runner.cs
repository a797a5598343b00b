/*
 * Drives the runner: reads tap and drag input, runs jump, slide, fall and sugar-rush sequences as
 * coroutines, and resolves trigger hits. Tuning comes from the "runner" table with fallbacks, and
 * state goes through the "game" table (candy, sugar, speed, rushMode, _isGameOver). The private
 * flags IsJump, IsSlide, IsSlideDelay, isFall and isBounceOff gate which moves Update may start.
 * OnTriggerEnter sets isBounceOff for a running jump loop to consume. While rushModeTimer is
 * positive, Update speeds up Time.timeScale.
 */
using UnityEngine;
using System.Collections;

public class Runner : MonoBehaviour {
	private SpriteAnimController anim;
	private bool IsJump;
	private bool IsSlide;
	private bool IsSlideDelay;

	public GameObject jumpParticle;
	public GameObject slideParticle;
	private Sprite[] sprites;
	private bool isFall;
	private Vector2 dn;
	private float jumptimer;
	private bool action;
	private int jumpCount;
	private bool isBounceOff;
	public bool IsInvincible = false;

	public float rushModeTimer = 0;
	public GameObject trail;
	public GameObject dust;

	// Use this for initialization
	void Start () {
		anim = GetComponent<SpriteAnimController>();
		
		sprites = Resources.LoadAll<Sprite>("Sprites/01/SweetsRace_Runner1");
		Hashtable table = GameDB.GetTable("runnerAnimation");
		SpriteRenderer ren = GetComponentInChildren<SpriteRenderer>();

		// Each key in the runnerAnimation table gets its own disabled SpriteAnimation on the child
		// renderer, sharing one loaded sprite array.
		foreach (object key in table.Keys) {	// 애니메이션 붙여줌.
			SpriteAnimation sa = ren.gameObject.AddComponent<SpriteAnimation>();
			sa.AnimName = key.ToString();
			sa.sprites = sprites;
			sa.TableKey = "runnerAnimation";
			sa.enabled = false;
		}

		anim.InitState();
		anim.SetAnimState("Run");

		Hashtable table1 = GameDB.GetTable("runner");
		table1["_isFalling"] = false;

		Hashtable game = GameDB.GetTable("game");
		rushModeTimer = 0;
		game["rushMode"] = null;
		isFall = false;
	}

	IEnumerator OnRush () {
		Hashtable runner = GameDB.GetTable("runner");

		float dur = utils.GetFloat(runner["sugarRushDuration"], 3f);
		float spd = utils.GetFloat(runner["sugarRushSpeed"], 2f);
		float inv = utils.GetFloat(runner["sugarRushInvincible"], 1.5f);
		// Update counts this down with scaled deltaTime at sugarRushSpeed. With the defaults, 2 ×
		// 3 = 6 game seconds is about 3 real seconds.
		rushModeTimer = spd * dur;
		
		Camera.main.SendMessage("PlaySound", "Rush");
		Hashtable game = GameDB.GetTable("game");
		game["rushMode"] = rushModeTimer;
		trail.SetActive(true);
		// Update does the countdown; this loop mirrors the remaining time into game["rushMode"]
		// and shows dust only in the Run state.
		while (rushModeTimer > 0)
		{
			yield return 0;
			game["rushMode"] = rushModeTimer;
			if (anim.GetState() == "Run") {
				dust.SetActive(true);
			} else {
				dust.SetActive(false);
			}
		}
		dust.SetActive(false);
		trail.SetActive(false);
		
		game["rushMode"] = null;
		// When the rush ends, sugarRushInvincible seconds of invincibility follow (1.5 by
		// default).
		StartCoroutine(TemporaryInvincible(inv));
		rushModeTimer = 0;
	}

	IEnumerator OnJump()
	{
		IsJump = true;
		jumpCount++;
		anim.SetAnimState("Jump");	//Jump Wait
		Camera.main.SendMessage("PlaySound", "Jump 1");
		if (jumpParticle != null) {
			jumpParticle.SetActive(false);
			jumpParticle.SetActive(true);
		}

		float timer = 0;

		Vector3 pos = transform.localPosition;
		float startY = pos.y;
		
		Hashtable runner = GameDB.GetTable("runner");
		float jumpDuration = utils.GetFloat(runner["jumpDuration"], 1f);
		float maxHeight = utils.GetFloat(runner["jumpHeight"], 30f);
		float landDelay = utils.GetFloat(runner["landAnim"], 0.2f);
		int maxJumpCount = utils.GetInt(runner["maxJumpCount"], 2);
		float doubleJumpPercent = utils.GetFloat(runner["doubleJumpHeightPercent"], 1f);
		float bounceOffPercent = utils.GetFloat(runner["bounceOffPercent"], 1f);

		// The loop runs until the arc has finished (timer ≥ 1) and the runner is back at ground
		// height -0.5, or until a fall interrupts it.
		while (!isFall && (timer < 1 || pos.y > -0.5f)) {
			yield return 0;
			timer += Time.deltaTime / jumpDuration;
			
			float t = timer * 2;
			// With t = 2·timer, the height (2t - t²)·maxHeight peaks at half of jumpDuration and
			// returns to startY at timer 1. Example: maxHeight 30 and timer 0.25 give 22.5 above
			// start.
			pos.y = startY + (2 * t - t * t) * maxHeight;
			
			transform.localPosition = pos;

			bool isJumpButton = Input.GetMouseButtonDown(0);
			// A pending bounce-off always restarts the jump. A fresh click restarts it only below
			// maxJumpCount, off the pause button and while unpaused. The arc restarts from the
			// current height, and each restart multiplies the current height and duration again.
			if (isBounceOff || (isJumpButton && jumpCount < maxJumpCount
			    && !PauseRun.IsPauseBtnDown
			    && Time.timeScale != 0))
			{
				timer = 0;	//restart jump.
				startY = transform.localPosition.y;
				
				// double jump
				if (isBounceOff) {
					Camera.main.SendMessage("PlaySound", "Stomp 1");
					isBounceOff = false;

					maxHeight = bounceOffPercent * maxHeight;
					jumpDuration = bounceOffPercent * jumpDuration;
				} else {
					Camera.main.SendMessage("PlaySound", "Jump 1_1");
					maxHeight = doubleJumpPercent * maxHeight;
					jumpDuration = doubleJumpPercent * jumpDuration;
				}

				jumpCount++;
			}
		}
		
		// Snaps to the ground and resets the jump count, whether the loop ended by landing or by a
		// fall.
		pos.y = -0.5f;
		transform.localPosition = pos;
		IsJump = false;
		jumpCount = 0;
		if (!isFall) {
			anim.SetAnimState("Land");
			Camera.main.SendMessage("PlaySound", "Jump 2");
			if (jumpParticle != null) {
				jumpParticle.SetActive(false);
				jumpParticle.SetActive(true);
			}
		}

		// After landDelay, Run resumes only if no other jump, slide or fall began meanwhile.
		yield return new WaitForSeconds(landDelay);
		if (!IsJump && !IsSlide && !isFall) {
			anim.SetAnimState("Run");
		}
	}
	
	IEnumerator OnSlide () {
		IsSlide = true;
		IsSlideDelay = true;
		anim.SetAnimState("Slide");	//Slide Wait
		Camera.main.SendMessage("PlaySound", "Slide 1");

		BoxCollider box = gameObject.collider as BoxCollider;
		Vector3 orig = box.size;
		// The collider height is cut to a fifth while sliding and restored at the end.
		box.size = new Vector3(orig.x, orig.y / 5, orig.z); // make collide box thin
		
		if (slideParticle != null) {
			slideParticle.SetActive(false);
			slideParticle.SetActive(true);
		}
		float timer = 0;

		Hashtable runner = GameDB.GetTable("runner");
		float slideDuration = utils.GetFloat(runner["slideDuration"], 0.5f);
		float slideDelay = utils.GetFloat(runner["slideDelay"], 0.2f);
		while (timer < slideDuration) {
			yield return 0;
			timer += Time.deltaTime;
			// Once slideDelay has passed, IsSlideDelay clears and Update may start a jump during
			// the slide.
			if (slideDelay < timer) {
				IsSlideDelay = false;
			}
		}
		
		IsSlide = false;
		IsSlideDelay = false;
		box.size = orig; // restore

		if (slideParticle != null) {
			slideParticle.SetActive(false);
		}

		if (!IsJump && !isFall) {
			anim.SetAnimState("Run");
		}
	}

	void Update () {
		// Skipping while paused keeps Update from overwriting the zero timeScale set by the pause
		// code.
		if (isFall || Time.timeScale == 0)
			return;

		Hashtable runner = GameDB.GetTable("runner");
		float jumpDelay = utils.GetFloat(runner["jumpDelay"], 0.1f);
		
		// timeScale is forced every frame: sugarRushSpeed during a rush, 1 otherwise. Because
		// deltaTime is scaled, the countdown runs faster in game time.
		if (rushModeTimer > 0) { // speed up
			Time.timeScale = utils.GetFloat(runner["sugarRushSpeed"], 2.0f);
			rushModeTimer -= Time.deltaTime;
		} else {
			Time.timeScale = 1;
		}

		// input
		if (Input.GetMouseButtonDown(0))
		{	//The user pressed the primary button this frame.			
			// A press records the start position and resets the hold timer. The action flag limits
			// each press to one move.
			dn = Input.mousePosition;
			jumptimer = 0;
			action = false;
		}
		else if (Input.GetMouseButton(0))
		{	//Returns true every frame between when the user pressed and released the key.
			Vector3 up = Input.mousePosition;
			jumptimer += Time.deltaTime;
			
			// Holding past jumpDelay acts early. A drag of 30 px or less either way jumps, a
			// rightward drag over 30 px slides, and a longer leftward drag does nothing here.
			if (!action && jumptimer > jumpDelay
			    && !PauseRun.IsPauseBtnDown)
			{
				action = true;
				
				if (Mathf.Abs(up.x - dn.x) <= 30.0f && !IsJump && !IsSlideDelay) {
					StartCoroutine(OnJump());
				} else if (up.x - dn.x > 30.0f && !IsSlide && !IsJump) {
					StartCoroutine(OnSlide());
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{	//Returns true during the frame the user releases the key.
			Vector3 up = Input.mousePosition;
			if (!action && !PauseRun.IsPauseBtnDown) {
				action = true;
				
				// On release the test is signed, so a leftward drag of any length starts a jump.
				if (up.x - dn.x <= 30.0f && !IsJump && !IsSlideDelay) {
					StartCoroutine(OnJump());
				} else if (up.x - dn.x > 30.0f && !IsSlide && !IsJump) {
					StartCoroutine(OnSlide());
				}
			}
		}
		
		// different character pos x by table value. 
		Vector3 m = transform.localPosition;
		// x is pinned each frame to the table's posx (80 by default) plus 0.5.
		m.x = utils.GetFloat(runner["posx"], 80) + 0.5f;
		transform.localPosition = m;
	}

	IEnumerator OnHit(Collider c) {
		isFall = true;

		Hashtable game = GameDB.GetTable("game");
		float spd = utils.GetFloat(game["speed"], 1f);
		float timer = 0;
		
		Hashtable runner = GameDB.GetTable("runner");
		float stumbleSpeed = utils.GetFloat(runner["stumbleSpeed"], 0.8f);
		float stumbleHeight = utils.GetFloat(runner["stumbleHeight"], 20f);
		
		Vector3 pos = transform.localPosition;
		float startY = pos.y;
		runner["_isFalling"] = true;
		bool isFallSound = true;
		while (timer < 1 || pos.y > -0.5f) {				
			yield return 0;
			
			timer += Time.deltaTime * stumbleSpeed;
			float t = timer * 5;
			// t = 5·timer, so the stumble peaks at timer 0.2 and returns to startY at 0.4.
			// Clamping at -0.5 lets the loop end once timer reaches 1, after 1.25 game seconds at
			// stumbleSpeed 0.8.
			pos.y = startY + ( 2 * t - t * t) * stumbleHeight;
			pos.y = Mathf.Max(-0.5f, pos.y);
			transform.localPosition = pos;
			anim.SetAnimState("Fall");
			
			// Sound and dust fire once, on the first frame below y 0.
			if (pos.y < 0 && isFallSound) {
				if (slideParticle != null) {
					slideParticle.SetActive(false);
					slideParticle.SetActive(true);
				}
				Camera.main.SendMessage("PlaySound", "Hit 2");
				isFallSound = false; // fall sound
			}
			
			// slowdown
			game["speed"] = Mathf.Lerp(spd, 0, timer);
		}

		if (slideParticle != null) {
			slideParticle.SetActive(false);
		}
		
		yield return new WaitForSeconds(0.5f);
		game["_isGameOver"] = true;
	}

	IEnumerator BlinkObstacle (GameObject c) {
		float timer = 0f;
		while (timer < 1f) {
			yield return 0;
			timer += Time.deltaTime * 2f;
			
			// The obstacle toggles every 0.08 of timer over about half a second and ends hidden.
			int mod = Mathf.RoundToInt(timer / 0.08f) % 2;
			c.SetActive(mod == 0);
		}
		c.SetActive(false);
	}
	
	void OnTriggerEnter (Collider c) {
		Hashtable game = GameDB.GetTable("game");
		
		if (c.name.StartsWith("Candy")) {	//Eat Candy
			c.gameObject.SetActive(false);
			float candy = utils.GetFloat(game["candy"], 0f);
			// Each candy adds 0.2, capped at 3.0. Outside a rush it also counts toward
			// sugarRushNum (4 by default); the count resets and the rush starts when it is
			// reached.
			game["candy"] = Mathf.Min(candy + 0.2f, 3.0f);
			
			Camera.main.SendMessage("PlaySound", "Candy Eat 1"); // candy eat sound
			SweetRunScoreResult.IsEatCandy = true; // heart++

			int sugar = utils.GetInt(game["sugar"], 0);
			if (rushModeTimer <= 0)
			{
				Hashtable runner = GameDB.GetTable("runner");
				float sugarNum = utils.GetFloat(runner["sugarRushNum"], 4f);
				if (sugar + 1 == sugarNum) { // sugar num
					game["sugar"] = 0;

					StartCoroutine(OnRush()); //activate rush mode
				} else {
					game["sugar"] = sugar + 1;
				}
			}
		}
		else if (c.name.StartsWith("girl"))
		{
			// This enables the touched object's animation and sets isBounceOff, which OnJump's
			// loop consumes as an extra jump.
			if (rushModeTimer <= 0) { // bounce off only on normal mode
				SpriteAnimation sa = c.gameObject.GetComponent<SpriteAnimation>();
				sa.enabled = true;
				isBounceOff = true;

				SweetRunScoreResult.IsStompRed = true; // stomp++

				game["bounceOff"] = 1;
			}
		}
		else 
		{
			GameObject obs = c.gameObject;
			// A collider that is not directly under an object named Obstacles is handled through
			// its parent.
			if (c.transform.parent.name != "Obstacles") {
				obs = c.transform.parent.gameObject;
			}
			// The obstacle is hidden first; the checks then run in priority order: invincible,
			// rush, life bonus, not yet falling, already falling.
			obs.SetActive(false);
			if (IsInvincible) {
				obs.SetActive(true);
				// Invincible: the obstacle reappears with its colliders off, so it stays visible
				// but cannot trigger again.
				TurnOffObstacle(obs);
			} else if (rushModeTimer > 0) {
				Camera.main.SendMessage("PlaySound", "Bump");
				StartCoroutine(OnBumpObstacle(obs));
			} else if (SweetRunSettings.IsLifeBonus) { // life bonus
				Camera.main.SendMessage("Shake", 0.15f);
				Camera.main.SendMessage("PlaySound", "Hit 1 echo");
				
				SweetRunSettings.IsLifeBonus = false;
				StartCoroutine(TemporaryInvincible(1.0f));
				
				SendMessageUpwards("DestroyHeart");
				StartCoroutine(BlinkObstacle(obs));				
			} else if (!isFall) {
				Camera.main.SendMessage("Shake", 0.35f);
				Camera.main.SendMessage("PlaySound", "Hit 1 echo");
				
				StartCoroutine(OnHit(c));
				StartCoroutine(BlinkObstacle(obs));
			} else {
				StartCoroutine(BlinkObstacle(obs));
			}
		}
	}

	void TurnOffObstacle (GameObject obs) {
		BoxCollider[] cols = obs.GetComponentsInChildren<BoxCollider>();
		// The obstacle's own collider and every child BoxCollider are disabled.
		if (obs.collider != null) {
			obs.collider.enabled = false;
		}
		foreach (BoxCollider col in cols) {
			col.enabled = false;
		}
	}

	IEnumerator OnBumpObstacle (GameObject obs) {
		obs.name = "bump";
		obs.SetActive(true);
		TurnOffObstacle(obs);
		Camera.main.SendMessage("Shake", 0.15f);

		yield return 0;

		float timer = 0f;
		float h = Random.Range(150f, 250f);
		float w = Random.Range(-350f, -250f);
		// Random.Range(0, 10) gives 0 to 9, so 6 to 9 (40%) pick -1.5. That flips w positive,
		// sending the obstacle 375 to 525 units right and spinning it the other way. Otherwise it
		// goes 250 to 350 left.
		float dir = (Random.Range(0, 10) > 5) ? -1.5f : 1f;
		Vector3 start = obs.transform.localPosition;
		Vector3 end = obs.transform.localPosition + new Vector3(w * dir, h, 0);

		while (timer < 1) {
			// At 0.4 per second the flight lasts 2.5 game seconds before the object is destroyed.
			timer += Time.deltaTime * 0.4f;
			obs.transform.localPosition = Vector3.Lerp(start, end, timer);
			obs.transform.Rotate(Vector3.forward * Time.deltaTime * dir * 360);
			yield return 0;
		}

		Destroy(obs);
	}

	IEnumerator TemporaryInvincible (float dura)
	{
		IsInvincible = true;
		SpriteRenderer ren = GetComponentInChildren<SpriteRenderer>();

		float timer = 0;
		Color col = ren.color;

		while (timer < dura) {
			timer += Time.deltaTime;
			
			// Alpha switches between 0 and 1 every 0.08 s and is restored to 1 when the timer
			// ends.
			col.a = (Mathf.RoundToInt(timer / 0.08f) % 2 == 0) ? 0 : 1;
			ren.color = col;

			yield return 0;
		}
		col.a = 1f;
		ren.color = col;
		
		IsInvincible = false;
	}
}
