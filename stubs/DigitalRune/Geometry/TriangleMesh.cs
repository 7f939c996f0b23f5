// Stand-in for DigitalRune Geometry's TriangleMesh (DigitalRune.Geometry.Meshes): indexed triangles.
using System.Collections.Generic;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Meshes
{
    public class TriangleMesh
    {
        public List<Vector3F> Vertices { get; } = new List<Vector3F>();
        public List<int> Indices { get; } = new List<int>();

        public int NumberOfTriangles { get { return Indices.Count / 3; } }

        public void Add(Triangle triangle)
        {
            foreach (Vector3F v in new[] { triangle.Vertex0, triangle.Vertex1, triangle.Vertex2 })
            {
                Indices.Add(Vertices.Count);
                Vertices.Add(v);
            }
        }

        public Triangle GetTriangle(int index)
        {
            return new Triangle(Vertices[Indices[index * 3]], Vertices[Indices[index * 3 + 1]], Vertices[Indices[index * 3 + 2]]);
        }

        public void Transform(Matrix44F matrix)
        {
            for (int i = 0; i < Vertices.Count; i++)
                Vertices[i] = matrix.TransformPosition(Vertices[i]);
        }

        /// <summary>Flat normals: three entries (one per corner) per triangle, all the face normal.</summary>
        public Vector3F[] ComputeNormals(bool normalizeByArea, float angleLimit)
        {
            // normalizeByArea and angleLimit are ignored in this stub, while DigitalRune's version
            // merges the normals of neighbouring triangles whose angle stays within angleLimit.
            Vector3F[] normals = new Vector3F[Indices.Count];
            for (int i = 0; i < NumberOfTriangles; i++)
            {
                Triangle t = GetTriangle(i);
                normals[i * 3] = normals[i * 3 + 1] = normals[i * 3 + 2] = Vector3F.Cross(t.Vertex1 - t.Vertex0, t.Vertex2 - t.Vertex0).Normalized;
            }
            return normals;
        }
    }
}
