// Stand-in for the Unity engine: only the members that src/, play/ and tests/ call, written from those callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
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

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// A zero vector gives NaN components here, while Unity's normalized returns the zero
        /// vector when the magnitude is too small.
        /// </summary>
        public Vector3 normalized => this * (1 / magnitude);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Opaque, as in Unity: it holds the 2D angle about z, in degrees.
    public struct Quaternion
    {
        internal float angle;
    }

    public class Object
    {
        public string name;

        // Clones the whole GameObject; references to the original's own object and components point at the clone's.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = (GameObject)source.MemberwiseClone();
            Dictionary<Object, Object> twins = new Dictionary<Object, Object> { [source] = copy };
            copy.name = source.name + "(Clone)";
            copy.components = source.components.Select(c => (Component)(twins[c] = (Component)c.MemberwiseClone())).ToList();
            foreach (Object twin in twins.Values)
            {
                for (Type type = twin.GetType(); type != null; type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (field.GetValue(twin) is Object value && twins.TryGetValue(value, out Object own))
                        {
                            field.SetValue(twin, own);
                        }
                    }
                }
                if (twin is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.objects.Add(copy);
            return (T)twins[original];
        }

        /// <summary>
        /// Only a GameObject can be destroyed here: a component fails the cast with
        /// InvalidCastException, where Unity would destroy just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Component => Engine.All<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag;
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        // A prefab stays out of the scene until it is instantiated.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!prefab)
            {
                Engine.objects.Add(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;

        // 0° points up; a positive angle turns counter-clockwise.
        public Vector3 up => new Vector3(-MathF.Sin(rotation.angle * MathF.PI / 180), MathF.Cos(rotation.angle * MathF.PI / 180), 0);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;

        public float rotation
        {
            get => transform.rotation.angle;
            set => transform.rotation.angle = value;
        }

        // Mass 1: the velocity grows by force × the time step.
        public void AddForce(Vector2 force) => linearVelocity = linearVelocity + force * Time.deltaTime;
    }

    // A circle trigger whose radius the scene sets.
    public class Collider2D : Component
    {
        public float radius;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The maximum is never returned here, while Unity's float Range includes both ends.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public enum KeyCode { W, A, D, E, Space }

    // The host sets the keys held in this frame, and those pressed down in it.
    public static class Input
    {
        public static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    // Kept in a file, "key=value" a line.
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";
        static string loaded;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (loaded != path)
            {
                loaded = path;
                values = File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key) => Values().GetValueOrDefault(key);
        public static void SetInt(string key, int value) => Values()[key] = value;
        public static void Save() => File.WriteAllLines(path, Values().Select(p => p.Key + "=" + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }

    // The frame loop and the running scene.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static List<GameObject> destroyed = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static IEnumerable<GameObject> Active() => objects.Where(o => o.activeSelf);
        public static List<T> All<T>() => Active().SelectMany(o => o.components).OfType<T>().ToList();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> behaviours = All<MonoBehaviour>();
            // Start is the only setup message sent; Unity also calls Awake and OnEnable when an
            // object is created or instantiated.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            foreach (Rigidbody2D body in All<Rigidbody2D>())
            {
                // Bodies move only by their velocity here; Unity's Rigidbody2D also falls under
                // gravity unless its gravity scale is 0.
                body.transform.position = (Vector2)body.transform.position + body.linearVelocity * deltaTime;
            }
            List<Collider2D> colliders = All<Collider2D>().Where(c => !destroyed.Contains(c.gameObject)).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Call(m, "OnTriggerEnter2D", b));
                        b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Call(m, "OnTriggerEnter2D", a));
                    }
                }
            }
            touching = now;
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
        }

        // Finds the message by name, private and inherited methods included; an exception goes to stderr and the frame goes on.
        static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.Error.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                    }
                    return;
                }
            }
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

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;

        public static Scene GetActiveScene() => active;

        // Removes every object of the scene and builds the named one through the builder the host registered.
        public static void LoadScene(string name)
        {
            // The new scene replaces the old one at once, inside this call, while Unity's
            // LoadScene completes only in the next frame.
            Engine.objects.Clear();
            active.name = name;
            builders[name]();
        }
    }
}
