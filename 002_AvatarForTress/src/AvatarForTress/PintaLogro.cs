/*
 * Plays a short achievement banner. load reads twelve frames and the sound cue. update steps
 * through frameAnimacion every 100 ms and clears LogroActive after the last step. draw shows the
 * current frame, and once the looping frames begin it also shows "unlocked " plus textoLogro. The
 * caller sets textoLogro and LogroActive and must call load before draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace AvatarForTress
{
    /// <summary>
    ///Muestra la pantalla de logros 
    /// </summary>
    public class PintaLogro
    {
        #region propiedades
        public bool LogroActive;
       
        private SpriteFont font;
        private SpriteBatch  spriteBatch;

        public Texture2D[] texturaLogro = new Texture2D[12];

        private float intervaloTime;
        public  string textoLogro = "";
        private Cue sonidoLogro;
        private bool textoActive;


        private float framesPorSegundo = 0.08f;

        private TimeSpan maxTime = new TimeSpan(0, 0, 3);
        private TimeSpan maxSpeed = new TimeSpan(0, 0, 0, 0, 100);
        private TimeSpan timeFrame = new TimeSpan(0, 0, 0, 0, 100);


        
        public int frameActual; 
        /// <summary>
        /// 32 steps: frames 0–7 once as an intro, then 8–11 looped six times. At 100 ms per step
        /// one showing lasts about 3.2 seconds.
        /// </summary>
        public int[] frameAnimacion =
          {   0, 1, 2, 3, 4, 5, 6, 7,
              8, 9, 10, 11,
              8, 9, 10, 11,
              8, 9, 10, 11,
              8, 9, 10, 11,
              8, 9, 10, 11,
              8, 9, 10, 11, 
          };
     
        #endregion
       
        public PintaLogro()
        {         
        }

        #region metodos
        /// <summary>
        ///Carga de la animacion del logro
        /// </summary>
        public void load(ContentManager content)
        {
            for (int i = 1; i < 13; i++)
            {
                // Assets logro1 to logro12 go into indices 0 to 11.
                texturaLogro[i - 1] = content.Load<Texture2D>("Menus/logro" + i );
            }

            sonidoLogro = AvatarForTress.soundBank.GetCue("logro");
          
        }

        public void update(GameTime gametime)
        {
            timeFrame -= gametime.ElapsedGameTime;
            if (timeFrame <= TimeSpan.Zero)
            {
                timeFrame = maxSpeed;
                frameActual++;

                // 31 is the table's last index; wrapping to 0 here keeps draw's lookup in range
                // and readies the next showing.
                if (frameActual > 31)
                {
                    frameActual = 0;
                    textoActive = false;
                    LogroActive = false;
                    timeFrame = maxSpeed;
                    maxTime = new TimeSpan(0, 0, 3);
                    

                }
            }
        }

        public void draw(SpriteFont font, SpriteBatch spriteBatch)
        {
          
            int frame = frameAnimacion[frameActual];

            spriteBatch.Begin(); 
            spriteBatch.Draw(texturaLogro[frame], new Rectangle(416, 486, 448, 99), Color.White);
            // Texture indices 8 and up are the looping frames, so the text appears only after the
            // intro.
            if (frame > 7)
            {
                textoActive = true;
                spriteBatch.DrawString(font, "unlocked "+textoLogro, new Vector2(520, 516), Color.White, 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            spriteBatch.End(); 
        }

        public void PlaySonud()
        {
            // Does nothing if load hasn't run. A fresh cue is fetched each time because an XACT
            // cue can be played only once.
            if (sonidoLogro != null && !sonidoLogro.IsPlaying)
            {
                sonidoLogro = AvatarForTress.soundBank.GetCue("logro");
                sonidoLogro.Play();
            }
        }

        #endregion
    }
}
