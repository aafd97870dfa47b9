// Stand-in for Unity, the engine that hosts these scripts. It holds only the members that src/ and
// example/ call: objects and components over one loaded scene, a frame loop (Engine) that calls the
// scripts' messages, scene loading, prefs in memory, and what GUI drew. Nothing is rendered, simulated
// or played.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that Unity runs on its own; the host calls Frame, and fills buildList.
    /// </summary>
    public static class Engine
    {
        public static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        public static List<GameObject> objects = new List<GameObject>();
        public static readonly List<(Texture texture, float alpha)> drawn = new List<(Texture, float)>();
        public static bool quit;
        const float triggerReach = 1.5f;
        internal static float time;
        internal static int sceneIndex = -1, pending = -1;
        internal static List<(MonoBehaviour script, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Unlike Unity, which sends physics and trigger messages before Update, this loop sends
        /// Update, then due Invoke calls, then triggers, then OnGUI, and builds a pending scene
        /// last.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            time += seconds;
            drawn.Clear();
            Wake();
            foreach (var script in Scripts())
            {
                Send(script, "Update");
            }
            foreach (var call in invokes.Where(i => i.at <= time).OrderBy(i => i.at).ToList())
            {
                invokes.Remove(call);
                Send(call.script, call.method, true);
            }
            Triggers();
            var guiScripts = Scripts();
            foreach (var type in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current.type = type;
                foreach (var script in guiScripts)
                {
                    Send(script, "OnGUI");
                }
            }
            if (pending >= 0)
            {
                sceneIndex = pending;
                pending = -1;
                objects = new List<GameObject>();
                invokes.Clear();
                touching.Clear();
                buildList[sceneIndex].build();
                Wake();
            }
        }

        static void Wake()
        {
            foreach (var script in Scripts(false).Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake", true);
            }
            foreach (var script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
        }

        static List<MonoBehaviour> Scripts(bool enabledOnly = true)
        {
            return Components<MonoBehaviour>().Where(s => s.enabled || !enabledOnly).ToList();
        }

        public static IEnumerable<T> Components<T>()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>();
        }

        static void Send(MonoBehaviour script, string message, bool always = false, object argument = null)
        {
            if (!always && !(script.enabled && script.gameObject.activeSelf))
            {
                return;
            }
            var method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, argument == null ? null : new[] { argument });
        }

        /// <summary>
        /// Unlike Unity, which tests collider shapes for overlap, two colliders count as touching
        /// when their objects lie within 1.5 units and the other object has a Rigidbody; only
        /// OnTriggerEnter is sent, never Stay or Exit.
        /// </summary>
        static void Triggers()
        {
            var colliders = Components<Collider>().Where(c => c.enabled).ToList();
            var near = new HashSet<(Collider, Collider)>(colliders.SelectMany(c => colliders
                .Where(other => other.gameObject != c.gameObject && other.GetComponent<Rigidbody>() != null
                    && Vector3.Distance(c.transform.position, other.transform.position) <= triggerReach)
                .Select(other => (c, other))));
            foreach (var (c, other) in near.Where(pair => !touching.Contains(pair)))
            {
                foreach (var script in c.gameObject.components.OfType<MonoBehaviour>())
                {
                    Send(script, "OnTriggerEnter", false, other);
                }
            }
            touching.Clear();
            touching.UnionWith(near);
        }
    }

    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Components<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value)
        {
            // Unlike Unity, only the flag changes: no OnEnable or OnDisable is sent.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, which runs Awake inside AddComponent on an active object, Awake and
            // Start here wait for the next Wake in Engine.Frame.
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Objects have no children here, so this looks at the object itself.
        public T GetComponentInChildren<T>()
        {
            return GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty result here, unlike Unity, which throws.
            return Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;

        public override string ToString()
        {
            return position.ToString();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public override string ToString()
        {
            return base.ToString() + (enabled ? "" : " off");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;

        public override string ToString()
        {
            return base.ToString() + (material == null ? "" : " " + material.name) + (enabled ? "" : " off");
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public override string ToString()
        {
            return base.ToString() + (enabled ? "" : " off");
        }
    }

    public class MeshCollider : Collider
    {
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1, drag;
        public RigidbodyConstraints constraints;

        public override string ToString()
        {
            return $"Rigidbody mass {mass} drag {drag} {constraints}";
        }
    }

    public class Animation : Behaviour
    {
        string playing;

        public void CrossFade(string animation)
        {
            // There is no clip or timing here, unlike Unity: IsPlaying reports the last name
            // passed to CrossFade and stays true until the next CrossFade.
            playing = animation;
        }

        public bool IsPlaying(string animation)
        {
            return playing == animation;
        }

        public override string ToString()
        {
            return base.ToString() + (playing == null ? "" : " " + playing);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // Unlike Unity, nothing plays and volumeScale is ignored; an enabled source only logs
            // the clip name.
            if (enabled)
            {
                Debug.Log("Sound: " + clip.name);
            }
        }
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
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

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta)
            {
                return target;
            }
            float step = maxDistanceDelta / distance;
            return new Vector3(current.x + (target.x - current.x) * step, current.y + (target.y - current.y) * step, current.z + (target.z - current.z) * step);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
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

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, where it follows the window or display.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class GUI
    {
        public static Color color = new Color(1, 1, 1, 1);
        public static int depth;

        public static void DrawTexture(Rect position, Texture image)
        {
            if (Event.current.type == EventType.Repaint)
            {
                Engine.drawn.Add((image, color.a));
            }
        }
    }

    public enum EventType
    {
        Layout,
        Repaint
    }

    // The GUI event that OnGUI is being called for; each frame sends a Layout, then a Repaint.
    public class Event
    {
        public static Event current = new Event();
        public EventType type;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        // Prefs live in memory for the run, so there is nothing to write.
        public static void Save()
        {
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            // Prints the address instead of opening it.
            Console.WriteLine("Opening " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Quit");
            // Sets Engine.quit, which ends the loop in Main, instead of closing a player.
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.sceneIndex, name = Engine.sceneIndex < 0 ? null : Engine.buildList[Engine.sceneIndex].name };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(sceneBuildIndex, sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            Load(Engine.buildList.FindIndex(s => s.name == sceneName), sceneName);
        }

        // The scene is replaced at the end of the frame; one that the build list lacks is only logged.
        static void Load(int index, object asked)
        {
            if (index < 0 || index >= Engine.buildList.Count)
            {
                Debug.Log("Scene " + asked + " is not in the build list");
                return;
            }
            Engine.pending = index;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";

        public override string ToString()
        {
            return base.ToString() + " \"" + text + "\"";
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        public override string ToString()
        {
            return base.ToString() + (interactable ? "" : " not interactable");
        }
    }
}
