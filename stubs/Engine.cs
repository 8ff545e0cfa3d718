// Stand-in for Unity: objects, components, their lifecycle, the frame loop, scene loading, Time,
// Debug, Cursor and Application. Only what the game's scripts, the host and the tests use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string ownName;
        public virtual string name { get => ownName; set => ownName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) { bool la = a, lb = b; return la || lb ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? ((Component)o).gameObject).keep = true;

        /// <summary>Clones the object with its children and components; references into the original's
        /// own hierarchy are pointed at the clone's parts.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    for (Type k = from.GetType(); k != typeof(Component); k = k.BaseType)
                        foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(pair.Value, MapValue(f.GetValue(from), map));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy) Engine.WakeAll();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(parent == null ? s.name + "(Clone)" : s.name) { layer = s.layer, tag = s.tag };
            g.activeSelf = s.activeSelf;
            g.transform.SetParentRaw(parent);
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (var c in s.components.Where(c => !(c is Transform)))
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in s.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++) copy[i] = (Object)MapValue(copy[i], map);
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        internal T Attach<T>(T c) where T : Component { c.gameObject = this; components.Add(c); return c; }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Attach(new T());
            if (activeInHierarchy && !Engine.building) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : class => components.FirstOrDefault(c => c is T && !c.destroyed) as T;

        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy) return null;
            return GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public bool CompareTag(string t) => tag == t;
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public bool TryGetComponent<T>(out T component) where T : class => (component = GetComponent<T>()) != null;
    }

    public class Behaviour : Component
    {
        bool enabledSelf = true;
        internal long enableStamp;
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.Enable(this); else Engine.Call(this, "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        Vector3 localPos, scale = Vector3.one;
        Quaternion localRot = Quaternion.identity;
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        internal Vector3 lossyScale => parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale);

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentT;
            set { Vector3 p = position; Quaternion r = rotation; SetParentRaw(value); position = p; rotation = r; }
        }

        internal void SetParentRaw(Transform p) { parentT?.children.Remove(this); parentT = p; p?.children.Add(this); }

        internal Vector3 TransformPoint(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set
            {
                if (parentT == null) { localPos = value; return; }
                Vector3 v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position), s = parentT.lossyScale;
                localPos = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(Vector3 eulers)
        {
            Quaternion q = localRot * Quaternion.Euler(eulers);
            float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            localRot = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public int order { get; }
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    public static class Time
    {
        public const float frame = 1f / 60f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }

    /// <summary>The frame loop that Unity runs: the host steps it, one frame of 1/60 s at a time.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool building;
        internal static int pendingScene = -1, activeScene = -1;
        static long stamp;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);

        public static IEnumerable<T> All<T>() where T : Component =>
            objects.ToList().SelectMany(g => g.components.ToList()).OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy);

        /// <summary>Runs one frame: a pending scene load, Start, physics and triggers, Update,
        /// Invoke, LateUpdate, then the objects destroyed during the frame.</summary>
        public static void Step()
        {
            if (pendingScene >= 0) LoadNow();
            Time.deltaTime = Time.frame * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Sorted())
                if (!b.started && b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Physics.Step();
            foreach (var b in Sorted()) if (Live(b)) Call(b, "Update");
            foreach (var due in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.target) Call(due.target, due.method);
            }
            foreach (var b in Sorted()) if (Live(b)) Call(b, "LateUpdate");
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToList();
                destroyQueue.Clear();
                queue.ForEach(DestroyNow);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / Time.frame); i < n && !Application.quitRequested; i++) Step();
        }

        /// <summary>Empties the world, for a fresh start of the host in the same process.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); destroyQueue.Clear(); invokes.Clear(); Physics.pairs.Clear(); AudioSource.played.Clear();
            pendingScene = activeScene = -1;
            Time.time = 0; Time.timeScale = 1;
            Application.quitRequested = false;
        }

        static bool Live(Behaviour b) => b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static int Order(Type t) => t.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;

        static List<Behaviour> Sorted() =>
            objects.ToList().SelectMany(g => g.components.ToList()).OfType<Behaviour>().OrderBy(b => Order(b.GetType())).ToList();

        static MethodInfo Find(Type type, string name, Type[] args)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type k = type; m == null && k != null; k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a script's message by name, most derived first; an exception is logged and
        /// the frame goes on.</summary>
        internal static void Call(Component c, string name, object arg = null, Type argType = null)
        {
            var m = Find(c.GetType(), name, argType == null ? Type.EmptyTypes : new[] { argType });
            if (m != null) Guard(() => m.Invoke(c, arg == null ? null : new[] { arg }));
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException t) e = t.InnerException;
                Debug.LogError($"{e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
            }
        }

        /// <summary>Sends a message to every script on the object, disabled ones too.</summary>
        internal static void Send<T>(GameObject g, string name, T arg)
        {
            foreach (var c in g.components.OfType<MonoBehaviour>().ToList()) if (!c.destroyed) Call(c, name, arg, typeof(T));
        }

        internal static void Enable(Behaviour b)
        {
            b.enableStamp = ++stamp;
            Call(b, "OnEnable");
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.destroyed) Enable(b);
        }

        internal static void WakeAll()
        {
            foreach (var g in objects.ToList())
                foreach (var c in g.components.ToList().OrderBy(c => Order(c.GetType())))
                    if (!c.awoken && g.activeInHierarchy) Wake(c);
        }

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(t => Tree(t.gameObject)));

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (building) return;
            foreach (var o in Tree(g).Where(o => o.activeSelf).ToList())
                foreach (var c in o.components.ToList())
                    if (nowActive) Wake(c);
                    else if (c is Behaviour b && b.awoken && b.enabled) Call(b, "OnDisable");
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); return; }
            var tree = Tree((GameObject)o).ToList();
            foreach (var b in tree.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList())
                if (b.awoken && b.enabled) Call(b, "OnDisable");
            foreach (var k in tree.SelectMany(g => g.components).ToList()) if (k.awoken) Call(k, "OnDestroy");
            ((GameObject)o).transform.SetParentRaw(null);
            foreach (var g in tree) { g.destroyed = true; g.components.ForEach(k => k.destroyed = true); objects.Remove(g); }
        }

        static void LoadNow()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            activeScene = index;
            building = true;
            try { SceneManagement.SceneManager.builders[index](); }
            finally { building = false; }
            WakeAll();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        internal static System.Action[] builders = new System.Action[0];

        /// <summary>The build list: one builder a scene, creating its objects as loading it would.</summary>
        public static void SetBuildList(params System.Action[] sceneBuilders) => builders = sceneBuilders;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };

        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= builders.Length)
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded: it is not in the build list.");
            else
                Engine.pendingScene = sceneBuildIndex;
        }
    }
}
