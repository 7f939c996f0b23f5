// Stand-in for DigitalRune Geometry's shapes (DigitalRune.Geometry.Shapes): the simple shapes the game builds, with the
// bounding-box, ray and overlap tests the stand-in collision domain answers queries with.
using System;
using System.Collections.Generic;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    /// <summary>
    /// Shapes that do not override GetMesh, such as SphereShape, give an empty mesh in this stub,
    /// unlike DigitalRune, which tessellates a sphere.
    /// </summary>
    public abstract class Shape
    {
        /// <summary>The shape as triangles (empty for shapes the stand-in does not tessellate).</summary>
        public virtual TriangleMesh GetMesh(float relativeError, int iterationLimit) { return new TriangleMesh(); }

        internal abstract Aabb GetAabb(Pose pose);

        /// <summary>First entry of a ray given in local space; normal faces the ray. Rays starting inside report nothing.</summary>
        internal virtual bool RayCast(Vector3F origin, Vector3F direction, float length, out float distance, out Vector3F normal)
        {
            distance = 0; normal = Vector3F.Zero;
            return false;
        }

        /// <summary>Finer test after the bounding boxes overlap.</summary>
        internal virtual bool Overlaps(Pose pose, Aabb aabb) { return true; }
    }

    public struct Aabb
    {
        public Vector3F Minimum, Maximum;

        public Aabb(Vector3F minimum, Vector3F maximum) { Minimum = minimum; Maximum = maximum; }

        public Vector3F Center { get { return (Minimum + Maximum) / 2; } }

        internal bool Overlaps(Aabb other)
        {
            return Minimum.X <= other.Maximum.X && Maximum.X >= other.Minimum.X
                && Minimum.Y <= other.Maximum.Y && Maximum.Y >= other.Minimum.Y
                && Minimum.Z <= other.Maximum.Z && Maximum.Z >= other.Minimum.Z;
        }

        internal static Aabb Of(IEnumerable<Vector3F> points)
        {
            Vector3F min = new Vector3F(float.MaxValue), max = new Vector3F(-float.MaxValue);
            foreach (Vector3F p in points)
            {
                min = Vector3F.Min(min, p);
                max = Vector3F.Max(max, p);
            }
            return new Aabb(min, max);
        }
    }

    public struct Triangle
    {
        public Vector3F Vertex0, Vertex1, Vertex2;

        public Triangle(Vector3F vertex0, Vector3F vertex1, Vector3F vertex2) { Vertex0 = vertex0; Vertex1 = vertex1; Vertex2 = vertex2; }
    }

    /// <summary>Infinite plane through the local origin with normal +Y.</summary>
    public class PlaneShape : Shape
    {
        internal override Aabb GetAabb(Pose pose) { return new Aabb(new Vector3F(-1e9f), new Vector3F(1e9f)); }

        internal override bool RayCast(Vector3F origin, Vector3F direction, float length, out float distance, out Vector3F normal)
        {
            distance = -origin.Y / direction.Y;
            normal = origin.Y >= 0 ? Vector3F.UnitY : -Vector3F.UnitY;
            return direction.Y != 0 && distance >= 0 && distance <= length;
        }

        internal override bool Overlaps(Pose pose, Aabb aabb)
        {
            Vector3F n = pose.ToWorldDirection(Vector3F.UnitY);
            Vector3F lowest = new Vector3F(n.X > 0 ? aabb.Minimum.X : aabb.Maximum.X, n.Y > 0 ? aabb.Minimum.Y : aabb.Maximum.Y, n.Z > 0 ? aabb.Minimum.Z : aabb.Maximum.Z);
            return Vector3F.Dot(lowest - pose.Position, n) <= 0;
        }
    }

    public class BoxShape : Shape
    {
        /// <summary>
        /// Widths are not checked here, so negative values are kept, while DigitalRune's BoxShape
        /// throws for a negative width.
        /// </summary>
        public BoxShape(float widthX, float widthY, float widthZ) { WidthX = widthX; WidthY = widthY; WidthZ = widthZ; }

        /// <summary>
        /// Changing a width raises no Changed event in this stub, unlike DigitalRune, where a shape
        /// change notifies its listeners.
        /// </summary>
        public float WidthX { get; set; }
        public float WidthY { get; set; }
        public float WidthZ { get; set; }

        private float Half(int axis) { return (axis == 0 ? WidthX : axis == 1 ? WidthY : WidthZ) / 2; }
        private static float Get(Vector3F v, int axis) { return axis == 0 ? v.X : axis == 1 ? v.Y : v.Z; }

        internal override Aabb GetAabb(Pose pose)
        {
            Matrix33F r = pose.Orientation;
            Vector3F extent = new Vector3F(
                Math.Abs(r.M00) * Half(0) + Math.Abs(r.M01) * Half(1) + Math.Abs(r.M02) * Half(2),
                Math.Abs(r.M10) * Half(0) + Math.Abs(r.M11) * Half(1) + Math.Abs(r.M12) * Half(2),
                Math.Abs(r.M20) * Half(0) + Math.Abs(r.M21) * Half(1) + Math.Abs(r.M22) * Half(2));
            return new Aabb(pose.Position - extent, pose.Position + extent);
        }

        internal override bool RayCast(Vector3F origin, Vector3F direction, float length, out float distance, out Vector3F normal)
        {
            float near = float.MinValue, far = float.MaxValue;
            int nearAxis = 0;
            normal = Vector3F.Zero;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = Get(origin, i), d = Get(direction, i), h = Half(i);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > h)
                        return false;
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; nearAxis = i; }
                far = Math.Min(far, t2);
                if (near > far)
                    return false;
            }
            if (near < 0 || near > length)
                return false;
            distance = near;
            float sign = Get(direction, nearAxis) > 0 ? -1 : 1;
            normal = new Vector3F(nearAxis == 0 ? sign : 0, nearAxis == 1 ? sign : 0, nearAxis == 2 ? sign : 0);
            return true;
        }

        public override TriangleMesh GetMesh(float relativeError, int iterationLimit)
        {
            TriangleMesh mesh = new TriangleMesh();
            for (int i = 0; i < 8; i++)
                mesh.Vertices.Add(new Vector3F((i & 1) == 0 ? -Half(0) : Half(0), (i & 2) == 0 ? -Half(1) : Half(1), (i & 4) == 0 ? -Half(2) : Half(2)));
            mesh.Indices.AddRange(new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 });
            return mesh;
        }
    }

    public class SphereShape : Shape
    {
        /// <summary>
        /// A negative radius is accepted here, while DigitalRune's SphereShape throws for it.
        /// </summary>
        public SphereShape(float radius) { Radius = radius; }

        public float Radius { get; set; }

        internal override Aabb GetAabb(Pose pose) { return new Aabb(pose.Position - new Vector3F(Radius), pose.Position + new Vector3F(Radius)); }

        internal override bool RayCast(Vector3F origin, Vector3F direction, float length, out float distance, out Vector3F normal)
        {
            float b = Vector3F.Dot(origin, direction), c = origin.LengthSquared - Radius * Radius;
            float discriminant = b * b - c;
            distance = -b - (float)Math.Sqrt(Math.Max(discriminant, 0));
            normal = (origin + direction * distance) / Radius;
            return c > 0 && discriminant >= 0 && distance >= 0 && distance <= length;
        }

        internal override bool Overlaps(Pose pose, Aabb aabb)
        {
            Vector3F closest = Vector3F.Max(aabb.Minimum, Vector3F.Min(aabb.Maximum, pose.Position));
            return (closest - pose.Position).LengthSquared <= Radius * Radius;
        }
    }

    public class TriangleMeshShape : Shape
    {
        public TriangleMeshShape(TriangleMesh mesh) { Mesh = mesh; }

        public TriangleMesh Mesh { get; set; }

        public override TriangleMesh GetMesh(float relativeError, int iterationLimit)
        {
            TriangleMesh copy = new TriangleMesh();
            copy.Vertices.AddRange(Mesh.Vertices);
            copy.Indices.AddRange(Mesh.Indices);
            return copy;
        }

        internal override Aabb GetAabb(Pose pose)
        {
            return Aabb.Of(Mesh.Vertices.ConvertAll(pose.ToWorldPosition));
        }

        internal override bool RayCast(Vector3F origin, Vector3F direction, float length, out float distance, out Vector3F normal)
        {
            distance = float.MaxValue;
            normal = Vector3F.Zero;
            for (int i = 0; i < Mesh.NumberOfTriangles; i++)
            {
                // Moeller-Trumbore, both faces.
                Triangle t = Mesh.GetTriangle(i);
                Vector3F e1 = t.Vertex1 - t.Vertex0, e2 = t.Vertex2 - t.Vertex0;
                Vector3F p = Vector3F.Cross(direction, e2);
                float det = Vector3F.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f)
                    continue;
                Vector3F s = origin - t.Vertex0;
                float u = Vector3F.Dot(s, p) / det;
                Vector3F q = Vector3F.Cross(s, e1);
                float v = Vector3F.Dot(direction, q) / det;
                float hit = Vector3F.Dot(e2, q) / det;
                if (u < 0 || v < 0 || u + v > 1 || hit < 0 || hit > length || hit >= distance)
                    continue;
                distance = hit;
                normal = Vector3F.Cross(e1, e2).Normalized;
                if (Vector3F.Dot(normal, direction) > 0)
                    normal = -normal;
            }
            return distance <= length;
        }

        internal override bool Overlaps(Pose pose, Aabb aabb)
        {
            for (int i = 0; i < Mesh.NumberOfTriangles; i++)
            {
                Triangle t = Mesh.GetTriangle(i);
                if (Aabb.Of(new[] { pose.ToWorldPosition(t.Vertex0), pose.ToWorldPosition(t.Vertex1), pose.ToWorldPosition(t.Vertex2) }).Overlaps(aabb))
                    return true;
            }
            return false;
        }
    }

    public class RayShape : Shape
    {
        public RayShape(Vector3F origin, Vector3F direction, float length) { Origin = origin; Direction = direction; Length = length; }

        public Vector3F Origin { get; set; }
        public Vector3F Direction { get; set; }
        public float Length { get; set; }
        public bool StopsAtFirstHit { get; set; }

        internal override Aabb GetAabb(Pose pose)
        {
            Vector3F start = pose.ToWorldPosition(Origin);
            return Aabb.Of(new[] { start, start + pose.ToWorldDirection(Direction.Normalized) * Length });
        }
    }
}
