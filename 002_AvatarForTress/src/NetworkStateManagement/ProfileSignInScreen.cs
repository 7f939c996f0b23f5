/*
 * Makes sure the controlling pad has a profile fit for the session type (for an online session,
 * one signed in to LIVE with the online privilege) before a network session is found or created.
 * It opens the sign-in guide when there is none, raises ProfileSignedIn once there is one, and goes
 * away without raising it when the guide is closed with no fit profile.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
#endregion

namespace NetworkStateManagement
{
    class ProfileSignInScreen : GameScreen
    {
        #region Fields

        NetworkSessionType sessionType;
        bool haveShownGuide;

        #endregion

        #region Events

        public event EventHandler<EventArgs> ProfileSignedIn;

        #endregion

        #region Initialization

        public ProfileSignInScreen(NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;
            IsPopup = true;
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsExiting || Guide.IsVisible)
                return;

            if (ValidProfileSignedIn())
            {
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);

                ExitScreen();
            }
            else if (!haveShownGuide)
            {
                Guide.ShowSignIn(1, NetworkSessionComponent.IsOnlineSessionType(sessionType));
                haveShownGuide = true;
            }
            else
            {
                ExitScreen();
            }
        }

        bool ValidProfileSignedIn()
        {
            SignedInGamer gamer = Gamer.SignedInGamers[ControllingPlayer.Value];

            if (gamer == null)
                return false;

            if (NetworkSessionComponent.IsOnlineSessionType(sessionType))
                return gamer.IsSignedInToLive && gamer.Privileges.AllowOnlineSessions;

            return true;
        }

        #endregion
    }
}
