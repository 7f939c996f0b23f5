/*
 * Checks the menu screens on the shared running game by handing their HandleInput built
 * InputStates instead of pad input, with a profile signed in through Guide and a save device
 * chosen first. The menu tests cover press-start sign-in, the main menu entries and B going back,
 * texture release on leaving the high scores and controls screens, the trial buy entry, and
 * options saved to and read back from the save file. SaveFileTests and ScoreTableTests run without
 * the game, on the save format and the top score table.
 */
using System;
using System.IO;
using System.Linq;
using AvatarForTress;
using DalriNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Shares the GameFixture through the Game collection, so these tests run one at a time with
    /// the match tests on the same game.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>One new press of the button on pad one, as the screens read it.</summary>
        internal static InputState Press(Buttons button)
        {
            // Only pad one's current state is set. The last states stay as a new InputState makes
            // them, so the screens read a new press.
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button);
            return input;
        }

        /// <summary>A profile on pad one, taken on by the game with its save device chosen.</summary>
        void SignedIn()
        {
            // Signs a profile in on pad one, stores it and the pad index in DataGame, and selects
            // storage so later saves have a device.
            Guide.ShowSignIn(1, false);
            DataGame.signedJugador = SignedInGamer.SignedInGamers[PlayerIndex.One];
            DataGame.playerIndex = PlayerIndex.One;
            global::AvatarForTress.AvatarForTress.SelectStorage();
        }

        MainMenuScreen NewMainMenu()
        {
            // Each call loads a fresh main menu through LoadingScreen and returns it once it is
            // the top screen.
            SignedIn();
            LoadingScreen.Load(game.Screens, false, PlayerIndex.One, new MainMenuScreen());
            game.RunUntil(() => game.Top<MainMenuScreen>() != null);
            return game.Top<MainMenuScreen>();
        }

        [Fact]
        public void StartSignsInAndOpensTheMainMenuOnceTheAvatarIsThere()
        {
            LoadingScreen.Load(game.Screens, false, null, new PressStart());
            game.RunUntil(() => game.Top<PressStart>() != null);
            PressStart pressStart = game.Top<PressStart>();
            // Cleared, so the second Start has to take the signed-in profile on itself.
            DataGame.signedJugador = null;

            // The first Start signs in a profile, which shows after two frames.
            pressStart.HandleInput(Press(Buttons.Start));
            game.RunFrames(2);
            Assert.NotNull(SignedInGamer.SignedInGamers[PlayerIndex.One]);

            // The second Start takes that profile on and fills the avatar. The empty input after
            // it lets PressStart move on to the main menu.
            pressStart.HandleInput(Press(Buttons.Start));
            Assert.Same(SignedInGamer.SignedInGamers[PlayerIndex.One], DataGame.signedJugador);
            Assert.NotNull(DataGame.avatarDescripcionJugador);
            pressStart.HandleInput(new InputState());

            Assert.IsType<MainMenuScreen>(game.Screens.GetScreens().Last());
        }

        [Fact]
        public void MainMenuEntriesOpenTheirScreensAndBGoesBack()
        {
            Type[] opened = { typeof(MenuTipoJuego), typeof(OptionsMenuScreen), typeof(TablaRecors),
                              typeof(creditsMenuScreen), typeof(PropagandaMenuScreen) };
            // Entry i is reached with i presses of down from a fresh menu, and A must put the
            // screen listed at i on top.
            for (int entry = 0; entry < opened.Length; entry++)
            {
                MainMenuScreen menu = NewMainMenu();
                for (int i = 0; i < entry; i++)
                    menu.HandleInput(Press(Buttons.DPadDown));
                menu.HandleInput(Press(Buttons.A));

                Assert.IsType(opened[entry], game.Screens.GetScreens().Last());
            }

            MainMenuScreen last = NewMainMenu();
            // B on a fresh main menu must remove it within 30 frames.
            last.HandleInput(Press(Buttons.B));
            game.RunFrames(30);
            Assert.DoesNotContain(last, game.Screens.GetScreens());
        }

        [Fact]
        public void BackingOutOfTheHighScoresAndControlsReleasesTheirTextures()
        {
            MainMenuScreen menu = NewMainMenu();
            // Two downs select the third entry, the high score table. Its backgroundTexture is
            // read before B so it can be checked as disposed afterwards.
            menu.HandleInput(Press(Buttons.DPadDown));
            menu.HandleInput(Press(Buttons.DPadDown));
            menu.HandleInput(Press(Buttons.A));
            GameScreen scores = game.Top<TablaRecors>();
            Texture2D background = MatchTests.Field<Texture2D>(scores, "backgroundTexture");
            scores.HandleInput(Press(Buttons.B));

            OptionsMenuScreen options = new OptionsMenuScreen();
            game.Screens.AddScreen(options, PlayerIndex.One);
            // Four downs select the fifth options entry, the controls screen, whose
            // controlesTexture is read the same way.
            for (int i = 0; i < 4; i++)
                options.HandleInput(Press(Buttons.DPadDown));
            options.HandleInput(Press(Buttons.A));
            GameScreen controls = game.Screens.GetScreens().Last();
            Texture2D picture = MatchTests.Field<Texture2D>(controls, "controlesTexture");
            controls.HandleInput(Press(Buttons.B));

            Assert.DoesNotContain(scores, game.Screens.GetScreens());
            Assert.DoesNotContain(controls, game.Screens.GetScreens());
            Assert.True(background.IsDisposed && picture.IsDisposed, "the screens' textures are released");
        }

        [Fact]
        public void BuyLeavesTheGameInTrialWithTheBuyEntryShown()
        {
            MainMenuScreen menu = NewMainMenu();
            // Five downs select the sixth entry. The empty input after A and one frame let the
            // result come through, after which the game must still be in trial and the menu must
            // show Buy.
            for (int i = 0; i < 5; i++)
                menu.HandleInput(Press(Buttons.DPadDown));
            menu.HandleInput(Press(Buttons.A));
            menu.HandleInput(new InputState());
            game.RunFrames(1);

            Assert.True(Guide.IsTrialMode);
            Assert.Equal("Buy", menu.menuActivo);
        }

        [Fact]
        public void OptionsAreSavedOnLeavingAndReadBackFromTheSaveFile()
        {
            SignedIn();
            // Volume starts at 50, so one right press gives 60, and two downs reach the invert
            // entry. The statics are reset after leaving, so only the load from the save device
            // can bring both values back.
            DataGame.volumenSonido = 50;
            DataGame.movimientoInvertido = false;
            OptionsMenuScreen options = new OptionsMenuScreen();
            game.Screens.AddScreen(options, PlayerIndex.One);
            game.RunFrames(1);

            options.HandleInput(Press(Buttons.DPadRight));     // sound volume 60
            game.RunFrames(1);
            options.HandleInput(Press(Buttons.DPadDown));
            options.HandleInput(Press(Buttons.DPadDown));
            game.RunFrames(1);
            options.HandleInput(Press(Buttons.A));             // inverted look on
            options.HandleInput(Press(Buttons.B));             // leave: saved

            DataGame.volumenSonido = 0;
            DataGame.movimientoInvertido = false;
            global::AvatarForTress.AvatarForTress.saveDevice.Load("AvatarFortress", "AvatarFortress",
                global::AvatarForTress.AvatarForTress.LeerDatosJuego);

            Assert.Equal(60, DataGame.volumenSonido);
            Assert.True(DataGame.movimientoInvertido);
        }
    }

    public class SaveFileTests
    {
        /// <summary>
        /// Writes the current DataGame save data into a new stream. Callers copy it with ToArray,
        /// which ignores the stream position.
        /// </summary>
        static MemoryStream Saved()
        {
            MemoryStream stream = new MemoryStream();
            global::AvatarForTress.AvatarForTress.salvaDatosJuego(stream);
            return stream;
        }

        [Fact]
        public void ProgressIsReadForTheGamertagAndDefaultsForAnUnknownOne()
        {
            DataGame.DatosAllJugadores.Clear();
            // One saved player entry, Known at rank 7, and one score in a single-list table.
            DataGame.DatosAllJugadores.Add(new datosJugadores { nombreJugador = "Known", rango = 7, nextRango = 8, xpNext = 9000, RifleB = 1, Gun = 0 });
            DataGame.mScores = new TopScoreListContainer(1, 16);
            DataGame.mScores.addEntry(0, new TopScoreEntry("Known", 300, 1, 2, 0, 7), null);
            MemoryStream saved = Saved();

            DataGame.DatosAllJugadores.Clear();
            DataGame.NombreGamertagJugador = "Known";
            // Reading as Known restores the entry's rank, xp to next rank, weapon flags and the
            // score list.
            global::AvatarForTress.AvatarForTress.LeerDatosJuego(new MemoryStream(saved.ToArray()));
            Assert.Equal(7, DataGame.rangoPlayer);
            Assert.Equal(9000, DataGame.xpNextRango);
            Assert.Equal(new[] { 1, 0, 0, 0 }, DataGame.armasBloqueadas.Take(4));
            Assert.Equal(1, DataGame.mScores.getFullListSize(0));

            DataGame.DatosAllJugadores.Clear();
            DataGame.NombreGamertagJugador = "Stranger";
            // Reading as Stranger, who has no entry, must give the defaults: rank 1, 2500 xp to
            // next and flags 0, 1, 1, 1.
            global::AvatarForTress.AvatarForTress.LeerDatosJuego(new MemoryStream(saved.ToArray()));
            Assert.Equal(1, DataGame.rangoPlayer);
            Assert.Equal(2500, DataGame.xpNextRango);
            Assert.Equal(new[] { 0, 1, 1, 1 }, DataGame.armasBloqueadas.Take(4));
        }
    }

    public class ScoreTableTests
    {
        [Fact]
        public void EntriesStayRankedByScoreWithinTheTableSize()
        {
            // A table of size three keeps the top three of five scores. The two 40s rank 1 and 2,
            // 20 ranks third, and the fourth page slot stays null.
            TopScoreListContainer table = new TopScoreListContainer(1, 3);
            foreach (int score in new[] { 10, 40, 20, 40, 5 })
                table.addEntry(0, new TopScoreEntry("p" + score, score, 0, 0, 0, 0), null);

            TopScoreEntry[] page = new TopScoreEntry[4];
            table.fillPageFromFullList(0, 0, page);

            Assert.Equal(3, table.getFullListSize(0));
            Assert.Equal(new[] { 40, 40, 20 }, page.Take(3).Select(e => e.Score));
            Assert.Equal(new[] { 1, 2, 3 }, page.Take(3).Select(e => e.RankAtLastPageFill));
            Assert.Null(page[3]);
        }

        [Fact]
        public void PagesAreFilledFromTheirOwnPlaceInTheList()
        {
            TopScoreListContainer table = new TopScoreListContainer(1, 16);
            // Five entries ranked by score, so p1 with score 1 is rank 5.
            for (int i = 1; i <= 5; i++)
                table.addEntry(0, new TopScoreEntry("p" + i, i, 0, 0, 0, 0), null);

            TopScoreEntry[] page = new TopScoreEntry[2];
            // Page 2 with a page size of 2 starts at list place 4, so it holds only p1 and its
            // second slot stays null.
            table.fillPageFromFullList(0, 2, page);

            Assert.Equal("p1", page[0].Gamertag);
            Assert.Equal(5, page[0].RankAtLastPageFill);
            Assert.Null(page[1]);
        }

        [Fact]
        public void SavedTableReadsBackTheSameAndEntriesGoByGamertag()
        {
            // Two lists of four entries each. Entries go to list 1 only, so list 0 must read back
            // empty.
            TopScoreListContainer table = new TopScoreListContainer(2, 4);
            table.addEntry(1, new TopScoreEntry("Ann", 12, 3, 4, 1, 9), null);
            table.addEntry(1, new TopScoreEntry("Bob", 7, 0, 1, 0, 2), null);
            MemoryStream stream = new MemoryStream();
            table.save(new BinaryWriter(stream));
            stream.Position = 0;

            TopScoreListContainer read = new TopScoreListContainer(new BinaryReader(stream));
            TopScoreEntry[] page = new TopScoreEntry[4];
            read.fillPageFromFullList(1, 0, page);

            Assert.Equal(0, read.getFullListSize(0));
            // All six entry values must survive a save and read.
            Assert.Equal(new object[] { "Ann", 12, 3, 4, 1, 9 },
                new object[] { page[0].Gamertag, page[0].Score, page[0].Muertes, page[0].Abatidos, page[0].Prestigio, page[0].Rango });
            Assert.Equal("Bob", page[1].Gamertag);

            Assert.True(read.containsEntryForGamertag(1, "Bob"));
            // Removal goes by gamertag and leaves one entry in the list.
            read.RemoveEntry(1, "Bob");
            Assert.False(read.containsEntryForGamertag(1, "Bob"));
            Assert.Equal(1, read.getFullListSize(1));
        }
    }
}
