/*
 * Runs the game headless from typed commands. Main starts the scene and then feeds each stdin line
 * to Run until input ends or Run returns false. Every input command moves the game forward through
 * Host.Frame, either directly or through Mouse, which sets Host's mouse state before the frame so
 * the game reads it during that frame.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: an 800x480 screen at 30 frames a second, driven by typed commands, one a line.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		// The empty body is intended, because reading and running each line both happen in the
		// loop condition.
		while ((line = Console.ReadLine()) != null && Run(line)) {
		}
	}

	public static void Start()
	{
		Host.SetScreen(800, 480);
		Host.SceneBuilder = Scene.Build;
		Host.LoadScene();
	}

	/// <summary>
	/// Runs one command; false once the game should end (quit, or the game quit itself).
	/// </summary>
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		Console.WriteLine("> " + line.Trim());
		switch (w[0]) {
		case "wait":
			// Converts seconds into a frame count by rounding, so with a step of 1/30 "wait 2"
			// runs 60 frames; the loop stops early once the game asks to quit.
			for (int i = (int)Math.Round(Number(w[1]) / Host.FrameStep); i > 0 && !Host.QuitRequested; i--)
				Host.Frame();
			break;
		case "down":
			Mouse(Number(w[1]), Number(w[2]), true);
			break;
		case "move":
			Mouse(Number(w[1]), Number(w[2]), Host.MouseHeld);
			break;
		case "up":
			Mouse(Host.MousePosition.x, Host.MousePosition.y, false);
			break;
		case "tap":
			Mouse(Number(w[1]), Number(w[2]), true);
			Mouse(Number(w[1]), Number(w[2]), false);
			break;
		case "click":
			// Takes everything after "click " rather than w[1], so button names that contain
			// spaces still match.
			Click(line.Trim().Substring(6).Trim());
			break;
		case "key":
			KeyCode key = Enum.Parse<KeyCode>(w[1], true);
			Host.KeysHeld.Add(key);
			// The key is held for exactly one frame and released on the next, so the game sees a
			// press and then a release.
			Host.Frame();
			Host.KeysHeld.Remove(key);
			Host.Frame();
			break;
		case "focus":
			Host.Send("OnApplicationFocus", bool.Parse(w[1]));
			break;
		case "show":
			foreach (GameObject root in Host.Roots)
				Show(root, w.Length > 1 ? line.Trim().Substring(5).Trim() : null, 0);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("commands: wait S, down X Y, move X Y, up, tap X Y, click NAME, key NAME, focus true|false, show [NAME], quit");
			break;
		}
		return !Host.QuitRequested;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Mouse(float x, float y, bool held)
	{
		Host.MousePosition = new Vector3(x, y, 0);
		Host.MouseHeld = held;
		Host.Frame();
	}

	/// <summary>
	/// Taps the centre of the active button of that name.
	/// </summary>
	static void Click(string name)
	{
		foreach (GameObject root in Host.Roots)
			foreach (ButtonObject b in root.GetComponentsInChildren<ButtonObject>()) {
				if (b.name != name || !b.gameObject.activeInHierarchy)
					continue;
				// Screen coordinates come from the centre of the hit area's world bounds, which is
				// the same area ButtonObject tests against.
				Vector3 p = Camera.main.WorldToScreenPoint(b.targetRenderer.bounds.center);
				Mouse(p.x, p.y, true);
				Mouse(p.x, p.y, false);
				return;
			}
		Console.WriteLine("no active button " + name);
	}

	/// <summary>
	/// Prints the active objects under the one named (all of them when null) as a tree.
	/// </summary>
	static void Show(GameObject go, string name, int depth)
	{
		if (!go.activeInHierarchy)
			return;
		// Once a node matches, the recursive call passes null so that all its active descendants
		// print, one level deeper each; unmatched nodes keep the depth unchanged.
		bool shown = name == null || go.name == name;
		if (shown) {
			Vector3 p = go.transform.position;
			StringBuilder s = new StringBuilder(new string(' ', depth * 2));
			s.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1:0.#}, {2:0.#})", go.name, p.x, p.y);
			NumText num = go.GetComponent<NumText>();
			TextObject label = go.GetComponent<TextObject>();
			if (num != null || label != null)
				s.Append(" \"" + (num != null ? num.text : label.text).Replace("\n", "\\n") + "\"");
			Console.WriteLine(s);
			// The subtree under a NumText is never printed, since its text line already stands for
			// it.
			if (num != null)
				return;
		}
		for (int i = 0; i < go.transform.childCount; i++)
			Show(go.transform.GetChild(i).gameObject, shown ? null : name, shown ? depth + 1 : depth);
	}
}
