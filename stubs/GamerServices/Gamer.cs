// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE profiles), which MonoGame does not have.
// Profiles are local: Guide.ShowSignIn signs one in; each is a LIVE member with online and purchase privileges.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>A profile as the game sees it: its gamertag and the object the game hangs on it.</summary>
    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }
        public string DisplayName { get { return Gamertag; } }
        public object Tag { get; set; }
        public bool IsDisposed { get; protected set; }

        internal static readonly List<SignedInGamer> SignedInList = new List<SignedInGamer>();
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(SignedInList);
        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    /// <summary>A profile signed in on a pad of this machine.</summary>
    public class SignedInGamer : Gamer
    {
        static readonly List<SignedInGamer> pendingSignIns = new List<SignedInGamer>();

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            Presence = new GamerPresence();
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsGuest { get { return false; } }
        public bool IsSignedInToLive { get { return true; } }
        public GamerPrivileges Privileges { get; private set; }
        public GamerPresence Presence { get; private set; }

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedInEventArgs> SignedOut { add { } remove { } } // nobody signs out here

        internal static void Add(SignedInGamer gamer)
        {
            SignedInList.Add(gamer);
            pendingSignIns.Add(gamer);
        }

        /// <summary>Raises SignedIn for profiles signed in since the last call.</summary>
        internal static void RaisePending()
        {
            SignedInGamer[] gamers = pendingSignIns.ToArray();
            pendingSignIns.Clear();
            foreach (SignedInGamer gamer in gamers)
                if (SignedIn != null)
                    SignedIn(null, new SignedInEventArgs(gamer));
        }
    }

    /// <summary>The signed-in profiles; indexing by a pad without a profile gives null.</summary>
    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list) : base(list) { }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                    if (gamer.PlayerIndex == index)
                        return gamer;
                return null;
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public enum GamerPresenceMode
    {
        AtMenu,
        Multiplayer,
        SinglePlayer,
    }

    public class GamerPrivileges
    {
        public bool AllowOnlineSessions { get { return true; } }
        public bool AllowPurchaseContent { get { return true; } }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException() : base("The gamer lacks the privilege for this.") { }
    }

    /// <summary>Pumps the profile services: raises the sign-in events of Guide.ShowSignIn.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            SignedInGamer.RaisePending();
            base.Update(gameTime);
        }
    }
}
