/*
 * Keeps the run's score and drives the HUD effects. AddScore turns a difficulty plus the shared
 * "game" table's candy and speed into points, stores the total back, and launches a floating
 * label. Update copies score, candy and pattern level into NumText fields each frame.
 * PlaySpeedUpAnim slides a banner across, once at Start and again on OnSpeedUp.
 */
using UnityEngine;
using System.Collections;

public class RunScore : MonoBehaviour {
	public NumText scoreText;
	public NumText candyText;
	public NumText speedText;
	public GameObject addPoints;
	public GameObject addTarget;
	public SpriteRenderer speedupGUI;
	public Sprite[] speedupSprite;

	private int currentScore;


	IEnumerator AddPointsUI (int inc) {
		GameObject go = Instantiate(addPoints) as GameObject;
		NumText pts = go.GetComponent<NumText>();
		pts.text = inc + string.Empty;
		go.transform.position = addTarget.transform.position + new Vector3(-20, 0, 0);
		go.SetActive(true);
		float timer = 0f;
		Vector3 startPos = go.transform.position;
		float rx = Random.Range (-4, 4.0f);
		Vector3 endPos = startPos + new Vector3(35 + rx, 40, 0);
		Color c = pts.fontColor;
		c.a = 0f;

		while (timer < 1) {
			timer += Time.deltaTime * 2.0f; ;
			float t = Mathf.Min(1f, timer);
			// 2t - t³ eases out and peaks near 1.09 at t≈0.82 before settling at 1, so the label
			// overshoots its end point slightly.
			t = 2f*t - t*t*t;
			c.a = Mathf.Min (0.8f, t * 2);
			pts.fontColor = c;

			Vector3 pos = go.transform.position;
			pos.x = utils.Lerp(startPos.x, endPos.x, t);
			pos.y = utils.Lerp(startPos.y, endPos.y, t);
			go.transform.position = pos;

			yield return 0;
		}

		timer = 0f;
		while (timer < 1f) {
			timer += Time.deltaTime * 3f;
			float t = Mathf.Min(1f, timer);
			t = 1f - t;
			// t runs from 1 to 0 over about a third of a second; alpha stays at the 0.8 cap until
			// t drops below about 0.22, then fades to zero.
			t = 2f*t - t*t;

			c.a = Mathf.Min (0.8f, 2 * t);
			pts.fontColor = c;
			yield return 0;
		}

		Destroy(go);
	}

	// Use this for initialization
	void Start () {
		Hashtable game = GameDB.GetTable("game");
		game["score"] = 0;

		StartCoroutine(PlaySpeedUpAnim(0));
	}

	public void AddScore (int difficulty) {
		int initailPoints = 10;

		Hashtable game = GameDB.GetTable("game");

		// apply candy modifier
		float candyUp = utils.GetFloat(game["candy"], 0f);

		// apply difficulty modifier
		float diffUp = (difficulty - 1) * 0.5f;
		// Difficulty 1 gives 0, 2 gives 0.5, 3 gives 1, and 4 gives 1.5, which is raised to 2.
		if (diffUp < 0)
			diffUp = 0;
		if (diffUp == 1.5f)
			diffUp = 2;

		// apply speed modifier
		float speed = utils.GetFloat(game["speed"], 1f);
		float speedUp = (speed - 1f)* 2.5f;
		// Speed 1 adds nothing; speed 2 gives 2.5, which is raised to 3.
		if (speedUp < 0)
			speedUp = 0;
		if (speedUp == 2.5f)
			speedUp = 3;

		// Example: candy 0.4, difficulty 3, speed 1 gives 10 × (1 + 0.4 + 1 + 0) = 24 points.
		int sum = Mathf.RoundToInt(initailPoints * (1 + candyUp + diffUp + speedUp));
		currentScore += sum;
		game ["score"] = currentScore;

		StartCoroutine(AddPointsUI(sum));
	}

	IEnumerator BlinkRedText (NumText t)
	{
		float timer = 0f;
		Color[] colors = new Color[] { new Color(0.9f, 0.1f, 0.1f), Color.white };
		while (timer < 0.4f) {
			timer += Time.deltaTime;
			// The colour index changes every 0.1 s, alternating red and white, and the text is
			// left white after 0.4 s.
			int blink = Mathf.RoundToInt(timer / 0.1f);
			t.fontColor = colors[blink % 2];
			yield return 0;
		}

		t.fontColor = Color.white;
	}

	void Update () {
		scoreText.text = currentScore.ToString() + "p";
		Hashtable game = GameDB.GetTable("game");
		float c = utils.GetFloat(game["candy"], 0f);
		float p = utils.GetFloat(candyText.text, 0f);

		// The label still holds last frame's candy, so a larger shown value means candy dropped,
		// and the text blinks red.
		if (p > c) {
			StartCoroutine(BlinkRedText(candyText));
		}
		candyText.text = c + string.Empty;

		Hashtable obstacles = GameDB.GetTable("obstacles");
		// The display is the pattern index plus one, never below 1, and Jump is sent only when the
		// text changes.
		int sp = utils.GetInt(obstacles["currentLevelPattern"], 0) + 1;
		if (sp < 1)
			sp = 1;
		string s = sp + string.Empty;

		if (speedText.text != s) {
			speedText.text = s;
			speedText.SendMessage("Jump");
		}
	}
	
	IEnumerator PlaySpeedUpAnim(int spriteIdx) {
		float timer = 0f;
		speedupGUI.gameObject.SetActive(true);
		speedupGUI.sprite = speedupSprite[spriteIdx];
		Vector3 pos = speedupGUI.transform.localPosition;
		// Sprite 0 sits at y 0, and any other index sits at y 48.
		if (spriteIdx == 0)
			pos.y = 0;
		else
			pos.y = 48;
		
		Camera.main.SendMessage("PlaySound", "Levelup 1");
		while (timer < 1f) {
			timer += Time.deltaTime * 2.25f;
			float t = Mathf.Min(1f, timer);
			t = 2f*t - t*t*t;
			
			// The banner enters from 40% of screen width to the centre with the overshooting ease.
			// It holds for 0.4 s, then leaves with an accelerating t² curve.
			pos.x = utils.Lerp(Screen.width * 0.4f, 0, t);
			speedupGUI.transform.localPosition = pos;
			yield return 0;
		}
		
		yield return new WaitForSeconds(0.4f); // wait on centered
		
		Camera.main.SendMessage("PlaySound", "Speedup 1");
		
		timer = 0;
		while (timer < 1f) {
			timer += Time.deltaTime * 1.8f;
			float t = Mathf.Min(1f, timer);
			t *= t;

			pos.x = Mathf.Lerp(0, -Screen.width * 0.4f, t);
			speedupGUI.transform.localPosition = pos;
			yield return 0;
		}
		
		speedupGUI.gameObject.SetActive(false);
	}
	
	public void OnSpeedUp() {
		StartCoroutine(PlaySpeedUpAnim(1));
	}
}
