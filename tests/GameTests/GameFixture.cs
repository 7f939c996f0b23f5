using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AvatarForTress;
using Microsoft.Xna.Framework;
using NetworkStateManagement;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// One running game for the tests that need its window, device and content, started the way
    /// Program.Main starts it; the tests step it frame by frame.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly global::AvatarForTress.AvatarForTress Game;
        public readonly ScreenManager Screens;

        /// <summary>The screens seen on the stack while the game started, in order.</summary>
        public readonly List<Type> StartScreens = new List<Type>();

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("AVATARFORTRESS_SAVE_DIR",
                Path.Combine(Path.GetTempPath(), "avatarfortress-tests-" + Guid.NewGuid()));
            Game = new global::AvatarForTress.AvatarForTress();
            Game.RunOneFrame();
            Screens = Game.Components.OfType<ScreenManager>().Single();
            RunUntil(() =>
            {
                foreach (GameScreen screen in Screens.GetScreens())
                    if (!StartScreens.Contains(screen.GetType()))
                        StartScreens.Add(screen.GetType());
                return StartScreens.Contains(typeof(PressStart));
            });
        }

        /// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
        public void RunUntil(Func<bool> condition, double seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "condition not reached in time");
                Game.RunOneFrame();
            }
        }

        public void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        public T Top<T>() where T : GameScreen
        {
            return Screens.GetScreens().LastOrDefault() as T;
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
