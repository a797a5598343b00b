/*
 * Switches between child SpriteAnimation components by name. InitState must run first: it indexes
 * them by AnimName and takes an enabled one as the current state. SetAnimState enables the new
 * animation, then disables the previous one.
 */
using UnityEngine;
using System.Collections;

public class SpriteAnimController : MonoBehaviour
{
	private Hashtable animTable;
	
	private string currentState = string.Empty;
	
	public void InitState()
	{
		animTable = new Hashtable();
		SpriteAnimation[] anims = GetComponentsInChildren<SpriteAnimation>();
		foreach(SpriteAnimation anim in anims) {
			string name = anim.AnimName;
			animTable[name] = anim;
			
			// If several are enabled, the last one found becomes current.
			if (anim.enabled)
				currentState = name;
		}
	}
	
	public string GetState() 
	{
		return currentState;
	}
	
	public void SetAnimState(string state) {
		
		SpriteAnimation currentAnim = animTable[currentState] as SpriteAnimation;
		SpriteAnimation newAnim = animTable[state] as SpriteAnimation;
		
		if (newAnim != null)
			newAnim.enabled = true;
		
		// This check keeps a repeated request for the current state from switching that animation
		// off.
		if (currentAnim != null && currentAnim != newAnim)
			currentAnim.enabled = false;
		
		currentState = state;
	}
}
