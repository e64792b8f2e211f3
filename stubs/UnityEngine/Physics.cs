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

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { return LocalToWorld(Vector3.zero, Vector3.one * radius * 2f); } }
    }
}
