/*
 * Runs networked Player Match scenarios inside one test process. A Peer component stands in for
 * the second machine: it has its own NetworkSession, which the game pumps every frame through its
 * components list. It records every packet its local gamers receive and sends the newcomer, state,
 * input and damage packets the tests build byte by byte. NetworkTests resets shared DataGame
 * statics and the virtual pad before each test. Its helpers drive the menus and run the game until
 * a screen or condition appears, and reflection reads or forces private lobby and match fields.
 * Dispose exits every screen before disposing Peers and NetworkSessionComponent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AvatarForTress;
using DigitalRune.Mathematics.Algebra;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The other machine of a session, inside the test process: a session of its own over the Net replacement,
    /// pumped every frame of the game, keeping what it receives and sending what the other copy of the game would.
    /// </summary>
    class Peer : GameComponent
    {
        /// <summary>
        /// Public so tests can wait on the peer's own gamer count and session state.
        /// </summary>
        public readonly NetworkSession Session;
        /// <summary>
        /// Each entry is one whole packet with its type byte first, kept for the life of the Peer
        /// so later checks can filter it by type.
        /// </summary>
        readonly List<byte[]> received = new List<byte[]>();
        /// <summary>
        /// One writer and one reader serve every send and receive of this Peer.
        /// </summary>
        readonly PacketWriter writer = new PacketWriter();
        readonly PacketReader reader = new PacketReader();

        /// <summary>
        /// Adding itself to game.Components is what makes Update run each frame; without it the
        /// peer's session would never be pumped or drained.
        /// </summary>
        Peer(Game game, NetworkSession session) : base(game)
        {
            Session = session;
            game.Components.Add(this);
        }

        static IEnumerable<SignedInGamer> Gamers(int count)
        {
            // Built through the non-public constructor with the name "Peer". Repeat hands back
            // this single object count times, so every local gamer of a peer shares it and shows
            // the gamertag "Peer".
            SignedInGamer gamer = (SignedInGamer)Activator.CreateInstance(typeof(SignedInGamer),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "Peer", PlayerIndex.Two }, null);
            return Enumerable.Repeat(gamer, count);
        }

        public static Peer Host(Game game, int gamers = 1)
        {
            // Begin and End are called back to back, so creation completes before Host returns.
            // The session allows 12 gamers with no private slots, so Host(game, 12) makes a full
            // session.
            return new Peer(game, NetworkSession.EndCreate(NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch,
                Gamers(gamers), 12, 0, null, null, null)));
        }

        /// <summary>Joins the game's session; each of its gamers sends its newcomer data to the host, as
        /// NetworkSessionComponent does.</summary>
        public static Peer Join(Game game, int gamers = 1, bool redTeam = false)
        {
            // Single throws unless exactly one session is found, so Join expects only the game's
            // session to be open.
            AvailableNetworkSession found = NetworkSession.EndFind(NetworkSession.BeginFind(NetworkSessionType.PlayerMatch,
                Gamers(gamers), null, null, null)).Single();
            Peer peer = new Peer(game, NetworkSession.EndJoin(NetworkSession.BeginJoin(found, null, null)));
            foreach (LocalNetworkGamer local in peer.Session.LocalGamers)
            {
                // Each newcomer packet is the type byte, then a PlayerData with a random avatar,
                // this gamer's Id and the team flag. It goes reliably and in order to the host
                // alone.
                peer.writer.Write((byte)PacketTypes.NewPlayer);
                new PlayerData(AvatarDescription.CreateRandom(), local.Id) { teamPlayer = redTeam }.Serialize(peer.writer);
                local.SendData(peer.writer, SendDataOptions.ReliableInOrder, peer.Session.Host);
            }
            return peer;
        }

        /// <summary>
        /// With several local gamers, only the first one's Id.
        /// </summary>
        public byte Id { get { return Session.LocalGamers[0].Id; } }

        /// <summary>Sends a packet of the type, with the bytes, bools, floats and vectors given, to every gamer.</summary>
        public void Send(PacketTypes type, params object[] parts)
        {
            writer.Write((byte)type);
            // Parts go on the wire in argument order; a part of any other type, such as an int, is
            // skipped without error. Example: Send(PlayerState, id, (byte)EndLoading) writes three
            // bytes.
            foreach (object part in parts)
            {
                switch (part)
                {
                    case byte value: writer.Write(value); break;
                    case bool value: writer.Write(value); break;
                    case float value: writer.Write(value); break;
                    case Vector3 value: writer.Write(value); break;
                }
            }
            Session.LocalGamers[0].SendData(writer, SendDataOptions.ReliableInOrder);
        }

        /// <summary>The input packet of a copy in the match: pad at rest, then send time, position, look, health, weapon.</summary>
        public void SendInput(Vector3 position, byte health)
        {
            // After the pad state come time 0, the position, a zero look vector, the health byte
            // and two bools. This packet goes InOrder, while Send and Join use ReliableInOrder.
            PlayerInput.NewInput.Serialize(writer);
            writer.Write(0f);
            writer.Write(position);
            writer.Write(Vector2.Zero);
            writer.Write(health);
            writer.Write(true);
            writer.Write(false);
            Session.LocalGamers[0].SendData(writer, SendDataOptions.InOrder);
        }

        /// <summary>The packets of the type received so far, each read past its type byte.</summary>
        public List<BinaryReader> Packets(PacketTypes type)
        {
            // Each call wraps the stored arrays in fresh readers starting past byte 0, so a test
            // can read the same packet again on a later call.
            return received.Where(p => p[0] == (byte)type).Select(p => new BinaryReader(new MemoryStream(p, 1, p.Length - 1))).ToList();
        }

        public override void Update(GameTime gameTime)
        {
            // The session is updated first so data that arrived this frame can be drained below.
            Session.Update();
            NetworkGamer sender;
            foreach (LocalNetworkGamer local in Session.LocalGamers)
            {
                // Drains every local gamer's queue completely; the sender is not kept.
                while (local.IsDataAvailable)
                {
                    local.ReceiveData(reader, out sender);
                    // Copies the reader's whole buffer, which is taken to hold just the packet
                    // that was received.
                    received.Add(((MemoryStream)reader.BaseStream).ToArray());
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Leaving the components list first stops Update from touching the session once it is
            // disposed.
            Game.Components.Remove(this);
            Session.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Player Match between the game and a peer over the Net replacement, on ports of their own.
    /// </summary>
    [Collection("Game")]
    public class NetworkTests : IDisposable
    {
        readonly GameFixture game;

        public NetworkTests(GameFixture game)
        {
            this.game = game;
            Environment.SetEnvironmentVariable("AVATARFORTRESS_NET_PORT", "40816");
            // The fixture and statics are shared across tests, so these are reset every time.
            // RifleB is the starting secondary weapon the lobby test moves right from to reach
            // RifleC.
            DataGame.numeroSesionUnido = 0;
            DataGame.avatarDescripcionJugador = AvatarDescription.CreateRandom();
            DataGame.typeWeaponPlayerLocalSecundaria = TypeWeapon.RifleB;
            VirtualPad.Set(new GamePadState());
        }

        /// <summary>Closes the screens, then the sessions.</summary>
        public void Dispose()
        {
            // The pad is released before screens exit so a trigger held by a test reaches nothing
            // afterwards.
            VirtualPad.Set(new GamePadState());
            DataGame.gamePlay = GameState.Menus;
            foreach (GameScreen screen in game.Screens.GetScreens())
                screen.ExitScreen();
            // Screens are closed and the game is run until none is left; only then are the
            // sessions disposed.
            game.RunUntil(() => game.Screens.GetScreens().Length == 0);
            // ToList copies the selection because Peer.Dispose removes the component from the
            // collection being iterated.
            foreach (GameComponent component in game.Game.Components.Where(c => c is Peer || c is NetworkSessionComponent).ToList())
                component.Dispose();
        }

        static FieldInfo FieldOf(object owner, string name)
        {
            // Only non-public instance fields of the runtime type are found; an unknown name gives
            // null and the GetValue that follows throws.
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>The distance along the ground: the copy's height is its own, as it falls after its spawn.</summary>
        static float Across(Vector3 a, Vector3 b)
        {
            // Example: (0, 5, 0) and (3, -2, 4) are 5 apart, since only X and Z count.
            return Vector2.Distance(new Vector2(a.X, a.Z), new Vector2(b.X, b.Z));
        }

        /// <summary>
        /// Null when no session service is registered; the lobby-leaving test asserts exactly that.
        /// </summary>
        NetworkSession Session { get { return (NetworkSession)game.Game.Services.GetService(typeof(NetworkSession)); } }

        /// <summary>As a player: from the main menu, Start Game, Player Match; runs until the lobby is up.</summary>
        LobbyScreen OpenPlayerMatch()
        {
            Guide.ShowSignIn(1, false);
            DataGame.signedJugador = SignedInGamer.SignedInGamers[PlayerIndex.One];
            DataGame.playerIndex = PlayerIndex.One;
            global::AvatarForTress.AvatarForTress.SelectStorage();
            LoadingScreen.Load(game.Screens, false, PlayerIndex.One, new MainMenuScreen());
            // Pressing A on the main menu puts MenuTipoJuego on top at once; down then A picks its
            // second entry.
            game.RunUntil(() => game.Top<MainMenuScreen>() != null);
            game.Top<MainMenuScreen>().HandleInput(MenuTests.Press(Buttons.A));
            MenuTipoJuego menu = game.Top<MenuTipoJuego>();
            menu.HandleInput(MenuTests.Press(Buttons.DPadDown));
            menu.HandleInput(MenuTests.Press(Buttons.A));
            game.RunUntil(() => game.Top<LobbyScreen>() != null);
            return game.Top<LobbyScreen>();
        }

        /// <summary>Starts the match as the lobby does when its countdown is over; runs until the match screen is up.</summary>
        GamePlayFortress StartMatch()
        {
            // StartGame is called only once the game's local gamer reports ready.
            game.RunUntil(() => Session.LocalGamers[0].IsReady);
            Session.StartGame();
            game.RunUntil(() => game.Top<GamePlayFortress>() != null);
            return game.Top<GamePlayFortress>();
        }

        /// <summary>Hosts a Player Match that a peer joins and starts it; the peer's copy tells it has loaded.
        /// Runs until the host's countdown is over.</summary>
        GamePlayFortress PlayMatch(out Peer peer, int gamers = 1)
        {
            OpenPlayerMatch();
            peer = Peer.Join(game.Game, gamers);
            Peer joined = peer;
            // Both sides must count the game's single local gamer plus every gamer of the peer.
            game.RunUntil(() => Session.AllGamers.Count == gamers + 1 && joined.Session.AllGamers.Count == gamers + 1);
            GamePlayFortress match = StartMatch();
            // Each peer gamer reports EndLoading as a PlayerState packet: its id, then the state
            // byte.
            foreach (LocalNetworkGamer local in peer.Session.LocalGamers)
                peer.Send(PacketTypes.PlayerState, local.Id, (byte)GameState.EndLoading);
            // Waits for the host to be in playGame, for the peer to have a playGame gamePlay
            // packet, and for one salidaJugador packet per gamer in the match.
            game.RunUntil(() => DataGame.gamePlay == GameState.playGame
                && joined.Packets(PacketTypes.gamePlay).Any(p => p.ReadByte() == (byte)GameState.playGame)
                && joined.Packets(PacketTypes.salidaJugador).Count >= gamers + 1, 30);
            return match;
        }

        /// <summary>The top three that B's scoreboard names, with the kills given to the gamers in session order.</summary>
        string[] Ranking(GamePlayFortress match, params int[] kills)
        {
            // Kills go to gamers by their index in AllGamers; gamers past the array keep their
            // count.
            for (int i = 0; i < kills.Length; i++)
                ((PlayerData)Session.AllGamers[i].Tag).GetSetAbatidosPartida = kills[i];
            match.HandleInput(MenuTests.Press(Buttons.B));
            ScoreGamePlay board = game.Top<ScoreGamePlay>();
            // The three private result strings are read while the board is up, then B closes it.
            string[] names = new[] { "_result", "_result2", "_result3" }.Select(f => (string)FieldOf(board, f).GetValue(board)).ToArray();
            board.HandleInput(MenuTests.Press(Buttons.B));
            return names;
        }

        [Fact]
        public void PlayerMatchJoinsTheFoundSessionWithRoomPastAFullOne()
        {
            // The first host fills all 12 places, so the game has to pass it over, join the open
            // one, and not host.
            Peer.Host(game.Game, 12);
            Peer open = Peer.Host(game.Game);
            OpenPlayerMatch();
            Assert.False(Session.IsHost);
            game.RunUntil(() => open.Session.AllGamers.Count == 2);
        }

        [Fact]
        public void PlayerMatchJoinsTheOnlyFoundSessionAfterAnEarlierJoin()
        {
            Peer open = Peer.Host(game.Game);
            // With numeroSesionUnido at 1 and a single session found, the game still joins that
            // session.
            DataGame.numeroSesionUnido = 1;
            OpenPlayerMatch();
            Assert.False(Session.IsHost);
            game.RunUntil(() => open.Session.AllGamers.Count == 2);
        }

        [Fact]
        public void LobbyListsBothGamersSharesTheWeaponChoiceAndCountsDownWithTwo()
        {
            LobbyScreen lobby = OpenPlayerMatch();
            Assert.True(Session.IsHost, "none found: the game hosts one");
            game.RunFrames(5);
            Assert.Equal(StateLooby.EsperandoMasJugadores, (StateLooby)FieldOf(lobby, "estadoLooby").GetValue(lobby));
            Peer peer = Peer.Join(game.Game);
            game.RunUntil(() => Session.AllGamers.Count == 2 && Session.AllGamers.All(g => g.Tag is PlayerData));
            Assert.Equal(new[] { DataGame.signedJugador.Gamertag, "Peer" }, Session.AllGamers.Select(g => g.Gamertag));

            DataGame.armasBloqueadas[1] = 0;
            lobby.HandleInput(MenuTests.Press(Buttons.X));
            lobby.HandleInput(MenuTests.Press(Buttons.DPadRight));
            game.RunFrames(1);
            lobby.HandleInput(MenuTests.Press(Buttons.A));
            Assert.Equal(TypeWeapon.RifleC, DataGame.typeWeaponPlayerLocalSecundaria);
            game.RunUntil(() => peer.Packets(PacketTypes.PlayerChangeWeapon).Count > 0);
            BinaryReader change = peer.Packets(PacketTypes.PlayerChangeWeapon)[0];
            Assert.Equal(new object[] { Session.Host.Id, false, (byte)TypeWeapon.RifleC },
                new object[] { change.ReadByte(), change.ReadBoolean(), change.ReadByte() });

            // Nothing is pressed from here: with two gamers the lobby counts down and starts the
            // match on its own, within a limit of 40.
            game.RunUntil(() => game.Top<GamePlayFortress>() != null && peer.Session.SessionState == NetworkSessionState.Playing, 40);
            Assert.Equal(new[] { StateLooby.Inicio, StateLooby.Preparados, StateLooby.Listo },
                peer.Packets(PacketTypes.timeLobby).Select(p => (StateLooby)p.ReadByte()).Distinct());
            Assert.Equal(NetworkSessionState.Playing, peer.Session.SessionState);
        }

        [Fact]
        public void TheMatchStartsOnBothMachinesAndThePeersMovesReachItsCopy()
        {
            Peer peer;
            PlayMatch(out peer);
            // Spawn packets start with the gamer's id and arrive for the host first, then the
            // peer.
            Assert.Equal(new[] { Session.Host.Id, peer.Id }, peer.Packets(PacketTypes.salidaJugador).Select(p => p.ReadByte()));

            GamePlayer copy = ((PlayerData)Session.RemoteGamers[0].Tag).jugador;
            // The target is 2 along X from where the copy stands; Across ignores height because
            // the copy is still falling.
            Vector3 to = copy.GetCharacterPosition.ToXna() + new Vector3(2, 0, 0);
            peer.SendInput(to, 20);
            game.RunUntil(() => Across(copy.GetCharacterPosition.ToXna(), to) < 0.1f);
            // The host must also send its own input packets to the peer.
            game.RunUntil(() => peer.Packets(PacketTypes.PlayerInput).Count > 0);
        }

        [Fact]
        public void AHitTravelsToThePeerAndItsKillingShotTravelsBack()
        {
            Peer peer;
            PlayMatch(out peer);
            PlayerData host = (PlayerData)Session.LocalGamers[0].Tag, copy = (PlayerData)Session.RemoteGamers[0].Tag;
            float yaw = host.jugador.GetCharacterAlgleYaw;
            // A point 4 ahead of the host along its yaw: for yaw 0 the offset is (-sin 0, 0, -cos
            // 0) * 4 = (0, 0, -4).
            Vector3 to = host.jugador.GetCharacterPosition.ToXna() + 4 * new Vector3(-(float)Math.Sin(yaw), 0, -(float)Math.Cos(yaw));
            peer.SendInput(to, 20);
            game.RunUntil(() => Across(copy.jugador.GetCharacterPosition.ToXna(), to) < 0.1f);
            // The left trigger is held alone for 60 frames, then the right trigger is added until
            // the peer receives a damage packet.
            VirtualPad.Set(new GamePadState(Vector2.Zero, Vector2.Zero, 1, 0, new Buttons[0]));
            game.RunFrames(60);
            VirtualPad.Set(new GamePadState(Vector2.Zero, Vector2.Zero, 1, 1, new Buttons[0]));
            game.RunUntil(() => peer.Packets(PacketTypes.PlayerDamage).Count > 0);
            VirtualPad.Set(new GamePadState());
            game.RunFrames(2);
            BinaryReader hit = peer.Packets(PacketTypes.PlayerDamage)[0];
            // First byte is the peer's remaining health, second its id. Example: a weapon power of
            // 5 leaves 20 - 5 = 15.
            Assert.Equal(new[] { (byte)(20 - host.jugador.GetWeaponPlayerPowerUse), peer.Id }, new[] { hit.ReadByte(), hit.ReadByte() });
            Assert.True(host.GetSetPuntosPartida >= 2, "a hit scores 2");

            // The reply puts a zero where the remaining-health byte was read above, then the
            // host's idLive, a zero vector and the peer's id as the shooter.
            peer.Send(PacketTypes.PlayerDamage, (byte)0, host.idLive, Vector3.Zero, peer.Id);
            game.RunUntil(() => host.jugador.IsDie);
            // One kill is credited to the peer's copy and one death to the host.
            Assert.Equal(new[] { 1, 1 }, new[] { copy.GetSetAbatidosPartida, host.GetSetMuertesPartida });
        }

        [Fact]
        public void TheScoreboardNamesTheTopThreeByKills()
        {
            Peer peer;
            GamePlayFortress match = PlayMatch(out peer, 3);
            for (int i = 0; i < 4; i++)
                ((PlayerData)Session.AllGamers[i].Tag).NamePlayer = "P" + i;
            // Kills 1,0,5,0 rank P2 (5), P0 (1), then P1 ahead of P3 at 0 each, the earlier gamer
            // in session order. Kills 4,3,1,2 give P0, P1, P3.
            Assert.Equal(new[] { "1  P2", "2  P0", "3  P1" }, Ranking(match, 1, 0, 5, 0));
            Assert.Equal(new[] { "1  P0", "2  P1", "3  P3" }, Ranking(match, 4, 3, 1, 2));
        }

        [Fact]
        public void TheMatchEndsWhenTheClockRunsOutShowsTheScoresAndGoesBackToTheLobby()
        {
            Peer peer;
            GamePlayFortress match = PlayMatch(out peer);
            // Setting the private clock to zero makes the match end on the next frames.
            FieldOf(match, "tiempo").SetValue(match, TimeSpan.Zero);
            game.RunUntil(() => game.Top<ScoreGamePlay>() != null);
            game.RunUntil(() => game.Top<LobbyScreen>() != null, 30);
            Assert.Equal(NetworkSessionState.Lobby, Session.SessionState);
            Assert.DoesNotContain(match, game.Screens.GetScreens());
            // The peer must have received EndGame and gone back to the lobby state as well.
            Assert.Contains(peer.Packets(PacketTypes.gamePlay), p => p.ReadByte() == (byte)GameState.EndGame);
            Assert.Equal(NetworkSessionState.Lobby, peer.Session.SessionState);
        }

        [Fact]
        public void LeavingTheLobbyGoesBackToTheMainMenuAndTheHostSeesTheGamerLeave()
        {
            Peer host = Peer.Host(game.Game);
            LobbyScreen lobby = OpenPlayerMatch();
            game.RunUntil(() => host.Session.AllGamers.Count == 2);
            lobby.HandleInput(MenuTests.Press(Buttons.B));
            MessageBoxScreen confirm = game.Top<MessageBoxScreen>();
            Assert.StartsWith(Resources.ConfirmLeaveSession, (string)FieldOf(confirm, "message").GetValue(confirm));
            // Confirming the message box leaves the session, so the game's session service is gone
            // afterwards.
            confirm.HandleInput(MenuTests.Press(Buttons.A));
            game.RunUntil(() => game.Top<MainMenuScreen>() != null && host.Session.AllGamers.Count == 1);
            Assert.Null(Session);
        }

        [Fact]
        public void TheHostEndingTheSessionShowsItsMessageOverTheMainMenu()
        {
            Peer host = Peer.Host(game.Game);
            OpenPlayerMatch();
            // Disposing the hosting peer ends the session the game had joined.
            host.Dispose();
            game.RunUntil(() => game.Top<MessageBoxScreen>() != null);
            Assert.Equal(Resources.ErrorHostEndedSession, (string)FieldOf(game.Top<MessageBoxScreen>(), "message").GetValue(game.Top<MessageBoxScreen>()));
            Assert.Contains(game.Screens.GetScreens(), s => s is MainMenuScreen);
        }

        [Fact]
        public void ANewcomersWeaponReadsBackAsTheOneSent()
        {
            // RifleC is set before Serialize and the reading PlayerData starts at RifleB, so the
            // assert passes only if RifleC made it through the bytes.
            DataGame.typeWeaponPlayerLocalSecundaria = TypeWeapon.RifleC;
            PacketWriter writer = new PacketWriter();
            new PlayerData(null, 1).Serialize(writer);
            PacketReader reader = new PacketReader();
            reader.BaseStream.Write(((MemoryStream)writer.BaseStream).ToArray());
            // The written bytes are copied into the reader's stream, which must be rewound to 0
            // before Deserialize.
            reader.Position = 0;
            PlayerData read = new PlayerData(null, 0) { _typeWeapon = TypeWeapon.RifleB };
            read.Deserialize(reader);
            Assert.Equal(TypeWeapon.RifleC, read._typeWeapon);
        }

        [Fact]
        public void RedNewcomersInATeamMatchGetTheRedSpawnsInTurn()
        {
            OpenPlayerMatch();
            // Set after the lobby opens and before the match starts, so newcomers join a team
            // match already in progress.
            DataGame.typeMacthPlaying = TypeMacth.Team_Deathmatch;
            StartMatch();
            Peer peer = Peer.Join(game.Game, 9, true);
            game.RunUntil(() => peer.Packets(PacketTypes.salidaJugador).Count == 9);
            // Nine red gamers take red spawn slots in turn: i % 8 sends the ninth back to slot 0.
            // Each spawn packet is an id byte, then three floats.
            Assert.Equal(Enumerable.Range(0, 9).Select(i => DataGame.zonaSalidaTeamDeatmatch[1, i % 8]),
                peer.Packets(PacketTypes.salidaJugador).Select(p => { p.ReadByte(); return new Vector3(p.ReadSingle(), p.ReadSingle(), p.ReadSingle()); }));
        }

        [Fact]
        public void TheLobbySplitsSixGamersIntoTwoTeamsOfThree()
        {
            LobbyScreen lobby = OpenPlayerMatch();
            Peer.Join(game.Game, 5);
            game.RunUntil(() => Session.AllGamers.Count == 6 && Session.AllGamers.All(g => g.Tag is PlayerData));
            game.RunFrames(2);
            // Zeroing the lobby's wait lets the countdown end at once; with six gamers the match
            // becomes Team_Deathmatch, three of them on the teamPlayer side.
            FieldOf(lobby, "timeWait").SetValue(lobby, TimeSpan.Zero);
            game.RunUntil(() => DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch);
            Assert.Equal(3, Session.AllGamers.Count(g => ((PlayerData)g.Tag).teamPlayer));
        }
    }
}
