// Stand-in for Unity: audio, art assets, materials, renderers, the animator, curves, the camera,
// UI images, navigation, the Input System and Cinemachine. No renderer and no sound device: what
// is played or drawn is kept for the host to show.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class Texture2D : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>The sounds played since the host last showed them.</summary>
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        public float pitch = 1f;
        public void Play() => played.Add(clip?.name);
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot?.name);
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { values = new Dictionary<string, float>(source.values); }
        public void SetFloat(string property, float value) => values[property] = value;
        public float GetFloat(string property) => values.TryGetValue(property, out float v) ? v : 0;
        public void SetInt(string property, int value) => values[property] = value;
        public int GetInt(string property) => (int)GetFloat(property);
    }

    public class Renderer : Component
    {
        Material instance;
        Material sharedMaterial = new Material();
        public int sortingOrder;
        /// <summary>This renderer's own copy of the shared material.</summary>
        public Material material { get => instance ??= new Material(sharedMaterial); set => instance = value; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public enum WrapMode { Default = 0, Loop = 2 }

    public class AnimationCurve
    {
        float t0, v0, t1, v1;
        public WrapMode preWrapMode, postWrapMode;

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };

        /// <summary>Eases with flat ends; outside its keys it holds the end value, or loops.</summary>
        public float Evaluate(float time)
        {
            float span = t1 - t0;
            if ((time < t0 && preWrapMode == WrapMode.Loop) || (time > t1 && postWrapMode == WrapMode.Loop))
                time = t0 + ((time - t0) % span + span) % span;
            float s = Mathf.Clamp01((time - t0) / span);
            return v0 + (v1 - v0) * s * s * (3 - 2 * s);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Always = 8 }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        Material mat;
        public Color color = new Color(1, 1, 1, 1);
        public Material material { get => mat ??= new Material(); set => mat = value; }
    }

    public class Image : Graphic { public Sprite sprite; }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The nearest point within reach on the walkable surface: the tops of solid colliders.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Physics.Solid().Where(c => !(c is CharacterController)))
            {
                var (min, max) = c.Box;
                var p = new Vector3(Mathf.Clamp(sourcePosition.x, min.x, max.x), max.y, Mathf.Clamp(sourcePosition.z, min.z, max.z));
                float d = Vector3.Distance(p, sourcePosition);
                if (d <= best) { best = d; hit.position = p; found = true; }
            }
            return found;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, baseOffset;
        Vector3? destination;

        public bool pathPending => false;
        public float remainingDistance => destination.HasValue ? Vector3.Distance(transform.position, Target) : 0;
        Vector3 Target => destination.Value + Vector3.up * baseOffset;

        public bool SetDestination(Vector3 target) { destination = target; return true; }

        void Update()
        {
            if (!destination.HasValue) return;
            Vector3 to = Target - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = to.magnitude <= step ? Target : transform.position + to.normalized * step;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext { }

        public readonly string name;
        internal InputActionMap map;
        bool pressed;
        object value;
        public event System.Action<CallbackContext> started, canceled;

        public InputAction(string name) { this.name = name; }

        public bool enabled => map.enabled;

        public TValue ReadValue<TValue>() where TValue : struct => map.enabled && value is TValue v ? v : default;

        /// <summary>The host holds a value, such as a stick or mouse delta, until it sets another.</summary>
        public void SetValue(object held) => value = held;

        public void Press()
        {
            if (!map.enabled || pressed) return;
            pressed = true;
            Fire(started);
        }

        public void Release()
        {
            if (!pressed) return;
            pressed = false;
            Fire(canceled);
        }

        static void Fire(System.Action<CallbackContext> handlers)
        {
            foreach (var h in handlers?.GetInvocationList() ?? new System.Delegate[0])
                Engine.Guard(() => ((System.Action<CallbackContext>)h)(default));
        }
    }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();
        public bool enabled { get; private set; }

        public InputActionMap(string name) { }

        public InputAction AddAction(string actionName)
        {
            var a = new InputAction(actionName) { map = this };
            actions.Add(a);
            return a;
        }

        public InputAction FindAction(string actionName) => actions.Find(a => a.name == actionName);

        public void Enable() => enabled = true;

        /// <summary>Disabling cancels what is held.</summary>
        public void Disable()
        {
            enabled = false;
            actions.ForEach(a => a.Release());
        }
    }
}

namespace Unity.Cinemachine
{
    using UnityEngine;

    public class CinemachineCamera : Behaviour { }

    /// <summary>Puts the camera it sits on where the most recently enabled live CinemachineCamera is.</summary>
    public class CinemachineBrain : Behaviour
    {
        void LateUpdate()
        {
            var live = Engine.All<CinemachineCamera>().Where(c => c.enabled).OrderBy(c => c.enableStamp).LastOrDefault();
            if (live == null) return;
            transform.position = live.transform.position;
            transform.rotation = live.transform.rotation;
        }
    }
}
