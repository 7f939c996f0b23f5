/*
 * Builds the game-type menu. Its entries start a solo game, start an online player match, or exit
 * through the inherited cancel path. The solo entry stops the menu music and loads
 * GamePlayFortress through the loading screen. The player-match entry shows a profile sign-in
 * screen; once that raises ProfileSignedIn, it starts NetworkSession.BeginFind behind a
 * NetworkBusyScreen whose completion lands in FindSessionsOperationCompletedLive. That method
 * either joins a listed session with room or creates a new twelve-gamer match, and each path ends
 * in a completion handler that wraps the session in a NetworkSessionComponent and opens
 * LobbyScreen, or shows a NetworkErrorScreen on failure. DataGame.numeroSesionUnido carries
 * between searches which listed session to try next.
 */
#region Using Statements
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;
using DigitalRune.Geometry;
using DigitalRune.Physics;
using DigitalRune.Physics.Forces;
using DigitalRune.Physics.Specialized;
using DigitalRune.Animation.Character;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MenuTipoJuego : MenuScreen
    {

        RRAvatarHelp avatarHelp;

        // Resources for drawing.
        ContentManager content;
        AvailableNetworkSessionCollection availableSessions;
        #region Initialization
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MenuTipoJuego() : base("")
        {
            // Create our menu entries.
            MenuEntry singlePlayerMenuEntry = new MenuEntry(Resources.SinglePlayer); //"One Player"
            MenuEntry liveMenuEntry = new MenuEntry(Resources.PlayerMatch); //"Player Match"
            MenuEntry systemLinkMenuEntry = new MenuEntry(Resources.SystemLink); //"System Link"
            MenuEntry exitMenuEntry = new MenuEntry(Resources.Exit); // "Exit"

            // Hook up menu event handlers.            
            singlePlayerMenuEntry.Selected += SinglePlayerMenuEntrySelected;
            liveMenuEntry.Selected += LiveMenuEntrySelected;
            systemLinkMenuEntry.Selected += SystemLinkMenuEntrySelected;
            // The exit entry uses the inherited OnCancel helper, so choosing it behaves exactly
            // like pressing cancel.
            exitMenuEntry.Selected += OnCancel;
            
            // Add entries to the menu.
            MenuEntries.Add(singlePlayerMenuEntry);
            // Entries are added in this order, so index 0 is the solo game, 1 the player match and
            // 2 exit.
            MenuEntries.Add(liveMenuEntry);
            MenuEntries.Add(exitMenuEntry);

        }
        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // Create a new content manager to load content used just by this screen.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            // base.LoadContent loads the bar textures into MenuScreen's own ContentManager, which
            // is separate from the one created here.
            base.LoadContent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event handler for when the Single Player menu entry is selected.
        /// </summary>
        void SinglePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The menu music may not exist yet, hence the null check. When it is playing, it is
            // stopped immediately before the game screen is loaded.
            if (DataGame.musicaMenus != null)
            {
                if (DataGame.musicaMenus.IsPlaying)
                    DataGame.musicaMenus.Stop(AudioStopOptions.Immediate);
            }
            // Runs on DataGame.playerIndex rather than e.PlayerIndex, so the stored player
            // controls the game no matter who pressed select.
            LoadingScreen.Load(ScreenManager, true, DataGame.playerIndex, new GamePlayFortress(ScreenManager, null));
        }

        /// <summary>
        /// Event handler for when the Player Match menu entry is selected.
        /// </summary>
        void LiveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The session type given here flows into both the sign-in screen and the session
            // search.
            CreateOrFindSession(NetworkSessionType.PlayerMatch, e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the System Link menu entry is selected.
        /// </summary>
        void SystemLinkMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CreateOrFindSession2(NetworkSessionType.SystemLink, e.PlayerIndex);
        }


        /// <summary>
        ///Creates a new session for live or system link mode, or (if one already exists)
        ///finds and joins.
        /// </summary>
        void CreateOrFindSession(NetworkSessionType sessionType, PlayerIndex playerIndex)
        {
            /// First, we require a profile to log in.
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen(sessionType);

            // Hook an event handler on the completion of the profile sign in screen, to then include the next screen once the profile sign in has been completed. 
            profileSignIn.ProfileSignedIn += delegate(object sender1, EventArgs e1)
            {
                // just in case...                 
                try
                {

                    // Uses the gamers chosen for ControllingPlayer, so this menu needs a
                    // controlling player for the cast. Any exception inside this block is caught
                    // and shown on an error screen.
                    System.Collections.Generic.IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(sessionType, (PlayerIndex)ControllingPlayer);

                    // Begin the asynchronous call to find the session
                    IAsyncResult result = NetworkSession.BeginFind(sessionType, gamers, null, null, null);

                    // The IAsyncResult returned by NetworkSession.BeginFind() does not provide an AsyncWaitHandle to the result, so we need to poll for its completion 
                    NetworkBusyScreen netBusy = new NetworkBusyScreen(result);

                    // Hook the event handler on completion of the call
                    netBusy.OperationCompleted += FindSessionsOperationCompletedLive;

                    // Add the screen
                    ScreenManager.AddScreen(netBusy, ControllingPlayer);
                }
                catch (Exception ex)
                {
                    ScreenManager.AddScreen(new NetworkErrorScreen(ex), ControllingPlayer);
                }
            };

            // Once network sign-in completed, add the screen, and show the next screen.
            ScreenManager.AddScreen(profileSignIn, playerIndex);
        }

        /// <summary>
        /// Event handler for when the find session operation has completed
        /// </summary>
        void FindSessionsOperationCompletedLive(object sender, OperationCompletedEventArgs e)
        {
            // Set only by the inner error catch and shown after the loop; join and create paths
            // add their own busy screens instead.
            GameScreen screen = null;

            // Complete the search for sessions, if one exists, join, otherwise create a new one
            bool join = false;
            // Loop state. limit caps how far numeroSesionUnido may advance after failed joins. A
            // cleared matchmaking forces the create path on the next pass. matchmakingMax picks
            // create over join for the current pass. join ends the loop once a join, create or
            // error has been reached. intentos counts passes.
            int limit = 3;
            bool matchmakingMax = false;
            bool matchmaking = true;
            bool incremento = false;
            int intentos = 0;
            try
            {
                // EndFind must receive the IAsyncResult from BeginFind; any exception here goes to
                // the outer catch, which shows an error screen. The found list is kept in the
                // field, which the join handler disposes.
                availableSessions = NetworkSession.EndFind(e.AsyncResult);

                do
                {
                    try
                    {
                        // Do we have any available sessions
                        
                        if (availableSessions.Count > 0 && matchmaking)
                        {
                            matchmakingMax = false;

                        }
                        else
                        {
                            matchmakingMax = true;
                        }
                        
                        // if not, then we need to create a new one
                        if (matchmakingMax)
                        {
                            join = true;

                            // A prerequisite of network shutdown is to dispose of all gamers
                            availableSessions.Dispose();

                            // Kick off the create session process
                            try
                            {
                                System.Collections.Generic.IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(NetworkSessionType.PlayerMatch, (PlayerIndex)ControllingPlayer);

                                // Always creates a PlayerMatch allowing 12 gamers with no private
                                // slots, whatever type was searched. The busy screen hands its
                                // completion to CreateSessionOperationCompleted.
                                IAsyncResult result = NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch,
                                    gamers,
                                    NetworkSessionComponent.MaxGamers, 0, // Private slots
                                    null, null, null);

                                NetworkBusyScreen busy = new NetworkBusyScreen(result);

                                busy.OperationCompleted += CreateSessionOperationCompleted;

                                ScreenManager.AddScreen(busy, ControllingPlayer);
                            }
                            catch (Exception ex)
                            {
                                // A create call that throws immediately shows its error here. join
                                // is already true, so the loop still ends.
                                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);

                                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
                            }
                        }
                        else
                        {

                            matchmaking = true;

                            try
                            {
                                // When the stored index is past the end of the list and there is
                                // any session, it restarts at 0. For example, index 5 with 3
                                // sessions becomes 0, and limit += 0 leaves limit unchanged.
                                if (DataGame.numeroSesionUnido > availableSessions.Count - 1)
                                {
                                    if (availableSessions.Count > 0)
                                    {
                                        DataGame.numeroSesionUnido = 0;
                                        limit += DataGame.numeroSesionUnido;
                                        incremento = true;
                                    }
                                    else
                                    {
                                        matchmakingMax = true;
                                        matchmaking = false;
                                    }
                                    
                                }
                                // A session with more than 11 gamers counts as full. The code then
                                // looks for one with fewer than 12, first from the current index
                                // onward and then from 0; if none is found, this pass switches to
                                // create. Example: counts 12, 5, 12 with index 0 select index 1.
                                if (availableSessions[DataGame.numeroSesionUnido].CurrentGamerCount > 11) //12
                                {
                                    bool cambiodesesion = false;
                                    for (int i = DataGame.numeroSesionUnido;i<availableSessions.Count;i++)
                                    {
                                        if (availableSessions[i].CurrentGamerCount < NetworkSessionComponent.MaxGamers)
                                        {
                                            cambiodesesion = true;
                                            DataGame.numeroSesionUnido = i;
                                            break;
                                        }
                                    }
                                    if (!cambiodesesion)
                                    {
                                        for (int i = 0; i < availableSessions.Count; i++)
                                        {
                                            if (availableSessions[i].CurrentGamerCount < NetworkSessionComponent.MaxGamers)
                                            {
                                                cambiodesesion = true;
                                                DataGame.numeroSesionUnido = i;
                                                break;
                                            }
                                        }
                                        if (!cambiodesesion)
                                        {
                                            matchmakingMax = true;
                                            matchmaking = false;
                                        }
                                    }
                                }
                                if (!matchmakingMax)
                                {
                                    // Joins the chosen session and advances numeroSesionUnido, so
                                    // the next search from this menu starts at the following
                                    // listed session.
                                    IAsyncResult result = NetworkSession.BeginJoin(availableSessions[DataGame.numeroSesionUnido], null, null);
                                    NetworkBusyScreen busy = new NetworkBusyScreen(result);

                                    // Hook the completion event, and add the screen.
                                    busy.OperationCompleted += JoinSessionOperationCompleted;
                                    join = true;
                                    DataGame.numeroSesionUnido++;
                                    ScreenManager.AddScreen(busy, ControllingPlayer);
                                }

                            }
                            catch (Exception)
                            {
                                // A failed join attempt moves on to the next session. On the first
                                // failure, limit grows by the index at that moment, so index 2
                                // makes limit 5. Once the index passes the list's end (reset to 0)
                                // or passes limit, the next pass creates a session instead.
                                if (incremento != true)
                                {
                                    limit += DataGame.numeroSesionUnido;
                                    incremento = true;
                                }
                                DataGame.numeroSesionUnido++;
                                if (DataGame.numeroSesionUnido > availableSessions.Count - 1)
                                {
                                    matchmakingMax = true;
                                    matchmaking = false;
                                    DataGame.numeroSesionUnido = 0;
                                }
                                else if (DataGame.numeroSesionUnido > limit)
                                {
                                    matchmakingMax = true;
                                    matchmaking = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An unexpected error in a pass ends the loop and keeps a
                        // NetworkErrorScreen in screen, which is shown after the loop.
                        join = true;
                        matchmakingMax = false;
                        screen = new NetworkErrorScreen(ex);
                    }
                    // After more than 10 passes, the 12th pass is forced onto the create path,
                    // which sets join and ends the loop.
                    intentos++;
                    if (intentos > 10)
                    {
                        matchmakingMax = true;
                        matchmaking = false;
                    }
                } while (!join);
            }
            catch (Exception ex)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }

            // If we reached failure, then we go to an empty menu, otherwise continue to the lobby
            if (screen != null)
            {
                ScreenManager.AddScreen(screen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when create new session operation has completed.
        /// </summary>
        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // Create is complete, and we need to end the creation of the Network Sessions
                NetworkSession session = NetworkSession.EndCreate(e.AsyncResult);

                // Lets the session pass to another host and lets players join after it has
                // started, so the created match stays open to later matchmaking.
                session.AllowHostMigration = true;
                session.AllowJoinInProgress = true;

                // Create and start the network session component, passing in all needed properties, and then add it to our components list (done automatically within the component)
                NetworkSessionComponent.Create(ScreenManager, session);

                // Show the lobby to wait for players to join
                ScreenManager.AddScreen(new LobbyScreen(session), null);
            }
            catch (Exception ex)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when join session operation has completed.
        /// </summary>
        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // Any failure from EndJoin, or from setting up the session afterwards, shows the
                // error screen below instead of the lobby.
                NetworkSession session = NetworkSession.EndJoin(e.AsyncResult);
                // Create and start the network session component, passing in required parameters and then add it to the screen manager components list.
                NetworkSessionComponent.Create(ScreenManager, session);

                // Take the next screen
                ScreenManager.AddScreen(new LobbyScreen(session), null);

                if (availableSessions != null)
                    availableSessions.Dispose();
            }
            catch (Exception ex)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        ///Creates a new session for live or system link mode, or (if one already exists)
        ///finds and joins.
        /// </summary>
        void CreateOrFindSession2(NetworkSessionType sessionType, PlayerIndex playerIndex)
        {
            /// First, we require a profile to log in.
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen(sessionType);

            // Hook an event handler on the completion of the profile sign in screen, to then include the next screen once the profile sign in has been completed. 
            profileSignIn.ProfileSignedIn += delegate(object sender1, EventArgs e1)
            {
                /// Check if a network session is already setup
                GameScreen createScreen = new CreateOrFindSessionScreen(sessionType);

                // Add the screen, and show the next screen. 
                ScreenManager.AddScreen(createScreen, playerIndex);
            };

            // Once network sign-in completed, add the screen, and show the next screen.
            ScreenManager.AddScreen(profileSignIn, playerIndex);
        }

        #endregion

        #region Handle Input
        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(NetworkStateManagement.InputState input)
        {
            // Adds nothing of its own; navigation, select, cancel and their sounds all come from
            // MenuScreen.
            base.HandleInput(input);
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Ends the message box operation.
        /// </summary>
        private void FinMensage(IAsyncResult result)
        {
            Microsoft.Xna.Framework.GamerServices.Guide.EndShowMessageBox(result);
        }

        #endregion

        /// <summary>
        /// When the user cancels the menu, the screen is closed.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
        }
        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Closes the whole game, not just this screen.
            ScreenManager.Game.Exit();
        }
    }
}
