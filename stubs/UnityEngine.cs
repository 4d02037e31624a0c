// A plain stand-in for the Unity engine, not Unity itself: only what the game's scripts use, a player
// loop that runs them (Engine), and the screen and speaker: one line on stdout for each thing a player
// would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // Unity's null rule: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => !Dead(obj);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();
        static bool Dead(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = false };
            foreach (Component c in original.components)
                copy.components.Add(c.CopyTo(copy));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Print(copy.name + " spawned at " + position);
            copy.activeSelf = true;
            copy.Wake();
            return copy;
        }

        /// <summary>
        /// Destroy takes effect at once here, unlike Unity, which waits until after the current
        /// frame's updates. A destroyed component also stays in its object's list here, while Unity
        /// removes it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                GameObject.all.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
            Engine.Print(obj.name + " destroyed");
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Print(name + (value ? " shown" : " hidden"));
            if (value && !Engine.loading) Wake();
        }

        internal void Wake()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                if (activeSelf && !destroyed) b.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        // The stand-in's scenes are flat: an object has no children.
        public T GetComponentInChildren<T>() => GetComponent<T>();
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.FindAll(g => g.activeSelf && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * Vector3.forward;
    }

    public class MonoBehaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            // Turning a script off calls no OnDisable here, unlike Unity.
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value && awoken && gameObject.activeSelf) Send("OnEnable");
            }
        }

        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.calls.RemoveAll(c => c.owner == this && c.method == methodName);
        /// <summary>
        /// Returns nothing here, unlike Unity, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Call { owner = this, routine = routine });

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled) Send("OnEnable");
        }

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The player loop and scene loading, as the host drives them: Run lets game time pass in fixed frames.
    /// </summary>
    public static class Engine
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public double due;
            public string method;
            public float repeat;
            public IEnumerator routine;
        }

        // Exact in binary, so the scripts' delays fall on whole frames without drift.
        const double step = 1.0 / 64;
        static double clock;
        internal static bool loading;
        internal static int pending = -1;
        internal static readonly List<Call> calls = new List<Call>();

        /// <summary>The build's scenes by index: each builder makes its scene's objects.</summary>
        public static (string name, Action build)[] scenes;

        public static GameObject Find(string prefix) => GameObject.all.Find(g => g.activeSelf && g.name.StartsWith(prefix));

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / step); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            if (pending >= 0) Load(pending);
            Time.deltaTime = (float)step * Time.timeScale;
            clock += Time.deltaTime;
            foreach (GameObject g in GameObject.all.ToArray())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (b.enabled && g.activeSelf && !g.destroyed)
                    {
                        if (!b.started)
                        {
                            b.started = true;
                            b.Send("Start");
                        }
                        b.Send("Update");
                    }
            foreach (Call c in calls.ToArray())
            {
                if (c.owner.destroyed)
                    calls.Remove(c);
                else if (c.due <= clock && c.owner.gameObject.activeSelf && calls.Remove(c))
                {
                    if (c.routine != null)
                        Resume(c);
                    else
                    {
                        if (c.repeat >= 0)
                        {
                            c.due += c.repeat;
                            calls.Add(c);
                        }
                        c.owner.Send(c.method);
                    }
                }
            }
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay, float repeat) =>
            calls.Add(new Call { owner = owner, method = method, due = clock + delay, repeat = repeat });

        // Runs a coroutine to its next yield; it waits for WaitForSeconds in game time, else a frame.
        internal static void Resume(Call c)
        {
            if (!c.routine.MoveNext()) return;
            c.due = clock + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
            calls.Add(c);
        }

        static void Load(int index)
        {
            loading = true;
            foreach (GameObject g in GameObject.all.ToArray())
                Object.Destroy(g);
            pending = -1;
            Application.loadedLevel = index;
            scenes[index].build();
            loading = false;
            Print("scene " + scenes[index].name + " loaded");
            foreach (GameObject g in GameObject.all.FindAll(g => g.activeSelf))
                g.Wake();
        }

        internal static void Print(string line)
        {
            if (!loading) Console.WriteLine(line);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        static float scale = 1;

        /// <summary>
        /// Only Engine.Frame sets this, to a fixed 1/64 s times timeScale. In Unity it is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float timeScale
        {
            get => scale;
            set
            {
                if (scale != value) Engine.Print("timeScale " + value);
                scale = value;
            }
        }
    }

    /// <summary>Saved settings, kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string identifier = "";

        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(int index) => Engine.pending = index;
        public static void LoadLevel(string name) => LoadLevel(Array.FindIndex(Engine.scenes, s => s.name == name));
        public static void OpenURL(string url) => Engine.Print("open URL " + url);
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();
    }

    public class Animator : Component
    {
        public void SetTrigger(string name) => Engine.Print(gameObject.name + " trigger " + name);
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Engine.Print("sound " + clip.name);
        public void Stop() => Engine.Print("sound stopped");
    }

    public class Rigidbody : Component
    {
        Vector3 speed;

        /// <summary>
        /// Setting velocity only stores and prints it, so bodies never move here. In Unity, physics
        /// moves them each step.
        /// </summary>
        public Vector3 velocity
        {
            get => speed;
            set
            {
                speed = value;
                Engine.Print(name + " velocity " + value);
            }
        }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
