namespace AvatarForTress
{
    using DigitalRune.Mathematics.Algebra;
    using DigitalRune.Mathematics.Statistics;
    using DigitalRune.Particles;
    using DigitalRune.Particles.Effectors;

    /// <summary>
    /// Builds the long main muzzle-flash particle system. Each call returns a new, independent
    /// system, so callers may add or tweak effectors without touching others.
    /// </summary>
    public static class FogonazoPrincipalLarga
    {
        public static ParticleSystem Create()
        {
            ParticleEffector effector;
            ParticleEffector effector2;
            ParticleEffector effector3;
            ParticleEffector effector4;
            ParticleEffector effector5;
            ParticleSystem system1 = new ParticleSystem();
            system1.Name = "FogonazoPrincipal";
            // Only one particle can be alive at a time, so the flash is a single sprite rather
            // than a burst.
            system1.MaxNumberOfParticles = 1;
            IParticleParameter<float> parameter = system1.Parameters.AddUniform<float>("Lifetime");
            // Each flash lasts 0.1 seconds, so the fade fractions below are fractions of that
            // time, e.g. 0.3 is 30 ms.
            parameter.DefaultValue = 0.1f;
            system1.Parameters.AddVarying<Vector3F>("Position");
            // Every flash starts at the system origin. The caller places the system, not the
            // particle.
            effector = new StartPositionEffector
            {
                Parameter = "Position",
                DefaultValue = Vector3F.Zero
            };
            system1.Effectors.Add(effector);
            system1.Parameters.AddVarying<float>("Angle");
            // A random rotation in the full range of -pi to pi stops repeated shots from looking
            // identical.
            effector2 = new StartValueEffector<float>
            {
                Parameter = "Angle",
                Distribution = new UniformDistributionF(-3.1415927f, 3.1415927f)
            };
            system1.Effectors.Add(effector2);
            system1.Parameters.AddVarying<float>("StartSize");
            effector3 = new StartValueEffector<float>
            {
                Parameter = "StartSize",
                Distribution = new UniformDistributionF(0.07f, 0.1f)
            };
            system1.Effectors.Add(effector3);
            system1.Parameters.AddVarying<float>("EndSize");
            effector4 = new StartValueEffector<float>
            {
                Parameter = "EndSize",
                Distribution = new UniformDistributionF(0.1f, 0.32f)
            };
            system1.Effectors.Add(effector4);
            // Size has to be registered after StartSize and EndSize exist, because the lerp
            // effector reads both.
            system1.Parameters.AddVarying<float>("Size");
            SingleLerpEffector effector6 = new SingleLerpEffector
            {
                ValueParameter = "Size",
                StartParameter = "StartSize",
                EndParameter = "EndSize"
            };
            system1.Effectors.Add(effector6);
            system1.Parameters.AddVarying<float>("Alpha");
            // Alpha rises over the first 30% of the lifetime, holds until 50%, then falls to zero
            // at 100%.
            effector5 = new SingleFadeEffector
            {
                ValueParameter = "Alpha",
                FadeInStart = 0f,
                FadeInEnd = 0.3f,
                FadeOutStart = 0.5f,
                FadeOutEnd = 1f
            };
            system1.Effectors.Add(effector5);
            // The texture path and blend state are strings, and the renderer resolves them by
            // name.
            IParticleParameter<string> parameter2 = system1.Parameters.AddUniform<string>("Texture");
            parameter2.DefaultValue = "Textures/MuzzleFlash";
            IParticleParameter<string> parameter3 = system1.Parameters.AddUniform<string>("BlendState");
            parameter3.DefaultValue = "Additive";
            return system1;
        }
    }
}
