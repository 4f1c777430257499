// Stand-in for the game engine's API (UnityEngine), not the engine itself: behaviours and their
// coroutines, the frame step that the host drives, copies of objects, input that the host sets,
// an orthographic camera, and rays and triggers against box colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield at once, as the engine does; an inactive object starts none.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) return null;
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == (object)this).ToList()) Engine.End(c, false);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame advances exactly 0.02 s in this stub, whereas Unity measures each frame's
        /// real duration.
        /// </summary>
        public static float deltaTime = 0.02f;
        internal static double now;
        public static float time => (float)now;
        public static int frameCount;
    }

    /// <summary>Input state that the host sets before each frame.</summary>
    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<string> buttonsDown = new HashSet<string>();
        public static bool keyHeld, mouseHeld, mouseDown, mouseUp;
        public static Vector3 mousePosition;

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
        /// <summary>
        /// Only button 0 ever reports in this stub, whereas Unity reports the right and middle
        /// buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool anyKey => keyHeld || mouseHeld;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 800 by 600 in this stub, whereas Unity reports the actual window
        /// size.
        /// </summary>
        public static int width = 800, height = 600;
    }

    public static class Application
    {
        /// <summary>The host builds level n into the emptied scene.</summary>
        public static Action<int> buildLevel;
        public static int loadedLevel;
        internal static int pending = -1;

        /// <summary>Replaces the scene with level n at the end of the frame.</summary>
        public static void LoadLevel(int n) => pending = n;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;

        public bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default;
            return Live && Hit(ray, distance, ref hit);
        }

        internal bool Live => enabled && gameObject.activeInHierarchy && !gameObject.destroyed;
        /// <summary>
        /// Only BoxCollider overrides this, so other collider types are never hit in this stub,
        /// whereas Unity tests every collider shape.
        /// </summary>
        internal virtual bool Hit(Ray ray, float distance, ref RaycastHit hit) => false;
        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        /// <summary>The ray in the box's own space against its slabs; a ray that starts inside misses.</summary>
        internal override bool Hit(Ray ray, float distance, ref RaycastHit hit)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return false;
                    continue;
                }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            if (enter > exit || enter < 0f) return false;
            Vector3 point = transform.TransformPoint(o + d * enter + center);
            float dist = (point - ray.origin).magnitude;
            if (dist > distance) return false;
            hit = new RaycastHit { collider = this, point = point, distance = dist };
            return true;
        }

        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2);
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return (min, max);
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray.origin, ray.direction, out hit, distance, ~(1 << 2));

        /// <summary>The nearest box collider on the mask's layers.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = default;
            bool any = false;
            Ray ray = new Ray(origin, direction);
            foreach (Collider c in Engine.All<Collider>())
            {
                RaycastHit h = default;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Live && c.Hit(ray, distance, ref h) && (!any || h.distance < hit.distance))
                {
                    hit = h;
                    any = true;
                }
            }
            return any;
        }
    }

    /// <summary>An orthographic camera looking along its forward axis; the screen is Screen.width by Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// The first enabled, active camera in this stub, whereas Unity's main is the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation *
            new Vector3((p.x / Screen.width * 2f - 1f) * HalfWidth, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / HalfWidth / 2f + 0.5f, l.y / orthographicSize / 2f + 0.5f, l.z);
        }

        /// <summary>The host's call: the pixel under a world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    /// <summary>The scene and its frame step, which the host drives.</summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<T> All<T>() where T : Component =>
            objects.ToList().SelectMany(g => g.components.OfType<T>().ToList()).Where(c => !c.destroyed);

        /// <summary>The host's start: an empty scene at time 0, no input, then level 0.</summary>
        public static void Boot(Action<int> buildLevel)
        {
            Clear();
            Time.now = 0;
            Time.frameCount = 0;
            Input.axes.Clear();
            Input.buttonsDown.Clear();
            Input.keyHeld = Input.mouseHeld = Input.mouseDown = Input.mouseUp = false;
            Application.pending = -1;
            Application.loadedLevel = 0;
            Application.buildLevel = buildLevel;
            buildLevel(0);
        }

        /// <summary>Empties the scene; static fields keep their values.</summary>
        public static void Clear()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            touching.Clear();
        }

        /// <summary>One frame: awake, triggers, Start, Update, coroutines, end of frame, destroys, level load.</summary>
        public static void Step()
        {
            Time.now += Time.deltaTime;
            Time.frameCount++;
            foreach (MonoBehaviour m in pendingAwake.ToList()) if (m.gameObject.inScene && m.gameObject.activeInHierarchy) Awake(m);
            Triggers();
            List<MonoBehaviour> live = All<MonoBehaviour>().Where(m => m.enabled && m.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour m in live.Where(m => !m.started)) { m.started = true; Call(m, "Start"); }
            foreach (MonoBehaviour m in live) if (!m.destroyed) Call(m, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.frame >= Time.frameCount || c.wait is WaitForEndOfFrame || c.wait is Coroutine) continue;
                if (c.wait is WaitForSeconds && Time.now < c.until - 1e-6) continue;
                Advance(c);
            }
            foreach (Coroutine c in coroutines.Where(c => c.wait is WaitForEndOfFrame).ToList()) Advance(c);
            foreach (Object o in toDestroy.ToList()) Remove(o);
            toDestroy.Clear();
            if (Application.pending >= 0)
            {
                int level = Application.pending;
                Application.pending = -1;
                Clear();
                Application.loadedLevel = level;
                Application.buildLevel(level);
            }
        }

        internal static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { End(c, false); return; }
            if (!c.routine.MoveNext()) { End(c, true); return; }
            if (c.done) return;
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.until = Time.now + w.seconds;
        }

        internal static void End(Coroutine c, bool finished)
        {
            c.done = true;
            coroutines.Remove(c);
            if (finished) foreach (Coroutine parent in coroutines.Where(p => p.wait == c).ToList()) Advance(parent);
        }

        static void Awake(MonoBehaviour m)
        {
            pendingAwake.Remove(m);
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Awake(m);
            foreach (Transform child in g.transform) AwakeTree(child.gameObject);
        }

        static void Call(MonoBehaviour m, string name, params object[] args)
        {
            Type t = m.GetType();
            if (!methods.TryGetValue((t, name), out MethodInfo method))
                methods[(t, name)] = method = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (method != null && method.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine) m.StartCoroutine(routine);
        }

        /// <summary>OnTriggerEnter on the first frame that a trigger's box overlaps another collider's, OnTriggerStay after.</summary>
        static void Triggers()
        {
            // Overlap is tested between world-space boxes, with no Rigidbody needed and no
            // OnTriggerExit ever sent in this stub. Unity needs a Rigidbody on one side and sends
            // OnTriggerExit when the colliders part.
            Dictionary<Collider, (Vector3, Vector3)> live = All<Collider>().Where(c => c.Live).ToDictionary(c => c, c => c.Bounds());
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in live.Keys.Where(c => c.isTrigger))
                foreach (Collider o in live.Keys)
                {
                    if (o.gameObject == t.gameObject) continue;
                    var (a0, a1) = live[t];
                    var (b0, b1) = live[o];
                    if (a0.x > b1.x || b0.x > a1.x || a0.y > b1.y || b0.y > a1.y || a0.z > b1.z || b0.z > a1.z) continue;
                    now.Add((t, o));
                    string message = touching.Contains((t, o)) ? "OnTriggerStay" : "OnTriggerEnter";
                    foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, message, o);
                    foreach (MonoBehaviour m in o.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, message, t);
                }
            touching = now;
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is GameObject g)
            {
                objects.Remove(g);
                g.transform.SetParent(null);
                foreach (Component c in g.components) Remove(c);
                foreach (Transform child in g.transform) Remove(child.gameObject);
            }
            else if (o is MonoBehaviour m)
                foreach (Coroutine c in coroutines.Where(c => c.owner == (object)m).ToList()) End(c, false);
        }

        /// <summary>Copies a whole hierarchy into the scene; references inside it point at the copy.</summary>
        internal static GameObject Clone(GameObject source)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetParent(parent);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        /// <summary>A script's public fields, and all of an engine component's own fields, as the engine copies them.</summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || t.Assembly == typeof(Engine).Assembly)) f.SetValue(to, Map(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
