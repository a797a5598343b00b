/*
 * Renders a string as a row of sprites, one SpriteRenderer per character. Start creates numDigits
 * hidden renderers under a new digitRoot object and indexes the font's sprites by name. Update
 * rebuilds the row only when text or fontColor has changed. It lays the glyphs out left to right
 * by sprite width, then shifts digitRoot to apply the alignment.
 */
using UnityEngine;
using System.Collections;
public class NumText : MonoBehaviour
{
	public int numDigits = 3;
	public string text = string.Empty;
	public string fontName;
	public float digitWidth = 1;

	public enum ALIGN_FONT { LEFT, CENTER, RIGHT };
	public ALIGN_FONT align;

	public Color fontColor = Color.white;

	private SpriteRenderer[] digits;
	private Hashtable fontTable;
	/// <summary>
	/// Starting at black, unlike the default white fontColor, lets the first Update build the row.
	/// </summary>
	private Color currentColor = Color.black;
	private string currentText = string.Empty;

	// Use this for initialization
	void Start ()
	{
		digits = new SpriteRenderer[numDigits];

        GameObject root = new GameObject("digitRoot");
        root.transform.parent = transform;
        root.transform.localScale = new Vector3(1, 1, 1);
        root.transform.localPosition = new Vector3(0, 0, 0);

        for (int i = 0; i < numDigits; i++)
		{
			GameObject digit = new GameObject("digit" + i);
			digit.transform.parent = root.transform;
            digit.transform.localScale = new Vector3(100, 100, 0);
			digit.transform.localPosition = new Vector3(0, 0, 0);
			digit.SetActive(false);
            digits[i] = digit.AddComponent<SpriteRenderer>();
            digits[i].color = fontColor;
		}

        Sprite[] sprites = Resources.LoadAll<Sprite>(fontName);
		
		fontTable = new Hashtable();
		for (int i = 0; i < sprites.Length; i++ ) {
            Sprite s = sprites[i];
			fontTable[s.name] = s;
		}
		
	}
	
	// Update is called once per frame
    void Update()
    {
        if (fontColor != currentColor || currentText != text)
        {
            string t = text;
            // Longer text keeps only its last characters: with 3 digits, "12345" shows "345".
            if (t.Length > numDigits)
            {
                t = t.Substring(t.Length - numDigits, numDigits);
            }
            float w = 0;
            GameObject digitRoot = null;

            for (int i = 0; i < numDigits; i++)
            {
                SpriteRenderer s = digits[i];
                if (i < t.Length)
                {
                    // Glyphs are looked up as fontName_character, so every character shown needs a
                    // sprite of that name in the font resource.
                    string test = fontName + "_" + t[i];
                    s.sprite = fontTable[test] as Sprite;
                    float szW = s.sprite.rect.width * 1;
                    s.color = fontColor;
                    s.gameObject.SetActive(true);
                    s.transform.localPosition = new Vector3(w, 0, 0);
                    digitRoot = s.transform.parent.gameObject;
                    // Example: three glyphs 10 pixels wide with digitWidth 1 sit at x 0, 10 and
                    // 20, leaving w at 30.
                    w += szW * digitWidth;
                }
                else
                {
                    s.gameObject.SetActive(false);
                }

            }

            float dx = 0;
            // CENTER moves the row left by half its width (w 30 gives -15) and RIGHT moves it by
            // the full width, so the origin marks the middle or the right end.
            if (align == ALIGN_FONT.CENTER)
            {
                dx = w * -0.5f;

            }
            else if (align == ALIGN_FONT.RIGHT)
            {
                dx = w * -1f;
            }


            // With empty text no glyph sets digitRoot, so the root keeps its previous offset.
            if (digitRoot != null)
            {
                digitRoot.transform.localPosition = new Vector3(dx, 0, 0);
            }
            currentText = text;
            currentColor = fontColor;
            
        }

    }
}
