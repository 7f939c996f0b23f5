/*
 * One line of a MenuScreen. The selected entry pulses; Selected is raised with the pad that chose
 * it. MenuScreen sets Position each frame before Draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// Update moves selectionFade and Draw reads it, so Update must run for the pulse to grow. The
    /// sizing methods ignore the pulse scale.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>Fades the pulse in while the entry is selected and out when it is not.</summary>
        float selectionFade;

        #endregion

        #region Properties

        public string Text { get; set; }

        public Vector2 Position { get; set; }

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Selected;

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // With no handler attached, selecting the entry does nothing.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        public MenuEntry(string text)
        {
            Text = text;
        }

        #endregion

        #region Update and Draw

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // The fade moves four units a second, so from 0 it reaches 1 in 0.25 s: at 60 fps that
            // is 15 frames of about 0.067 each.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : Color.White;

            double time = gameTime.TotalGameTime.TotalSeconds;
            // pulsate runs from 0 to 2 about once a second (period 2π/6 ≈ 1.05 s), so a fully
            // faded-in entry scales between 1 and 1.1. With selectionFade at 0 the scale stays 1.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            color *= screen.TransitionAlpha;

            SpriteFont font = screen.ScreenManager.Font;
            // The origin at half the line height centres the text vertically on Position.Y, while
            // Position.X is its left edge.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            screen.ScreenManager.SpriteBatch.DrawString(font, Text, Position, color, 0,
                                                       origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }

        public virtual int GetWidth(MenuScreen screen)
        {
            // The width is measured unscaled and truncated to whole pixels, so the pulse can draw
            // the text up to 10% wider than this.
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }

        #endregion
    }
}
