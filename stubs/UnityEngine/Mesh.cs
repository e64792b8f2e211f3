// Engine stand-in: meshes and the components that hold and show them. A mesh keeps its arrays and
// works out its bounds; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        Vector3[] mVertices = new Vector3[0];
        int[] mIndices = new int[0];
        MeshTopology mTopology = MeshTopology.Triangles;

        public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); } }
        /// <summary>
        /// Unlike vertices, these arrays are stored and handed back as the same reference; Unity
        /// copies them both ways.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv1 { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return mVertices.Length; } }

        public int[] triangles
        {
            get { return mTopology == MeshTopology.Triangles ? (int[])mIndices.Clone() : new int[0]; }
            set { mIndices = (int[])value.Clone(); mTopology = MeshTopology.Triangles; }
        }

        /// <summary>
        /// The submesh is ignored and one index list is kept, whereas Unity keeps indices per
        /// submesh and rejects an out-of-range one.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            mIndices = (int[])indices.Clone();
            mTopology = topology;
        }

        public int[] GetIndices(int submesh) { return (int[])mIndices.Clone(); }
        public MeshTopology GetTopology(int submesh) { return mTopology; }

        // Each vertex's normal is the normalised sum of the faces around it.
        public void RecalculateNormals()
        {
            var n = new Vector3[mVertices.Length];
            if (mTopology == MeshTopology.Triangles)
            {
                for (int i = 0; i + 2 < mIndices.Length; i += 3)
                {
                    int a = mIndices[i], b = mIndices[i + 1], c = mIndices[i + 2];
                    Vector3 face = Vector3.Cross(mVertices[b] - mVertices[a], mVertices[c] - mVertices[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        public void RecalculateBounds()
        {
            if (mVertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(mVertices[0], Vector3.zero);
            foreach (Vector3 v in mVertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        Mesh mMesh;

        public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }

        // The mesh of this filter: one is made when there is none.
        public Mesh mesh
        {
            // This gives back the shared mesh itself, unlike Unity, which copies sharedMesh on
            // first access.
            get { if (mMesh == null) mMesh = new Mesh(); return mMesh; }
            set { mMesh = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        // Copies the skinned mesh as it stands (no bones are simulated here).
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.triangles = sharedMesh.triangles;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sharedMesh == null) return base.bounds;
                Bounds local = sharedMesh.bounds;
                return LocalToWorld(local.center, local.size);
            }
        }
    }
}
