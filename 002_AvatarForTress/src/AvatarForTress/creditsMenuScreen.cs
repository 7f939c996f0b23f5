/*
 * Shows a credits image with a B-button "Back" hint and closes itself, playing a menu sound, when
 * the controlling player presses cancel. The textures come from a content manager that the screen
 * owns: it is created on the first LoadContent and emptied in UnloadContent. Draw scales every
 * color channel by the transition value, so the screen fades in and out over the half-second
 * transitions set in the constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using NetworkStateManagement;
using AvatarForTress;

namespace AvatarForTress
{
  class creditsMenuScreen: NetworkStateManagement.GameScreen
  {
    Texture2D credits;
    Texture2D botonB;
    ContentManager content;
    Cue sonido;
    public creditsMenuScreen()
    {
      TransitionOnTime = TimeSpan.FromSeconds(0.5);
      TransitionOffTime = TimeSpan.FromSeconds(0.5);
    }
    public override void LoadContent()
    {
      // The manager is created only once, so a repeated LoadContent reuses it instead of making a
      // second one.
      if (content == null)
      {
        content = new ContentManager(ScreenManager.Game.Services, "Content");
      }
      credits = content.Load<Texture2D>("Menus/Creditos");
      botonB = content.Load<Texture2D>("Menus/botonB");
    }
    public override void UnloadContent()
    {
      // The references are dropped and the screen's content manager releases the textures.
      credits = null;
      botonB = null;
      content.Unload();
    }
    public override void HandleInput(InputState input)
    {
      PlayerIndex playerIndex;
      // Only the controlling player's cancel counts, and the screen is removed before the base
      // input handling runs.
      if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
      {
        sonido = AvatarForTress.soundBank.GetCue("menuBoton");
        sonido.Play();
        ScreenManager.RemoveScreen(this);
      }
      base.HandleInput(input);
    }
    public override void Draw(GameTime gameTime)
    {
      ScreenManager.SpriteBatch.Begin();
      // All four channels carry the same transition value, which fades the image together with the
      // screen.
      ScreenManager.SpriteBatch.Draw(credits, new Vector2(0, 157), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
      ScreenManager.SpriteBatch.Draw(botonB, new Rectangle(853, 628, 32, 32),new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
      ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Back", new Vector2(889, 628), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
      ScreenManager.SpriteBatch.End();
    }
  }
}
