/*
 * Drives a DigitalRune ragdoll for an avatar. update creates it lazily once the avatar renderer is
 * ready, and until then update does nothing. While ragdollActive is false, the kinematic bodies
 * follow _targetPose, which callers fill bone by bone through setTransforms. The first call with
 * ragdollActive true sets up the motors and switches motors, joints and limits on. After creation,
 * every update copies the bodies back into the avatar's skeleton pose; reset switches the
 * constraints off again so a later activation repeats the setup.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;

using DigitalRune.Animation.Character;
using DigitalRune.Physics.Specialized;

namespace AvatarForTress
{
    public class RRAvatarRagdoll
    {
        /// <summary>Collision group of the ragdoll's bodies: the group of the other players' bodies.</summary>
        static class CollisionType { public const int Enemy = 2; }

        AvatarRenderer avatarRender = null;
        DigitalRune.Physics.Simulation simulation;

        AvatarPose    _avatarPose;
        SkeletonPose  _targetPose;
        Ragdoll       _ragdoll;

        /// <summary>
        /// Ensures the activation block runs once per activation; only reset clears it.
        /// </summary>
        private bool isActive = false;
        /// <summary>
        ///     Do ragdolling = dead claim
        /// </summary>
        public RRAvatarRagdoll(AvatarDescription description, AvatarRenderer avatarRenderer, DigitalRune.Physics.Simulation simulation)
        {
            this.simulation = simulation;
            this.avatarRender = avatarRenderer;
        }

        public void update(bool ragdollActive, DigitalRune.Geometry.Pose pose)
        {

            // Creation waits until the renderer reports Ready and then runs once, because
            // _avatarPose is non-null afterwards.
            if (_avatarPose == null && avatarRender.State == AvatarRendererState.Ready)
            {
                _avatarPose = new AvatarPose(avatarRender);
                _targetPose = SkeletonPose.Create(_avatarPose.SkeletonPose.Skeleton);

                _ragdoll = Ragdoll.CreateAvatarRagdoll(_avatarPose, simulation);

                // The given pose places the ragdoll only at creation; later calls ignore the pose
                // argument.
                _ragdoll.Pose = pose;
                // Align ragdoll with target pose.
                // (This ensures that the initial position of the ragdoll is already correct,
                // before we even take the first step.)
                _ragdoll.UpdateBodiesFromSkeleton(_targetPose);

                // Make all bodies kinematic.
                foreach (var body in _ragdoll.Bodies)
                {
                    if (body != null)
                    {
                        // Kinematic bodies are moved by code rather than by forces. Every body is
                        // put in the CollisionType.Enemy collision group.
                        body.MotionType = DigitalRune.Physics.MotionType.Kinematic;
                        body.CollisionObject.CollisionGroup = CollisionType.Enemy;
                    }
                }
                // Constraints start disabled and are switched on only when the ragdoll is
                // activated.
                _ragdoll.DisableMotors();
                _ragdoll.DisableJoints();
                _ragdoll.DisableLimits();

                // Add ragdoll to simulation.
                _ragdoll.AddToSimulation(simulation);

            }
            if (_ragdoll != null)
            {
                if (!ragdollActive)
                {
                    // The ragdoll is deactivated. We still update the rigid bodies from the
                    // animated skeleton.
                    _ragdoll.UpdateBodiesFromSkeleton(_targetPose);
                }
                else if (!isActive)
                {
                    // Set before enabling, so later active updates skip this block until reset
                    // clears the flag.
                    isActive = true;

                    // Activate the ragdoll: its bodies are moved by the simulation from now on.
                    foreach (var body in _ragdoll.Bodies)
                    {
                        if (body != null)
                        {
                            body.MotionType = DigitalRune.Physics.MotionType.Dynamic;
                        }
                    }
                    foreach (var motor in _ragdoll.Motors)
                    {
                        if (motor != null)
                        {
                            motor.Mode = DigitalRune.Physics.Specialized.RagdollMotorMode.Constraint;
                            motor.ConstraintDamping = 5;
                            motor.ConstraintSpring = 0;
                        }
                    }

                    _ragdoll.EnableMotors();
                    _ragdoll.EnableJoints();
                    _ragdoll.EnableLimits();
                }

                // Update skeleton from rigid bodies.
                _ragdoll.UpdateSkeletonFromBodies(_avatarPose.SkeletonPose);
            }
            
        }

        public void reset()
        {
            // Requires update to have created the ragdoll first; before that, _ragdoll is null.
            isActive = false;
            foreach (var body in _ragdoll.Bodies)
            {
                if (body != null)
                {
                    body.MotionType = DigitalRune.Physics.MotionType.Kinematic;
                }
            }
            _ragdoll.DisableMotors();
            _ragdoll.DisableJoints();
            _ragdoll.DisableLimits();
        }

        public void setTransforms(int boneIndex, Matrix transform)
        {
            // Bone transforms that arrive before the renderer is ready are dropped, because
            // _targetPose exists only after update has created the ragdoll.
            if (_targetPose != null)
            {
                _targetPose.SetBoneTransform(boneIndex, SrtTransform.FromMatrix(transform));
            }
        }
    }
}
