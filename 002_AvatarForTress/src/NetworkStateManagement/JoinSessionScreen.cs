/*
 * Lists the sessions a search found. Choosing one joins it behind a NetworkBusyScreen and opens
 * its lobby, as the create-or-find screen does after a join; Back leaves the list.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using AvatarForTress;
#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// Both ways out of the list dispose availableSessions: JoinSessionOperationCompleted after a
    /// successful join, and OnCancel, which Back also reaches. A failed join leaves the list up and
    /// the collection alive, so another session can be tried.
    /// </summary>
    class JoinSessionScreen : MenuScreen
    {
        #region Fields

        AvailableNetworkSessionCollection availableSessions;

        #endregion

        #region Initialization

        public JoinSessionScreen(AvailableNetworkSessionCollection availableSessions)
            : base(Resources.FindSessions)
        {
            this.availableSessions = availableSessions;

            foreach (AvailableNetworkSession availableSession in availableSessions)
            {
                // A host with 2 gamers and 3 open public slots shows as its gamertag followed by
                // (2/5); open private slots are not counted in the total.
                MenuEntry menuEntry = new MenuEntry(string.Format("{0} ({1}/{2})",
                    availableSession.HostGamertag, availableSession.CurrentGamerCount,
                    availableSession.CurrentGamerCount + availableSession.OpenPublicGamerSlots));

                // Each delegate captures this local, so every entry joins the session it was built
                // for.
                AvailableNetworkSession session = availableSession;
                menuEntry.Selected += delegate(object sender, PlayerIndexEventArgs e)
                {
                    JoinSession(session);
                };

                MenuEntries.Add(menuEntry);
            }

            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }

        #endregion

        #region Handle Input

        void JoinSession(AvailableNetworkSession availableSession)
        {
            try
            {
                // No callback or state is passed; the busy screen polls the result and raises
                // OperationCompleted when the join is done.
                IAsyncResult result = NetworkSession.BeginJoin(availableSession, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);
                busyScreen.OperationCompleted += JoinSessionOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception ex)
            {
                // A join that fails to start shows the error over this list, which stays open.
                ScreenManager.AddScreen(new NetworkErrorScreen(ex), ControllingPlayer);
            }
        }

        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // EndJoin throws if the join failed, which sends control to the catch below before
                // anything is disposed.
                NetworkSession session = NetworkSession.EndJoin(e.AsyncResult);

                NetworkSessionComponent.Create(ScreenManager, session);
                // The lobby gets no controlling player, so it listens to every pad.
                ScreenManager.AddScreen(new LobbyScreen(session), null);

                availableSessions.Dispose();
                ExitScreen();
            }
            catch (Exception ex)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(ex), ControllingPlayer);
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            availableSessions.Dispose();
            base.OnCancel(playerIndex);
        }

        #endregion
    }
}
