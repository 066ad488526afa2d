// Stand-in for the Unity engine's API (UnityEngine), which can't run here: only what the game's
// scripts call, plus Engine, the loop that the host (example/) drives one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Unity's == null: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : (object)a == (object)b;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object Clone() { return (Object)MemberwiseClone(); }

        public static T[] FindObjectsOfType<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject g in GameObject.all.ToArray())
                if (g.activeInHierarchy) found.AddRange(g.GetComponents<T>());
            return found.ToArray();
        }

        public static T FindObjectOfType<T>()
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        // A copy with its children and components; references to the original's own objects point
        // at the copy's.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            // The copy keeps the original's name, while Unity's Instantiate appends "(Clone)" to
            // it.
            GameObject copy = original.Copy(null, map);
            foreach (Object o in map.Values)
                for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(o);
                        Object r;
                        if (v is Object && map.TryGetValue((Object)v, out r)) f.SetValue(o, r);
                        Object[] a = v as Object[];
                        if (a == null) continue;
                        a = (Object[])a.Clone();
                        for (int i = 0; i < a.Length; i++)
                            if ((object)a[i] != null && map.TryGetValue(a[i], out r)) a[i] = r;
                        f.SetValue(o, a);
                    }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy) copy.Propagate(true);
            return copy;
        }

        public static void Destroy(Object o, float t = 0f)
        {
            Engine.pending.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal virtual void Kill() { destroyed = true; }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        /// <summary>
        /// Any string can be set or searched as a tag here, while Unity throws for a tag not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour && activeInHierarchy) ((Behaviour)(Component)c).Wake(true);
            return c;
        }

        public T GetComponent<T>()
        {
            T[] found = GetComponents<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        public void SetActive(bool on)
        {
            bool was = activeInHierarchy;
            active = on;
            if (was != activeInHierarchy) Propagate(!was);
        }

        // Awake and OnEnable, or OnDisable, for this object's behaviours and its active children's.
        internal void Propagate(bool on)
        {
            foreach (Component c in components.ToArray())
                if (c is Behaviour) ((Behaviour)c).Wake(on);
            foreach (Transform t in transform.children.ToArray())
                if (t.gameObject.active) t.gameObject.Propagate(on);
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = (GameObject)Clone();
            g.components = new List<Component>();
            all.Add(g);
            map[this] = g;
            foreach (Component c in components)
            {
                Component k = (Component)c.Clone();
                k.gameObject = g;
                if (k is Behaviour) ((Behaviour)k).started = ((Behaviour)k).awake = false;
                g.components.Add(k);
                map[c] = k;
            }
            g.transform = (Transform)map[transform];
            g.transform.parent = parent;
            g.transform.children = new List<Transform>();
            foreach (Transform t in transform.children) g.transform.children.Add(t.gameObject.Copy(g.transform, map).transform);
            return g;
        }

        /// <summary>
        /// Destroying an object here calls OnDisable on its enabled behaviours but never OnDestroy,
        /// which Unity calls on each.
        /// </summary>
        internal override void Kill()
        {
            if (destroyed) return;
            if (activeInHierarchy) Propagate(false);
            active = false;
            destroyed = true;
            foreach (Transform t in transform.children.ToArray()) t.gameObject.Kill();
            foreach (Component c in components) c.destroyed = true;
            transform.SetParent(null);
            all.Remove(this);
        }

        /// <summary>
        /// A message that no component has is ignored here, while Unity's SendMessage, which by
        /// default requires a receiver, logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray()) c.Call(methodName, value);
        }

        /// <summary>
        /// Only whole names match here; Unity also reads a name containing '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return all.Find(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        internal object Call(string method, params object[] args)
        {
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == method && m.GetParameters().Length == args.Length)
                    return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return null;
        }

        /// <summary>
        /// A destroyed component gets no OnDisable or OnDestroy call here, unlike in Unity.
        /// </summary>
        internal override void Kill()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started, awake;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        internal void Wake(bool on)
        {
            if (on && !awake)
            {
                awake = true;
                Call("Awake");
            }
            if (enabled) Call(on ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName)
        {
            Engine.Advance(new Engine.Routine { owner = this, it = (IEnumerator)Call(methodName) });
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The engine's loop: the host runs one frame of a given length with Step.
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public float wait; }
        static List<Routine> routines = new List<Routine>();
        internal static List<KeyValuePair<Object, float>> pending = new List<KeyValuePair<Object, float>>();

        internal static void Advance(Routine r)
        {
            routines.Remove(r);
            if (!r.it.MoveNext()) return;
            WaitForSeconds w = r.it.Current as WaitForSeconds;
            r.wait = w == null ? 0f : w.seconds;
            routines.Add(r);
        }

        public static void Step(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in Object.FindObjectsOfType<Behaviour>())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (Behaviour b in Object.FindObjectsOfType<Behaviour>())
                if (b.started && b.isActiveAndEnabled) b.Call("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if ((r.wait -= Time.deltaTime) <= 0f) Advance(r);
            }
            foreach (KeyValuePair<Object, float> p in pending.ToArray())
                if (p.Value <= Time.time)
                {
                    pending.Remove(p);
                    p.Key.Kill();
                }
        }

        // Unloads the scene and resets the clock.
        public static void Clear()
        {
            foreach (GameObject g in GameObject.all.ToArray()) g.Kill();
            routines.Clear();
            pending.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
        }
    }

    public class Transform : Component
    {
        Vector3 local;
        public Quaternion rotation;
        public Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Only the parent's position is added, so children don't turn or scale with their
            // parent as they do in Unity.
            get { return parent == null ? local : parent.position + local; }
            set { local = parent == null ? value : value - parent.position; }
        }

        public Vector3 forward
        {
            get
            {
                float x = rotation.eulerAngles.x * Mathf.Deg2Rad, y = rotation.eulerAngles.y * Mathf.Deg2Rad;
                return new Vector3(Mathf.Sin(y) * Mathf.Cos(x), -Mathf.Sin(x), Mathf.Cos(y) * Mathf.Cos(x));
            }
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude == 0f) return;
            rotation = Quaternion.Euler(new Vector3(-(float)Math.Asin(d.y / d.magnitude), (float)Math.Atan2(d.x, d.z), 0f) * Mathf.Rad2Deg);
        }

        public void SetParent(Transform p)
        {
            Vector3 w = position;
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
            position = w;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { return magnitude > 0f ? this * (1f / magnitude) : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static float Angle(Vector3 a, Vector3 b)
        {
            float m = a.magnitude * b.magnitude;
            return m == 0f ? 0f : (float)Math.Acos(Math.Clamp(Dot(a, b) / m, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
    }

    // Kept as Euler angles in degrees, which is all the scripts read.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0), Rad2Deg = (float)(180.0 / Math.PI);
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
    }

    public static class Random
    {
        static System.Random r = new System.Random();
        public static void InitState(int seed) { r = new System.Random(seed); }
        /// <summary>
        /// The maximum is never returned here, as NextDouble stays below 1, while Unity's float
        /// Range includes it.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)r.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return r.Next(min, max); }
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, while Unity writes PlayerPrefs to disk so
        /// that they last between runs.
        /// </summary>
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return prefs.ContainsKey(key) ? (int)prefs[key] : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.ContainsKey(key) ? (string)prefs[key] : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public enum SystemLanguage { English, Russian, Ukrainian, German, French, Spanish }

    public static class Application
    {
        /// <summary>
        /// Fixed fields that a host can set, where Unity reports the device the game runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string lastURL, lastLevel;
        /// <summary>
        /// OpenURL and LoadLevel only record and log their argument here; no page opens and no
        /// scene loads, as they would in Unity.
        /// </summary>
        public static void OpenURL(string url) { lastURL = url; Debug.Log("OpenURL " + url); }
        public static void LoadLevel(string name) { lastLevel = name; Debug.Log("LoadLevel " + name); }
        public static void LoadLevel(int index) { LoadLevel(index.ToString()); }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    // A sphere of a radius around its object.
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest collider along the ray on a layer of the mask; one around the origin is skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 o = c.transform.position - origin;
                float along = Vector3.Dot(o, d), off = o.sqrMagnitude - along * along, r2 = c.radius * c.radius;
                if ((layerMask & 1 << c.gameObject.layer) == 0 || o.sqrMagnitude <= r2 || along < 0f || off > r2) continue;
                float dist = along - (float)Math.Sqrt(r2 - off);
                if (dist > maxDistance) continue;
                maxDistance = dist;
                hitInfo.collider = c;
            }
            return hitInfo.collider != null;
        }
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Every force is added straight to velocity whatever the mode or mass, while in Unity
        /// Force mode scales by mass and the physics step, and Impulse by mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        Dictionary<int, int> ints = new Dictionary<int, int>();
        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetInteger(int id, int value) { ints[id] = value; }
    }
}
