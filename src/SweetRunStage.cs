/*
 * Runs the endless-run stage. Each frame it takes a pattern of obstacle and candy entries from the
 * "obstacles" table in GameDB. It fires each entry when a scaled spawn timer reaches that entry's
 * time, and starts a coroutine that scrolls the spawned object left until it leaves the screen.
 * When a spawned obstacle passes the runner, it adds score and raises the shared "game" speed
 * toward the target of the current level-up pattern. After enough obstacles, SetupNextPattern
 * moves to the next level-up entry and picks a difficulty. Other components share state through
 * the GameDB tables: for example, setting "_isGameOver" hides this stage and shows the result.
 */
using System;
using System.Collections;
using UnityEngine;

public class SweetRunStage : MonoBehaviour
{
	public GameObject[] prefabs;
	public GameObject[] candies;
	public RunScore scoreUI;
	public GameObject runResult;
	public GameObject frontRow;
	public GameObject heartUI;
	
	private float nextObs;
	private float spawnTimer;
	/// <summary>
	/// Starts at -1 so that the first SetupNextPattern call moves to entry 0 of levelUpPattern.
	/// </summary>
	private int levelPattern = -1;
	/// <summary>
	/// The number of obstacles to spawn before the next level-up pattern; each pattern's "num"
	/// overwrites it.
	/// </summary>
	private int numRequire = 15;
	private IList obstacleList;
	private IList candyList;
	private int obsIndex, obsType;
	/// <summary>
	/// The pause between patterns. While it is positive, Update only counts it down.
	/// </summary>
	private float spawnCoolDown;
	/// <summary>
	/// The target game speed of the current level-up pattern. Each obstacle that passes raises the
	/// live speed toward it.
	/// </summary>
	private float nextSpeed =  1f;
	private int currentPick;
	private Hashtable debugInfo = new Hashtable();
	
	private float nextCandy;
	private int candyIndex, candyType;
	private float candyPos;
	
	private int spawnCount;
	
	private void Start()
	{
		Hashtable ob = GameDB.GetTable("obstacles");
		int current = utils.GetInt(ob["currentPattern"]);
		// The first level-up pattern is applied here only when currentPattern is -1. Otherwise
		// levelPattern stays -1 until spawnCount reaches numRequire.
		if (current == -1) SetupNextPattern();
		
		Hashtable gameTable = GameDB.GetTable("game");
		// The game speed starts at nextSpeed, which SetupNextPattern just above may already have
		// set to the pattern's speed.
		gameTable["speed"] = nextSpeed;
		gameTable["_isGameOver"] = false;
		
		frontRow.SetActive(true);
		
		SweetRunScoreResult.IsStompRed = false;
		SweetRunScoreResult.IsEatCandy = false;
		
		SweetRunSettings.IsLifeBonus = false;
		if(PlayerPrefs.GetInt(SweetRunSettings.DONATE_FLAG, 0) == 1) SweetRunSettings.IsLifeBonus = true;
		heartUI.SetActive(false);
		if(SweetRunSettings.IsLifeBonus) heartUI.SetActive(true);
		
		SendMessageUpwards("DestroyBanner");
	}
	
	/// <summary>
	/// Parses an entry of the form "time,type" into the time of the next obstacle and its prefab
	/// index.
	/// </summary>
	private void PrepareNextObstacle(string info)
	{
		Hashtable table = GameDB.GetTable("obstacles");
		float speed = utils.GetFloat(table["scrollSpeed"], 100f);
		
		Hashtable game = GameDB.GetTable("game");
		float mult = utils.GetFloat(game["speed"], 1f);
		
		string[] split = info.Split(","[0]);
		nextObs = float.Parse(split[0]);
		// Times get longer when scroll speed times the multiplier is below 100. For example, time
		// 2 at an effective speed of 50 becomes 2*100/50 = 4. Above 100 the divisor is capped, so
		// times are never shortened.
		if(speed * mult > 0) nextObs = nextObs * 100 / Mathf.Min(100f, speed * mult);
		obsType = int.Parse(split[1]);
	}
	
	/// <summary>
	/// Uses the same time scaling as PrepareNextObstacle, but from a "time,type,offsetY" entry; the
	/// third field becomes the candy's vertical offset.
	/// </summary>
	private void PrepareNextCandy(string info)
	{
		Hashtable table = GameDB.GetTable("obstacles");
		float speed = utils.GetFloat(table["scrollSpeed"], 100f);
		
		Hashtable game = GameDB.GetTable("game");
		float mult = utils.GetFloat(game["speed"], 1f);
		
		string[] split = info.Split(","[0]);
		nextCandy = float.Parse(split[0]);
		if(speed * mult > 0) nextCandy = nextCandy * 100 / Mathf.Min(100f, speed * mult);
		candyType = int.Parse(split[1]);
		candyPos =  float.Parse(split[2]);
	}
	
	/// <summary>
	/// Resets spawnCount and reads the next levelUpPattern entry's target speed, required count and
	/// list of candidate levels.
	/// </summary>
	private void SetupNextPattern()
	{
		spawnCount = 0;
		
		Hashtable table = GameDB.GetTable("obstacles");
		IList list = utils.GetList(table["levelUpPattern"]);
		
		int levelup = 1;
		float runSpeed = 1f;
		
		// The index is clamped at the last entry, so the final pattern repeats. With three entries
		// it goes 0, 1, 2, 2, and so on.
		levelPattern = Mathf.Min(levelPattern+ 1, list.Count-1);
		Hashtable pattern = utils.GetTable(list[levelPattern]);
		
		//Get level first..
		IList levels = utils.GetList(pattern["level"]);
		runSpeed = utils.GetFloat(pattern["speed"], runSpeed);
		
		//How many runners success to avoid?
		numRequire = utils.GetInt(pattern["num"], numRequire);
		
		//Pick a pattern..
		if(levels.Count > 0)
		{
			int r = UnityEngine.Random.Range(0, levels.Count);
			levelup = utils.GetInt(levels[r]);
		}
		
		// The chosen level becomes the difficulty only if a matching "level<N>" list exists;
		// otherwise the previous difficulty is kept. If the "level" list is empty, level 1 is
		// tried.
		if(table["level" + levelup] != null) table["difficulty"] = levelup;
		
		//Up speed for next level...
		if(runSpeed > nextSpeed)
		{
			scoreUI.OnSpeedUp();
		}
		nextSpeed = runSpeed;
		
		table["currentLevelPattern"] = levelPattern;
		
	}
	
	private void Update ()
	{
		if(spawnCoolDown > 0)
		{
			spawnCoolDown -= Time.deltaTime;
			return;
		}
		
		Hashtable table = GameDB.GetTable("obstacles");
		int difficulty = utils.GetInt(table["difficulty"], 1);

		// Loads a new pattern from "level<difficulty>". It uses the currentPattern index when that
		// is in range, and otherwise picks a random entry.
		if(obstacleList == null)
		{
			string key = "level" + difficulty;
			IList list = table[key] as IList;
			int i = utils.GetInt(table["currentPattern"]);
			if(i < 0 || i >= list.Count) //Not enough!
			{
				i = UnityEngine.Random.Range(0, list.Count);
			}
			Hashtable temp = list[i] as Hashtable;
			obstacleList = temp["obstacles"] as IList;
			candyList =  temp["candy"] as IList;
			
			obsIndex = 0;
			candyIndex = 0;
			spawnTimer = 0;
			currentPick = i;
			
			PrepareNextObstacle(obstacleList[obsIndex].ToString());
			// The candy list may be empty, so its first entry is prepared only when it exists.
			if(candyList.Count > 0)
			{
				PrepareNextCandy(candyList[candyIndex].ToString());
			}
		}
		
		//Spawn objects if needed
		float speed = utils.GetFloat(table["scrollSpeed"], 100f);
		Hashtable game = GameDB.GetTable("game");
		float mult = utils.GetFloat(game["speed"], 1f);
		
		// The multiplier is capped at 1 for timing. A speed above normal does not bring spawns
		// sooner, but a speed below 1 slows them down.
		mult = Mathf.Min(1, mult);
		
		spawnTimer += Time.deltaTime * mult;
		if(spawnTimer >= nextObs && obsIndex < obstacleList.Count)
		{
			// This value is zero or negative: it is how far the timer overshot the scheduled time.
			// SpawnObstacle uses it to place the object nearer, which keeps the spacing even.
			float startTime = nextObs - spawnTimer; //This is the time to destroy..
			StartCoroutine(SpawnObstacle(speed, difficulty, currentPick, startTime, prefabs[obsType], 0)); //Can change the vertical offset here!
			obsIndex++;
			if(obsIndex < obstacleList.Count)
			{
				PrepareNextObstacle(obstacleList[obsIndex].ToString());
			}
		}
		if(spawnTimer >= nextCandy && candyIndex < candyList.Count) //Can't just infi candy
		{
			float startTime = nextCandy - spawnTimer; //This is the time to destroy..
			StartCoroutine(SpawnObstacle(speed, difficulty, currentPick, startTime, candies[candyType], candyPos));
			candyIndex++;
			if(candyIndex < candyList.Count)
			{
				PrepareNextCandy(candyList[candyIndex].ToString());
			}
		}
		
		//Prepare for next time...
		if(candyIndex >= candyList.Count && obsIndex >= obstacleList.Count)
		{
			spawnCount += obstacleList.Count;
			
			obstacleList = null;
			candyList = null;
			//Go for next pattern...
			if(spawnCount >= numRequire)
			{
				SetupNextPattern();
			}
			// The pause is scaled by the capped multiplier. For example, waitBetweenPatterns 1 at
			// a multiplier of 0.5 gives 0.5 seconds.
			spawnCoolDown = utils.GetFloat(table["waitBetweenPatterns"], 1f) * mult;
		}
		
		
		
		// This check is reached only when no cooldown is running, because the cooldown branch
		// returns early.
		if(utils.GetBool(game["_isGameOver"], false))
		{
			transform.parent.gameObject.SetActive(false);
			runResult.SetActive(true);
			frontRow.SetActive(false);
		}
	}
	
	/// <summary>
	/// Creates the prefab under this stage and moves it left each frame by speed times the live
	/// game multiplier until x drops to -400. The name suffix "(difficulty-groupId)" records which
	/// pattern spawned it.
	/// </summary>
	private IEnumerator SpawnObstacle(float speed, int difficulty, int groupId, float timeDiff, GameObject prefab, float offsetY )
	{
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		go.name = go.name + "(" + difficulty + "-" + groupId + ")";
		Hashtable table = GameDB.GetTable("obstacles");
		Hashtable runner = GameDB.GetTable("runner");
		float runnerPos = utils.GetFloat(runner["posx"], -90);//Runner's position..
		
		Hashtable game = GameDB.GetTable("game");
		
		Vector3 pos = go.transform.localPosition;
		
		int screenWidth = 800;
		float mult =  utils.GetFloat(game["speed"], 1f);
		// The spawn x is 160 on the 800-wide screen plus the overshoot. For example, a timeDiff of
		// -0.1 at speed 100 and multiplier 1 gives 150.
		pos.x = screenWidth * 0.2f + timeDiff * speed * mult;
		pos.y = pos.y + offsetY; 
		go.transform.localPosition = pos;
		
		float end = -screenWidth * 0.5f;
		// Only prefabs whose names start with "ob" score, and only those starting with "Candy"
		// count as a missed candy. Each flag is cleared when it takes effect, so each fires at
		// most once.
		bool isAddScore = prefab.name.StartsWith("ob");
		bool isCandy = prefab.name.StartsWith("Candy");
		//Let's do some parrallax!!!
		while(pos.x > end && go.name != "bump") //If it's a bump, let bump control it...
		{
			yield return 0;

			pos.x -=  Time.deltaTime * speed * mult;
			go.transform.localPosition = pos;
			
			// The multiplier is read again after the move, so a speed change takes effect on the
			// next frame.
			mult =  utils.GetFloat(game["speed"], 1f);
			
			// && binds tighter than ||. An object counts as passed when its x plus 20 is behind
			// the runner and the runner is not falling, or whenever it is named "bump".
			if(go.name == "bump" || pos.x + 20 < runnerPos && !utils.GetBool(runner["_isFalling"], false))
			{
				if(isAddScore)
				{
					isAddScore = false;
					scoreUI.AddScore(difficulty);
					debugInfo["lastDifficulty"] = difficulty;
					int oc = utils.GetInt(debugInfo["obsCount"], 0);
					debugInfo["obsCount"] = ++oc;
					// Each scored obstacle adds 0.025 to the game speed until it reaches
					// nextSpeed. It can overshoot by less than one step: 1.99 becomes 2.015.
					if(mult < nextSpeed)
					{
						//Speed up...
						game["speed"] = mult + 0.025f;
					}
				}
				// A pending bounceOff gives one extra score, and the first passing object to see
				// it uses it up.
				if(game["bounceOff"] != null) //From bumping...
				{
					game["bounceOff"] = null;
					scoreUI.AddScore(difficulty);
				}
				if(isCandy)
				{
					// A visible candy that passes outside rush mode costs 0.1 candy, with a floor
					// of 0, and resets sugar. If the candy is hidden, or rush mode is on, isCandy
					// stays set and the check repeats every frame.
					if(go.activeSelf && game["rushMode"] == null)
					{
						isCandy = false;
						float candy = utils.GetFloat(game["candy"], 0f);
						candy = Mathf.Max(0, candy-0.1f);
						game["candy"] = candy;
						game["sugar"] = 0; //reset the sugar count no matter what...
						
						Camera.main.SendMessage("PlaySound", "Candy pass 1");
					}
				}
				
			}
		}
		
		if(go.name != "bump") Destroy(go); //Destroy it when iterated over, except the combo bump
	}
}
