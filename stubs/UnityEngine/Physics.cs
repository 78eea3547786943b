// Stand-in for the engine's physics: colliders as axis-aligned boxes, trigger messages each fixed step,
// raycasts against the boxes by layer mask, and a rigidbody that moves by its velocity (no gravity).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(System.MathF.Abs(size.x * s.x), System.MathF.Abs(size.y * s.y), System.MathF.Abs(size.z * s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            // Force is treated like Impulse, and Acceleration like VelocityChange, with no time
            // step in either case. Unity multiplies Force and Acceleration by the fixed time step.
            velocity += mode == ForceMode.Impulse || mode == ForceMode.Force ? force / mass : force;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() => Touching.Clear();

        static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        internal static void Simulate(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                if (!body.isKinematic && body.velocity.sqrMagnitude > 0) body.position += body.velocity * dt;
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now)
                Notify(pair, Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in Touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled &&
                    pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Notify(pair, "OnTriggerExit");
            Touching.Clear();
            Touching.UnionWith(now);
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            if (pair.a && pair.b && pair.a.enabled && pair.b.enabled) pair.a.gameObject.SendMessageToAll(message, pair.b);
            if (pair.a && pair.b && pair.a.enabled && pair.b.enabled) pair.b.gameObject.SendMessageToAll(message, pair.a);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            var best = maxDistance;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float near = 0, far = best;
                bool miss = false;
                for (var axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z, hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (System.MathF.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    near = System.MathF.Max(near, t1); far = System.MathF.Min(far, t2);
                    miss = near > far;
                }
                // A ray that starts inside a box hits it at distance 0 here. Unity's Raycast does
                // not detect colliders that contain the ray's origin.
                if (miss || near > best) continue;
                best = near;
                hit = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
            }
            return hit.collider != null;
        }
    }
}
