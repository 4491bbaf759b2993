// Stand-in for the game engine's scripting API (UnityEngine), which is not part of this code: only
// the members the scripts and the example call, and the engine's frame loop (Engine) that runs them.
// There is no renderer and no physics: the example moves the ball and reports its contacts.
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

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only the name with "(Clone)", the tag and the position are copied here, with no
            // components or children and the rotation ignored; Unity copies the whole object.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.tag = source.tag;
            copy.transform.position = position;
            return original is Component ? copy.transform : copy;
        }

        // The delay is not kept: the only caller destroys at once.
        public static void Destroy(Object obj, float t = 0f)
        {
            // Only GameObjects are removed here; a component passed in is left as it is, while
            // Unity destroys it.
            if (obj is GameObject g)
            {
                Engine.scene.Remove(g);
                g.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            Engine.kept.Add(obj as GameObject ?? ((Component)obj).gameObject);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToList())
            {
                received |= Engine.Call(c, methodName, value);
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver");
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public virtual bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // After its first step the routine resumes once at the end of every frame, whatever it
            // yields; Unity waits as the yielded value says, such as the time of a WaitForSeconds.
            if (routine.MoveNext())
            {
                Engine.endOfFrame.Add(routine);
            }
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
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
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // One 0.02 s physics step on a mass of 1.
        public void AddForce(float x, float y, float z)
        {
            velocity = new Vector3(velocity.x + x * 0.02f, velocity.y + y * 0.02f, velocity.z + z * 0.02f);
        }

        public void Sleep()
        {
            velocity = new Vector3();
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    // The clip is the animation-event names the scene gives; the frame loop sends one a frame.
    public class Animator : Behaviour
    {
        public List<string> clip = new List<string>();
        internal int step;

        public override bool enabled
        {
            get { return base.enabled; }
            set
            {
                base.enabled = value;
                if (value)
                {
                    step = 0;
                }
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("sound " + clip.name);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only and are gone when the process ends; Unity stores them on the
        /// device.
        /// </summary>
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    // held: the screen is held this frame; up: it was let go this frame.
    public static class Input
    {
        public static bool held, up;

        public static bool GetMouseButton(int button)
        {
            // The button number is ignored here.
            return held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up;
        }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 30f;
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
    }

    public static class Random
    {
        static System.Random source = new System.Random();

        public static float Range(float min, float max)
        {
            // max is never returned here, as NextDouble stays below 1; Unity's float Range can
            // return max.
            return min + (float)source.NextDouble() * (max - min);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            Console.WriteLine("level " + name);
            Engine.pendingLevel = name;
        }
    }

    public static class GUI
    {
        // The label the example taps this frame.
        public static string tapped;

        public static bool Button(Rect position, string text)
        {
            // The rect is ignored: a button counts as pressed when its text is the tapped label.
            return text == tapped;
        }
    }

    public class GUISkin : Object
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    // Blank: there is no renderer to read pixels from.
    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class WaitForEndOfFrame
    {
    }

    // The engine's frame loop and scene: what the engine itself does, not part of its API.
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        public static HashSet<GameObject> kept = new HashSet<GameObject>();
        // Builds the scene of that name; a level without one loads as an empty scene.
        public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static List<IEnumerator> endOfFrame = new List<IEnumerator>();
        internal static string pendingLevel;

        internal static bool Call(Component c, string methodName, object value = null)
        {
            MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            return method != null;
        }

        public static void Frame()
        {
            List<Component> live = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            List<MonoBehaviour> behaviours = live.OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                Call(b, "Update");
            }
            foreach (Animator a in live.OfType<Animator>().Where(a => a.enabled && a.step < a.clip.Count))
            {
                a.gameObject.SendMessage(a.clip[a.step++]);
            }
            behaviours.ForEach(b => Call(b, "OnGUI"));
            List<IEnumerator> waiting = endOfFrame;
            endOfFrame = new List<IEnumerator>();
            waiting.Where(routine => routine.MoveNext()).ToList().ForEach(endOfFrame.Add);
            if (pendingLevel != null)
            {
                Load(pendingLevel);
            }
        }

        // Every scene object but those kept by DontDestroyOnLoad goes, then the level is built.
        public static void Load(string name)
        {
            pendingLevel = null;
            foreach (GameObject g in scene.Except(kept).ToList())
            {
                Object.Destroy(g);
            }
            if (levels.TryGetValue(name, out Action build))
            {
                build();
            }
        }
    }
}
