// Part of a plain stand-in for the game engine (not the engine itself): the frame loop that the
// host drives, coroutines, messages, triggers, time, input, screen, application and log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // The host's side (example program and tests), not engine API.
    public static class Host
    {
        public static float FrameStep = 1f / 30f;
        public static Action SceneBuilder;
        public static bool QuitRequested;
        public static Vector3 MousePosition;
        public static bool MouseHeld;
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal static bool pendingLoad;
        internal static double gameTime;
        static int frameCount;
        static string dataPath;

        public static string PersistentDataPath
        {
            get
            {
                string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return dataPath ??= Path.Combine(local == "" ? Path.GetTempPath() : local, Assembly.GetEntryAssembly()?.GetName().Name ?? "Game");
            }
            set { dataPath = value; PlayerPrefs.Load(); }
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (var g in objects.ToArray())
                    if (!g.destroyed && g.transform.parent is null) yield return g;
            }
        }

        public static void Frame()
        {
            frameCount++;
            Input.Next();
            gameTime += FrameStep * Time.timeScale;
            Triggers();
            for (bool again = true; again;)
            {
                again = false;
                foreach (var b in Behaviours())
                    if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                    {
                        b.started = again = true;
                        Call(b, "Start");
                    }
            }
            // No FixedUpdate is ever called, unlike Unity, which calls it on a fixed timestep.
            Each("Update");
            foreach (var r in routines.ToArray())
                if (!r.dead && r.wait != 2 && r.frame < frameCount && (r.wait == 0 || gameTime + 1e-6 >= r.until)) Step(r);
            routines.RemoveAll(r => r.dead);
            Each("LateUpdate");
            GUI.Begin();
            Each("OnGUI");
            foreach (var r in routines.ToArray()) if (!r.dead && r.wait == 2) Step(r);
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Purge();
            if (pendingLoad) { pendingLoad = false; LoadScene(); }
        }

        // Destroys every scene object now, then builds the scene again.
        public static void LoadScene()
        {
            Clear();
            SceneBuilder?.Invoke();
        }

        public static void Send(string message, object arg)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy) Message(new List<GameObject> { g }, message, arg, false);
        }

        public static void Reset()
        {
            Clear();
            Time.timeScale = 1;
            gameTime = 0;
            MousePosition = Vector3.zero;
            MouseHeld = false;
            KeysHeld.Clear();
            Input.Clear();
            QuitRequested = pendingLoad = false;
            Social.Active = new LocalPlatform();
        }

        static void Clear()
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent is null) TearDown(g);
            Purge();
            pendingDestroy.Clear();
            routines.Clear();
            touching.Clear();
        }

        static void Purge()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        static void Each(string method)
        {
            foreach (var b in Behaviours()) if (b.Runs) Call(b, method);
        }

        // ---- destroying ----
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                TearDown(g);
                g.transform.Link(null);
            }
            else if (o is Component c && o is not Transform)
            {
                Retire(c);
                c.gameObject.components.Remove(c);
            }
            else if (o is not Transform) o.destroyed = true;
        }

        static void TearDown(GameObject g)
        {
            foreach (var c in g.components.ToArray()) Retire(c);
            foreach (var t in g.transform.children.ToArray()) TearDown(t.gameObject);
            g.destroyed = true;
        }

        static void Retire(Component c)
        {
            if (c is MonoBehaviour b && !b.destroyed)
            {
                b.StopRoutines();
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                b.StopRoutines();
            }
            c.destroyed = true;
        }

        // ---- calls by name ----
        static readonly Dictionary<(Type, string), (MethodInfo m, Type p)[]> methods = new Dictionary<(Type, string), (MethodInfo, Type)[]>();

        static (MethodInfo m, Type p)[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<(MethodInfo, Type)>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var ps = m.GetParameters();
                    if (m.Name == name && ps.Length <= 1 && !m.IsGenericMethodDefinition) list.Add((m, ps.Length == 0 ? null : ps[0].ParameterType));
                }
            return methods[(type, name)] = list.ToArray();
        }

        // Calls the method named so on b: one parameter that accepts arg, or none (arg dropped).
        // A returned IEnumerator runs as b's coroutine. Returns whether b had such a method.
        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo none = null, one = null;
            foreach (var (m, p) in Methods(b.GetType(), name))
            {
                if (p == null) none ??= m;
                else if (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg)) one ??= m;
            }
            MethodInfo pick = arg == null ? none ?? one : one ?? none;
            if (pick == null) return false;
            try
            {
                object r = pick.Invoke(b, BindingFlags.DoNotWrapExceptions, null, pick == one ? new[] { arg } : null, null);
                if (r is IEnumerator e) StartRoutine(b, e);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }

        internal static void Message(List<GameObject> targets, string name, object arg, bool needReceiver)
        {
            bool any = false;
            foreach (var g in targets)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) any |= Call(b, name, arg);
            if (!any && needReceiver) Console.WriteLine("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines ----
        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int wait, frame; // wait: 0 next frame, 1 game time, 2 end of frame
            public double until;
            public bool dead;
        }

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator body)
        {
            if (body == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = b, body = body };
            b.routines.Add(r);
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (r.dead) return;
            if (!more) { r.dead = true; r.owner.routines.Remove(r); return; }
            object y = r.body.Current;
            r.frame = frameCount;
            r.wait = y is WaitForSeconds ? 1 : y is WaitForEndOfFrame ? 2 : 0;
            if (y is WaitForSeconds w) r.until = gameTime + w.seconds;
        }

        // ---- triggers ----
        static void Triggers()
        {
            var live = new List<BoxCollider>();
            foreach (var c in components)
                if (c is BoxCollider b && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) live.Add(b);
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            var enter = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    BoxCollider a = live[i], b = live[j];
                    // No Rigidbody is needed here, while Unity sends trigger messages only when at
                    // least one of the two colliders has one.
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !(a.isTrigger || b.isTrigger) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) enter.Add((a, b));
                }
            touching = now;
            // Only OnTriggerEnter is sent, while Unity also sends OnTriggerStay and OnTriggerExit.
            foreach (var (a, b) in enter)
            {
                Message(new List<GameObject> { a.gameObject }, "OnTriggerEnter", b, false);
                Message(new List<GameObject> { b.gameObject }, "OnTriggerEnter", a, false);
            }
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Box(a, out var ca, out var sa);
            Box(b, out var cb, out var sb);
            // Tests overlap on x and y only, ignoring z and rotation, unlike Unity's 3D
            // BoxCollider; centres 0.5 apart with sizes 1 and 1 give 1 < 2, an overlap, while
            // centres 1 apart give 2 < 2, so touching edges don't count.
            return Math.Abs(ca.x - cb.x) * 2 < sa.x + sb.x && Math.Abs(ca.y - cb.y) * 2 < sa.y + sb.y;
        }

        static void Box(BoxCollider c, out Vector3 center, out Vector3 size)
        {
            Vector3 s = c.transform.lossyScale;
            center = c.transform.position + Vector3.Scale(c.center, s);
            size = Vector3.Scale(c.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// A fixed step per frame times the scale, unlike Unity, where it is the measured time of
        /// the last frame; at the default step and scale 1 it is about 0.0333.
        /// </summary>
        public static float deltaTime => Host.FrameStep * timeScale;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 800;
        public static int height { get; internal set; } = 480;
    }

    public enum KeyCode
    {
        None = 0, Escape = 27,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9
    }

    public static class Input
    {
        static bool held, wasHeld;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }

        internal static void Next()
        {
            wasHeld = held;
            held = Host.MouseHeld;
            mousePosition = Host.MousePosition;
            lastKeys = keys;
            keys = new HashSet<KeyCode>(Host.KeysHeld);
        }

        internal static void Clear()
        {
            held = wasHeld = false;
            mousePosition = Vector3.zero;
            keys.Clear();
            lastKeys.Clear();
        }

        /// <summary>
        /// Only button 0 is tracked, and any other button reads as never pressed, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
    }

    public static class Application
    {
        /// <summary>
        /// Always 0, and LoadLevel ignores its index and rebuilds the same scene, while in Unity
        /// both refer to the level index.
        /// </summary>
        public static int loadedLevel => 0;
        public static string persistentDataPath => Host.PersistentDataPath;
        // Takes effect at the end of the frame.
        public static void LoadLevel(int index) => Host.pendingLoad = true;
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
    }
}
