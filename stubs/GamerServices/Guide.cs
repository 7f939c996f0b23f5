// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.Guide (the Xbox system UI), which MonoGame does not have.
// Sign-in makes a local profile at once; the marketplace sells nothing, so trial mode stays on; message boxes
// complete at once with no button chosen.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Warning,
    }

    public static class Guide
    {
        // Always unpaid; only tests switch this, by reflection.
        static bool isTrialMode = true;

        public static bool IsTrialMode { get { return isTrialMode; } }

        /// <summary>The guide never stays on screen.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>Signs a local profile in on the asking pad: the one holding Start or A, else the first
        /// connected pad without a profile, else pad One. Its gamertag comes from AVATARFORTRESS_GAMERTAG
        /// (default "Player1"); later profiles of this process add "-" and their pad number.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            PlayerIndex? pad = null;
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four && pad == null; i++)
            {
                GamePadState state = GamePad.GetState(i);
                if (state.IsButtonDown(Buttons.Start) || state.IsButtonDown(Buttons.A))
                    pad = i;
            }
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four && pad == null; i++)
            {
                if (GamePad.GetState(i).IsConnected && Gamer.SignedInGamers[i] == null)
                    pad = i;
            }
            PlayerIndex index = pad ?? PlayerIndex.One;
            if (Gamer.SignedInGamers[index] != null)
                return;

            string gamertag = Environment.GetEnvironmentVariable("AVATARFORTRESS_GAMERTAG");
            if (string.IsNullOrEmpty(gamertag))
                gamertag = "Player1";
            if (Gamer.SignedInGamers.Count > 0)
                gamertag += "-" + ((int)index + 1);
            SignedInGamer.Add(new SignedInGamer(gamertag, index));
        }

        /// <summary>Buys nothing.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            TaskCompletionSource<int?> done = new TaskCompletionSource<int?>(state);
            done.SetResult(null);
            if (callback != null)
                callback(done.Task);
            return done.Task;
        }

        /// <summary>The chosen button: always none.</summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }
}
