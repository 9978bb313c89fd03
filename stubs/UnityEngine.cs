// Stand-in for the Unity engine, which does not run here: a plain runtime written for this project,
// holding only the members its scripts call. One scene is loaded at a time; Engine (not a Unity API)
// lays scenes out through the host's builders, runs frames at a fixed 0.02 s step and delivers
// trigger entries. Transforms move with their parents but do not turn with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<(string name, Action build)> Scenes = new List<(string, Action)>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static string Scene;
        public static bool HasQuit;
        internal static readonly List<Routine> Routines = new List<Routine>();
        internal static string pending;
        static bool building;

        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public string invoke; public double at; public bool done; }

        public static void Load(string name)
        {
            Objects.Clear();
            Routines.Clear();
            Scene = name;
            pending = null;
            building = true;
            Scenes.First(s => s.name == name).build?.Invoke();
            building = false;
            foreach (var o in Objects.ToList()) Wake(o);
        }

        internal static void Wake(GameObject o)
        {
            if (building || !o.activeInHierarchy) return;
            foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (var c in o.transform.children.ToList()) Wake(c.gameObject);
        }

        internal static void Step(Routine r)
        {
            if (r.done) return;
            if (r.body.MoveNext()) r.at = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            else r.done = true;
        }

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / 0.02) && !HasQuit; frame++)
            {
                if (pending != null) Load(pending);
                Time.deltaTime = 0.02f * Time.timeScale;
                Time.time += Time.deltaTime;
                var live = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
                foreach (var b in live.Where(b => !b.started))
                {
                    b.started = true;
                    if (b.Call("Start") is IEnumerator start) b.StartCoroutine(start);
                }
                foreach (var b in live) b.Call("Update");
                foreach (var r in Routines.ToList()) if (r.at <= Time.time + 1e-4) Step(r);
                Routines.RemoveAll(r => r.done);
            }
        }

        public static void Trigger(GameObject mover, GameObject into)
        {
            var collider = into.GetComponent<Collider>();
            if (collider == null || !mover.activeInHierarchy || !into.activeInHierarchy) return;
            // Only the mover's scripts receive OnTriggerEnter here; Unity also sends it to scripts
            // on the object entered.
            foreach (var b in mover.components.OfType<MonoBehaviour>().ToList()) b.Call("OnTriggerEnter", collider);
        }
    }

    public class Object
    {
        public string name;
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            var typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }
        /// <summary>
        /// Unity's ToString gives the object's name followed by its type in parentheses; here it
        /// gives the type name alone, and several classes below override it to show their state
        /// instead.
        /// </summary>
        public override string ToString() => GetType().Name;
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string can be set as the tag here; Unity throws when a tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Objects.Add(this);
            transform = new Transform();
            foreach (var c in components.Select(Activator.CreateInstance).Prepend(transform).Cast<Component>())
            {
                c.gameObject = this;
                c.name = name;
                this.components.Add(c);
            }
            Engine.Wake(this);
        }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake(this);
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        /// <summary>
        /// Inactive children are searched too here; Unity's GetComponentInChildren without
        /// includeInactive looks only at active objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        public bool CompareTag(string tag) => this.tag == tag;
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public void Invoke(string method, float time) => Begin(Later(method, time), method);
        public void CancelInvoke(string method) => Engine.Routines.Where(r => r.owner == this && r.invoke == method).ToList().ForEach(r => r.done = true);
        public static void print(object message) => Debug.Log(message);

        void Begin(IEnumerator body, string invoke)
        {
            var routine = new Engine.Routine { owner = this, body = body, invoke = invoke };
            Engine.Routines.Add(routine);
            Engine.Step(routine);
        }
        IEnumerator Later(string method, float time)
        {
            yield return new WaitForSeconds(time);
            Call(method);
        }
        internal object Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Transform : Component, IEnumerable
    {
        Transform up;
        Vector3 local;
        internal readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;
        public Transform parent
        {
            get => up;
            set
            {
                var at = position;
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
                position = at;
            }
        }
        public Vector3 position
        {
            get => up == null ? local : up.position + local;
            set => local = up == null ? value : value - up.position;
        }
        public Vector3 forward => rotation.forward;
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    // Kept as the facing alone: nothing here rolls an object.
    public struct Quaternion
    {
        internal Vector3 forward;
        public static Quaternion identity => new Quaternion { forward = new Vector3(0, 0, 1) };
        public static Quaternion LookRotation(Vector3 forward) => new Quaternion { forward = forward.normalized };
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime;
        internal static double time;
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>
        /// Values live in memory only for the run; Unity also keeps them on disk between runs.
        /// </summary>
        public static int GetInt(string key) => ints.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Debug.Log("Application quit");
            Engine.HasQuit = true;
        }
        /// <summary>
        /// Only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL " + url);
        public static AsyncOperation LoadLevelAsync(string scene)
        {
            Debug.Log("Loading " + scene + " in the background");
            return new AsyncOperation { scene = scene };
        }
    }

    // Loading takes no time here, so the scene switches on the next frame once activation is allowed.
    public class AsyncOperation
    {
        internal string scene;
        /// <summary>
        /// There is no getter, and setting false does nothing; in Unity the property starts true,
        /// so a load left alone activates its scene once done, while here the scene switches only
        /// after a script sets true.
        /// </summary>
        public bool allowSceneActivation { set { if (value) Engine.pending = scene; } }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Collider : Component { }
    public static class AudioListener { public static float volume = 1; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        /// <summary>
        /// Marks the source as playing for good; Unity's isPlaying turns false once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public override string ToString() => $"AudioSource {clip?.name} volume {volume}{(isPlaying ? " playing" : "")}{(enabled ? "" : " off")}";
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> values = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => values[name] = value;
        /// <summary>
        /// The trigger stays set until it is overwritten; Unity clears a trigger when a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) => values[name] = true;
        public bool GetBool(string name) => values.TryGetValue(name, out var value) && value;
        public override string ToString() => "Animator " + string.Join(" ", values.Where(v => v.Value).Select(v => v.Key));
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public override string ToString() => "Rigidbody " + constraints;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.pending = name;
        public static void LoadScene(int index) => LoadScene(Engine.Scenes[index].name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public override string ToString() => "\"" + text + "\"";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public override string ToString() => $"Image fill {fillAmount:0.##} {sprite?.name}";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public override string ToString() => interactable ? "Button" : "Button (not interactable)";
    }
}
