/*
 * A menu screen that starts networking for one session type, either PlayerMatch or SystemLink.
 * Each entry starts an asynchronous create or find call and hands the IAsyncResult to a
 * NetworkBusyScreen, whose OperationCompleted event brings control back to the matching completion
 * handler here. 'Play Online' finds sessions and joins one with fewer than 12 gamers, stepping
 * through the list across attempts with the shared DataGame.numeroSesionUnido index. If no session
 * can be joined, it creates one instead. A successful create or join ends in a LobbyScreen, and
 * failures mostly end in a NetworkErrorScreen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using AvatarForTress;


namespace NetworkStateManagement
{
    class CreateOrFindSessionScreen : MenuScreen
    {
        /// <summary>
        /// Set once in the constructor and reused for every create and find call, so every session
        /// this screen touches is of the same type.
        /// </summary>
        NetworkSessionType sessionType;
        /// <summary>
        /// Set by FindSessionsOperationCompletedLive, which disposes it before creating a session;
        /// JoinSessionOperationCompleted disposes it after a join.
        /// </summary>
        AvailableNetworkSessionCollection availableSessions;
        

        /// <summary>
        /// The title is resolved in the base call before this body runs, so an unsupported session
        /// type throws before any entries are built.
        /// </summary>
        public CreateOrFindSessionScreen(NetworkSessionType sessionType)
            : base(GetMenuTitle(sessionType))
        {
            this.sessionType = sessionType;

            MenuEntry playOnlineMenuEntry = new MenuEntry("Play Online");
            MenuEntry createMenuEntry = new MenuEntry(Resources.CreateSession);
            MenuEntry findMenuEntry = new MenuEntry(Resources.FindSessions);
            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);

            playOnlineMenuEntry.Selected += PlayOnlineMenuEntrySelected;
            createMenuEntry.Selected += CreateSessionMenuEntrySelected;
            findMenuEntry.Selected += FindSessionsMenuEntrySelected;
            // Back shares the cancel handler, so selecting it behaves like pressing cancel.
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(playOnlineMenuEntry);
            MenuEntries.Add(createMenuEntry);
            MenuEntries.Add(findMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }
        

        /// <summary>
        /// Only PlayerMatch and SystemLink have titles; any other value, such as Local, throws
        /// NotSupportedException.
        /// </summary>
        static string GetMenuTitle(NetworkSessionType sessionType)
        {
            switch (sessionType)
            {
                case NetworkSessionType.PlayerMatch:
                    return Resources.PlayerMatch;

                case NetworkSessionType.SystemLink:
                    return Resources.SystemLink;

                default:
                    throw new NotSupportedException();
            }
        }
        void PlayOnlineMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                // ControllingPlayer.Value throws when there is no controlling player. That
                // failure, and any failure to start the find, is shown on an error screen.
                IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                // No search properties are passed, so the search is not filtered by session
                // properties.
                IAsyncResult result = NetworkSession.BeginFind(sessionType, gamers, null, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);

                // Sends the result to the automatic join logic rather than to the selectable list
                // used by Find Sessions.
                busyScreen.OperationCompleted += FindSessionsOperationCompletedLive;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception ex)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(ex), ControllingPlayer);
            }
        }
        /// <summary>
        /// Loops until a join has started, a create has started, or an unexpected error occurs.
        /// Together, tengoSesion and noTengoSesionDisponible choose the branch: once a pass gives
        /// up on joining, the next pass creates a session. primeraSesion starts at 3 and caps how
        /// far retries move on. cont forces the create branch after 11 passes.
        /// </summary>
        void FindSessionsOperationCompletedLive(object sender, OperationCompletedEventArgs e)
        {
            GameScreen nextScreen = null;
            bool terminar = false;
            int primeraSesion = 3;
            bool noTengoSesionDisponible= false;
            bool tengoSesion = true;
            bool marcadorPrimeraSesionActivo = false;
            int cont = 0;
     
            // EndFind runs outside the loop's try: a failure here is shown on an error screen at
            // once. The found list is kept in the field, which the join handler disposes.
            try
            {
                availableSessions = NetworkSession.EndFind(e.AsyncResult);
            }
            catch (Exception ex)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(ex), ControllingPlayer);
                return;
            }

            do
            {
                
                try
                {
                   
                    // A join is tried only while sessions exist and no earlier pass has given up;
                    // otherwise this pass creates a session.
                    if (availableSessions.Count  > 0 && tengoSesion!= false )
                    {
                        noTengoSesionDisponible = false;
                    }
                    else {
                        noTengoSesionDisponible = true;
                    }
                    if (noTengoSesionDisponible) {

                        terminar = true;
                        // terminar is set before creating, so the loop ends even if the create
                        // fails below. The found list is disposed because it is no longer needed.
                        availableSessions.Dispose();

                        try
                        {
                            // Create a new session?
                            IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                            // Room for 12 gamers and no private slots; the join branch below
                            // treats 12 gamers as full.
                            IAsyncResult result = NetworkSession.BeginCreate(sessionType, gamers, NetworkSessionComponent.MaxGamers, 0, null, null, null);

                            NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);

                            busyScreen.OperationCompleted += CreateSessionOperationCompleted;

                            ScreenManager.AddScreen(busyScreen, ControllingPlayer);
                                                    
                        }
                        catch (Exception ex)
                        {
                            // The create error is shown right here, so nextScreen stays null and
                            // nothing more is added after the loop.
                            NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);

                            ScreenManager.AddScreen(errorScreen, ControllingPlayer);
                        }

                    }
                    else {
                        tengoSesion = true;
                        
                        try
                        {

                            // The shared index moves forward after every join attempt, so repeated
                            // Play Online presses walk through the list. If it points past the end
                            // and there is any session, it wraps to 0. With none, the pass is
                            // marked as giving up.
                            if (DataGame.numeroSesionUnido > availableSessions.Count - 1) {
                                if (availableSessions.Count > 0)
                                {
                                    DataGame.numeroSesionUnido = 0;
                                    // Adding 0 leaves primeraSesion at 3; the flag stops the inner
                                    // catch from adding an offset again.
                                    primeraSesion += DataGame.numeroSesionUnido;
                                    marcadorPrimeraSesionActivo = true;
                               
                                }
                                else {
                                    noTengoSesionDisponible = true;
                                    tengoSesion = false;
                              }

                            }
                            // More than 11 gamers means the session has reached its 12-player
                            // size. The search goes forward from the current index, then from 0,
                            // and takes the first session under 12. For example, with counts 12,
                            // 5, 12 and index 2, the forward search finds nothing and the second
                            // search picks index 1.
                            if (availableSessions[DataGame.numeroSesionUnido].CurrentGamerCount > 11) {
                                // busco sesion diponible con gamers <12
                                bool encontradoPlazasDisponibles = false;
                                for (int i = DataGame.numeroSesionUnido; i < availableSessions.Count; i++)
                                {
                                    if (availableSessions[i].CurrentGamerCount < NetworkSessionComponent.MaxGamers)
                                    {
                                        encontradoPlazasDisponibles = true;
                                        DataGame.numeroSesionUnido = i;                                  
                                        break;
                                    }

                                }
                                if (!encontradoPlazasDisponibles)
                                {

                                    for (int i = 0; i < availableSessions.Count; i++)
                                    {
                                        if (availableSessions[i].CurrentGamerCount < NetworkSessionComponent.MaxGamers)
                                        {
                                            encontradoPlazasDisponibles = true;
                                            DataGame.numeroSesionUnido = i;
                                            break;
                                        }

                                    }
                                    if (!encontradoPlazasDisponibles)
                                    {
                                        noTengoSesionDisponible = true;
                                        tengoSesion = false;
                                    }
                                }
                            }
                            if (noTengoSesionDisponible != true)
                            {

                                // The join result comes back through the busy screen to
                                // JoinSessionOperationCompleted.
                                IAsyncResult result = NetworkSession.BeginJoin(availableSessions[DataGame.numeroSesionUnido],
                                                                         null, null);
                                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);
                                busyScreen.OperationCompleted += JoinSessionOperationCompleted;
                                terminar = true;
                                // Moves the index past the session being joined, so the next Play
                                // Online starts with the following one; the wrap check above
                                // handles running off the end.
                                DataGame.numeroSesionUnido++;
                                ScreenManager.AddScreen(busyScreen, ControllingPlayer);

                            }   

                        }
                        catch (Exception)
                        {

                            // Any failure while choosing or starting a join lands here, and the
                            // pass moves on to the next index. The first failure fixes the limit:
                            // if trying began at index 2, primeraSesion becomes 5. Once the index
                            // passes 5, or runs past the list, this pass gives up and the next
                            // pass creates a session.
                            if (!marcadorPrimeraSesionActivo)
                            {
                                primeraSesion += DataGame.numeroSesionUnido;

                                marcadorPrimeraSesionActivo = true;
                            }
                            DataGame.numeroSesionUnido++;

                            if (DataGame.numeroSesionUnido > availableSessions.Count - 1)
                            {

                                
                                    noTengoSesionDisponible = true;
                                    tengoSesion = false;
                                    // Running off the end also resets the shared index to 0 for
                                    // later attempts.
                                    DataGame.numeroSesionUnido = 0;
                                
                            }
                            else if (DataGame.numeroSesionUnido > primeraSesion)
                            {
                                noTengoSesionDisponible = true;
                                tengoSesion = false;
                                
                            }
                        }

                    }



                }
                catch (Exception ex)
                {
                    // An unexpected error ends the loop; it is shown after the loop through
                    // nextScreen.
                    terminar = true;
                    noTengoSesionDisponible = false;
                    
                    nextScreen = new NetworkErrorScreen(ex);
                }

                cont++;
                // Caps the work: after 11 passes without finishing, the next pass takes the create
                // branch.
                if (cont > 10) {
                    noTengoSesionDisponible = true;
                    tengoSesion = false;
                
                }
            } while (!terminar);



            
            // nextScreen is set only by the outer catch.
            if (nextScreen != null)
            {
                ScreenManager.AddScreen(nextScreen, ControllingPlayer);
            }
        }
        /// <summary>
        /// Completes a join started by the Play Online flow and opens the lobby for the joined
        /// session.
        /// </summary>
        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                NetworkSession session = NetworkSession.EndJoin(e.AsyncResult);

                NetworkSessionComponent.Create(ScreenManager, session);
                // The lobby is added with no controlling player, unlike the error screens, which
                // keep ControllingPlayer.
                ScreenManager.AddScreen(new LobbyScreen(session), null);


                // The field is disposed only when it is set.
                if (availableSessions != null)
                {
                    availableSessions.Dispose();
                }
            }
            catch (Exception ex)
            {

                // EndJoin throws when the join did not succeed, for example if the session filled
                // up or ended in the meantime; the error is shown instead of a lobby.
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);

            }
        }
        /// <summary>
        /// Creates a new session directly, with the same 12-gamer, no-private-slot settings as the
        /// Play Online fallback.
        /// </summary>
        void CreateSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                IAsyncResult result = NetworkSession.BeginCreate(sessionType, gamers, NetworkSessionComponent.MaxGamers, 0, null, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);

                busyScreen.OperationCompleted += CreateSessionOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception ex)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }
        /// <summary>
        /// Shared by the Create Session entry and the Play Online fallback.
        /// </summary>
        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                NetworkSession session = NetworkSession.EndCreate(e.AsyncResult);
                // Host migration keeps the session going if the host leaves, and join-in-progress
                // lets later Play Online players join a game that has already started.
                session.AllowHostMigration = true;
                session.AllowJoinInProgress = true;
                NetworkSessionComponent.Create(ScreenManager, session);
                ScreenManager.AddScreen(new LobbyScreen(session), null);

            }
            catch (Exception ex)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }
        /// <summary>
        /// Lets the player choose from a list of found sessions instead of joining one
        /// automatically.
        /// </summary>
        void FindSessionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                IAsyncResult result = NetworkSession.BeginFind(sessionType, gamers, null, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);

                busyScreen.OperationCompleted += FindSessionsOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception ex)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }
        void FindSessionsOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            GameScreen nextScreen;

            try
            {
          
                AvailableNetworkSessionCollection availableSessions = NetworkSession.EndFind(e.AsyncResult);

                // If we didn't find any sessions, display an error message instead.
                if (availableSessions.Count == 0)
                {
                    // An empty collection is disposed here; a non-empty one is passed undisposed
                    // to JoinSessionScreen.
                    availableSessions.Dispose();

                    nextScreen = new MessageBoxScreen(Resources.NoSessionsFound,false);
                }
                else
                {
                    // Otherwise, move on to the JoinSessionScreen.
                    nextScreen = new JoinSessionScreen(availableSessions);
                }
            }
            catch (Exception ex)
            {
               nextScreen = new NetworkErrorScreen(ex);
            }

            // Every path assigns nextScreen, so exactly one screen is added: a message, the
            // session list, or an error.
            ScreenManager.AddScreen(nextScreen, ControllingPlayer);
        }
       
    }
}
