/*
 * Keeps a lock-guarded list of short text notices that any code can post through the
 * IMessageDisplay service, and draws them in the upper-right corner. ShowMessage formats and
 * appends a notice. Update ages each notice, eases it toward its slot, and drops it once its show
 * and fade-out time has passed. Draw fades each notice in or out and renders it right-aligned with
 * a one-pixel shadow. All three take the same lock, so the list is never changed while it is being
 * walked, and Draw depends on the batch and font that LoadContent creates.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement
{
	/// <summary>
	/// Message display component draws messages on top of the screen. Other parts of the code
	/// can use these messages to show notifications to the user.
	/// </summary>
	class MessageDisplayComponent : DrawableGameComponent, IMessageDisplay
	{
		#region Fields

		SpriteBatch spriteBatch;
		SpriteFont font;

		/// <summary>
		/// Ordered oldest first; a notice's place in the list decides the slot it moves toward.
		/// </summary>
		List<NotificationMessage> messages = new List<NotificationMessage>();
		/// <summary>
		/// Guards messages for ShowMessage, Update and Draw alike.
		/// </summary>
		object syncObject = new object();

		/// <summary>
		/// A notice lives for showTime plus fadeOutTime, 5.5 seconds in all, and its fade-in runs
		/// inside the start of showTime.
		/// </summary>
		static readonly TimeSpan fadeInTime = TimeSpan.FromSeconds(0.25);
		static readonly TimeSpan showTime = TimeSpan.FromSeconds(5);
		static readonly TimeSpan fadeOutTime = TimeSpan.FromSeconds(0.5);

		class NotificationMessage
		{
			public string Text;
			/// <summary>
			/// Fractional slot index, eased toward a whole-number target each frame; Draw turns it
			/// into a Y offset.
			/// </summary>
			public float Position;
			public TimeSpan Age;

			public NotificationMessage(string text, float position)
			{
				Text = text;
				Position = position;
				Age = TimeSpan.Zero;
			}
		}

		#endregion


		/// <summary>
		/// Constructs a new message display component.
		/// </summary>
		public MessageDisplayComponent(Game game)
				: base(game)
		{
			// Registering here lets other code find this component through Game.Services.
			// Registering the same type a second time fails, so clearService must run before
			// another instance is built.
			game.Services.AddService(typeof(IMessageDisplay), this);
		}

		public void clearService(Game game)
		{
			game.Services.RemoveService(typeof(IMessageDisplay));
		}
		/// <summary>
		/// Loads graphics content.
		/// </summary>
		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			font = Game.Content.Load<SpriteFont>("menufont");
		}

	
		public override void Update(GameTime gameTime)
		{
			// We just have to update the position and age values of our messages.
			lock (syncObject)
			{
				int i = 0;
				// Counts notices still inside showTime. Fading notices don't take a slot, so the
				// ones after them slide up over them.
				float targetPosition = 0;

				// i only advances for kept notices, because RemoveAt shifts the next notice into
				// slot i.
				while (i < messages.Count)
				{
					NotificationMessage message = messages[i];

					// Smoothly slide messages from their previous to to their new position.
					float positionDelta = targetPosition - message.Position;

					// At 60 frames a second moveSpeed is about 0.033, so a notice covers about 3%
					// of its remaining gap each frame. Math.Min caps the factor at 1, so a long
					// frame lands exactly on the target instead of overshooting.
					float moveSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 2;

					message.Position += positionDelta * Math.Min(moveSpeed, 1);

					// Increase the message age.
					message.Age += gameTime.ElapsedGameTime;

					// Have we outlived the message's usefulness?
					if (message.Age < showTime + fadeOutTime)
					{
						// Display this message at the next position.
						i++;

						// Remaining messages slide into position to fill the gap left above us.
						if (message.Age < showTime)
							targetPosition++;
					}
					else
					{
						// Remove expired messages.
						messages.RemoveAt(i);
					}
				}
			}
		}

	
		public override void Draw(GameTime gameTime)
		{
			lock (syncObject)
			{
				// Is there anything to display?
				if (messages.Count == 0)
					return;

				// Start at the top right of the screen.
				Viewport viewport = GraphicsDevice.Viewport;
				Vector2 currentPosition = new Vector2(viewport.Width - 100, 0);

				spriteBatch.Begin();

				// Display all visible messages in sequence.
				foreach (NotificationMessage message in messages)
				{
					// Fade messages in and out.
					float alpha = 1;

					// At an age of 0.1 seconds alpha is 0.1/0.25 = 0.4, and at 5.25 seconds it is
					// (5.5 - 5.25)/0.5 = 0.5.
					if (message.Age < fadeInTime)
						alpha = (float)(message.Age.TotalSeconds / fadeInTime.TotalSeconds);
					else if (message.Age > showTime)
						alpha = (float)((showTime + fadeOutTime - message.Age).TotalSeconds / fadeOutTime.TotalSeconds);

					// The new message slides upwards in a smooth arc.
					currentPosition.Y = 80 + message.Position * font.LineSpacing * 0.75f;

					// Align messages to the right edge of the screen, with a little space in case the device's display areas are rounded
					Vector2 stringSize = font.MeasureString(message.Text);
					// With the height zeroed, the origin is the string's top-right corner, so
					// every line ends 100 pixels left of the viewport edge.
					stringSize.Y = 0;

					// Draw a drop-shadow then the text itself.
					spriteBatch.DrawString(font, message.Text, currentPosition + Vector2.One, Color.Black * alpha, 0, stringSize, .75f, SpriteEffects.None, 0);
					spriteBatch.DrawString(font, message.Text, currentPosition, Color.White * alpha, 0, stringSize, .75f, SpriteEffects.None, 0);
				}

				spriteBatch.End();
			}
		}

		#region IMessageDisplay Implementation

		/// <summary>
		/// Displays a message on the screen.
		/// </summary>
		public void ShowMessage(string message, params object[] parameters)
		{
			// Formatting happens before the lock is taken, so a bad format string throws before
			// the list is touched.
			string formattedMessage = String.Format(message, parameters);

			lock (syncObject)
			{
				// A new notice starts one slot past every current notice, then Update eases it up
				// to its real target if older notices are fading out.
				float position = messages.Count;

				messages.Add(new NotificationMessage(formattedMessage, position));
			}
		}

		#endregion
	}
}
