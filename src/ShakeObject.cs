/*
 * Shakes the object around its position for a given time through a coroutine; the component
 * disables itself at start, and only the coroutine moves the object.
 */
using UnityEngine;
using System.Collections;

public class ShakeObject : MonoBehaviour
{

    /// <summary>
    /// Stops shakes from overlapping: a call made during a shake ends at once.
    /// </summary>
    bool bShake = false;
    public bool xDir = true;
    public bool yDir = true;
    public bool zDir = true;
    public float power = 8f;
    // Use this for initialization
    void Start()
    {
        this.enabled = false;
    }

    void Shake(float duration)
    {
        StartCoroutine(ShakeAsync(duration));
    }

    void SetShakePower(float p)
    {
        power = p;
    }

    IEnumerator ShakeAsync(float duration)
    {
        if(!bShake)
        {
            Vector3 prev = transform.position;
            Vector3 pos = transform.position;
            bShake = true;
            float timer = 0;
            // timer advances 10π per second, so the loop runs for about duration seconds; 0.5 s
            // gives about 5π radians, which is 2.5 cycles.
            while(timer < 2 * 5f * Mathf.PI*duration)
            {
                timer += Time.deltaTime * 10 * Mathf.PI;
                float shakePowerX = Random.Range(0.1f, 3f) * power;
                float shakePowerY = Random.Range(0.1f, 3f) * power;
                float shakePowerZ = Random.Range(0.1f, 3f) * power;

                // Each frame the offset is the cosine or sine of timer times a fresh random factor
                // between 0.1 and 3 of power.
                if(xDir)pos.x = prev.x + Mathf.Cos(timer) * shakePowerX;
                if(yDir)pos.y = prev.y + Mathf.Sin(timer) * shakePowerY;
                if(zDir)pos.z = prev.z + Mathf.Cos(timer) * shakePowerZ;

                transform.position = pos;
                yield return 0;
            }
            // Returns the object to where the shake began, undoing any other movement made in the
            // meantime.
            transform.position = prev;
            bShake = false;
        }
    }

}
