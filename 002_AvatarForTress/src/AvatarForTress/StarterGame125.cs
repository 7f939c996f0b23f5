/*
 * A game class that wires SunBurn rendering, collision and the editor to a loaded scene.
 * StarterGame creates the graphics device manager, splash screen, SunBurn core system, scene
 * interface with deferred rendering and SAP collision, frame buffers and graphics preferences.
 * LoadContent then uses those objects to load the scene and environment, apply the preferences and
 * spawn a controllable player at the scene's SpawnPoint. Each Update rebuilds the projection,
 * feeds every character controller through Input, updates the scene and picks either the
 * player-one character view or the free camera. Draw renders with the resulting view and
 * projection once the splash screen has finished.
 */
#region Using Statements
  using System;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using SynapseGaming.LightingSystem.Core;
  using SynapseGaming.LightingSystem.Rendering;
  using SynapseGaming.LightingSystem.Collision;
  using SynapseGaming.LightingSystem.Collision.Components;
  using SynapseGaming.LightingSystem.Collision.Controllers;
  using SynapseGaming.LightingSystem.Editor;
using DigitalRune.Particles;
using DigitalRune.Physics;
using Microsoft.Xna.Framework.GamerServices;
using AvatarForTress;
#endregion

namespace AvatarFortress {
    public class StarterGame125 : Microsoft.Xna.Framework.Game {

       
        //Variables sueltas
        const string // The file name for user preferences.
          userPreferencesFile = "UserPreferences.xml";

        SunBurnCoreSystem sunBurnCoreSystem;
        ContentRepository contentRepository;
        SceneInterface sceneInterface;
        FrameBuffers frameBuffers;
        /// <summary>
        /// Per-frame rendering state, opened and closed around each frame in Draw.
        /// </summary>
        SceneState sceneState;
        SceneEnvironment environment;
        SystemPreferences preferences;
        SplashScreenGameComponent splashScreenGameComponent;        
        /// <summary>
        /// Written by Update each frame and read by Draw.
        /// </summary>
        Matrix view = Matrix.Identity,
               projection = Matrix.Identity;
	
	
		//Mis objetos

        GraphicsDeviceManager graphics;



        private static ParticleSystemManager _particleSystemManager;
        /// <summary>
        /// Static, so other code can reach the manager through the class without an instance.
        /// </summary>
        public static ParticleSystemManager Particles
        {
            get
            {
                return _particleSystemManager;
            }
        }
        /// <summary>
        /// Readable from anywhere, assignable only inside this class.
        /// </summary>
        public static IParticleSystemService ParticleSystemService
        { get; private set; }

        SignedInGamer jugadorSigned;
	    AvatarPlayer _avatar;

        

        #region Variables de fisica
        const float moveScale = 100;
        /// <summary>
        /// Shared physics simulation, exposed read-only through GetSimulation.
        /// </summary>
        static Simulation _simulation;

        public static Simulation GetSimulation
        {
            get { return _simulation; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates the objects that LoadContent, Update and Draw use; those members assume it has
        /// run first.
        /// </summary>
        public void StarterGame() {
            // Sets up the game.
            this.graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Hooked before device creation so PrepareDeviceSettings can adjust the presentation
            // parameters.
            graphics.PreparingDeviceSettings +=
              PrepareDeviceSettings;
            // 24-bit depth with an 8-bit stencil.
            graphics.PreferredDepthStencilFormat =
              DepthFormat.Depth24Stencil8;

            // Registered as a component, so base.Update and base.Draw drive the splash screen.
            splashScreenGameComponent = new SplashScreenGameComponent(this);
            Components.Add(splashScreenGameComponent);

            // Built from the game's Services and Content.
            sunBurnCoreSystem = new SunBurnCoreSystem(Services, Content);

            sceneState = new SceneState();

            sceneInterface = new SceneInterface();
            // creates the default system managers for handling visual rendering, collisions, and the editor.
            // to replace these managers with your own custom instances, pass false into the first argument.
            sceneInterface.CreateDefaultManagers(RenderingSystemType.Deferred, CollisionSystemType.SAP, true);

            //Crea una consola en pantalla de tipo SynapseConsol
            sceneInterface.ShowConsole = true;
            // Messages for the on-screen console enabled just above, listed in falling importance.
            SystemConsole.AddMessage("Welcome to the SunBurn Engine.", MessageImportance.High);
            SystemConsole.AddMessage("Use an Xbox controller or the W, A, S, D keys to navigate the scene.", MessageImportance.Medium);
            SystemConsole.AddMessage("Press F11 to open the SunBurn Editor and relight the scene.", MessageImportance.Low);


            // adds a core image resource to the render manager used to visualize each frame
            frameBuffers = new FrameBuffers(DetailPreference.High, DetailPreference.Medium);

            // add frame buffer element to resource manager. 
            sceneInterface.ResourceManager.AssignOwnership(frameBuffers);
            
            //Estadio de la graficas
            preferences = new SystemPreferences();
            // Stored here and applied only in LoadContent through ApplyPreferences.
            preferences.EffectDetail = DetailPreference.High;
            preferences.MaxAnisotropy = 4;
            preferences.ShadowDetail = DetailPreference.High;
            preferences.ShadowQuality = 1;
            preferences.LightingDetail = DetailPreference.Low;
            preferences.PostProcessingDetail = DetailPreference.Off;
            // Point sampling, with post-processing off and low lighting detail.
            preferences.TextureSampling = SamplingPreference.Point;

         
        }

        public StarterGame125() {
            StarterGame();
        }

        #endregion
        #region Inicializadores del Device
        /// <summary>
        /// PlatformContents leaves the handling of render-target contents to the platform default
        /// instead of forcing preserve or discard.
        /// </summary>
        void PrepareDeviceSettings(object sender,
            PreparingDeviceSettingsEventArgs e) {
            e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage =
              RenderTargetUsage.PlatformContents;
        }


        #endregion
        protected override void Initialize() {
         
            // XNA's base Initialize calls LoadContent, so content loads here.
            base.Initialize();
        }

        protected override void LoadContent() {
            // Loads the primary content repository, used to load core assets.
            contentRepository = Content.Load<ContentRepository>("Content");

            // submits the loaded scene to the rendering and collision systems.
            Scene scene = Content.Load<Scene>("Scenes/Scene");
            // Submitting before the search lets the object manager find the scene's SpawnPoint.
            sceneInterface.Submit(scene);

            // loads system environment settings for ambient lighting, 
            // background color, fog, and sky dome.
            environment = Content.Load<SceneEnvironment>("Environment/Environment");


            // Spawn the player character from the scene.
            ISceneEntity spawnpoint;
            // Without an entity named SpawnPoint, no character is created and no controller
            // exists, so Update falls back to the free camera.
            if (sceneInterface.ObjectManager.Find<ISceneEntity>("SpawnPoint", false, out spawnpoint)) {
                // Create a collidable character entity with a basic physics body.
                CollidableEntity playerentity = new CollidableEntity();
                playerentity.UpdateType = UpdateType.Automatic;
                playerentity.CollisionType = CollisionType.Collide;
                playerentity.AffectedByGravity = true;
                playerentity.Mass = 1;
                // Width and Depth are 150 and Height is 240; Input places the eye at 90% of this
                // height, 216 above the bottom.
                playerentity.Width = 150;
                playerentity.Depth = 150;
                playerentity.Height = 240;
                // Copying the spawn point's world matrix sets both position and facing.
                playerentity.World = spawnpoint.World;

                // Attach the character controller for player control.
                CharacterControllerComponent component = new CharacterControllerComponent();
                // Player one is treated as the primary controller for the camera and is the only
                // one that reads the keyboard.
                component.PlayerIndex = PlayerIndex.One;
                // Smoothing 0.65, jump speed 30, top speed 30 and crouch speed 10, all in the
                // controller's own units.
                component.MovementSmoothing = 0.65f;
                component.JumpSpeed = 30f;
                component.MaximumSpeed = 30;
                component.MaximumCrouchSpeed = 10;
                playerentity.Components.Add(component);

                // Add the entity to the scene so the scene manager can update it.
                sceneInterface.ObjectManager.Submit(playerentity);
            }

            // applies the default preferences during load.
            sceneInterface.ApplyPreferences(preferences);

        }

        /// <summary>
        /// The scene interface unloads before the core system.
        /// </summary>
        protected override void UnloadContent() {
            // Unloads all repositories owned by the scene loader.
            // Marks any referenced content in all loaded scenes 
            // as no longer used by game objects.
            sceneInterface.Unload();
            sunBurnCoreSystem.Unload();

            // scene content and any remaining memory in the nursery will be 
            // released by the garbage collector on the next full cycle.
            environment = null;
        }

        #region Update and Draw
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime) {
            // Updates the projection matrix every frame
            // in case of a window resize.
            projection = Matrix.CreatePerspectiveFieldOfView(
           MathHelper.ToRadians(70), graphics.GraphicsDevice.Viewport.AspectRatio, .1f, environment.VisibleDistance);

            // Escape or Back closes the game only while the editor is detached, so those keys stay
            // free inside the editor.
            if (!sceneInterface.Editor.EditorAttached) {
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back ==
                  Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                  Keyboard.GetState().IsKeyDown(Keys.Escape))
                    this.Exit();
            }

            // Gets the primary character controller for camera usage.
            ICharacterController primarycontroller = null;

            // Every registered controller gets input; if several use player one, the last one seen
            // becomes the camera controller.
            foreach (ICharacterController controller in
              PhysicsMoveCharacterController.CharacterControllers) {
                Input.HandleCharacterControllerInput(gameTime, controller, sceneInterface);

                if (controller.PlayerIndex == PlayerIndex.One)
                    primarycontroller = controller;
            }

            // Update the scene.
            sceneInterface.Update(gameTime);
           

            //Actualiza la cámara del jugador si hay uno
            if (primarycontroller != null)
                view = Input.GetCharacterControllerView(primarycontroller, sceneInterface);
            // Otherwise, use a free-form camera for navigation.
            else
                view = Input.GetFreeCameraView(gameTime, sceneInterface);
        
        
           
            // base.Update also ticks components such as the splash screen.
            base.Update(gameTime);
        }


       /// <summary>
       /// Until the splash screen reports completion, only components draw and the scene is not
       /// rendered.
       /// </summary>
       protected override void Draw(GameTime gameTime)
{
    // Ensures splash time has elapsed before submitting scene.
    if (!SplashScreenGameComponent.DisplayComplete)
    {
        base.Draw(gameTime);
        return;
    }

    // Submits prepared scene to renderer.
    sceneState.BeginFrameRendering(
    view, projection, gameTime, environment, frameBuffers, true);

    // The scene interface frame is nested inside the scene state frame: begin state, begin scene,
    // render, end scene, end state.
    sceneInterface.BeginFrameRendering(sceneState);
    sceneInterface.RenderManager.Render();
    sceneInterface.EndFrameRendering();

    // Closes the scene state frame, after the scene interface's frame has ended.
    sceneState.EndFrameRendering();

    // Presents the game window with the new screen updates.
    base.Draw(gameTime);
}
#endregion
}
}
