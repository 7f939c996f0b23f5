/*
 * Logo screen. It loads a texture, waits until SplashScreenGameComponent reports that its display
 * is complete, and then counts game time. After more than three seconds it removes itself and adds
 * the PressStart screen. While shown, the image is stretched over the viewport and tinted by the
 * screen's transition alpha.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using NetworkStateManagement;
using SynapseGaming.LightingSystem.Rendering;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// Clase que muestra la pantalla de Logo de MelroRa
    /// </summary>
    class PantallaValteTix : GameScreen
    {
        #region - - - - - - Atributos - - - - - -
       
        /// <summary>
        /// Retrasa la carga del siguiente menu o pantalla por algunos segundos (3)
        /// </summary>
        TimeSpan espera = new TimeSpan(0, 0, 3);

        /// <summary>
        /// Administra la carga de contenido
        /// </summary>
        ContentManager content;

        /// <summary>
        /// Textura contenedora de la imagen de pantalla
        /// </summary>
        Texture2D backgroundTexture;

        // tiempo temporizador que controla el tiempo de salida del logo
        float timerPantalla; // localmente, no de forma estatica como para que conjugue significado 
        // con otros timers y afecte otras pantallas.

        TimeSpan timeApha = TimeSpan.FromSeconds(0.5);
        #endregion

        #region - - - - - - Constructor/LoadContent/UnloadContent - - - - - -

        /// <summary>
        /// Contructor por defecto
        /// </summary>
        public PantallaValteTix()
        {
        }

        #region LoadContent
        /// <summary>
        /// Carga de contenido
        /// </summary>
        public override void LoadContent()
        {
            // The manager is created only on the first load, so reloading reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("menus/MelroRa");
            
        }

        /// <summary>
        /// Descarga de contenido
        /// </summary>
        public override void UnloadContent()
        {
            // para no dejar referencias colgando y evitar 
            // excepciones de goto background
            backgroundTexture = null;
            content.Unload();
            // Clearing the field before the base call leaves no texture reference on the screen
            // after unloading.
            base.UnloadContent();
        }
        #endregion
        #endregion

        #region - - - - - Metodo Update - - - - -

        /// <summary>
        /// Metodo Update de la clase
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // cuando la cámara ya haya hecho el splashscreen que te da al inicio de game component
            // no antes
            if (SplashScreenGameComponent.DisplayComplete)
                timerPantalla += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // espera.Seconds is the seconds part of the TimeSpan, which is 3 here. At 60 updates a
            // second, each adds about 0.0167, so the timer passes 3 after roughly 181 updates once
            // the splash is done.
            if (timerPantalla > espera.Seconds)
            {
                // Resetting before leaving keeps the timer from firing again if Update runs once
                // more.
                timerPantalla = 0.0f;
                quitaPantalla();
            }

            // Passing false keeps the base from transitioning this screen off while another screen
            // covers it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }
        #endregion

        /// <summary>
        /// Removes this screen first, then adds PressStart with no controlling player.
        /// </summary>
        public void quitaPantalla()
        {
            // elimina esta pantalla de la refencia de las otras
            ScreenManager.RemoveScreen(this);

            // agregamos la pantalla press start
            ScreenManager.AddScreen(new PressStart(), null);
        }

        #region - - - - - Metodo Draw - - - - -

        public override void Draw(GameTime gameTime)
        {
            // fijamos las referencias
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // The destination rectangle spans the whole viewport, so the texture is stretched to
            // the screen size whatever its own proportions.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // a quien queremos asignarle la textura
            Rectangle rectanguloTextura = new Rectangle(0, 0, viewport.Width, viewport.Height);
            
            // dibujamos
            spriteBatch.Begin();
            
            // Putting TransitionAlpha into all three color channels darkens the image toward black
            // during transitions, rather than making it transparent.
            spriteBatch.Draw(backgroundTexture, // textura
                rectanguloTextura, // donde se debe poner/renderizar
                new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha)); // color especial

                      
            spriteBatch.End();
        }
        #endregion
    }
}
