/*
 * The game's named strings, read by the menus and the network screens. MessageGamerJoined and
 * MessageGamerLeft take the gamertag as {0}.
 */
namespace AvatarForTress
{
    /// <summary>
    /// Every member is a compile-time constant, so its text is copied into the code that reads it
    /// when that code is compiled; code in another assembly keeps the old text until it is rebuilt.
    /// </summary>
    internal static class Resources
    {
        public const string Back = "Back";
        public const string ConfirmEndSession = "Are you sure you want to end this session?";
        public const string ConfirmLeaveSession = "Are you sure you want to leave this session?";
        public const string CreateSession = "Create Session";
        public const string ErrorDisconnected = "Disconnected from the session.";
        public const string ErrorGamerPrivilege = "This profile does not have permission to play online.";
        public const string ErrorHostEndedSession = "The host has ended the session.";
        public const string ErrorNetwork = "A network error occurred.";
        public const string ErrorNetworkNotAvailable = "The network is not available.";
        public const string ErrorRemovedByHost = "The host has removed you from the session.";
        public const string ErrorSessionFull = "The session is full.";
        public const string ErrorSessionNotFound = "The session was not found.";
        public const string ErrorSessionNotJoinable = "The session is not joinable.";
        public const string ErrorTrialMode = "This feature is not available in the trial version.";
        public const string ErrorUnknown = "An unknown error occurred.";
        public const string Exit = "Exit";
        public const string FindSessions = "Find Sessions";
        /// <summary>
        /// Begins with a newline, so when it follows other text the button hints start on a line of
        /// their own.
        /// </summary>
        public const string MessageBoxUsage = "\nA button, Start = ok\nB button, Back = cancel";
        /// <summary>
        /// Used as a format string: string.Format with this text and "Player1" gives "Player1
        /// joined."; a literal brace added to the text would need to be doubled.
        /// </summary>
        public const string MessageGamerJoined = "{0} joined.";
        public const string MessageGamerLeft = "{0} left.";
        public const string NoSessionsFound = "No sessions found.";
        public const string Paused = "Paused";
        public const string PlayerMatch = "Player Match";
        public const string QuitGame = "Quit Game";
        public const string ResumeGame = "Resume Game";
        public const string SinglePlayer = "Single Player";
        public const string SystemLink = "System Link";
    }
}
