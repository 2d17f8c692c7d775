// Stand-in for the Unity engine (namespace UnityEngine), not the engine: the members the game's
// scripts call, and the host's part kept small (live objects, frames, scene loading, a plain
// physics step). The host (example/) builds the scenes and runs the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Removes the object from the live list at once, where Unity destroys it at the end of
            // the frame; a component passed in is not removed, unlike Unity.
            Engine.live.Remove(obj as GameObject);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            ((GameObject)obj).kept = true;
        }

        // The copy is live and awake at once.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            // Components are shallow copies, and the new Transform starts at the origin without
            // the original's children, while Unity copies the whole hierarchy and the position.
            foreach (Component c in original.components.Skip(1))
            {
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            Engine.Awake(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { name = name, gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.live.Find(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.live.Find(o => o.tag == tag);
        }

        /// <summary>
        /// A method that no component has is skipped silently; Unity's SendMessage with its default
        /// options logs an error then.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(b, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 forward = new Vector3(0, 0, 1);

        public Transform parent
        {
            get { return parentTransform; }
            // Setting null throws here, where Unity detaches the object, and the old parent keeps
            // this child in its list.
            set { parentTransform = value; value.children.Add(this); }
        }

        // A child's position is its parent's plus its local offset.
        public Vector3 position
        {
            // Only offsets add up: the parents' rotation and scale, which Unity applies, are
            // ignored.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform Find(string name)
        {
            return children.Find(c => c.name == name);
        }

        public void LookAt(Transform target)
        {
            forward = target.position - position;
            forward.Normalize();
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public void Normalize()
        {
            float m = (float)Math.Sqrt(sqrMagnitude);
            if (m > 0)
            {
                this = this * (1 / m);
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:0.###}, {y:0.###}, {z:0.###})");
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;
        public static readonly Quaternion identity = new Quaternion { w = 1 };
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float maxAngularVelocity = 7;
        public float mass = 1;
        /// <summary>
        /// Unity's default drag is 0; this stub starts every body at 2.5.
        /// </summary>
        public float drag = 2.5f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }

        // One physics step: move, slow down, and sleep (velocity exactly zero) below a small speed.
        internal void Step()
        {
            // No gravity is applied here, whatever useGravity says, and angularVelocity never
            // turns the body, unlike Unity.
            position = position + velocity * Time.fixedDeltaTime;
            velocity = velocity * (1 - drag * Time.fixedDeltaTime);
            if (velocity.sqrMagnitude < 0.0001f)
            {
                velocity = new Vector3(0, 0, 0);
            }
        }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public Collider collider;
    }

    // Keeps the state; an ...In state shows the object's CanvasGroup and any other hides it,
    // standing in for the scenes' fade clips.
    public class Animator : Component
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
            CanvasGroup cg = GetComponent<CanvasGroup>();
            if (cg != null)
            {
                bool shown = stateName.EndsWith("In");
                cg.alpha = shown ? 1f : 0f;
                cg.interactable = shown;
                cg.blocksRaycasts = shown;
            }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    // Reads the Resources folder copied beside the build; no image is decoded.
    public static class Resources
    {
        static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Directory.GetFiles(folder, path + ".*").Length == 0)
            {
                return null;
            }
            Object found = (Object)Activator.CreateInstance(systemTypeInstance);
            found.name = path;
            return found;
        }

        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            return Directory.GetFiles(Path.Combine(folder, path)).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    // In memory only.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            int value;
            ints.TryGetValue(key, out value);
            return value;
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

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName;
        public static string openedURL;

        // Drops the objects not kept, has the host build the scene, then wakes its objects.
        public static void LoadLevel(string name)
        {
            Engine.live.RemoveAll(o => !o.kept);
            loadedLevelName = name;
            SceneManager.buildScene(name);
            foreach (GameObject o in Engine.live.ToList())
            {
                Engine.Awake(o);
            }
        }

        // No browser here: prints the address and keeps it.
        public static void OpenURL(string url)
        {
            openedURL = url;
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Advances by fixedDeltaTime per frame in Engine.Frame, not with real time, and timeScale
        /// is never applied.
        /// </summary>
        public static float realtimeSinceStartup;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        // The key the host releases for one frame.
        public static KeyCode released;

        public static bool GetKeyUp(KeyCode key)
        {
            return released == key;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    // The host's part: the live objects and the frame loop.
    public static class Engine
    {
        public static List<GameObject> live = new List<GameObject>();

        internal static void Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && live.Contains(b.gameObject))
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
        }

        internal static void Awake(GameObject o)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        // One frame: Start where due, FixedUpdate, the physics step, Update; then the clock.
        public static void Frame()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Exactly one FixedUpdate and physics step per frame, where Unity runs as many as the
            // elapsed time calls for.
            foreach (MonoBehaviour b in Behaviours())
            {
                Call(b, "FixedUpdate");
            }
            foreach (GameObject o in live.ToList())
            {
                o.GetComponent<Rigidbody>()?.Step();
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                Call(b, "Update");
            }
            Time.realtimeSinceStartup += Time.fixedDeltaTime;
            Input.released = KeyCode.None;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++)
            {
                Frame();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Registered by the host: builds the named scene's objects.
        public static Action<string> buildScene;
    }
}
