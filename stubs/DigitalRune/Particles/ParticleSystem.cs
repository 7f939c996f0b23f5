// Stand-in for DigitalRune Particles (DigitalRune.Particles): particle systems keep their parameters, effectors and
// children, and count their particles in a ring buffer of MaxNumberOfParticles slots. ParticleSystemManager.Update
// ages the particles and removes them at the end of their "Lifetime" (per particle if varying, default 1 s).
// Effectors do not run, so parameter values change only where the game writes them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DigitalRune.Geometry;

namespace DigitalRune.Particles
{
    /// <summary>
    /// Particles are only ages in a ring buffer of MaxNumberOfParticles slots. AddParticles writes
    /// at (ParticleStartIndex + NumberOfActiveParticles) modulo the capacity, so with 100 slots,
    /// start 98 and 3 active particles, the next one goes to slot 1. Update expires particles from
    /// the front only, so a particle whose lifetime ends early stays active until every particle
    /// added before it has also expired.
    /// </summary>
    public enum ParticleReferenceFrame
    {
        World,
        Reference,
    }

    public interface IParticleParameter<T>
    {
        T DefaultValue { get; set; }

        /// <summary>One value per particle slot for a varying parameter; null for a uniform one.</summary>
        T[] Values { get; }
    }

    public class ParticleParameterCollection
    {
        private readonly ParticleSystem _system;
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        internal ParticleParameterCollection(ParticleSystem system) { _system = system; }

        public IParticleParameter<T> AddUniform<T>(string name) { return Add<T>(name, false); }
        public IParticleParameter<T> AddVarying<T>(string name) { return Add<T>(name, true); }

        /// <summary>The parameter of that name and type, or null.</summary>
        public IParticleParameter<T> Get<T>(string name)
        {
            object parameter;
            _parameters.TryGetValue(name, out parameter);
            return parameter as IParticleParameter<T>;
        }

        private IParticleParameter<T> Add<T>(string name, bool varying)
        {
            Parameter<T> parameter = Get<T>(name) as Parameter<T>;
            if (parameter == null)
                _parameters[name] = parameter = new Parameter<T>(_system);
            parameter.IsVarying |= varying;
            return parameter;
        }

        private class Parameter<T> : IParticleParameter<T>
        {
            private readonly ParticleSystem _system;
            private T[] _values;

            public Parameter(ParticleSystem system) { _system = system; }

            public bool IsVarying;
            public T DefaultValue { get; set; }

            public T[] Values
            {
                get
                {
                    if (IsVarying && (_values == null || _values.Length != _system.MaxNumberOfParticles))
                        Array.Resize(ref _values, _system.MaxNumberOfParticles);
                    return IsVarying ? _values : null;
                }
            }
        }
    }

    public abstract class ParticleEffector
    {
    }

    public class ParticleSystemCollection : Collection<ParticleSystem>
    {
    }

    public class ParticleSystem
    {
        private float[] _ages = new float[0];

        public ParticleSystem() { Parameters = new ParticleParameterCollection(this); }

        public string Name { get; set; }
        public int MaxNumberOfParticles { get; set; } = 100;
        public ParticleParameterCollection Parameters { get; private set; }
        public List<ParticleEffector> Effectors { get; } = new List<ParticleEffector>();
        public ParticleSystemCollection Children { get; set; }
        public Random Random { get; set; } = new Random();
        public Pose Pose { get; set; } = Pose.Identity;
        public ParticleReferenceFrame ReferenceFrame { get; set; }
        public int ParticleStartIndex { get; private set; }
        public int NumberOfActiveParticles { get; private set; }

        public int AddParticles(int numberOfParticles) { return AddParticles(numberOfParticles, null); }

        /// <summary>Adds as many of the particles as there are free slots; returns how many were added.</summary>
        public int AddParticles(int numberOfParticles, object emitter)
        {
            Fit();
            int added = Math.Max(0, Math.Min(numberOfParticles, MaxNumberOfParticles - NumberOfActiveParticles));
            // The emitter argument is ignored, and a new particle gets only age zero. Its slots in
            // varying parameters keep old values, as no effector sets start values the way
            // DigitalRune's effectors do.
            for (int i = 0; i < added; i++)
                _ages[(ParticleStartIndex + NumberOfActiveParticles++) % MaxNumberOfParticles] = 0;
            return added;
        }

        internal void Update(float deltaTime)
        {
            Fit();
            for (int i = 0; i < NumberOfActiveParticles; i++)
                _ages[(ParticleStartIndex + i) % MaxNumberOfParticles] += deltaTime;
            while (NumberOfActiveParticles > 0 && _ages[ParticleStartIndex] >= Lifetime(ParticleStartIndex))
            {
                ParticleStartIndex = (ParticleStartIndex + 1) % MaxNumberOfParticles;
                NumberOfActiveParticles--;
            }
            if (Children != null)
                foreach (ParticleSystem child in Children)
                    child.Update(deltaTime);
        }

        private float Lifetime(int index)
        {
            IParticleParameter<float> lifetime = Parameters.Get<float>("Lifetime");
            if (lifetime == null)
                return 1;
            if (lifetime.Values != null && lifetime.Values[index] > 0)
                return lifetime.Values[index];
            return lifetime.DefaultValue > 0 ? lifetime.DefaultValue : 1;
        }

        /// <summary>Drops all particles when MaxNumberOfParticles has changed.</summary>
        private void Fit()
        {
            if (_ages.Length == MaxNumberOfParticles)
                return;
            _ages = new float[Math.Max(0, MaxNumberOfParticles)];
            ParticleStartIndex = NumberOfActiveParticles = 0;
        }
    }

    public interface IParticleSystemService
    {
        ParticleSystemCollection ParticleSystems { get; }
    }

    public class ParticleSystemManager : IParticleSystemService
    {
        public ParticleSystemCollection ParticleSystems { get; } = new ParticleSystemCollection();

        public void Update(TimeSpan deltaTime)
        {
            foreach (ParticleSystem system in ParticleSystems)
                system.Update((float)deltaTime.TotalSeconds);
        }
    }
}
