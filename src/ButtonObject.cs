using UnityEngine;

/// <summary>
/// A tappable sprite. A press on it sends OnMouseEnterButton upwards, a release on it
/// OnButtonEvent, and a release elsewhere after a press on it OnMouseExitButton.
/// </summary>
public class ButtonObject : MonoBehaviour
{
	/// <summary>
	/// Buttons answer only while this equals their layer, so 0 blocks all of them.
	/// </summary>
	public static int ActiveLayer = 1;
	public int layer = 1;
	/// <summary>
	/// Its bounds are the hit area; the object's own SpriteRenderer when unset.
	/// </summary>
	public SpriteRenderer targetRenderer;

	private bool isDown;

	void Awake()
	{
		if (targetRenderer == null)
			targetRenderer = GetComponent<SpriteRenderer>();
	}

	void SetButtonActive(bool active)
	{
		isDown = false;
		enabled = active;
	}

	void Update()
	{
		if (ActiveLayer != layer) {
			isDown = false;
			return;
		}

		Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Bounds b = targetRenderer.bounds;
		bool inside = p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;

		if (Input.GetMouseButtonDown(0) && inside) {
			isDown = true;
			SendMessageUpwards("OnMouseEnterButton", this, SendMessageOptions.DontRequireReceiver);
		} else if (Input.GetMouseButtonUp(0) && isDown) {
			isDown = false;
			if (inside)
				SendMessageUpwards("OnButtonEvent", this);
			else
				SendMessageUpwards("OnMouseExitButton", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
