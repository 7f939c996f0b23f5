// Stand-in for the SunBurn lighting and rendering engine, namespace SynapseGaming.LightingSystem.Rendering: the
// splash component, render manager (clears at most), frame buffers, scenes and their entity groups, scene objects,
// avatars and the scene environment, with the content readers for Scene and SceneEnvironment.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;

namespace SynapseGaming.LightingSystem.Rendering
{
    /// <summary>Shows a plain black screen for a moment, then sets DisplayComplete.</summary>
    public class SplashScreenGameComponent : DrawableGameComponent
    {
        static readonly TimeSpan displayTime = TimeSpan.FromSeconds(1.5);
        TimeSpan shown;

        public static bool DisplayComplete { get; private set; }

        public SplashScreenGameComponent(Game game) : base(game)
        {
            // Drawn after every other component so it covers them while shown.
            DrawOrder = int.MaxValue;
        }

        public override void Update(GameTime gameTime)
        {
            shown += gameTime.ElapsedGameTime;
            if (shown >= displayTime)
            {
                DisplayComplete = true;
                Enabled = false;
                Visible = false;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
        }
    }

    public enum RenderingSystemType
    {
        Forward,
        Deferred,
    }

    public class BaseRenderManager
    {
        public bool ClearBackBufferEnabled { get; set; } = true;

        /// <summary>
        /// Draws no scene. A rendered scene covers the whole frame, cleared or not; in its place the
        /// frame is cleared, so nothing of the last frame stays on screen.
        /// </summary>
        public void Render()
        {
            IGraphicsDeviceService graphics = SunBurnCoreSystem.Services == null ? null :
                SunBurnCoreSystem.Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            if (graphics != null && graphics.GraphicsDevice != null)
                graphics.GraphicsDevice.Clear(Color.Black);
        }
    }

    public class FrameBuffers
    {
        public FrameBuffers(DetailPreference precisionMode, DetailPreference antialiasingMode)
        {
        }

        public FrameBuffers(int width, int height, DetailPreference precisionMode, DetailPreference antialiasingMode)
        {
        }
    }

    public class RenderTargetHelper
    {
    }

    public interface ISceneEntityGroup
    {
        string Name { get; }
    }

    public class SceneEntityGroup : ISceneEntityGroup
    {
        public string Name { get; set; }
        public List<ISceneEntity> Entities { get; } = new List<ISceneEntity>();
    }

    public class SceneEntity : ISceneEntity
    {
        public string Name { get; set; }
        public Matrix World { get; set; }
    }

    public class Scene
    {
        public List<ISceneEntityGroup> EntityGroups { get; } = new List<ISceneEntityGroup>();
    }

    /// <summary>
    /// Reads a Scene: int32 group count; per group a name and int32 entity count; per entity a name and
    /// 16 float32 of its World matrix (M11..M44).
    /// </summary>
    public class SceneReader : ContentTypeReader<Scene>
    {
        protected override Scene Read(ContentReader input, Scene existingInstance)
        {
            Scene scene = new Scene();
            int groups = input.ReadInt32();
            for (int g = 0; g < groups; g++)
            {
                SceneEntityGroup group = new SceneEntityGroup();
                group.Name = input.ReadString();
                int entities = input.ReadInt32();
                for (int e = 0; e < entities; e++)
                {
                    SceneEntity entity = new SceneEntity();
                    entity.Name = input.ReadString();
                    entity.World = input.ReadMatrix();
                    group.Entities.Add(entity);
                }
                scene.EntityGroups.Add(group);
            }
            return scene;
        }
    }

    public class SceneEnvironment : IDisposable
    {
        public float VisibleDistance { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>Reads a SceneEnvironment: float32 VisibleDistance.</summary>
    public class SceneEnvironmentReader : ContentTypeReader<SceneEnvironment>
    {
        protected override SceneEnvironment Read(ContentReader input, SceneEnvironment existingInstance)
        {
            SceneEnvironment environment = new SceneEnvironment();
            environment.VisibleDistance = input.ReadSingle();
            return environment;
        }
    }

    public class SceneObject : ISceneEntity
    {
        public SceneObject(Model model)
        {
        }

        public string Name { get; set; }
        public Matrix World { get; set; }
        public UpdateType UpdateType { get; set; }
        public StaticLightingType StaticLightingType { get; set; }
        public ObjectVisibility Visibility { get; set; }
    }

    /// <summary>An XNA avatar placed in the scene: its description, world matrix and skinning bones.</summary>
    public class Avatar
    {
        public Avatar(AvatarRenderer renderer, AvatarDescription description)
        {
            Description = description;
            SkinBones = new List<Matrix>(AvatarAnimation.IdentityBones);
        }

        public AvatarDescription Description { get; private set; }
        public ObjectVisibility Visibility { get; set; }
        public Matrix World { get; set; }
        public IList<Matrix> SkinBones { get; set; }
    }
}
