/*
 * Bottom menu screen: it loads a texture through its own ContentManager, stays active while other
 * screens cover it, and clears the device to black every frame. It fades on and off in half a
 * second each way.
 */
namespace NetworkStateManagement
{
    #region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Net;
    using Microsoft.Xna.Framework.Input;
    #endregion

	/// <summary>
	/// The background screen sits behind all the other menu screens.
	/// It draws a background image that remains fixed in place regardless
	/// of whatever transitions the screens on top of it may be doing.
	/// </summary>
	class BackgroundScreen : GameScreen
	{
		#region Graphics Data

		ContentManager content;
		Texture2D backgroundTexture;

		#endregion

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public BackgroundScreen()
		{
			// Use slightly slower transitions on this screen - just for fun!
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}


		/// <summary>
		/// Load graphics content for the screen.
		/// </summary>
		public override void LoadContent()
		{
			// The manager is created once and reused if LoadContent runs again; UnloadContent
			// unloads its assets but keeps the manager.
			if( content == null )
				content = new ContentManager(ScreenManager.Game.Services, "Content");

			// Loaded by the asset name "background", relative to the Content root.
			backgroundTexture = content.Load<Texture2D>("background");
		}


		/// <summary>
		/// Unload graphics content used by the screen.
		/// </summary>
		public override void UnloadContent()
		{
			content.Unload();
		}


		#endregion

		#region Update and Draw


		/// <summary>
		/// Updates the background screen. Unlike most screens, this should not
		/// transition off even if it has been covered by another screen: it is
		/// supposed to be covered, after all! This overload forces the
		/// coveredByOtherScreen parameter to false in order to stop the base
		/// Update method wanting to transition off.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, false);
		}

		/// <summary>
		/// Draws the background screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// Clears the whole device to black. Screens drawn later paint over it.
			ScreenManager.GraphicsDevice.Clear(Color.Black);
		}


		#endregion
	}
}
