// Stand-in for UnityEngine.Mesh and MeshFilter: the mesh keeps its arrays and computes its normals and bounds
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] vVertices = new Vector3[0];
        Vector3[] vNormals = new Vector3[0];
        int[] vTriangles = new int[0];
        Vector2[] vUV = new Vector2[0];

        public Bounds bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])vVertices.Clone(); }
            set { vVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])vNormals.Clone(); }
            set { vNormals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])vTriangles.Clone(); }
            // Unlike Unity, where assigning triangles rejects indices outside the vertex array and
            // recalculates the bounds, this stub keeps any indices and leaves bounds alone until
            // RecalculateBounds is called.
            set { vTriangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])vUV.Clone(); }
            set { vUV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public void Clear()
        {
            vVertices = new Vector3[0];
            vNormals = new Vector3[0];
            vTriangles = new int[0];
            vUV = new Vector2[0];
        }

        // each vertex gets the normalized sum of the faces that use it
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vVertices.Length];
            for (int i = 0; i + 2 < vTriangles.Length; i += 3)
            {
                int a = vTriangles[i], b = vTriangles[i + 1], c = vTriangles[i + 2];
                Vector3 face = Vector3.Cross(vVertices[b] - vVertices[a], vVertices[c] - vVertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            vNormals = n;
        }

        public void RecalculateBounds()
        {
            if (vVertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = vVertices[0], max = vVertices[0];
            foreach (Vector3 v in vVertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) / 2f, max - min);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
