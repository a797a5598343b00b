/*
 * Adjusts one object once at startup for a single screen shape: when the screen matches
 * aspectRatio, its scale, position and optionally its sprite are changed, and the component then
 * disables itself.
 */
using UnityEngine;

public class ScreenAdjust : MonoBehaviour
{
    public ScreenAspectRatio aspectRatio;
    public Vector3 adjustScale;
    public Vector3 adjustPosition;
    public float widthPercent = 100;

    private Vector3 startPos;
    private Vector3 startScale;
    public Sprite switchSprite;
    public SpriteRenderer spRenderer;

    // Use this for initialization
    void Awake()
    {
        startPos = transform.localPosition;
        startScale = transform.localScale;

        ScreenAspectRatio ratio = GetCurrentRatio();

        if (ratio == aspectRatio)
        {
            Vector3 scale = startScale;
            // Worked: widthPercent 80 and a starting x scale of 2 give 1.6, and adjustScale is
            // added after that.
            scale.x = widthPercent / 100f * scale.x ;
            scale += adjustScale;
            transform.localScale = scale;
            Vector3 pos = startPos;
            pos += adjustPosition;
            transform.localPosition = pos;

            if (switchSprite != null && spRenderer != null)
            {
                spRenderer.sprite = switchSprite;
                Resources.UnloadUnusedAssets();
            }
        }
        else
        {
            // On other screens the alternate sprite reference is dropped so the unload can free
            // it.
            if (switchSprite != null)
            {
                switchSprite = null;
                Resources.UnloadUnusedAssets();
            }
        }

        this.enabled = false;
    }

    public static ScreenAspectRatio GetCurrentRatio()
    {
        // Ratios within 0.05 match, checked in this order: 1920x1080 (1.78) gives sixteen_nine,
        // 1024x768 (1.33) gives four_three, and 1280x800 (1.6) gives none, being 0.1 away from
        // 3:2.
        float r = 1.0f * Screen.width / Screen.height;

        if (Mathf.Abs(r - 16.0f / 9.0f) < 0.05f)
            return ScreenAspectRatio.sixteen_nine;
        else if (Mathf.Abs(r - 3.0f / 2.0f) < 0.05f)
            return ScreenAspectRatio.three_two;
        else if (Mathf.Abs(r - 4.0f / 3.0f) < 0.05f)
            return ScreenAspectRatio.four_three;
        else
            return ScreenAspectRatio.none;

    }

}
