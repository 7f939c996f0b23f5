// Stand-in for DigitalRune Physics' RigidBody, MotionType and MassFrame (DigitalRune.Physics).
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Physics.Materials;
using DigitalRune.Physics.Specialized;

namespace DigitalRune.Physics
{
    /// <summary>
    /// Bodies only hold their settings; Simulation.Update moves them, and the collision object made
    /// here joins the collision domain.
    /// </summary>
    public enum MotionType
    {
        Static,
        Dynamic,
        Kinematic,
    }

    public class MassFrame
    {
    }

    public class RigidBody : IGeometricObject
    {
        public RigidBody(Shape shape) : this(shape, null, null) { }

        /// <summary>
        /// massFrame and material are ignored.
        /// </summary>
        public RigidBody(Shape shape, MassFrame massFrame, IMaterial material)
        {
            Shape = shape;
            CollisionObject = new CollisionObject(this);
        }

        public Shape Shape { get; internal set; }
        public Pose Pose { get; set; } = Pose.Identity;
        public Vector3F Scale { get { return Vector3F.One; } }
        public MotionType MotionType { get; set; } = MotionType.Dynamic;
        public string Name { get; set; }
        public object UserData { get; set; }
        public bool LockRotationX { get; set; }
        public bool LockRotationY { get; set; }
        public bool CcdEnabled { get; set; }
        public Vector3F LinearVelocity { get; set; }
        public CollisionObject CollisionObject { get; private set; }
        public Aabb Aabb { get { return Shape.GetAabb(Pose); } }

        /// <summary>The character controller that moves this body, if any.</summary>
        internal DynamicCharacterController Controller;
    }
}
