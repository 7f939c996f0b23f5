/*
 * Builds a muzzle-flash particle system whose single particle lives a tenth of a second at the
 * emitter position, with a random rotation, a size growing from one random value to another, and
 * an alpha that fades in and then out. Each call returns a new ParticleSystem, and the texture and
 * blend state are stored only as named uniform string parameters on it.
 */
namespace AvatarForTress
{
    using DigitalRune.Mathematics.Algebra;
    using DigitalRune.Mathematics.Statistics;
    using DigitalRune.Particles;
    using DigitalRune.Particles.Effectors;

    public static class FogonazoPrincipalLarga
    {
        public static ParticleSystem Create()
        {
            ParticleSystem particleSystem = new ParticleSystem();
            particleSystem.Name = "FogonazoPrincipal";
            // Holds at most one particle at a time.
            particleSystem.MaxNumberOfParticles = 1;
            IParticleParameter<float> lifetimeParameter = particleSystem.Parameters.AddUniform<float>("Lifetime");
            lifetimeParameter.DefaultValue = 0.1f;
            particleSystem.Parameters.AddVarying<Vector3F>("Position");
            particleSystem.Effectors.Add(new StartPositionEffector
            {
                Parameter = "Position",
                DefaultValue = Vector3F.Zero
            });
            // The angle is drawn once per particle from the full circle, so successive flashes
            // appear rotated differently.
            particleSystem.Parameters.AddVarying<float>("Angle");
            particleSystem.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "Angle",
                Distribution = new UniformDistributionF(-ConstantsF.Pi, ConstantsF.Pi)
            });
            particleSystem.Parameters.AddVarying<float>("StartSize");
            particleSystem.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "StartSize",
                Distribution = new UniformDistributionF(0.07f, 0.1f)
            });
            particleSystem.Parameters.AddVarying<float>("EndSize");
            particleSystem.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "EndSize",
                Distribution = new UniformDistributionF(0.1f, 0.32f)
            });
            particleSystem.Parameters.AddVarying<float>("Size");
            // Size is interpolated between the two per-particle random values over the particle's
            // life; for example StartSize 0.08 and EndSize 0.2 give 0.14 halfway through.
            particleSystem.Effectors.Add(new SingleLerpEffector
            {
                ValueParameter = "Size",
                StartParameter = "StartSize",
                EndParameter = "EndSize"
            });
            particleSystem.Parameters.AddVarying<float>("Alpha");
            // With the 0.1 s lifetime, alpha rises during the first 0.03 s, stays at full from
            // 0.03 s to 0.05 s and drops back to zero at 0.1 s.
            particleSystem.Effectors.Add(new SingleFadeEffector
            {
                ValueParameter = "Alpha",
                FadeInStart = 0f,
                FadeInEnd = 0.3f,
                FadeOutStart = 0.5f,
                FadeOutEnd = 1f
            });
            IParticleParameter<string> textureParameter = particleSystem.Parameters.AddUniform<string>("Texture");
            textureParameter.DefaultValue = "Textures/MuzzleFlash";
            IParticleParameter<string> blendStateParameter = particleSystem.Parameters.AddUniform<string>("BlendState");
            blendStateParameter.DefaultValue = "Additive";
            return particleSystem;
        }
    }
}
