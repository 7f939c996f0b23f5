// Stand-in for DigitalRune Geometry's Pose, IGeometricObject and GeometricObject (DigitalRune.Geometry).
// A pose maps local to world: world = Orientation * local + Position.
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using Microsoft.Xna.Framework;

namespace DigitalRune.Geometry
{
    public struct Pose
    {
        public Vector3F Position;
        public Matrix33F Orientation;

        public Pose(Vector3F position) : this(position, Matrix33F.Identity) { }
        public Pose(Vector3F position, QuaternionF orientation) : this(position, orientation.ToRotationMatrix33()) { }
        public Pose(Vector3F position, Matrix33F orientation) { Position = position; Orientation = orientation; }

        public static readonly Pose Identity = new Pose(Vector3F.Zero);

        public Pose Inverse
        {
            get
            {
                Matrix33F inverse = Orientation.Transposed;
                return new Pose(-(inverse * Position), inverse);
            }
        }

        public Vector3F ToWorldPosition(Vector3F localPosition) { return Orientation * localPosition + Position; }
        public Vector3F ToWorldDirection(Vector3F localDirection) { return Orientation * localDirection; }
        public Vector3F ToLocalPosition(Vector3F worldPosition) { return Orientation.Transposed * (worldPosition - Position); }
        public Vector3F ToLocalDirection(Vector3F worldDirection) { return Orientation.Transposed * worldDirection; }

        /// <summary>Takes the rotation (upper 3x3, assumed orthonormal) and translation of an XNA world matrix.</summary>
        public static Pose FromMatrix(Matrix m)
        {
            return new Pose(new Vector3F(m.M41, m.M42, m.M43), new Matrix33F(m.M11, m.M21, m.M31, m.M12, m.M22, m.M32, m.M13, m.M23, m.M33));
        }

        public Matrix ToXna()
        {
            Matrix33F r = Orientation;
            return new Matrix(r.M00, r.M10, r.M20, 0, r.M01, r.M11, r.M21, 0, r.M02, r.M12, r.M22, 0, Position.X, Position.Y, Position.Z, 1);
        }

        public static explicit operator Matrix(Pose pose) { return pose.ToXna(); }
    }

    public interface IGeometricObject
    {
        Shape Shape { get; }
        Pose Pose { get; }
        Vector3F Scale { get; }
    }

    public class GeometricObject : IGeometricObject
    {
        public GeometricObject(Shape shape, Pose pose) { Shape = shape; Pose = pose; }

        public Shape Shape { get; set; }
        public Pose Pose { get; set; }
        /// <summary>
        /// Always one and read-only in this stub, while DigitalRune's GeometricObject lets Scale be
        /// set.
        /// </summary>
        public Vector3F Scale { get { return Vector3F.One; } }
    }
}
