/*
 * Draws text with IMGUI over a world object, sized and placed by its transform. LateUpdate
 * projects the transform's scaled box through the camera into a GUI rect, scales the font with
 * screen height and records whether the rect is on screen. OnGUI then draws inside the camera's
 * viewport, with an optional shadow or per-line spacing. Coroutines fade the alpha or float the
 * text upward.
 */
using UnityEngine;
using System.Collections;

public class TextObject : MonoBehaviour
{
	/// <summary>
	/// Global switch, checked in OnGUI together with isDraw; setting it false hides every
	/// TextObject.
	/// </summary>
	public static bool IsDrawTextObject = true;

	public bool isDraw = true;
	public Camera targetCamera;
	public GUIStyle style;
	public Rect targetRect = new Rect(0, 0, 0, 0);

	public string text = string.Empty;
	public Vector2 textOffset = Vector2.zero;
	public Color fontColor = Color.white;
	
	public int lineMargin = 0;
	public bool isDrawShadow = false;
	public bool isShadowBorder = false;
	public Vector2 shadowOffset = new Vector2(2,2);
	public Color shadowColor = Color.black;
	
	private Rect _screenRect = new Rect(0, 0, Screen.width, Screen.height);
	private bool _isOnScreen = true;
	
	private Vector3 _prevPos;
	private int _screenWidth;
	private int _screenHeight;
	private Vector3 _prevCameraPos;
	/// <summary>
	/// Set when the camera moves, is newly assigned or is disabled, so that LateUpdate recomputes
	/// targetRect.
	/// </summary>
	private bool _cameraUpdate = false;
	
	public int fontSize = 0;
	public float fontScale = 0;
	private int prevScreenHeight;
	
	
	void Awake()
	{
		// Captures the base size before LateUpdate starts overwriting style.fontSize with scaled
		// values.
		fontSize = style.fontSize;
		OnScreenResize();
	}
	void Start()
	{
		if (targetCamera == null) {
			targetCamera = Camera.main;
			_cameraUpdate = true;
			return;
		}
	}
	void OnScreenResize() {
		// Example: a screen height of 1080 against a default of 720 gives fontScale 1.5, so a base
		// size of 20 draws at 30.
		fontScale = Screen.height * 1.0f / GameSettings.defaultScreenHeight;
		prevScreenHeight = Screen.height;
		_screenRect = new Rect(0, 0, Screen.width, Screen.height);
	}
		
	public void SetTextStyle(GUIStyle s) {
		style = s;
	}
	
	public void SetTextColor(Color c) {
		fontColor = c;
	}
	
	public void DrawShadow(bool bDraw) {
		isDrawShadow = bDraw;
	}

	void LateUpdate () {
		// When there is no camera, Camera.main is taken and this frame is skipped, so targetRect
		// is first computed on the next frame.
		if (targetCamera == null) {
            targetCamera = Camera.main;
			_cameraUpdate = true;
			return;
		}
		
		if (_prevCameraPos != targetCamera.transform.position) {
			_prevCameraPos = targetCamera.transform.position;
			_cameraUpdate = true;
		}
		
        // A disabled camera leaves the last rect and visibility unchanged and forces a recompute
        // once it runs again.
        if (!targetCamera.enabled) {
			_cameraUpdate = true;
			return;
		}

		if (prevScreenHeight != Screen.height) {
			OnScreenResize();
		}
		
		style.fontSize = Mathf.RoundToInt(fontSize * fontScale);

        if (_prevPos != transform.position || _screenWidth != Screen.width || _screenHeight != Screen.height || _cameraUpdate || _prevCameraPos != targetCamera.transform.position)
        {
			// The box is the transform's scale centred on its position. Negating y makes w0 the
			// top-left corner and w1 the bottom-right.
			Vector3 sz = new Vector3(transform.localScale.x * .5f, -transform.localScale.y * .5f, 0);
			Vector3 w0 = transform.position - sz;
			Vector3 w1 = transform.position + sz;

			Vector3 p0 = targetCamera.WorldToScreenPoint(w0);
			Vector3 p1 = targetCamera.WorldToScreenPoint(w1);
            
			targetRect.x = p0.x;
			// Screen points count y up from the bottom while GUI rects count it down from the top,
			// so y is flipped and Abs keeps the height positive.
			targetRect.y = Screen.height - p0.y;
			targetRect.width = p1.x - p0.x;
            targetRect.height = Mathf.Abs(p1.y - p0.y);
            
			_prevPos = transform.position;
			_screenWidth = Screen.width;
			_screenHeight = Screen.height;
			
			style.normal.textColor = Color.white;
		}
		
		// The text counts as visible if any corner or the centre of the rect is on screen.
		_isOnScreen = _screenRect.Contains(new Vector3(targetRect.x, targetRect.y, 0)) ||
					  _screenRect.Contains(new Vector3(targetRect.x + targetRect.width, targetRect.y, 0)) ||
					  _screenRect.Contains(new Vector3(targetRect.x, targetRect.y + targetRect.height, 0)) ||
					  _screenRect.Contains(new Vector3(targetRect.x + targetRect.width, targetRect.y + targetRect.height, 0)) ||
					  _screenRect.Contains(new Vector3(targetRect.x + targetRect.width * .5f, targetRect.y + targetRect.height * .5f, 0));
	}
	
	/// <summary>
	/// Draws inside a group placed at drawRect, so label positions are relative to it. A negative
	/// innerOffsetY lets DrawLines slide the whole text up to expose one line.
	/// </summary>
	void DrawText(Rect drawRect, float innerOffsetX, float innerOffsetY) {
		GUI.BeginGroup(drawRect);
		if (isDrawShadow) {
			Rect shadowRect = targetRect;
			shadowRect.x = shadowOffset.x + innerOffsetX;
			shadowRect.y = shadowOffset.y + innerOffsetY;
            GUI.color = new Color(shadowColor.r, shadowColor.g, shadowColor.b, (fontColor.a * shadowColor.a));
			GUI.Label(shadowRect, text, style);
			// Border mode adds copies at the other three diagonal offsets, tinted with the same
			// shadow colour, whose alpha follows fontColor.
			if (isShadowBorder) {
				shadowRect.x = -shadowOffset.x + innerOffsetX;
				GUI.Label(shadowRect, text, style);
				shadowRect.y = -shadowOffset.y + innerOffsetY;
				GUI.Label(shadowRect, text, style);
				shadowRect.x = shadowOffset.x + innerOffsetX;
				GUI.Label(shadowRect, text, style);
			}
		} 

 		GUI.color = fontColor;
		Rect txtRect = targetRect;
		txtRect.x = innerOffsetX;
		txtRect.y = innerOffsetY;
		GUI.Label(txtRect, text, style);
		GUI.EndGroup();
	}
	
	void DrawLines(Rect drawRect) {
		// The line count is the wrapped text height divided by the height of one character,
		// rounded up.
		float line_height = style.CalcHeight(new GUIContent("1"), drawRect.width);
		float text_height = style.CalcHeight(new GUIContent(text), drawRect.width);
		int lineCnt = (int)Mathf.Ceil(text_height / line_height);
		
		Rect curRect = drawRect;
		curRect.height = line_height;
		for (int i=0; i< lineCnt ; i++) {
			// Each group clips to one line and shifts the text up by i lines. Groups step down by
			// the line height plus lineMargin scaled with the font.
			DrawText(curRect, 0, -line_height * i);
			curRect.y += line_height + lineMargin * fontScale;
		}
	}
	
	void OnGUI()
	{
		if (fontColor.a > 0 && isDraw && IsDrawTextObject && _isOnScreen) {
            Rect camRect = targetCamera.rect;
			// The camera's normalised viewport is converted to pixels and used as a group, so
			// drawRect is made relative to the group's origin.
			camRect.x *= Screen.width;
			camRect.y *= Screen.height;
			GUI.BeginGroup(new Rect(camRect.x, camRect.y, camRect.width * Screen.width, camRect.height * Screen.height));
            Rect drawRect = targetRect;
			drawRect.x += textOffset.x - camRect.x;
			drawRect.y += textOffset.y - camRect.y;
				
			// Per-line drawing applies only with word wrap on and a non-zero lineMargin; otherwise
			// one label draws all the text.
			if (!style.wordWrap || lineMargin == 0) {
                float innerOffsetX = 0;
                float innerOffsetY = 0;
				DrawText(drawRect, innerOffsetX, innerOffsetY); 
			} else {
				DrawLines(drawRect);
			}
			GUI.EndGroup();
  		}

		GUI.color = Color.white;
	}

	public IEnumerator FadeOutAlpha(float speed)
	{
		float alpha = 1.0f;
		fontColor.a = 1.0f;
		
		// With a time scale above 1 the fade is skipped and alpha jumps to its end value; a
		// disabled camera also ends the fade-out at once.
		if (Time.timeScale > 1.0f) 
			speed = 0;
			
		while(fontColor.a > 0 && speed > 0 && targetCamera.enabled)
		{
			yield return null;
	
			alpha -= Time.deltaTime * speed;
			fontColor.a = alpha;
			
		}
		fontColor.a = 0;
	}

    public IEnumerator FadeInAlpha(float speed)
    {
        float alpha = 0f;
        fontColor.a = 0;

        if (Time.timeScale > 1.0f)
            speed = 0;

        while (fontColor.a < 1 && speed > 0)
        {
            yield return null;

            alpha += Time.deltaTime * speed;
            fontColor.a = alpha;
        }
        fontColor.a = 1;
    }

    public Vector3 CalculateTextEndPosition() {
		// The end point is the rect's right edge at the bottom of the wrapped text, converted back
		// from GUI y to screen y and then to world space.
		float r = style.CalcHeight(new GUIContent(text), targetRect.width);
		
		Vector3 pos = new Vector3(targetRect.x + targetRect.width, Screen.height - (targetRect.y + r), 0);
        return targetCamera.ScreenToWorldPoint(pos);
	}
	
	public void SetText(string txt) {
		text = txt;
	}
	

    public IEnumerator FadeAnimText()
    {
        float timer = 0;
        // The text starts at the parent's origin and rises 30 units per second through three
        // half-second phases: fade in, hold, and fade out, 1.5 s in all.
        transform.localPosition = Vector3.zero;
        while (timer < 1)
        {
            timer += Time.deltaTime * 2f;

            Vector3 pos = transform.localPosition;
            pos.y += Time.deltaTime * 30;
            transform.localPosition = pos;

            fontColor.a = Mathf.Lerp(0,1, timer);
            yield return null;
        }
        timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * 2f;
            Vector3 pos = transform.localPosition;
            pos.y += Time.deltaTime * 30;
            transform.localPosition = pos;

            yield return null;
        }
        timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * 2f;
            Vector3 pos = transform.localPosition;
            pos.y += Time.deltaTime * 30;
            transform.localPosition = pos;

            fontColor.a = Mathf.Lerp(1, 0, timer);
            yield return null;
        }
    }
}
