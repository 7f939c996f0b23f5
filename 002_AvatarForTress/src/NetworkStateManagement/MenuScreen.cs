/*
 * Provides the shared menu behaviour that derived screens build on. HandleInput moves
 * selectedEntry up or down with wrap-around, plays a menu cue, and routes select or cancel presses
 * to the overridable OnSelectEntry and OnCancel. Update marks the entry at selectedEntry as
 * selected only while the screen is active, copies that entry's text into menuActivo, and lets
 * each MenuEntry update itself. Draw first recomputes entry positions with
 * UpdateMenuEntryLocations, then paints a bar behind each entry, a selector bar over the selected
 * one, the entries and finally the title. Derived screens fill MenuEntries in their constructors,
 * and LoadContent must run before Draw so the bar textures exist.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using AvatarForTress;
using NetworkStateManagement;
#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Index into menuEntries of the highlighted entry. For a non-empty menu, HandleInput keeps
        /// it in 0..Count-1 by wrapping; Update and Draw compare each entry's index against it.
        /// </summary>
        int selectedEntry = 0;
        string menuTitle;
        public string menuActivo;
        /// <summary>
        /// Each holds only the last cue fetched from the shared sound bank, because every move,
        /// select or cancel press fetches a fresh cue and overwrites the field.
        /// </summary>
        public Cue entrar;
        public Cue move;
        /// <summary>
        /// Loaded in LoadContent and stretched by Draw to a 680 by 48 rectangle behind each entry;
        /// barraSelector is drawn only behind the selected entry.
        /// </summary>
        Texture2D barraMenu;
        Texture2D barraSelector;
        
        /// <summary>
        /// Chooses the horizontal layout in UpdateMenuEntryLocations: when true each entry is
        /// centred on X = 640, and when false every entry starts at X = 315.
        /// </summary>
        private bool centrado = true;
        /// <summary>
        /// Created on the first LoadContent and reused afterwards, so loading content again does
        /// not make a second manager.
        /// </summary>
        ContentManager content;
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Nos devuelve si el menu esta centrado
        /// </summary>
        public bool SetCentrado
        {
            get { return centrado; }
            set { centrado = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            // Draw multiplies its colours by TransitionAlpha, so the bars, entries and title fade
            // over these 0.2-second transitions.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Draw uses both textures without a null check, so LoadContent must have run before
            // the first Draw; the asset paths are relative to the Content root above.
            barraMenu = content.Load<Texture2D>("Menus/menuA");
            barraSelector = content.Load<Texture2D>("Menus/MenuSelector");
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Looks up the gamer signed in on DataGame.playerIndex. If no one is signed in there,
            // the entry is null and the game is sent back to PressStart through the loading
            // screen.
            SignedInGamer gamer = Gamer.SignedInGamers[DataGame.playerIndex];

            if (gamer == null)
            {
                LoadingScreen.Load(ScreenManager, false, DataGame.playerIndex, new PressStart(), null);
                return;
            }
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;
                
                // The MenuMover cue plays on every up press, including a press that wraps around.
                move = AvatarForTress.AvatarForTress.soundBank.GetCue("MenuMover");
                if (move.IsPlaying == false)
                {
                    move.Play();
                }
                else
                {
                    move.Stop(AudioStopOptions.Immediate);
                    move.Play();
                }
                // Wraps to the last entry: with 3 entries, moving up from index 0 gives -1 and
                // then 2.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;
                move = AvatarForTress.AvatarForTress.soundBank.GetCue("MenuMover");
                if (move.IsPlaying == false)
                {
                    move.Play();
                }
                else
                {
                    move.Stop(AudioStopOptions.Immediate);
                    move.Play();
                }
                // Wraps past the end to the first entry: with 3 entries, moving down from index 2
                // gives 3 and then 0.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // The entry's handler runs before the menuBoton cue is fetched, so a handler that
                // opens another screen still gets the click sound from this screen.
                OnSelectEntry(selectedEntry, playerIndex);
                // Activa sonido de menu
                entrar = AvatarForTress.AvatarForTress.soundBank.GetCue("menuBoton");
                if (entrar.IsPlaying == false)
                {
                    entrar.Play();
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Cancel runs OnCancel first and then plays the same menuBoton cue that select
                // uses.
                OnCancel(playerIndex);
                entrar = AvatarForTress.AvatarForTress.soundBank.GetCue("menuBoton");
                if (entrar.IsPlaying == false)
                {
                    entrar.Play();
                }

            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Raises the chosen entry's Selected event with the player who pressed select. The
            // index is selectedEntry, which the wrap logic keeps in range while the menu has
            // entries.
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Lets OnCancel be attached directly to a MenuEntry.Selected event, as MenuTipoJuego
            // does for its exit entry. It forwards the player who made the choice.
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the locations of the menu entries. By default, the menu is centered on the screen.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            // start at Y = 240 so the title is displayed clearly.
            Vector2 position = new Vector2(0f, 240);
            // update each menu entry's location in turn
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // each entry is to be centered in the Viewport horizontally
                if (centrado)
                {
                    // Example: an entry 200 pixels wide is centred on 640, so it starts at 640 -
                    // 100 = 540.
                    position.X = (640) - menuEntry.GetWidth(this) / 2;
                }
                else
                {
                    position.X = 315;
                }

                // each subsequent entry starts 24 pixels below the entry before it 
                position.Y += 24;
                // Position is the entry's top after the 24-pixel gap. Starting from 240,
                // 30-pixel-high entries sit at Y = 264, then 264 + 30 + 24 = 318.
                menuEntry.Position = position;

                // move down for the next menu entry
                position.Y += menuEntry.GetHeight(this);
            }
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Selection requires IsActive. While another screen has focus, no entry is
                // selected and menuActivo keeps its last value.
                bool isSelected = IsActive && (i == selectedEntry);

                if (isSelected)
                {
                    // menuActivo is public and records the text of the currently highlighted entry
                    // for other code to read.
                    menuActivo = menuEntries[i].Text;
                }

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Positions are recomputed every frame before anything is drawn, so changes to entry
            // widths or to centrado show up at once.
            UpdateMenuEntryLocations();

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // The title is centred horizontally at Y = 175 by using half its measured size as the
            // draw origin.
            Vector2 position = new Vector2(graphics.Viewport.Width / 2, 175);
            position.Y = 175;
            Vector2 origin = font.MeasureString(menuTitle) / 2;

            Color color = Color.White * TransitionAlpha;

            // La escala de los textos
            float scale = 1f;
            // Actualizacion de los menus.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);
                // The bar's top is the entry's Y minus its height plus 10. A 30-pixel entry at Y =
                // 264 gets a bar from Y = 244 to 292, spanning X = 300 to 980.
                spriteBatch.Draw(barraMenu, new Rectangle(300, (int)menuEntry.Position.Y - menuEntry.GetHeight(this) + 10, 680, 48), Color.White * TransitionAlpha);
                if (isSelected)
                {
                    // The selector is drawn over the plain bar, and both are drawn before the
                    // entry, so the entry text lands on top in SpriteBatch's default call order.
                    spriteBatch.Draw(barraSelector, new Rectangle(300, (int)menuEntry.Position.Y - menuEntry.GetHeight(this) + 10, 680, 48), Color.White * TransitionAlpha);
                }

                menuEntry.Draw(this, isSelected, gameTime);
            }

            // The title is drawn last, after all entries, with the same fade colour.
            spriteBatch.DrawString(font, menuTitle, position, color, 0, origin, scale, SpriteEffects.None, 0);
            spriteBatch.End();
        }

        #endregion
    }
}
