/*
 * Builds a looping fire particle system. A stream emitter spawns particles continuously,
 * start-value effectors give each one a random lifetime, speed, rotation and size range, and
 * per-frame effectors move, slow, push, spin, grow and fade them. The returned system is only
 * configuration: every parameter name added here must match a name the effectors read. Texture and
 * blend mode are stored as string uniforms for whatever renders the system.
 */
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Particles;
using DigitalRune.Particles.Effectors;
namespace AvatarForTress
{
  public static class fuego
  {

    public static ParticleSystem CreateFuego()
    {
      ParticleSystem fire
        = new ParticleSystem
            {
              
              Name = "Fuego",
              MaxNumberOfParticles = 50,
            };

      // Particles have a random lifetime between 1.5 and 2.8 seconds.
      fire.Parameters.AddVarying<float>("Lifetime");
      fire.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "Lifetime",
          Distribution = new UniformDistributionF(1.5f, 2.8f)
        });


      // At 15 particles per second with lifetimes up to 2.8 s, about 15 × 2.8 = 42 particles are
      // alive at most, which stays under the cap of 50.
      fire.Effectors.Add(new StreamEmitter
        {
          DefaultEmissionRate =15f
        });

      fire.Parameters.AddVarying<Vector3F>("Position");
      fire.Effectors.Add(new StartPositionEffector { Parameter = "Position" });


      fire.Parameters.AddUniform<Vector3F>("Direction").DefaultValue = Vector3F.Forward;

      // Random linear start speed.
      fire.Parameters.AddVarying<float>("LinearSpeed");
      fire.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "LinearSpeed",
          Distribution = new UniformDistributionF(0.5f, 2f),
        });
      // No parameter names are set on this effector, so it uses its defaults, unlike the explosion
      // systems, which name Position, Direction and LinearSpeed explicitly.
      fire.Effectors.Add(new LinearVelocityEffector());

      // Damping
      fire.Parameters.AddUniform<float>("Damping").DefaultValue = 1f;
      fire.Effectors.Add(new SingleDampingEffector());

      // Wind
      fire.Parameters.AddUniform<Vector3F>("Wind").DefaultValue = new Vector3F(0, 4, -0.5f);
      // The wind vector (0, 4, -0.5) accelerates every particle upward by 4 units per second
      // squared, with a slight drift toward -Z, so the flames rise.
      fire.Effectors.Add(new LinearAccelerationEffector { AccelerationParameter = "Wind"});

      // Random start angle.
      fire.Parameters.AddVarying<float>("Angle");
      fire.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "Angle",
          Distribution = new UniformDistributionF(-ConstantsF.Pi, ConstantsF.Pi),
        });

      // Random angular start speed.
      fire.Parameters.AddVarying<float>("AngularSpeed");
      fire.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "AngularSpeed",
          Distribution = new UniformDistributionF(-2f, 2f)
        });
      fire.Effectors.Add(new AngularVelocityEffector());

      // Interpolate the size from StartSize to EndSize.
      fire.Parameters.AddVarying<float>("StartSize");
      fire.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "StartSize",
          Distribution = new UniformDistributionF(0.8f, 2.8f)
        });
      fire.Parameters.AddVarying<float>("EndSize");
      // Start sizes end at 2.8 and end sizes begin there, so no particle shrinks. For example, a
      // particle with StartSize 1.0 and EndSize 4.0 grows from 1.0 toward 4.0.
      fire.Effectors.Add(
        new StartValueEffector<float>
        {
          Parameter = "EndSize",
          Distribution = new UniformDistributionF(2.8f, 4.8f)
        });
      fire.Parameters.AddVarying<float>("Size");
      fire.Effectors.Add(
        new SingleLerpEffector
        {
          ValueParameter = "Size",
          StartParameter = "StartSize",
          EndParameter = "EndSize"
        });

      // Fade in and out.
      fire.Parameters.AddVarying<float>("Alpha");
      // Alpha ramps up between 0 and 0.2 of the effector's time value and back down between 0.2
      // and 0.5.
      fire.Effectors.Add(
        new SingleFadeEffector
        {
          ValueParameter = "Alpha",
          FadeInStart = 0.0f,
          FadeInEnd = 0.2f,
          FadeOutStart = 0.2f,
          FadeOutEnd = 0.5f,
        });


      var parameterTexture = fire.Parameters.AddUniform<string>("Texture");
      parameterTexture.DefaultValue = "Textures/fire";
      fire.Parameters.AddUniform<string>("BlendState").DefaultValue = "Additive";
      return fire;
    }
  }
  
}
