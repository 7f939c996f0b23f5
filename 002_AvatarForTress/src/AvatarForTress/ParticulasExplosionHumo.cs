using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Particles;
using DigitalRune.Particles.Effectors;
namespace AvatarForTress
{
  /// <summary>
  /// The tactical grenade's burst: a cloud of slow grey smoke that hangs for several seconds. Like
  /// particulasExplosion it emits nothing by itself; Explode adds the particles at once.
  /// </summary>
  class ParticulasExplosionHumo : ParticleSystem
  {
    public ParticulasExplosionHumo()
    {
      Name = "Humo";
      MaxNumberOfParticles = 40;

      Parameters.AddUniform<float>("Lifetime").DefaultValue = 8.0f;

      Parameters.AddVarying<Vector3F>("Position");
      Effectors.Add(new StartPositionEffector { Parameter = "Position", DefaultValue = Vector3F.Zero });

      // The smoke spreads in every direction and slows down until it stands still.
      Parameters.AddVarying<Vector3F>("Direction");
      Effectors.Add(new StartDirectionEffector
      {
        Parameter = "Direction",
        Distribution = new SphereDistribution { InnerRadius = 1.0f, OuterRadius = 1.0f },
      });
      Parameters.AddVarying<float>("LinearSpeed");
      Effectors.Add(new StartValueEffector<float>
      {
        Parameter = "LinearSpeed",
        Distribution = new UniformDistributionF(1, 3),
      });
      Effectors.Add(new LinearVelocityEffector
      {
        PositionParameter = "Position",
        DirectionParameter = "Direction",
        SpeedParameter = "LinearSpeed",
      });
      Parameters.AddUniform<float>("Damping").DefaultValue = 1f;
      Effectors.Add(new SingleDampingEffector { ValueParameter = "LinearSpeed", DampingParameter = "Damping" });

      Parameters.AddVarying<float>("Size");
      Effectors.Add(new StartValueEffector<float>
      {
        Parameter = "Size",
        Distribution = new UniformDistributionF(4.0f, 8.0f),
      });

      Parameters.AddUniform<Vector3F>("Color").DefaultValue = new Vector3F(0.6f, 0.6f, 0.6f);

      // Fades in quickly and out over the second half of its life.
      Parameters.AddVarying<float>("Alpha");
      Parameters.AddUniform<float>("TargetAlpha").DefaultValue = 1f;
      Effectors.Add(new SingleFadeEffector
      {
        ValueParameter = "Alpha",
        TargetValueParameter = "TargetAlpha",
        TimeParameter = "NormalizedAge",
        FadeInStart = 0.0f,
        FadeInEnd = 0.1f,
        FadeOutStart = 0.5f,
        FadeOutEnd = 1.0f,
      });

      Parameters.AddUniform<string>("Texture").DefaultValue = "Textures/Smoke";
      Parameters.AddUniform<bool>("IsDepthSorted").DefaultValue = true;
    }

    public void Explode()
    {
      AddParticles(30);
    }
  }
}
