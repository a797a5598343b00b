/*
 * Shows the shared sugar state each frame. Outside rush mode, the candy icons show the "sugar"
 * count. In rush mode the icons show rushMode divided by sugarRushSpeed, and the rush banner
 * slides up and then wiggles.
 */
using System.Collections;
using UnityEngine;

public class SweetRunSugar : MonoBehaviour
{
	public GameObject rush;
	public GameObject[] candy;
	public GameObject candyUI;
	
	private void Update ()
	{
		Hashtable game = GameDB.GetTable("game");
		int sugar = utils.GetInt(game["sugar"], 0);
		float rushMode =  utils.GetFloat(game["rushMode"], 0);
		
		if(rushMode == 0)
		{
			rush.SetActive(false);
			candyUI.SetActive(true);
			for(int i = 0; i < candy.Length; i++)
			{
				candy[i].SetActive(i < sugar);
			}
			//Show sugar UI
		}
		else
		{
			candyUI.SetActive(false);
			// StartRush turns rush on at once, so it starts only once per rush; rush is turned off
			// again when rushMode returns to 0.
			if(!rush.activeSelf) StartCoroutine(StartRush());
			Hashtable table = GameDB.GetTable("runner");
			float rushSpeed = utils.GetFloat(table["sugarRushSpeed"], 2f);
			for(int i = 0 ; i < candy.Length; i ++)
			{
				// For example, rushMode 5 with speed 2 gives 2.5, which lights icons 0, 1 and 2.
				if(i < (rushMode / rushSpeed) )
				{
					candy[i].SetActive(true);
				}
				else
				{
					candy[i].SetActive(false);
				}
			}
		}
	}
	
	private IEnumerator StartRush()
	{
		rush.SetActive(true);
		float timer = 0;
		while(timer < 1)
		{
			timer += Time.deltaTime * 1.2f;
			Vector3 pos = rush.transform.localPosition;
			pos.y = -50 + 50 * timer;
			rush.transform.localPosition = pos;
			yield return 0;
		}
		timer = 0;
		//Wiggle...
		while(timer < 1)
		{
			timer += Time.deltaTime * 1.2f;
			// t eases out as 2x - x²; the wiggle shrinks from 8 units to 0 over two sine cycles.
			float t = 2 * timer - timer * timer;
			Vector3 pos = rush.transform.localPosition;
			pos.y = (1 - t) * Mathf.Sin(Mathf.PI * t * 4f) * 8;
			rush.transform.localPosition = pos;
			yield return 0;
		}
		
		rush.transform.localPosition = Vector3.zero;
		
	}
}
