// Replacement for XNA's Microsoft.Xna.Framework.Net enums, exceptions, event arguments and found-session list,
// which MonoGame does not have.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Declares the networking enums, the exceptions and event-argument types, and the
    /// found-session list. A join exception keeps its NetworkSessionJoinError next to its message.
    /// Each event-argument type holds one or two values, set once in its constructor.
    /// AvailableNetworkSession keeps an address, a port and a list of local gamers in internal
    /// fields.
    /// </summary>
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }

    public enum NetworkSessionState { Lobby, Playing, Ended }

    public enum NetworkSessionEndReason { ClientSignedOut, HostEndedSession, RemovedByHost, Disconnected }

    public enum NetworkSessionJoinError { SessionNotFound, SessionNotJoinable, SessionFull }

    [Flags]
    public enum SendDataOptions { None = 0, Reliable = 1, InOrder = 2, ReliableInOrder = 3, Chat = 4 }

    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
    }

    public class NetworkNotAvailableException : NetworkException
    {
        public NetworkNotAvailableException() : base("No network port is free for a session.") { }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        public NetworkSessionJoinException(NetworkSessionJoinError joinError) : base("Joining failed: " + joinError)
        {
            JoinError = joinError;
        }

        public NetworkSessionJoinError JoinError { get; private set; }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason) { EndReason = endReason; }
        public NetworkSessionEndReason EndReason { get; private set; }
    }

    /// <summary>No invites arrive here; the type is only what NetworkSession.InviteAccepted carries.</summary>
    public class InviteAcceptedEventArgs : EventArgs
    {
        public InviteAcceptedEventArgs(SignedInGamer gamer, bool isCurrentSession)
        {
            Gamer = gamer;
            IsCurrentSession = isCurrentSession;
        }

        public SignedInGamer Gamer { get; private set; }
        public bool IsCurrentSession { get; private set; }
    }

    /// <summary>Search and session properties are not used: sessions are matched by type only.</summary>
    public class NetworkSessionProperties
    {
    }

    /// <summary>A session found by NetworkSession.Find, with the local gamers that would join it.</summary>
    public class AvailableNetworkSession
    {
        internal string Address;
        internal int Port;
        internal List<SignedInGamer> LocalGamers;

        public string HostGamertag { get; internal set; }
        public int CurrentGamerCount { get; internal set; }
        public int OpenPublicGamerSlots { get; internal set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list) { }

        public void Dispose() { }
    }
}
