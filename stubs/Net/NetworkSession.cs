// Replacement for XNA's Microsoft.Xna.Framework.Net.NetworkSession (and LIVE matchmaking), which MonoGame does not
// have. Each game process is one machine. A host listens on TCP at AVATARFORTRESS_NET_ADDRESS (default 127.0.0.1),
// on the first free port from AVATARFORTRESS_NET_PORT (default 31416) up to 7 above it; Find asks each of those ports.
// The host keeps the list of gamers and relays; clients talk only to the host. Messages are length-prefixed frames
// whose first byte is their kind. Socket threads only queue what arrives; Update applies it on the caller's thread.
// No voice, no invites, no host migration: the host leaving ends the session for the others.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Matches XNA's NetworkSession surface over plain TCP sockets instead of LIVE or System Link:
    /// each Begin method runs its Create, Find or Join step on a background task, and the End
    /// method returns that task's result or rethrows its exception. Unlike XNA, a session can be
    /// found only by scanning the fixed port range at one address.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        const int PortCount = 8;
        const byte Everyone = 255;
        const byte Query = 1, Info = 2, Join = 3, Welcome = 4, Refused = 5, Added = 6, Left = 7, Data = 8, Ready = 9,
            State = 10, Ended = 11;

        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly List<NetworkGamer> remoteGamers = new List<NetworkGamer>();
        readonly List<NetworkGamer> notAnnounced = new List<NetworkGamer>();
        readonly ConcurrentQueue<byte[]> arrived = new ConcurrentQueue<byte[]>();
        TcpListener listener;   // host only
        List<Member> members;   // host only: every gamer of the session, with the link to its machine
        Link hostLink;          // client only
        bool disposed;

        NetworkSession(NetworkSessionType sessionType, int maxGamers, bool isHost)
        {
            SessionType = sessionType;
            MaxGamers = maxGamers;
            IsHost = isHost;
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
            RemoteGamers = new GamerCollection<NetworkGamer>(remoteGamers);
        }

        public NetworkSessionType SessionType { get; private set; }
        public NetworkSessionState SessionState { get; private set; }
        public bool IsHost { get; private set; }
        public int MaxGamers { get; private set; }
        /// <summary>
        /// Stored but never read here. In XNA, setting this lets another machine take over as host
        /// when the host leaves; here the session always ends for the others.
        /// </summary>
        public bool AllowHostMigration { get; set; }
        public bool AllowJoinInProgress { get; set; }
        /// <summary>Kept for the game to read; no latency is added.</summary>
        public TimeSpan SimulatedLatency { get; set; }
        public GamerCollection<NetworkGamer> AllGamers { get; private set; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }
        public GamerCollection<NetworkGamer> RemoteGamers { get; private set; }
        public NetworkGamer Host { get { return allGamers.FirstOrDefault(g => g.IsHost); } }

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted { add { } remove { } } // no invites arrive

        static string Address
        {
            get
            {
                string address = Environment.GetEnvironmentVariable("AVATARFORTRESS_NET_ADDRESS");
                return string.IsNullOrEmpty(address) ? "127.0.0.1" : address;
            }
        }

        static int FirstPort
        {
            get
            {
                int port;
                return int.TryParse(Environment.GetEnvironmentVariable("AVATARFORTRESS_NET_PORT"), out port) ? port : 31416;
            }
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            List<SignedInGamer> gamers = localGamers.ToList();
            // privateGamerSlots and sessionProperties are dropped in this stub. XNA reserves the
            // private slots for invited gamers and publishes the properties so that searches can
            // match them; here every slot up to maxGamers is open.
            return Begin(() => Create(sessionType, gamers, maxGamers), callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result) { return End<NetworkSession>(result); }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            List<SignedInGamer> gamers = localGamers.ToList();
            // searchProperties is ignored in this stub, unlike XNA, where only sessions whose
            // properties match are returned. Here a session is listed if its type matches and it
            // is in the lobby, or playing with join-in-progress allowed.
            return Begin(() => FindSessions(sessionType, gamers), callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result) { return End<AvailableNetworkSessionCollection>(result); }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return Begin(() => JoinSession(availableSession), callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result) { return End<NetworkSession>(result); }

        /// <summary>No invites arrive, so there is never a session to join this way.</summary>
        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState)
        {
            return Begin<NetworkSession>(() => { throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound); },
                callback, asyncState);
        }

        public static NetworkSession EndJoinInvited(IAsyncResult result) { return End<NetworkSession>(result); }

        /// <summary>Applies what arrived: delivers packets, raises GamerJoined (also, on the first call, for the
        /// gamers already there), GamerLeft and SessionEnded.</summary>
        public void Update()
        {
            NetworkGamer[] announce = notAnnounced.ToArray();
            notAnnounced.Clear();
            foreach (NetworkGamer gamer in announce)
            {
                if (GamerJoined != null)
                    GamerJoined(this, new GamerJoinedEventArgs(gamer));
            }
            byte[] message;
            while (!disposed && arrived.TryDequeue(out message))
                Apply(message);
        }

        public void StartGame() { ChangeState(NetworkSessionState.Playing); }

        /// <summary>Back to the lobby; everybody is not ready again.</summary>
        public void EndGame() { ChangeState(NetworkSessionState.Lobby); }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            if (listener != null)
            {
                listener.Stop();
                lock (members)
                {
                    foreach (Link link in members.Select(m => m.Link).Where(l => l != null).Distinct().ToList())
                        link.Close();
                }
            }
            if (hostLink != null)
                hostLink.Close();
        }

        internal void Send(LocalNetworkGamer sender, byte[] data, NetworkGamer recipient)
        {
            if (disposed)
                return;
            foreach (LocalNetworkGamer gamer in localGamers)
            {
                if (recipient == null || recipient == gamer)
                    gamer.Deliver(data, sender);
            }
            if (recipient == null || !recipient.IsLocal)
            {
                byte to = recipient == null ? Everyone : recipient.Id;
                Post(Message(Data, sender.Id, to, data), to);
            }
        }

        internal void SendReady(NetworkGamer gamer)
        {
            if (members != null)
            {
                lock (members)
                    members.Find(m => m.Id == gamer.Id).IsReady = gamer.isReady;
            }
            Post(Message(Ready, gamer.Id, gamer.isReady), Everyone);
        }

        void ChangeState(NetworkSessionState state)
        {
            if (!IsHost)
                throw new InvalidOperationException("Only the host starts and ends the game.");
            SetState(state);
            lock (members)
            {
                foreach (Member member in members)
                {
                    if (state == NetworkSessionState.Lobby)
                        member.IsReady = false;
                }
                Broadcast(Message(State, (byte)state), null);
            }
        }

        void SetState(NetworkSessionState state)
        {
            SessionState = state;
            if (state == NetworkSessionState.Lobby)
            {
                foreach (NetworkGamer gamer in allGamers)
                    gamer.isReady = false;
            }
        }

        void AddGamer(NetworkGamer gamer)
        {
            allGamers.Add(gamer);
            if (gamer.IsLocal)
                localGamers.Add((LocalNetworkGamer)gamer);
            else
                remoteGamers.Add(gamer);
        }

        NetworkGamer GamerWithId(byte id) { return allGamers.Find(g => g.Id == id); }

        NetworkGamer ReadGamer(BinaryReader reader)
        {
            NetworkGamer gamer = new NetworkGamer(this, reader.ReadByte(), reader.ReadString(), reader.ReadBoolean());
            gamer.isReady = reader.ReadBoolean();
            return gamer;
        }

        /// <summary>Applies one arrived message, on the thread calling Update.</summary>
        void Apply(byte[] message)
        {
            BinaryReader reader = Read(message);
            byte kind = reader.ReadByte();
            if (kind == Added)
            {
                NetworkGamer gamer = ReadGamer(reader);
                AddGamer(gamer);
                if (GamerJoined != null)
                    GamerJoined(this, new GamerJoinedEventArgs(gamer));
            }
            else if (kind == Left)
            {
                NetworkGamer gamer = GamerWithId(reader.ReadByte());
                if (gamer == null)
                    return;
                allGamers.Remove(gamer);
                remoteGamers.Remove(gamer);
                if (GamerLeft != null)
                    GamerLeft(this, new GamerLeftEventArgs(gamer));
            }
            else if (kind == Data)
            {
                NetworkGamer sender = GamerWithId(reader.ReadByte());
                byte to = reader.ReadByte();
                byte[] data = reader.ReadBytes(reader.ReadInt32());
                foreach (LocalNetworkGamer gamer in localGamers)
                {
                    if (sender != null && (to == Everyone || to == gamer.Id))
                        gamer.Deliver(data, sender);
                }
            }
            else if (kind == Ready)
            {
                NetworkGamer gamer = GamerWithId(reader.ReadByte());
                if (gamer != null)
                    gamer.isReady = reader.ReadBoolean();
            }
            else if (kind == State)
            {
                SetState((NetworkSessionState)reader.ReadByte());
            }
            else if (kind == Ended)
            {
                SessionState = NetworkSessionState.Ended;
                if (SessionEnded != null)
                    SessionEnded(this, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
            }
        }

        /// <summary>Sends to the other machines: a client to the host, the host to every client or to one gamer's.</summary>
        void Post(byte[] message, byte to)
        {
            if (hostLink != null)
            {
                hostLink.Send(message);
                return;
            }
            lock (members)
            {
                Member member = members.Find(m => m.Id == to);
                if (to == Everyone)
                    Broadcast(message, null);
                else if (member != null && member.Link != null)
                    member.Link.Send(message);
            }
        }

        /// <summary>Host only, holding the members lock.</summary>
        void Broadcast(byte[] message, Link except)
        {
            foreach (Link link in members.Select(m => m.Link).Where(l => l != null && l != except).Distinct())
                link.Send(message);
        }

        // ---- host ----

        static NetworkSession Create(NetworkSessionType sessionType, List<SignedInGamer> gamers, int maxGamers)
        {
            // maxGamers is used as given, with no range check. XNA limits it to between 2 and 31
            // gamers.
            NetworkSession session = new NetworkSession(sessionType, maxGamers, true);
            IPAddress address = IPAddress.Parse(Address);
            for (int port = FirstPort; port < FirstPort + PortCount && session.listener == null; port++)
            {
                session.listener = new TcpListener(address, port);
                try
                {
                    session.listener.Start();
                }
                catch (SocketException)
                {
                    session.listener.Stop();
                    session.listener = null;
                }
            }
            if (session.listener == null)
                throw new NetworkNotAvailableException();

            session.members = new List<Member>();
            for (int i = 0; i < gamers.Count; i++)
            {
                session.AddGamer(new LocalNetworkGamer(session, (byte)i, gamers[i], i == 0));
                session.members.Add(new Member { Id = (byte)i, Gamertag = gamers[i].Gamertag, IsHost = i == 0 });
            }
            session.notAnnounced.AddRange(session.allGamers);
            StartThread(session.AcceptLoop);
            return session;
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped by Dispose
                }
                StartThread(() => Serve(new Link(client)));
            }
        }

        /// <summary>Answers a search, or admits a joining machine and relays its messages until it closes.</summary>
        void Serve(Link link)
        {
            List<Member> joined = new List<Member>();
            try
            {
                BinaryReader request = Read(link.Receive());
                byte kind = request.ReadByte();
                if (kind == Query)
                    link.Send(InfoMessage());
                else if (kind == Join && Admit(link, request, joined))
                {
                    while (true)
                        Relay(link, link.Receive());
                }
            }
            catch (Exception)
            {
                // closed
            }
            link.Close();
            lock (members)
            {
                foreach (Member member in joined)
                {
                    members.Remove(member);
                    byte[] left = Message(Left, member.Id);
                    Broadcast(left, null);
                    arrived.Enqueue(left);
                }
            }
        }

        byte[] InfoMessage()
        {
            lock (members)
            {
                return Message(Info, (byte)SessionType, (byte)SessionState, AllowJoinInProgress, MaxGamers, members.Count,
                    members.Find(m => m.IsHost).Gamertag);
            }
        }

        bool Admit(Link link, BinaryReader request, List<Member> joined)
        {
            int count = request.ReadByte();
            lock (members)
            {
                NetworkSessionJoinError? error = null;
                if (disposed)
                    error = NetworkSessionJoinError.SessionNotFound;
                else if (members.Count + count > MaxGamers)
                    error = NetworkSessionJoinError.SessionFull;
                else if (SessionState != NetworkSessionState.Lobby && !AllowJoinInProgress)
                    error = NetworkSessionJoinError.SessionNotJoinable;
                if (error != null)
                {
                    link.Send(Message(Refused, (byte)error.Value));
                    return false;
                }
                for (int i = 0; i < count; i++)
                {
                    byte id = 0;
                    while (members.Exists(m => m.Id == id))
                        id++;
                    Member member = new Member { Id = id, Gamertag = request.ReadString(), Link = link };
                    members.Add(member);
                    joined.Add(member);
                }
                link.Send(Message(Welcome, (byte)SessionType, (byte)SessionState, MaxGamers, (byte)members.Count,
                    members.Select(m => m.Fields()).ToArray(), joined.Select(m => (object)m.Id).ToArray()));
                foreach (Member member in joined)
                {
                    byte[] added = Message(Added, member.Fields());
                    Broadcast(added, link);
                    arrived.Enqueue(added);
                }
            }
            return true;
        }

        /// <summary>A client's packet or readiness: to the host's own gamers and on to the other machines.</summary>
        void Relay(Link from, byte[] message)
        {
            BinaryReader reader = Read(message);
            byte kind = reader.ReadByte();
            byte id = reader.ReadByte();
            lock (members)
            {
                if (kind == Ready)
                {
                    Member member = members.Find(m => m.Id == id);
                    if (member != null)
                        member.IsReady = reader.ReadBoolean();
                }
                else if (kind == Data)
                {
                    byte to = reader.ReadByte();
                    Member member = members.Find(m => m.Id == to);
                    if (to != Everyone)
                    {
                        if (member != null && member.Link == null)
                            arrived.Enqueue(message);
                        else if (member != null && member.Link != from)
                            member.Link.Send(message);
                        return;
                    }
                }
                else
                {
                    return;
                }
                Broadcast(message, from);
                arrived.Enqueue(message);
            }
        }

        // ---- client ----

        static AvailableNetworkSessionCollection FindSessions(NetworkSessionType sessionType, List<SignedInGamer> gamers)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            for (int port = FirstPort; port < FirstPort + PortCount; port++)
            {
                Link link = Connect(Address, port);
                if (link == null)
                    continue;
                try
                {
                    link.Send(new[] { Query });
                    BinaryReader info = Read(link.Receive());
                    if (info.ReadByte() != Info || (NetworkSessionType)info.ReadByte() != sessionType)
                        continue;
                    NetworkSessionState state = (NetworkSessionState)info.ReadByte();
                    bool joinInProgress = info.ReadBoolean();
                    int maxGamers = info.ReadInt32();
                    int count = info.ReadInt32();
                    if (state == NetworkSessionState.Lobby || (state == NetworkSessionState.Playing && joinInProgress))
                    {
                        found.Add(new AvailableNetworkSession
                        {
                            Address = Address, Port = port, LocalGamers = gamers, CurrentGamerCount = count, OpenPublicGamerSlots = maxGamers - count, HostGamertag = info.ReadString(),
                        });
                    }
                }
                catch (Exception)
                {
                    // not a session, or gone
                }
                finally
                {
                    link.Close();
                }
            }
            return new AvailableNetworkSessionCollection(found);
        }

        static NetworkSession JoinSession(AvailableNetworkSession available)
        {
            Link link = Connect(available.Address, available.Port);
            if (link == null)
                throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound);
            BinaryReader reply;
            try
            {
                link.Send(Message(Join, (byte)available.LocalGamers.Count,
                    available.LocalGamers.Select(g => (object)g.Gamertag).ToArray()));
                reply = Read(link.Receive());
            }
            catch (Exception)
            {
                link.Close();
                throw new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound);
            }
            if (reply.ReadByte() == Refused)
            {
                link.Close();
                throw new NetworkSessionJoinException((NetworkSessionJoinError)reply.ReadByte());
            }

            NetworkSession session = new NetworkSession((NetworkSessionType)reply.ReadByte(), 0, false);
            session.SessionState = (NetworkSessionState)reply.ReadByte();
            session.MaxGamers = reply.ReadInt32();
            NetworkGamer[] gamers = new NetworkGamer[reply.ReadByte()];
            for (int i = 0; i < gamers.Length; i++)
                gamers[i] = session.ReadGamer(reply);
            foreach (SignedInGamer signedInGamer in available.LocalGamers)
            {
                byte id = reply.ReadByte();
                int index = Array.FindIndex(gamers, g => g.Id == id);
                gamers[index] = new LocalNetworkGamer(session, id, signedInGamer, false) { isReady = gamers[index].isReady };
            }
            foreach (NetworkGamer gamer in gamers)
                session.AddGamer(gamer);
            session.notAnnounced.AddRange(gamers);
            session.hostLink = link;
            link.ReceiveTimeout = 0;
            StartThread(session.Listen);
            return session;
        }

        void Listen()
        {
            try
            {
                while (true)
                    arrived.Enqueue(hostLink.Receive());
            }
            catch (Exception)
            {
                // the host closed
            }
            if (!disposed)
                arrived.Enqueue(new[] { Ended });
        }

        static Link Connect(string address, int port)
        {
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(address, port);
                return new Link(client) { ReceiveTimeout = 5000 };
            }
            catch (Exception)
            {
                // nobody listens there
            }
            client.Close();
            return null;
        }

        // ---- plumbing ----

        static IAsyncResult Begin<T>(Func<T> work, AsyncCallback callback, object asyncState)
        {
            Task<T> task = Task.Factory.StartNew(state => work(), asyncState, CancellationToken.None,
                TaskCreationOptions.None, TaskScheduler.Default);
            if (callback != null)
                task.ContinueWith(t => callback(t));
            return task;
        }

        static T End<T>(IAsyncResult result)
        {
            return ((Task<T>)result).GetAwaiter().GetResult();
        }

        static void StartThread(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        static BinaryReader Read(byte[] message)
        {
            return new BinaryReader(new MemoryStream(message));
        }

        /// <summary>Writes bytes, bools, ints, strings, byte arrays (length first) and nested object arrays.</summary>
        static byte[] Message(params object[] parts)
        {
            MemoryStream stream = new MemoryStream();
            Write(new BinaryWriter(stream), parts);
            return stream.ToArray();
        }

        static void Write(BinaryWriter writer, object[] parts)
        {
            foreach (object part in parts)
            {
                switch (part)
                {
                    case byte value: writer.Write(value); break;
                    case bool value: writer.Write(value); break;
                    case int value: writer.Write(value); break;
                    case string value: writer.Write(value); break;
                    case byte[] value: writer.Write(value.Length); writer.Write(value); break;
                    case object[] value: Write(writer, value); break;
                }
            }
        }

        sealed class Member
        {
            public byte Id;
            public string Gamertag;
            public bool IsHost, IsReady;
            public Link Link; // null for the host's own gamers

            public object[] Fields() { return new object[] { Id, Gamertag, IsHost, IsReady }; }
        }

        /// <summary>One TCP connection carrying length-prefixed messages.</summary>
        sealed class Link
        {
            readonly TcpClient client;
            readonly NetworkStream stream;
            readonly BinaryReader reader;

            public Link(TcpClient client)
            {
                this.client = client;
                client.NoDelay = true;
                stream = client.GetStream();
                reader = new BinaryReader(stream);
            }

            public int ReceiveTimeout { set { client.ReceiveTimeout = value; } }

            public void Send(byte[] message)
            {
                byte[] frame = new byte[4 + message.Length];
                BitConverter.TryWriteBytes(frame, message.Length);
                message.CopyTo(frame, 4);
                try
                {
                    lock (stream)
                        stream.Write(frame, 0, frame.Length);
                }
                catch (Exception)
                {
                    // a broken link is noticed by its reading side
                }
            }

            public byte[] Receive()
            {
                int length = reader.ReadInt32();
                byte[] message = reader.ReadBytes(length);
                if (message.Length < length)
                    throw new EndOfStreamException();
                return message;
            }

            public void Close()
            {
                client.Close();
            }
        }
    }
}
