// Part of a plain stand-in for the game engine (not the engine itself): objects, components,
// transforms, behaviours and their life cycle, cloning and destroying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;
        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// Compares by reference only, so a destroyed object is not Equals(null) here, whereas
        /// Unity's Equals treats it as null, as the == operator does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !Host.pendingDestroy.Contains(obj)) Host.pendingDestroy.Add(obj);
        }

        // Clones a whole object tree; the clone is a root and wakes at once when active.
        public static Object Instantiate(Object original)
        {
            if (original is Component oc)
            {
                var g = (GameObject)Instantiate(oc.gameObject);
                return g.components[oc.gameObject.components.IndexOf(oc)];
            }
            // Any other kind of Object, such as a Material, throws here, while Unity can clone
            // those.
            if (original is not GameObject src) throw new NotSupportedException("Instantiate " + original?.GetType().Name);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            // Only the public instance fields of each MonoBehaviour are copied, with references
            // into the cloned tree remapped; Unity also copies private fields marked
            // SerializeField.
            foreach (var pair in map)
                if (pair.Key is MonoBehaviour from)
                    foreach (var f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        f.SetValue(pair.Value, MapRef(f.GetValue(from), map));
            copy.Refresh();
            return copy;
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, activeSelf = s.activeSelf };
            map[s] = g;
            foreach (var c in s.components)
            {
                Component n = c is Transform ? g.transform : g.Attach(c.GetType());
                n.CopyFrom(c);
                map[c] = n;
            }
            foreach (var ch in s.transform.children) CloneTree(ch.gameObject, map).transform.Link(g.transform);
            return g;
        }

        static object MapRef(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : v;
            if (v is not Array a) return v;
            var c = (Array)a.Clone();
            for (int i = 0; i < c.Length; i++) c.SetValue(MapRef(c.GetValue(i), map), i);
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool wasActive = true;
        /// <summary>
        /// Any string is accepted, while Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = (Transform)Attach(typeof(Transform));
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Refresh();
        }

        // Brings the subtree's behaviours in line with its activity: Awake, OnEnable/OnDisable,
        // and coroutines stopped on deactivation.
        internal void Refresh()
        {
            if (destroyed) return;
            bool now = activeInHierarchy;
            if (wasActive && !now)
                foreach (var c in components) (c as MonoBehaviour)?.StopRoutines();
            wasActive = now;
            foreach (var c in components.ToArray()) (c as MonoBehaviour)?.Refresh();
            foreach (var t in transform.children.ToArray()) t.gameObject.Refresh();
        }

        internal Component Attach(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            Host.components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach(typeof(T));
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in components) if (c is T t) return t;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component => activeInHierarchy ? Find<T>(this) : null;

        static T Find<T>(GameObject g) where T : Component
        {
            T found = g.GetComponent<T>();
            if (found is not null) return found;
            foreach (var ch in g.transform.children)
                if (ch.gameObject.activeSelf && Find<T>(ch.gameObject) is T r) return r;
            return null;
        }

        // Self and active descendants; disabled components included.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> list) where T : Component
        {
            foreach (var c in g.components) if (c is T t) list.Add(t);
            foreach (var ch in g.transform.children) if (ch.gameObject.activeSelf) Collect(ch.gameObject, list);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = 0) =>
            Host.Message(new List<GameObject> { this }, methodName, value, options == 0);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = 0)
        {
            var list = new List<GameObject>();
            for (Transform t = transform; t is not null; t = t.parent) list.Add(t.gameObject);
            Host.Message(list, methodName, value, options == 0);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = 0)
        {
            var list = new List<GameObject>();
            Walk(this, list);
            Host.Message(list, methodName, value, options == 0);
        }

        static void Walk(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (var ch in g.transform.children) if (ch.gameObject.activeSelf) Walk(ch.gameObject, list);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public Collider collider => gameObject.collider;
        public Camera camera => gameObject.camera;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = 0) =>
            gameObject.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = 0) =>
            gameObject.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = 0) =>
            gameObject.BroadcastMessage(methodName, value, options);

        // Copies the state a clone keeps (Instantiate).
        internal virtual void CopyFrom(Component src) { }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        internal Vector3 euler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// localRotation stays unchanged, unlike Unity, where Rotate turns the transform.
        /// </summary>
        public void Rotate(Vector3 eulers) => euler += eulers;

        // Re-parenting keeps the local values.
        public Transform parent
        {
            get => parentT;
            // Unity's parent setter keeps the world position instead, changing the local values.
            set
            {
                if (ReferenceEquals(value, parentT)) return;
                Link(value);
                gameObject.Refresh();
            }
        }

        internal void Link(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position
        {
            // Ignores every rotation, unlike Unity: the world position is the parent's position
            // plus the local position times the parent's lossy scale, e.g. a parent at (1,0,0)
            // scaled 2 with local (3,0,0) gives (7,0,0).
            get => parentT is null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set
            {
                if (parentT is null) { localPosition = value; return; }
                Vector3 d = value - parentT.position, s = parentT.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        internal override void CopyFrom(Component src)
        {
            var t = (Transform)src;
            localPosition = t.localPosition; localScale = t.localScale; localRotation = t.localRotation; euler = t.euler;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; (this as MonoBehaviour)?.Refresh(); }
        }
        internal override void CopyFrom(Component src) => isEnabled = ((Behaviour)src).isEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        internal readonly List<Host.Routine> routines = new List<Host.Routine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        internal bool Runs => started && !destroyed && enabled && gameObject.activeInHierarchy;

        internal void StopRoutines()
        {
            foreach (var r in routines) r.dead = true;
            routines.Clear();
        }

        internal void Refresh()
        {
            if (destroyed) return;
            if (!awoken && gameObject.activeInHierarchy) { awoken = true; Host.Call(this, "Awake"); }
            bool on = !destroyed && enabled && gameObject.activeInHierarchy;
            if (awoken && on != live) { live = on; Host.Call(this, on ? "OnEnable" : "OnDisable"); }
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal Coroutine() { } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void CopyFrom(Component src)
        {
            var b = (BoxCollider)src;
            enabled = b.enabled; isTrigger = b.isTrigger; center = b.center; size = b.size;
        }
    }
}
