// Stand-in for DigitalRune Mathematics' statistics types (DigitalRune.Mathematics.Statistics): random helpers and
// the distributions the particle effectors are configured with (they only hold their settings here).
using System;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Mathematics.Statistics
{
    public static class RandomHelper
    {
        public static Random Random { get; } = new Random();

        /// <summary>
        /// A plain static method here, while in DigitalRune the RandomHelper methods are extension
        /// methods on Random.
        /// </summary>
        public static float NextFloat(Random random, float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>A uniformly distributed random rotation.</summary>
        public static QuaternionF NextQuaternionF(Random random)
        {
            double u1 = random.NextDouble(), u2 = random.NextDouble() * 2 * Math.PI, u3 = random.NextDouble() * 2 * Math.PI;
            double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
            return new QuaternionF((float)(b * Math.Cos(u3)), (float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)));
        }
    }

    /// <summary>
    /// No Next(Random) method here, unlike DigitalRune's Distribution&lt;T&gt;, which declares one
    /// for drawing values.
    /// </summary>
    public abstract class Distribution<T>
    {
    }

    public class UniformDistributionF : Distribution<float>
    {
        public UniformDistributionF(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
    }

    public class LineSegmentDistribution : Distribution<Vector3F>
    {
        public Vector3F Start { get; set; }
        public Vector3F End { get; set; }
    }

    public class DirectionDistribution : Distribution<Vector3F>
    {
        public float Deviation { get; set; }
        public Vector3F Direction { get; set; }
    }

    public class SphereDistribution : Distribution<Vector3F>
    {
        public float InnerRadius { get; set; }
        public float OuterRadius { get; set; }
    }
}
