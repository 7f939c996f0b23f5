// Stand-in for DigitalRune Mathematics' Matrix33F and Matrix44F (DigitalRune.Mathematics.Algebra).
// Mij is row i, column j; matrices act on column vectors (M * v), unlike XNA's row vectors.
namespace DigitalRune.Mathematics.Algebra
{
    public struct Matrix33F
    {
        public float M00, M01, M02, M10, M11, M12, M20, M21, M22;

        public Matrix33F(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            M00 = m00; M01 = m01; M02 = m02;
            M10 = m10; M11 = m11; M12 = m12;
            M20 = m20; M21 = m21; M22 = m22;
        }

        public static readonly Matrix33F Identity = new Matrix33F(1, 0, 0, 0, 1, 0, 0, 0, 1);

        public Matrix33F Transposed
        {
            get { return new Matrix33F(M00, M10, M20, M01, M11, M21, M02, M12, M22); }
        }

        public static Vector3F operator *(Matrix33F m, Vector3F v)
        {
            return new Vector3F(
                m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z,
                m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z,
                m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);
        }

        public static Matrix33F operator *(Matrix33F a, Matrix33F b)
        {
            return new Matrix33F(
                a.M00 * b.M00 + a.M01 * b.M10 + a.M02 * b.M20, a.M00 * b.M01 + a.M01 * b.M11 + a.M02 * b.M21, a.M00 * b.M02 + a.M01 * b.M12 + a.M02 * b.M22,
                a.M10 * b.M00 + a.M11 * b.M10 + a.M12 * b.M20, a.M10 * b.M01 + a.M11 * b.M11 + a.M12 * b.M21, a.M10 * b.M02 + a.M11 * b.M12 + a.M12 * b.M22,
                a.M20 * b.M00 + a.M21 * b.M10 + a.M22 * b.M20, a.M20 * b.M01 + a.M21 * b.M11 + a.M22 * b.M21, a.M20 * b.M02 + a.M21 * b.M12 + a.M22 * b.M22);
        }
    }

    /// <summary>
    /// Only the 3x3 part and the translation are stored, so the bottom row is always (0, 0, 0, 1),
    /// while DigitalRune's Matrix44F keeps all sixteen entries as fields.
    /// </summary>
    public struct Matrix44F
    {
        /// <summary>Upper-left 3x3 part (rotation and scale) and translation column.</summary>
        public Matrix33F Minor;
        public Vector3F Translation;

        public static Matrix44F CreateScale(Vector3F scale)
        {
            return new Matrix44F { Minor = new Matrix33F(scale.X, 0, 0, 0, scale.Y, 0, 0, 0, scale.Z) };
        }

        public Vector3F TransformPosition(Vector3F position)
        {
            return Minor * position + Translation;
        }
    }

    public static class ConstantsF
    {
        public const float Pi = (float)System.Math.PI;
    }
}
