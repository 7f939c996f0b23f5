/*
 * Models an explosion as a parent particle system with two burst-only children: a bright additive
 * hot core and a longer-lived grey smoke cloud. Neither child has an emitter. Explode pushes a
 * fixed batch of particles into each child, and from then on start-value effectors randomize
 * direction, speed, rotation and size, while per-frame effectors move, damp, spin, grow and fade
 * each particle by its normalized age. Both children share the parent's random generator, and
 * Explode depends on the child order fixed in the constructor.
 */
using System;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Particles;
using DigitalRune.Particles.Effectors;
namespace AvatarForTress
{
  class particulasExplosion : ParticleSystem
  {
    public particulasExplosion()
    {

      ParticleSystemCollection children = new ParticleSystemCollection();
      // Order matters here: Explode addresses the hot core as index 0 and the smoke as index 1.
      children.Add(CreateHotCore());
      children.Add(CreateSmoke());
      this.Children = children;
    }
    public void Explode()
    {
      // Eight and ten fit the caps of 10 and 20. A second call within the hot core's 1 s lifetime,
      // however, asks for 16 live core particles against a cap of 10, and the smoke reaches its
      // cap of 20 after two calls within 4 s.
      Children[0].AddParticles(8);
      Children[1].AddParticles(10);
      
    }
    /// <summary>
    /// Builds the bright, short-lived child. It reuses the parent's Random, so both children draw
    /// from the same generator.
    /// </summary>
    private ParticleSystem CreateHotCore()
      {
      // For explosions the particles need to be created in a burst. 
      // The emission rate for this is zero - particles are added using AddParticles 
      // during runtime.

      ParticleSystem hotCore
        = new ParticleSystem
          {
           
            Name = "HotCore",
            MaxNumberOfParticles = 10,
            Random = Random,
          };

      // A uniform lifetime gives every core particle exactly 1 s, so all particles of one burst
      // die together.
      hotCore.Parameters.AddUniform<float>("Lifetime").DefaultValue = 1.0f;

      // Create particles of this system at origin.
      hotCore.Parameters.AddVarying<Vector3F>("Position");
      hotCore.Effectors.Add(
        new StartPositionEffector
        {
          Parameter = "Position",
          DefaultValue = Vector3F.Zero,
        });

      // Use a uniform distribution on a sphere for the initial start direction.
      hotCore.Parameters.AddVarying<Vector3F>("Direction");
      // Inner and outer radius are both 1, which gives unit-length directions spread evenly over a
      // sphere. The burst therefore expands equally in all directions, and LinearSpeed alone sets
      // how fast.
      hotCore.Effectors.Add(
        new StartDirectionEffector
        {
          Parameter = "Direction",
          Distribution = new SphereDistribution { InnerRadius = 1.0f, OuterRadius = 1.0f },
        });

      hotCore.Parameters.AddVarying<float>("LinearSpeed");
      hotCore.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "LinearSpeed",
          Distribution = new UniformDistributionF(5, 10),
        });
      hotCore.Effectors.Add(
        new LinearVelocityEffector
        {
          PositionParameter = "Position",
          DirectionParameter = "Direction",
          SpeedParameter = "LinearSpeed",
        });

      // Damping
      hotCore.Parameters.AddUniform<float>("Damping").DefaultValue = 6f;
      // A damping of 6 acting on LinearSpeed brakes the 5 to 10 start speed hard, which keeps the
      // core compact. The smoke uses 2 and spreads further.
      hotCore.Effectors.Add(
        new SingleDampingEffector
        {
          ValueParameter = "LinearSpeed",
          DampingParameter = "Damping",
        });

      hotCore.Parameters.AddVarying<float>("Angle");
      hotCore.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "Angle",
          Distribution = new UniformDistributionF(-ConstantsF.Pi, ConstantsF.Pi),
        });

      hotCore.Parameters.AddVarying<float>("AngularSpeed");
      hotCore.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "AngularSpeed",
          Distribution = new UniformDistributionF(-1f, 1f)
        });
      hotCore.Effectors.Add(new AngularVelocityEffector
      {
        AngleParameter = "Angle",
        SpeedParameter = "AngularSpeed",
      });

      // Interpolate the size from StartSize to EndSize based on the NormalizedAge.
      hotCore.Parameters.AddVarying<float>("StartSize");
      hotCore.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "StartSize",
          Distribution = new UniformDistributionF(1.0f, 2.0f)
        });
      hotCore.Parameters.AddVarying<float>("EndSize");
      hotCore.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "EndSize",
          Distribution = new UniformDistributionF(4.0f, 8.0f)
        });
      hotCore.Parameters.AddVarying<float>("Size");
      // With NormalizedAge as the factor, size moves linearly over the particle's life. For
      // example, a particle with StartSize 1.5 and EndSize 6 is 1.5 + 0.5 × 4.5 = 3.75 at half its
      // life.
      hotCore.Effectors.Add(
        new SingleLerpEffector
        {
          ValueParameter = "Size",
          FactorParameter = "NormalizedAge",
          StartParameter = "StartSize",
          EndParameter = "EndSize"
        });

      // Fade out (using NormalizedAge).
      hotCore.Parameters.AddVarying<float>("Alpha");
      hotCore.Parameters.AddUniform<float>("TargetAlpha").DefaultValue = 0.55f;
      // Fade-in start and end are both 0, so a core particle appears at its target alpha of 0.55
      // at once, holds it until half its life and fades to zero at the end.
      hotCore.Effectors.Add(
        new SingleFadeEffector
        {
          ValueParameter = "Alpha",
          TargetValueParameter = "TargetAlpha",
          TimeParameter = "NormalizedAge",
          FadeInStart = 0.0f,
          FadeInEnd = 0.0f,
          FadeOutStart = 0.5f,
          FadeOutEnd = 1.0f,
        });

      // Texture and additive blending.
      hotCore.Parameters.AddUniform<string>("Texture").DefaultValue = "Textures/Explosion2";
      hotCore.Parameters.AddUniform<string>("BlendState").DefaultValue = "Additive";

      return hotCore;
    }
    /// <summary>
    /// Builds the smoke child. Its 4 s lifetime outlasts the 1 s core, so the smoke lingers after
    /// the flash.
    /// </summary>
    private ParticleSystem CreateSmoke()
    {   
      // For explosions the particles need to be created in a burst. 
      // The emission rate for this is zero - particles are added using AddParticles 
      // during runtime.
      ParticleSystem smoke
        = new ParticleSystem
          {
            Name = "Smoke",
            MaxNumberOfParticles = 20,
            Random = Random
          };

      smoke.Parameters.AddUniform<float>("Lifetime").DefaultValue = 4.0f;

      // Create particles of this system at origin.
      smoke.Parameters.AddVarying<Vector3F>("Position");
      smoke.Effectors.Add(
        new StartPositionEffector
        {
          Parameter = "Position",
          DefaultValue = Vector3F.Zero,
        });
      
      // Start direction, linear speed, and linear damping are similar to the hot core 
      // particle system:
      smoke.Parameters.AddVarying<Vector3F>("Direction");
      smoke.Effectors.Add(new StartDirectionEffector
      {
        Parameter = "Direction",
        Distribution = new SphereDistribution {InnerRadius = 1.0f, OuterRadius = 1.0f},
      });
      
      smoke.Parameters.AddVarying<float>("LinearSpeed");
      smoke.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "LinearSpeed",
          Distribution = new UniformDistributionF(5, 10),
        });
      smoke.Effectors.Add(
        new LinearVelocityEffector
        {
          PositionParameter = "Position",
          DirectionParameter = "Direction",
          SpeedParameter = "LinearSpeed",
        });

      // Damping
      smoke.Parameters.AddUniform<float>("Damping").DefaultValue = 2f;
      smoke.Effectors.Add(
        new SingleDampingEffector
        {
          ValueParameter = "LinearSpeed",
          DampingParameter = "Damping",
        });

      // Smoke particles get a random start angle.
      smoke.Parameters.AddVarying<float>("Angle");
      // The angle range here is ±π/2, rather than the core's full ±π, and the spin that follows is
      // at most 0.4 in either direction instead of 1.
      smoke.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "Angle",
          Distribution = new UniformDistributionF(-ConstantsF.Pi * 0.5f, ConstantsF.Pi * 0.5f),
        });

      // Smoke particles also randomly rotate in the counter-clockwise or clockwise direction 
      // with a random angular speed.
      smoke.Parameters.AddVarying<float>("AngularSpeed");
      smoke.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "AngularSpeed",
          Distribution = new UniformDistributionF(-0.4f, 0.4f)
        });
      smoke.Effectors.Add(new AngularVelocityEffector
      {
        AngleParameter = "Angle",
        SpeedParameter = "AngularSpeed",
      });

      // Interpolate the size from StartSize to EndSize based on the NormalizedAge.
      smoke.Parameters.AddVarying<float>("StartSize");
      smoke.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "StartSize",
          Distribution = new UniformDistributionF(2.0f, 4.0f)
        });
      smoke.Parameters.AddVarying<float>("EndSize");
      smoke.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "EndSize",
          Distribution = new UniformDistributionF(6.0f, 16.0f)
        });
      smoke.Parameters.AddVarying<float>("Size");
      // Smoke grows from a start size of 2 to 4 to an end size of 6 to 16, so it ends far larger
      // than the core's 4 to 8.
      smoke.Effectors.Add(
        new SingleLerpEffector
        {
          ValueParameter = "Size",
          FactorParameter = "NormalizedAge",
          StartParameter = "StartSize",
          EndParameter = "EndSize"
        });

      // The smoke particle system uses dark color, different from the default white color. 
      smoke.Parameters.AddUniform<Vector3F>("Color").DefaultValue = new Vector3F(88/255f, 88/255f, 88/255f);

      // Fade in and out (using NormalizedAge).
      smoke.Parameters.AddVarying<float>("Alpha");
      // The grey Color above is 88/255 ≈ 0.345 on each channel. TargetAlpha 1 makes the smoke
      // fully opaque at its peak: it fades in over the first 35% of its life, holds until 50% and
      // fades out by the end.
      smoke.Parameters.AddUniform<float>("TargetAlpha").DefaultValue = 1f;
      smoke.Effectors.Add(
        new SingleFadeEffector
        {
          ValueParameter = "Alpha",
          TargetValueParameter = "TargetAlpha",
          TimeParameter = "NormalizedAge",
          FadeInStart = 0.0f,
          FadeInEnd = 0.35f,
          FadeOutStart = 0.5f,
          FadeOutEnd = 1.0f,
        });

      // Texture and depth sorting.
      smoke.Parameters.AddUniform<ParticleTexture>("Texture").DefaultValue = new ParticleTexture
      {
        Name = "Textures/Smoke",
        Frames = new[]
        {
          new ParticleTextureFrame
          {
            // The single frame spans the whole texture from (0,0) to (1,1), pivots at its centre
            // and keeps its natural scale.
            TopLeft = new Vector2F(0, 0),
            BottomRight = new Vector2F(1, 1),
            ReferencePoint = new Vector2F(0.5f, 0.5f),
            Scale = new Vector2F(1, 1),
          }
        }
      };
      // Smoke sets no BlendState uniform, unlike the additive core, and it requests depth sorting
      // so that overlapping translucent puffs can be ordered by distance.
      smoke.Parameters.AddUniform<bool>("IsDepthSorted").DefaultValue = true;

      
      return smoke;
    }
  }
}
