/*
 * A pause menu with three entries: resume, options and quit. Building it marks the game as paused
 * and in the pause menu through DataGame. Resume goes through OnCancel, which clears the paused
 * flag before the base cancel runs. Quit depends on the stored session: with none, it loads the
 * press-start and main menu screens through a loading screen; with one, it leaves the session
 * through NetworkSessionComponent. Both quit paths use DataGame.playerIndex rather than the index
 * of the player who chose the entry.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;


using Microsoft.Xna.Framework.Net;
using AvatarForTress;
#endregion 

namespace NetworkStateManagement
{
    internal class PauseMenuScreen : MenuScreen
    {
        NetworkSession _networkSession;

#region Constructor

public PauseMenuScreen(NetworkSession  networkSession)
        : base(AvatarForTress.Resources.Paused)
    {
            // A null session means offline play, and the quit handler decides its path from this.
            _networkSession = networkSession;


            // Both flags are set as soon as the screen is built, before it is shown.
            DataGame.gameInPaused = true;
            DataGame.inMenuPause = true;
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry(AvatarForTress.Resources.ResumeGame);


            MenuEntry optionsMenuEntry = new MenuEntry("Options");

            MenuEntry quitGameMenuEntry = new MenuEntry(AvatarForTress.Resources.QuitGame);

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += this.OnCancel;
            
            optionsMenuEntry.Selected += optionsMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            // Entries appear in the order they are added: resume, options, quit.
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
    }

#endregion 

        #region user input

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            
        }
        #endregion

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void optionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The options screen is pushed over this menu for the player who made the choice, so
            // closing it returns here.
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Clears only gameInPaused; inMenuPause stays as set in the constructor.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            DataGame.gameInPaused = false;
            base.OnCancel(playerIndex);
        }
        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            //if you are in a online game you have to abandon the game
            if(_networkSession==null)
            LoadingScreen.Load(ScreenManager, true, DataGame.playerIndex, new PressStart(),new MainMenuScreen());
            else
                NetworkSessionComponent.LeaveSession(ScreenManager, DataGame.playerIndex);

        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            
        }

        #endregion

    }
}
