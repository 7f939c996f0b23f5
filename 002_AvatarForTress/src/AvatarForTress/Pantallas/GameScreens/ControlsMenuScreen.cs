/*
 * Shows the controls help image with a B-button Back prompt and removes itself when the
 * controlling player cancels, playing a menu cue from the game's shared sound bank.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using NetworkStateManagement;

namespace AvatarForTress.Pantallas.GameScreens
{
    class ControlsMenuScreen : GameScreen
    { Cue sonido;
        ContentManager content;
        Texture2D controlesTexture, botonB;
        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlsMenuScreen()
        {
        }

        public override void LoadContent()
        {
            // Created on the first load only, and owned by this screen rather than the game's main
            // content manager.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services,
                                             "Content");
            }
                        controlesTexture = content.Load<Texture2D>("menus/Controles");

                        botonB = content.Load<Texture2D>("Menus/botonB");
            

        }
        public override void UnloadContent()
        {
           
            botonB = null;
            controlesTexture = null;
            content.Unload();
        }
        public override void HandleInput(InputState input)
        {
            // We also want to let the player back out of the screen
            PlayerIndex i;
            if (input.IsMenuCancel(ControllingPlayer, out i))
            {
                // GetCue returns a new cue on each cancel, and the screen is removed right after
                // the cue starts.
                sonido = AvatarForTress.soundBank.GetCue("menuBoton");
                sonido.Play();
                ScreenManager.RemoveScreen(this);
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
           

            // All four channels take TransitionAlpha because XNA 4 sprites use premultiplied
            // alpha; scaling color and alpha together fades the image in and out during
            // transitions.
            ScreenManager.SpriteBatch.Draw(controlesTexture, new Vector2(0, 157), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, Vector2.Zero, 1, SpriteEffects.None, 1);

            // The 32-pixel button starts at x 853 and the text at x 889, leaving a 4-pixel gap.
            ScreenManager.SpriteBatch.Draw(botonB, new Rectangle(853, 628, 32, 32), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            // Draw the text itself
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Back", new Vector2(889, 628), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            
            ScreenManager.SpriteBatch.End();
        }
    }
}
