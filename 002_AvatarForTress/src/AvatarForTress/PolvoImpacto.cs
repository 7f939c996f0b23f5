/*
 * Builds a two-part impact effect: a slow, growing, fading dust cloud and a short burst of fast
 * debris that is pulled downward. PolvoImpacto is itself a particle system whose only content is
 * its two children. Each child is built by a static factory that first registers named parameters
 * and then adds effectors that read and write those parameters by name. The factories can also be
 * called alone to get either part on its own. Neither factory adds an emitter effector.
 */
using DigitalRune.Animation.Character;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Particles;
using DigitalRune.Particles.Effectors;
using DigitalRune.Physics;
using DigitalRune.Physics.ForceFields;
using Microsoft.Xna.Framework;
using System;


namespace AvatarForTress
{
    /// <summary>
    /// A parent system with no parameters or effectors of its own; it only groups the dust and
    /// debris systems so that both follow its pose.
    /// </summary>
    public class PolvoImpacto : ParticleSystem
    {
        public PolvoImpacto()
        {
            ParticleSystem smoke = CreatePolvoImpacto();
            // Neither factory sets a Pose, so the copy below leaves both at the same default pose.
            // It keeps them aligned even if one factory later places its system elsewhere.
            ParticleSystem escombros = CreateTrozosEscombros();

            // Align both particle systems at the same pose.
            escombros.Pose = smoke.Pose;
                    
            // The 'BouncingSparks' should be in the local coordinate space of the 'Smoke'.
            ParticleSystemCollection children = new ParticleSystemCollection();
            children.Add(smoke);
            children.Add(escombros);
            // Assigning the collection makes both systems children of this one, so moving this
            // system's pose moves the whole effect together.
            Children = children;
        }

        /// <summary>
        /// Dust cloud: at most 20 particles, each living 0.8 s. Each starts at the origin, drifts
        /// slowly, turns, and grows several times over while it fades out.
        /// </summary>
        public static ParticleSystem CreatePolvoImpacto()
        {
            // Create a new particle system.
            ParticleSystem smoke = new ParticleSystem()
            {
                // Name is optional. It can make particle systems easier to find in the inspector.
                Name = "Smoke",

                // Specify some limit. (Incoming particles are skipped if the limit is reached!)
                MaxNumberOfParticles = 20,
            };

            // ----- Parameters

            smoke.Parameters.AddUniform<float>("Lifetime").DefaultValue = 0.8f;


            // Direction is varying, so each particle stores its own value; the default here only
            // seeds the distribution below.
            smoke.Parameters.AddVarying<Vector3F>("Direction")
             .DefaultValue = Vector3F.Right;
            // The distribution's Direction is copied from the parameter default when this effector
            // is built, so changing the default afterwards does not change it. A deviation of 0.4
            // rad gives a cone around +X.
            smoke.Effectors.Add(new StartDirectionEffector
            {
                Parameter = "Direction",
                Distribution = new DirectionDistribution
                {
                    Deviation = 0.4f,   // Deviation in Radians!                    
                    Direction = smoke.Parameters.Get<Vector3F>("Direction").DefaultValue,
                }
            });

            smoke.Parameters.AddVarying<Vector3F>("Position");
            // No Distribution is set, so every particle takes DefaultValue and starts at the
            // system origin.
            smoke.Effectors.Add(new StartPositionEffector
            {
                Parameter = "Position",
                DefaultValue = Vector3F.Zero,
            });

            // A second start-direction effector writes the same Direction parameter, this time
            // using a wider 0.8 rad cone around +Y.
            smoke.Parameters.AddVarying<Vector3F>("Direction");

            smoke.Effectors.Add(new StartDirectionEffector
            {
                // Set particle parameter.
                Parameter = "Direction",

                // Random direction
                Distribution = new DirectionDistribution
                {
                    Deviation = 0.8f,                        
                    Direction = Vector3F.Up,
                },
            });

            // Start value -- custom linear velocity
            smoke.Parameters.AddVarying<float>("LinearSpeed");
            // Each particle gets a speed between 0.3 and 1.8 units per second at birth. Nothing in
            // this system damps it afterwards.
            smoke.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "LinearSpeed",
                Distribution = new UniformDistributionF(0.3f, 1.8f),
            });

            // Moves Position along Direction by LinearSpeed each step, using the default parameter
            // names registered above, so all three must exist.
            smoke.Effectors.Add(new LinearVelocityEffector());
            smoke.Parameters.AddUniform<Vector3F>("LinearAcceleration")
                 .DefaultValue = new Vector3F(0.0f, 0.0f, 0.0f);
            // With LinearAcceleration at zero, this effector leaves velocities unchanged. A
            // non-zero default would make the dust rise or sink.
            smoke.Effectors.Add(new LinearAccelerationEffector());

            // ----- Angular motion (rotation and angular velocity)
            smoke.Parameters.AddVarying<float>("Angle");
            // A random start angle over the full circle, -π to π, keeps the sprites from all
            // looking alike.
            smoke.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "Angle",
                Distribution = new UniformDistributionF(-ConstantsF.Pi,
                                                        ConstantsF.Pi)
            });
            smoke.Parameters.AddVarying<float>("AngularSpeed");
            smoke.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "AngularSpeed",
                Distribution = new UniformDistributionF(0, 0.5f),
            });
            // Turns Angle by AngularSpeed, which is 0 to 0.5 rad per second, so the dust rotates
            // slowly.
            smoke.Effectors.Add(new AngularVelocityEffector());

            smoke.Parameters.AddVarying<float>("StartSize");
            smoke.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "StartSize",
                Distribution = new UniformDistributionF(0.05f, 0.15f),
            });

            smoke.Parameters.AddVarying<float>("EndSize");
            smoke.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "EndSize",
                Distribution = new UniformDistributionF(0.4f, 0.8f),
            });

            // Particle size is interpolated between StartSize and EndSize.
            smoke.Parameters.AddVarying<float>("Size");
            // Size follows the particle's normalized age. For example, a particle with StartSize
            // 0.1 and EndSize 0.6 has a size of 0.35 at half its life.
            smoke.Effectors.Add(new SingleLerpEffector
            {
                ValueParameter = "Size",
                StartParameter = "StartSize",
                EndParameter = "EndSize",
            });

            smoke.Parameters.AddUniform<Vector3F>("Color")
                 .DefaultValue = new Vector3F(1.0f, 1.0f, 1.0f);

            // Particle alpha value is zero while a particle is fading in and out.
            smoke.Parameters.AddVarying<float>("Alpha");
            smoke.Parameters.AddUniform<float>("TargetAlpha")
                 .DefaultValue = 1.0f;

            // Alpha stays 0 for the first 20% of life, which is 0.16 s of 0.8 s. Because fade-in
            // start and end are equal, it then jumps straight to TargetAlpha and falls linearly to
            // 0 at the end. At normalized age 0.6, alpha is 1 − (0.6 − 0.2) / 0.8 = 0.5.
            smoke.Effectors.Add(new SingleFadeEffector
            {
                ValueParameter = "Alpha",
                TargetValueParameter = "TargetAlpha",
                FadeInStart = 0.2f,
                FadeInEnd = 0.2f,
                FadeOutStart = 0.2f,
                FadeOutEnd = 1.0f,
            });

            // ----- Texture
            smoke.Parameters.AddUniform<ParticleTexture>("Texture").DefaultValue = new ParticleTexture
            {
                Name = "Textures/Smoke",

                Frames = new[]
                {
                    new ParticleTextureFrame
                        {
                            // A single frame covers the whole image (UV 0 to 1) with its reference
                            // point at the centre, so the sprite is centred on the particle. This
                            // Texture parameter holds this namespace's ParticleTexture, not a name
                            // string like the debris system uses.
                            TopLeft = new Vector2F(0.0f, 0.0f),
                            BottomRight = new Vector2F(1.0f, 1.0f),
                            ReferencePoint = new Vector2F(0.5f, 0.5f),
                            Scale = new Vector2F(1.0f, 1.0f),
                        },
                },
            };

            return smoke;
        }

        /// <summary>
        /// Debris: at most 10 particles living 0.5 s. They are fired fast from the origin in a wide
        /// cone around +X, slowed by damping, pulled down, and drawn additively.
        /// </summary>
        public static ParticleSystem CreateTrozosEscombros()
        {
            // Create a new particle system.
            ParticleSystem sparks = new ParticleSystem
            {
                // Name is optional. It can make particle systems easier to find in the inspector.
                Name = "BouncingSparks",

                // Specify some limit. (Incoming particles are skipped if the limit is reached!)
                MaxNumberOfParticles = 10,
            };


            // ----- Parameters

            sparks.Parameters.AddUniform<float>("Lifetime").DefaultValue = 0.5f;

            // Start position. Distribute randomly along line.
            // this start Effector is the position in the source trigger3d
            sparks.Parameters.AddVarying<Vector3F>("Position");
            // Start and End are both the origin, so the line has zero length and every piece
            // begins at the system origin.
            sparks.Effectors.Add(new StartPositionEffector
            {
                Parameter = "Position",
                Distribution = new LineSegmentDistribution
                {
                    Start = new Vector3F(0.0f, 0.0f, 0.0f),
                    End = new Vector3F(0.0f, 0.0f, 0.0f),
                },
            });

            // Start direction. Send particle roughly in the
            // same direction as its normal.
            sparks.Parameters.AddVarying<Vector3F>("Direction")
                  .DefaultValue = Vector3F.Right;
            // A deviation of 0.9 rad gives a wide cone around +X. As in the dust system, Direction
            // is copied from the default at this point.
            sparks.Effectors.Add(new StartDirectionEffector
            {
                Parameter = "Direction",
                Distribution = new DirectionDistribution
                {
                    Deviation = 0.9f,   // Deviation in Radians!
                    Direction = sparks.Parameters.Get<Vector3F>("Direction").DefaultValue,
                },
            });

            // Start value -- custom linear velocity
            sparks.Parameters.AddVarying<float>("LinearSpeed");
            // Launch speed is 3 to 6 units per second, several times faster than the dust, so
            // debris leaves the cloud quickly.
            sparks.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "LinearSpeed",
                Distribution = new UniformDistributionF(3.0f, 6.0f),
            });

            // Linear acceleration due to gravity.
            sparks.Effectors.Add(new LinearVelocityEffector());
            sparks.Parameters.AddUniform<float>("Damping").DefaultValue = 0.5f;
            // Reduces LinearSpeed over time using the Damping factor of 0.5, so pieces slow down
            // during their half-second life.
            sparks.Effectors.Add(new SingleDampingEffector());
            sparks.Parameters.AddUniform<Vector3F>("LinearAcceleration")
                  .DefaultValue = new Vector3F(0.0f, -5.0f, 0.0f);
            // A constant (0, −5, 0) acceleration bends the paths downward; over the full 0.5 s
            // life it adds 2.5 units per second of downward velocity.
            sparks.Effectors.Add(new LinearAccelerationEffector());

            // ----- Size
            sparks.Parameters.AddVarying<float>("Size");
            // Size is drawn once at birth, between 0.05 and 0.1, and then stays fixed; there is no
            // lerp as in the dust system.
            sparks.Effectors.Add(new StartValueEffector<float>
            {
                Parameter = "Size",
                Distribution = new UniformDistributionF(0.05f,0.1f),
            });

            // ----- Color and Alpha
            sparks.Parameters.AddUniform<Vector3F>("Color")
                  .DefaultValue = new Vector3F(1.0f, 1.0f, 1.0f);

            // Particle alpha value is zero while a particle is fading in and out.
            sparks.Parameters.AddVarying<float>("Alpha");
            sparks.Parameters.AddUniform<float>("TargetAlpha").DefaultValue = 1.0f;
            // Alpha is at TargetAlpha from birth and fades only during the last 1% of life, about
            // 5 ms of the 0.5 s, so pieces vanish almost at once.
            sparks.Effectors.Add(new SingleFadeEffector
            {
                ValueParameter = "Alpha",
                TargetValueParameter = "TargetAlpha",
                FadeInStart = 0.0f,
                FadeInEnd = 0.0f,
                FadeOutStart = 0.99f,
                FadeOutEnd = 1.0f,
            });

            sparks.Parameters.AddUniform<string>("Texture").DefaultValue = "Textures/Spark";
            // Additive blending brightens whatever is behind the debris instead of covering it.
            sparks.Parameters.AddUniform<string>("BlendState").DefaultValue = "Additive";
            // Billboards rotate only about each particle's Direction, taken in world space, so the
            // sprites stay lined up with their path of flight.
            sparks.Parameters.AddUniform<ParticleBillboardOrientation>("BillboardOrientation")
            .DefaultValue = new ParticleBillboardOrientation
            {
                AxisParameter = "Direction",
                IsAxisFixed = true,
                IsAxisInViewSpace = false,
            };
            return sparks;
        }
    }
    /// <summary>
    /// A plain holder for a texture name and its frames. Only the dust system uses it, as the
    /// default value of its Texture parameter.
    /// </summary>
    public class ParticleTexture
    {
        public string Name { get; set; }
        public ParticleTextureFrame[] Frames { get; set; }
    }
}
