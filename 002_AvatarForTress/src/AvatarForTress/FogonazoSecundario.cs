using System;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Particles;
using DigitalRune.Particles.Effectors;

namespace AvatarForTress
{
    /// <summary>
    /// A short muzzle-flash particle system: at most 10 particles, each living 0.1 s.
    /// </summary>
    internal class FogonazoSecundario
    {
        public static ParticleSystem Create()
        {
            var particleSystem = new ParticleSystem
            {
                Name = "FogonazoSecundario",
                MaxNumberOfParticles = 10,
            };

            // Uniform parameters - common to a all particles.
            var lifetime = particleSystem.Parameters.AddUniform<float>("Lifetime");
            lifetime.DefaultValue = 0.1f;

            // "Position" parameter is added - no uniform or varying keyword so it is a varying parameter!
            particleSystem.Parameters.AddVarying<Vector3F>("Position");
            // Particles start along a line from the origin to 5.2 units on the local Z axis.
            particleSystem.Effectors.Add(new StartPositionEffector()
            {
                Parameter = "Position",
                Distribution = new LineSegmentDistribution()
                {
                    Start = new Vector3F(0.0f, 0.0f, 0.0f),
                    End = new Vector3F(0.0f, 0.0f, 5.2f),
                }
            });

            // "Angle" parameter is added - no uniform or varying keyword so it is a varying parameter!
            particleSystem.Parameters.AddVarying<float>("Angle");

            // UniformDistributionF matches the "float" value specified above.
            particleSystem.Effectors.Add(new StartValueEffector<float>()
            {
                Parameter = "Angle",
                Distribution = new UniformDistributionF(-1.0f * (float)Math.PI,
                                                         1.0f * (float)Math.PI),
            });

            // "StartSize" parameter is added - no uniform or varying keyword so it is a varying parameter!
            particleSystem.Parameters.AddVarying<float>("StartSize");

            // Size grows from 0.10–0.12 to 0.12–0.15 over a lifetime; each particle draws its own
            // values.
            particleSystem.Effectors.Add(new StartValueEffector<float>()
            {
                Parameter = "StartSize",
                Distribution = new UniformDistributionF(0.1f,
                                                         0.12f),
            });

            // "EndSize" parameter is added - no uniform or varying keyword so it is a varying parameter!
            particleSystem.Parameters.AddVarying<float>("EndSize");
            particleSystem.Effectors.Add(new StartValueEffector<float>()
            {
                Parameter = "EndSize",
                Distribution = new UniformDistributionF(0.12f,
                                                         0.15f),
            });

            // "Size" parameter is added - no uniform or varying keyword so it is a varying parameter!
            // This parameter will be controlled by the SingleLerpEffector which updates it on each 
            // update. See below.
            particleSystem.Parameters.AddVarying<float>("Size");

            // SingleLerpEffector linearly interpolates between the StartParameter and EndParameter
            // values. Notice that the "Size" parameter is not used in any of the Distribution parameters
            // of other Effectors. This is beacause the "Size" parameter is overwritten in each Update()
            // here. The Distributions of other Effectors are only used for initialization purposes.
            particleSystem.Effectors.Add(new SingleLerpEffector()
            {
                ValueParameter = "Size",
                StartParameter = "StartSize",
                EndParameter = "EndSize"
            });

            // "Alpha" parameter is added - no uniform or varying keyword so it is a varying parameter!
            // This parameter will be controlled by the SingleFadeEffector which updates it on each
            // Update.
            particleSystem.Parameters.AddVarying<float>("Alpha");

            // Fades in the effect in the beginning and fades out the effect at the end of Lifetime of 
            // particle.
            particleSystem.Effectors.Add(new SingleFadeEffector()
            {
                ValueParameter = "Alpha",
                FadeInStart = 0.0f,
                FadeInEnd = 0.3f,
                FadeOutStart = 0.5f,
                FadeOutEnd = 1.0f,
            });

            var textureParameter = particleSystem.Parameters.AddUniform<string>("Texture");
            // The texture and blend state are given by name, as strings for the renderer to look
            // up.
            textureParameter.DefaultValue = "Textures/MuzzleFlash";

            var blendStateParameter = particleSystem.Parameters.AddUniform<string>("BlendState");
            // Additive blending brightens what lies behind the flash, so draw order does not
            // matter.
            blendStateParameter.DefaultValue = "Additive";

            return particleSystem;
        }
    }

}
