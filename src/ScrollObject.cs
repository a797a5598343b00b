/*
 * Moves an object at a random velocity with sine noise added. The speed is scaled by a parallax
 * factor and by the game speed read from GameDB. When the object leaves the min/max position box,
 * it is respawned inside the start range with a new velocity and possibly a mirrored scale.
 */
using UnityEngine;
using System.Collections;


public class ScrollObject : MonoBehaviour
{
	public Vector2 minVelocity;
	public Vector2 maxVelocity;
	public Vector2 minPosition;
	public Vector2 maxPosition;
	public Vector2 minStartPosition;
	public Vector2 maxStartPosition;
	public Vector2 flip;
	public Vector2 RandomNoise;
	public string SpeedKey;
			
	private Vector2 vel;	
	public float noiseTimer = 0;
	
	
	void Init(bool resetPos = true) {
		Vector3 pos = transform.localPosition;
		// Start passes false so the object keeps its placed position; respawns pick a new random
		// start.
		if (resetPos) {
			pos.x = Random.Range(minStartPosition.x, maxStartPosition.x);
			pos.y = Random.Range(minStartPosition.y, maxStartPosition.y);
		}
		
		vel.x = Random.Range(minVelocity.x, maxVelocity.x);
		vel.y = Random.Range(minVelocity.y, maxVelocity.y);
		
		transform.localPosition = pos;
		
		Vector3 sz = transform.localScale;
		
		// The integer Random.Range excludes 10, so only values 6 to 9 flip, a 40% chance, and only
		// on an axis whose flip value is negative.
		if (flip.x < 0 && Random.Range(0, 10) > 5)
			sz.x = -sz.x;
		
		if (flip.y < 0 && Random.Range(0, 10) > 5)
			sz.y = -sz.y;
		
		transform.localScale = sz;
	}
	
	void Start () {
		Init(false);
	}
	
	
	void Update () {
		
		Hashtable parallax = GameDB.GetTable("parallax");
		
		float f1 = 1;
		float f2 = 1;
		// The parallax factor stays 1 when SpeedKey has no entry.
		if (parallax[SpeedKey] != null)
			f1 = utils.GetFloat(parallax[SpeedKey]);

        Hashtable game = GameDB.GetTable("game");
		f2 = utils.GetFloat(game["speed"]);
		
		float sf = Time.deltaTime * f1 * f2;
		// Both axes share one noise timer, so with f1 at 1 the sine repeats every 4 s.
		noiseTimer += Time.deltaTime * Mathf.PI * f1 * 0.5f;
		
		//up
		Vector3 pos = transform.localPosition;
		float nx = RandomNoise.x * Mathf.Sin(noiseTimer);
		float ny = RandomNoise.y * Mathf.Sin(noiseTimer);
				
		pos.x += sf * (vel.x + nx);
		pos.y += sf * (vel.y + ny);
				
		transform.localPosition = pos;
		
		if (pos.x < minPosition.x) 	Init();
		if (pos.y < minPosition.y) 	Init();
		if (pos.x > maxPosition.x) 	Init();
		if (pos.y > maxPosition.y) 	Init();
	}	
}
