// Stand-in for DigitalRune Physics' specialized parts (DigitalRune.Physics.Specialized): a character controller that
// walks, falls, jumps and stands on what is below it; and a ragdoll that does nothing (the game never starts one).
using System;
using System.Collections.Generic;
using DigitalRune.Animation.Character;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Physics.Specialized
{
    /// <summary>
    /// An upright box body (Width x Height x Width) whose Position is at its feet. Move sets the wanted velocity; the
    /// simulation's Update moves the body: blocked by steep surfaces ahead, pulled down by Gravity and set onto the
    /// surface found below the feet (steps up to StepHeight are climbed).
    /// </summary>
    public class DynamicCharacterController
    {
        private const float StepHeight = 0.35f;
        private readonly Simulation _simulation;
        private Vector3F _position, _moveVelocity;
        private float _verticalVelocity, _height = 1.8f, _width = 0.8f;

        public DynamicCharacterController(Simulation simulation)
        {
            _simulation = simulation;
            Body = new RigidBody(new BoxShape(_width, _height, _width)) { Controller = this };
            UpdateBody();
            simulation.RigidBodies.Add(Body);
        }

        public RigidBody Body { get; private set; }
        public float Gravity { get; set; } = 9.81f;
        public float SlopeLimit { get; set; } = (float)(Math.PI / 4);
        public bool IsClimbing { get; set; }
        public bool HasGroundContact { get; private set; }

        public Vector3F Position
        {
            get { return _position; }
            set { _position = value; UpdateBody(); }
        }

        public float Height
        {
            get { return _height; }
            set { _height = value; UpdateBody(); }
        }

        public float Width
        {
            get { return _width; }
            set { _width = value; UpdateBody(); }
        }

        public int CollisionGroup
        {
            get { return Body.CollisionObject.CollisionGroup; }
            set { Body.CollisionObject.CollisionGroup = value; }
        }

        /// <summary>A disabled controller is not moved and its body touches nothing.</summary>
        public bool Enabled
        {
            get { return Body.CollisionObject.Enabled; }
            set { Body.CollisionObject.Enabled = value; }
        }

        /// <summary>Sets the velocity for the next simulation steps; a jump starts only from the ground.</summary>
        public void Move(Vector3F moveVelocity, float jumpVelocity, float deltaTime)
        {
            _moveVelocity = moveVelocity;
            if (jumpVelocity > 0 && HasGroundContact)
            {
                _verticalVelocity = jumpVelocity;
                HasGroundContact = false;
            }
        }

        private void UpdateBody()
        {
            Body.Shape = new BoxShape(_width, _height, _width);
            Body.Pose = new Pose(_position + new Vector3F(0, _height / 2, 0));
        }

        internal void Step(float deltaTime)
        {
            if (!Enabled)
                return;
            var domain = _simulation.CollisionDomain;
            var self = Body.CollisionObject;
            float cosSlopeLimit = (float)Math.Cos(SlopeLimit), distance;
            Vector3F normal;

            // Walls: rays at step and head height take away the part of the move that goes into a steep surface.
            Vector3F move = new Vector3F(_moveVelocity.X, 0, _moveVelocity.Z) * deltaTime;
            foreach (float height in new[] { StepHeight, Math.Max(StepHeight, _height - 0.1f) })
            {
                float length = move.Length;
                if (length > 0 && domain.RayCast(self, _position + new Vector3F(0, height, 0), move / length, length + _width / 2, out distance, out normal)
                    && normal.Y < cosSlopeLimit)
                {
                    Vector3F wall = new Vector3F(normal.X, 0, normal.Z);
                    if (wall.TryNormalize())
                        move -= wall * Math.Min(0, Vector3F.Dot(move, wall));
                }
            }

            // Ground: looked for from step height down to where this step ends (and a step further when walking).
            Vector3F position = _position + move;
            _verticalVelocity -= Gravity * deltaTime;
            float rise = (_verticalVelocity + _moveVelocity.Y) * deltaTime;
            float probe = StepHeight - rise + (HasGroundContact ? StepHeight : 0);
            HasGroundContact = false;
            if (rise <= 0 && domain.RayCast(self, position + new Vector3F(0, StepHeight, 0), -Vector3F.UnitY, probe, out distance, out normal))
            {
                position.Y += StepHeight - distance;
                _verticalVelocity = 0;
                HasGroundContact = normal.Y >= cosSlopeLimit;
            }
            else
            {
                position.Y += rise;
            }
            Position = position;
        }
    }

    public enum RagdollMotorMode
    {
        Constraint,
    }

    public class RagdollMotor
    {
        public RagdollMotorMode Mode { get; set; }
        public float ConstraintDamping { get; set; }
        public float ConstraintSpring { get; set; }
    }

    /// <summary>A ragdoll with no bodies and no motors.</summary>
    public class Ragdoll
    {
        public static Ragdoll CreateAvatarRagdoll(AvatarPose avatarPose, Simulation simulation) { return new Ragdoll(); }

        public Pose Pose { get; set; }
        public List<RigidBody> Bodies { get; } = new List<RigidBody>();
        public List<RagdollMotor> Motors { get; } = new List<RagdollMotor>();

        public void UpdateBodiesFromSkeleton(SkeletonPose skeletonPose) { }
        public void UpdateSkeletonFromBodies(SkeletonPose skeletonPose) { }
        public void EnableMotors() { }
        public void DisableMotors() { }
        public void EnableJoints() { }
        public void DisableJoints() { }
        public void EnableLimits() { }
        public void DisableLimits() { }
        public void AddToSimulation(Simulation simulation) { }
    }
}
