// Stand-in for DigitalRune Mathematics' QuaternionF (DigitalRune.Mathematics.Algebra): rotation quaternion W + (X, Y, Z).
using System;

namespace DigitalRune.Mathematics.Algebra
{
    public struct QuaternionF
    {
        public float W, X, Y, Z;

        public QuaternionF(float w, float x, float y, float z) { W = w; X = x; Y = y; Z = z; }

        public static readonly QuaternionF Zero = new QuaternionF(0, 0, 0, 0);

        /// <summary>Rotation by angle (radians, right-handed) about a unit axis.</summary>
        public static QuaternionF CreateRotation(Vector3F axis, float angle)
        {
            float s = (float)Math.Sin(angle / 2);
            return new QuaternionF((float)Math.Cos(angle / 2), axis.X * s, axis.Y * s, axis.Z * s);
        }

        public static QuaternionF CreateRotationX(float angle) { return CreateRotation(Vector3F.UnitX, angle); }
        public static QuaternionF CreateRotationY(float angle) { return CreateRotation(Vector3F.UnitY, angle); }

        /// <summary>a * b rotates by b first, then by a.</summary>
        public static QuaternionF operator *(QuaternionF a, QuaternionF b)
        {
            return new QuaternionF(
                a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z,
                a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W);
        }

        public Vector3F Rotate(Vector3F v)
        {
            return ToRotationMatrix33() * v;
        }

        public Matrix33F ToRotationMatrix33()
        {
            float xx = X * X, yy = Y * Y, zz = Z * Z, xy = X * Y, xz = X * Z, yz = Y * Z, wx = W * X, wy = W * Y, wz = W * Z;
            return new Matrix33F(
                1 - 2 * (yy + zz), 2 * (xy - wz), 2 * (xz + wy),
                2 * (xy + wz), 1 - 2 * (xx + zz), 2 * (yz - wx),
                2 * (xz - wy), 2 * (yz + wx), 1 - 2 * (xx + yy));
        }
    }
}
