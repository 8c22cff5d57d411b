// Stand-in for the rest of the Unity engine that the game touches: lights, cameras, renderers,
// colliders and plain physics, the animator, audio, PlayerPrefs, input, Debug and the attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Light : Behaviour { public Color color = Color.white; }
    public sealed class Camera : Behaviour { }
    public class Renderer : Behaviour { }
    public sealed class MeshRenderer : Renderer { }
    public class Collider : Behaviour { public bool isTrigger; }
    public sealed class MeshCollider : Collider { }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public BoxCollider() { Physics.boxes.Add(this); }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Plays nothing; triggers and parameters set on it have no effect.</summary>
    public sealed class Animator : Behaviour
    {
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
    }

    /// <summary>Plays nothing; a source plays from Play until Stop.</summary>
    public sealed class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        public bool mute, loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material();
        public static Color ambientLight;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    /// <summary>
    /// A plain field in this stub, so setting it does nothing; in Unity, setting
    /// Screen.sleepTimeout to SleepTimeout.NeverSleep keeps the device's screen from dimming.
    /// </summary>
    public static class Screen { public static int sleepTimeout; }

    public static class Application
    {
        /// <summary>
        /// Prints the address to the standard output instead of opening it; Unity's
        /// Application.OpenURL opens it in the system's handler, such as the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opening URL: " + url);
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    /// <summary>Log, LogWarning and LogError print on the standard error; the drawing calls do nothing.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>The axes are held by the host (Host.Axis).</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis that was never set gives 0 in this stub. Unity throws an ArgumentException for
        /// an axis name not set up in its input manager, and its axes come from real devices, with
        /// smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    /// <summary>
    /// Kept in a plain text file, one "key, tab, type, tab, value" a line, written on every change.
    /// The file is the one the environment variable PLAYERPREFS_FILE names, or playerprefs.txt in
    /// the user's config folder.
    /// </summary>
    public static class PlayerPrefs
    {
        static string loadedPath;
        static Dictionary<string, string> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "subway-train", "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (path != loadedPath)
                {
                    loadedPath = path;
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3) values[parts[0]] = parts[1] + parts[2];
                        }
                }
                return values;
            }
        }

        static void Set(string key, string typedValue)
        {
            Values[key] = typedValue;
            Save();
        }

        static string Get(string key, char type) =>
            Values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

        public static void SetInt(string key, int value) => Set(key, "i" + value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static void SetString(string key, string value) => Set(key, "s" + value);
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (var kv in Values) lines.Add(kv.Key + "\t" + kv.Value[0] + "\t" + kv.Value.Substring(1));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(loadedPath)));
            File.WriteAllLines(loadedPath, lines);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform => collider == null ? null : collider.transform;
    }

    /// <summary>
    /// Plain physics over enabled BoxColliders of active objects, as oriented boxes: rays, and
    /// trigger enter and exit after each FixedUpdate, sent to both sides.
    /// </summary>
    public static class Physics
    {
        internal static readonly List<BoxCollider> boxes = new List<BoxCollider>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        struct Box
        {
            public Vector3 center, half;
            public Vector3[] axes;
        }

        static Box Of(BoxCollider c)
        {
            Transform t = c.transform;
            Vector3 s = t.lossyScale;
            return new Box
            {
                center = t.TransformPoint(c.center),
                half = new Vector3(Math.Abs(c.size.x * s.x), Math.Abs(c.size.y * s.y), Math.Abs(c.size.z * s.z)) / 2,
                axes = new[] { t.right, t.up, t.forward },
            };
        }

        static float Half(Box b, int i) => i == 0 ? b.half.x : i == 1 ? b.half.y : b.half.z;

        static bool Live(BoxCollider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        static bool Overlap(Box a, Box b)
        {
            List<Vector3> axes = new List<Vector3>(a.axes);
            axes.AddRange(b.axes);
            foreach (Vector3 x in a.axes)
                foreach (Vector3 y in b.axes)
                    axes.Add(Vector3.Cross(x, y));
            Vector3 d = b.center - a.center;
            foreach (Vector3 axis in axes)
            {
                if (axis.sqrMagnitude < 1e-6f) continue;
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += Half(a, i) * Math.Abs(Vector3.Dot(a.axes[i], axis));
                    rb += Half(b, i) * Math.Abs(Vector3.Dot(b.axes[i], axis));
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>The nearest box along the ray; a ray that starts inside a box does not hit it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            // Only BoxColliders are tested, so a MeshCollider is never hit here; Unity's raycast
            // hits mesh colliders as well.
            foreach (BoxCollider c in boxes)
            {
                if (!Live(c)) continue;
                Box b = Of(c);
                float near = float.MinValue, far = float.MaxValue;
                bool inside = true;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = Vector3.Dot(origin - b.center, b.axes[i]), v = Vector3.Dot(dir, b.axes[i]), h = Half(b, i);
                    inside &= Math.Abs(o) <= h;
                    if (Math.Abs(v) < 1e-8f)
                    {
                        if (Math.Abs(o) > h) far = float.MinValue;
                        continue;
                    }
                    float t1 = (-h - o) / v, t2 = (h - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (inside || near > far || near < 0 || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c, distance = near, point = origin + dir * near };
            }
            return hitInfo.collider != null;
        }

        internal static void Step()
        {
            List<BoxCollider> live = boxes.FindAll(Live);
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider trigger in live)
            {
                // A trigger box pairs with any non-trigger box it overlaps, with no Rigidbody
                // needed. Unity sends trigger messages only when at least one of the two colliders
                // has a Rigidbody.
                if (!trigger.isTrigger) continue;
                Box tb = Of(trigger);
                foreach (BoxCollider other in live)
                    if (!other.isTrigger && other.gameObject != trigger.gameObject && Overlap(tb, Of(other)))
                        now.Add((trigger, other));
            }
            foreach (var pair in now)
                if (!touching.Contains(pair))
                {
                    Engine.SendTrigger(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
                    Engine.SendTrigger(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && Live(pair.Item1) && Live(pair.Item2))
                {
                    Engine.SendTrigger(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
                    Engine.SendTrigger(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
                }
            touching = now;
        }

        internal static void Reset() => touching.Clear();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
