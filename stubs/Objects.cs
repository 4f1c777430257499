// Stand-in for the game engine's API (UnityEngine), not the engine itself: objects, components
// and the transform hierarchy. Nothing is drawn, played or simulated; the components keep what
// the game sets on them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Scene objects register with Engine as they are made: a new GameObject joins Engine.objects
    /// and gets a Transform, Attach queues each added MonoBehaviour in Engine.pendingAwake, and
    /// Destroy queues live objects in Engine.toDestroy. Transforms keep a parent link and a child
    /// list, and find their world position, rotation and scale by recursing up through their
    /// parents. AudioSource reports clips that start through its static played hook.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>A destroyed object tests false and equals null, as in the engine.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Given a component, Unity returns the matching component on the clone, but this returns
        /// the cloned GameObject, so casting the result to the component's type does not work here.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Clone(original as GameObject ?? ((Component)original).gameObject);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.AwakeTree(copy);
            return copy;
        }

        /// <summary>Takes effect at the end of the frame; null is ignored.</summary>
        public static void Destroy(Object o)
        {
            if (o) Engine.toDestroy.Add(o);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public int layer;
        internal bool activeSelf = true, inScene = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m) Engine.pendingAwake.Add(m);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Attach((Component)Activator.CreateInstance(typeof(T)));
        public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && inScene && activeInHierarchy) Engine.AwakeTree(this);
        }

        /// <summary>Takes this object and its children out of the scene, as a prefab to copy (the host's call).</summary>
        public GameObject AsPrefab()
        {
            inScene = false;
            Engine.objects.Remove(this);
            foreach (Transform child in transform) child.gameObject.AsPrefab();
            return this;
        }

        public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name && g.activeInHierarchy && !g.destroyed);

        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public GUIText guiText => GetComponent<GUIText>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Renderer renderer => gameObject.renderer;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public Collider collider => gameObject.collider;
        public GUIText guiText => gameObject.guiText;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>Keeps the world position, rotation and scale, as the engine does.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
            Vector3 l = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
        }

        public void LookAt(Vector3 target)
        {
            Vector3 f = target - position;
            if (f.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(f, Vector3.up);
        }

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        /// <summary>
        /// Matches only a direct child's exact name; Unity also follows paths such as "a/b" down
        /// the hierarchy, which find nothing here.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;

        /// <summary>Each renderer gets its own copy of the material on first use, as in the engine.</summary>
        public Material material
        {
            get
            {
                if (shared != null && shared.owner != this) shared = new Material(shared) { owner = this };
                return shared;
            }
            set => shared = value;
        }
    }

    public class Material : Object
    {
        internal Renderer owner;
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0f;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>One on an inactive object plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        /// <summary>Told of every clip that starts, so the host can say what a player hears.</summary>
        public static Action<AudioSource, AudioClip> played;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, bypassEffects, bypassReverbZones, isPlaying;

        bool Live => enabled && gameObject.activeInHierarchy;
        public void Play() { isPlaying = clip != null && Live; if (isPlaying) played?.Invoke(this, clip); }
        public void PlayOneShot(AudioClip oneShot) { if (Live) played?.Invoke(this, oneShot); }
        /// <summary>
        /// Does nothing here, so isPlaying keeps its value; Unity's Stop halts the clip and
        /// isPlaying turns false.
        /// </summary>
        public void Stop() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    /// <summary>Keeps what is set on it; its forces and torques move nothing.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public void AddForce(Vector3 force) { }
        public void AddRelativeForce(float x, float y, float z) { }
        public void AddRelativeTorque(float x, float y, float z) { }
    }
}
