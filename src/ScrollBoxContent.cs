/*
 * Base class for scroll box content: DrawContent draws inside the given box and returns the height
 * it used.
 */
using UnityEngine;

public class ScrollBoxContent : MonoBehaviour {

    public virtual float DrawContent(Rect contentBox)
    {
        return 0;
    }
}
