/*
 * Turns a networking exception into a localized message and shows it in a message box without the
 * A/B usage line. The text is chosen by a static helper that runs before the base constructor.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace NetworkStateManagement
{
    class NetworkErrorScreen : MessageBoxScreen
    {

        public NetworkErrorScreen(Exception exception)
            : base(GetErrorMessage(exception), false)
        { }


        /// <summary>
        /// A null exception matches none of the type tests and falls through to the unknown-error
        /// text.
        /// </summary>
        static string GetErrorMessage(Exception exception)
        {
            if (exception is GamerPrivilegeException)
            {
                if (Guide.IsTrialMode)
                    return AvatarForTress.Resources.ErrorTrialMode;
                return AvatarForTress.Resources.ErrorGamerPrivilege;
            }

            if (exception is NetworkSessionJoinException)
            {
                var joinException = (NetworkSessionJoinException)exception;

                // Join errors other than these three leave the switch and continue to the more
                // general checks below.
                switch (joinException.JoinError)
                {
                    case NetworkSessionJoinError.SessionFull:
                        return AvatarForTress.Resources.ErrorSessionFull;

                    case NetworkSessionJoinError.SessionNotFound:
                        return AvatarForTress.Resources.ErrorSessionNotFound;

                    case NetworkSessionJoinError.SessionNotJoinable:
                        return AvatarForTress.Resources.ErrorSessionNotJoinable;
                }
            }

            // The test for an unavailable network comes before the general NetworkException test,
            // which would otherwise match that exception first.
            if (exception is NetworkNotAvailableException)
                return AvatarForTress.Resources.ErrorNetworkNotAvailable;

            if (exception is NetworkException)
                return AvatarForTress.Resources.ErrorNetwork;

            return AvatarForTress.Resources.ErrorUnknown;
        }


    }
}
