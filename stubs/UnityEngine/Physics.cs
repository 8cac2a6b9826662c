// Stand-in for Unity's physics (stubs/, not Unity's code): no dynamics; a collider is the box around its
// transformed corners; Raycast finds the nearest active collider; each frame overlapping pairs get the
// trigger or collision messages, sent to both objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 half = LocalSize * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = LocalCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize { get { return size; } }
    }

    /// <summary>
    /// A MeshCollider is the unit box around its transform here, not the shape of its mesh as in
    /// Unity.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        const float Epsilon = 1e-4f;
        public const int DefaultRaycastLayers = ~4;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return Engine.Active().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.WorldBox(out Vector3 min, out Vector3 max);
                if (RayBox(origin, dir, min, max, out float distance) && distance <= maxDistance && distance < best)
                {
                    best = distance;
                    hit = new RaycastHit { collider = c, distance = distance, point = origin + dir * distance };
                }
            }
            return hit.collider != null;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance)
        {
            // near starts at 0, so a ray whose origin lies inside a box hits it at distance 0;
            // Unity does not detect colliders that contain the origin.
            float near = 0, far = float.MaxValue;
            distance = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = Axis(o, axis), da = Axis(d, axis), lo = Axis(min, axis), hi = Axis(max, axis);
                if (Mathf.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        static bool Overlap(Collider a, Collider b)
        {
            a.WorldBox(out Vector3 amin, out Vector3 amax);
            b.WorldBox(out Vector3 bmin, out Vector3 bmax);
            return amin.x < bmax.x - Epsilon && bmin.x < amax.x - Epsilon
                && amin.y < bmax.y - Epsilon && bmin.y < amax.y - Epsilon
                && amin.z < bmax.z - Epsilon && bmin.z < amax.z - Epsilon;
        }

        /// <summary>Called by the frame: OnTriggerEnter/Stay/Exit or OnCollisionEnter/Exit for each pair.</summary>
        internal static void Step()
        {
            List<Collider> all = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j])) now.Add((all[i], all[j]));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                // No OnCollisionStay is ever sent here, and neither side needs a Rigidbody; Unity
                // sends OnCollisionStay and needs a Rigidbody on one side.
                string message = touching.Contains((a, b)) ? (trigger ? "OnTriggerStay" : null) : (trigger ? "OnTriggerEnter" : "OnCollisionEnter");
                if (message != null) Tell(a, b, message, trigger);
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (now.Contains((a, b)) || a.destroyed || b.destroyed) continue;
                Tell(a, b, a.isTrigger || b.isTrigger ? "OnTriggerExit" : "OnCollisionExit", a.isTrigger || b.isTrigger);
            }
            touching = now;
        }

        static void Tell(Collider a, Collider b, string message, bool trigger)
        {
            Deliver(a.gameObject, message, trigger ? (object)b : new Collision { collider = b });
            Deliver(b.gameObject, message, trigger ? (object)a : new Collision { collider = a });
        }

        static void Deliver(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.enabled && !b.destroyed) Engine.Send(b, message, argument);
            }
        }
    }
}
