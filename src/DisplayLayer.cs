/*
 * Debug toggle for this object's child layers. Each key from F1 to F8 flips the active state of
 * one child, F1 for child 0 through F8 for child 7, and F9 switches all eight back on.
 */
using UnityEngine;

public class DisplayLayer : MonoBehaviour
{
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.F1)){
			// The indices are fixed, so the object needs at least eight children. GetChild throws
			// for an index past the child count, so a missing child fails only when its key, or
			// F9, is pressed.
			GameObject o = transform.GetChild(0).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}

		if(Input.GetKeyUp(KeyCode.F2)){
			GameObject o = transform.GetChild(1).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}
		
		if(Input.GetKeyUp(KeyCode.F3)){
			GameObject o = transform.GetChild(2).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}
		if(Input.GetKeyUp(KeyCode.F4)){
			GameObject o = transform.GetChild(3).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}

		if(Input.GetKeyUp(KeyCode.F5)){
			GameObject o = transform.GetChild(4).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}
		if(Input.GetKeyUp(KeyCode.F6)){
			GameObject o = transform.GetChild(5).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}

		if(Input.GetKeyUp(KeyCode.F7)){
			GameObject o = transform.GetChild(6).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}
		
		if(Input.GetKeyUp(KeyCode.F8)){
			GameObject o = transform.GetChild(7).gameObject;
			o.gameObject.SetActive(!o.activeSelf);
		}

		if(Input.GetKeyUp(KeyCode.F9)) {
			// F9 never deactivates anything; it only restores the children the other keys hid.
			transform.GetChild(0).gameObject.SetActive(true);
			transform.GetChild(1).gameObject.SetActive(true);
			transform.GetChild(2).gameObject.SetActive(true);
			transform.GetChild(3).gameObject.SetActive(true);
			transform.GetChild(4).gameObject.SetActive(true);;
			transform.GetChild(5).gameObject.SetActive(true);
			transform.GetChild(6).gameObject.SetActive(true);
			transform.GetChild(7).gameObject.SetActive(true);
		}
	}
}
