// Stand-in for DigitalRune Physics' Simulation and its settings (DigitalRune.Physics). Update moves the bodies: character
// controllers step themselves, dynamic bodies get the force effects and move by their velocity, stopping at what their
// path hits; kinematic bodies just move by their velocity. No constraints, no rotation, no sleeping.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Physics.ForceEffects;

namespace DigitalRune.Physics
{
    /// <summary>
    /// Bodies move in the order of RigidBodies, and each sees the poses already changed earlier in
    /// the same step. The list is copied first, so the loop survives bodies being added or removed
    /// while it runs. Update reads no setting, so FixedTimeStep and the other settings change
    /// nothing.
    /// </summary>
    public class Simulation
    {
        public Simulation() { RigidBodies = new RigidBodyCollection(CollisionDomain); }

        public SimulationSettings Settings { get; } = new SimulationSettings();
        public List<ForceEffect> ForceEffects { get; } = new List<ForceEffect>();
        public RigidBodyCollection RigidBodies { get; private set; }
        public CollisionDomain CollisionDomain { get; } = new CollisionDomain();

        public void Update(float deltaTime)
        {
            foreach (RigidBody body in RigidBodies.ToArray())
            {
                if (body.Controller != null)
                    body.Controller.Step(deltaTime);
                else if (body.MotionType == MotionType.Kinematic)
                    body.Pose = new Geometry.Pose(body.Pose.Position + body.LinearVelocity * deltaTime, body.Pose.Orientation);
                else if (body.MotionType == MotionType.Dynamic)
                    MoveDynamic(body, deltaTime);
            }
        }

        private void MoveDynamic(RigidBody body, float deltaTime)
        {
            foreach (ForceEffect effect in ForceEffects)
                if (effect.AreaOfEffect.Exclude == null || !effect.AreaOfEffect.Exclude(body))
                    effect.Apply(body, deltaTime);

            Vector3F step = body.LinearVelocity * deltaTime;
            float length = step.Length;
            if (length == 0)
                return;
            Vector3F direction = step / length, position = body.Pose.Position;
            // The ray reaches a quarter of the body's box diagonal past the step, and the body
            // stops that far off the surface along its normal; a unit cube gives about 1.73 / 4 =
            // 0.43.
            float radius = (body.Aabb.Maximum - body.Aabb.Minimum).Length / 4, distance;
            Vector3F normal;
            if (CollisionDomain.RayCast(body.CollisionObject, position, direction, length + radius, out distance, out normal))
            {
                // Rest on the surface hit; keep sliding along it, with some friction.
                position += direction * distance + normal * radius;
                body.LinearVelocity = (body.LinearVelocity - normal * Vector3F.Dot(body.LinearVelocity, normal)) * 0.8f;
            }
            else
            {
                position += step;
            }
            body.Pose = new Geometry.Pose(position, body.Pose.Orientation);
        }
    }

    /// <summary>The simulation's bodies; their collision objects are the collision domain's objects.</summary>
    public class RigidBodyCollection : Collection<RigidBody>
    {
        private readonly CollisionDomain _domain;

        internal RigidBodyCollection(CollisionDomain domain) { _domain = domain; }

        protected override void InsertItem(int index, RigidBody item)
        {
            base.InsertItem(index, item);
            _domain.CollisionObjects.Add(item.CollisionObject);
        }

        protected override void RemoveItem(int index)
        {
            _domain.CollisionObjects.Remove(this[index].CollisionObject);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            _domain.CollisionObjects.Clear();
            base.ClearItems();
        }
    }

    public class SimulationSettings
    {
        public bool EnableMultithreading { get; set; }
        public bool SynchronizeCollisionDomain { get; set; }
        public ConstraintSettings Constraints { get; } = new ConstraintSettings();
        public MotionSettings Motion { get; } = new MotionSettings();
        public SleepingSettings Sleeping { get; } = new SleepingSettings();
        public TimingSettings Timing { get; } = new TimingSettings();
    }

    public class ConstraintSettings
    {
        public float MinConstraintImpulse { get; set; }
        public int NumberOfConstraintIterations { get; set; }
        public bool RandomizeConstraints { get; set; }
        public float AllowedPenetration { get; set; } = 0.01f;
    }

    public class MotionSettings
    {
        public bool CcdEnabled { get; set; }
        public bool RemoveBodiesOutsideWorld { get; set; }
    }

    public class SleepingSettings
    {
        public float TimeThreshold { get; set; }
    }

    public class TimingSettings
    {
        public float FixedTimeStep { get; set; } = 1 / 60f;
    }
}
