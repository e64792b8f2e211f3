// Engine stand-in: physics. Colliders keep their shape and state and nothing is simulated; queries
// find the enabled colliders of active objects by their world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World bounds: the local box scaled and moved by the transform (rotation is left out).
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal Bounds LocalToWorld(Vector3 center, Vector3 size)
        {
            Vector3 scale = transform.lossyScale;
            return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)));
        }
    }

    // A body keeps its flag and velocity; nothing is simulated.
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return LocalToWorld(center, size); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                var c = (Collider)o;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
            }
        }

        // Every collider whose bounds the ray enters within maxDistance, with the distance to where it enters.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float near = 0f, far = maxDistance;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = origin[axis], d = direction[axis], min = b.min[axis], max = b.max[axis];
                    if (Mathf.Abs(d) < 1e-8f) { hit = o >= min && o <= max; continue; }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit) hits.Add(new RaycastHit { distance = near, point = origin + direction * near, collider = c });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
            {
                if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { return LocalToWorld(Vector3.zero, Vector3.one * radius * 2f); } }
    }
}
