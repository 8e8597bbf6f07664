// Stand-in for Unity's physics (UnityEngine), not a solver: bodies fall and fly by their velocity,
// box colliders report when they begin to overlap, and rays hit the nearest box. Not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse, Acceleration }
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }

    public class PhysicMaterial : Object { }

    public class Rigidbody : Component
    {
        bool kinematic;
        Vector3 v;
        internal bool awake;
        public Vector3 angularVelocity;
        public CollisionDetectionMode collisionDetectionMode;

        /// <summary>A kinematic body is moved by scripts only; setting it stops the body.</summary>
        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; if (value) { v = Vector3.zero; awake = false; } }
        }

        public Vector3 velocity
        {
            get { return v; }
            set { v = value; awake |= value.magnitude > 0; }
        }

        public Vector3 worldCenterOfMass { get { return transform.position; } }

        /// <summary>The body's mass is 1: an impulse adds to the velocity, an acceleration acts for one step.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse ? force : force * Host.step;
            awake = true;
        }

        /// <summary>
        /// upwardsModifier is ignored here, while Unity uses it to shift the explosion point down
        /// so bodies are thrown more upward.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0)
        {
            Vector3 d = transform.position - explosionPosition;
            if (d.magnitude > explosionRadius) return;
            Vector3 dir = d.magnitude < 1e-4f ? Vector3.up : d.normalized;
            AddForce(dir * explosionForce * (1 - d.magnitude / explosionRadius), ForceMode.Acceleration);
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material;
        internal virtual Vector3 Size { get { return Vector3.one; } }
        /// <summary>
        /// Built from the position and lossyScale alone, so rotation is ignored here; Unity's
        /// bounds is the world box that encloses the rotated collider.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(Size, transform.lossyScale)); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size { get { return size; } }
    }

    public struct ContactPoint { public Vector3 point; }

    /// <summary>What a script's OnCollisionEnter is told of the other side.</summary>
    public class Collision
    {
        public GameObject gameObject;
        public Transform transform;
        public Collider collider;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform;
        public Vector3 point;
        /// <summary>The hit's place across the box's face, 0 to 1 on each side.</summary>
        public Vector2 textureCoord;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return Host.objects.Where(g => g.live).SelectMany(g => g.components.OfType<Collider>()).Where(c => !c.destroyed).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 lo = c.bounds.min, hi = c.bounds.max;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int face = 0;
                for (int k = 0; k < 3; k++)
                {
                    if (Mathf.Abs(d[k]) < 1e-7f)
                    {
                        if (origin[k] < lo[k] || origin[k] > hi[k]) far = -1;
                        continue;
                    }
                    float t1 = (lo[k] - origin[k]) / d[k], t2 = (hi[k] - origin[k]) / d[k];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > near) { near = t1; face = k; }
                    if (t2 < far) far = t2;
                }
                if (near > far || near < 0 || near > maxDistance) continue;
                maxDistance = near;
                found = true;
                Vector3 p = origin + d * near;
                // These face coordinates come from the box's extent on the two axes other than the
                // hit face's; Unity's textureCoord comes from mesh UVs and is zero for a box
                // collider.
                int u = face == 0 ? 2 : 0, v = face == 1 ? 2 : 1;
                hitInfo = new RaycastHit
                {
                    collider = c, transform = c.transform, point = p,
                    textureCoord = new Vector2((p[u] - lo[u]) / (hi[u] - lo[u]), (p[v] - lo[v]) / (hi[v] - lo[v]))
                };
            }
            return found;
        }

        /// <summary>One fixed step: awake bodies move, then new overlaps send OnTriggerEnter or OnCollisionEnter.</summary>
        internal static void Step()
        {
            foreach (var rb in Host.objects.Where(g => g.live).Select(g => g.GetComponent<Rigidbody>()).ToList())
            {
                if (rb == null || !rb.awake || rb.isKinematic) continue;
                rb.velocity += gravity * Host.step;
                rb.transform.position += rb.velocity * Host.step;
            }
            var cols = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    if (a.gameObject == b.gameObject || (ra == null && rb == null)) continue;
                    Vector3 lo = Max(a.bounds.min, b.bounds.min), hi = Min(a.bounds.max, b.bounds.max);
                    if (lo.x > hi.x || lo.y > hi.y || lo.z > hi.z) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || !a.gameObject.live || !b.gameObject.live) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Host.SendAll(a.gameObject, "OnTriggerEnter", b);
                        Host.SendAll(b.gameObject, "OnTriggerEnter", a);
                    }
                    else if ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
                    {
                        // The bodies are not pushed apart here and only the start of an overlap is
                        // reported, unlike Unity, whose solver separates them and also sends
                        // OnCollisionStay and OnCollisionExit.
                        Vector3 p = (lo + hi) / 2;
                        Host.SendAll(a.gameObject, "OnCollisionEnter", Hit(b, rb, p));
                        Host.SendAll(b.gameObject, "OnCollisionEnter", Hit(a, ra, p));
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static Collision Hit(Collider other, Rigidbody body, Vector3 point)
        {
            return new Collision
            {
                gameObject = other.gameObject, transform = other.transform, collider = other, rigidbody = body,
                contacts = new[] { new ContactPoint { point = point } }
            };
        }

        static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z)); }
        static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z)); }
    }
}
