// Stand-in for Unity's physics with axis-aligned boxes: colliders, the character controller,
// rigidbodies, raycasts and trigger messages. Walls don't block; bodies stand on what is below.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Resolves movement against axis-aligned boxes: CharacterController.Move and Rigidbody.Step
    /// lift a body onto the highest solid top it came down through, and Physics.Step advances the
    /// rigidbodies, then sends trigger enter, stay and exit messages.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Impulse = 1 }

    public struct LayerMask
    {
        public int value;
        // The project's layers: Unity's built-in ones, then the user layers from 8.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "PlayerNoCollide", "Ground", "Wall", "Body", "Interactable" };
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
        /// <summary>
        /// Bits are summed rather than combined, so a repeated name carries into the next layer's
        /// bit. An unknown name shifts by -1, which sets bit 31. Unity ORs the bits and skips
        /// unknown names.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public Transform transform => collider.transform;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.TryGetComponent(out Rigidbody rb)) return rb;
                return null;
            }
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
        internal abstract (Vector3 min, Vector3 max) Box { get; }

        internal static (Vector3, Vector3) Around(Vector3 center, Vector3 size) => (center - size / 2, center + size / 2);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        /// <summary>
        /// A rotated transform moves only the center; the box keeps the world axes, unlike Unity,
        /// where a BoxCollider turns with its object.
        /// </summary>
        internal override (Vector3 min, Vector3 max) Box
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return Around(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f, radius = 0.5f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override (Vector3 min, Vector3 max) Box =>
            Around(transform.TransformPoint(center), new Vector3(radius * 2, height, radius * 2));

        /// <summary>Moves, stands on the collider below when coming down onto it, and reports each
        /// solid collider it then overlaps to OnControllerColliderHit.</summary>
        public void Move(Vector3 motion)
        {
            // Moves even while the controller is disabled, unlike Unity, which does not move a
            // disabled controller. Only the PlayerNoCollide layer is left out; Unity's layer
            // collision matrix plays no part.
            Vector3 start = transform.position;
            float bottom = Box.min.y;
            transform.position += motion;
            var solid = Physics.Solid().Where(c => c.gameObject != gameObject && c.gameObject.layer != LayerMask.NameToLayer("PlayerNoCollide")).ToList();
            float? top = motion.y <= 0 ? Physics.TopBelow(Box, bottom, solid) : null;
            if (top.HasValue) transform.position += Vector3.up * (top.Value - Box.min.y);
            isGrounded = top.HasValue;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (var c in solid.Where(c => Physics.Overlap(Box, c.Box)))
                Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = c, moveDirection = motion.normalized });
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 linearVelocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>An impulse on a body of mass 1.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) linearVelocity += force;
        }

        internal void Step(float dt)
        {
            if (isKinematic || dt == 0) return;
            var col = GetComponent<Collider>();
            linearVelocity += Physics.gravity * dt;
            float bottom = col ? col.Box.min.y : 0;
            transform.position += linearVelocity * dt;
            if (!col || linearVelocity.y > 0) return;
            float? top = Physics.TopBelow(col.Box, bottom, Physics.Solid().Where(c => c.attachedRigidbody != this));
            if (!top.HasValue) return;
            transform.position += Vector3.up * (top.Value - col.Box.min.y);
            // Resting on the ground: no fall, and friction slows the slide.
            float keep = Mathf.Max(0, 1 - 4 * dt);
            linearVelocity = new Vector3(linearVelocity.x * keep, 0, linearVelocity.z * keep);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();
        const float skin = 0.01f;

        internal static IEnumerable<Collider> Colliders() => Engine.All<Collider>().Where(c => c.Live);
        internal static IEnumerable<Collider> Solid() => Colliders().Where(c => !c.isTrigger);

        internal static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.y < b.max.y - skin && b.min.y < a.max.y - skin && OverlapXZ(a, b);

        static bool OverlapXZ((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x - skin && b.min.x < a.max.x - skin && a.min.z < b.max.z - skin && b.min.z < a.max.z - skin;

        /// <summary>The highest top among the colliders under the box that it came down onto from
        /// oldBottom, or null.</summary>
        internal static float? TopBelow((Vector3 min, Vector3 max) box, float oldBottom, IEnumerable<Collider> candidates)
        {
            float? best = null;
            foreach (var c in candidates)
            {
                var b = c.Box;
                if (OverlapXZ(box, b) && b.max.y <= oldBottom + skin && b.max.y >= box.min.y && (best == null || b.max.y > best)) best = b.max.y;
            }
            return best;
        }

        /// <summary>The nearest enabled collider in the mask that the ray enters within reach; a
        /// collider the ray starts inside is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                var (min, max) = c.Box;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-6f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) { exit = -1; break; }
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Mathf.Min(exit, t2);
                }
                if (axis < 0 || enter <= 0 || enter > exit || enter > nearest) continue;
                nearest = enter;
                Vector3 normal = Vector3.zero;
                normal[axis] = d[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { collider = c, point = origin + d * enter, normal = normal };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Moves the loose rigidbodies, then sends the trigger messages: enter, stay, exit.</summary>
        internal static void Step()
        {
            foreach (var rb in Engine.All<Rigidbody>().ToList()) rb.Step(Time.deltaTime);
            var live = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((a.isTrigger || b.isTrigger) && (Moving(a) || Moving(b)) && a.gameObject != b.gameObject && Overlap(a.Box, b.Box))
                        now.Add((a, b));
                }
            foreach (var p in now.Where(p => !pairs.Contains(p)).ToList()) Message(p, "OnTriggerEnter");
            foreach (var p in now.Where(p => pairs.Contains(p)).ToList()) Message(p, "OnTriggerStay");
            foreach (var p in pairs.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Message(p, "OnTriggerExit");
            pairs = now;
        }

        static bool Moving(Collider c) => c is CharacterController || c.attachedRigidbody != null;

        static void Message((Collider a, Collider b) p, string name)
        {
            Engine.Send<Collider>(p.a.gameObject, name, p.b);
            Engine.Send<Collider>(p.b.gameObject, name, p.a);
        }
    }
}
