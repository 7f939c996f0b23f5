/*
 * Shows a full-screen table of the overall top scores held in DataGame.mScores. Each filled entry
 * is drawn as rank, gamertag and score over a background and a table texture, followed by a Back
 * prompt. The screen owns its own ContentManager, so its textures are released when it unloads.
 * Pressing cancel plays a click and removes the screen from the screen manager.
 */
namespace AvatarForTress
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using NetworkStateManagement;
    using DalriNo;

    internal class TablaRecors : GameScreen
    {
        private Texture2D backgroundTexture;
        private Texture2D tabla;

        private Texture2D botonB;
        private Cue sonido = null;
        /// <summary>
        /// Sixteen slots; any slot the fill leaves null is skipped when drawing.
        /// </summary>
        private TopScoreEntry[] page = new TopScoreEntry[0x10];		// Max entries per page!
        private ContentManager content;

        public TablaRecors()
        {
        }
        public override void LoadContent()
        {
            // The content manager is created only once, so loading the screen again reuses it
            // instead of building a second one.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>("Menus/Fondo");
            tabla = content.Load<Texture2D>("Menus/Puntos");
            botonB = content.Load<Texture2D>("menus/botonB");
        }
        public override void HandleInput(InputState input)
        {
            PlayerIndex noControllingPlayer;
            if (input.IsMenuCancel(this.ControllingPlayer, out noControllingPlayer))
            {
                // A cue is fetched fresh on each cancel and played once.
                sonido = AvatarForTress.soundBank.GetCue("menuBoton");
                sonido.Play();
                ScreenManager.RemoveScreen(this);
            }
        }
        public override void UnloadContent()
        {
            // Unloading the screen's content manager releases the background texture too.
            tabla.Dispose();
            tabla = null;
            botonB.Dispose();
            botonB = null;
            sonido = null;
            content.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            // Rows start 120 pixels down, and each drawn entry moves the next row by the font's
            // line spacing plus 3; with a 30-pixel spacing, rows land at 120, 153, 186 and so on.
            int Ypalabra = 120;
            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, new Vector2(0f, 0f), Color.White);

            ScreenManager.SpriteBatch.Draw(tabla, new Vector2(0f, 0f), Color.White);
            // The rows are filled only when the overall list has entries; otherwise only the
            // background, the table and the Back prompt are drawn.
            if (DataGame.mScores.getFullListSize(0) > 0)
            {
                DataGame.mScores.fillPageFromFullList(0, 0, page);
                for (int i = 0; i < page.Length; i++)
                {
                    // Null slots are skipped without advancing Y, so the filled entries stay
                    // packed together.
                    if (page[i] != null)
                    {
                        ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].RankAtLastPageFill.ToString(), new Vector2(205f, Ypalabra), Color.White);
                        ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Gamertag, new Vector2(260f, Ypalabra), Color.White);
                        ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Score.ToString(), new Vector2(940, Ypalabra), Color.White);
                        Ypalabra += ScreenManager.Font.LineSpacing + 3;
                    }
                }
            }
            ScreenManager.SpriteBatch.Draw(botonB, new Rectangle(1021, 642, 32, 32), Color.White);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Back", new Vector2(1057, 642), Color.White);

            ScreenManager.SpriteBatch.End();

        }


    }
}
