// Stand-in for DigitalRune Particles' effectors (DigitalRune.Particles.Effectors): they keep their settings only and
// do not run.
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;

namespace DigitalRune.Particles.Effectors
{
    /// <summary>
    /// These effectors only store what the game sets. Unlike DigitalRune's, StreamEmitter adds no
    /// particles whatever DefaultEmissionRate is, so particles appear only through
    /// ParticleSystem.AddParticles, and no effector writes a parameter value.
    /// </summary>
    public class StreamEmitter : ParticleEffector
    {
        public float DefaultEmissionRate { get; set; }
    }

    public class StartValueEffector<T> : ParticleEffector
    {
        public string Parameter { get; set; }
        public Distribution<T> Distribution { get; set; }
    }

    public class StartPositionEffector : ParticleEffector
    {
        public string Parameter { get; set; }
        public Vector3F DefaultValue { get; set; }
        public Distribution<Vector3F> Distribution { get; set; }
    }

    public class StartDirectionEffector : ParticleEffector
    {
        public string Parameter { get; set; }
        public Distribution<Vector3F> Distribution { get; set; }
    }

    public class SingleLerpEffector : ParticleEffector
    {
        public string ValueParameter { get; set; }
        public string StartParameter { get; set; }
        public string EndParameter { get; set; }
        public string FactorParameter { get; set; }
    }

    public class SingleFadeEffector : ParticleEffector
    {
        public string ValueParameter { get; set; }
        public string TargetValueParameter { get; set; }
        public string TimeParameter { get; set; }
        public float FadeInStart { get; set; }
        public float FadeInEnd { get; set; }
        public float FadeOutStart { get; set; }
        public float FadeOutEnd { get; set; }
    }

    public class LinearVelocityEffector : ParticleEffector
    {
        public string PositionParameter { get; set; }
        public string DirectionParameter { get; set; }
        public string SpeedParameter { get; set; }
    }

    public class SingleDampingEffector : ParticleEffector
    {
        public string ValueParameter { get; set; }
        public string DampingParameter { get; set; }
    }

    public class LinearAccelerationEffector : ParticleEffector
    {
        public string AccelerationParameter { get; set; }
    }

    public class AngularVelocityEffector : ParticleEffector
    {
        public string AngleParameter { get; set; }
        public string SpeedParameter { get; set; }
    }
}
