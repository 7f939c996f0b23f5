#region
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using Color = Microsoft.Xna.Framework.Color;

#endregion

namespace AvatarFortress
{
  /// <summary>
  /// Wires the SunBurn lighting system into the game and exposes the scene state through statics,
  /// so only one instance should exist at a time; a second construction replaces the shared scene
  /// objects.
  /// </summary>
  public class SunburManager
  {
    const string userPreferencesFile = "UserPreferences.xml";
    private Microsoft.Xna.Framework.Game game;
    private SunBurnCoreSystem sunBurnCoreSystem;
    private FrameBuffers frameBuffers;
    private SplashScreenGameComponent splashScreenGameComponent;
    /// <summary>
    /// Static so other classes can read the view and projection without holding this manager; it
    /// stays valid only between construction and UnloadContent.
    /// </summary>
    public static SceneState sceneState;
    public static SceneInterface sceneInterface;
    public static SceneInterface sceneInterfaceAvatar;
    public static ContentRepository contentRepository;
    /// <summary>
    /// Never assigned in this class, yet InicializaCamera reads VisibleDistance from it, so it must
    /// be set first.
    /// </summary>
    public static SceneEnvironment environment;
    private SystemPreferences preferences;
    public SunburCamera camera;
    public RenderTargetHelper renderAvatarRT;
    public static Matrix Vista
    {
      get { return sceneState.View; }
    }
    public static Matrix Projecion
    {
      get { return sceneState.Projection; }
    }  
    public FrameBuffers GetFrameBuffers{
      get{ return frameBuffers;}
    }
    public RenderTargetHelper GetRenderAvatarRT
    {
      get{ return renderAvatarRT;}
    }

    public SunburManager(Microsoft.Xna.Framework.Game game, ContentManager Content)
    {
      this.game=game;
      // add an optional splash screen component to prettify the initial loading sequence.
      splashScreenGameComponent = new SplashScreenGameComponent(game);
      // Added to the game's component list, so the game drives its update and draw from now on.
      game.Components.Add(splashScreenGameComponent);
      

      // initialize the core lighting system with default services
      sunBurnCoreSystem = new SunBurnCoreSystem(game.Services, Content);
      
      // create an empty SceneState...
      sceneState = new SceneState();

      // create the default SceneInterface, which contains the most common managers...
      sceneInterface = new SceneInterface();

      // optionally create the guides for common scene management tasks (lights, particles, shadows,
      // post processing, etc...)
      sceneInterface.CreateDefaultManagers();

      // set debugging behaviors for the lighting system...
      sceneInterface.ShowConsole = true;
      sceneInterface.ShowStatistics = true;
      sceneInterface.StatisticCategories = SystemStatisticCategory.Rendering;

      // create default framebuffers...
      frameBuffers = new FrameBuffers(512, 512, DetailPreference.Low, DetailPreference.Medium);

      // add any generated framebuffers to the scene resource manager...
      sceneInterface.ResourceManager.AssignOwnership(frameBuffers);

      // optional forward rendering optimization: turn off the scene backbuffer clear.  For
      // forward renderers, each drawn object must cover all background pixels, or the background
      // will be rendered instead of the current object.
      if (sceneInterface.RenderManager is BaseRenderManager)
        (sceneInterface.RenderManager as BaseRenderManager).ClearBackBufferEnabled = false;

      // create some scene preferences...
      preferences = new SystemPreferences();

      // medium effect detail...
      preferences.EffectDetail = DetailPreference.Medium; 

      // anisotropic filtering limit on textures...
      preferences.MaxAnisotropy = 4;

      // full post processing quality...
      preferences.PostProcessingDetail = DetailPreference.High;

      // medium shadow detail...
      preferences.ShadowDetail = DetailPreference.Medium;
      preferences.ShadowQuality = 1f;

      preferences.TextureSampling = SamplingPreference.Linear;

      sceneInterface.ApplyPreferences(preferences);
    }
    void PrepareDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
    {
      // PlatformContents keeps the back buffer contents when the render target is switched instead
      // of letting the platform discard them.
      e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PlatformContents;
    }
    /// <summary>
    /// Call only after environment has been assigned; otherwise reading VisibleDistance throws a
    /// NullReferenceException.
    /// </summary>
    public  void InicializaCamera(GraphicsDevice graphicsDevice)
    {
      camera = new SunburCamera(game,graphicsDevice);
      // A 70 degree vertical field of view with a near plane of 0.1; the far plane follows the
      // environment's visible distance, so objects beyond it are clipped.
      camera.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(70), graphicsDevice.Viewport.AspectRatio, .1f, environment.VisibleDistance);
      
    }
    /// <summary>
    /// Unloads the scene before the core system, then clears the shared environment so a later
    /// InicializaCamera cannot use stale settings.
    /// </summary>
    public void UnloadContent()
    {
      sceneInterface.Unload();
      sunBurnCoreSystem.Unload();
      environment = null;
    }
  }
}
