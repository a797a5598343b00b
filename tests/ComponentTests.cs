/*
 * Unit tests for single game components, each building GameObjects through small helpers, setting
 * public fields, advancing the shared frame loop with Frames from GameTest and asserting on
 * transforms, renderers, materials and text. Input and screen size come from Host (SetScreen,
 * MousePosition, MouseHeld, KeysHeld), and table data from the static GameDB.Tables, which a test
 * replaces before adding the component that reads it. Many objects are made inactive first and
 * switched on after their fields are set, so the component's start-up work sees the test's values.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class ComponentTests : GameTest
{
	/// <summary>
	/// Objects are all named "o"; passing false lets the caller fill in fields before the object
	/// becomes active.
	/// </summary>
	static GameObject Go(bool on = true) { var g = new GameObject("o"); g.SetActive(on); return g; }
	/// <summary>
	/// Each call makes a new 400x200 texture and a sprite of width w and height 100 cut from it at
	/// (x, y), with its pivot at the lower left corner.
	/// </summary>
	static Sprite Spr(float x = 0, float y = 0, float w = 100) => Sprite.Create(new Texture2D(400, 200), new Rect(x, y, w, 100), Vector2.zero);
	/// <summary>
	/// The MainCamera tag is what lets Camera.main find it; half height 240 gives a 480-unit-high
	/// view.
	/// </summary>
	static void Cam() => new GameObject("c") { tag = "MainCamera" }.AddComponent<Camera>().orthographicSize = 240;
	/// <summary>
	/// Float checks allow an error of 0.01 either way.
	/// </summary>
	static void Near(float e, float a) => Assert.InRange(a, e - 0.01f, e + 0.01f);
	static void Eq(object e, object a) => Assert.Equal(e, a);
	static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);
	/// <summary>
	/// Position and scale are set before the component is added, so the component sees them from
	/// its first frame.
	/// </summary>
	static T Add<T>(Vector3 p, Vector3 s, bool on = true) where T : Component { var t = Go(on).transform; t.position = p; t.localScale = s; return t.gameObject.AddComponent<T>(); }
	static void F(int n = 1) => Frames(n);

	[Fact]
	public void ScreenAdjust_OnItsRatio()
	{
		Host.SetScreen(1920, 1080);
		// Both objects start inactive so that ratio, offsets and sprite are in place before
		// activation.
		ScreenAdjust Make(ScreenAspectRatio r)
		{
			var a = Add<ScreenAdjust>(V(1, 2), V(2, 2, 1), false);
			a.aspectRatio = r; a.adjustScale = a.adjustPosition = V(3, 0); a.widthPercent = 50;
			a.spRenderer = a.gameObject.AddComponent<SpriteRenderer>(); a.switchSprite = Spr();
			a.gameObject.SetActive(true);
			return a;
		}
		// The screen is 16:9, so only "on" matches its ratio; "off" is expected to keep its
		// position and leave the renderer without a sprite, and both components are expected to
		// disable themselves.
		ScreenAdjust on = Make(ScreenAspectRatio.sixteen_nine), off = Make(ScreenAspectRatio.four_three);
		Eq(V(4, 2, 1), on.transform.localScale);
		Eq(V(4, 2), on.transform.localPosition);
		Assert.Same(on.switchSprite, on.spRenderer.sprite);
		Eq(V(1, 2), off.transform.localPosition); Assert.Null(off.spRenderer.sprite);
		Assert.False(on.enabled || off.enabled);
	}

	/// <summary>
	/// Width over height gives 1.82, 1.46, 1.373 and 1.25; the first three are expected to count as
	/// 16:9 (1.78), 3:2 (1.5) and 4:3 (1.33), while 1.25 matches no ratio.
	/// </summary>
	[Theory]
	[InlineData(910, 500, ScreenAspectRatio.sixteen_nine)]
	[InlineData(730, 500, ScreenAspectRatio.three_two)]
	[InlineData(1373, 1000, ScreenAspectRatio.four_three)]
	[InlineData(1280, 1024, ScreenAspectRatio.none)]
	public void ScreenAdjust_Ratio(int w, int h, ScreenAspectRatio r)
	{
		Host.SetScreen(w, h);
		Eq(r, ScreenAdjust.GetCurrentRatio());
	}

	[Fact]
	public void ScreenAlign()
	{
		var r = Add<SpriteRenderer>(V(0, 5), V(100, 100, 1));
		r.sprite = Spr(w: 200);
		r.gameObject.AddComponent<ScreenAlign>().Left = 10;
		// Only x is expected to move; y stays at 5.
		F(); Eq(V(-290, 5), r.transform.position);
	}

	[Fact]
	public void FixedScreenRatio_Zoom()
	{
		Cam();
		var c = Camera.main;
		var f = c.gameObject.AddComponent<FixedScreenRatio>();
		f.CameraHalfHeight = 240;
		F(); Near(256, c.orthographicSize);
		// Zoom is sent as a message carrying the target half height, and the change is expected to
		// be gradual: 210 after 9 frames and 120 after 15 more.
		c.SendMessage("Zoom", 120f);
		F(9); Near(210, f.CameraHalfHeight);
		F(15); Near(120, f.CameraHalfHeight);
	}

	[Fact]
	public void ScreenOverlay()
	{
		Material Make(bool sheet)
		{
			var r = Add<SpriteRenderer>(V(50, 20), V(200, 100, 1));
			r.sprite = Spr(100, 50);
			var o = r.gameObject.AddComponent<ScreenOverlay>();
			o.overlayColor = Color.black;
			if (sheet) o.spriteSheet = r.sprite.texture;
			return r.material;
		}
		// Both renderers use the 800x480 screen rectangle shown by _ScreenRect.
		Material plain = Make(false), sheet = Make(true); F();
		Eq(new Vector4(0, 0, 800, 480), plain.GetVector("_ScreenRect"));
		// The on-screen rectangle's center (450, 260) is the object position (50, 20) offset by
		// (400, 240), half the screen, and its size equals the scale 200x100.
		Eq(new Vector4(350, 210, 200, 100), plain.GetVector("_SrcRect"));
		// With a sprite sheet set, _SrcRect holds a different rectangle than the plain on-screen
		// one.
		Eq(new Vector4(150, 160, 800, 200), sheet.GetVector("_SrcRect"));
		Eq(Color.black, sheet.GetColor("_Color"));
	}

	[Fact]
	public void ScrollObject_Moves()
	{
		// The table entry speed is kept in a variable so the test can later remove it and put it
		// back.
		var game = new Hashtable { ["speed"] = 1.5 };
		GameDB.Tables = new Hashtable { ["parallax"] = new Hashtable { ["far"] = 2.0 }, ["game"] = game };
		var s = Add<ScrollObject>(V(0, 0), V(1, 1));
		var t = s.transform;
		s.SpeedKey = "far"; s.minVelocity = s.maxVelocity = V(30, 0);
		s.minPosition = V(-100, -100); s.maxPosition = V(10, 100);
		s.minStartPosition = V(-50, 5); s.maxStartPosition = V(-40, 6);
		// The expected 3 equals velocity 30 times parallax "far" 2.0 times game speed 1.5, over a
		// frame of 1/30 second.
		F(); Near(3, t.localPosition.x);
		// Without the speed entry the object is expected to stay where it is.
		game.Remove("speed");
		F(); Near(3, t.localPosition.x);
		// From x 9, one more step of 3 passes maxPosition.x 10, so the object is expected to
		// restart inside the start range -50 to -40.
		game["speed"] = 1.5; t.localPosition = V(9, 1);
		F();
		Assert.InRange(t.localPosition.x, -50, -40);
	}

	[Fact]
	public void UpDown_Capped()
	{
		GameDB.Tables = new Hashtable { ["parallax"] = new Hashtable { ["global"] = 5.0 } };
		// Seeding twice with 3 makes the test and the component draw the same starting phase t.
		Random.InitState(3); float t = Random.Range(0, Mathf.PI); Random.InitState(3);
		var u = Add<UpDown>(V(1, 2), V(1, 1));
		u.speed = 3; u.scale = 4;
		// The 0.2 added to the phase equals speed 3 over two frames of 1/30 second.
		F(2); Near(2 + Mathf.Sin(t + 0.2f) * 4, u.transform.position.y);
	}

	[Fact]
	public void ScaleUpDown()
	{
		var s = Add<ScaleUpDown>(V(0, 0), V(2, 2, 2));
		s.maxScale = s.speed = 3;
		// The y scale is expected to rise to 5.2 after four frames and fall back to 3.6 after four
		// more.
		F(4); Near(5.2f, s.transform.localScale.y);
		F(4); Near(3.6f, s.transform.localScale.y);
	}

	[Fact]
	public void FloatObject()
	{
		var f = Go().AddComponent<FloatObject>();
		var t = f.transform;
		f.height = 0.5f;
		// After one frame y is expected at height 0.5 times sin(π/30).
		F(); Near(0.5f * Mathf.Sin(Mathf.PI / 30), t.position.y);
		// StopFloat is expected to put the object back at the origin and disable the component.
		f.SendMessage("StopFloat"); F(2);
		Eq(Vector3.zero, t.position); Assert.False(f.enabled);
		f.SendMessage("StartFloat"); f.SendMessage("Jump"); F(2);
		// Jump is expected to lift the object above 2 within two frames, and it then settles back
		// into the float range 0 to 0.5.
		Assert.True(f.enabled && t.position.y > 2);
		F(10); Assert.InRange(t.position.y, 0, 0.5f);
	}

	[Fact]
	public void DistanceAlpha()
	{
		var t = Go().transform;
		var d = Add<DistanceAlpha>(V(0, 0), V(2, 2, 2));
		d.target = t; d.spr = d.gameObject.AddComponent<SpriteRenderer>(); d.minDist = 10; d.maxDist = 110;
		// Target distance 60 lies halfway between minDist 10 and maxDist 110; the test expects
		// alpha 0.75 and scale 2.5.
		t.position = V(60, 0); F();
		Near(0.75f, d.spr.color.a);
		Eq(V(2.5f, 2.5f, 2.5f), d.transform.localScale);
		// A distance of 500 is past maxDist, where alpha is expected to be 0.
		t.position = V(0, 500); F();
		Eq(0f, d.spr.color.a);
	}

	[Fact]
	public void ShakeObject()
	{
		var s = Add<ShakeObject>(V(1, 2, 3), V(1, 1));
		// A 0.5-second shake is still moving the object after 12 frames (0.4 s), and after 20
		// frames it is expected back at exactly (1, 2, 3) with the component disabled.
		F(); s.SendMessage("Shake", 0.5f);
		F(12); Assert.NotEqual(V(1, 2, 3), s.transform.position);
		F(8); Eq(V(1, 2, 3), s.transform.position);
		Assert.False(s.enabled);
	}

	[Fact]
	public void SpriteTrail()
	{
		var target = Go().AddComponent<SpriteRenderer>();
		Sprite a = Spr(), b = Spr();
		target.sprite = a;
		var st = Go(false).AddComponent<SpriteTrail>();
		st.target = target;
		st.trail = new[] { Go(), Go(), Go() }.Select(o => o.AddComponent<SpriteRenderer>()).ToArray();
		// Activating after trail is assigned gives trail alphas that fall by 0.125 per step, from
		// 0.375 down to 0.125.
		st.gameObject.SetActive(true);
		Assert.Equal(new[] { 0.375f, 0.25f, 0.125f }, st.trail.Select(r => r.color.a));
		// After the target changes sprite and moves, the first trail piece is expected to carry
		// the new sprite and the second still the old one.
		target.sprite = b; target.transform.position = V(5, 0); F(4);
		Assert.Same(b, st.trail[0].sprite); Assert.Same(a, st.trail[1].sprite);
		Eq(V(-15, 0, 2), st.trail[1].transform.position);
	}

	[Fact]
	public void SimpleMesh()
	{
		MeshFilter Make() { var g = Go(); g.AddComponent<SimpleMesh>(); return g.AddComponent<MeshFilter>(); }
		// The two filters are expected to share one mesh instance, and SimpleMesh is expected to
		// remove itself after building it.
		MeshFilter a = Make(), b = Make(); F();
		Assert.Same(a.mesh, b.mesh);
		Eq(new Vector2(1, 1), a.mesh.uv[2]);
		Assert.Null(a.GetComponent<SimpleMesh>());
	}

	[Fact]
	public void SpriteColor_Messages()
	{
		GameObject p = Go(), c = Go();
		c.transform.parent = p.transform;
		SpriteRenderer R(GameObject g) { var r = g.AddComponent<SpriteRenderer>(); g.AddComponent<SpriteColor>(); return r; }
		SpriteRenderer rp = R(p), rc = R(c);
		// SendMessage reaches only the parent's own SpriteColor, so the child stays white until
		// BroadcastMessage passes the call down to children.
		p.SendMessage("SetColor", Color.black);
		Eq(Color.black, rp.color);
		Eq(Color.white, rc.color);
		p.BroadcastMessage("SetColor", Color.black);
		Eq(Color.black, rc.color);
	}

	static NumText Num(string text, NumText.ALIGN_FONT align)
	{
		var n = Go().AddComponent<NumText>();
		// Digit sprites are looked up by names built from fontName, as "NumFont_." shows for the
		// character ".".
		n.fontName = "NumFont"; n.text = text; n.align = align; n.digitWidth = 0.5f;
		F(); return n;
	}

	/// <summary>
	/// Digit renderers sit under the first child of the NumText object, one child per character
	/// slot.
	/// </summary>
	static SpriteRenderer Digit(NumText n, int i) => n.transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>();

	[Fact]
	public void NumText_Short()
	{
		var n = Num("p.", NumText.ALIGN_FONT.LEFT);
		Eq("NumFont_.", Digit(n, 1).sprite.name);
		// A two-character text leaves the third slot inactive.
		Assert.False(Digit(n, 2).gameObject.activeSelf);
		// A new font color is applied to the digits on the next frame.
		n.fontColor = new Color(1, 0, 0); F();
		Eq(n.fontColor, Digit(n, 1).color);
	}

	[Theory]
	[InlineData(NumText.ALIGN_FONT.LEFT, 0)]
	[InlineData(NumText.ALIGN_FONT.CENTER, -12)]
	[InlineData(NumText.ALIGN_FONT.RIGHT, -24)]
	public void NumText_Aligned(NumText.ALIGN_FONT align, float dx)
	{
		var n = Num("12345", align);
		// Only three slots are checked, and they show the last three characters of "12345".
		Eq("345", string.Concat(Enumerable.Range(0, 3).Select(i => Digit(n, i).sprite.name[^1])));
		// Slot 2 at x 16 means 8 units per digit, so three digits span 24: CENTER shifts the row
		// by -12 and RIGHT by -24.
		Eq(V(16, 0), Digit(n, 2).transform.localPosition);
		Eq(V(dx, 0), n.transform.GetChild(0).localPosition);
	}

	[Fact]
	public void TextObject()
	{
		// A 960-pixel-high screen over a 480-unit view gives 2 pixels per unit.
		Host.SetScreen(1600, 960); Cam();
		var t = Add<TextObject>(V(100, 50), V(200, 40, 1), false);
		t.style = new GUIStyle { fontSize = 20 };
		t.gameObject.SetActive(true); F();
		// Width and height are the scale 200x40 times 2; x is 800 + 100·2 − 200 = 800 and y,
		// counted from the top, is 480 − 50·2 − 40 = 340.
		Eq(new Rect(800, 340, 400, 80), t.targetRect);
		// The font size doubles along with the pixel scale, from 20 to 40.
		Eq(40, t.style.fontSize);
		t.StartCoroutine(t.FadeOutAlpha(3));
		// Halfway through the fade the alpha is expected at 0.5, and at 0 once it ends.
		F(5); Near(0.5f, t.fontColor.a);
		F(6); Eq(0f, t.fontColor.a);
		t.StartCoroutine(t.FadeInAlpha(3));
		F(11); Eq(1f, t.fontColor.a);
	}

	class Content : ScrollBoxContent
	{
		public Rect box;
		/// <summary>
		/// Records the rectangle it is given and reports a content height of 300.
		/// </summary>
		public override float DrawContent(Rect b) { box = b; return 300; }
	}

	[Fact]
	public void ScrollBox_Drag()
	{
		Cam();
		var s = Add<ScrollBox>(V(0, 150), V(200, 100, 1), false);
		s.skin = new GUISkin();
		var c = (Content)(s.content = s.gameObject.AddComponent<Content>());
		s.gameObject.SetActive(true);
		// Each call sets the mouse and runs one frame, so a change of MouseHeld between calls acts
		// as a press or a release.
		void At(float y, bool held) { Host.MousePosition = V(400, y); Host.MouseHeld = held; F(); }
		// Mouse y counts from the bottom: 390 falls inside the box, and dragging to 420 is
		// expected to scroll by 30.
		At(390, false); F(); At(390, true); At(420, true);
		Eq(30f, s.scrollPos.y);
		// A press that starts outside the box (y 100) does not start a drag, so a later press at
		// 390 leaves the scroll at 30.
		At(100, false); At(390, true);
		Eq(30f, s.scrollPos.y);
		// The content gets a rectangle 16 narrower than the 200-wide box and as tall as
		// DrawContent returned.
		Eq(new Rect(0, 0, 184, 300), c.box);
		var m = Add<ScrollBox>(V(0, 150), V(200, 100, 1), false);
		m.skin = s.skin; m.content = c; m.targetCamera = Camera.main;
		m.gameObject.SetActive(true); F();
		// With targetCamera set, moving the camera up 50 moves the box's top on screen from 40 to
		// 90.
		Camera.main.transform.position = V(0, 50); F();
		Eq(new Rect(300, 90, 200, 100), m.targetRect);
	}

	[Fact]
	public void DisplayLayer_Keys()
	{
		var g = Go();
		var kids = Enumerable.Range(0, 8).Select(i => Go()).ToArray();
		foreach (var k in kids) k.transform.parent = g.transform;
		g.AddComponent<DisplayLayer>();
		// The key is held for one frame and released for one, so each call counts as a new press.
		void Press(KeyCode k) { Host.KeysHeld.Add(k); F(); Host.KeysHeld.Clear(); F(); }
		for (int i = 0; i < 8; i++)
		{
			// Each function key F1 to F8 is expected to hide the matching child and leave earlier
			// ones hidden.
			Press(KeyCode.F1 + i);
			Eq(i + 1, kids.Count(k => !k.activeSelf));
			Assert.False(kids[i].activeSelf);
		}
		// Pressing F1 again shows child 0, and F9 shows every child.
		Press(KeyCode.F1); Assert.True(kids[0].activeSelf);
		Press(KeyCode.F9);
		Assert.All(kids, k => Assert.True(k.activeSelf));
	}

	[Fact]
	public void GiftizWrapper()
	{
		var t = Go().transform;
		t.gameObject.AddComponent<GiftizWrapper>().prefab = new GameObject("Giftiz"); F();
		Eq(1, t.childCount);
		// The prefab is expected to be instantiated as a child, with Unity's "(Clone)" suffix in
		// its name.
		Eq("Giftiz(Clone)", t.GetChild(0).name);
	}

	[Fact]
	public void DestroyInEditor()
	{
		GameObject t = Go(false), g = Go(false);
		g.AddComponent<DestroyInEditor>().target = t;
		g.SetActive(true);
		// Activating the holder is expected to switch the inactive target on.
		Assert.True(t.activeSelf);
	}
}
