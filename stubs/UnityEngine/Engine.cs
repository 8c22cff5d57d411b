// Stand-in for the Unity engine's player loop: the lifecycle messages, the fixed 0.02 s frame,
// coroutines and Invoke, Destroy, Instantiate, scene loading and the serializer's defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour target, double at, string method)> invokes = new List<(MonoBehaviour, double, string)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static int building;
        // Scaled time; a wait is over within a small tolerance, so that 50 frames make a second.
        internal static double time;
        const double tolerance = 0.005;
        internal static int frame;

        sealed class Routine
        {
            public MonoBehaviour owner;
            public string method;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public double resumeAt;
            public int steppedFrame = -1;
            public readonly Coroutine handle = new Coroutine();
        }

        // ---- objects and the lifecycle ----

        internal static void Register(GameObject go, Transform transform)
        {
            transform.owner = go;
            go.components.Add(transform);
            objects.Add(go);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            FillSerializedDefaults(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (building == 0 && go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        /// <summary>Awake once, then OnEnable, for a component that has become active.</summary>
        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.live && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.live = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Wake(mb);
            foreach (Transform child in go.transform)
                WakeTree(child.gameObject);
        }

        static void SleepTree(GameObject go, bool root)
        {
            if (!root && !go.activeSelfValue) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb);
                    StopCoroutines(mb);
                }
            foreach (Transform child in go.transform)
                SleepTree(child.gameObject, false);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfValue = value;
            HierarchyChanged(go, was);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (building > 0 || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) WakeTree(go);
            else if (!now && wasActive) SleepTree(go, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || building > 0 || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else Sleep(mb);
        }

        // ---- calling the scripts ----

        static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                if (found != null) break;
            }
            methods[(type, name, parameters)] = found;
            return found;
        }

        /// <summary>As the engine does, an exception in a script is logged and the frame goes on.</summary>
        internal static bool Guard(Action action)
        {
            try { action(); return true; }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                exceptions.Add(e);
                Console.Error.WriteLine(e);
                return false;
            }
        }

        static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args.Length);
            if (m != null) Guard(() => m.Invoke(mb, args));
        }

        internal static object CallByName(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name, 0);
            if (m == null) throw new MissingMethodException(mb.GetType().Name, name);
            return m.Invoke(mb, null);
        }

        internal static void SendTrigger(GameObject go, string message, Collider other)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, message, other);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frame++;
            // Every frame here lasts fixedDeltaTime times timeScale and runs exactly one
            // FixedUpdate. In Unity, frame lengths vary, and a frame may run no FixedUpdate or
            // several. Example: at timeScale 0.5, deltaTime is 0.01 here and a WaitForSeconds(1)
            // takes 100 frames.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            time += Time.deltaTime;
            // Start comes before the component's first FixedUpdate as well as its first Update.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.live && mb.started && !mb.destroyed) Call(mb, "FixedUpdate");
                Physics.Step();
            }
            // No LateUpdate is sent in this stub, while Unity calls LateUpdate after every Update
            // in each frame.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Call(mb, "Update");

            foreach (var inv in invokes.ToArray())
                if (inv.at <= time + tolerance)
                {
                    invokes.Remove(inv);
                    if (!inv.target.destroyed) CallByNameGuarded(inv.target, inv.method);
                }
            foreach (Routine r in routines.ToArray())
                if (!(r.wait is WaitForEndOfFrame) && Ready(r)) Step(r);
            foreach (Routine r in routines.ToArray())
                if (r.wait is WaitForEndOfFrame) Step(r);

            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingOperation != null) Progress();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        static void CallByNameGuarded(MonoBehaviour mb, string name) => Guard(() => CallByName(mb, name));

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method = null)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = mb, method = method };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        static bool Ready(Routine r)
        {
            if (r.steppedFrame == frame) return false;
            switch (r.wait)
            {
                case WaitForSeconds _: return time + tolerance >= r.resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Step(Routine r)
        {
            r.steppedFrame = frame;
            r.wait = null;
            while (!r.handle.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more = false;
                if (!Guard(() => more = top.MoveNext())) End(r);
                if (r.handle.done) break;
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) End(r);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = y;
                if (y is WaitForSeconds w) r.resumeAt = time + w.seconds;
                break;
            }
        }

        static void End(Routine r)
        {
            r.handle.done = true;
            routines.Remove(r);
        }

        internal static void StopCoroutines(MonoBehaviour mb, string method = null)
        {
            foreach (Routine r in routines.ToArray())
                if (r.owner == (object)mb && (method == null || r.method == method)) End(r);
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay) => invokes.Add((mb, time + delay, method));

        // ---- finding, destroying, copying ----

        internal static T Find<T>() where T : Object
        {
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T found) return found;
            return null;
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) SleepTree(go, true);
                DestroyTree(go);
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Sleep(mb);
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform)
                DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) Forget(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == (object)mb);
            }
            if (c is BoxCollider box) Physics.boxes.Remove(box);
            c.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.dontDestroy = true;
        }

        /// <summary>
        /// Copies a GameObject with its children and components; references inside the copy to the
        /// original's parts point at the copy's. Awake and OnEnable come once the copy is whole.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            building++;
            try
            {
                copy = Copy(source, map);
                copy.name = source.name + "(Clone)";
                foreach (Object o in map.Values)
                    if (o is Component c && !(c is Transform)) Remap(c, map);
            }
            finally { building--; }
            WakeTree(copy);
            return map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = source.tag;
            go.activeSelfValue = source.activeSelfValue;
            Transform st = source.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = c.ShallowCopy();
                cc.owner = go;
                go.components.Add(cc);
                map[c] = cc;
                if (cc is MonoBehaviour mb)
                {
                    mb.awoken = mb.live = mb.started = false;
                    behaviours.Add(mb);
                }
                if (cc is BoxCollider box) Physics.boxes.Add(box);
            }
            foreach (Transform child in st)
                Copy(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only fields typed as an Object or an Object[] are pointed at the copy's parts. A
            // List of Objects, or an Object held inside a nested [Serializable] class, keeps
            // pointing at the original's parts here, while Unity's Instantiate remaps such
            // references too.
            for (Type type = c.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is Object[] array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (!ReferenceEquals(array[i], null) && map.TryGetValue(array[i], out Object e)) copy.SetValue(e, i);
                        f.SetValue(c, copy);
                    }
                }
        }

#pragma warning disable SYSLIB0050 // the serializer rules are the ones the engine keeps
        /// <summary>
        /// As the editor's serializer leaves them: null public or [SerializeField] fields of a
        /// string, array, List or [Serializable] class type get an empty instance.
        /// </summary>
        internal static void FillSerializedDefaults(object target)
        {
            for (Type type = target.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (ft.IsClass && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(Object).IsAssignableFrom(ft)
                             && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null)
                        value = Activator.CreateInstance(ft);
                    // The instance created here does not get its own null fields filled in turn,
                    // while Unity's serializer also fills nested serialized fields.
                    if (value != null) f.SetValue(target, value);
                }
        }

#pragma warning restore SYSLIB0050

        // ---- scenes ----

        internal static void LoadScene(string name, AsyncOperation operation)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            if (operation == null) pendingScene = name;
            else pendingOperation = operation;
        }

        static void Progress()
        {
            AsyncOperation op = pendingOperation;
            // Each frame adds 0.3, so progress goes 0.3, 0.6, then 0.9. A load started from an
            // Update or a coroutine is therefore built at the end of the third frame, counting
            // that frame. While allowSceneActivation is false, progress stays at 0.9, as in Unity.
            op.progress = Math.Min(0.9f, op.progress + 0.3f);
            if (op.progress >= 0.9f && op.allowSceneActivation)
            {
                pendingOperation = null;
                LoadNow(op.scene);
                op.progress = 1;
                op.isDone = true;
            }
        }

        static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            int first = objects.Count;
            building++;
            try { scenes[name](); }
            finally { building--; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first).ToArray())
                if (go.transform.parent == null) WakeTree(go);
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            exceptions.Clear();
            Physics.Reset();
            pendingScene = null;
            pendingOperation = null;
            time = 0;
            Time.timeScale = 1;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, null);

        /// <summary>Progresses over a few frames, then the scene is built at the end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            Engine.LoadScene(sceneName, op);
            return op;
        }
    }
}
