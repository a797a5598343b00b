/*
 * Fades a sprite out and enlarges it as the target moves away, using the distance mapped to 0..1
 * between minDist and maxDist and then squared.
 */
using UnityEngine;

public class DistanceAlpha : MonoBehaviour
{
    public Transform target;
    public SpriteRenderer spr;
    public float maxDist = 100;
    public float minDist;
    private Vector3 startScale;

    // Use this for initialization
    void Start()
    {
        startScale = transform.localScale;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (target == null || spr == null)
        {
            return;
        }

        float dist = Vector3.Distance(target.position, transform.position);
        // If maxDist is not above minDist, the sprite is left unchanged and no division by zero
        // happens.
        if (maxDist > minDist)
        {
            // Example: minDist 0, maxDist 100 and distance 50 give f 0.5, which squares to 0.25,
            // so alpha is 0.75 and the scale is 1.25 times the start scale.
            float f = (dist - minDist) / (maxDist - minDist);
            f = Mathf.Max(0.0f, f);
            f = Mathf.Min(1.0f, f);
            f *= f;
            Color c = spr.color;
            c.a = 1 - f;
            spr.color = c;

            transform.localScale = (1 + f) * startScale;
        }
    }
}
