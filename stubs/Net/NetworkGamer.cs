// Replacement for XNA's Microsoft.Xna.Framework.Net gamers (NetworkGamer, LocalNetworkGamer, GamerCollection),
// which MonoGame does not have. No voice: nobody has a headset, talks or is muted.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list) : base(list) { }
    }

    /// <summary>A gamer of a session, on this machine or another.</summary>
    public class NetworkGamer : Gamer
    {
        internal readonly NetworkSession Session;
        internal bool isReady;

        internal NetworkGamer(NetworkSession session, byte id, string gamertag, bool isHost)
        {
            Session = session;
            Id = id;
            Gamertag = gamertag;
            IsHost = isHost;
        }

        public byte Id { get; private set; }
        public bool IsHost { get; private set; }
        public virtual bool IsLocal { get { return false; } }
        public TimeSpan RoundtripTime { get { return TimeSpan.Zero; } }
        public bool HasVoice { get { return false; } }
        public bool IsTalking { get { return false; } }
        public bool IsMutedByLocalUser { get { return false; } }

        /// <summary>Set on a local gamer; the others learn it at their next NetworkSession.Update.</summary>
        public bool IsReady
        {
            get { return isReady; }
            set
            {
                if (!IsLocal || isReady == value)
                    return;
                isReady = value;
                Session.SendReady(this);
            }
        }
    }

    /// <summary>A gamer of this machine: sends and receives the session's packets.</summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<byte[], NetworkGamer>> received = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(NetworkSession session, byte id, SignedInGamer signedInGamer, bool isHost)
            : base(session, id, signedInGamer.Gamertag, isHost)
        {
            SignedInGamer = signedInGamer;
        }

        public SignedInGamer SignedInGamer { get; private set; }
        public override bool IsLocal { get { return true; } }
        public bool IsDataAvailable { get { return received.Count > 0; } }

        /// <summary>Sends to every gamer of the session, this one included, and empties the writer.</summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            Session.Send(this, data.Take(), null);
        }

        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Send(this, data.Take(), recipient);
        }

        /// <summary>Takes the oldest packet into the reader; returns its length.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte[], NetworkGamer> packet = received.Dequeue();
            data.Load(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }

        public void EnableSendVoice(NetworkGamer remoteGamer, bool enable)
        {
        }

        internal void Deliver(byte[] data, NetworkGamer sender)
        {
            received.Enqueue(new KeyValuePair<byte[], NetworkGamer>(data, sender));
        }
    }
}
