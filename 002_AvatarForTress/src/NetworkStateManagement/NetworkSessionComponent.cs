/*
 * Owns one XNA NetworkSession for its whole life. Create registers the session as a game service
 * and adds this component, which pumps the session every Update and listens for joins, leaves and
 * the session ending. When a gamer joins, every gamer without a Tag gets a PlayerData, and the
 * local gamer's PlayerData is sent to the newcomer. When a gamer leaves, their rows are dropped
 * from the shared DataGame tables. The invite path runs InviteAccepted, then
 * JoinInvitedOperationCompleted, then Create and the lobby. Session end, a caught exception and a
 * confirmed quit all end in the private LeaveSession, which returns to the main menu.
 */
using AvatarForTress;

namespace NetworkStateManagement
{
    #region Using Statements
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Net;
    using Microsoft.Xna.Framework.Input;
    using AvatarFortress;
	#endregion

	/// <summary>
	/// Component which manages the process of creating and communicating through
	/// a network session.
	/// </summary>
	class NetworkSessionComponent : GameComponent
	{
		#region Constants (not to be localized)

		public const int MaxGamers = 12;
		/// <summary>
		/// With a value of 1, ChooseGamers breaks out of its loop on the first pass, because the
		/// required gamer is already in the list, so exactly one local gamer joins.
		/// </summary>
		public const int MaxLocalGamers = 1;

		#endregion

        #region Fields

		ScreenManager screenManager;

		/// <summary>
		/// Set to null by Dispose; Update checks for null and returns, while the event handlers
		/// expect a live session.
		/// </summary>
		NetworkSession networkSession;

		/// <summary>
		/// Looked up lazily: Initialize tries first, and GamerJoined and GamerLeft retry while it
		/// is still null.
		/// </summary>
		IMessageDisplay messageDisplay;

		/// <summary>
		/// Gates the join and leave popups: it becomes true only once a message display is found,
		/// and NetworkSessionEnded sets it back to false.
		/// </summary>
		bool notifyWhenPlayersJoinOrLeave;

		/// <summary>
		/// Read by LeaveSession; null or empty means leaving without a message box, as happens
		/// after ClientSignedOut.
		/// </summary>
		string sessionEndMessage;

		/// <summary>
		/// Shared by every welcome packet that GamerJoined sends.
		/// </summary>
		PacketWriter packetWriter = new PacketWriter();
        /// <summary>
        /// loadingAvatar and iniLoading are static flags that iniciaPlayer advances across
        /// successive calls; see the trace on iniciaPlayer.
        /// </summary>
        private static bool loadingAvatar = false;
        private static bool iniLoading = false;
        /// <summary>
        /// Holds the RRAvatarHelp whose LoadAvatarDescription is the callback passed to
        /// BeginGetFromGamer.
        /// </summary>
        private static AvatarForTress.RRAvatarHelp avatarHelp;
		#endregion

        /// <summary>
        /// The constructor is private, so instances only come from Create, which also registers the
        /// session service before the component is added.
        /// </summary>
        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;

            networkSession.GamerJoined += GamerJoined;
            networkSession.GamerLeft += GamerLeft;
            networkSession.SessionEnded += NetworkSessionEnded;
        }

        /// <summary>
        /// Adds a networking component to the game, using the specified
        /// existing network session.
        /// </summary>
        public static void Create(ScreenManager screenManager, NetworkSession networkSession)
        {
            Game game = screenManager.Game;

            // Register the network session as a service, so the
            // gameplay code will be able to look it up and use it.
            game.Services.AddService(typeof(NetworkSession), networkSession);

            // Create a component to manage the session, and add it
            // to the game so it will be included in the update cycle.
            NetworkSessionComponent component = new NetworkSessionComponent(screenManager, networkSession);

            // Once added to Components, the game initializes the component and updates it each
            // frame, and FindSessionComponent can find it again through this collection.
            game.Components.Add(component);
        }

        /// <summary>
        /// Looks up the IMessageDisplay gamer service, if available.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The "as" cast yields null when no IMessageDisplay service is registered, which
            // leaves the join and leave notifications off.
            messageDisplay = Game.Services.GetService(typeof(IMessageDisplay)) as IMessageDisplay;

            if (messageDisplay != null)
            {
                notifyWhenPlayersJoinOrLeave = true;
            }
        }

        /// <summary>
        /// Removes this component and its service from the game and disposes
        /// the network session.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Teardown runs only on the managed path. After it, FindSessionComponent and service
            // lookups no longer see this session, so a later Create can register a new one without
            // a duplicate service type.
            if (disposing)
            {
                Game.Components.Remove(this);

                    // Once this component is removed the service need to be
                    // removed since we are going to create one when the component
                    // gets back to foreground in Create above
                    Game.Services.RemoveService(typeof(NetworkSession));

                if (networkSession != null)
                {
                    // Clean up the session before we exit.
                    networkSession.Dispose();
                    // Once the field is null, any later Update call returns at once.
                    networkSession = null;
                }
            } 
            base.Dispose(disposing);
        }

        public override void Update(GameTime gameTime)
        {
            if (networkSession == null)
                return;

            try
            {
                // Pump the underlying session object.
                networkSession.Update();

                // Check for session ending.
                if (networkSession.SessionState == NetworkSessionState.Ended)
                {
                    // Ended is checked after pumping because the pump raises the session events,
                    // so NetworkSessionEnded has already chosen sessionEndMessage before
                    // LeaveSession reads it.
                    LeaveSession();
                }
            }
            catch (Exception) // a network exception has been detected
            {
                // End the session.
                sessionEndMessage = AvatarForTress.Resources.ErrorNetwork;
                // Any exception, not only network ones, ends the session with the generic network
                // error text.
                LeaveSession();
            }
        }

		void GamerJoined(object sender, GamerJoinedEventArgs e)
		{
			// Tells DataGame that the room's player list changed; GamerLeft sets the same flag
			// after its cleanup.
			DataGame.movimientoJugadoresSala = true;
			if (messageDisplay == null)
            {   // We have been backgrounded and coming back...look it up again
                messageDisplay = Game.Services.GetService(typeof(IMessageDisplay)) as IMessageDisplay;
                if (messageDisplay != null)
                    notifyWhenPlayersJoinOrLeave = true;
            }

			int gamerIndex = networkSession.AllGamers.IndexOf(e.Gamer);
			// Scans all gamers rather than just the newcomer, so any gamer still without a Tag
			// gets one PlayerData. This includes gamers who were already in the session when this
			// handler first runs.
			for (int i = 0; i < networkSession.AllGamers.Count; i++)
			{
				if (networkSession.AllGamers[i].Tag == null)
				{
					PlayerData playerData = null;
					// Only a local gamer can start with the player's avatar description; remote
					// gamers start with none here.
					if (networkSession.AllGamers[i].IsLocal)
					{
						// If the local description has not loaded yet, the local PlayerData also
						// starts with a null avatar.
						if (DataGame.avatarDescripcionJugador != null)
						{
							playerData = new PlayerData(DataGame.avatarDescripcionJugador, networkSession.AllGamers[i].Id);
						}
						else
						{
							playerData = new PlayerData(null, networkSession.AllGamers[i].Id);
						}
					}
					else
					{
						playerData = new PlayerData(null, networkSession.AllGamers[i].Id);
					}
					playerData.NamePlayer = networkSession.AllGamers[i].Gamertag;
					// Every new entry starts in the Lobby state under the gamer's gamertag.
					playerData.playerStateLive = GameState.Lobby;
					networkSession.AllGamers[i].Tag = playerData;
				}
				
			}

			// Send a welcome message to this gamer.
			if (networkSession.LocalGamers.Count > 0 && !e.Gamer.IsLocal)
			{
				// The welcome is sent only by the first local gamer and only to a remote newcomer.
				// If that local gamer's Tag is not a PlayerData, nothing is sent.
				PlayerData welLocalGamer = networkSession.LocalGamers[0].Tag as PlayerData;
				if (welLocalGamer != null)
				{
					// Packet layout: one byte with PacketTypes.NewPlayer, followed by
					// the serialized PlayerData; the receiver must read them in that order.
					packetWriter.Write((byte)PacketTypes.NewPlayer);
					welLocalGamer.Serialize(packetWriter);
					// ReliableInOrder, with the newcomer as the only recipient, so just that gamer
					// receives the sender's state, and in sequence.
					networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder, e.Gamer);
				}
				
			}

			// If we have a messageDisplay service, use it to notify the
			// user that a new gamer is in the session.
			if (messageDisplay != null && notifyWhenPlayersJoinOrLeave
				&&DataGame.gamePlay == GameState.playGame)
			{
				// The join popup is shown only while DataGame.gamePlay is playGame.
				messageDisplay.ShowMessage(AvatarForTress.Resources.MessageGamerJoined,
										   e.Gamer.Gamertag);
			}
		}

        void GamerLeft(object sender, GamerLeftEventArgs e)
		{
            // If we have a messageDisplay service, use it to notify the
			// user that a gamer left the session.
            if (messageDisplay == null)
            {
                // This is the same lazy lookup as in GamerJoined, so a leave can also switch
                // notifications back on.
                messageDisplay = Game.Services.GetService(typeof(IMessageDisplay)) as IMessageDisplay;
                if (messageDisplay != null)
                    notifyWhenPlayersJoinOrLeave = true;
            }
			if (messageDisplay != null && notifyWhenPlayersJoinOrLeave
				&& DataGame.gamePlay == GameState.playGame)
            {
				messageDisplay.ShowMessage(AvatarForTress.Resources.MessageGamerLeft, e.Gamer.Gamertag);
			}

			// This is an alias, not a copy: removing through ultimaPartida edits
			// DataGame.listaUltimaPartida itself.
			Dictionary<string, JugadorPuntosPartida> ultimaPartida = DataGame.listaUltimaPartida;
			if (ultimaPartida.Count > 0)
			{
				if (ultimaPartida.ContainsKey(e.Gamer.Gamertag))
				{
					ultimaPartida.Remove(e.Gamer.Gamertag); // removemos sus valores
				}
			}
			// verifica que exista registro del que se fue de la sesion de juego
			if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
			{
				// In Deathmatch matches all scores sit in one table. Any other match type is treated
				// as teams, and the leaver is removed from blue if found there, otherwise from
				// red.
				if (DataGame.mScoresGame.containsEntryForGamertag(0, e.Gamer.Gamertag))
				{
					DataGame.mScoresGame.RemoveEntry(0, e.Gamer.Gamertag); // entonces lo elimina
				}
			}
			else // se que juego en equipos
			{
				if (DataGame.mScoresGameTeamBlue.containsEntryForGamertag(0, e.Gamer.Gamertag))
				{
					DataGame.mScoresGameTeamBlue.RemoveEntry(0, e.Gamer.Gamertag);
				}
				else if (DataGame.mScoresGameTeamRed.containsEntryForGamertag(0, e.Gamer.Gamertag))
				{
					DataGame.mScoresGameTeamRed.RemoveEntry(0, e.Gamer.Gamertag);
				}
			}

			int leftGamerId = e.Gamer.Id;
			if (!e.Gamer.IsLocal)
			{
				// Only remote leavers' ids are queued in DataGame.identificadorPendiente; a local
				// leaver is never queued.
				DataGame.identificadorPendiente.Add(leftGamerId);
				// ya no es necesario eliminar el identificador, ya que en cuanto le pasemos la notificación
				// el motor de juego borrará este identificador de la sala porque ya lo habrá tratados
			}

			DataGame.movimientoJugadoresSala = true;
		}

        /// <summary>
        /// Event handler called by the NetworkSession when the session has ended.
        /// </summary>
        void NetworkSessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            // This handler only picks the message. The actual leaving happens in Update, which
            // sees SessionState Ended after the pump.
            switch (e.EndReason)
            {
                case NetworkSessionEndReason.ClientSignedOut:
                    {
                        // A signed-out client leaves without a message box.
                        sessionEndMessage = null;
                        break;
                    }
                case NetworkSessionEndReason.RemovedByHost:
                    {
                        sessionEndMessage = AvatarForTress.Resources.ErrorRemovedByHost;
                        break;
                    }
                case NetworkSessionEndReason.HostEndedSession:
                    {
                        sessionEndMessage = AvatarForTress.Resources.ErrorHostEndedSession;
                        break;
                    }
                // Disconnected and any reason not listed share the disconnect text.
                case NetworkSessionEndReason.Disconnected:
                default:
                    {
                        sessionEndMessage = AvatarForTress.Resources.ErrorDisconnected;
                        break;
                    }
            }
            // Stop reporting network events when the session goes away.
            // Without this, we can get network errors as we leave the session.
            notifyWhenPlayersJoinOrLeave = false;
        }

        /// <summary>
        /// Stores the controller index and moves two static flags forward on each call. With a
        /// profile signed in, the first call selects storage, clears the cached avatar description,
        /// subscribes SignedInGamer_SignedIn once, starts loading that profile's avatar
        /// description and sets iniLoading, then sets loadingAvatar in the
        /// same call. The second call resets both flags and invitacionAceptada, so a third call
        /// starts over.
        /// </summary>
        public static void iniciaPlayer(PlayerIndex playerIndex)
        {
            DataGame.playerIndex = playerIndex;
            DataGame.invitacionAceptada = true;
			if (DataGame.invitacionAceptada)
			{
				// Indexing SignedInGamers by PlayerIndex gives null when no profile is signed in
				// on that controller.
				SignedInGamer gamerProfileProvisional = SignedInGamer.SignedInGamers[DataGame.playerIndex];

				if (!iniLoading)
				{
					if (gamerProfileProvisional != null)
					{
						AvatarForTress.AvatarForTress.SelectStorage();
						DataGame.avatarDescripcionJugador = null;
						iniLoading = true;
						SignedInGamer.SignedIn -= SignedInGamer_SignedIn;
						SignedInGamer.SignedIn += SignedInGamer_SignedIn;
						// The profile is signed in already, so no SignedIn event comes for it:
						// its avatar description is asked for now.
						SignedInGamer_SignedIn(null, new SignedInEventArgs(gamerProfileProvisional));
					}
					else if (!Guide.IsVisible)
					{
						// Opens the system sign-in guide with one pane, without requiring online
						// profiles.
						Guide.ShowSignIn(1, false);

						if (gamerProfileProvisional != null)
						{
							AvatarForTress.AvatarForTress.SelectStorage();
							DataGame.avatarDescripcionJugador = null;
							iniLoading = true;
							SignedInGamer.SignedIn -= SignedInGamer_SignedIn;
							SignedInGamer.SignedIn += SignedInGamer_SignedIn;
						}
					}
				}

				if (iniLoading)
				{
					if (!loadingAvatar)
					{
						if (DataGame.avatarDescripcionJugador != null)
						{
							loadingAvatar = true;
						}
						loadingAvatar = true;
					}
					else
					{
						iniLoading = false;
						loadingAvatar = false;
						DataGame.invitacionAceptada = false;
					}
				}
			}
        }

        /// <summary>
        /// Event handler for when the user is selection a player from the inviter 
        /// list and accepts an invitation.
        /// </summary>
        public static void InviteAccepted(ScreenManager screenManager,
                                              InviteAcceptedEventArgs e)
        {
			// Sign-in and avatar setup run for the accepting controller before anything else.
			iniciaPlayer(e.Gamer.PlayerIndex);
			NetworkSessionComponent currentNetworkComponent = FindSessionComponent(screenManager.Game);

            // First check if the session component is currently active.
            // If so, dispose of it.
            if (currentNetworkComponent != null)
            {
                // Disposing removes the old component and its NetworkSession service, so the
                // Create after the join can register the new session.
                currentNetworkComponent.Dispose();
            }

            try
            {
                // Make a list of all the signed in gamers who should join the session.
                IEnumerable<SignedInGamer> selectedGamers;

                // Throws GamerPrivilegeException when nobody is signed in on that controller,
                // which lands in the catch below.
                selectedGamers = ChooseGamers(NetworkSessionType.PlayerMatch,
                                              e.Gamer.PlayerIndex);

                IAsyncResult asyncResult;

                // We should join the session if we received an invite.
                asyncResult = NetworkSession.BeginJoinInvited(selectedGamers,
                                                              null, null);

                // Show a busy screen while this is happening
                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);

                // When the busy screen raises OperationCompleted, JoinInvitedOperationCompleted
                // calls EndJoinInvited with this asyncResult.
                busyScreen.OperationCompleted += JoinInvitedOperationCompleted;

                LoadingScreen.Load(screenManager, false, DataGame.playerIndex, new BackgroundScreen(), busyScreen);
            }
            catch (Exception e1)
            {
                // if there is a network communications problem
                // go to the main menu screen and show
                // a network error screen
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(e1);

                // On failure the player gets the main menu with a NetworkErrorScreen on top, both
                // loaded behind a BackgroundScreen.
                LoadingScreen.Load(screenManager, false, DataGame.playerIndex,
                                            new BackgroundScreen(),new AvatarForTress.MainMenuScreen(), errorScreen);
            }
        }

        /// <summary>
        /// Event handler notifies us when a gamer signs in
        /// </summary>
        static void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // Obtenemos el gamer
            SignedInGamer gamer = SignedInGamer.SignedInGamers[e.Gamer.PlayerIndex];

            // A new helper is created for each sign-in and replaces the previous one in the static
            // field.
            avatarHelp = new AvatarForTress.RRAvatarHelp();

            // BeginGetFromGamer is asynchronous; LoadAvatarDescription runs later, when the
            // description arrives.
            AvatarDescription.BeginGetFromGamer(gamer, avatarHelp.LoadAvatarDescription, null);
        }
        
        static void JoinInvitedOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            // we were sent here because we have accepted
            // an invitation therefore, we go to the lobby
            // screen
            ScreenManager manager = ((GameScreen)sender).ScreenManager;

            try
            {
                NetworkSession networkSession;

                // EndJoinInvited rethrows any join failure, so a failed join goes to the catch and
                // the main menu instead of the lobby.
                networkSession = NetworkSession.EndJoinInvited(e.AsyncResult);

                // Create registers the session service and hooks the session events before the
                // lobby screen is added.
                NetworkSessionComponent.Create(manager, networkSession);

                manager.AddScreen(new LobbyScreen(networkSession), DataGame.playerIndex);
            }
            catch (Exception e1)
            {
                // if there is a network communications problem
                // go to the main menu screen and show
                // a network error screen
                manager.AddScreen(new AvatarForTress.MainMenuScreen(), DataGame.playerIndex);
                // The error screen is added after the menu so it sits on top of it.
                manager.AddScreen(new NetworkErrorScreen(e1), DataGame.playerIndex);
            }
        }

        /// <summary>
        /// Helper method returns true if a session type is an online session.
        /// </summary>
        public static bool IsOnlineSessionType(NetworkSessionType sessionType)
        {
            // Unknown session types throw NotSupportedException, which also makes ChooseGamers
            // fail for them.
            switch (sessionType)
            {
                case NetworkSessionType.Local:
                case NetworkSessionType.SystemLink:
                    return false;

                case NetworkSessionType.PlayerMatch:
                case NetworkSessionType.Ranked:
                    return true;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Helper method selects which signed in gamers should join a network session.
        /// The most important thing is to include the PlayerIndex.One gamer, because
        /// this user owns the profile that is saving all of the gameplay stats, achievements,
        /// and level unlocks that the game needs. If PlayerIndex.One is not part of the
        /// session, that information will be lost!
        /// </summary>
        /// <param name="sessionType">The NetworkSessionType for which we are choosing gamers.</param>
        /// <param name="playerIndex">The PlayerIndex that we must make sure is included.</param>
        /// <returns>An IEnumerable collection of gamers that should join the session.</returns>
        public static IEnumerable<SignedInGamer> ChooseGamers(NetworkSessionType sessionType,
                                                              PlayerIndex playerIndex)
        {
            // The list always contains the required gamer; other gamers are added only until
            // MaxLocalGamers is reached.
            List<SignedInGamer> chosenGamers = new List<SignedInGamer>();

            // We definitely need to include the signed in gamer for the specified PlayerIndex.
            SignedInGamer requiredGamer = SignedInGamer.SignedInGamers[playerIndex];

            if (requiredGamer == null)
            {
                // Without a signed-in profile on the required controller, nobody can join.
                throw new GamerPrivilegeException();
            }

            chosenGamers.Add(requiredGamer);

            // Loop over all the currently signed in gamers, and keep going until we have
            // the maximum allowed number of players.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                // Stop if we have enough players.
                if (chosenGamers.Count >= MaxLocalGamers)
                {
                    // With MaxLocalGamers at 1, this break fires on the first pass, so nothing
                    // below runs.
                    break;
                }

                // Have we already picked the required gamer?
                if (gamer == requiredGamer)
                {
                    continue;
                }

                // If we are making an online session, only let active well known gamers in.
                if (IsOnlineSessionType(sessionType))
                {
                    // Online session types skip gamers who are not on Live or who lack the
                    // AllowOnlineSessions privilege.
                    if (!gamer.IsSignedInToLive || !gamer.Privileges.AllowOnlineSessions)
                    {
                        continue;
                    }
                }

                // If this gamer is a guest that belongs to the same console as the required gamer,
                // insert them directly _before_ that user. This keeps a user's guests together.
                if (requiredGamer.IsGuest && !gamer.IsGuest &&
                    (chosenGamers[0] == requiredGamer))
                {
                    // Reached only when the required gamer is a guest, this gamer is not, and the
                    // required gamer is still first. This gamer then goes to index 0, ahead of the
                    // guest. Index 0 then holds a different gamer, so this branch can run at most
                    // once.
                    chosenGamers.Insert(0, gamer);
                    continue;
                }

                // Otherwise, just add this gamer to the end of the session.
                chosenGamers.Add(gamer);
            }

            return chosenGamers;
        }

        /// <summary>
        /// Leave the current networking session (ie. Quit Game)
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager,
                                                    PlayerIndex playerIndex)
		{
			// networkSessionComponent is a "safe reference" we don't ever want this to go to null
			// if the game decides to goto background 
			NetworkSessionComponent networkSessionComponent = FindSessionComponent(screenManager.Game);

			// Does nothing when no session component is active.
			if (networkSessionComponent != null)
			{
				string message;

				// The host is asked to confirm ending the session; other players are asked to
				// confirm leaving it.
				if (networkSessionComponent.networkSession.IsHost)
				{
					message = AvatarForTress.Resources.ConfirmEndSession;
				}
				else
				{
					message = AvatarForTress.Resources.ConfirmLeaveSession;
				}

                MessageBoxScreen result = new MessageBoxScreen(message);

				// Populate the event handler
				result.Accepted += delegate (object sender, PlayerIndexEventArgs ea)
				{
					// The leave happens only if the box is accepted; the delegate captures the
					// component found above.
					networkSessionComponent.LeaveSession();
				};
                
                screenManager.AddScreen(result, playerIndex);

			}
		}

        /// <summary>
        /// Discard our current session and return to the main menu.
        /// </summary>
        void LeaveSession()
        {
            // base.Dispose() calls Dispose(true), which removes the component and its service and
            // disposes the session. sessionEndMessage is still a field and can be read afterwards.
            base.Dispose(); // Discard this network session component

            // this is a pre-cautionary error dialog box
            MessageBoxScreen errorDialog;

            // A null or empty message, as after ClientSignedOut, means no dialog is shown.
            if (!string.IsNullOrEmpty(sessionEndMessage))
            {
                // It was a network outage where there is nothing we can do except to show a message
                // Continue to the Start/Main/Lobby screen
                errorDialog = new MessageBoxScreen(sessionEndMessage, false);
            }
            else
                errorDialog = null;

            GameScreen[] screens = screenManager.GetScreens();
            // Every screen after the first MainMenuScreen in the array is exited, the lobby
            // included.
            for (int i = 0; i < screens.Length; i++)
            {
                // we Exit all screens until we reach the MainMenu
                // this means that the lobby should exit also.
                // Here we search for the MainMenu

                if (screens[i] is AvatarForTress.MainMenuScreen)
                {
                    // we found it! so exit all succesors
                    for (int j = i + 1; j < screens.Length; j++)
                    {
                        screens[j].ExitScreen();
                    }

                    if (errorDialog != null) // we have a msg for them
                    {
                        // The dialog is added with no controlling player.
                        screenManager.AddScreen(errorDialog, null);
                    }
                    return; // we are done
                }
            }

            // execution to here indicates there is no MainMenu

            // Show a loading screen to TitleSafe
            LoadingScreen.Load(screenManager, false, DataGame.playerIndex, 
                        new AvatarForTress.PressStart(), new AvatarForTress.MainMenuScreen(), errorDialog);
        }

        /// <summary>
        /// Helper method looks up the component managing the current network session,
        /// or returns null if there is no current session.
        /// </summary>
        static NetworkSessionComponent FindSessionComponent(Game game)
        {
            // Returns the first match if several components were added, and null if there are
            // none.
            return game.Components.OfType<NetworkSessionComponent>().
                                   FirstOrDefault();
        }
    }
}
