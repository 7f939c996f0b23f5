// Stand-in for DigitalRune Physics' force effects (DigitalRune.Physics.ForceEffects) and materials
// (DigitalRune.Physics.Materials; materials are only held, the stand-in simulation does not use them).
using System;
using System.Collections.Generic;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Physics.ForceEffects
{
    /// <summary>Acts on every dynamic body of the simulation except those Exclude picks.</summary>
    public class GlobalAreaOfEffect
    {
        public Predicate<RigidBody> Exclude { get; set; }
    }

    public abstract class ForceEffect
    {
        public GlobalAreaOfEffect AreaOfEffect { get; set; } = new GlobalAreaOfEffect();

        internal abstract void Apply(RigidBody body, float deltaTime);
    }

    public class Gravity : ForceEffect
    {
        internal override void Apply(RigidBody body, float deltaTime)
        {
            body.LinearVelocity += new Vector3F(0, -9.81f, 0) * deltaTime;
        }
    }

    public class Damping : ForceEffect
    {
        internal override void Apply(RigidBody body, float deltaTime)
        {
            body.LinearVelocity *= Math.Max(0, 1 - 0.1f * deltaTime);
        }
    }
}

namespace DigitalRune.Physics.Materials
{
    public interface IMaterial
    {
    }

    public class UniformMaterial : IMaterial
    {
        public float DynamicFriction { get; set; }
        public float StaticFriction { get; set; }
    }

    public class CompositeMaterial : IMaterial
    {
        public List<IMaterial> Materials { get; } = new List<IMaterial>();
    }
}
