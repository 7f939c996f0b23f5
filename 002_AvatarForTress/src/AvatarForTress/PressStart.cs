/*
 * Shows the title screen, loads the shared audio and starts the menu music, then waits for a
 * player to press Start and ties that controller's signed-in profile to the shared DataGame state.
 * HandleInput asks for the profile's avatar through SignedInGamer_SignedIn. The asynchronous
 * callback in RRAvatarHelp then fills DataGame.avatarDescripcionJugador, which HandleInput polls
 * through the iniLoading and loadingAvatar flags before pushing MainMenuScreen. Until loading
 * begins, Draw pulses the press start prompt through valorAlpha; after that it spins a logo while
 * the avatar is awaited. LoadContent must run before Draw, which uses the textures it loads.
 */
using System;
using NetworkStateManagement;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace AvatarForTress
{
    class PressStart : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created on the first LoadContent call and emptied in UnloadContent; every texture of
        /// this screen is loaded through it.
        /// </summary>
        ContentManager content;
        Texture2D backgroundTexture;
        Texture2D textureTitulo;
        /// <summary>
        /// Opacity of the press start text; Draw moves it by velocidadAlpha and reverses direction
        /// when it leaves the 0 to 1 range.
        /// </summary>
        float valorAlpha;
        PlayerIndex mandoJugador;
        public static Cue musicStart;
        AudioCategory musicVolumen;

        /// <summary>
        /// Set on the first HandleInput call that finds an avatar description while iniLoading is
        /// true; the next call opens the main menu and clears both flags.
        /// </summary>
        bool loadingAvatar = false;
        /// <summary>
        /// True from the Start press that picks a profile until the main menu is pushed; it also
        /// switches Draw from the prompt to the spinning logo.
        /// </summary>
        bool iniLoading = false;
        /// <summary>
        /// Time base for the pulse: with velocidadAlpha at 0.5, valorAlpha changes by half the
        /// elapsed fraction of this 0.5 s, so a sweep from 0 to 1 takes about one second.
        /// </summary>
        TimeSpan timeApha = TimeSpan.FromSeconds(.5);
        float velocidadAlpha = .5f;
        
        /// <summary>
        /// Static so other code can hide the title without a reference to this screen; each new
        /// PressStart turns it back on.
        /// </summary>
        public static bool pintaTitulo = true;
        /// <summary>
        /// Its LoadAvatarDescription method is passed as the completion callback of the avatar
        /// request in SignedInGamer_SignedIn.
        /// </summary>
        RRAvatarHelp avatarHelp;
        Texture2D logo;
        #endregion

        #region Initialization

        public PressStart()
        {
            pintaTitulo = true;
            valorAlpha = 0f;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            avatarHelp = new RRAvatarHelp();
            loadingAvatar = false;
            iniLoading = false;

        }

        /// <summary>
        /// Asks for the avatar of DataGame.signedJugador once that profile is taken on;
        /// exceptions from the request are swallowed.
        /// </summary>
        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            
            if (DataGame.signedJugador != null)
            {
                try
                {
                    AvatarDescription.BeginGetFromGamer(DataGame.signedJugador, avatarHelp.LoadAvatarDescription, null);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region Load Contents

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                // Uses the game's service container with the Content root; created only once, so
                // reloading keeps the same manager.
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            textureTitulo = content.Load<Texture2D>("Menus/titulo");
            backgroundTexture = content.Load<Texture2D>("Menus/Fondo");

            logo = content.Load<Texture2D>("Cat");

            #region musica
            // The engine and banks live in static fields on AvatarForTress, so they are built only
            // the first time any PressStart loads content.
            if (AvatarForTress.engine == null)
            {
                AvatarForTress.engine = new AudioEngine(@"Content\AvatarFortressSound2.xgs");
            }

            if (AvatarForTress.soundBank == null)
            {
                AvatarForTress.soundBank = new SoundBank(AvatarForTress.engine, @"Content\Sound Bank.xsb");
            }

            if (AvatarForTress.waveBank == null)
            {
                AvatarForTress.waveBank = new WaveBank(AvatarForTress.engine, @"Content\Wave Bank.xwb");

                // The categories, the menu cue and its playback are set up only together with the
                // wave bank, so returning to this screen later neither fetches a new cue nor
                // restarts the music.
                DataGame.fxVolumen = AvatarForTress.engine.GetCategory("Default");
                DataGame.musicVolumen = AvatarForTress.engine.GetCategory("Music");

                DataGame.musicaMenus = AvatarForTress.soundBank.GetCue("musicaMenus");

                if (DataGame.musicaMenus != null && !DataGame.musicaMenus.IsPlaying)
                {
                    DataGame.musicaMenus.Play();
                }
                
            }
            #endregion
        }
        #endregion

        #region Unload Contents
        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            backgroundTexture = null;
            textureTitulo = null;
            
            // Releases every asset loaded through this screen's ContentManager, the logo included.
            content.Unload();
        }
        #endregion

        #region update and draw

        /// <summary>
        /// Waits for a player to press Start, signs the player in and
        /// opens the main menu once the avatar description is loaded.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Sets these flags on every call while this screen is active, not just once.
            if (IsActive)
            {
                DataGame.pressStartActive = true;
                DataGame.gamePlay = GameState.Menus;
            }

            // mandoJugador receives the controller that pressed Start and is used below to look up
            // its profile.
            if (input.IsPressStart(null, out mandoJugador))
            {
                DataGame.NombreGamertagJugador = "";

                // Null when no profile is signed in on that controller.
                SignedInGamer signedJugador = SignedInGamer.SignedInGamers[mandoJugador];
                if (signedJugador == null)
                {
                    DataGame.avatarDescripcionJugador = null;
                    DataGame.datosIniciados = false;

                    DataGame.signedJugador = null;
                    DataGame.seHaCargadoDatos = false;
                    DataGame.datosIniciados = false;
                    iniLoading = false;

                    // Opens the sign-in guide for one profile; iniLoading stays false, so nothing
                    // more happens until Start is pressed again with a profile signed in.
                    Guide.ShowSignIn(1, false);
                    signedJugador = SignedInGamer.SignedInGamers[mandoJugador];
                }
                else if (!iniLoading && signedJugador != null)
                {
                    // First sign-in since start-up: choose storage, remember this controller and
                    // profile, set presence to AtMenu, and ask for the profile's avatar.
                    if (DataGame.signedJugador == null)
                    {
                        AvatarForTress.SelectStorage();
                        DataGame.playerIndex = mandoJugador;
                        DataGame.avatarDescripcionJugador = null;
                        DataGame.datosIniciados = false;

                        DataGame.signedJugador = signedJugador;

                        DataGame.signedJugador.Presence.PresenceMode = GamerPresenceMode.AtMenu;

                        DataGame.seHaCargadoDatos = false;
                        DataGame.datosIniciados = false;

                        iniLoading = true;

                        // The profile is already signed in, so no sign-in event is coming:
                        // the avatar is asked for now.
                        SignedInGamer_SignedIn(this, null);
                    }
                    else if (DataGame.signedJugador != signedJugador)
                    {
                        AvatarForTress.SelectStorage();
                        DataGame.playerIndex = mandoJugador;

                        DataGame.avatarDescripcionJugador = null;
                        DataGame.datosIniciados = false;
                        DataGame.signedJugador = signedJugador;
                     
                        DataGame.seHaCargadoDatos = false;
                        DataGame.datosIniciados = false;

                        iniLoading = true;

                        SignedInGamer_SignedIn(this, null);
                    }
                    else
                    {
                        // Same profile again, so no new request is made; the wait below then
                        // depends on DataGame.avatarDescripcionJugador already being non-null.
                        DataGame.datosIniciados = true;
                        iniLoading = true;
                    }
                }
            }

            // Two steps: the first call that sees a description sets loadingAvatar, and the
            // following call pushes MainMenuScreen for DataGame.playerIndex, so the menu opens one
            // input pass after the callback has stored the description.
            if (iniLoading)
            {
                if (!loadingAvatar)
                {
                    if (DataGame.avatarDescripcionJugador != null)
                    {
                        loadingAvatar = true;
                    }
                }
                else
                {
                    iniLoading = false;
                    loadingAvatar = false;

                    DataGame.pressStartActive = false;

                    ScreenManager.AddScreen(new MainMenuScreen(), DataGame.playerIndex);
                }
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Updates the state of the background screen. Unlike most screens, the
        /// background screen remains active even when it is covered by other screens.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, 
                                                       bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps the base transition logic from treating
            // this screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin();

            
            // TransitionAlpha is used as the gray level, so the background fades in from black and
            // back out to black during transitions.
            spriteBatch.Draw(backgroundTexture, fullscreen, 
                             new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));

            if (pintaTitulo)
            {
                // Fixed 1280 by 241 rectangle at the top-left, sized for a 1280-pixel-wide layout
                // rather than taken from the viewport.
                spriteBatch.Draw(textureTitulo, new Rectangle(0, 0, 1280, 241),
                                            new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }

            if (IsActive)
            {
                // Example at 60 frames per second: 16.7 / 500 = 0.033, and times 0.5 that gives a
                // step of about 0.017 per frame.
                float updateSpeed = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / timeApha.TotalMilliseconds);
                valorAlpha += updateSpeed * velocidadAlpha;

                // The step is applied before this check, so valorAlpha overshoots a little past 1
                // or below 0 for one frame before the reversed step brings it back.
                if (valorAlpha > 1f || valorAlpha < 0)
                {
                    velocidadAlpha = -velocidadAlpha;
                }

                if (!iniLoading)
                {
                    // Centered horizontally on a 1280-pixel-wide layout at height 560, using the
                    // measured text width.
                    Vector2 menuPositionText = ScreenManager.Font.MeasureString("Press Start");

                    spriteBatch.DrawString(ScreenManager.Font, "press start",
                    new Vector2(1280 / 2 - menuPositionText.X / 2, 560),
                    Color.White * valorAlpha);
                }
                else
                {

                    // Both origin components equal the logo width; halved below, this gives the
                    // logo's center for a square image, so it spins in place.
                    Vector2 origen = new Vector2(logo.Width);
                    // Turns 3 radians per second of total game time.
                    float rotacion = (float)(gameTime.TotalGameTime.TotalSeconds) * 3;
                    spriteBatch.Draw(logo,
                        new Vector2(1180, 680),
                        null,
                        Color.White,
                        rotacion,
                        origen / 2,
                        1.0f,
                        SpriteEffects.None,
                        0.0f);

                }
            }

            spriteBatch.End();
        }
        #endregion
    }
}
