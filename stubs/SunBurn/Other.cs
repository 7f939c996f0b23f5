// Stand-in for the rest of the SunBurn engine the game names: the editor, scene components and the collision /
// character-controller types. Only classes that are never started use them, so they just compile. The empty
// namespaces at the end exist because game files import them without using any member.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Core;

namespace SynapseGaming.LightingSystem.Editor
{
    public class SunBurnEditor
    {
        public bool EditorAttached { get { return false; } }
    }
}

namespace SynapseGaming.LightingSystem.Components
{
    /// <summary>Base of a component that updates the scene object it is attached to.</summary>
    public abstract class BaseComponentAutoSerialization<T>
    {
        public T ParentObject { get; set; }

        public virtual void OnUpdate(GameTime gameTime)
        {
        }
    }
}

namespace SynapseGaming.LightingSystem.Collision
{
    public enum CollisionType
    {
        Collide,
    }

    public interface ICollisionObject
    {
        Matrix World { get; }
        BoundingBox WorldBoundingBox { get; }
    }

    public class CollidableEntity : ISceneEntity
    {
        public string Name { get; set; }
        public Matrix World { get; set; }
        public UpdateType UpdateType { get; set; }
        public CollisionType CollisionType { get; set; }
        public bool AffectedByGravity { get; set; }
        public float Mass { get; set; }
        public float Width { get; set; }
        public float Depth { get; set; }
        public float Height { get; set; }
        public List<object> Components { get; } = new List<object>();
    }
}

namespace SynapseGaming.LightingSystem.Collision.Components
{
    public class CharacterControllerComponent
    {
        public PlayerIndex PlayerIndex { get; set; }
        public float MovementSmoothing { get; set; }
        public float JumpSpeed { get; set; }
        public float MaximumSpeed { get; set; }
        public float MaximumCrouchSpeed { get; set; }
    }
}

namespace SynapseGaming.LightingSystem.Collision.Controllers
{
    public interface ICharacterController
    {
        PlayerIndex PlayerIndex { get; }
        ICollisionObject ParentObject { get; }
        bool Crouch { set; }
        void Move(Vector2 direction);
        void Turn(float amount);
        void Jump();
    }

    public static class PhysicsMoveCharacterController
    {
        public static IEnumerable<ICharacterController> CharacterControllers
        {
            get { return Array.Empty<ICharacterController>(); }
        }
    }
}

namespace SynapseGaming.LightingSystem.Editors { internal class NamespaceOnly { } }
namespace SynapseGaming.LightingSystem.Animation { internal class NamespaceOnly { } }
namespace SynapseGaming.LightingSystem.Effects.Techniques { internal class NamespaceOnly { } }
namespace SynapseGaming.LightingSystem.Lights { internal class NamespaceOnly { } }
namespace SynapseGaming.LightingSystem.Shadows { internal class NamespaceOnly { } }
namespace SynapseGaming.LightingSystem.Input { internal class NamespaceOnly { } }
namespace SynapseGaming.LightingSystem.MathHelpers { internal class NamespaceOnly { } }
