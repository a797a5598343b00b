/*
 * Feeds a sprite's material the screen rectangle and the sprite's placement in screen pixels,
 * recomputing them only after the screen size, position or scale changes.
 */
using UnityEngine;

public class ScreenOverlay : MonoBehaviour 
{
    /// <summary>
    /// Starts at zero size, so the first Update always computes.
    /// </summary>
    Rect screen;
    Vector3 prevPos;
    Vector3 prevScale;

    public Texture2D spriteSheet;
    public Color overlayColor = Color.white;

    SpriteRenderer ren;

	void Update () 
    {
        if (ren == null)
            ren = GetComponent<SpriteRenderer>();

        if (screen.width != Screen.width || screen.height != Screen.height || prevPos != transform.position || prevScale != transform.localScale)
        {
            Vector4 scrRect = new Vector4(0, 0, Screen.width, Screen.height);
            ren.material.SetVector("_ScreenRect", scrRect);

            Vector3 bound = ren.bounds.max - ren.bounds.min;
            float sHscale = 1;
            float sVscale = 1;
            float sX = 0;
            float sY = 0;

            // With a sheet set, the rectangle grows to cover the whole sheet and shifts back by
            // the sprite's offset in it; a 256-wide sprite cut from a 1024-wide sheet gives four
            // times its bounds.
            if (spriteSheet != null)
            {
                sHscale = spriteSheet.width / ren.sprite.rect.width;
                sVscale = spriteSheet.height / ren.sprite.rect.height;
                sX = -ren.sprite.rect.x * bound.x / ren.sprite.rect.width;
                sY = -ren.sprite.rect.y * bound.y / ren.sprite.rect.height;
            }

            scrRect = new Vector4(0, 0, bound.x * sHscale, bound.y * sVscale);
            // Adding half the screen turns world coordinates centred on the screen into pixels
            // counted from its corner.
            scrRect.x = ren.bounds.min.x + Screen.width * 0.5f + sX;
            scrRect.y = ren.bounds.min.y + Screen.height * 0.5f + sY;


            // Direct3D devices get a half-pixel shift.
            if (SystemInfo.graphicsDeviceVersion.Contains("Direct"))
            {
                scrRect.x += 0.5f;
                scrRect.y -= 0.5f;
            }

            // ren.material gives this renderer its own material instance, so these values affect
            // only this object.
            ren.material.SetVector("_SrcRect", scrRect);
            ren.material.SetColor("_Color", overlayColor);


            screen.width = Screen.width;
            screen.height = Screen.height;
            prevPos = transform.position;
            prevScale = transform.localScale;
        }

        
	}
}
