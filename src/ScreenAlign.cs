/*
 * At start, moves the object sideways so its sprite's left edge sits at Left past -Screen.width /
 * 2, treating world x as pixels measured from the screen centre.
 */
using UnityEngine;

public class ScreenAlign : MonoBehaviour 
{
    public float Left;
    SpriteRenderer ren;
    
	// Use this for initialization
	void Start () 
    {
        ren = GetComponent<SpriteRenderer>();

        float spWidth = ren.bounds.min.x;
        float defWidth = -Screen.width * 0.5f + Left;

        if (spWidth != defWidth)
        {
            Vector3 pos = transform.position;
            pos.x += (defWidth - ren.bounds.min.x);
            transform.position = pos;
        }

        Debug.Log(ren.bounds.min.x);
        
	}

}
