/*
 * A popup shown while an asynchronous network call runs. It polls the IAsyncResult, and once the
 * call has completed raises OperationCompleted, with itself as the sender, and goes away.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace NetworkStateManagement
{
    class NetworkBusyScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Set to null once the completion is reported, and a null result is never polled,
        /// including one passed in as null.
        /// </summary>
        IAsyncResult asyncResult;

        #endregion

        #region Events

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        #endregion

        #region Initialization

        public NetworkBusyScreen(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;

            // As a popup it does not cover the screens below, which keep drawing under the
            // darkened backdrop.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.1);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (asyncResult != null && asyncResult.IsCompleted)
            {
                // Raised once: the handler usually adds the next screen.
                if (OperationCompleted != null)
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));

                // Without clearing it, each Update during the exit transition would see
                // IsCompleted still true and raise the event again.
                asyncResult = null;
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            const string message = "Please wait...";

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 textSize = font.MeasureString(message);
            // Centres the message by halving the free space to the left of and above the text.
            Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - textSize) / 2;

            // At full transition the backdrop is darkened with alpha 2/3 ≈ 0.67; halfway on, with
            // TransitionAlpha 0.5, it is 1/3.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, textPosition, Color.White * TransitionAlpha);
            spriteBatch.End();
        }

        #endregion
    }
}
