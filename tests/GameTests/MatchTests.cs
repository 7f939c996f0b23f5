/*
 * Drives the shared running game as a player would, through a virtual SDL controller that MonoGame
 * reads as pad one, and checks movement, looking, aiming, firing, reloading, grenades, hazards and
 * the pause menu in a single-player match. Each match test first sets the DataGame statics and
 * loads GamePlayFortress. It then steps frames with Run, which holds a pad state for a span of
 * game seconds counted by the GameClock component and waits for the match's simulation task before
 * any assert. Private match state is read by reflection through Field, and Dispose releases the
 * pad and closes the match. MatchRuleTests checks animation timing, gravity, remote play-forward
 * and damage without the running game.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AvatarForTress;
using CustomAvatarAnimation;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Physics;
using DigitalRune.Physics.ForceEffects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;
using SynapseGaming.LightingSystem.Core;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// A virtual SDL game controller as player one, read by the game through GamePad.GetState as a
    /// real pad is. The fixture pumps no SDL events, so the pad is opened through MonoGame's own
    /// GamePad.AddDevice, as its event loop does when a controller arrives.
    /// </summary>
    static class VirtualPad
    {
        /// <summary>
        /// The imports bind to the SDL2 shared library by its Linux file name, so these tests need
        /// that library loadable in the test process.
        /// </summary>
        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_SetHint(string name, string value);
        [DllImport(Sdl)] static extern int SDL_InitSubSystem(uint flags);
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern Guid SDL_JoystickGetDeviceGUID(int index);
        [DllImport(Sdl)] static extern void SDL_JoystickGetGUIDString(Guid guid, byte[] buf, int size);
        [DllImport(Sdl)] static extern int SDL_GameControllerAddMapping(string mapping);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();

        /// <summary>
        /// SDL controller button names in the order the virtual joystick numbers its buttons. Entry
        /// i is mapped to button bi in Attach and is driven from XnaButtons[i] in Set, so both
        /// arrays must keep the same length (15) and order.
        /// </summary>
        static readonly string[] SdlButtons = { "a", "b", "x", "y", "back", "guide", "start", "leftstick", "rightstick",
            "leftshoulder", "rightshoulder", "dpup", "dpdown", "dpleft", "dpright" };
        /// <summary>
        /// Parallel to SdlButtons, one XNA button for each SDL name; guide pairs with BigButton.
        /// </summary>
        static readonly Buttons[] XnaButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton,
            Buttons.Start, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
        /// <summary>
        /// Handle of the opened virtual joystick. It stays zero until the first Set attaches the
        /// device and is then kept for the whole process, so every later Set drives the same
        /// device.
        /// </summary>
        static IntPtr pad;

        /// <summary>Holds the state given (sticks Y up positive, as XNA reads them) until the next call.</summary>
        public static void Set(GamePadState state)
        {
            // The device is attached lazily on first use, so a test that never touches the pad
            // creates none.
            if (pad == IntPtr.Zero)
                Attach();
            for (int i = 0; i < XnaButtons.Length; i++)
                SDL_JoystickSetVirtualButton(pad, i, (byte)(state.IsButtonDown(XnaButtons[i]) ? 1 : 0));
            // Y is negated to turn XNA's up-positive sticks into SDL's axis direction. Triggers
            // run 0 to 1 in XNA and are stretched to -1 to 1 for full-range axes: a released
            // trigger (0) gives -1 and a full pull (1) gives 1. The order matches a0 to a5 in the
            // mapping built by Attach.
            float[] axes = { state.ThumbSticks.Left.X, -state.ThumbSticks.Left.Y, state.ThumbSticks.Right.X,
                -state.ThumbSticks.Right.Y, state.Triggers.Left * 2 - 1, state.Triggers.Right * 2 - 1 };
            // Scales to the short range, so 1 becomes 32767 and -1 becomes -32767; the result
            // never reaches -32768.
            for (int i = 0; i < axes.Length; i++)
                SDL_JoystickSetVirtualAxis(pad, i, (short)Math.Round(axes[i] * 32767));
            // Pushes the new virtual values into SDL's joystick state now, because no SDL event
            // loop runs to do it.
            SDL_JoystickUpdate();
        }

        static void Attach()
        {
            // Lets joystick input count while the game window has no focus, as it usually lacks
            // focus under a test run.
            SDL_SetHint("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1");
            // Starts the SDL subsystems the virtual device needs before it can be attached.
            SDL_InitSubSystem(0x200 | 0x2000);
            // Six axes for the six values Set writes, one button per SdlButtons entry and no hats.
            // The returned device index is used for the GUID, for the open and for MonoGame's
            // AddDevice.
            int index = SDL_JoystickAttachVirtual(2, 6, SdlButtons.Length, 0);
            // SDL writes the GUID as NUL-terminated text into this buffer; the unused tail stays
            // zero and is trimmed below.
            byte[] guid = new byte[64];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), guid, guid.Length);
            // Builds one SDL controller mapping line from the GUID, a name, name:bN for each
            // button (a:b0 through dpright:b14) and name:aN for each axis. The controller layer
            // therefore reads buttons and axes in the same order Set writes them.
            string map = System.Text.Encoding.ASCII.GetString(guid).TrimEnd('\0') + ",Virtual Pad,"
                + string.Concat(SdlButtons.Select((b, i) => b + ":b" + i + ","))
                + "leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,";
            // Registered before the device is added to MonoGame below, so the device it adds
            // carries this layout.
            SDL_GameControllerAddMapping(map);
            // The joystick handle Set writes virtual buttons and axes to.
            pad = SDL_JoystickOpen(index);
            // GamePad.AddDevice is non-public, so it is found and invoked by reflection with the
            // SDL device index, as MonoGame's own event loop would call it.
            typeof(GamePad).GetMethod("AddDevice", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { index });
        }
    }

    /// <summary>Adds up the game time of the updates (the game runs a variable time step).</summary>
    class GameClock : GameComponent
    {
        /// <summary>
        /// Sum of game seconds over all updates since the component was added. The tests only use
        /// the difference between two readings.
        /// </summary>
        public double Seconds;

        public GameClock(Game game) : base(game) { }

        /// <summary>
        /// Runs on each game update while the component is in Game.Components, so it adds up the
        /// variable ElapsedGameTime steps.
        /// </summary>
        public override void Update(GameTime gameTime) { Seconds += gameTime.ElapsedGameTime.TotalSeconds; }
    }

    /// <summary>
    /// The single-player match opened as Start Game -> Single Player opens it, played from the pad.
    /// </summary>
    [Collection("Game")]
    public class MatchTests : IDisposable
    {
        readonly GameFixture game;
        readonly GameClock clock;
        /// <summary>
        /// The match this test opened, or null before Open. Run skips its simulation wait while
        /// this is null, and Dispose does not try to close a match.
        /// </summary>
        GamePlayFortress match;
        /// <summary>
        /// The local player, read from the match's playerSingleXbox field once the match is
        /// playing.
        /// </summary>
        PlayerXbox player;

        public MatchTests(GameFixture game)
        {
            this.game = game;
            // xUnit builds a new MatchTests for each test while the fixture's game lives on, so
            // the clock is added only the first time and found again afterwards.
            clock = game.Game.Components.OfType<GameClock>().FirstOrDefault();
            if (clock == null)
                game.Game.Components.Add(clock = new GameClock(game.Game));
        }

        /// <summary>Leaves the match, so the next one opens as from the menus, with none open.</summary>
        public void Dispose()
        {
            // Releases every pad input first, so no held button carries into the exit or the next
            // test.
            VirtualPad.Set(new GamePadState());
            if (match != null && game.Screens.GetScreens().Contains(match))
            {
                // ExitScreen lets the screen leave over later frames, so frames run until the
                // screen manager no longer lists the match.
                match.ExitScreen();
                game.RunUntil(() => !game.Screens.GetScreens().Contains(match));
            }
        }

        /// <summary>
        /// Walks from the runtime type up through each base type, because GetField with these flags
        /// does not return private fields declared on a base class. The first match wins and its
        /// value is cast to T. A name found on no type throws MissingFieldException.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>Opens the match as the Single Player entry does and waits for the player to stand on the floor.</summary>
        void Open(TypeWeapon primary = TypeWeapon.RifleB)
        {
            // Sets the DataGame statics that the Single Player path would leave: a random avatar,
            // the given weapon, a deathmatch, sensitivity 2 and no invert. The look test uses
            // sensitivity 2 as its baseline.
            DataGame.avatarDescripcionJugador = AvatarDescription.CreateRandom();
            DataGame.typeWeaponPlayerLocalSecundaria = primary;
            DataGame.typeMacthPlaying = TypeMacth.Deathmatch;
            DataGame.sensivilidadMando = 2;
            DataGame.movimientoInvertido = false;
            VirtualPad.Set(new GamePadState());
            // The match is constructed with null as its second argument and handed to
            // LoadingScreen. The wait below ends only when the match is the top screen and
            // DataGame.gamePlay reports playGame.
            match = new GamePlayFortress(game.Screens, null);
            LoadingScreen.Load(game.Screens, true, DataGame.playerIndex, match);
            game.RunUntil(() => game.Top<GamePlayFortress>() == match && DataGame.gamePlay == GameState.playGame);
            player = Field<PlayerXbox>(match, "playerSingleXbox");
            // Waits by frames, not game seconds, until the controller touches ground, then rests
            // for 0.3 game seconds, so tests measure from a player standing still on the floor.
            game.RunUntil(() => player.GetCharacter.CharacterController.HasGroundContact);
            Run(new GamePadState(), 0.3);
        }

        /// <summary>Holds the pad state for one update, or more until the given game seconds have run; returns the seconds run.</summary>
        double Run(GamePadState state, double seconds = 0)
        {
            VirtualPad.Set(state);
            double start = clock.Seconds;
            // The do-while always runs at least one frame, even when seconds is 0. After that it
            // runs until the clock has moved at least the given seconds, so it can overshoot by up
            // to one update: asking for 0.5 with 1/60 s updates returns about 0.5 to 0.517.
            do
                game.Game.RunOneFrame();
            while (clock.Seconds - start < seconds);
            // Waits for the match's simulationTask, so physics started in the last frame has
            // finished before positions are read.
            if (match != null)
                Field<DigitalRune.Threading.Task>(match, "simulationTask").Wait();
            return clock.Seconds - start;
        }

        static GamePadState Pad(params Buttons[] buttons)
        {
            // All sticks and triggers at rest with only the listed buttons down; with no buttons
            // it is a pad at rest.
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        static GamePadState Pad(Vector2 left, Vector2 right, float leftTrigger = 0, float rightTrigger = 0, params Buttons[] buttons)
        {
            return new GamePadState(left, right, leftTrigger, rightTrigger, buttons);
        }

        void Press(Buttons button, double after = 0.1)
        {
            // One update with the button down, then at least the given seconds with it up, so
            // screens see exactly one press followed by a release.
            Run(Pad(button));
            Run(Pad(), after);
        }

        /// <summary>Runs with the pad at rest until the condition holds or the game seconds pass; returns the seconds run.</summary>
        double Wait(Func<bool> condition, double seconds)
        {
            double run = 0;
            // Checks the condition between single frames and adds the game seconds each frame
            // took. It may overshoot the limit by one update, and returns 0 if the condition
            // already holds.
            while (!condition() && run < seconds)
                run += Run(Pad());
            return run;
        }

        Vector3F Position { get { return player.GetCharacter.CharacterController.Position; } }

        [Fact]
        public void LeftStickWalksAndRunsWithLeftStickClick()
        {
            Open();
            Vector3F start = Position;
            // Full forward on the left stick for at least 0.5 game seconds.
            double seconds = Run(Pad(new Vector2(0, 1), Vector2.Zero), 0.5);
            Vector3F walked = Position;
            // Forward moves toward negative Z, so start minus end is positive. Dividing by the
            // seconds actually run rather than by 0.5 removes Run's overshoot: 3.5 units per
            // second over 0.5 s is 1.75 units.
            Assert.Equal(3.5, (start.Z - walked.Z) / seconds, 2);
            Assert.Equal(start.X, walked.X, 3);

            // Same stick held with the left stick clicked; the rate must rise to 6 units per
            // second.
            seconds = Run(Pad(new Vector2(0, 1), Vector2.Zero, 0, 0, Buttons.LeftStick), 0.5);
            Assert.Equal(6, (walked.Z - Position.Z) / seconds, 2);
        }

        /// <summary>Yaw and pitch turned per second with the right stick held so.</summary>
        Vector2 Look(Vector2 rightStick)
        {
            // Measures the angle change over at least 0.2 game seconds and divides by the seconds
            // actually run. The result is a rate per second that tests can compare across
            // sensitivity settings.
            float yaw = player.GetCharacterAlgleYaw, pitch = player.GetCharacterAlglePitch;
            float seconds = (float)Run(Pad(Vector2.Zero, rightStick), 0.2);
            return new Vector2(player.GetCharacterAlgleYaw - yaw, player.GetCharacterAlglePitch - pitch) / seconds;
        }

        [Fact]
        public void WalkingBobsTheCameraByAsLittleFarFromTheOrigin()
        {
            Open();
            Camera camera = Field<Camera>(match, "_camera");
            float sway = 0;
            // Samples the camera after each frame of walking forward and keeps the largest
            // sideways gap between camera and player.
            for (double t = 0; t < 0.5; t += Run(Pad(new Vector2(0, 1), Vector2.Zero)))
                sway = Math.Max(sway, Math.Abs(camera.Pose.Position.X - Position.X));
            Assert.True(Position.X > 20, "the player stands far from the origin");
            // With the player more than 20 units out on X, the bob must still be present but
            // small, between 0.0001 and 0.01.
            Assert.InRange(sway, 0.0001f, 0.01f);
        }

        [Fact]
        public void RightStickLooksWithSensitivityAndInvert()
        {
            Open();
            // Baseline rates at sensitivity 2 with no invert, measured once for yaw and once for
            // pitch.
            Vector2 right = Look(new Vector2(1, 0)), up = Look(new Vector2(0, 1));
            DataGame.sensivilidadMando = 4;
            DataGame.movimientoInvertido = true;
            Vector2 fastRight = Look(new Vector2(1, 0)), invertedUp = Look(new Vector2(0, 1));

            Assert.True(right.X < 0 && right.Y == 0, "right turns yaw negative: " + right);
            Assert.True(up.Y > 0 && up.X == 0, "up looks up: " + up);
            // Raising sensitivity from 2 to 4 must double the yaw rate, and invert must flip the
            // sign of the pitch rate, each to three decimals.
            Assert.Equal(2 * right.X, fastRight.X, 3);
            Assert.Equal(-2 * up.Y, invertedUp.Y, 3);
        }

        [Fact]
        public void AJumpsAndLands()
        {
            Open();
            float peak = 0;
            // A is held for a single update, then up to 1.2 game seconds at rest while the highest
            // Y is tracked.
            Run(Pad(Buttons.A));
            for (double t = 0; t < 1.2; t += Run(Pad()))
                peak = Math.Max(peak, Position.Y);
            Assert.InRange(peak, 0.5f, 1.5f);
            // The player must land back on the floor at Y 0.
            Assert.Equal(0, Position.Y, 3);
            Assert.True(player.GetCharacter.CharacterController.HasGroundContact);
        }

        [Theory]
        [InlineData(TypeWeapon.RifleB)]
        [InlineData(TypeWeapon.Sniper)]
        public void LeftTriggerAimsClosingTheCrosshairAndZoomingOrScoping(TypeWeapon weapon)
        {
            Open(weapon);
            Camera camera = Field<Camera>(match, "_camera");
            // M22 of the projection grows as the view narrows, so it serves as the zoom measure.
            float hipZoom = camera.Projection.M22;

            // Full left trigger for one game second.
            Run(Pad(Vector2.Zero, Vector2.Zero, 1), 1);
            // Both weapons close the crosshair to the same 0.1125. Only the sniper opens the
            // scope, hides its model and raises M22 more than threefold.
            Assert.Equal(0.1125f, DataGame.zoomMiraLocal);
            if (weapon == TypeWeapon.Sniper)
            {
                Assert.True(DataGame.IsMiraPlayerLocal, "the scope is open");
                Assert.Equal(ObjectVisibility.None, player.GetWeaponUse._modelObject.Visibility);
                Assert.True(camera.Projection.M22 > 3 * hipZoom, "the scope zooms far");
            }
            else
            {
                Assert.False(DataGame.IsMiraPlayerLocal);
                Assert.True(camera.Projection.M22 > hipZoom, "aiming zooms the camera in");
            }

            // One second released must restore zoom 0, close the scope and bring M22 back exactly
            // to its hip value.
            Run(Pad(), 1);
            Assert.Equal(0, DataGame.zoomMiraLocal);
            Assert.False(DataGame.IsMiraPlayerLocal);
            Assert.Equal(hipZoom, camera.Projection.M22);
        }

        [Fact]
        public void ReleasingTheAimAfterEmptyingTheMagazineTakesTheZoomOff()
        {
            Open();
            Camera camera = Field<Camera>(match, "_camera");
            float hipZoom = camera.Projection.M22;
            // Two rounds left, so holding both triggers for a second empties the magazine while
            // still aiming.
            player.WeaponPlayerMunicionCargadoUse = 2;
            Run(Pad(Vector2.Zero, Vector2.Zero, 1), 1);
            Run(Pad(Vector2.Zero, Vector2.Zero, 1, 1), 1);
            Assert.Equal(0, player.WeaponPlayerMunicionCargadoUse);
            // With the aim released after the magazine is empty, the projection must still return
            // to the hip value.
            Run(Pad(), 2);
            Assert.Equal(hipZoom, camera.Projection.M22);
        }

        [Fact]
        public void RightTriggerFiresARoundWithTheWeaponCue()
        {
            Open();
            int rounds = player.WeaponPlayerMunicionCargadoUse;
            // Right trigger for a single update fires one round; the 0.3 s at rest lets the shot
            // finish before counting.
            Run(Pad(Vector2.Zero, Vector2.Zero, 0, 1));
            Run(Pad(), 0.3);
            Assert.Equal(rounds - 1, player.WeaponPlayerMunicionCargadoUse);
            // The cue held in sonidoArma must be the one named for the equipped RifleB.
            Assert.Equal("RifleB", Field<Cue>(player, "sonidoArma").Name);
        }

        [Fact]
        public void TheLastRoundHits()
        {
            Open();
            // A static 2 by 2 by 2 box, one unit up and six units ahead along -Z, named Enemigo
            // and put in collision group 2.
            RigidBody target = new RigidBody(new BoxShape(2, 2, 2))
            {
                MotionType = MotionType.Static,
                Pose = new Pose(Position + new Vector3F(0, 1, -6)),
                Name = "Enemigo",
            };
            target.CollisionObject.CollisionGroup = 2;
            Field<Simulation>(match, "_simulation").RigidBodies.Add(target);
            // One round left, so a single one-update trigger pull must empty the magazine and
            // report the box's collision object as the Shot.
            player.WeaponPlayerMunicionCargadoUse = 1;

            Run(Pad(Vector2.Zero, Vector2.Zero, 0, 1));
            Assert.Equal(0, player.WeaponPlayerMunicionCargadoUse);
            Assert.Same(target.CollisionObject, player.Shot);
        }

        [Fact]
        public void XReloadsTheMagazineFromASpareAtTheEndOfTheClip()
        {
            Open();
            // Ten rounds are loaded, so a refill is visible as the count changing from 10.
            player.WeaponPlayerMunicionCargadoUse = 10;
            int spares = player.GetWeaponPlayerCargadoresRestantesUse;
            Press(Buttons.X);
            // X must not refill at once.
            Assert.Equal(10, player.WeaponPlayerMunicionCargadoUse);
            // The refill must come after more than one game second, fill to the weapon's maximum
            // and use one spare magazine.
            double seconds = Wait(() => player.WeaponPlayerMunicionCargadoUse != 10, 4);
            Assert.True(seconds > 1, "the 1.5 s reload clip plays first");
            Assert.Equal(player.GetWeaponPlayerMaximaMunicioUse, player.WeaponPlayerMunicionCargadoUse);
            Assert.Equal(spares - 1, player.GetWeaponPlayerCargadoresRestantesUse);
        }

        [Fact]
        public void YSwitchesToThePistolPartwayThroughTheClip()
        {
            Open();
            Press(Buttons.Y);
            // The weapon must change between 0.4 and 1.0 game seconds after the press, not at it.
            // Then the pistol is in use, the primary flag is off and its model is rendered with
            // shadows.
            double seconds = Wait(() => player.TypeWeaponPlayerUse != TypeWeapon.RifleB, 3);
            Assert.Equal(TypeWeapon.Pistola, player.TypeWeaponPlayerUse);
            Assert.InRange(seconds, 0.4, 1.0);
            Assert.False(player.FlagUseWeaponPrimaria);
            Assert.Equal(ObjectVisibility.RenderedAndCastShadows, player.GetWeaponUse._modelObject.Visibility);
        }

        [Fact]
        public void ShouldersThrowTheLethalAndTacticalGrenades()
        {
            Open();
            // Right shoulder throws the lethal grenade. The count must read 1 after 0.3 s, and
            // both counts must be 0 once the left shoulder has thrown the tactical one.
            Run(Pad(Buttons.RightShoulder), 0.3);
            Assert.Equal(1, player.numeroGranadaLetal);
            Run(Pad(), 0.5);
            Run(Pad(Buttons.LeftShoulder), 0.3);
            Run(Pad(), 0.5);

            Assert.Equal(0, player.numeroGranadaLetal);
            Assert.Equal(0, player.numeroGranadaTactica);
            Assert.True(player.granadaLetal._isActive && player.granadaExtra._isActive, "both grenades fly");
            // Both grenades must be active and more than 3 units ahead of the player along -Z.
            Assert.True(player.granadaLetal.PosicionRigibody.Z < Position.Z - 3, "thrown where the player looks");
            Assert.True(player.granadaExtra.PosicionRigibody.Z < Position.Z - 3, "thrown where the player looks");
        }

        [Fact]
        public void AnImpulsePadLaunchesThePlayer()
        {
            Open();
            // Places the player at (10, 0, 2); walking forward from there for 1.5 s must carry it
            // onto the impulse pad, and the peak must pass 3 units.
            player.GetCharacter.NewPosition(new Vector3F(10, 0, 2), Vector2.Zero);
            float peak = 0;
            for (double t = 0; t < 1.5; t += Run(Pad(new Vector2(0, 1), Vector2.Zero)))
                peak = Math.Max(peak, Position.Y);
            Assert.True(peak > 3, "a jump reaches 1 m, the pad " + peak);
        }

        [Fact]
        public void LavaKillsAndThePlayerRespawns()
        {
            Open();
            Vector3F spawn = Position;
            // Moves the player to (150, -33, 0); a single update there must kill it.
            player.GetCharacter.NewPosition(new Vector3F(150, -33, 0), Vector2.Zero);
            Run(Pad());
            Assert.True(player.IsDie);
            // Respawn is waited for by real frames, up to 30 seconds.
            game.RunUntil(() => !player.IsDie, 30);
            Run(Pad(), 0.5);
            // The player must stand again at the X and Z where the match first placed it, with
            // full health.
            Assert.Equal(spawn.X, Position.X, 2);
            Assert.Equal(spawn.Z, Position.Z, 2);
            Assert.Equal(player.maximaSaludJugador, player.energiaVidaJugador);
        }

        /// <summary>As a player: the title, Start signs in and takes the profile on, Start Game, Single Player.</summary>
        void OpenFromTheMainMenu()
        {
            // Loads the title screen fresh with the pad at rest, as the game does at start.
            VirtualPad.Set(new GamePadState());
            LoadingScreen.Load(game.Screens, false, null, new PressStart());
            game.RunUntil(() => game.Top<PressStart>() != null);
            // Start is pressed up to four times, one game second apart, covering sign-in and
            // taking the profile on. The loop stops as soon as the main menu is on top.
            for (int i = 0; i < 4 && game.Top<MainMenuScreen>() == null; i++)
                Press(Buttons.Start, 1);
            // A on the first main menu entry opens MenuTipoJuego, and A on its first entry starts
            // the match.
            Press(Buttons.A, 0.5);
            Assert.NotNull(game.Top<MenuTipoJuego>());
            Press(Buttons.A);
            game.RunUntil(() => game.Top<GamePlayFortress>() != null && DataGame.gamePlay == GameState.playGame);
            match = game.Top<GamePlayFortress>();
            player = Field<PlayerXbox>(match, "playerSingleXbox");
        }

        [Fact]
        public void SinglePlayerOpensTheMatchFromTheMainMenu()
        {
            OpenFromTheMainMenu();
            Assert.True(player.playerActive);
            Assert.Equal(TypePlayer.Local, player.TypePlayerInGame);
            Assert.Equal(DataGame.typeWeaponPlayerLocalSecundaria, player.TypeWeaponPlayerUse);
            // The player opened through the menus must be active and local, carry the chosen
            // weapon and start at (30, 1, 0).
            Assert.Equal(new Vector3F(30, 1, 0), player.GetCharacter.simulationState._position);
        }

        [Fact]
        public void StartPausesWithResumeOptionsAndQuit()
        {
            OpenFromTheMainMenu();
            // Start pauses, and A on the first pause entry resumes the same match.
            Press(Buttons.Start, 0.5);
            Assert.NotNull(game.Top<PauseMenuScreen>());
            Assert.True(DataGame.gameInPaused);
            Press(Buttons.A, 0.5);
            Assert.Same(match, game.Top<GamePlayFortress>());
            Assert.False(DataGame.gameInPaused);

            // Down once and A opens the options, and B returns to the pause menu. The next entry
            // down is taken to quit to the main menu, which must remove the match.
            Press(Buttons.Start, 0.5);
            Press(Buttons.DPadDown);
            Press(Buttons.A, 0.5);
            Assert.NotNull(game.Top<OptionsMenuScreen>());
            Press(Buttons.B, 0.5);
            Press(Buttons.DPadDown);
            Press(Buttons.A);
            game.RunUntil(() => game.Top<MainMenuScreen>() != null);
            Assert.DoesNotContain(match, game.Screens.GetScreens());
        }
    }

    /// <summary>The rules under the match jobs that need no running game.</summary>
    public class MatchRuleTests
    {
        [Fact]
        public void ClipTimesAreWholeMilliseconds()
        {
            // Plays a 1500 ms top clip for 75 updates of 16 ms, 1200 ms in all. The clip time must
            // read in whole milliseconds, exactly 1200 of a 1500 length.
            RRAnimationAvatar avatar = new RRAnimationAvatar();
            avatar.animation_Add(1, new RRDescriptionAnimation
            {
                animation = new CustomAvatarAnimationPlayer("clip", TimeSpan.FromMilliseconds(1500), null, null),
                influence = InfluenceAnimation.Top,
                Loop = false,
            });
            avatar.animation_Play(1, 16);
            for (int i = 0; i < 75; i++)
                avatar.UpdateAnimation(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)));

            Assert.Equal(1200, avatar.GetTimeAnimationTop);
            Assert.Equal(1500, avatar.GetTimeLengthAnimationTop);
        }

        /// <summary>
        /// A clip of the given length with no content behind it, enough for the timing code.
        /// </summary>
        static RRDescriptionAnimation Clip(int milliseconds, InfluenceAnimation influence, bool loop)
        {
            return new RRDescriptionAnimation
            {
                animation = new CustomAvatarAnimationPlayer("clip", TimeSpan.FromMilliseconds(milliseconds), null, null),
                influence = influence,
                Loop = loop,
            };
        }

        /// <summary>
        /// Each update advances 16 ms of elapsed time with total time left at zero.
        /// </summary>
        static void Frames(RRAnimationAvatar avatar, int count)
        {
            for (int i = 0; i < count; i++)
                avatar.UpdateAnimation(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)));
        }

        [Fact]
        public void AWholeBodyClipAdvancesOnceAFrameAndALowerBlendLoopsAsItsOwnClip()
        {
            RRAnimationAvatar avatar = new RRAnimationAvatar();
            avatar.animation_Add(1, Clip(1500, InfluenceAnimation.All, true));
            avatar.animation_Add(2, Clip(300, InfluenceAnimation.Lower, true));
            avatar.animation_Add(3, Clip(300, InfluenceAnimation.Lower, false));
            // Ten frames of 16 ms move the looping whole-body clip to 160 ms.
            avatar.animation_Play(1, 16);
            Frames(avatar, 10);
            Assert.Equal(160, avatar.GetTimeAnimationTop);

            // Then 30 frames (480 ms) with the looping 300 ms lower clip blended into the
            // non-looping one. The lower time must end at 300.
            avatar.animation_Play(2, 16);
            avatar.animation_PlayBlend(2, 3, 16);
            Frames(avatar, 30);
            Assert.Equal(300, avatar.GetTimeAnimationLower);
        }

        /// <summary>
        /// A new simulation with gravity and damping; the gravity is passed out so tests can check
        /// its area of effect.
        /// </summary>
        static Simulation WithGravity(out Gravity gravity)
        {
            Simulation simulation = new Simulation();
            simulation.ForceEffects.Add(gravity = new Gravity());
            simulation.ForceEffects.Add(new Damping());
            return simulation;
        }

        [Fact]
        public void EveryCharacterStaysOutOfTheGlobalGravity()
        {
            Gravity gravity;
            Simulation simulation = WithGravity(out gravity);
            // Initializing a character, local or remote, must put its controller body in the
            // gravity's exclusion.
            Character local = new Character(), remote = new Character();
            local.Inicialize(simulation, "local", Vector3F.Zero, TypePlayer.Local, 0, false);
            remote.Inicialize(simulation, "remote", new Vector3F(5, 0, 0), TypePlayer.Remote, 0, false);
            Assert.True(gravity.AreaOfEffect.Exclude(local.CharacterController.Body));
            Assert.True(gravity.AreaOfEffect.Exclude(remote.CharacterController.Body));
        }

        [Fact]
        public void ARemotePacketIsPlayedForwardOverItsDelay()
        {
            Character remote = new Character();
            remote.Inicialize(WithGravity(out _), "remote", Vector3F.Zero, TypePlayer.Remote, 0, false);
            // Marks a packet as received so that UpdateRemote acts on the given state.
            remote.paqueteRecibido = true;
            float step = 1 / 60f;
            remote.UpdateRemote(new GameTime(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(step)), TimeSpan.FromSeconds(0.1), 9.9f,
                Vector3F.Zero, 0, 0, step, new Vector3F(0, 0, -1), 0, 0, false, false, 0, 3.5f);
            // After one 1/60 s update with a 0.1 s delay and direction (0, 0, -1), the character
            // must have moved between 0.25 and 0.4 along -Z.
            Assert.InRange(-remote.simulationState._position.Z, 0.25f, 0.4f);
        }

        [Fact]
        public void DamageTakesEachHitOnceFromTheHealth()
        {
            PlayerXbox player = new PlayerXbox(TypeWeapon.RifleB, TypePlayer.Remote, 1, new GameServiceContainer(), null);
            // Two hits of 6 must each come off once: health drops by 12 and the accumulated damage
            // reads 12.
            player.Damage(6);
            player.Damage(6);
            Assert.Equal(player.maximaSaludJugador - 12, player.energiaVidaJugador);
            Assert.Equal(12, player.danojugadorAcumulado);
        }
    }
}
