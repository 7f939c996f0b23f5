/*
 * Builds a DigitalRune particle system for one short-lived muzzle-flash sprite. Uniform parameters
 * (lifetime, texture, blend state) are shared by all particles, and varying parameters hold
 * per-particle values. Start-value effectors draw those values once per particle, while the lerp
 * and fade effectors recompute size and alpha from the particle's normalized age. No emitter
 * effector is added here.
 */
using System;
using DigitalRune.Particles;
using Microsoft.Xna.Framework;
using DigitalRune.Particles.Effectors;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarForTress
{
    public static class FogonazoPrincipal
    {
        /// <summary>
        /// Each call returns a new system. With MaxNumberOfParticles set to 1, a second flash
        /// cannot exist while the first is alive.
        /// </summary>
        public static ParticleSystem Create()
        {
            // Initialize a particle system with a maximum number of particles.
            var particleSystem = new ParticleSystem
            {
                Name = "FogonazoPrincipal",
                MaxNumberOfParticles = 1
            };

            // Define the particle parameters.
            var lifetimeParameter = particleSystem.Parameters.AddUniform<float>("Lifetime");
            // Normalized age runs from 0 to 1 over these 0.1 seconds. The fade values below
            // therefore give a fade-in over 0.03 s, full opacity until 0.05 s, and a fade-out by
            // 0.1 s.
            lifetimeParameter.DefaultValue = 0.1f;

            particleSystem.Parameters.AddVarying<Vector3F>("Position"); // varying particle parameter
            particleSystem.Effectors.Add(
                new StartPositionEffector
                {
                    Parameter = "Position",
                    DefaultValue = Vector3F.Zero,
                });

            // A random rotation between -π and π radians keeps repeated flashes from looking
            // identical.
            particleSystem.Parameters.AddVarying<float>("Angle");
            particleSystem.Effectors.Add(
                new StartValueEffector<float>
                {
                    Parameter = "Angle",
                    Distribution = new UniformDistributionF(-MathHelper.Pi, MathHelper.Pi)
                });

            particleSystem.Parameters.AddVarying<float>("StartSize");
            particleSystem.Effectors.Add(
                new StartValueEffector<float>
                {
                    Parameter = "StartSize",
                    Distribution = new UniformDistributionF(0.03f, 0.06f)
                });

            particleSystem.Parameters.AddVarying<float>("EndSize");
            particleSystem.Effectors.Add(
                new StartValueEffector<float>
                {
                    Parameter = "EndSize",
                    Distribution = new UniformDistributionF(0.06F, 0.1f)
                });

            // Size moves linearly from StartSize to EndSize over the lifetime. For example, a
            // start of 0.04 and an end of 0.08 give 0.06 at half life.
            particleSystem.Parameters.AddVarying<float>("Size");
            particleSystem.Effectors.Add(
                new SingleLerpEffector
                {
                    ValueParameter = "Size",
                    StartParameter = "StartSize",
                    EndParameter = "EndSize"
                });

            particleSystem.Parameters.AddVarying<float>("Alpha");
            particleSystem.Effectors.Add(
                new SingleFadeEffector
                {
                    ValueParameter = "Alpha",
                    FadeInStart = 0,
                    FadeInEnd = 0.3f,
                    FadeOutStart = 0.5f,
                    FadeOutEnd = 1,
                });
            
            var textureParameter = particleSystem.Parameters.AddUniform<string>("Texture");
            // This stores only the texture's name as a string, not a loaded texture.
            textureParameter.DefaultValue = "Textures/MuzzleFlash";

            // Configurar blendState
            var blendState = particleSystem.Parameters.AddUniform<String>("BlendState");
            // Additive blending adds the flash's color to whatever is behind it, so overlapping
            // areas only get brighter.
            blendState.DefaultValue = "Additive";

            return particleSystem;
        }
    }
}
