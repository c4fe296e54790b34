// A plain stand-in for the Unity engine, which is not rebuilt here: only the members that src/ and
// example/ call, and a frame loop (Engine) that runs the scripts the way Unity does. The renderer is one
// line of text; Rotate is kept but not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public enum KeyCode { Space }

    public class Object
    {
        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();

        public static GameObject Instantiate(GameObject original)
        {
            // This copies only public fields, and references keep pointing at the original's
            // objects. Unity also copies serialized private fields and remaps references inside
            // the copied object to the copy.
            var copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            foreach (var c in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                foreach (var field in c.GetType().GetFields())
                    field.SetValue(clone, field.GetValue(c));
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        // A prefab stays out of the scene: it is only copied by Instantiate.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            AddComponent<Transform>();
            if (!prefab) Engine.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// The body is empty, so the transform never changes here. Unity's Rotate turns the
        /// transform.
        /// </summary>
        public void Rotate(float x, float y, float z) { }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        /// <summary>
        /// This returns nothing, where Unity returns a Coroutine handle. The routine here also
        /// keeps running after its object is destroyed or deactivated, while Unity stops it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    public class Rigidbody2D : Component
    {
        internal Vector2? target;
        public Vector2 position => new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        public void MovePosition(Vector2 position) => target = position;
    }

    public class Collider2D : Component
    {
        /// <summary>
        /// Unity's Collider2D has no size; that belongs to BoxCollider2D. Here every collider is an
        /// axis-aligned box of this size.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
    }

    public class Animator : Component
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// This only stores the value and plays no animation, unlike Unity.
        /// </summary>
        public void SetFloat(string name, float value) => values[name] = value;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        internal static float time, fixedTime;
    }

    public static class Application
    {
        public static int targetFrameRate;
        internal static bool quit;
        public static void Quit() => quit = true;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        // The host reports a key pressed since the last frame.
        public static void Press(KeyCode key) => down.Add(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // The host's side of the engine: the scene and its frame loop.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        static readonly List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Empties the scene, as loading a new one does.
        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            routines.Clear();
            touching.Clear();
            Input.down.Clear();
            Time.timeScale = 1;
            Time.time = Time.fixedTime = 0;
            Application.quit = false;
        }

        // Runs one frame of deltaTime real seconds; false once Application.Quit was called.
        public static bool Frame(float deltaTime)
        {
            var fresh = Scripts().Where(s => !s.started).ToList();
            fresh.ForEach(s => s.started = true);
            fresh.ForEach(s => Send(s, "Awake"));
            fresh.ForEach(s => Send(s, "Start"));

            Time.fixedTime += deltaTime * Time.timeScale;
            while (Time.fixedTime >= Time.fixedDeltaTime)
            {
                Time.fixedTime -= Time.fixedDeltaTime;
                Scripts().ForEach(s => Send(s, "FixedUpdate"));
                Physics();
            }

            Scripts().ForEach(s => Send(s, "Update"));

            Time.time += deltaTime * Time.timeScale;
            var due = routines.Where(r => r.wake <= Time.time).ToList();
            routines.RemoveAll(due.Contains);
            due.ForEach(r => Resume(r.routine));

            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Input.down.Clear();
            return !Application.quit;
        }

        // What the screen shows: each active object with its position, or its text.
        public static string Render() => string.Join("  ", objects.Where(o => o.activeSelf).Select(o =>
            o.GetComponent<UI.Text>()?.text ?? $"{o.name}({o.transform.position.x:0.0},{o.transform.position.y:0.0})"));

        internal static void Resume(IEnumerator routine)
        {
            // Any yield other than WaitForSeconds gets a wake time of now, so it resumes in the
            // same frame's routine pass. Unity waits until the next frame.
            if (routine.MoveNext())
                routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static List<MonoBehaviour> Scripts() => Object.FindObjectsOfType<MonoBehaviour>().ToList();

        static void Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, args);

        static void Physics()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.target != null))
            {
                var p = body.target.Value;
                body.gameObject.transform.position = new Vector3(p.x, p.y, body.gameObject.transform.position.z);
                body.target = null;
            }
            var colliders = Object.FindObjectsOfType<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Overlap(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Except(touching))
            {
                // OnTriggerEnter2D is sent for every new overlap, with no trigger flag or
                // Rigidbody2D needed. Unity requires one of the two objects to have a Rigidbody2D.
                a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, "OnTriggerEnter2D", b));
                b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, "OnTriggerEnter2D", a));
            }
            touching = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 p = a.gameObject.transform.position, q = b.gameObject.transform.position;
            return Math.Abs(p.x - q.x) < (a.size.x + b.size.x) / 2 && Math.Abs(p.y - q.y) < (a.size.y + b.size.y) / 2;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
