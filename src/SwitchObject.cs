/*
 * Keeps exactly one of two objects active according to isOn, which a button event on this same
 * object toggles.
 */
using UnityEngine;

public class SwitchObject : MonoBehaviour {

    public GameObject on;
    public GameObject off;

    public bool isOn;
	
	// Update is called once per frame
	void Update () {

        on.SetActive(isOn);
        off.SetActive(!isOn);
	}

    void OnButtonEvent(ButtonObject btn)
    {
        if (btn.gameObject == this.gameObject)
            isOn = !isOn;
    }
}
