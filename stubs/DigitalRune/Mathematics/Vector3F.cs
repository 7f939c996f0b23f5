// Stand-in for DigitalRune Mathematics' Vector3F and Vector2F (DigitalRune.Mathematics.Algebra): single-precision vectors.
using System;

namespace DigitalRune.Mathematics.Algebra
{
    public struct Vector3F
    {
        public float X, Y, Z;

        public Vector3F(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3F(float value) { X = Y = Z = value; }

        public static readonly Vector3F Zero = new Vector3F(0);
        public static readonly Vector3F One = new Vector3F(1);
        public static readonly Vector3F UnitX = new Vector3F(1, 0, 0);
        public static readonly Vector3F UnitY = new Vector3F(0, 1, 0);
        public static readonly Vector3F UnitZ = new Vector3F(0, 0, 1);
        public static readonly Vector3F Up = UnitY;
        public static readonly Vector3F Right = UnitX;
        public static readonly Vector3F Forward = new Vector3F(0, 0, -1);

        public float LengthSquared { get { return X * X + Y * Y + Z * Z; } }
        public float Length { get { return (float)Math.Sqrt(LengthSquared); } }

        /// <summary>
        /// A zero-length vector comes back unchanged in this stub, while DigitalRune's Normalized
        /// throws DivideByZeroException.
        /// </summary>
        public Vector3F Normalized
        {
            get { Vector3F v = this; v.TryNormalize(); return v; }
        }

        /// <summary>Normalizes this vector; returns false (and leaves it) when its length is zero.</summary>
        public bool TryNormalize()
        {
            float length = Length;
            if (length < 1e-12f)
                return false;
            X /= length; Y /= length; Z /= length;
            return true;
        }

        public static float Dot(Vector3F a, Vector3F b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        public static Vector3F Cross(Vector3F a, Vector3F b)
        {
            return new Vector3F(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3F Min(Vector3F a, Vector3F b) { return new Vector3F(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z)); }
        public static Vector3F Max(Vector3F a, Vector3F b) { return new Vector3F(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z)); }

        public static Vector3F FromXna(Microsoft.Xna.Framework.Vector3 v) { return new Vector3F(v.X, v.Y, v.Z); }
        public Microsoft.Xna.Framework.Vector3 ToXna() { return new Microsoft.Xna.Framework.Vector3(X, Y, Z); }
        public static explicit operator Vector3F(Microsoft.Xna.Framework.Vector3 v) { return FromXna(v); }
        public static explicit operator Microsoft.Xna.Framework.Vector3(Vector3F v) { return v.ToXna(); }

        public static Vector3F operator +(Vector3F a, Vector3F b) { return new Vector3F(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3F operator -(Vector3F a, Vector3F b) { return new Vector3F(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3F operator -(Vector3F v) { return new Vector3F(-v.X, -v.Y, -v.Z); }
        public static Vector3F operator *(Vector3F v, float s) { return new Vector3F(v.X * s, v.Y * s, v.Z * s); }
        public static Vector3F operator *(float s, Vector3F v) { return v * s; }
        public static Vector3F operator /(Vector3F v, float s) { return new Vector3F(v.X / s, v.Y / s, v.Z / s); }
        public static bool operator ==(Vector3F a, Vector3F b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3F a, Vector3F b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3F && this == (Vector3F)obj; }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z); }
    }

    public struct Vector2F
    {
        public float X, Y;

        public Vector2F(float x, float y) { X = x; Y = y; }
    }
}
