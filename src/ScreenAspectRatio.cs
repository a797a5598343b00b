using UnityEngine;

// Lightweight enum to store the screen's aspect ratio.
public enum ScreenAspectRatio
{
	/// <summary>
	/// Underlying values follow declaration order, so none is 3.
	/// </summary>
	three_two,
	four_three,
	sixteen_nine,
	none
}
