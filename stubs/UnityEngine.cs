// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.UI and
// UnityEngine.SceneManagement): a plain, headless frame loop with no rendering, written from what
// the game's scripts call. Members marked "host" are not Unity's: they let a host program do what
// Unity itself does (run frames, build scenes, deliver keys and taps).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null || b is null)
            {
                return (a is null || a.destroyed) && (b is null || b.destroyed);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = Engine.Clone(original, null);
            copy.name += "(Clone)";
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only GameObjects are ever destroyed here: DestroyPending skips any other Object, so
            // Destroy on a component has no effect in this stub, whereas Unity removes the
            // component.
            Engine.destroying.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            ((obj as GameObject) ?? ((Component)obj).gameObject).persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Transform transform { get; }

        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not sent here but by RunFrame's waking step; Unity sends it at once when
            // the object is active.
            return Attach(new T());
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // Active objects only, as in Unity.
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    // World position is the parent's position plus the local one: no rotation or scale is applied.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Keeps the world position, as Unity's setter does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Translate(Vector3 translation)
        {
            // Adds to the local position, ignoring the object's own rotation; Unity's
            // Translate(Vector3) moves along the object's own axes.
            localPosition += translation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, due = Time.time + time, frame = Engine.frame, method = methodName });
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // host: the frame loop that Unity runs.
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public float due;
            public int frame;
            public string method;
            public IEnumerator routine;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static int frame;
        private static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        // host: one frame of 1/60 s game time: the Destroys of the host's taps and keys (in Unity
        // they come in the last frame's Update), a pending scene load, Awake and Start of new
        // behaviours, collisions (Unity's physics step comes before Update), Update, due Invokes and
        // coroutine steps, then the frame's Destroys.
        public static void RunFrame()
        {
            DestroyPending();
            frame++;
            Time.time = frame / 60f;
            SceneManager.LoadPending();
            List<MonoBehaviour> waking = Active<MonoBehaviour>().Where(b => !b.started).ToList();
            foreach (MonoBehaviour behaviour in waking.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in waking.Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Collide();
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => b.started).ToList())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Timer timer in timers.Where(t => t.frame < frame && t.due <= Time.time).ToList())
            {
                timers.Remove(timer);
                if (timer.owner != null)
                {
                    if (timer.method != null)
                    {
                        Send(timer.owner, timer.method);
                    }
                    else
                    {
                        Resume(timer.owner, timer.routine);
                    }
                }
            }
            DestroyPending();
            Input.Release();
        }

        private static void DestroyPending()
        {
            List<Object> dying = destroying.ToList();
            destroying.Clear();
            foreach (GameObject gameObject in dying.OfType<GameObject>())
            {
                DestroyNow(gameObject);
            }
        }

        // host: a clean start, with every object gone, those kept across scene loads too.
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToList())
            {
                DestroyNow(gameObject);
            }
            destroying.Clear();
            timers.Clear();
            contacts.Clear();
            frame = 0;
            Time.time = 0f;
            SceneManager.loading = null;
            Application.hasQuit = false;
        }

        internal static void Unload()
        {
            foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null && !o.persistent).ToList())
            {
                DestroyNow(gameObject);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            Guard(() =>
            {
                if (routine.MoveNext())
                {
                    float wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0f;
                    timers.Add(new Timer { owner = owner, due = Time.time + wait, frame = frame, routine = routine });
                }
            });
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = parent == null ? original.transform.position : original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Field values are copied as they stand, so a field that pointed into the
                        // original's hierarchy still points there in the copy; Unity points such
                        // references at the matching parts of the clone.
                        field.SetValue(made, field.GetValue(component));
                    }
                }
                copy.Attach(made);
            }
            foreach (Transform child in original.transform.children.ToList())
            {
                Clone(child.gameObject, copy.transform);
            }
            return copy;
        }

        // The components of a type on the objects active in the hierarchy.
        internal static IEnumerable<T> Active<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();
        }

        // Messages are found by name, private ones too, as Unity finds them.
        private static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                Guard(() => method.Invoke(target, args));
            }
        }

        // As in Unity, a script's exception is printed and the frame goes on.
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        // Each pair of colliders is told once when their boxes first overlap.
        private static void Collide()
        {
            // No Rigidbody2D is needed and no stay, exit or trigger message is sent; in Unity a
            // collision message needs a Rigidbody2D on at least one of the pair.
            List<BoxCollider2D> boxes = Active<BoxCollider2D>().ToList();
            HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (boxes[i].Touches(boxes[j]))
                    {
                        touching.Add((boxes[i], boxes[j]));
                        if (!contacts.Contains((boxes[i], boxes[j])))
                        {
                            Enter(boxes[i].gameObject, boxes[j].gameObject);
                            Enter(boxes[j].gameObject, boxes[i].gameObject);
                        }
                    }
                }
            }
            contacts = touching;
        }

        private static void Enter(GameObject target, GameObject other)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, "OnCollisionEnter2D", new Collision2D(other));
            }
        }

        private static void DestroyNow(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
            {
                Send(behaviour, "OnDestroy");
            }
            gameObject.transform.parent = null;
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            objects.Remove(gameObject);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        /// <summary>
        /// Fixed at one sixtieth of a second, the step of RunFrame; Unity's varies with the real
        /// frame time.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Touches(BoxCollider2D other)
        {
            Vector3 a = transform.position;
            Vector3 b = other.transform.position;
            // Compares world centres and sizes alone; the collider offset and the object's
            // rotation and scale, which Unity applies, are left out.
            return Math.Abs(a.x - b.x) * 2f < size.x + other.size.x && Math.Abs(a.y - b.y) * 2f < size.y + other.size.y;
        }
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttons = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttons.Contains(button);
        }

        // host: the key is down during the next frame alone.
        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        // host: the mouse button is down during the next frame alone.
        public static void PressMouseButton(int button)
        {
            buttons.Add(button);
        }

        internal static void Release()
        {
            keys.Clear();
            buttons.Clear();
        }
    }

    public static class Application
    {
        // host: the network that the device reports can be set.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // host: true once the game has asked to quit.
        public static bool hasQuit { get; internal set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            hasQuit = true;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only and lost when the process ends; Unity writes PlayerPrefs to storage
        /// that outlasts the game.
        /// </summary>
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return ints.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    // Loads Resources/<path>.png from the game's output; null where there is no such file.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            // Only the file's presence is checked: the T returned is a fresh, empty object named
            // after the path, with no image data.
            return File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
        }
    }

    public class Sprite : Object
    {
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed width; Unity reports the real screen's.
        /// </summary>
        public static int width => 1080;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// Never returns 1, since NextDouble excludes it; Unity's Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Nothing is drawn: there is no renderer.
    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // No particles are emitted, and this stub has no Stop, so isPlaying stays true once
            // set.
            isPlaying = true;
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // No sound plays; isPlaying stays true until Stop, whereas Unity clears it when a
            // non-looping clip ends.
            isPlaying = true;
            Console.WriteLine("AudioSource.Play: " + gameObject.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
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

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    // Turns about z alone: a flat game that draws nothing needs no other.
    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1f };

        public Vector3 eulerAngles => new Vector3(0f, 0f, (float)((Math.Atan2(z, w) * 360.0 / Math.PI + 360.0) % 360.0));

        public static Quaternion Euler(float x, float y, float z)
        {
            double half = z * Math.PI / 360.0;
            return new Quaternion { z = (float)Math.Sin(half), w = (float)Math.Cos(half) };
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    // Stands in for the Android device's Java objects: each records the calls made on it, and an
    // activity's startActivity prints the intent that it is handed.
    public class AndroidJavaObject
    {
        private readonly string className;
        private readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // Always returns the default of T (null, 0 or false); Unity returns what the Java
            // method returned.
            Call(methodName, args);
            return default;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "startActivity")
            {
                Console.WriteLine(className + ".startActivity: " + string.Join(" ", ((AndroidJavaObject)args[0]).calls));
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            // The value is made up from names: a string is the class and field joined by a dot,
            // anything else a new recording object of that name; Unity reads the Java field.
            object value = typeof(T) == typeof(string) ? className + "." + fieldName : new AndroidJavaObject(className + "." + fieldName);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToList())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static Scene active;
        internal static string loading;

        // Done at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            loading = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        // host: Unity reads its scenes from the build; here a scene is the code that builds it.
        public static void AddScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        internal static void LoadPending()
        {
            if (loading != null)
            {
                string sceneName = loading;
                loading = null;
                Engine.Unload();
                active = new Scene { name = sceneName };
                scenes[sceneName]();
            }
        }
    }
}
