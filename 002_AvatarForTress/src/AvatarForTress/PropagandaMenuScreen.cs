/*
 * Shows four advertisement pages one at a time, lets the player step between them with left and
 * right menu input, and closes on cancel. LoadContent fills the texture fields that Draw reads,
 * HandleInput moves the shared page index that picks which image Draw shows, and UnloadContent
 * disposes those same textures. All drawing is faded by TransitionAlpha, so the screen fades in
 * and out over the half-second transitions set in the constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;
namespace AvatarForTress {
  class PropagandaMenuScreen : GameScreen {

      /// <summary>
      /// Page index, kept between 0 and 3; it starts at the field default 0, so the first image is
      /// shown first.
      /// </summary>
      int numeroPantalla;
      private Texture2D pantalla1, pantalla2, pantalla3, pantalla4, botonB, cruceta;
      ContentManager content;
    /// <summary>
    /// Each press replaces these with a fresh cue from the shared sound bank.
    /// </summary>
    Cue sonido, move;
    public PropagandaMenuScreen()
      {
          TransitionOnTime = TimeSpan.FromSeconds(0.5);
          TransitionOffTime = TimeSpan.FromSeconds(0.5);
      }
    public override void LoadContent()
      {
          // The content manager is created once and reused if LoadContent runs again.
          if (content == null)
              content = new ContentManager(ScreenManager.Game.Services, "Content");
          pantalla1 = content.Load<Texture2D>("menus/publi1");
          pantalla2 = content.Load<Texture2D>("menus/publi2");
          pantalla3 = content.Load<Texture2D>("menus/publi3");
          pantalla4 = content.Load<Texture2D>("menus/publi4");
          botonB = content.Load<Texture2D>("menus/botonB");
          cruceta = content.Load<Texture2D>("menus/BotonCruceta");
      }
    public override void HandleInput(InputState input)
      {
          PlayerIndex playerIndex;
          // Cancel is read for ControllingPlayer, while paging below reads DataGame.playerIndex.
          // After RemoveScreen the method keeps going, so a left or right press in the same frame
          // still moves the index.
          if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
          {
              sonido = AvatarForTress.soundBank.GetCue("menuBoton");
              sonido.Play();
              ScreenManager.RemoveScreen(this);
          }
          if (input.IsMenuLeft(DataGame.playerIndex))
          {
              // Clamped, not wrapped: left on page 0 stays on 0.
              numeroPantalla -= 1;
              if (numeroPantalla < 0) numeroPantalla = 0;
              move = AvatarForTress.soundBank.GetCue("MenuMover");
              // If the cue already reports playing, it is stopped at once and restarted so every
              // press is heard from its start.
              if (!move.IsPlaying)
                  move.Play();
              else
              {
                  move.Stop(AudioStopOptions.Immediate);
                  move.Play();
                  
              }
          }
          if (input.IsMenuRight(DataGame.playerIndex))
          {
              numeroPantalla += 1;
              // Right on page 3 stays on 3.
              if (numeroPantalla > 3) numeroPantalla = 3;
              move = AvatarForTress.soundBank.GetCue("MenuMover");
              if (!move.IsPlaying)
                  move.Play();
              else
              {
                  move.Stop(AudioStopOptions.Immediate);
                  move.Play();

              }
          }
          base.HandleInput(input);
      }
      public override void UnloadContent()
      {
          // Relies on LoadContent having set every texture field before this runs.
          pantalla1.Dispose();
          pantalla1 = null;
          pantalla2.Dispose();
          pantalla2 = null;
          pantalla3.Dispose();
          pantalla3 = null;
          pantalla4.Dispose();
          pantalla4 = null;
          botonB.Dispose();
          botonB = null;
          cruceta.Dispose();
          cruceta = null;

      }
    public override void Draw(GameTime gameTime)
      {
          ScreenManager.SpriteBatch.Begin();
          if (numeroPantalla == 0)
          {
              // Every component of the color equals TransitionAlpha, so the image draws unchanged
              // at full alpha and fades as the screen transitions; pages sit at y 157 at their own
              // size.
              ScreenManager.SpriteBatch.Draw(pantalla1, new Vector2(0, 157f), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1f);
          }
          if (numeroPantalla == 1)
          {
              ScreenManager.SpriteBatch.Draw(pantalla2, new Vector2(0, 157f), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1f);
          }
          if (numeroPantalla == 2)
          {
              ScreenManager.SpriteBatch.Draw(pantalla3, new Vector2(0, 157f), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1f);
          }
          if (numeroPantalla == 3)
          {
              ScreenManager.SpriteBatch.Draw(pantalla4, new Vector2(0, 157f), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1f);
          }

          // The 32 by 32 B icon at x 853 puts its right edge at 885, and the Back label starts at
          // 889.
          ScreenManager.SpriteBatch.Draw(botonB, new Rectangle(853, 628, 32, 32), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
          ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Back", new Vector2(889, 628), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
          // Rotating 1.5707 radians about the top-left corner swings the 64 by 64 icon to cover x
          // 363 to 427 and y 608 to 672, between the Prev and Next labels.
          ScreenManager.SpriteBatch.Draw(cruceta, new Rectangle(427, 608, 64, 64), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 1.5707f, Vector2.Zero, SpriteEffects.None, 0f);
          ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Prev", new Vector2(319, 628), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
          ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Next", new Vector2(427, 628), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
          ScreenManager.SpriteBatch.End();
      }
  }
}
