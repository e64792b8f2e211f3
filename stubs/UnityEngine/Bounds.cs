// Engine stand-in: Bounds, an axis-aligned box.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 point)
        {
            Vector3 a = min, b = max;
            return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
        }

        public void Encapsulate(Vector3 point)
        {
            Vector3 a = Vector3.Min(min, point), b = Vector3.Max(max, point);
            center = (a + b) * 0.5f;
            extents = (b - a) * 0.5f;
        }

        // The squared distance from the point to the box; 0 inside.
        public float SqrDistance(Vector3 point)
        {
            Vector3 a = min, b = max;
            Vector3 d = new Vector3(Mathf.Max(a.x - point.x, 0f, point.x - b.x), Mathf.Max(a.y - point.y, 0f, point.y - b.y), Mathf.Max(a.z - point.z, 0f, point.z - b.z));
            return d.sqrMagnitude;
        }
    }
}
