/*
 * Runs one match as a screen, either single-player (null session) or over a network session. The
 * constructor sets up the lighting scene, render preferences and a physics simulation with
 * collision-group filters. LoadContent reads the level scene by group name to place the castle
 * collision meshes, spawn tables, fire particles, jump zones, players and cameras, and then
 * reports its loading state to the other machines. Each Update first waits for the physics step
 * started on a worker thread in the previous frame, then drains packets in ProcesaPaquetes,
 * gathers input in ProcesaLocalInput, runs host duties (countdown, respawns, end of match) and
 * starts the next physics step in parallel. Draw renders sky, scene, particles and HUD and also
 * runs down the match clock. State is kept both in instance fields (scores, clock, countdown,
 * spawn cursors) and in static DataGame values that other screens also read and write.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;
using Microsoft.Xna.Framework.Net;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Editors;
using SynapseGaming.LightingSystem.Rendering;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Particles;
using DigitalRune.Physics;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Physics.ForceEffects;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Threading;
using DigitalRune.Game.Input;
using DigitalRune.Game;
using DigitalRune.Particles.Renderers;
using DigitalRunePhysics = DigitalRune.Physics;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// Screen that owns one match. Every packet written here is read back by a case in
    /// ProcesaPaquetes in the same field order, so a change to one side's Write sequence must be
    /// mirrored in the matching Read sequence.
    /// </summary>
    public class GamePlayFortress : GameScreen
    {
        #region members
        /// <summary>
        /// Match clock, starting at ten minutes. Draw subtracts the frame time while the state is
        /// playGame, clients overwrite it from host packets, and the host ends the match once it is
        /// at or below zero.
        /// </summary>
        private TimeSpan tiempo = TimeSpan.FromMinutes(10);
        private ContentManager _content = null;
        private Cue musicaJuego;
        /// <summary>
        /// Counts ProcesaLocalInput calls since the last position packet. A packet goes out when
        /// the count exceeds UpdatesFramesPosPlayersrMax, so with the limit at 6 a packet is sent
        /// on every seventh call.
        /// </summary>
        private int UpdateFramesPlayers = 0;
        public static int UpdatesFramesPosPlayersrMax = 6;
        /// <summary>
        /// HUD area inset by 5% on each side of the viewport. For 1280x720 it is X=64, Y=36,
        /// Width=1152, Height=648; the HUD panel is drawn at Height - 176 = 472.
        /// </summary>
        private Rectangle areasegura;  
        /// <summary>
        /// Score that ends the match: 20 in Deathmatch, 50 in any other match type.
        /// </summary>
        private float maximaPuntuacionPartida = 0.0f;
        /// <summary>
        /// Pixels of score bar per point, 190 / maximaPuntuacionPartida: 9.5 in Deathmatch and 3.8
        /// otherwise, so a bar is exactly 190 pixels wide at the winning score.
        /// </summary>
        private float divisionBarra = 0.0f;
        /// <summary>
        /// Seconds elapsed in the most recent Update, kept static so other classes can read it.
        /// </summary>
        public static float timeControl = 0f;
        /// <summary>
        /// Kill totals per team; a kill by a player with teamPlayer true adds to ScoreRedTeam,
        /// otherwise to ScoreBlueTeam. Clients receive these from the host as bytes.
        /// </summary>
        private float ScoreBlueTeam = 0.0f; 
        private float ScoreRedTeam = 0.0f;
        /// <summary>
        /// In Deathmatch, the highest kill count of any single player; it is raised only when a
        /// killer's own count passes it.
        /// </summary>
        private float ScoreAllToAll = 0.0f;    
        private RigidBodyRenderer renderTestFisica;
        /// <summary>
        /// Last value of tiempo.Seconds seen by the host in Draw; a change sets actualizarTiempo so
        /// the next position packet carries the clock.
        /// </summary>
        private int segundosGameAnterior = 0;
        /// <summary>
        /// Clock minutes and seconds read from the latest host update. Update declares a local
        /// named segundos that hides this field inside the countdown code.
        /// </summary>
        private int segundos = 0;      
        private int minutos = 0;        
        /// <summary>
        /// Host flag: when set, the next packet from ProcesaLocalInput appends minutes, seconds and
        /// scores, and the flag is cleared there.
        /// </summary>
        private bool actualizarTiempo = false;
        /// <summary>
        /// Countdown digit, from 10 down to 0. The host computes it in Update; clients receive it
        /// in timeAtras packets; Draw shows it.
        /// </summary>
        private int cuentaAtras = 0;
        /// <summary>
        /// True while the countdown is running. While it is false during Ready or CountDown, Draw
        /// shows the waiting message instead of a digit.
        /// </summary>
        public bool iniCountdown = false;
        private NetworkSession _networkSession;
        /// <summary>
        /// Static, like contentRepository and environment, so these are shared by every instance of
        /// this screen and released in UnloadContent.
        /// </summary>
        private static FrameBuffers frameBuffers;
        private SceneState sceneState;
        private SceneInterface sceneInterface;
        private SceneInterface sceneInterfaceAvatar;
        private static ContentRepository contentRepository;
        private static SceneEnvironment environment;
        private SystemPreferences preferences;

        /// <summary>
        /// One writer and one reader, reused for every packet this screen sends or receives.
        /// </summary>
        private PacketWriter packetWriter = new PacketWriter();
        private PacketReader packetReader = new PacketReader();

        /// <summary>
        /// Particle service taken from the game services in the constructor; Draw throws if it is
        /// missing.
        /// </summary>
        protected DigitalRune.Particles.IParticleSystemService ParticleSystemService { get; private set; }

        private ParticleSystem _particleSystem;
        private ParticleBatch _particleBatch;
        private ContentManager Content;
        private SpriteBatch _spriteBatch;
        private SpriteFont font;
        private Camera _camera;
        private CameraFirstPerson _cameraFirst;
        private CameraFree _cameraFree;
        private bool playerIsDamage;
        /// <summary>
        /// Vector from the impact point to the local player's position, set by the PlayerDamage
        /// case. Draw turns it into the rotation of the hit indicator.
        /// </summary>
        Vector3 posicionDisparoImpacto = Vector3.Zero;
        float alturaJugador = 1.68f;
        /// <summary>
        /// Camera eye height. LoadContent replaces it with the character controller height minus
        /// 0.25.
        /// </summary>
        float alturaOjos = 1.65f;
        private Simulation _simulation;
        /// <summary>
        /// Physics step started on a worker thread at the end of Update. Update and UnloadContent
        /// wait on it before they read or clear the simulation.
        /// </summary>
        private DigitalRune.Threading.Task simulationTask;

        private PlayerPc playerSingleMode;
        private PlayerXbox playerSingleXbox;
        RigidBody ColisionCastillo;
        Microsoft.Xna.Framework.Graphics.Model ColisionCastilloModel;
        RigidBody ColisionCastilloArmas;
        Microsoft.Xna.Framework.Graphics.Model ColisionCastilloModelArmas;

        Matrix skyboxWorld = Matrix.Identity;

        Model skybox;
        Texture2D miraPlayerPc;
        Texture2D miraFranco;
        Texture2D impactoAviso;
        Texture2D texturaDaño;
        /// <summary>
        /// Single-player respawn point, taken from the first entity of the "jugador" group.
        /// </summary>
        private Vector3 posicionReapareceJugador;
        NetworkStateManagement.MessageDisplayComponent messageComponent;
        NetworkStateManagement.IMessageDisplay messageDisplay;
        private NetworkStateManagement.ScreenManager _screenManager;

        /// <summary>
        /// Data of remote players, filled in LoadContent and NewPlayerOnGame and pruned one entry
        /// at a time by remueveJugadorFormaSegura.
        /// </summary>
        List<PlayerData> playerListRemote;
        /// <summary>
        /// Pause fade level between 0 and 1, moved by 1/32 per Update, so a full fade in or out
        /// takes 32 updates.
        /// </summary>
        float pauseAlpha;
        Texture2D fundido;
        /// <summary>
        /// Host flag set once spawn points have gone out to everyone, so iniciaSalidaJugadores runs
        /// only once per waiting phase.
        /// </summary>
        bool framesEspera = false;
        /// <summary>
        /// Whole seconds of game time used as the base for both the post-spawn wait and the
        /// countdown. Zero means no base has been taken yet, and the first Update sets it.
        /// </summary>
        int tiempoAjuste = 0;
        /// <summary>
        /// Last countdown digit the host broadcast, so each digit is sent only once.
        /// </summary>
        int tiempoPasado = 0;
        /// <summary>
        /// Set when every non-host player has reported Ready (PlayerState case) or when the host is
        /// alone. It lets the host start the countdown.
        /// </summary>
        bool allPlayersReady = false;
        bool mesanjeEsperadoPlayers = false;
        int framescuentaEspera = 50;
        /// <summary>
        /// Next team spawn slot, 0 to 7, in row 0 (blue) or row 1 (red) of zonaSalidaTeamDeatmatch;
        /// each wraps back to 0 after 7.
        /// </summary>
        int posicionEquipoAzul = 0;
        int posicionEquipoRojo = 0;
        /// <summary>
        /// Next Deathmatch spawn row, cycling from 0 to 5.
        /// </summary>
        int zonaSalida = 0;
        /// <summary>
        /// Jump-zone positions from the "Saltos" group, kept so NewPlayerOnGame can give the same
        /// zones to players who join later.
        /// </summary>
        DigitalRune.Mathematics.Algebra.Vector3F[] posicionesImpulsos = new DigitalRune.Mathematics.Algebra.Vector3F[4];
        private TimeSpan latency = default(TimeSpan);
     
        /// <summary>
        /// Spawn point most recently chosen by the host, written into salidaJugador and
        /// PlayerReaparece packets.
        /// </summary>
        Vector3 posicionSalida = Vector3.Zero;
        /// <summary>
        /// Static lava bodies; a contact between a player's body and either one kills that player.
        /// </summary>
        RigidBody planoLava;
        RigidBody planoLava2;
        Texture2D menuJuego;
        Texture2D barraProgreso;

        Texture2D iconoArmaGun;
        Texture2D iconoArmaPistola;
        Texture2D iconoArmaRifleB;
        Texture2D iconoArmaRifleC;
        Texture2D iconoArmaSniper;

        /// <summary>
        /// Ids collected while resolving one lethal explosion. They are sent in a single
        /// muertosGranada packet and then cleared.
        /// </summary>
        List<byte> playersDieGranada = new List<byte>();

        /// <summary>
        /// Data of the local gamer, refreshed on each network Update. Draw reads it for the weapon
        /// icon, ammo, grenades and personal score.
        /// </summary>
        PlayerData instancePlayerLocal = null;

        #endregion

        #region variables
        /// <summary>
        /// White 10 by 1 texture built in LoadContent. Draw rotates and tints it to form the four
        /// crosshair strokes.
        /// </summary>
        public Texture2D mira;
        GamePadState _oldGamePadState;
        GamePadState _newGamePadState;
        private float anguloDisparo;
        private float anguloJugador;
        /// <summary>
        /// Strength of the hit indicator. PlayerDamage sets it to 0.4 when the local player is hit,
        /// and Draw lowers it by 0.01 per call, so it lasts 40 draws.
        /// </summary>
        private float alfaDaño = 0;
        /// <summary>
        /// segundoActual detects when the countdown digit changes; scalaCuenta is the digit's text
        /// scale, reset to 80 for each new digit and shrunk in Draw.
        /// </summary>
        private int segundoActual = 0;
        private float scalaCuenta = 80f;
        /// <summary>
        /// Set when a host clock update arrives, so that Draw skips one subtraction and keeps the
        /// received value unchanged for that frame.
        /// </summary>
        private bool seActualizaTiempo = false;
        #endregion

        /// <summary>
        /// Prepares the scene, render settings and physics for the match. Nothing is loaded and no
        /// player is created here; LoadContent does that. A null session means single-player.
        /// </summary>
        public GamePlayFortress(NetworkStateManagement.ScreenManager _screenManager, NetworkSession netWorkSesion)
        {

            // Presence is set only for a signed-in player who is not a guest and has a non-empty
            // gamertag.
            if ((DataGame.signedJugador != null) && (DataGame.signedJugador.IsGuest == false) && (DataGame.NombreGamertagJugador != ""))
            {
                if (netWorkSesion != null)
                    DataGame.signedJugador.Presence.PresenceMode = GamerPresenceMode.Multiplayer;
                else
                    DataGame.signedJugador.Presence.PresenceMode = GamerPresenceMode.SinglePlayer;
            } 

            playerListRemote = new List<PlayerData>();

            sceneState = new SceneState();
            sceneInterface = new SceneInterface();
            // Forward renderer and coarse collision manager for the lighting scene.
            sceneInterface.CreateDefaultManagers(SynapseGaming.LightingSystem.Rendering.RenderingSystemType.Forward, SynapseGaming.LightingSystem.Core.CollisionSystemType.Coarse, false);

            // Small low-detail frame buffers. Ownership is handed to the scene's resource manager.
            frameBuffers = new FrameBuffers(128, 128, DetailPreference.Low, DetailPreference.Low);
            sceneInterface.ResourceManager.AssignOwnership(frameBuffers);
            // RenderSky clears depth and stencil and draws the sky before RenderManager.Render
            // runs, so the render manager must not clear the back buffer or it would erase the
            // sky.
            if (sceneInterface.RenderManager is BaseRenderManager)
            {
                (sceneInterface.RenderManager as BaseRenderManager).ClearBackBufferEnabled = false;
            }


            // Lowest-cost settings: low effect, shadow and post-processing detail, half shadow
            // quality, 4x anisotropy and linear texture sampling.
            preferences = new SystemPreferences();
            preferences.EffectDetail = DetailPreference.Low;
            preferences.MaxAnisotropy = 4;
            preferences.PostProcessingDetail = DetailPreference.Low;
            preferences.ShadowDetail = DetailPreference.Low;
            preferences.ShadowQuality = 0.5f;
            preferences.TextureSampling = SamplingPreference.Linear;

            sceneInterface.ApplyPreferences(preferences);


            // Multithreaded physics. Full contact sets are not rebuilt every frame, the collision
            // domain is synchronized with the simulation, constraints get 8 iterations without
            // randomized order, continuous collision detection is off, and bodies outside the
            // world are kept.
            _simulation = new Simulation();
            _simulation.CollisionDomain.EnableMultithreading = true;
            _simulation.Settings.EnableMultithreading = true;
            _simulation.CollisionDomain.CollisionDetection.FullContactSetPerFrame = false;
            _simulation.Settings.SynchronizeCollisionDomain = true;
            _simulation.Settings.Constraints.MinConstraintImpulse = 0.001f;
            _simulation.Settings.Constraints.NumberOfConstraintIterations = 8;
            _simulation.Settings.Constraints.RandomizeConstraints = false;
            _simulation.Settings.Motion.CcdEnabled = false;
            _simulation.Settings.Motion.RemoveBodiesOutsideWorld = false;
            // A body falls asleep after half a second at rest.
            _simulation.Settings.Sleeping.TimeThreshold = 0.5f;
            // The fixed time step and the allowed penetration are both cut to a fifth of their
            // previous values, so the same elapsed time is covered by more, smaller steps with
            // tighter contacts.
            _simulation.Settings.Timing.FixedTimeStep /= 5.0f;
            _simulation.Settings.Constraints.AllowedPenetration /= 5.0f;


            // Gravity and damping act on every body in the simulation.
            _simulation.ForceEffects.Add(new Gravity());
            _simulation.ForceEffects.Add(new Damping());

            // Get the collision filter of the collision detection. This allows
            // us to enable/disable collisions between collision groups.
            ICollisionFilter filter = _simulation.CollisionDomain.CollisionDetection.CollisionFilter;

            // Disable collision of body groups.
            filter.Set(1, 4, false);
            // Per the note in LoadContent, group 3 is the castle collision mesh and group 4 the
            // weapons collision mesh; a pair set to false produces no contacts between its two
            // groups.
            filter.Set(2, 4, false);
            filter.Set(3, 4, false);
            filter.Set(5, 3, false);
            filter.Set(5, 1, false);
            filter.Set(6, 1, false);
            filter.Set(6, 3, false);
            filter.Set(6, 2, false);
            // Group 7 is used by the rays in checkCoverage. Turning off 7 against 3 lets those
            // rays pass through the castle collision mesh, so only the other groups, such as group
            // 4, can block them.
            filter.Set(7, 3, false);
            filter.Set(8, 1, false);
            filter.Set(8, 2, false);
            filter.Set(8, 4, false);
            filter.Set(8, 5, false);
            filter.Set(8, 6, false);
           
            _networkSession = netWorkSesion;


            // Must be fetched before LoadContent, which adds the fire system to this service, and
            // before Draw, which throws if it is null.
            ParticleSystemService = _screenManager.Game.Services.GetService(typeof(DigitalRune.Particles.IParticleSystemService)) as DigitalRune.Particles.IParticleSystemService;

            // The message component is added to the game's components. messageDisplay is then
            // looked up in the game services and is used later for kill and death messages.
            messageComponent = new MessageDisplayComponent(_screenManager.Game);
            this._screenManager = _screenManager;
            this._screenManager.Game.Components.Add(messageComponent);

            messageDisplay = (IMessageDisplay)_screenManager.Game.Services.GetService(typeof(IMessageDisplay));

            // Deathmatch ends at 20; every other match type ends at 50.
            if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
            {
                maximaPuntuacionPartida = 20.0f;
            }
            else
            {
                maximaPuntuacionPartida = 50.0f;
            }

            divisionBarra = (190 / maximaPuntuacionPartida);

            zonaSalida = 0;
            // Values are rounded down. For an 800x600 viewport this gives X=40, Y=30, Width=720,
            // Height=540.
            areasegura = new Rectangle(
            (int)Math.Floor(_screenManager.GraphicsDevice.Viewport.X + (((float)_screenManager.GraphicsDevice.Viewport.Width) * 0.05f)),
            (int)Math.Floor(_screenManager.GraphicsDevice.Viewport.Y + (((float)_screenManager.GraphicsDevice.Viewport.Height) * 0.05f)),
            (int)Math.Floor(_screenManager.GraphicsDevice.Viewport.Width * 0.9f),
            (int)Math.Floor(_screenManager.GraphicsDevice.Viewport.Height * 0.9f));

        }
        /// <summary>
        /// Metoodo para remover al jugador de la lista en caso de desconexión lenta. Se llama desde el update en un
        /// momento donde no se actualizan todos los players. 
        /// </summary>
        public void remueveJugadorFormaSegura()
        {
           // Acts only during play. It finds the first pending id that matches a remote player,
           // removes the id from DataGame.identificadorPendiente and the player from
           // playerListRemote, unloads the player's content and returns. The early return stops
           // the foreach before it continues over the changed list, so at most one player leaves
           // per call and the rest leave on later frames. Update calls this right after the
           // physics step has finished, before any player is updated. Pending ids with no matching
           // player stay in the list.
           if( DataGame.gamePlay == GameState.playGame)
            {
                try
                {
                    if (DataGame.identificadorPendiente.Count > 0)
                    {

                        for (int i = 0; i < DataGame.identificadorPendiente.Count; i++)
                        {

                            foreach (PlayerData data in playerListRemote)
                            {
                                if (data.idLive == DataGame.identificadorPendiente[i])
                                {

                                    DataGame.identificadorPendiente.Remove(data.idLive);
                                    playerListRemote.Remove(data);
                                    data.jugador.UnLoadContent();
                                    data.jugador = null;
                                    return;
                                }
                            }
                        }
                    }
                }
                catch
                {
                   

                }
            }
        }
        public override void LoadContent()
        {
            // The content manager is created once and kept until UnloadContent sets it to null.
            if (Content == null)
            {
                Content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            if (_networkSession != null)
            {
                // Draining packets now happens before any PlayerXbox exists, so cases that need
                // data.jugador skip their work. NewPlayer packets still build their players
                // through NewPlayerOnGame.
                ProcesaPaquetes();
            }

            contentRepository = Content.Load<ContentRepository>("Content");
            _content = Content;

            _spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            font = Content.Load<SpriteFont>("Font");
            fundido = Content.Load<Texture2D>("blank");

            // Crosshair stroke: all ten pixels are set to white so Draw can tint them with
            // DataGame.colorMiraNormal.
            mira = new Texture2D(ScreenManager.GraphicsDevice, 10, 1, false, SurfaceFormat.Color);
            Color[] colores = new Color[10];
            mira.GetData(colores);
            for (int i = 0; i < colores.Length; i++)
            {
                colores[i] = Color.White;
            }
            mira.SetData(colores);


            // Fire particle system. It is positioned and registered below when the "Fuego" group
            // is found.
            _particleSystem = fuego.CreateFuego();
            _particleBatch = new ParticleBatch(ScreenManager.GraphicsDevice, Content, 2048);

            // The scene is submitted for rendering. Its entity groups are then scanned by name to
            // find the castle, fire, spawn and jump positions.
            SynapseGaming.LightingSystem.Rendering.Scene sceneAyuda = Content.Load<SynapseGaming.LightingSystem.Rendering.Scene>("Scenes/Scene");
            sceneInterface.Submit(sceneAyuda);
            environment = Content.Load<SceneEnvironment>("Environment/Environment");


            ColisionCastilloModel = Content.Load<Microsoft.Xna.Framework.Graphics.Model>("ModelsCollision/CastilloColisionAvatar");
            // Tag must hold a TriangleMeshShape for these casts; if it holds any other type, the
            // cast throws.
            DigitalRune.Geometry.Shapes.TriangleMeshShape triangleShape = (DigitalRune.Geometry.Shapes.TriangleMeshShape)ColisionCastilloModel.Tag;

            ColisionCastilloModelArmas = Content.Load<Microsoft.Xna.Framework.Graphics.Model>("ModelsCollision/CastilloColisionArmas");
            DigitalRune.Geometry.Shapes.TriangleMeshShape triangleShapeArmas = (DigitalRune.Geometry.Shapes.TriangleMeshShape)ColisionCastilloModelArmas.Tag;


            Microsoft.Xna.Framework.Vector3 posicionInicial = Vector3.Zero;

            // Stored volumes are scaled by 0.01, so a setting of 80 becomes 0.8.
            DataGame.fxVolumen.SetVolume(0.01f * DataGame.volumenSonido);
            DataGame.musicVolumen.SetVolume(0.01f * DataGame.volumenMusica);

            foreach (SynapseGaming.LightingSystem.Rendering.ISceneEntityGroup i in sceneAyuda.EntityGroups)
            {
                SceneEntityGroup item = (SceneEntityGroup)i;


                if (item.Name == "Castillo")
                {
                    // The castle position is lowered by 0.41. The castle body adds 0.41 back, but
                    // the weapons mesh uses the lowered value. For an entity at Y=10, the castle
                    // body sits at 10.0 and the weapons mesh at 9.59.
                    posicionInicial = new Microsoft.Xna.Framework.Vector3((item.Entities[0]).World.M41, (item.Entities[0]).World.M42 - 0.41f, (item.Entities[0]).World.M43);
                }
                if (item.Name == "Fuego")
                {
                    // The fire group requires the system created above; it is placed at the first
                    // entity's translation and added to the particle service that Draw iterates.
                    if (_particleSystem == null)
                    {
                        throw new ArgumentNullException("_particleSystem", "No se ha creado el objeto");
                    }
                    _particleSystem.Pose = new DigitalRune.Geometry.Pose(
                       new DigitalRune.Mathematics.Algebra.Vector3F(item.Entities[0].World.M41,
                      item.Entities[0].World.M42,
                      item.Entities[0].World.M43
                      ));
                    ParticleSystemService.ParticleSystems.Add(_particleSystem);
                }

                if (item.Name == "jugador")
                {
                    // Each spawn entity is written into two tables. The team table is filled for
                    // the first 16 entities: contadorSalida runs 0 to 7 and then moves
                    // contadorTeam on, giving rows [0,0..7] and [1,0..7]. After that, contadorTeam
                    // stays at 2 and contadorSalida is reset to 0 on every entity.
                    int zonaSalidaCambioAzul = 0;
                    int zonaSalidaCambioRojo = 0;
                    int contadorTeam = 0;
                    int contadorSalida = 0;
                    Microsoft.Xna.Framework.Vector3[] posicionesIniciales = new Microsoft.Xna.Framework.Vector3[item.Entities.Count];

                    for (int j = 0; j < item.Entities.Count; j++)
                    {
                        posicionesIniciales[j] = new Microsoft.Xna.Framework.Vector3((item.Entities[j]).World.M41,
                                                                                    (item.Entities[j]).World.M42,
                                                                                    (item.Entities[j]).World.M43);
                        if (contadorTeam < 2)
                        {
                            DataGame.zonaSalidaTeamDeatmatch[contadorTeam, contadorSalida] = new Microsoft.Xna.Framework.Vector3((item.Entities[j]).World.M41,
                                                                                     (item.Entities[j]).World.M42,
                                                                                     (item.Entities[j]).World.M43);
                        }
                        // The Deathmatch table takes only entities whose contadorSalida is below
                        // 4, moving to the next row after every four writes. Entities 0-3 fill row
                        // 0, entities 8-11 fill row 1, and entities 4-7 and 12-15 are skipped.
                        // From entity 16 on, contadorSalida is always 0, so every entity is
                        // written: 16-19 fill row 2, 20-23 row 3, and so on.
                        if (contadorSalida < 4)
                        {
                            DataGame.zonaSalidaDeatmatch[zonaSalidaCambioAzul, zonaSalidaCambioRojo] = new Microsoft.Xna.Framework.Vector3((item.Entities[j]).World.M41,
                                                                                    (item.Entities[j]).World.M42,
                                                                                    (item.Entities[j]).World.M43);
                            zonaSalidaCambioRojo++;
                            if (zonaSalidaCambioRojo > 3)
                            {
                                zonaSalidaCambioRojo = 0;
                                zonaSalidaCambioAzul++;

                            }
                        }

                        if (contadorTeam < 2)
                        {
                            contadorSalida++;
                            if (contadorSalida > 7)
                            {
                                contadorSalida = 0;
                                contadorTeam++;
                            }
                        }
                        else
                        {
                            contadorSalida = 0;
                        }

                    }
                    // Single-player respawn point: the first spawn entity.
                    posicionReapareceJugador = new Microsoft.Xna.Framework.Vector3((item.Entities[0]).World.M41, (item.Entities[0]).World.M42, (item.Entities[0]).World.M43);

                    if (_networkSession == null)
                    {
                        // Single-player: one local PlayerXbox, active at once, placed at the first
                        // spawn entity and sized by the signed-in avatar's height.
                        playerSingleXbox = new PlayerXbox(DataGame.typeWeaponPlayerLocalSecundaria, TypePlayer.Local, 0, ScreenManager.Game.Services, AvatarForTress.soundBank);
                        playerSingleXbox.playerActive = true;
                        playerSingleXbox.InicializeCharacter(_simulation, "Jugador Xbox", new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[0]).World.M41,
                                                                                    (item.Entities[0]).World.M42,
                                                                                    (item.Entities[0]).World.M43),
                                                                                    DataGame.avatarDescripcionJugador.Height, false);
                        playerSingleXbox.activaPlayer();
                    }
                    else
                    {
                        // Network: a PlayerXbox is built for each gamer whose Tag holds a
                        // PlayerData.
                        for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                        {
                            if (_networkSession.AllGamers[j].Tag != null)
                            {
                                PlayerData data = _networkSession.AllGamers[j].Tag as PlayerData;
                                if (_networkSession.AllGamers[j].IsLocal)
                                {
                                    data.jugador = new PlayerXbox(data._typeWeapon, TypePlayer.Local, data.idLive, ScreenManager.Game.Services, AvatarForTress.soundBank);
                                    // Late joiner: the match is already running, so the local
                                    // player starts at the spawn the host assigned earlier
                                    // (salidaDadaHost) and is active with its capsule on.
                                    // Otherwise it waits, inactive, at the first spawn entity.
                                    if ((DataGame.gamePlay == GameState.playGame) || (DataGame.gamePlay == GameState.CountDown))
                                    {
                                        data.jugador.InicializeCharacter(_simulation, _networkSession.AllGamers[j].Gamertag, DigitalRune.Mathematics.Algebra.Vector3F.FromXna(data.salidaDadaHost), data.avatarDescription.Height, data.teamPlayer);
                                        data.jugador.activaPlayer();
                                        data.jugador.colisionCapsulaActiva(data.jugador.TypePlayerInGame);
                                    }
                                    else
                                    {
                                        data.jugador.playerActive = false;
                                        data.jugador.InicializeCharacter(_simulation, _networkSession.AllGamers[j].Gamertag, new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[0]).World.M41,
                                                                                   (item.Entities[0]).World.M42,
                                                                                   (item.Entities[0]).World.M43), data.avatarDescription.Height, data.teamPlayer);
                                    }
                                }
                                else
                                {
                                    // Remote players are listed for removal handling. Without an
                                    // avatar description they get the default height of 1.68.
                                    data.jugador = new PlayerXbox(data._typeWeapon, TypePlayer.Remote, data.idLive, ScreenManager.Game.Services, AvatarForTress.soundBank);
                                    data.jugador.playerActive = false;
                                    playerListRemote.Add(data);
                                    if (data.avatarDescription != null)
                                    {
                                        data.jugador.InicializeCharacter(_simulation, _networkSession.AllGamers[j].Gamertag, data.avatarDescription, new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[0]).World.M41,
                                                                                   (item.Entities[0]).World.M42,
                                                                                   (item.Entities[0]).World.M43), data.avatarDescription.Height, data.teamPlayer);
                                        data.jugador.activaPlayer();
                                        data.jugador.colisionCapsulaActiva(data.jugador.TypePlayerInGame);
                                    }
                                    else
                                    {
                                        data.jugador.InicializeCharacter(_simulation, _networkSession.AllGamers[j].Gamertag, data.avatarDescription, new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[0]).World.M41,
                                                                               (item.Entities[0]).World.M42,
                                                                               (item.Entities[0]).World.M43), 1.68f, data.teamPlayer);
                                    }
                                    // Remote players are activated only if the match is running or
                                    // counting down; otherwise they stay inactive until a
                                    // PlayerState or timeAtras packet activates them.
                                    if ((DataGame.gamePlay == GameState.playGame) || (DataGame.gamePlay == GameState.CountDown))
                                    {
                                        data.jugador.activaPlayer();
                                        data.jugador.colisionCapsulaActiva(data.jugador.TypePlayerInGame);
                                    }
                                    else data.jugador.desactivaPlayer();
                                }
                            }
                        }
                    }

                }

                // The four jump zones are the first four entities of this group. Zones are
                // attached only to players that already exist, so this relies on the "jugador"
                // group having been processed earlier in the scan.
                if (item.Name == "Saltos")
                {
                    if (_networkSession == null)
                    {
                        if (playerSingleXbox != null)
                        {
                            playerSingleXbox._zonasImpulso = new ZonasImpulso(_simulation,
                                new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[0]).World.Translation.X, (item.Entities[0]).World.Translation.Y, (item.Entities[0]).World.Translation.Z),
                                new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[1]).World.Translation.X, (item.Entities[1]).World.Translation.Y, (item.Entities[1]).World.Translation.Z),
                                new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[2]).World.Translation.X, (item.Entities[2]).World.Translation.Y, (item.Entities[2]).World.Translation.Z),
                                new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[3]).World.Translation.X, (item.Entities[3]).World.Translation.Y, (item.Entities[3]).World.Translation.Z));
                        }
                    }
                    else
                    {
                        // Positions are also kept in posicionesImpulsos for players created later
                        // in NewPlayerOnGame.
                        posicionesImpulsos[0] = new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[0]).World.Translation.X, (item.Entities[0]).World.Translation.Y, (item.Entities[0]).World.Translation.Z);
                        posicionesImpulsos[1] = new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[1]).World.Translation.X, (item.Entities[1]).World.Translation.Y, (item.Entities[1]).World.Translation.Z);
                        posicionesImpulsos[2] = new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[2]).World.Translation.X, (item.Entities[2]).World.Translation.Y, (item.Entities[2]).World.Translation.Z);
                        posicionesImpulsos[3] = new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[3]).World.Translation.X, (item.Entities[3]).World.Translation.Y, (item.Entities[3]).World.Translation.Z);

                        for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                        {
                            if (_networkSession.AllGamers[j].Tag != null)
                            {
                                PlayerData data = _networkSession.AllGamers[j].Tag as PlayerData;
                                if (data.jugador != null)
                                {
                                    data.jugador._zonasImpulso = new ZonasImpulso(_simulation,
                                        new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[0]).World.Translation.X, (item.Entities[0]).World.Translation.Y, (item.Entities[0]).World.Translation.Z),
                                        new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[1]).World.Translation.X, (item.Entities[1]).World.Translation.Y, (item.Entities[1]).World.Translation.Z),
                                        new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[2]).World.Translation.X, (item.Entities[2]).World.Translation.Y, (item.Entities[2]).World.Translation.Z),
                                        new DigitalRune.Mathematics.Algebra.Vector3F((item.Entities[3]).World.Translation.X, (item.Entities[3]).World.Translation.Y, (item.Entities[3]).World.Translation.Z));
                                }
                            }
                        }
                    }

                }

            }
            if (_networkSession == null)
            {
                // The eye sits 0.25 below the top of the character controller: for a controller
                // height of 1.8, the eye is at 1.55.
                alturaOjos = playerSingleXbox.GetCharacter.CharacterController.Height - .25f;
                _cameraFirst = new CameraFirstPerson(ScreenManager.GraphicsDevice, environment.VisibleDistance, playerSingleXbox.GetCharacterOrientation, playerSingleXbox.GetCharacterPosition, alturaOjos);
                _cameraFree = new CameraFree(ScreenManager.GraphicsDevice);
                _cameraFree.PoseChildren = _cameraFirst.Pose;
            }
            else
            {
                // The camera follows the local gamer; with more than one local gamer, the last one
                // in the list wins.
                for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                {
                    if (_networkSession.AllGamers[j].IsLocal)
                    {
                        PlayerData data = _networkSession.AllGamers[j].Tag as PlayerData;
                        alturaOjos = data.jugador.GetCharacter.CharacterController.Height - .25f;
                        _cameraFirst = new CameraFirstPerson(ScreenManager.GraphicsDevice, environment.VisibleDistance, data.jugador.GetCharacterOrientation, data.jugador.GetCharacterPosition, alturaOjos);
                        _cameraFree = new CameraFree(ScreenManager.GraphicsDevice);
                        _cameraFree.PoseChildren = _cameraFirst.Pose;
                    }
                }
            }

            // First-person is the active camera; the free camera only mirrors its pose.
            _camera = _cameraFirst;

            // Castle collision mesh, static, at the castle entity's own height. UserData and Name
            // are strings other code can use to identify the body.
            ColisionCastillo = new RigidBody(triangleShape)  
            {
                MotionType = MotionType.Static,
                Pose = new DigitalRune.Geometry.Pose(new DigitalRune.Mathematics.Algebra.Vector3F(posicionInicial.X, posicionInicial.Y + .41f, posicionInicial.Z)),
                Name = "ColisionMundoAvatar",
                UserData = "mundo",
            };

            // Friction of 1 is given to the weapons mesh only.
            DigitalRune.Physics.Materials.UniformMaterial material = new DigitalRune.Physics.Materials.UniformMaterial();
            material.DynamicFriction = 1.0f;
            material.StaticFriction = 1.0f;
            DigitalRune.Physics.Materials.CompositeMaterial materialColisionCastillo = new DigitalRune.Physics.Materials.CompositeMaterial();
            materialColisionCastillo.Materials.Add(material);

            ColisionCastilloArmas = new RigidBody(triangleShapeArmas, null, material)
            {
                MotionType = MotionType.Static,
                Pose = new DigitalRune.Geometry.Pose(new DigitalRune.Mathematics.Algebra.Vector3F(posicionInicial.X, posicionInicial.Y, posicionInicial.Z)),
                Name = "ColisionMundoArmas",
                UserData = "MundoArmas2",
            };

            // Group numbers drive the collision filter set up in the constructor.
            ColisionCastillo.CollisionObject.CollisionGroup = 3;
            ColisionCastilloArmas.CollisionObject.CollisionGroup = 4;
            _simulation.RigidBodies.Add(ColisionCastillo);
            _simulation.RigidBodies.Add(ColisionCastilloArmas);
            //3 = castillo, 4 = armas

            DigitalRune.Geometry.Shapes.Shape plane = new DigitalRune.Geometry.Shapes.PlaneShape();
            // An infinite plane placed low under the level; any contact with it counts as falling
            // into lava.
            planoLava = new RigidBody(plane)
            {
                MotionType = MotionType.Static,
                Pose = new DigitalRune.Geometry.Pose(new DigitalRune.Mathematics.Algebra.Vector3F(45.38f, -32.76f, -103.28f)),
                Name = "Lava",
                UserData = "PlanoLava",
            };

            // A thin 21 x 0.01 x 9 box forming a second lava area.
            DigitalRune.Geometry.Shapes.Shape plane2 = new DigitalRune.Geometry.Shapes.BoxShape(21, 0.01f, 9);
            planoLava2 = new RigidBody(plane2)
            {
                MotionType = MotionType.Static,
                Pose = new DigitalRune.Geometry.Pose(new DigitalRune.Mathematics.Algebra.Vector3F(39.3f, -27.1f, -55.48f)),
                Name = "Lava",
                UserData = "PlanoLava",
            };

            _simulation.RigidBodies.Add(planoLava);
            _simulation.RigidBodies.Add(planoLava2);
            skybox = Content.Load<Microsoft.Xna.Framework.Graphics.Model>("Models/skyBox/skyBox");
            // Moves the sky model back 5 units, turns it -90 degrees about X so it stands upright,
            // then rotates it about Y. RenderSky uses this as the world matrix.
            skyboxWorld = Matrix.CreateTranslation(new Vector3(0, 0, -5)) * Matrix.CreateRotationX(-(float)Math.PI / 2) * Matrix.CreateRotationY(-2.670354f);

            if (_networkSession == null)
            {
                // Player content needs sceneInterface and must load before animations.
                playerSingleXbox.LoadContent(Content, sceneInterface, ScreenManager.Game.Services);
            }
            else
            {
                for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                {
                    PlayerData data = _networkSession.AllGamers[j].Tag as PlayerData;
                    if (data != null && data.jugador != null)
                    {
                        data.jugador.LoadContent(Content, sceneInterface, ScreenManager.Game.Services);
                    }
                }
            }

            miraFranco = Content.Load<Texture2D>("textures/MiraFranco");
            miraPlayerPc = Content.Load<Texture2D>("textures/mira");
            impactoAviso = Content.Load<Texture2D>("textures/LocalizarImpacto");
            texturaDaño = Content.Load<Texture2D>("Blank");
            if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
            {
                menuJuego = Content.Load<Texture2D>("Menus/menuJuego");
            }
            else
            {
                menuJuego = Content.Load<Texture2D>("Menus/menuJuego");
            }
            barraProgreso = Content.Load<Texture2D>("Menus/BarraBlanca01");

            iconoArmaGun = Content.Load<Texture2D>("Menus/IconoArmaGun");
            iconoArmaPistola = Content.Load<Texture2D>("Menus/IconoArmaPistola");
            iconoArmaRifleB = Content.Load<Texture2D>("Menus/IconoArmaRifleB");
            iconoArmaRifleC = Content.Load<Texture2D>("Menus/IconoArmaRifleC");
            iconoArmaSniper = Content.Load<Texture2D>("Menus/IconoArmaSniper");

            if (_networkSession == null)
            {
                playerSingleXbox.LoadAnimaciones(Content);

            }
            else
            {
                for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                {
                    PlayerData data = _networkSession.AllGamers[j].Tag as PlayerData;
                    if (data != null && data.jugador != null)
                    {
                        data.jugador.LoadAnimaciones(Content);
                    }
                }
            }
            // Reporting the loading state is the last network step, so the host hears about a
            // player only once that player's content is ready.
            if (_networkSession != null)
            {
                // Match not yet running: each local gamer announces EndLoading. The host waits
                // until every player reports it before sending spawn points (Update,
                // iniciaSalidaJugadores).
                if ((DataGame.gamePlay != GameState.playGame) && (DataGame.gamePlay != GameState.CountDown))
                {
                    for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                    {
                        if (_networkSession.AllGamers[j].Tag != null)
                        {
                            PlayerData data = _networkSession.AllGamers[j].Tag as PlayerData;
                            if (_networkSession.AllGamers[j].IsLocal && data != null)
                            {
                                data.playerStateLive = GameState.EndLoading;
                                packetWriter.Write((byte)PacketTypes.PlayerState);
                                packetWriter.Write(data.idLive);
                                packetWriter.Write((byte)data.playerStateLive);
                                _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);
                            }

                        }
                    }
                    // Ready starts the host's waiting logic in Update.
                    DataGame.gamePlay = GameState.Ready;
                }
                else
                {
                    // Match already running or counting down when this screen loads.
                    for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                    {
                        if (_networkSession.AllGamers[j].Tag != null)
                        {
                            PlayerData data = _networkSession.AllGamers[j].Tag as PlayerData;
                            if (_networkSession.AllGamers[j].IsLocal)
                            {
                                if (data != null)
                                {
                                    // A player loaded during the countdown reports Ready, as
                                    // players in the normal start flow do after their spawn.
                                    if (data.playerStateLive == GameState.CountDown)
                                    {
                                        data.playerStateLive = GameState.Ready;
                                        packetWriter.Write((byte)PacketTypes.PlayerState);
                                        packetWriter.Write(data.idLive);
                                        packetWriter.Write((byte)GameState.Ready);
                                        _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                    }
                                    else
                                    {
                                        // A player joining a running match reports PlayerJoinReady
                                        // with its host-assigned spawn, so the others place and
                                        // activate it.
                                        data.playerStateLive = GameState.playGame;
                                        packetWriter.Write((byte)PacketTypes.PlayerJoinReady);
                                        packetWriter.Write(data.idLive);
                                        packetWriter.Write(data.salidaDadaHost);
                                        _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);

                                    }
                                }
                            }
                            else
                            {
                                // Remote players already in play who are not on their primary
                                // weapon have their weapon swapped so that the local copy matches.
                                if ((data.playerStateLive == GameState.playGame) && data.armaPrimaria == false)
                                {
                                    if (data.jugador != null) data.jugador.IntercambiaArmaJugador();
                                }
                            }

                        }
                    }

                }

            }
            else
            {
                // Single-player starts playing at once.
                DataGame.gamePlay = GameState.playGame;
            }

            // Music starts last and is stopped and disposed of in UnloadContent.
            musicaJuego = AvatarForTress.soundBank.GetCue("musicWorld1");
            musicaJuego.Play();
        }

        public override void UnloadContent()
        {
            // Tears down the match. Afterwards, the shared DataGame state goes either to the menus
            // or, when the state is ExitGame, to a new lobby screen that keeps the same session.
            musicaJuego.Stop(AudioStopOptions.Immediate);
            musicaJuego.Dispose();
            musicaJuego = null;

            // Pause and score-screen flags are global, so they are cleared here so the next screen
            // does not inherit them.
            DataGame.gameInPaused = false;
            DataGame.inMenuPause = false;
            DataGame.bloqueaScore = false;
            DataGame.pantallaScoreActiva = false;
            if (playerSingleMode != null)
            {
                playerSingleMode.UnLoadContent();
                playerSingleMode = null;
            }
            if (playerSingleXbox != null)
            {
                playerSingleXbox.UnLoadContent();
                playerSingleXbox = null;
            }

            packetWriter = null;
            packetReader = null;
            _spriteBatch = null;
            _camera = null;
            _cameraFirst = null;
            _cameraFree = null;
            _particleSystem = null;
            _particleBatch = null;
            // The particle service outlives this screen, so its systems are removed here.
            ParticleSystemService.ParticleSystems.Clear();
            // The last physics step may still be running on a worker thread, so it must finish
            // before the bodies are cleared and the simulation dropped.
            simulationTask.Wait();
            _simulation.RigidBodies.Clear();
            DigitalRune.ResourcePool.ClearAll();
            _simulation = null;

            skybox = null;

            // The static content repository, scene and environment are released with this screen.
            contentRepository.Clear();
            contentRepository.Dispose();
            sceneInterface.Clear(); sceneInterface.Unload(); sceneInterface = null;
            environment.Dispose(); environment = null;
            Content.Unload();
            Content = null;

            base.UnloadContent();

            // Any state except ExitGame returns to the menus and drops the session reference.
            // ExitGame sends the player back to the lobby with the same session instead.
            if (DataGame.gamePlay != GameState.ExitGame)
            {
                DataGame.gamePlay = GameState.Menus;
                this._screenManager.Game.Components.Remove(messageComponent);
                messageComponent.clearService(this._screenManager.Game);
                messageComponent = null;
                if (_networkSession != null)
                {
                    _networkSession = null;
                }
                GC.Collect();
            }
            else
            {
                DataGame.gamePlay = GameState.Lobby;
                this._screenManager.Game.Components.Remove(messageComponent);
                messageComponent.clearService(this._screenManager.Game);
                GC.Collect();
                ScreenManager.AddScreen(new LobbyScreen(_networkSession), DataGame.playerIndex);
            }

        }

        /// <summary>
        /// Host only: chooses a spawn point for every player who has a PlayerXbox and sends it in a
        /// salidaJugador packet. Called once from Update when every player has reported EndLoading.
        /// The team slot counters are reset here; zonaSalida carries on from its previous value.
        /// </summary>
        public void iniciaSalidaJugadores()
        {
            posicionEquipoAzul = 0;
            posicionEquipoRojo = 0;
            if (_networkSession.IsHost && (_networkSession.AllGamers.Count > 0))
            {
                LocalNetworkGamer hostGamer = _networkSession.Host as LocalNetworkGamer;

                for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                {
                    NetworkGamer gamer = _networkSession.AllGamers[j];
                    PlayerData data = gamer.Tag as PlayerData;
                    if (data != null && data.jugador != null)
                    {
                        // Deathmatch uses row zonaSalida, which cycles 0 to 5, and a random column
                        // from 0 to 2 (the upper bound of Next is exclusive). Team matches
                        // overwrite this with the next slot of the player's team row: red for
                        // teamPlayer true, blue otherwise.
                        posicionSalida = DataGame.zonaSalidaDeatmatch[zonaSalida, DataGame.Srandom.Next(0, 3)];
                        if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                        {
                            zonaSalida++;
                            if (zonaSalida > 5) zonaSalida = 0;
                        }
                        else
                        {
                            if (data.teamPlayer)
                            {
                                posicionSalida = DataGame.zonaSalidaTeamDeatmatch[1, posicionEquipoRojo];
                                posicionEquipoRojo++;
                                if (posicionEquipoRojo > 7) posicionEquipoRojo = 0;
                            }
                            else
                            {
                                posicionSalida = DataGame.zonaSalidaTeamDeatmatch[0, posicionEquipoAzul];
                                posicionEquipoAzul++;
                                if (posicionEquipoAzul > 7) posicionEquipoAzul = 0;
                            }
                        }
                        // Layout read by the salidaJugador case: type byte, player id, spawn
                        // position, then the host's current gamePlay state as a byte.
                        packetWriter.Write((byte)PacketTypes.salidaJugador);
                        packetWriter.Write(data.idLive);
                        packetWriter.Write(posicionSalida);
                        packetWriter.Write((byte)DataGame.gamePlay);
                        hostGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                    }
                }
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // coveredByOtherScreen is passed as false so the base class keeps this screen running
            // under the pause menu. The real value only drives pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            timeControl = elapsedTime;
            TimeSpan elapsedTimeSpan = gameTime.ElapsedGameTime;
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // Once the fade has fully cleared, the menu-pause flag is released.
            if (pauseAlpha == 0) DataGame.inMenuPause = false;

            // Wait for the step started at the end of the previous Update before reading contacts
            // or moving bodies.
            simulationTask.Wait();
            remueveJugadorFormaSegura();
         
            // This condition is always true, so the block runs every frame whether or not the
            // screen is active.
            if (IsActive || !IsActive)
            {
                // The first Update takes the base time for the host's wait and countdown.
                if (tiempoAjuste == 0) tiempoAjuste = (int)gameTime.TotalGameTime.TotalSeconds;
                AvatarForTress.engine.Update();
                _oldGamePadState = _newGamePadState;
                // Get some input.
                _newGamePadState = GamePad.GetState(PlayerIndex.One);

                if (_networkSession == null)
                {
                    if (playerSingleXbox != null)
                    {// Update camera
                        if (playerSingleXbox.IsDie == false)
                        {
                            // A living player gets the full camera update, driven by movement
                            // speed and floor contact. After that, the lava planes are checked for
                            // contact with the player's body; GetContacts returns null when the
                            // pair has no contact set.
                            _camera.Update(gameTime, elapsedTime, playerSingleXbox.GetCharacterPosition, playerSingleXbox.GetCharacterOrientation, playerSingleXbox.GetCharacter.GetOrientacion, playerSingleXbox._velocityFactor, playerSingleXbox.isMovent, playerSingleXbox.IsFloor);
                            CollisionObject playerBody = playerSingleXbox.GetCharacter.CharacterController.Body.CollisionObject;
                            ContactSet contac = _simulation.CollisionDomain.GetContacts(playerBody, planoLava.CollisionObject);
                            if (contac != null)
                            {
                                playerSingleXbox.IsDie = true;
                            }
                            ContactSet contac2 = _simulation.CollisionDomain.GetContacts(playerBody, planoLava2.CollisionObject);
                            if (contac2 != null)
                            {
                                playerSingleXbox.IsDie = true;
                            }
                        }
                        else _camera.Update(elapsedTime, playerSingleXbox.GetCharacterPosition, playerSingleXbox.GetCharacterOrientation, playerSingleXbox.matrixHeadAvatar);
                    }
                    else _camera.Update(gameTime, elapsedTime, playerSingleXbox.GetCharacterPosition, playerSingleXbox.GetCharacterOrientation, playerSingleXbox.GetCharacter.GetOrientacion, playerSingleXbox._velocityFactor, playerSingleXbox.isMovent, playerSingleXbox.IsFloor);
                }
                else
                {
                    for (int i = 0; i < _networkSession.AllGamers.Count; i++)
                    {
                        if (_networkSession.AllGamers[i].IsLocal)
                        {
                            PlayerData data = _networkSession.AllGamers[i].Tag as PlayerData;

                            // A dead player's camera follows the avatar's head matrix instead of
                            // the character controller.
                            if (!data.jugador.IsDie) _camera.Update(gameTime, elapsedTime, data.jugador.GetCharacterPosition, data.jugador.GetCharacterOrientation, data.jugador.GetCharacter.GetOrientacion, data.jugador._velocityFactor, data.jugador.isMovent, data.jugador.IsFloor);
                            else _camera.Update(elapsedTime, data.jugador.GetCharacterPosition, data.jugador.GetCharacterOrientation, data.jugador.matrixHeadAvatar);
                        }
                    }
                }

                if (_networkSession == null)
                {
                    ProcesaLocalInput(gameTime);

                    // The player update uses the first-person camera pose and its forward
                    // direction (-Z in camera space) for aiming.
                    playerSingleXbox.Update(_simulation, gameTime, elapsedTime, _cameraFirst.Pose.ToXna(), _cameraFirst.Pose.Position, _cameraFirst.Pose.ToWorldDirection(-Vector3F.UnitZ));
                    CollisionObject playerBody = playerSingleXbox.GetCharacter.CharacterController.Body.CollisionObject;
                    ContactSet contac = _simulation.CollisionDomain.GetContacts(playerBody, planoLava.CollisionObject);
                    if (contac != null)
                    {
                        playerSingleXbox.IsDie = true;
                    }
                    ContactSet contac2 = _simulation.CollisionDomain.GetContacts(playerBody, planoLava2.CollisionObject);
                    if (contac2 != null)
                    {
                        playerSingleXbox.IsDie = true;
                    }
                    // Respawn happens here once the player flags IsReaparece, always at the
                    // single-player respawn point.
                    if (playerSingleXbox.IsReaparece)
                    {
                        playerSingleXbox.IsReaparece = false;
                        playerSingleXbox.IsDie = false;
                        playerSingleXbox.reapareceJugador(DigitalRune.Mathematics.Algebra.Vector3F.FromXna(posicionReapareceJugador));
                    }
                }
                else
                {
                    // Host start-up sequence during Ready and CountDown. It waits for every player
                    // to report EndLoading, sends spawns, waits for all Ready reports plus more
                    // than three seconds, then runs a ten-second countdown before broadcasting
                    // playGame.
                    if (DataGame.gamePlay == GameState.Ready || DataGame.gamePlay == GameState.CountDown)
                    {
                        if (_networkSession.IsHost)
                        {
                            // A host alone in the session skips the waiting and starts the
                            // countdown at once.
                            if (_networkSession.AllGamers.Count < 2)
                            {
                                allPlayersReady = true;
                                iniCountdown = true;
                                DataGame.gamePlay = GameState.CountDown;
                            }
                            if (!iniCountdown)
                            {
                                mesanjeEsperadoPlayers = true;
                                if (!framesEspera)
                                {
                                    // All players must have reported EndLoading from their
                                    // LoadContent; gamers whose Tag holds no PlayerData are
                                    // ignored.
                                    bool todosListos = true;
                                    foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                    {
                                        PlayerData data = player1.Tag as PlayerData;
                                        if (data != null && data.playerStateLive != GameState.EndLoading)
                                        {
                                            todosListos = false;
                                        }
                                    }
                                    if (todosListos)
                                    {
                                        iniciaSalidaJugadores(); framesEspera = true;
                                    }
                                }
                                else
                                {
                                    if (allPlayersReady)
                                    {
                                        // Compares whole seconds against the base, so with
                                        // tiempoAjuste = 20 the countdown starts at second 24. Its
                                        // base is then moved to that moment.
                                        if ((int)(gameTime.TotalGameTime.TotalSeconds) - tiempoAjuste > 3)
                                        {
                                            iniCountdown = true;
                                            DataGame.gamePlay = GameState.CountDown;
                                            cuentaAtras = 10;
                                            tiempoAjuste = (int)gameTime.TotalGameTime.TotalSeconds;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                mesanjeEsperadoPlayers = false;
                                // Seconds since the countdown base, modulo 11, so cuentaAtras goes
                                // from 10 down to 0. With a base of 100 and a current time of 104,
                                // it shows 6.
                                int segundos = ((int)(gameTime.TotalGameTime.TotalSeconds) - tiempoAjuste) % 11;
                                cuentaAtras = 10 - segundos;
                                // Each new digit above zero is broadcast once in a timeAtras
                                // packet.
                                if (tiempoPasado != cuentaAtras && cuentaAtras > 0)
                                {
                                    tiempoPasado = cuentaAtras;
                                    packetWriter.Write((byte)PacketTypes.timeAtras);
                                    packetWriter.Write((byte)cuentaAtras);
                                    LocalNetworkGamer hostGamer = _networkSession.Host as LocalNetworkGamer;
                                    hostGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                }
                                // At zero, the host switches to playGame and broadcasts that
                                // state. Clients adopt it in the gamePlay case.
                                if (cuentaAtras < 1)
                                {
                                    framesEspera = true;
                                    iniCountdown = false;
                                    DataGame.gamePlay = GameState.playGame;
                                    packetWriter.Write((byte)PacketTypes.gamePlay);
                                    packetWriter.Write((byte)DataGame.gamePlay);
                                    LocalNetworkGamer hostGamer = _networkSession.Host as LocalNetworkGamer;
                                    hostGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                }
                            }
                        }
                    }
                    // Packets are processed before local input, so the state they set applies to
                    // this frame's input.
                    ProcesaPaquetes();
                    ProcesaLocalInput(gameTime);

                    if (DataGame.gamePlay == GameState.playGame && _networkSession.IsHost)
                    {
                        LocalNetworkGamer hostGamer = _networkSession.Host as LocalNetworkGamer;
                        // Host only: the match ends when a team or a single player reaches the
                        // target score, or when the clock has run out.
                        if (ScoreBlueTeam >= maximaPuntuacionPartida || ScoreRedTeam >= maximaPuntuacionPartida || ScoreAllToAll >= maximaPuntuacionPartida || tiempo <= TimeSpan.Zero)
                        {

                            // A score screen the player opened by hand is closed first.
                            // bloqueaScore stops it from being closed twice.
                            if (DataGame.pantallaScoreActiva && !DataGame.bloqueaScore && DataGame.gamePlay == GameState.playGame)
                            {
                                GameScreen[] screen = ScreenManager.GetScreens();

                                for (int j = 0; j < screen.Length; j++)
                                {
                                    if (screen[j] is ScoreGamePlay)
                                    {
                                        ScreenManager.RemoveScreen(screen[j]);

                                        DataGame.pantallaScoreActiva = false;
                                        DataGame.bloqueaScore = true;
                                        break;
                                    }
                                }
                            }
                            // EndGame is broadcast, and set locally, so HandleInput opens the
                            // final score screen on the next call.
                            if (DataGame.gamePlay == GameState.playGame && _networkSession.IsHost)
                            {
                                packetWriter.Write((byte)PacketTypes.gamePlay);
                                packetWriter.Write((byte)GameState.EndGame);
                                hostGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                DataGame.gamePlay = GameState.EndGame;
                            }
                        }

                        // Host-run respawn timers: for each dead but active player, the timer
                        // counts down by the frame time. Once it is below zero, a spawn point is
                        // chosen the same way as in iniciaSalidaJugadores and sent in a
                        // PlayerReaparece packet.
                        for (int j = 0; j < _networkSession.AllGamers.Count; j++)
                        {
                            NetworkGamer gamer = _networkSession.AllGamers[j];
                            PlayerData data = gamer.Tag as PlayerData;

                            if (data != null && data.jugador != null && data.jugador.IsReaparece && data.jugador.playerActive)
                            {
                                data.jugador.timeReaparece -= elapsedTime;
                                if (data.jugador.timeReaparece < 0.0f && data.jugador.playerActive)
                                {
                                    if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                    {
                                        posicionSalida = DataGame.zonaSalidaDeatmatch[zonaSalida, DataGame.Srandom.Next(0, 3)];
                                        zonaSalida++;
                                        if (zonaSalida > 5) zonaSalida = 0;
                                    }
                                    else
                                    {
                                        if (data.teamPlayer)
                                        {
                                            posicionSalida = DataGame.zonaSalidaTeamDeatmatch[1, posicionEquipoRojo];
                                            posicionEquipoRojo++;
                                            if (posicionEquipoRojo> 7) posicionEquipoRojo = 0;
                                        }
                                        else
                                        {
                                            posicionSalida = DataGame.zonaSalidaTeamDeatmatch[0, posicionEquipoAzul];
                                            posicionEquipoAzul++;
                                            if (posicionEquipoAzul > 7) posicionEquipoAzul = 0;
                                        }
                                    }
                                    packetWriter.Write((byte)PacketTypes.PlayerReaparece);
                                    packetWriter.Write(data.idLive);
                                    packetWriter.Write(posicionSalida);
                                    hostGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                }
                            }
                        }
                    }

                    // Every gamer's player is updated here, including remote copies driven by
                    // received input. The local gamer's data is kept for the HUD.
                    foreach (NetworkGamer player1 in _networkSession.AllGamers)
                    {
                        PlayerData data = player1.Tag as PlayerData;
                        if(player1.IsLocal)
                        {
                            instancePlayerLocal = data;
                        }
                        if (data != null && data.jugador != null && data.jugador.playerActive)
                        {
                            data.jugador.Update(_simulation, gameTime, elapsedTime, _cameraFirst.Pose.ToXna(), _cameraFirst.Pose.Position, _cameraFirst.Pose.ToWorldDirection(-Vector3F.UnitZ));

                            if (DataGame.gamePlay == GameState.playGame)
                            {
                                // When DataGame.rigidContac is this player's body, its gamertag is
                                // shown above it: the label point is the center of the body's
                                // bounding box, raised by 1.
                                if (DataGame.rigidContac != null)
                                {
                                    if (data.jugador.GetCharacter.CharacterController.Body == DataGame.rigidContac)
                                    {
                                        DataGame.namePlayerContac = player1.Gamertag;
                                        DigitalRune.Geometry.Shapes.Aabb ObjetoMira = data.jugador.GetCharacter.CharacterController.Body.Aabb;


                                        DataGame.positionCharacterText = ObjetoMira.Center.ToXna();
                                        DataGame.heightPlayer = data.jugador.GetCharacter.CharacterController.Height;
                                        DataGame.positionCharacterText.Y += 1f;
                                    }
                                }
                                else
                                {
                                    DataGame.namePlayerContac = "";
                                    DataGame.positionCharacterText = Vector3.Zero;
                                }
                            }

                            // From here on, only the local player acts, and only during play:
                            // grenade throws, grenade kills, shot hits and lava deaths are decided
                            // on the local machine and sent out.
                            if (DataGame.gamePlay == GameState.playGame && player1.IsLocal)
                            {
                                // Throw packet: type byte and force, followed by the camera
                                // direction and position. The GranadaExtra and GranadaLetal cases
                                // read the fields in this order. The flags and force are reset so
                                // each throw is sent once.
                                if (data.jugador.lanzarGranadaLive || data.jugador.lanzarGranadaExtraLive)
                                {
                                    if (data.jugador.playerActive)
                                    {
                                        if (data.jugador.lanzarGranadaExtraLive)
                                        {
                                            packetWriter.Write((byte)PacketTypes.GranadaExtra);
                                            packetWriter.Write(data.jugador.fuerzaGranadaExtraLive);
                                            data.jugador.lanzarGranadaExtraLive = false;
                                            data.jugador.fuerzaGranadaExtraLive = 0;
                                        }

                                        if (data.jugador.lanzarGranadaLive)
                                        {
                                            packetWriter.Write((byte)PacketTypes.GranadaLetal);
                                            packetWriter.Write(data.jugador.fuerzaGranadaLive);
                                            data.jugador.fuerzaGranadaLive = 0;
                                            data.jugador.lanzarGranadaLive = false;
                                        }
                                        packetWriter.Write(data.jugador.direccionCamaraGranadaLive);
                                        packetWriter.Write(data.jugador.posicionCamaraGranadaLive);
                                        _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.Reliable);
                                    }
                                }
                                // Lethal explosion, resolved by the thrower. Each player within 5
                                // of the blast is tested with checkCoverage; within 3.8 the rays
                                // are horizontal. The thrower is not skipped, so in Deathmatch the
                                // thrower can die too. In Team_Deathmatch, only players on the
                                // other team die.
                                if (data.jugador.IsExplosionGranadeLetal)
                                {
                                    data.jugador.IsExplosionGranadeLetal = false;
                                    Vector3 posicionEnemigo = Vector3.Zero;
                                    float distancia = 0;
                                    foreach (NetworkGamer player1Remoto in _networkSession.AllGamers)
                                    {
                                        PlayerData dataRemoto = player1Remoto.Tag as PlayerData;
                                        if (dataRemoto != null && dataRemoto.jugador != null)
                                        {
                                            posicionEnemigo = dataRemoto.jugador.GetCharacterPosition.ToXna() - data.jugador.granadaLetal.PositionExplosion;
                                            distancia = posicionEnemigo.Length();
                                            if (distancia < 5)
                                            {
                                                bool resultCoverage = checkCoverage(dataRemoto.jugador.GetCharacter.CharacterController.Body, DigitalRune.Mathematics.Algebra.Vector3F.FromXna(data.jugador.granadaLetal.PositionExplosion), dataRemoto.jugador.GetCharacterPosition, dataRemoto.jugador.GetCharacter.CharacterController.Height, distancia < 3.8f);
                                                if (resultCoverage)
                                                {
                                                    if ((data.teamPlayer != dataRemoto.teamPlayer) || DataGame.typeMacthPlaying != TypeMacth.Team_Deathmatch)
                                                    {
                                                        dataRemoto.jugador.IsDie = true;
                                                        dataRemoto.jugador.colisionCapsulaDesactiva();
                                                        playersDieGranada.Add(player1Remoto.Id);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Layout read by the muertosGranada case: type byte, thrower
                                    // id, count, then one byte per victim.
                                    if (playersDieGranada.Count > 0)
                                    {
                                        packetWriter.Write((byte)PacketTypes.muertosGranada);
                                        packetWriter.Write(data.idLive);
                                        packetWriter.Write((byte)playersDieGranada.Count);
                                        for (int j = 0; j < playersDieGranada.Count; j++)
                                        {
                                            packetWriter.Write(playersDieGranada[j]);
                                        }
                                        _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                        playersDieGranada.Clear();
                                    }
                                }
                                // A shot is tested against every remote player. Each hit applies
                                // the weapon's damage locally and sends a damage packet carrying
                                // the camera position and the shooter's id. The shot is then
                                // cleared so it counts only once.
                                if (data.jugador.Shot != null)
                                {
                                    foreach (NetworkGamer player1Remoto in _networkSession.AllGamers)
                                    {
                                        if (player1Remoto.IsLocal == true) continue;

                                        PlayerData dataRemoto = player1Remoto.Tag as PlayerData;
                                        if (dataRemoto != null && dataRemoto.jugador != null)
                                        {
                                            if (dataRemoto.jugador.Touch(data.jugador.Shot))
                                            {
                                                dataRemoto.jugador.Damage(data.jugador.GetWeaponPlayerPowerUse);
                                               dataRemoto.SerializeDamagePlayer(packetWriter, _camera.Pose.Position.ToXna(), data.idLive);
                                               _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                            }
                                        }
                                    }
                                    data.jugador.Shot = null;
                                }
                                if (data.jugador.playerActive)
                                {
                                    // detectaLava is cleared by the PlayerReaparece case, so the
                                    // first frame after a respawn only sets it back to true and
                                    // skips the test. On later frames, contact with either lava
                                    // body sends PlayerSuicidio and kills the player locally.
                                    if (data.jugador.detectaLava)
                                    {
                                        if (!data.jugador.IsDie)
                                        {
                                            CollisionObject playerBody = data.jugador.GetCharacter.CharacterController.Body.CollisionObject;
                                            ContactSet contac = _simulation.CollisionDomain.GetContacts(playerBody, planoLava.CollisionObject);
                                            ContactSet contac2 = _simulation.CollisionDomain.GetContacts(playerBody, planoLava2.CollisionObject);
                                            if (contac != null || contac2 != null)
                                            {
                                                packetWriter.Write((byte)PacketTypes.PlayerSuicidio);
                                                packetWriter.Write(data.idLive);
                                                _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);
                                                data.jugador.IsDie = true;
                                                data.jugador.colisionCapsulaDesactiva();
                                            }
                                        }
                                    }
                                    else data.jugador.detectaLava = true;
                                }
                            }
                        }
                    }

                     // Leaving the match removes the screen, which runs UnloadContent.
                     if (DataGame.gamePlay == GameState.ExitGame)
                    {
                        ScreenManager.RemoveScreen(this);
                    }
                }

                // The scene, particles and next physics step advance only while the match is still
                // shown. The physics step runs on a worker thread and is awaited at the top of the
                // next Update.
                if (DataGame.gamePlay != GameState.ExitGame && DataGame.gamePlay != GameState.Lobby)
                {
                    sceneInterface.Update(gameTime);
                    AvatarForTress.Particles.Update(elapsedTimeSpan);
                    simulationTask = DigitalRune.Threading.Parallel.Start(() => _simulation.Update(elapsedTime));

                }
            }
        }

        /// <summary>
        /// Returns true if any of three rays from the grenade reaches bodyPlayer first. The rays
        /// aim at the player's position, then half a height above it, then 0.1 below the full
        /// height: for a height of 1.68, at offsets 0, 0.84 and 1.58. Each ray is 20 long, stops at
        /// its first hit and uses group 7, which the collision filter keeps from hitting group 3.
        /// When changePosition is true, the grenade point is raised to each target height so the
        /// ray is horizontal. Only the first contact set returned is examined.
        /// </summary>
        public bool checkCoverage(RigidBody bodyPlayer, DigitalRune.Mathematics.Algebra.Vector3F positionGranada, DigitalRune.Mathematics.Algebra.Vector3F positionPlayer, float heightPlayer, bool changePosition)
        {
            if(changePosition)positionGranada.Y = positionPlayer.Y; 
            Vector3F rayDirection = positionPlayer - positionGranada;
            RayShape ray = new RayShape(positionGranada, rayDirection.Normalized, 20);
            ray.StopsAtFirstHit = true;
            CollisionObject rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
            rayCollisionObject.CollisionGroup = 7;
            ContactSet closest = _simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();
            if (closest != null && closest.Count > 0)
            {
                // The contact set can list the ray as either object, so the other one is taken.
                CollisionObject colisionado = (closest.ObjectA == rayCollisionObject) ? closest.ObjectB : closest.ObjectA;
                RigidBody playerObstacle = colisionado.GeometricObject as RigidBody;
                if (playerObstacle == bodyPlayer)
                {
                    return true;
                }
            }
            positionPlayer.Y += heightPlayer / 2.0f;
            if (changePosition) positionGranada.Y = positionPlayer.Y; 
            rayDirection = positionPlayer - positionGranada;
            ray = new RayShape(positionGranada, rayDirection.Normalized, 20);
            ray.StopsAtFirstHit = true;
            rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
            rayCollisionObject.CollisionGroup = 7;
            closest = _simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();
            if (closest != null && closest.Count > 0)
            {
                CollisionObject colisionado = (closest.ObjectA == rayCollisionObject) ? closest.ObjectB : closest.ObjectA;
                RigidBody playerObstacle = colisionado.GeometricObject as RigidBody;
                if (playerObstacle == bodyPlayer)
                {
                    return true;
                }
            }

            positionPlayer.Y += heightPlayer / 2.0f - .1f;
            if (changePosition) positionGranada.Y = positionPlayer.Y; 
            rayDirection = positionPlayer - positionGranada;
            ray = new RayShape(positionGranada, rayDirection.Normalized, 20);
            ray.StopsAtFirstHit = true;
            rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
            rayCollisionObject.CollisionGroup = 7;
            closest = _simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();
            if (closest != null && closest.Count > 0)
            {
                CollisionObject colisionado = (closest.ObjectA == rayCollisionObject) ? closest.ObjectB : closest.ObjectA;
                RigidBody playerObstacle = colisionado.GeometricObject as RigidBody;
                if (playerObstacle == bodyPlayer)
                {
                    return true;
                }
            }
            // None of the three rays reached the player first.
            return false;
        }

        /// <summary>
        /// Opens the pause menu on the pause button or when a connected pad is unplugged. Opens the
        /// score screen on cancel, or automatically once the state is EndGame.
        /// </summary>
        public override void HandleInput(InputState input)
        {

            // Input is read for DataGame.playerIndex, not for player one.
            GamePadState gamePadStateOne = input.CurrentGamePadStates[(int)DataGame.playerIndex];

            bool gamePadDisconnected = !gamePadStateOne.IsConnected &&
                                       input.GamePadWasConnected[(int)DataGame.playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            if (input.IsPauseGame(DataGame.playerIndex) || gamePadDisconnected)
            {
                // Vibration is stopped only when the pad is still connected.
                if (!gamePadDisconnected)
                {
                    GamePad.SetVibration(DataGame.playerIndex, 0.0f, 0.0f);
                }
                ScreenManager.AddScreen(new PauseMenuScreen(_networkSession), DataGame.playerIndex);
            }

            if (input.IsMenuCancel(DataGame.playerIndex) || DataGame.gamePlay == GameState.EndGame)
            {
                String nombreJugador1 = "";
                String nombreJugador2 = "";
                String nombreJugador3 = "";
                // Network games build the score screen's header lines; single-player leaves them
                // empty.
                if (_networkSession != null)
                {
                    if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                    {
                        // DataGame.TeamPlayer true means the local player is on the red team.
                        // Comparing red with blue from that side gives Victory, Defeat or Tied.
                        if (DataGame.TeamPlayer)
                        {
                            if (ScoreRedTeam > ScoreBlueTeam)
                            {
                                nombreJugador1 = "Victory";
                            }
                            if (ScoreRedTeam < ScoreBlueTeam)
                            {
                                nombreJugador1 = "Defeat";
                            }
                            if (ScoreRedTeam == ScoreBlueTeam)
                            {
                                nombreJugador1 = "Tied";
                            }
                        }
                        else
                        {
                            if (ScoreBlueTeam > ScoreRedTeam)
                            {
                                nombreJugador1 = "Victory";
                            }
                            if (ScoreBlueTeam < ScoreRedTeam)
                            {
                                nombreJugador1 = "Defeat";
                            }
                            if (ScoreBlueTeam == ScoreRedTeam)
                            {
                                nombreJugador1 = "Tied";
                            }
                        }
                    }
                    else
                    {
                        // Deathmatch: a single pass keeps the top three players by kills in data0
                        // to data2, shifting lower entries down when a new one ranks higher. For
                        // kills A=3, B=5, C=4 in that order, the result is B, C, A. Ties keep the
                        // earlier gamer.
                        PlayerData data0 = null, data1 = null, data2 = null;
                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                        {
                            PlayerData auxData = player1.Tag as PlayerData;
                            if (data0 == null)
                            {
                                data0 = auxData;
                                continue;
                            }
                            else
                            {
                                if (auxData.GetSetAbatidosPartida > data0.GetSetAbatidosPartida)
                                {
                                    data2 = data1;
                                    data1 = data0;
                                    data0 = auxData;
                                    continue;
                                }
                                else
                                {
                                    if (data1 == null)
                                    {
                                        data1 = auxData;
                                        continue;
                                    }
                                    else
                                    {
                                        if (auxData.GetSetAbatidosPartida > data1.GetSetAbatidosPartida)
                                        {
                                            data2 = data1;
                                            data1 = auxData;
                                            continue;
                                        }
                                        else
                                        {
                                            if (data2 == null)
                                            {
                                                data2 = auxData;
                                                continue;
                                            }
                                            else
                                            {
                                                if (auxData.GetSetAbatidosPartida > data2.GetSetAbatidosPartida)
                                                {
                                                    data2 = auxData;
                                                    continue;
                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                        // With one or two players, only the ranks that exist are filled.
                        if (data1 == null)
                        {
                            nombreJugador1 = "1 " + data0.NamePlayer;
                        }
                        else if (data2 == null)
                        {
                            nombreJugador1 = "1  " + data0.NamePlayer;
                            nombreJugador2 = "2  " + data1.NamePlayer;
                        }
                        else
                        {
                            nombreJugador1 = "1  " + data0.NamePlayer;
                            nombreJugador2 = "2  " + data1.NamePlayer;
                            nombreJugador3 = "3  " + data2.NamePlayer;
                        }

                    }
                }
                else
                {
                    nombreJugador1 = "";
                }
                // The score screen is added only when none is showing; its last argument says
                // whether the match has ended.
                if (!DataGame.pantallaScoreActiva && _networkSession != null)
                {

                    if (DataGame.gamePlay == GameState.EndGame)
                    {
                        ScreenManager.AddScreen(new ScoreGamePlay(nombreJugador1, nombreJugador2, nombreJugador3, _networkSession, true), DataGame.playerIndex);
                    }
                    else
                    {
                        ScreenManager.AddScreen(new ScoreGamePlay(nombreJugador1, nombreJugador2, nombreJugador3, _networkSession, false), DataGame.playerIndex);

                    }
                }
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The hit indicator fades by 0.01 per draw and stops at zero.
            if (alfaDaño > 0)
            {
                alfaDaño -= 0.01f;
                if (alfaDaño < 0) alfaDaño = 0;
            }
            // Zoom is 0.7 while the full-screen scope is up; otherwise it is the player's own
            // zoom. In network games, both values come from DataGame.
            if (_networkSession == null)
            {
                if (playerSingleXbox != null)
                {
                    if (playerSingleXbox.MiraFullScreen)
                    {
                        _camera.ZoomCamera(0.7f);
                    }
                    else _camera.ZoomCamera(playerSingleXbox.ZoomCamera + 0);
                }
            }
            else
            {// actualizar jugador local
                if (DataGame.IsMiraPlayerLocal) _camera.ZoomCamera(0.7f);
                else _camera.ZoomCamera(0 + DataGame.zoomPlayerLocal);
            }

            if (ParticleSystemService == null)
                throw new ArgumentNullException("ParticlesSystemService", "El servicio de particulas en GamePLayFortress no existe");

            // The view matrix is the inverse of the camera pose. The sky is drawn between
            // BeginFrameRendering and Render so the scene is drawn over it.
            sceneState.BeginFrameRendering((Matrix)_camera.Pose.Inverse, _camera.Projection, gameTime, environment, frameBuffers, true);
            sceneInterface.BeginFrameRendering(sceneState);

            RenderSky(sceneState, ScreenManager.GraphicsDevice);
            sceneInterface.RenderManager.Render();

            sceneInterface.EndFrameRendering();

            // Every particle system in the service is drawn with the same view and projection,
            // after the scene.
            _particleBatch.Begin((Matrix)_camera.Pose.Inverse, _camera.Projection);
            foreach (DigitalRune.Particles.ParticleSystem particles1 in ParticleSystemService.ParticleSystems)
            {
                _particleBatch.Draw(particles1, true);
            }

            _particleBatch.End();
            sceneState.EndFrameRendering();

            _spriteBatch.Begin();

            if (_networkSession == null)
            {
                // Draw the HUDs
                if (playerSingleXbox != null)
                {
                    // With the scope up, the scope texture covers the whole 1280x720 screen
                    // instead of the crosshair.
                    if (playerSingleXbox.MiraFullScreen)
                    {
                        _spriteBatch.Draw(miraFranco, new Rectangle(0, 0, 1280, 720), Color.White);
                    }
                    else
                    {
                        // Four strokes around the screen center (640, 360), each offset by 150 -
                        // zoom * 1244.44: 150 pixels at zoom 0 and about 25.6 at zoom 0.1. The
                        // crosshair is hidden from zoom 0.11 upward. The vertical strokes are the
                        // same texture rotated by PiOver2 about its center (5, 0.5).
                        if (DataGame.pintaMiraCruz && playerSingleXbox.ZoomMira < 0.11f)
                        {
                            _spriteBatch.Draw(mira, new Vector2(640.0f - (150.0f - playerSingleXbox.ZoomMira * (1244.44f)), 360.0f), null, DataGame.colorMiraNormal, 0, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0);
                            _spriteBatch.Draw(mira, new Vector2(640.0f + (150.0f - playerSingleXbox.ZoomMira * (1244.44f)), 360.0f), null, DataGame.colorMiraNormal, 0, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0);

                            _spriteBatch.Draw(mira, new Vector2(640.0f, 360.0f - (150.0f - playerSingleXbox.ZoomMira * (1244.44f))), null, DataGame.colorMiraNormal, MathHelper.PiOver2, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0);
                            _spriteBatch.Draw(mira, new Vector2(640.0f, 360.0f + (150.0f - playerSingleXbox.ZoomMira * (1244.44f))), null, DataGame.colorMiraNormal, MathHelper.PiOver2, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0f);

                        }

                    }
                }
            }
            else
            {
                // actualizar jugador local
                if (  DataGame.IsMiraPlayerLocal)
                {
                        _spriteBatch.Draw(miraFranco, new Rectangle(0, 0, 1280, 720), Color.White);
                }
                else
                {
                    if (DataGame.pintaMiraCruz &&  DataGame.zoomMiraLocal < 0.11f)
                    {
               
                            _spriteBatch.Draw(mira, new Vector2(640.0f - (150.0f - DataGame.zoomMiraLocal * (1244.44f)), 360.0f), null, DataGame.colorMiraNormal, 0, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0);
                            _spriteBatch.Draw(mira, new Vector2(640.0f + (150.0f - DataGame.zoomMiraLocal * (1244.44f)), 360.0f), null, DataGame.colorMiraNormal, 0, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0);

                            _spriteBatch.Draw(mira, new Vector2(640.0f, 360.0f - (150.0f - DataGame.zoomMiraLocal * (1244.44f))), null, DataGame.colorMiraNormal, MathHelper.PiOver2, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0);
                            _spriteBatch.Draw(mira, new Vector2(640.0f, 360.0f + (150.0f - DataGame.zoomMiraLocal * (1244.44f))), null, DataGame.colorMiraNormal, MathHelper.PiOver2, new Vector2(5, .5f), 1.0f, SpriteEffects.None, 0f);
                        
                    }
                }
                if (alfaDaño > 0)
                {
                    // The indicator angle is the direction of the impact relative to the player,
                    // plus the player's yaw when hit. The texture is rotated around (140, 360),
                    // centered on the screen.
                    anguloDisparo = (float)Math.Atan2(-posicionDisparoImpacto.X, posicionDisparoImpacto.Z);
                    anguloDisparo += anguloJugador;
                    _spriteBatch.Draw(impactoAviso, new Vector2(640, 360), null, Color.White, anguloDisparo, new Vector2(140, 360), 1.0f, SpriteEffects.None, 0);
                }

            }
            // The name label is projected to the screen, centered horizontally and lifted by the
            // full text height. It is blue when the crosshair color is white and red otherwise.
            if (DataGame.positionCharacterText != Vector3.Zero)
            {
                Vector3 posicionTexto = Vector3.Zero;
                Viewport v = ScreenManager.GraphicsDevice.Viewport;
                posicionTexto = v.Project(DataGame.positionCharacterText, _camera.Projection, (Matrix)_camera.Pose.Inverse, Matrix.Identity);

                Vector2 FontOrigin = font.MeasureString(DataGame.namePlayerContac) / 2;
                posicionTexto.X -= FontOrigin.X;
                posicionTexto.Y -= FontOrigin.Y * 2;

                _spriteBatch.DrawString(font, DataGame.namePlayerContac, new Vector2(posicionTexto.X, posicionTexto.Y), (DataGame.colorMiraNormal == Color.White) ? Color.Blue : Color.Red);
            }

            // Screen transitions and the pause fade darken the back buffer. Alpha runs from 1 -
            // TransitionAlpha up to 1 as pauseAlpha rises, through pauseAlpha / 2. A black band
            // across the middle of the screen is added at pauseAlpha - 0.3 opacity: 0.7 at full
            // pause.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
                if (pauseAlpha > 0)
                {
                    _spriteBatch.Draw(fundido, new Rectangle(0, 150, 1280, 450), Color.Black * (pauseAlpha - 0.3f));
                }

            }
            if (DataGame.gamePlay == GameState.Ready || DataGame.gamePlay == GameState.CountDown)
            {
                // Each new digit starts at scale 80 and shrinks by 200 per second, clamped at 6,
                // so it reaches its smallest size after 0.37 seconds.
                if (iniCountdown)
                {
                    if (segundoActual != cuentaAtras)
                    {
                        scalaCuenta = 80f;
                        segundoActual = cuentaAtras;
                    }
                    _spriteBatch.DrawString(font, cuentaAtras.ToString(), new Vector2(640, 360), Color.Yellow, 0, font.MeasureString(cuentaAtras.ToString()) / 2, (MathHelper.Clamp(scalaCuenta, 6f, 80f)), SpriteEffects.None, 0);
                    scalaCuenta -= (float)gameTime.ElapsedGameTime.TotalSeconds * 200.0f;

                }
                else
                {
                    // Before the countdown, the screen is blacked out with a waiting message.
                    _spriteBatch.Draw(fundido, new Rectangle(0, 0, 1280, 720), Color.Black);
                    _spriteBatch.DrawString(font, "waiting for other players", new Vector2(640, 360), Color.Yellow, 0, font.MeasureString("waiting for other players") / 2, 1, SpriteEffects.None, 0);
                }

            }
            if (_networkSession != null)
            {
                // HUD panel, 355 x 176, at the bottom-left of the HUD area.
                _spriteBatch.Draw(menuJuego, new Rectangle(areasegura.X, areasegura.Height - 176, 355, 176), Color.White);
            }


            if (instancePlayerLocal != null && instancePlayerLocal.jugador != null)
            {
                // When the pistol is in use, its icon shows. Otherwise the icon follows the
                // player's primary weapon type; other types draw no icon.
                if (instancePlayerLocal.jugador.TypeWeaponPlayerUse == TypeWeapon.Pistola)
                {
                    _spriteBatch.Draw(iconoArmaPistola, new Vector2((float)areasegura.X, (float)areasegura.Height - 176), Color.White);
                }
                else
                {
                    switch (instancePlayerLocal._typeWeapon)
                    {
                        case TypeWeapon.Gun:
                            _spriteBatch.Draw(iconoArmaGun, new Vector2((float)areasegura.X, (float)areasegura.Height - 176), Color.White);
                            break;
                        case TypeWeapon.RifleB:
                            _spriteBatch.Draw(iconoArmaRifleB, new Vector2((float)areasegura.X, (float)areasegura.Height - 176), Color.White);
                            break;
                        case TypeWeapon.RifleC:
                            _spriteBatch.Draw(iconoArmaRifleC, new Vector2((float)areasegura.X, (float)areasegura.Height - 176), Color.White);
                            break;
                        case TypeWeapon.Sniper:
                            _spriteBatch.Draw(iconoArmaSniper, new Vector2((float)areasegura.X, (float)areasegura.Height - 176), Color.White);
                            break;
                        default:
                            break;
                    }
                }
            }
            if (instancePlayerLocal != null && instancePlayerLocal.jugador != null)
            {
                // Ammo in the current magazine / magazines left, then tactical and lethal grenade
                // counts.
                _spriteBatch.DrawString(font, instancePlayerLocal.jugador.GetWeaponUse.municionCargadorUso.ToString() + "/" + instancePlayerLocal.jugador.GetWeaponUse.cargadoresRestantes.ToString(), new Vector2((float)areasegura.X + 160, (float)areasegura.Height - 110), Color.White);
                _spriteBatch.DrawString(font, instancePlayerLocal.jugador.numeroGranadaTactica.ToString(), new Vector2((float)areasegura.X + 40, (float)areasegura.Height - 44), Color.White);
                _spriteBatch.DrawString(font, instancePlayerLocal.jugador.numeroGranadaLetal.ToString(), new Vector2((float)areasegura.X + 134, (float)areasegura.Height - 44), Color.White);
            }
            //Texto actualización de tiempo
            if (_networkSession != null)
            {

                // Team matches show blue and red bars and totals. Other matches show the local
                // player's kills against the leading kill count. Bar width is score *
                // divisionBarra, cut to a 1x1 source pixel so the bar is a solid color.
                if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                {
                    _spriteBatch.Draw(barraProgreso, new Rectangle(areasegura.X + 44, areasegura.Height - 162, (int)(ScoreBlueTeam * divisionBarra), 13), new Rectangle(5, 5, 1, 1), Color.Blue);
                    _spriteBatch.Draw(barraProgreso, new Rectangle(areasegura.X + 44, areasegura.Height - 138, (int)(ScoreRedTeam * divisionBarra), 13), new Rectangle(5, 5, 1, 1), Color.Red);
                    _spriteBatch.DrawString(font, ScoreRedTeam.ToString(), new Vector2((float)areasegura.X + 15, (float)areasegura.Height - 146), Color.Red);
                    _spriteBatch.DrawString(font, ScoreBlueTeam.ToString(), new Vector2((float)areasegura.X + 15, (float)areasegura.Height - 170), Color.Blue);
                }
                else
                {
                    if(instancePlayerLocal !=null)
                    {
                        _spriteBatch.Draw(barraProgreso, new Rectangle(areasegura.X + 44, areasegura.Height - 162, (int)(instancePlayerLocal.GetSetAbatidosPartida * divisionBarra), 13), new Rectangle(5, 5, 1, 1), Color.Blue);
                        _spriteBatch.Draw(barraProgreso, new Rectangle(areasegura.X + 44, areasegura.Height - 138, (int)(ScoreAllToAll * divisionBarra), 13), new Rectangle(5, 5, 1, 1), Color.White);
                        _spriteBatch.DrawString(font, ScoreAllToAll.ToString(), new Vector2((float)areasegura.X + 15, (float)areasegura.Height - 146), Color.White);
                        _spriteBatch.DrawString(font, instancePlayerLocal.GetSetAbatidosPartida.ToString(), new Vector2((float)areasegura.X + 15, (float)areasegura.Height - 170), Color.Blue);
                    }
                }

                // The clock runs down only during play. The frame after a host update skips one
                // subtraction so the received value stands. The host flags each change of the
                // seconds field so ProcesaLocalInput sends the clock.
                if (DataGame.gamePlay == GameState.playGame)
                {
                    if (!seActualizaTiempo) tiempo -= gameTime.ElapsedGameTime;
                    else seActualizaTiempo = false;
                    if (_networkSession.IsHost)
                    {
                        if (segundosGameAnterior != tiempo.Seconds)
                        {
                            segundosGameAnterior = tiempo.Seconds;
                            actualizarTiempo = true;
                        }
                    }
                }
                // Once the seconds component is negative, the display shows the minutes and :00
                // instead of negative seconds.
                if (tiempo.Seconds < 0)
                {
                    _spriteBatch.DrawString(font, tiempo.Minutes.ToString("00") + ":00", new Vector2((float)areasegura.X + 240, (float)areasegura.Height - 158), Color.White);
                }
                else _spriteBatch.DrawString(font, tiempo.Minutes.ToString("00") + ":" + tiempo.Seconds.ToString("00"), new Vector2((float)areasegura.X + 240, (float)areasegura.Height - 158), Color.White);

            }
            _spriteBatch.End();
            base.Draw(gameTime);

        }

        /// <summary>
        /// Draws a skybox in the 3D world.
        /// </summary>
        protected void RenderSky(ISceneState scenestate, GraphicsDevice device)
        {
            if (skybox == null)
            {
                device.Clear(ClearOptions.Target | ClearOptions.Stencil | ClearOptions.DepthBuffer, Color.Black, 1, 0);
                return;
            }

            device.Clear(ClearOptions.Stencil | ClearOptions.DepthBuffer, Color.Black, 1, 0);

            // Opaque, no depth test or write, counter-clockwise culling. Sampler 0 is anisotropic
            // clamp and samplers 1 to 7 are point clamp.
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullCounterClockwise;

            device.SamplerStates[0] = SamplerState.AnisotropicClamp;
            for (int i = 1; i < 8; i++)
            {
                device.SamplerStates[i] = SamplerState.PointClamp;
            }

            Matrix view = scenestate.View;
            // Removing the translation from the view keeps the sky centered on the camera however
            // far the player moves.
            view.Translation = Vector3.Zero;
            foreach (ModelMesh mesh in skybox.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    if (effect is BasicEffect)
                    {
                        BasicEffect basiceffect = (effect as BasicEffect);
                        basiceffect.LightingEnabled = false;
                        basiceffect.DiffuseColor = new Vector3(1, 1, 1);
                        basiceffect.View = view;
                        basiceffect.World = skyboxWorld;
                        basiceffect.Projection = scenestate.Projection;
                    }
                }
                mesh.Draw();
            }

            // Depth testing is restored for the scene drawn after the sky.
            device.DepthStencilState = DepthStencilState.Default;
        }

        /// <summary>
        /// Runs only during play and when not paused. In a network game, it reads the first local
        /// gamer's pad into their player and, every seventh call, sends an in-order position
        /// packet. In single-player, it feeds the pad to the single player, or an empty input while
        /// the pause menu is up.
        /// </summary>
        public void ProcesaLocalInput(GameTime gameTime)
        {
            if (!DataGame.gameInPaused && DataGame.gamePlay == GameState.playGame)
            {
                if (_networkSession != null && _networkSession.LocalGamers.Count > 0)
                {
                    PlayerInput player = new PlayerInput(GamePad.GetState(_networkSession.LocalGamers[0].SignedInGamer.PlayerIndex));
                    PlayerData data = _networkSession.LocalGamers[0].Tag as PlayerData;
                    if (data != null)
                    {
                        data.jugador.PlayerInput = player;
                    }
                    UpdateFramesPlayers++;
                    // Si es momento de actualizar el resto de los jugadores, enviar un paquete.
                    if (UpdateFramesPlayers > UpdatesFramesPosPlayersrMax)
                    {
                        UpdateFramesPlayers = 0;
                        // Packet layout read by the PlayerInput case: serialized input, send time
                        // in seconds, position, yaw and pitch, health as a byte, primary-weapon
                        // flag and clock flag. When the clock flag is set, minutes, seconds and
                        // then either the Deathmatch score or the blue and red scores follow, each
                        // as a byte. The receiver reads this tail only when the flag is true.
                        player.Serialize(packetWriter);
                        if (data != null && data.jugador != null)
                        {
                            packetWriter.Write((float)gameTime.TotalGameTime.TotalSeconds);
                            packetWriter.Write(data.jugador.GetCharacterPosition.ToXna());
                            packetWriter.Write(new Vector2(data.jugador.GetCharacterAlgleYaw, data.jugador.GetCharacterAlglePitch));
                            // Health is sent as a byte, so values are truncated to whole numbers
                            // from 0 to 255.
                            packetWriter.Write((byte)(data.jugador.energiaVidaJugador));
                            packetWriter.Write(data.jugador.FlagUseWeaponPrimaria);
                            packetWriter.Write(actualizarTiempo);
                            if (_networkSession.IsHost)
                            {
                                if (actualizarTiempo)
                                {
                                    actualizarTiempo = false;
                                    packetWriter.Write((byte)tiempo.Minutes);
                                    packetWriter.Write((byte)tiempo.Seconds);
                                    if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                    {
                                        packetWriter.Write((byte)ScoreAllToAll);
                                    }
                                    else
                                    {
                                        packetWriter.Write((byte)ScoreBlueTeam);
                                        packetWriter.Write((byte)ScoreRedTeam);
                                    }
                                }
                            }
                        }
                        // Enviar a todos los jugadores, incluido el que envía.
                        _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.InOrder);
                    }
                }
                else
                {
                    if (!DataGame.gameInPaused)
                    {
                        // Single-player input comes from DataGame.playerIndex; the pause menu gets
                        // an empty input so the character stops.
                        if (!DataGame.inMenuPause) playerSingleXbox.PlayerInput = new PlayerInput(GamePad.GetState(DataGame.playerIndex));
                        else playerSingleXbox.PlayerInput = PlayerInput.NewInput;
                    }

                }
            }

        }

        /// <summary>
        /// Reads every waiting packet for the first local gamer and dispatches on its first byte.
        /// Each case must read the fields of its packet in the order they were written. Called from
        /// LoadContent and every network Update.
        /// </summary>
        public void ProcesaPaquetes()
        {
            // Procesar paquetes de entrada de otros jugadores.
            if (_networkSession != null)
            {
                if (_networkSession.LocalGamers.Count > 0)
                {
                    // Procesar paquetes entrantes.
                    while (_networkSession.LocalGamers[0].IsDataAvailable)
                    {
                        NetworkGamer sender;
                        // Leer un paquete del emisor.
                        _networkSession.LocalGamers[0].ReceiveData(packetReader, out sender);
                        PacketTypes packetType = (PacketTypes)packetReader.ReadByte();  //¿Qué clase de paquete es éste?
                        switch (packetType)
                        {
                            case PacketTypes.NewPlayer:
                                NewPlayerOnGame(sender); break;
                            case PacketTypes.PlayerInput:
                                // Se ha recibido un paquete PlayerInput de otro jugador.
                                {
                                    // Input from other machines is applied only to players already
                                    // in play.
                                    if ((sender != null && !sender.IsLocal))
                                    {
                                        PlayerData data = sender.Tag as PlayerData;
                                        if (data != null && data.playerStateLive == GameState.playGame)
                                        {
                                            if (data != null && data.jugador != null)
                                            {
                                                data.jugador.GetCharacter.paqueteRecibido = true;
                                                data.jugador.GetCharacter.currentSmoothing = 1f;
                                                // Latency estimate: the session's simulated latency
                                                // plus half the round-trip time. A round trip of 80
                                                // ms gives 40 ms plus the simulated latency.
                                                data.jugador.latency = _networkSession.SimulatedLatency + TimeSpan.FromTicks(sender.RoundtripTime.Ticks / 2);
                                                data.jugador.PlayerInput = new PlayerInput(packetReader);
                                                data.jugador.PacketSendTime = packetReader.ReadSingle();
                                                data.jugador.PositionRed = (Vector3F)packetReader.ReadVector3();
                                                data.jugador.YawPitchRed = packetReader.ReadVector2();
                                                data.jugador.energiaVidaJugador = packetReader.ReadByte();
                                                // While the player is alive, accumulated damage
                                                // resets when maximum health minus accumulated
                                                // damage equals the received health: with a maximum
                                                // of 100, accumulated damage of 30 and 70 received,
                                                // it becomes 0.
                                                if (!data.jugador.IsDie) if ((data.jugador.maximaSaludJugador - data.jugador.danojugadorAcumulado) == data.jugador.energiaVidaJugador) data.jugador.danojugadorAcumulado = 0;

                                                bool recibeArmaPrimaria = packetReader.ReadBoolean();
                                                // The weapon is swapped when the sender's
                                                // primary-weapon flag differs from the local copy,
                                                // unless actualizadoArma is set.
                                                if (!data.actualizadoArma && data.jugador.FlagUseWeaponPrimaria != recibeArmaPrimaria) data.jugador.IntercambiaArmaJugador();

                                                bool recibeActualizacionTiempo = packetReader.ReadBoolean();
                                                if (recibeActualizacionTiempo)
                                                {
                                                    // Clients take the host's clock and scores and set
                                                    // seActualizaTiempo so Draw keeps the received time.
                                                    // The host reads and discards the same bytes so the
                                                    // reader stays aligned.
                                                    if (!_networkSession.IsHost)
                                                    {
                                                        minutos = packetReader.ReadByte();
                                                        segundos = packetReader.ReadByte();
                                                        tiempo = new TimeSpan(0, minutos, segundos);
                                                        seActualizaTiempo = true;
                                                        if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                                        {
                                                            ScoreAllToAll = packetReader.ReadByte();
                                                        }
                                                        else
                                                        {
                                                            ScoreBlueTeam = packetReader.ReadByte();
                                                            ScoreRedTeam = packetReader.ReadByte();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        packetReader.ReadByte();
                                                        packetReader.ReadByte();
                                                        if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                                        {
                                                            packetReader.ReadByte();
                                                        }
                                                        else
                                                        {
                                                            packetReader.ReadByte();
                                                            packetReader.ReadByte();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Grenade throws from other machines set the remote player's throw
                            // flags and parameters; that player's own update then performs the
                            // throw.
                            case PacketTypes.GranadaExtra:
                                {
                                    if (sender != null && sender.IsLocal == false)
                                    {
                                        PlayerData data = sender.Tag as PlayerData;
                                        if (data != null && data.jugador != null)
                                        {
                                            data.jugador.lanzarGranadaExtraLive = true;
                                            data.jugador.fuerzaGranadaExtraLive = packetReader.ReadSingle();
                                            data.jugador.direccionCamaraGranadaLive = packetReader.ReadVector3();
                                            data.jugador.posicionCamaraGranadaLive = packetReader.ReadVector3();
                                        }
                                    }
                                    break;
                                }
                            case PacketTypes.GranadaLetal:
                                {
                                    if (sender != null && sender.IsLocal == false)
                                    {
                                        PlayerData data = sender.Tag as PlayerData;
                                        if (data != null && data.jugador != null)
                                        {
                                            data.jugador.lanzarGranadaLive = true;
                                            data.jugador.fuerzaGranadaLive = packetReader.ReadSingle();
                                            data.jugador.direccionCamaraGranadaLive = packetReader.ReadVector3();
                                            data.jugador.posicionCamaraGranadaLive = packetReader.ReadVector3();
                                        }
                                    }
                                    break;
                                }
                            // Layout written by SerializeDamagePlayer as read here: remaining
                            // health, victim id, impact position, attacker id. The attacker is
                            // found first by id. Each hit on a living victim gives the attacker 2
                            // points; a kill gives 150 more, a kill and the victim's death,
                            // updates the match score and shows "killer-victim".
                            case PacketTypes.PlayerDamage:
                                {
                                    if (sender != null)
                                    {
                                        PlayerData data = sender.Tag as PlayerData;
                                        if (data != null && data.jugador != null)
                                        {
                                            int energiaRestante = packetReader.ReadByte();
                                            byte idJugadorDanado = packetReader.ReadByte();
                                            Vector3 posicionImpacto = packetReader.ReadVector3();
                                            byte idJugadorQueDana = packetReader.ReadByte();
                                            PlayerData jugadorGenero = null;
                                            foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                            {
                                                jugadorGenero = player1.Tag as PlayerData;
                                                if (jugadorGenero != null)
                                                {
                                                    if (idJugadorQueDana == jugadorGenero.idLive)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                            {
                                                PlayerData auxdata = player1.Tag as PlayerData;
                                                if (auxdata != null)
                                                {
                                                    if (auxdata.jugador != null)
                                                    {
                                                        if (auxdata.idLive == idJugadorDanado && !auxdata.jugador.IsDie)
                                                        {
                                                            jugadorGenero.GetSetPuntosPartida += 2;
                                                            auxdata.jugador.energiaVidaJugador = energiaRestante;
                                                            auxdata.jugador.isDamage = true;
                                                            if (auxdata.jugador.energiaVidaJugador <= 0)
                                                            {
                                                                auxdata.jugador.IsDie = true;
                                                                jugadorGenero.GetSetPuntosPartida += 150;
                                                                jugadorGenero.GetSetAbatidosPartida += 1;
                                                                auxdata.GetSetMuertesPartida += 1;
                                                                auxdata.jugador.colisionCapsulaDesactiva();
                                                                if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                                                {
                                                                    if (jugadorGenero.GetSetAbatidosPartida > ScoreAllToAll) ScoreAllToAll = jugadorGenero.GetSetAbatidosPartida;
                                                                }
                                                                else
                                                                {
                                                                    if (jugadorGenero.teamPlayer) ScoreRedTeam++;
                                                                    else ScoreBlueTeam++;
                                                                }
                                                                messageDisplay.ShowMessage(jugadorGenero.NamePlayer + "-" + auxdata.NamePlayer, new object[0]);
                                                            }
                                                            // When the victim is the local player, the hit
                                                            // indicator is set up and critical damage is flagged
                                                            // below 20 health.
                                                            if (player1.IsLocal)
                                                            {
                                                                playerIsDamage = true;
                                                                posicionDisparoImpacto = auxdata.jugador.GetCharacterPose.Position.ToXna() - posicionImpacto;
                                                                anguloJugador = auxdata.jugador.GetCharacterAlgleYaw;
                                                                alfaDaño = 0.4f;
                                                                if (auxdata.jugador.energiaVidaJugador < 20)
                                                                {
                                                                    DataGame.dañoCritico = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Each listed victim dies and gets a death. The thrower gets 150
                            // points and a kill for each victim other than themselves, and the
                            // match score is updated as for a shot kill.
                            case PacketTypes.muertosGranada:
                                {
                                    if (sender != null)
                                    {
                                        PlayerData dataSource = null;
                                        byte idSource = packetReader.ReadByte();
                                        byte numPlayerMuertos = packetReader.ReadByte();
                                        byte idPlayerMuerto = 0;
                                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                        {
                                            dataSource = player1.Tag as PlayerData;
                                            if (dataSource != null)
                                            {
                                                if (idSource == dataSource.idLive)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        for (int k = 0; k < numPlayerMuertos; k++)
                                        {
                                            idPlayerMuerto = packetReader.ReadByte();
                                            foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                            {
                                                PlayerData data = player1.Tag as PlayerData;
                                                if (data != null && data.jugador != null)
                                                {
                                                    if (data.idLive == idPlayerMuerto)
                                                    {
                                                        data.jugador.IsDie = true;
                                                        data.jugador.colisionCapsulaDesactiva();
                                                        data.GetSetMuertesPartida += 1;
                                                        messageDisplay.ShowMessage(dataSource.NamePlayer + "-" + data.NamePlayer, new object[0]);
                                                        if (dataSource != data)
                                                        {
                                                            dataSource.GetSetPuntosPartida += 150;
                                                            dataSource.GetSetAbatidosPartida += 1;

                                                            if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                                            {
                                                                if (dataSource.GetSetAbatidosPartida > ScoreAllToAll) ScoreAllToAll = dataSource.GetSetAbatidosPartida;
                                                            }
                                                            else
                                                            {
                                                                if (dataSource.teamPlayer) ScoreRedTeam++;
                                                                else ScoreBlueTeam++;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            // A lava death adds a death only; no one scores.
                            case PacketTypes.PlayerSuicidio:
                                {
                                    if (sender != null)
                                    {
                                        byte idPlayer = packetReader.ReadByte();
                                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                        {
                                            PlayerData data = player1.Tag as PlayerData;
                                            if (data != null && data.jugador != null)
                                            {
                                                if (data.idLive == idPlayer)
                                                {
                                                    data.jugador.IsDie = true;
                                                    data.jugador.colisionCapsulaDesactiva();
                                                    data.GetSetMuertesPartida += 1;
                                                    messageDisplay.ShowMessage(data.NamePlayer + " is Die", new object[0]);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Moves the named player to the spawn point the host sent. Lava
                            // detection is off for one frame so the new position is not tested at
                            // once.
                            case PacketTypes.PlayerReaparece:
                                {
                                    if (sender != null)
                                    {
                                        byte idPlayer = packetReader.ReadByte();
                                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                        {
                                            PlayerData data = player1.Tag as PlayerData;
                                            if (data != null && data.jugador != null)
                                            {
                                                if (data.idLive == idPlayer)
                                                {
                                                    Vector3 reaparece = packetReader.ReadVector3();
                                                    data.jugador.reapareceJugador(DigitalRune.Mathematics.Algebra.Vector3F.FromXna(reaparece));
                                                    data.jugador.detectaLava = false;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            // Spawn from the host at match start: the player is moved, marked
                            // Ready, and the host's gamePlay state is adopted. The local player
                            // answers with a PlayerState packet so the host can count Ready
                            // players.
                            case PacketTypes.salidaJugador:
                                {
                                    if (sender != null)
                                    {
                                        byte idPlayer = packetReader.ReadByte();
                                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                        {
                                            PlayerData data = player1.Tag as PlayerData;
                                            if (data != null && data.jugador != null)
                                            {
                                                if (data.idLive == idPlayer)
                                                {
                                                    Vector3 reaparece = packetReader.ReadVector3();
                                                    data.jugador.reapareceJugador(DigitalRune.Mathematics.Algebra.Vector3F.FromXna(reaparece));
                                                    data.playerStateLive = GameState.Ready;
                                                    DataGame.gamePlay = (GameState)packetReader.ReadByte();
                                                    if (player1.IsLocal)
                                                    {
                                                        packetWriter.Write((byte)PacketTypes.PlayerState);
                                                        packetWriter.Write(data.idLive);
                                                        packetWriter.Write((byte)data.playerStateLive);
                                                        _networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Sets and activates the named player's state. allPlayers stays true
                            // only if every non-host player is Ready; clients move Ready players
                            // straight on to playGame. When all are ready, every player is set to
                            // playGame with its capsule on, and the host may start the countdown.
                            case PacketTypes.PlayerState:
                                {
                                    if (sender != null)
                                    {
                                        bool allPlayers = true;
                                        byte playerId = packetReader.ReadByte();
                                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                        {
                                            PlayerData data = player1.Tag as PlayerData;
                                            if (data != null && data.jugador != null)
                                            {
                                                if (data.idLive == playerId)
                                                {
                                                    data.playerStateLive = (GameState)packetReader.ReadByte();
                                                    data.jugador.activaPlayer();
                                                }
                                                if (data.playerStateLive != GameState.Ready && !player1.IsHost)
                                                {
                                                    allPlayers = false;
                                                }
                                                if (!_networkSession.IsHost && data.playerStateLive == GameState.Ready)
                                                {
                                                    data.playerStateLive = GameState.playGame;
                                                }
                                            }
                                        }
                                        if (allPlayers)
                                        {
                                            allPlayersReady = true;
                                            foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                            {
                                                PlayerData data = player1.Tag as PlayerData;
                                                if (data != null && data.jugador != null)
                                                {
                                                    data.playerStateLive = GameState.playGame;
                                                    data.jugador.colisionCapsulaActiva(data.jugador.TypePlayerInGame);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            // Every inactive player is activated. Clients take the countdown
                            // digit, and a 0 switches them to play; the host discards the byte it
                            // sent itself.
                            case PacketTypes.timeAtras:
                                {
                                    if (sender != null)
                                    {
                                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                        {
                                            PlayerData data = player1.Tag as PlayerData;
                                            if (data != null && data.jugador != null && !data.jugador.playerActive)
                                            {
                                                data.jugador.activaPlayer();
                                            }
                                        }
                                        if (!_networkSession.IsHost)
                                        {
                                            iniCountdown = true;
                                            DataGame.gamePlay = GameState.CountDown;
                                            cuentaAtras = packetReader.ReadByte();
                                            if (cuentaAtras == 0)
                                            {
                                                iniCountdown = false;
                                                DataGame.gamePlay = GameState.playGame;
                                            }

                                        }
                                        else
                                        {
                                            packetReader.ReadByte();
                                        }
                                    }

                                    break;
                                }
                            // EndGame: the host ends a session that is still in Playing state, and
                            // clients close an open score screen so the final one can open. Any
                            // other state is adopted only by clients.
                            case PacketTypes.gamePlay:
                                {
                                    if (sender != null)
                                    {
                                        PlayerData data = sender.Tag as PlayerData;
                                        data.playerStateLive = GameState.playGame;
                                        GameState playGameTest = (GameState)packetReader.ReadByte();
                                        if (playGameTest == GameState.EndGame)
                                        {
                                            DataGame.gamePlay = GameState.EndGame;
                                            if (_networkSession.IsHost && _networkSession.SessionState == NetworkSessionState.Playing)
                                            {
                                                _networkSession.EndGame();
                                            }
                                            else if (DataGame.pantallaScoreActiva && !DataGame.bloqueaScore && DataGame.gamePlay == GameState.EndGame)
                                            {
                                                GameScreen[] screen = ScreenManager.GetScreens();

                                                for (int j = 0; j < screen.Length; j++)
                                                {
                                                    if (screen[j] is ScoreGamePlay)
                                                    {
                                                        ScreenManager.RemoveScreen(screen[j]);

                                                        DataGame.pantallaScoreActiva = false;
                                                        DataGame.bloqueaScore = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!_networkSession.IsHost)
                                            {
                                                DataGame.gamePlay = playGameTest;
                                            }
                                        }

                                    }
                                }
                                break;
                            // A late joiner announces its spawn point. The named player is moved
                            // there, set to playGame and activated with its capsule on.
                            case PacketTypes.PlayerJoinReady:
                                {
                                    if (sender != null)
                                    {
                                        byte idPlayer = packetReader.ReadByte();
                                        foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                        {
                                            PlayerData data = player1.Tag as PlayerData;
                                            if (data != null && data.jugador != null)
                                            {
                                                if (data.idLive == idPlayer)
                                                {
                                                   Vector3 salidaPlayer  = packetReader.ReadVector3();
                                                   data.jugador.reapareceJugador(DigitalRune.Mathematics.Algebra.Vector3F.FromXna(salidaPlayer));
                                                   data.playerStateLive = GameState.playGame;
                                                   data.jugador.activaPlayer();
                                                   data.jugador.colisionCapsulaActiva(data.jugador.TypePlayerInGame);
                                                }
                                            }
                                         
                                        }

                                    }

                                }
                                break;

                            // Updates a player's team and weapon type; the PlayerXbox is not
                            // rebuilt here.
                            case PacketTypes.PlayerChangeWeapon:
                                if (sender != null)
                                {
                                    byte idPlayer = packetReader.ReadByte();
                                    foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                    {
                                        PlayerData data = player1.Tag as PlayerData;
                                        if (data != null)
                                        {
                                            if (data.idLive == idPlayer)
                                            {
                                                data.teamPlayer = packetReader.ReadBoolean();
                                                data._typeWeapon = (TypeWeapon)packetReader.ReadByte();
                                            }
                                        }

                                    }

                                }
                                break;
                            // Also updates prestige and rank, and renames the player's body "Azul"
                            // or "Rojo" by team in Team_Deathmatch, or "Enemigo" in other match
                            // types.
                            case PacketTypes.actualizaPlayer:
                                if (sender != null)
                                {
                                    byte idPlayer = packetReader.ReadByte();
                                    foreach (NetworkGamer player1 in _networkSession.AllGamers)
                                    {
                                        PlayerData data = player1.Tag as PlayerData;
                                        if (data != null)
                                        {
                                            if (data.idLive == idPlayer)
                                            {
                                                data.teamPlayer = packetReader.ReadBoolean();
                                                data._typeWeapon = (TypeWeapon)packetReader.ReadByte();
                                                data.GetSePrestigio = packetReader.ReadInt32();
                                                data.GetSetRango = packetReader.ReadInt32();
                                                if (data.jugador != null)
                                                {
                                                    if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                                                    {
                                                        if (data.teamPlayer == false)
                                                        {
                                                            data.jugador.GetCharacter.CharacterController.Body.Name = "Azul";
                                                        }
                                                        else
                                                        {
                                                            data.jugador.GetCharacter.CharacterController.Body.Name = "Rojo";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        data.jugador.GetCharacter.CharacterController.Body.Name = "Enemigo";
                                                    }
                                                }

                                            }
                                        }

                                    }

                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Se crea el playerData en cada jugador remoto.
        /// </summary>
        public void NewPlayerOnGame(NetworkGamer sender)
        {

            // The start position stays zero on clients; only the host computes one and sends it.
            Vector3 posicionInicial = Vector3.Zero;

            PlayerData data = sender.Tag as PlayerData;
            if (data != null)
            {
                // Reads the sender's data from the packet body after the type byte.
                data.Deserialize(packetReader);
                // Host: chooses a spawn for the newcomer and sends a salidaJugador packet to that
                // gamer only. Unlike iniciaSalidaJugadores, zonaSalida is advanced before it is
                // used, and the match type is appended after the state byte.
                if (_networkSession.IsHost)
                {
                    LocalNetworkGamer hostGamer = _networkSession.Host as LocalNetworkGamer;
                    if (data != null)
                    {
                        if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                        {
                            zonaSalida++;
                            if (zonaSalida > 5) zonaSalida = 0;

                            posicionInicial = DataGame.zonaSalidaDeatmatch[zonaSalida, DataGame.Srandom.Next(0, 3)];
                        }
                        else
                        {
                            if (data.teamPlayer)
                            {
                                posicionInicial = DataGame.zonaSalidaTeamDeatmatch[1, posicionEquipoRojo];
                                posicionEquipoRojo++;
                                if (posicionEquipoRojo > 7) posicionEquipoRojo = 0;
                            }
                            else
                            {
                                posicionInicial = DataGame.zonaSalidaTeamDeatmatch[0, posicionEquipoAzul];
                                posicionEquipoAzul++;
                                if (posicionEquipoAzul > 7) posicionEquipoAzul = 0;
                            }
                        }
                        packetWriter.Write((byte)PacketTypes.salidaJugador);
                        packetWriter.Write(data.idLive);
                        packetWriter.Write(posicionInicial);
                        packetWriter.Write((byte)DataGame.gamePlay);
                        packetWriter.Write((byte)DataGame.typeMacthPlaying);
                        hostGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder, sender);
                    }
                }
                // Every machine builds a remote PlayerXbox for the newcomer at the start position,
                // with a default height of 1.68 when it has no avatar description. The player
                // stays inactive until a state packet activates it, but its capsule is enabled at
                // once.
                data.jugador = new PlayerXbox(data._typeWeapon, TypePlayer.Remote, data.idLive, ScreenManager.Game.Services, AvatarForTress.soundBank);
                if (data.avatarDescription != null)
                {
                    data.jugador.InicializeCharacter(_simulation, sender.Gamertag, data.avatarDescription, DigitalRune.Mathematics.Algebra.Vector3F.FromXna(posicionInicial), data.avatarDescription.Height, data.teamPlayer);
                }
                else
                {
                    data.jugador.InicializeCharacter(_simulation, sender.Gamertag, data.avatarDescription, DigitalRune.Mathematics.Algebra.Vector3F.FromXna(posicionInicial), 1.68f, data.teamPlayer);
                }
                data.jugador.desactivaPlayer();
                data.jugador.colisionCapsulaActiva(data.jugador.TypePlayerInGame);
                // Jump zones come from the positions saved in LoadContent. Content and animations
                // load in the same order as in LoadContent.
                data.jugador._zonasImpulso = new ZonasImpulso(_simulation, posicionesImpulsos[0], posicionesImpulsos[1], posicionesImpulsos[2], posicionesImpulsos[3]);
                data.jugador.LoadContent(Content, sceneInterface, ScreenManager.Game.Services);
                data.jugador.LoadAnimaciones(Content);
                playerListRemote.Add(data);

            }
        }

    }

}
