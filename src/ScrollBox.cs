/*
 * Shows a GUI scroll view over the screen area this object covers. Update projects the object's
 * extent through a camera into a GUI rectangle, scales the font with screen height and handles
 * mouse dragging, and OnGUI draws the content object inside that rectangle. The content reports
 * its height on each draw, and that height sizes the scroll area on the next frame.
 */
using UnityEngine;
using System;

public class ScrollBox : MonoBehaviour
{
    public Camera targetCamera;
    public GUISkin skin;
    GUIStyle style;

    Vector3 _prevPos;
    int _screenWidth;
    int _screenHeight;
    Vector3 _prevCameraPos;
    bool _cameraUpdate;

    public Rect targetRect = new Rect(0, 0, 0, 0);
    public Vector2 scrollPos;

    float contentHeight;

    public ScrollBoxContent content;

    // screen area
    Rect _screenRect = new Rect(0, 0, Screen.width, Screen.height);

    // flag for onscreen detect
    bool _isOnScreen = true;

    bool isDrag;
    Vector3 prevMousePos;

    /// <summary>
    /// Base font size, read from the skin in Awake; fontScale multiplies it.
    /// </summary>
    public int fontSize = 0;
    public float fontScale = 0f;
    int prevScreenHeight = 0;


    // Use this for initialization
    void Awake()
    {
        style = skin.label;
        fontSize = style.fontSize;

        OnScreenResize();
    }

    void OnScreenResize()
    {
        // Worked: with the screen height at twice GameSettings.defaultScreenHeight, fontScale is
        // 2, so a size 20 font draws at 40.
        fontScale = Screen.height * 1f / GameSettings.defaultScreenHeight;
        prevScreenHeight = Screen.height;
    }


    void Update()
    {
        // Check Camera
        if (targetCamera == null)
        {
            // With no camera, Camera.main is taken and the frame is skipped; the flag forces the
            // rectangle to be recomputed once a usable camera is found.
            targetCamera = Camera.main;
            _cameraUpdate = true;
            return;
        }

        if (!targetCamera.enabled)
        {
            _cameraUpdate = true;
            return;
        }

        if (prevScreenHeight != Screen.height)
            OnScreenResize();
        style.fontSize = Mathf.RoundToInt(fontSize * fontScale);


        // if update camera setting
        if (_prevPos != transform.position || _screenWidth != Screen.width || _screenHeight != Screen.height || _cameraUpdate || _prevCameraPos != targetCamera.transform.position)
        {
            // Treats localScale as the object's world size: min is its top-left corner and max its
            // bottom-right.
            Vector3 offset = new Vector3(transform.localScale.x * 0.5f, -transform.localScale.y * 0.5f, 0);
            Vector3 min = transform.position - offset;
            Vector3 max = transform.position + offset;

            Vector3 sMin = targetCamera.WorldToScreenPoint(min);
            Vector3 sMax = targetCamera.WorldToScreenPoint(max);

            targetRect.x = sMin.x;
            // Screen y runs up and GUI y runs down, so the top edge is flipped against the screen
            // height.
            targetRect.y = Screen.height - sMin.y;
            targetRect.width = sMax.x - sMin.x;
            targetRect.height = Mathf.Abs(sMax.y - sMin.y);

            _prevPos = transform.position;
            _prevCameraPos = targetCamera.transform.position;
            _screenWidth = Screen.width;
            _screenHeight = Screen.height;
            style.normal.textColor = Color.white;
        }

        // update screenCheck
        _isOnScreen = _screenRect.Contains(new Vector3(targetRect.x, targetRect.y, 0))
                      || _screenRect.Contains(new Vector3(targetRect.x + targetRect.width, targetRect.y, 0))
                      || _screenRect.Contains(new Vector3(targetRect.x, targetRect.y + targetRect.height, 0))
                      || _screenRect.Contains(new Vector3(targetRect.x + targetRect.width, targetRect.y + targetRect.height, 0))
                      || _screenRect.Contains(new Vector3(targetRect.x + targetRect.width * 0.5f, targetRect.y + targetRect.height * 0.5f, 0));


        // Input.mousePosition has y up while targetRect has y down, so the hit test flips y; the
        // drag keeps y up, so dragging up raises scrollPos.y.
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);

        if (Input.GetMouseButtonDown(0) && targetRect.Contains(new Vector3(mousePos.x, Screen.height - mousePos.y, 0)))
        {
            isDrag = true;
            prevMousePos = mousePos;
        }
        else if (isDrag && Input.GetMouseButtonUp(0))
        {
            isDrag = false;
        }

        // Dragging moves the content by the raw pixel mouse delta; the press frame moves nothing.
        if (isDrag)
        {
            Vector3 delta = mousePos - prevMousePos;
            scrollPos.y += delta.y;
        }

        // Stored every frame, so each delta covers a single frame.
        prevMousePos = mousePos;

    }

    void OnGUI()
    {
        Rect contentBox = targetRect;

        // Scroll view content coordinates start at 0,0 wherever targetRect sits.
        contentBox.x = 0;
        contentBox.y = 0;
        // Leaves 16 pixels for the vertical scrollbar.
        contentBox.width -= 16;
        // Uses the height returned by the previous draw, so it is 0 on the first frame and lags
        // content changes by one frame.
        contentBox.height = contentHeight;

        GUI.skin = skin;

        scrollPos = GUI.BeginScrollView(targetRect, scrollPos, contentBox);
        contentHeight = content.DrawContent(contentBox);

        GUI.EndScrollView();

        // Reset so that other GUI code does not draw with this skin.
        GUI.skin = null;
    }
}
