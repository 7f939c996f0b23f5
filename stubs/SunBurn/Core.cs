// Stand-in for the SunBurn lighting and rendering engine, namespace SynapseGaming.LightingSystem.Core: the core
// system, the scene interface and its managers (which keep what is submitted and render nothing), scene state,
// preferences and the content repository.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Rendering;

namespace SynapseGaming.LightingSystem.Core
{
    /// <summary>
    /// Keeps the game's service provider in a static field, which the render manager reads to find
    /// the graphics device. The scene interface's object and avatar managers only hold lists of
    /// what is submitted. Submit(Scene) casts each group to SceneEntityGroup and adds every entity
    /// to the object manager. Find returns the first entity that matches both name and type, and
    /// Clear empties both lists. Many methods have empty bodies, and GetManager yields nothing but
    /// the editor.
    /// </summary>
    public class SunBurnCoreSystem
    {
        /// <summary>The game's services, through which the render manager finds the graphics device.</summary>
        internal static IServiceProvider Services;

        public SunBurnCoreSystem(IServiceProvider services, ContentManager content)
        {
            Services = services;
        }

        public void Unload()
        {
        }
    }

    public interface IManagerServiceProvider
    {
        object GetManager(Type type, bool required);
    }

    public class SceneInterface : IManagerServiceProvider
    {
        public static Type EditorType { get { return typeof(SunBurnEditor); } }

        public SceneInterface()
        {
            ObjectManager = new ObjectManager();
            AvatarManager = new AvatarManager();
            ResourceManager = new ResourceManager();
            RenderManager = new BaseRenderManager();
            Editor = new SunBurnEditor();
        }

        public ObjectManager ObjectManager { get; private set; }
        public AvatarManager AvatarManager { get; private set; }
        public ResourceManager ResourceManager { get; private set; }
        public BaseRenderManager RenderManager { get; private set; }
        public SunBurnEditor Editor { get; private set; }
        public bool ShowConsole { get; set; }
        public bool ShowStatistics { get; set; }
        public SystemStatisticCategory StatisticCategories { get; set; }

        public void CreateDefaultManagers()
        {
        }

        public void CreateDefaultManagers(RenderingSystemType renderingType, CollisionSystemType collisionType, bool editor)
        {
        }

        public object GetManager(Type type, bool required)
        {
            return type.IsInstanceOfType(Editor) ? Editor : null;
        }

        public void ApplyPreferences(SystemPreferences preferences)
        {
        }

        /// <summary>Hands the scene's entities to the object manager.</summary>
        public void Submit(Scene scene)
        {
            foreach (ISceneEntityGroup group in scene.EntityGroups)
                foreach (ISceneEntity entity in ((SceneEntityGroup)group).Entities)
                    ObjectManager.Submit(entity);
        }

        public void Update(GameTime gameTime)
        {
        }

        public void BeginFrameRendering(ISceneState sceneState)
        {
        }

        public void EndFrameRendering()
        {
        }

        public void Clear()
        {
            ObjectManager.Clear();
            AvatarManager.Clear();
        }

        public void Unload()
        {
        }
    }

    public class ObjectManager
    {
        readonly List<ISceneEntity> entities = new List<ISceneEntity>();

        public void Submit(ISceneEntity entity)
        {
            entities.Add(entity);
        }

        public void Remove(ISceneEntity entity)
        {
            entities.Remove(entity);
        }

        /// <summary>Finds a submitted entity of type T by name.</summary>
        public bool Find<T>(string name, bool searchChildren, out T result) where T : class
        {
            foreach (ISceneEntity entity in entities)
            {
                if (entity.Name == name && entity is T)
                {
                    result = (T)entity;
                    return true;
                }
            }
            result = null;
            return false;
        }

        public void Clear()
        {
            entities.Clear();
        }
    }

    public class AvatarManager
    {
        readonly List<Avatar> avatars = new List<Avatar>();

        public float AmbientBlend { get; set; }
        public float LightingIntensity { get; set; }

        public void Submit(Avatar avatar)
        {
            avatars.Add(avatar);
        }

        public void Remove(Avatar avatar)
        {
            avatars.Remove(avatar);
        }

        public void Clear()
        {
            avatars.Clear();
        }
    }

    public class ResourceManager
    {
        readonly List<object> owned = new List<object>();

        public void AssignOwnership(object resource)
        {
            owned.Add(resource);
        }
    }

    public interface ISceneState
    {
        Matrix View { get; }
        Matrix Projection { get; }
    }

    public class SceneState : ISceneState
    {
        public Matrix View { get; private set; }
        public Matrix Projection { get; private set; }

        public void BeginFrameRendering(Matrix view, Matrix projection, GameTime gameTime, SceneEnvironment environment,
            FrameBuffers frameBuffers, bool renderingToScreen)
        {
            View = view;
            Projection = projection;
        }

        public void EndFrameRendering()
        {
        }
    }

    public interface IMovableObject
    {
        Matrix World { get; set; }
    }

    public interface ISceneEntity : IMovableObject
    {
        string Name { get; }
    }

    [Flags]
    public enum ObjectVisibility
    {
        None = 0,
        RenderedAndCastShadows = 1,
        Opaque = 2,
        Hidden = 4,
        All = RenderedAndCastShadows | Opaque,
    }

    public enum UpdateType
    {
        Automatic,
    }

    public enum StaticLightingType
    {
        Constant,
    }

    public enum CollisionSystemType
    {
        Coarse,
        SAP,
    }

    public enum DetailPreference
    {
        High,
        Medium,
        Low,
        Off,
    }

    public enum SamplingPreference
    {
        Point,
        Linear,
    }

    public class SystemPreferences
    {
        public DetailPreference EffectDetail { get; set; }
        public DetailPreference ShadowDetail { get; set; }
        public DetailPreference LightingDetail { get; set; }
        public DetailPreference PostProcessingDetail { get; set; }
        public int MaxAnisotropy { get; set; }
        public float ShadowQuality { get; set; }
        public SamplingPreference TextureSampling { get; set; }
    }

    [Flags]
    public enum SystemStatisticCategory
    {
        Rendering = 1,
    }

    public enum MessageImportance
    {
        Low,
        Medium,
        High,
    }

    public static class SystemConsole
    {
        public static void AddMessage(string message, MessageImportance importance)
        {
        }
    }

    public class ContentRepository : IDisposable
    {
        public void Clear()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Reads a ContentRepository; its payload is empty.</summary>
    public class ContentRepositoryReader : ContentTypeReader<ContentRepository>
    {
        protected override ContentRepository Read(ContentReader input, ContentRepository existingInstance)
        {
            return new ContentRepository();
        }
    }
}
