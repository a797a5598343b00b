/*
 * Bobs the object up and down on a sine wave around its starting position. A random phase and a
 * random extra speed keep copies out of step. The shared parallax "global" multiplier, capped at
 * 1, can only slow the motion.
 */
using System;
using System.Collections;
using UnityEngine;

public class UpDown : MonoBehaviour
{
	public float speed = 1f;
	public float scale = 1f;
	public float randomSpeed;
	private float timer; //Marginally synched...
	private Vector3 initPos;
	// Use this for initialization
	void Start()
	{
		timer = UnityEngine.Random.Range(0, Mathf.PI);
		initPos = transform.localPosition;
		speed = speed + UnityEngine.Random.Range(0, randomSpeed);
		
	}
	
	// Update is called once per frame
	void Update()
	{
		Hashtable table = GameDB.GetTable("parallax");
		float gm = utils.GetFloat(table["global"], 1); //global multiplier...
		gm = Mathf.Min(1f, gm);
		timer += Time.deltaTime * speed * gm;
		
		Vector3 pos = transform.localPosition;
		pos.y = initPos.y + Mathf.Sin(timer) * scale;
		transform.localPosition = pos;
	}
}
