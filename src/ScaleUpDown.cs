/*
 * Pulses an object's scale: a timer advances by speed each frame, scaling the starting local scale
 * from minScale to maxScale and back once per timer cycle.
 */
using UnityEngine;

[System.Serializable]
public partial class ScaleUpDown : MonoBehaviour {
    public float minScale;
    public float maxScale;
    public float speed;
    private Vector3 startScale;
    private float timer;

    public ScaleUpDown() {
        minScale = 1f;
        maxScale = 1f;
        speed = 1f;
    }
    public void Start() => startScale = transform.localScale;

    public void Update() {
        timer += speed * Time.deltaTime;
        // Timer 0.25 gives lerp factor 0.5 toward maxScale; once timer reaches 1 it resets to 0,
        // leaving scale unchanged that frame.
        if (!(timer >= 0.5f)) transform.localScale = startScale * Mathf.Lerp(minScale, maxScale, timer * 2); else if (!(timer >= 1f)) transform.localScale = startScale * Mathf.Lerp(maxScale, minScale, (timer - 0.5f) * 2); else timer = 0;
    }
}
