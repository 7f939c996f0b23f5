/*
 * Boots the game. The constructor sets up a 1280x720 multisampled back buffer and registers the
 * splash screen, SunBurn, gamer services, the particle service, the screen manager and an
 * EasyStorage save device. Initialize then pushes the first screen through the loading screen.
 * Static fields share the particle manager, the save device and the audio objects with the rest of
 * the game. salvaDatosJuego and LeerDatosJuego write and read one binary layout in the same field
 * order, moving settings, per-gamertag progress and the top-score table between a stream and
 * DataGame.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using DigitalRune.Particles;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using NetworkStateManagement;
using AvatarForTress.Pantallas;
using AvatarForTress.Pantallas.GameScreens;
using DalriNo;
using EasyStorage;


namespace AvatarForTress
{
    public class AvatarForTress : Microsoft.Xna.Framework.Game
    {

      
        /// <summary>
        /// Creates a new SunBurn core object which drives the deferred
        /// lighting system. Also handles asset processing and management.
        /// </summary>
        SunBurnCoreSystem sunBurnCoreSystem;

        /// <summary>
        /// Displays the startup splash screen, and runs the asset preparation
        /// process which must occur after all graphics devices are created.
        /// </summary>
        SplashScreenGameComponent splashScreenGameComponent;

        GraphicsDeviceManager graphics;
        
        /// <summary>
        /// Owns the screen stack; both the invite handler and Initialize hand their screens to this
        /// instance.
        /// </summary>
        ScreenManager _screenManager;
        /// <summary>
        /// The same instance is registered as IParticleSystemService in the constructor, so lookups
        /// through Services and through Particles reach one manager.
        /// </summary>
        public static ParticleSystemManager _particleSystemManager;
        public static ParticleSystemManager Particles
        {
            get { return _particleSystemManager; }
        }

        /// <summary>Gets the particle service.</summary>
        /// <value>The particle service.</value>
        public static IParticleSystemService ParticleSystemService { get; private set; }

        /// <summary>The SaveFile where we save our coretets laidas e.t.c</summary>
        public static IAsyncSaveDevice saveDevice;
        // EasyStorage Setup
        public static SharedSaveDevice sharedSaveDevice;
       
        //music
        public static Song song;
        //sound effects
        public static AudioEngine engine;
        /// <summary>
        /// Shared with the screens (ControlsMenuScreen plays its cue from soundBank) and disposed
        /// in UnloadContent.
        /// </summary>
        public static SoundBank soundBank;
        public static WaveBank waveBank;


        public AvatarForTress()
        {
            graphics = new GraphicsDeviceManager(this);

            // 720p back buffer; ControlsMenuScreen places its sprites in absolute pixels within
            // this size.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            graphics.PreferMultiSampling = true;

                graphics.SynchronizeWithVerticalRetrace = true;
            // With a variable time step, Update and Draw run once per frame paced by vertical
            // sync, and GameTime reports the real elapsed time instead of a fixed 1/60 s.
            this.IsFixedTimeStep = false;

            // The handler runs whenever device settings are chosen, so the render-target usage
            // applies to the first device and to later resets as well.
            graphics.PreparingDeviceSettings += PrepareDeviceSettings;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;

            Content.RootDirectory = "Content";

              // Create a new SplashScreenGameComponent.
            splashScreenGameComponent = new SplashScreenGameComponent(this);
            Components.Add(splashScreenGameComponent);

            // Create a new SunBurnCoreSystem object, passing in the default system service
            // provider and the content manager.
            sunBurnCoreSystem = new SunBurnCoreSystem(Services,Content);

            // Register the GamerServicesComponent to allow network play
            Components.Add(new GamerServicesComponent(this));
            
            _particleSystemManager = new ParticleSystemManager();
            ParticleSystemService = _particleSystemManager;

            // Register the service (so that services can look up the IParticleSystemService).
            Services.AddService(typeof(IParticleSystemService), _particleSystemManager);

            // Added after the splash and gamer services components; Initialize relies on it being
            // registered so LoadingScreen can push screens onto it.
            _screenManager = new ScreenManager(this);
            Components.Add(_screenManager);



            // Static event, so an invite accepted at any point while the game runs is passed to
            // NetworkSessionComponent together with the screen manager.
            NetworkSession.InviteAccepted += delegate(object sender, InviteAcceptedEventArgs e)
            {
                NetworkSessionComponent.InviteAccepted(_screenManager, e);
            };  
            // English is the only language configured for EasyStorage's prompts and messages.
            EasyStorageSettings.SetSupportedLanguages(Language.English);
            //Initialize the storage
            sharedSaveDevice = new SharedSaveDevice();
            Components.Add(sharedSaveDevice);
            // The rest of the game uses the IAsyncSaveDevice interface; both statics refer to the
            // same object.
            saveDevice = sharedSaveDevice;

            // Make sure device selector isn't canceled on us.
            sharedSaveDevice.DeviceSelectorCanceled += delegate(object s, SaveDeviceEventArgs e)
            { e.Response = SaveDeviceEventResponse.Force; };

            // If the device (USB Memory) is removed, force save device selection.
            sharedSaveDevice.DeviceDisconnected += delegate(object s, SaveDeviceEventArgs e)
            { e.Response = SaveDeviceEventResponse.Force; };
        }

        /// <summary>
        /// Shows the storage device selector; because the constructor answers cancel and disconnect
        /// with Force, the player is prompted again instead of being left without a device.
        /// </summary>
        public static void SelectStorage()
        {
           
            sharedSaveDevice.PromptForDevice();
            saveDevice = sharedSaveDevice;
        }

        #region Load/Save
        /// <summary>
        /// Writes the save layout: sound volume, music volume, inverted-movement flag, controller
        /// sensitivity, player count, then per player the name followed by thirteen values the
        /// reader takes as Int32, and finally the top-score table. LeerDatosJuego reads the same
        /// sequence, so any field added, removed or reordered here must change there identically or
        /// older saves are misread.
        /// </summary>
        public static void salvaDatosJuego(Stream stream)
        {
            BinaryWriter writer = null;
            try
            {
                writer = new BinaryWriter(stream);
                //Write the preference values 
                writer.Write(DataGame.volumenSonido);
                writer.Write(DataGame.volumenMusica);
                writer.Write(DataGame.movimientoInvertido);
                writer.Write(DataGame.sensivilidadMando);
                // The count goes first so the reader knows how many player records to loop over;
                // with zero, no records follow and the score table comes next.
                writer.Write(DataGame.DatosAllJugadores.Count);
                if (DataGame.DatosAllJugadores.Count > 0)
                {
                    foreach (datosJugadores dt in DataGame.DatosAllJugadores)
                    {

                        // BinaryWriter prefixes the string with its length, which ReadString uses
                        // to find where the name ends.
                        writer.Write(dt.nombreJugador);
                        writer.Write(dt.puntuacion);
                        writer.Write(dt.xp);
                        writer.Write(dt.xpNext);
                        writer.Write(dt.xpAcumula);
                        writer.Write(dt.xpAnterior);
                        writer.Write(dt.prestigio);
                        writer.Write(dt.nextPrestigio);
                        writer.Write(dt.rango);
                        writer.Write(dt.nextRango);
                        writer.Write(dt.RifleB);
                        writer.Write(dt.RifleC);
                        writer.Write(dt.Gun);
                        writer.Write(dt.Sniper);
                    }
                }
                
                // The score table is appended after the players and is read back by the
                // TopScoreListContainer(BinaryReader) constructor.
                DataGame.mScores.save(writer); //Guardar puntuaciones line 'top'

            }
            catch
            {
               
            }
            finally
            {
                // Closing the writer also closes the stream passed in, so the caller must not use
                // it afterwards.
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Records are appended to DataGame.DatosAllJugadores. The one whose name equals
        /// DataGame.NombreGamertagJugador is copied into the current player's weapons, prestige,
        /// rank, experience and score, so that name must be set before calling. With no match or no
        /// records, those values get new-player defaults. Any exception, such as a stream that ends
        /// early, is caught: seHaCargadoDatos becomes false and the same defaults are applied.
        /// </summary>
        public static void LeerDatosJuego(Stream stream)
        {
            BinaryReader reader = null;
            try
            {
                reader = new BinaryReader(stream);
                DataGame.volumenSonido = reader.ReadInt32();
                DataGame.volumenMusica = reader.ReadInt32();
                DataGame.movimientoInvertido = reader.ReadBoolean();
                DataGame.sensivilidadMando = reader.ReadSingle();
                int numeroJugadores = reader.ReadInt32();
                if (numeroJugadores > 0)
                {
                    // datosJugadores is a struct declared without new, so every field must be
                    // assigned before Add; Add stores a copy, which lets the same local be reused
                    // on each pass.
                    datosJugadores dt;
                    for (int ind = 0; ind < numeroJugadores; ind++)
                    {
                        dt.nombreJugador=reader.ReadString();
                        dt.puntuacion=reader.ReadInt32();
                        dt.xp=reader.ReadInt32();
                        dt.xpNext=reader.ReadInt32();
                        dt.xpAcumula=reader.ReadInt32();
                        dt.xpAnterior=reader.ReadInt32();
                        dt.prestigio=reader.ReadInt32();
                        dt.nextPrestigio=reader.ReadInt32();
                        dt.rango=reader.ReadInt32();
                        dt.nextRango=reader.ReadInt32();
                        dt.RifleB=reader.ReadInt32(); 
                        dt.RifleC=reader.ReadInt32();
                        dt.Gun=reader.ReadInt32();
                        dt.Sniper=reader.ReadInt32();
                        DataGame.DatosAllJugadores.Add(dt);

                    }
                }
                if(DataGame.DatosAllJugadores.Count>0)
                {
                    bool act=false;
                    // The loop does not stop at a match, so if several records share the gamertag,
                    // the last one in the list wins.
                    foreach (datosJugadores dtAux in DataGame.DatosAllJugadores)
                    {
                        if(dtAux.nombreJugador==DataGame.NombreGamertagJugador)
                        {
                            DataGame.armasBloqueadas[0] = dtAux.RifleB;
                            DataGame.armasBloqueadas[1] = dtAux.RifleC;
                            DataGame.armasBloqueadas[2] = dtAux.Gun;
                            DataGame.armasBloqueadas[3] = dtAux.Sniper;
                            DataGame.prestigioPlayer = dtAux.prestigio;
                            DataGame.prestigioNextPlayer = dtAux.nextPrestigio;
                            DataGame.rangoPlayer = dtAux.rango;
                            DataGame.rangoNext = dtAux.nextRango;
                            DataGame.xp = dtAux.xp;
                            DataGame.xpNextRango = dtAux.xpNext;
                            DataGame.acumulaXp = dtAux.xpAcumula;
                            DataGame.anteriorXp = dtAux.xpAnterior;
                            DataGame.puntoJugadorTotales = dtAux.puntuacion;
                            act = true;
                        }
                    }
                    if (!act)
                    {
                        // New-player defaults: armasBloqueadas slot 0 (RifleB) is 0 and slots 1 to
                        // 3 (RifleC, Gun, Sniper) are 1, prestige 0 with next 1, rank 1 with next
                        // 2, and 2500 experience needed for the next rank.
                        DataGame.armasBloqueadas[0] = 0;
                        DataGame.armasBloqueadas[1] = 1;
                        DataGame.armasBloqueadas[2] = 1;
                        DataGame.armasBloqueadas[3] = 1;
                        DataGame.prestigioPlayer = 0;
                        DataGame.prestigioNextPlayer = 1;
                        DataGame.rangoPlayer = 1;
                        DataGame.rangoNext = 2;
                        DataGame.xp = 0;
                        DataGame.xpNextRango = 2500;
                        DataGame.puntoJugadorTotales = 0;
                        DataGame.anteriorXp = 0;
                        DataGame.acumulaXp = 0;
                    }
                }
                else
                {
                    // An empty player list gets the same defaults as an unknown gamertag.
                    DataGame.armasBloqueadas[0] = 0;
                    DataGame.armasBloqueadas[1] = 1;
                    DataGame.armasBloqueadas[2] = 1;
                    DataGame.armasBloqueadas[3] = 1;
                    DataGame.prestigioPlayer = 0;
                    DataGame.prestigioNextPlayer = 1;
                    DataGame.rangoPlayer = 1;
                    DataGame.rangoNext = 2;
                    DataGame.xp = 0;
                    DataGame.xpNextRango = 2500;
                    DataGame.puntoJugadorTotales = 0;
                    DataGame.anteriorXp = 0;
                    DataGame.acumulaXp = 0;
                }
                // The score table comes last in the stream, so it is only rebuilt when every
                // player record was read.
                DataGame.mScores = new TopScoreListContainer(reader); // Cargar puntuaciones line 'top'
            }
            catch
            {
                // Values read before the failure, such as the preferences and any records already
                // added, are kept.
                DataGame.seHaCargadoDatos = false;
                // A fresh table is created only when none exists, so a table already in memory
                // survives a failed load.
                if (DataGame.mScores == null)
                {
                    DataGame.mScores = new TopScoreListContainer(1, 16);
                }
                DataGame.armasBloqueadas[0] = 0;
                DataGame.armasBloqueadas[1] = 1;
                DataGame.armasBloqueadas[2] = 1;
                DataGame.armasBloqueadas[3] = 1;
                DataGame.prestigioPlayer = 0;
                DataGame.prestigioNextPlayer = 1;
                DataGame.rangoPlayer = 1;
                DataGame.rangoNext = 2;
                DataGame.xp = 0;
                DataGame.xpNextRango = 2500;
                DataGame.puntoJugadorTotales = 0;
                DataGame.anteriorXp = 0;
                DataGame.acumulaXp = 0;
            }
            finally
            {
                // Closing the reader also closes the stream.
                if (reader != null)
                    reader.Close();
            }
        }
        #endregion

        /// <summary>
        /// This is called to help the device manager find the best possible device settings.  
        /// Here it is used to set the back buffer render target usage.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PrepareDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PlatformContents;
            // 4 samples, which GL drivers offer, rather than the maximum that a GL window may refuse.
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
        }

        protected override void Initialize()
        {                 


            base.Initialize();

            // base.Initialize runs first so the components, including the screen manager, are
            // initialized before PantallaValteTix is queued through the loading screen for
            // PlayerIndex.One.
            LoadingScreen.Load(_screenManager, false, PlayerIndex.One, new PantallaValteTix());
        }

        protected override void UnloadContent()
        {
            // Dispose all asset references (otherwise a few meg are left at exit?)
            soundBank.Dispose();
            // The banks are disposed before the engine they belong to.
            soundBank = null;
            waveBank.Dispose();
            waveBank = null;
            engine.Dispose();
            engine = null;
            // Releases SunBurn's assets before the base class unloads its content.
            sunBurnCoreSystem.Unload();
            sunBurnCoreSystem = null;
            base.UnloadContent();
        }

        protected override void Draw(GameTime gameTime)
        {
            // If the splash screen is not complete, just let it draw and return.
            if (!SplashScreenGameComponent.DisplayComplete)
            {
                base.Draw(gameTime);
                return;
            }

            // base.Draw draws every drawable component, the screen manager among them.
            base.Draw(gameTime); 
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        public static class Program
        {
            [STAThread]
            static void Main(string[] args)
            {
                // The DigitalRune licence is registered before the game, and with it the particle
                // manager, is constructed.
                DigitalRune.Licensing.AddSerialNumber(
                  "YOUR-DIGITALRUNE-SERIAL-NUMBER");

                // The using block disposes the game once Run returns at exit.
                using (AvatarForTress game = new AvatarForTress())
                {
                    game.Run();
                }
            }
        }
    }
}
