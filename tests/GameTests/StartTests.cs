/*
 * Checks the start sequence on the shared game fixture: the logo screen PantallaValteTix must come
 * before PressStart among the recorded start screens, and the sound bank must be loaded.
 */
using AvatarForTress;
using Xunit;

namespace GameTests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartShowsTheLogoAndThenPressStart()
        {
            int logo = game.StartScreens.IndexOf(typeof(PantallaValteTix));
            int pressStart = game.StartScreens.IndexOf(typeof(PressStart));

            Assert.InRange(logo, 0, pressStart - 1);
            Assert.NotNull(global::AvatarForTress.AvatarForTress.soundBank);
        }
    }
}
