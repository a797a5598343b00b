// Part of a plain stand-in for the game engine (not the engine itself): camera, sprites, textures
// (real PNG), meshes, resources and an immediate-mode GUI that draws nothing. No renderer.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Orthographic only: the camera's position is the screen centre.
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        // The first active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Host.components)
                    if (c is Camera k && !k.destroyed && k.enabled && k.tag == "MainCamera" && k.gameObject.activeInHierarchy) return k;
                return null;
            }
        }

        float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        /// <summary>
        /// Screen mapping assumes an orthographic camera covering the whole screen: the
        /// orthographic flag and rect are not used, unlike Unity, which applies perspective and the
        /// viewport rect.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = PixelsPerUnit;
            return new Vector3((p.x - c.x) * k + Screen.width * 0.5f, (p.y - c.y) * k + Screen.height * 0.5f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = PixelsPerUnit;
            return new Vector3((p.x - Screen.width * 0.5f) / k + c.x, (p.y - Screen.height * 0.5f) / k + c.y, p.z + c.z);
        }

        internal override void CopyFrom(Component src)
        {
            base.CopyFrom(src);
            var c = (Camera)src;
            orthographic = c.orthographic; orthographicSize = c.orthographicSize; rect = c.rect;
        }
    }

    // 100 pixels per world unit.
    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        internal Sprite() { }
        /// <summary>
        /// The pivot is dropped and pixels per unit are fixed at 100; Unity keeps the pivot, which
        /// also shifts the renderer's bounds.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class SpriteRenderer : Component
    {
        Material mat;
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
        public Material material => mat ??= new Material();

        // Centred on the position; the sprite's size in units times the absolute lossy scale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, size = Vector3.zero;
                if (sprite != null) size = new Vector3(sprite.rect.width / 100f * Math.Abs(s.x), sprite.rect.height / 100f * Math.Abs(s.y), 0);
                return new Bounds(transform.position, size);
            }
        }

        internal override void CopyFrom(Component src)
        {
            var r = (SpriteRenderer)src;
            sprite = r.sprite; color = r.color; enabled = r.enabled;
        }
    }

    // Keeps the values set on it; there is no shader.
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Material() { }
        public void SetVector(string propertyName, Vector4 vector) => vectors[propertyName] = vector;
        public Vector4 GetVector(string propertyName) => vectors.TryGetValue(propertyName, out var v) ? v : Vector4.zero;
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : default;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        internal override void CopyFrom(Component src) => mesh = ((MeshFilter)src).mesh;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text, unlike Unity, which reports the graphics API in use.
        /// </summary>
        public static string graphicsDeviceVersion => "Stand-in (no graphics device)";
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    // Pixels kept as Color32, y = 0 at the bottom row.
    public class Texture2D : Object
    {
        Color32[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        /// <summary>
        /// Format and mipmap are ignored: every texture stores RGBA, even RGB24.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) => Resize(width, height);

        void Resize(int w, int h)
        {
            width = w; height = h;
            pixels = new Color32[w * h];
            Array.Fill(pixels, new Color32(0, 0, 0, 255));
        }

        /// <summary>
        /// Out-of-range coordinates always clamp, whatever wrapMode says, while Unity repeats them
        /// when wrapMode is Repeat; with width 4, x = 5 reads column 3 here.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>
        /// Does nothing, unlike Unity, which sends the pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // The back buffer is blank (black) without a renderer.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        // Copies the one texture in, scaled down (nearest) so neither side exceeds maximumAtlasSize.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            // Only textures[0] is packed and padding is ignored, while Unity packs every texture
            // and returns one rect per texture.
            Texture2D src = textures[0];
            float k = Math.Min(1f, (float)maximumAtlasSize / Math.Max(src.width, src.height));
            int w = Math.Max(1, (int)(src.width * k)), h = Math.Max(1, (int)(src.height * k));
            Resize(w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) pixels[y * w + x] = src.pixels[y * src.height / h * src.width + x * src.width / w];
            return new[] { new Rect(0, 0, 1, 1) };
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int o = ((height - 1 - y) * width + x) * 4;
                    data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a;
                }
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        // Decodes a PNG (or other stb format) and takes its size.
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]);
                }
            return true;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset(string text) => this.text = text;
    }

    // Assets come from the Resources/ folder beside the running program.
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string[] Files(string dir, string pattern)
        {
            if (!Directory.Exists(dir)) return new string[0];
            var files = Directory.GetFiles(dir, pattern);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        // A TextAsset from the file path.* (any extension).
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Root, path);
            var files = Files(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*");
            // Any type other than TextAsset gives null, whereas Unity loads assets of many types.
            if (files.Length == 0 || !typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset(File.ReadAllText(files[0])) { name = Path.GetFileName(full) } as T;
        }

        // One sprite per PNG in the folder path/, in ordinal name order.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            if (!typeof(T).IsAssignableFrom(typeof(Sprite))) return list.ToArray();
            foreach (var f in Files(Path.Combine(Root, path), "*.png"))
            {
                string name = Path.GetFileNameWithoutExtension(f);
                var tex = new Texture2D(1, 1) { name = name };
                tex.LoadImage(File.ReadAllBytes(f));
                var s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                s.name = name;
                list.Add(s as T);
            }
            return list.ToArray();
        }

        public static void UnloadUnusedAssets() { }
    }

    // Immediate-mode GUI: draws nothing; buttons answer the mouse release.
    public static class GUI
    {
        static readonly Stack<Vector2> saved = new Stack<Vector2>();
        static Vector2 origin;
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; }

        // Buttons that were drawn under the press: only these can answer its release.
        static readonly List<Rect> pressed = new List<Rect>();

        internal static void Begin()
        {
            saved.Clear();
            origin = Vector2.zero;
            if (Input.GetMouseButtonDown(0)) pressed.Clear();
        }
        static void Push(float x, float y) { saved.Push(origin); origin += new Vector2(x, y); }
        static void Pop() { if (saved.Count > 0) origin = saved.Pop(); }

        // True on the frame the mouse is released inside, when it was also pressed inside while the
        // button was drawn (GUI space: origin top-left, y down).
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Vector3 m = Input.mousePosition;
            var r = new Rect(position.x + origin.x, position.y + origin.y, position.width, position.height);
            bool inside = r.Contains(new Vector2(m.x, Screen.height - m.y));
            if (Input.GetMouseButtonDown(0) && inside) pressed.Add(r);
            return Input.GetMouseButtonUp(0) && inside && pressed.Contains(r);
        }

        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void BeginGroup(Rect position) => Push(position.x, position.y);
        public static void EndGroup() => Pop();

        /// <summary>
        /// The returned position is always the one passed in, so the view never scrolls from input,
        /// and nothing is clipped; Unity returns the position as changed by the user.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Push(position.x - scrollPosition.x, position.y - scrollPosition.y);
            return scrollPosition;
        }

        public static void EndScrollView() => Pop();
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public int fontSize;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();

        // An estimate: lines of 1.2 × fontSize; wrapping at an average glyph width of 0.5 × fontSize.
        public float CalcHeight(GUIContent content, float width)
        {
            float size = fontSize > 0 ? fontSize : 12;
            int perLine = wordWrap && width > 0 ? Math.Max(1, (int)(width / (0.5f * size))) : int.MaxValue;
            int lines = 0;
            foreach (var line in (content?.text ?? "").Split('\n'))
                lines += Math.Max(1, (int)Math.Ceiling(line.Length / (double)perLine));
            return lines * 1.2f * size;
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) => this.text = text;
    }
}
