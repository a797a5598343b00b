/*
 * Bobs an object on a sine wave around its start position. Jump lifts the object through one arc
 * while the bobbing is paused. StopFloat snaps the object back to its start position and disables
 * the component.
 */
using UnityEngine;
using System.Collections;

public class FloatObject : MonoBehaviour
{	
	public float height = 1;	
	public float speed = 1;
	public float jumpHeight = 2.5f;
	private float animTimer = 0;
	private Vector3 initpos;
	private bool isJump = false;
	
	void Start()
	{
		initpos = transform.position;
	}
	void Update ()
	{
		if (isJump) 
			return;
		
		animTimer += Time.deltaTime * speed;
		float  dy = Mathf.Sin(animTimer * Mathf.PI) * height;
		transform.position = initpos + new Vector3 (0, dy, 0);
	}
		
	void StopFloat() {
		transform.position = initpos;		
		enabled = false;
	}
	
	void StartFloat() {
		enabled = true;
	}
	
	
	IEnumerator Jump() {
		isJump = true;
		float timer = 0;
		Vector3 pos = transform.position;
		
		while (timer < 1) {
			timer += Time.deltaTime * 3;
			float t = Mathf.Min(timer, 1.0f);
			// Ease-out curve: 2t - t² gives 0.75 at t 0.5, so the arc of about a third of a second
			// peaks early.
			t = 2 * t - t *t;
			float dy = Mathf.Sin(t * Mathf.PI) * jumpHeight;

       		transform.position = pos + new Vector3(0, dy, 0);
			
			yield return null;	
		}	
		isJump = false;
	}
}
