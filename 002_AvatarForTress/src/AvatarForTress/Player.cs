/*
 * Declares the player's public methods: content loading, control updates for local and remote
 * players, setting the character's position and orientation, and animation hooks driven by the new
 * and old right-trigger values and the left thumbstick. UpdateControles comes in two overloads,
 * one with a PlayerIndex and one without, so each caller picks the form that matches what it
 * passes.
 */
using Microsoft.Xna.Framework;
using DigitalRune.Physics;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Particles;
using DigitalRune.Physics.Constraints;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Core;
using Microsoft.Xna.Framework.Content;


namespace AvatarFortress
{
    public class Player
    {
        #region contructor
        bool bontonSaltoAntiguo;
        #endregion
        #region Load

        public void loadContent(ContentManager content)
        {

        }
        #endregion
        #region Update



        public void UpdateControles(float deltaTime, PlayerIndex playerIndex, GameTime gameTime, Matrix viewCamera, bool DebugActive)
        {
           
        }


        public void CompruebaDisparo()
        {
           

        }
        public void NewPosicionCharacter(DigitalRune.Mathematics.Algebra.Vector3F pos)
        {

        }


        public void NewOrientacionCharacter(DigitalRune.Mathematics.Algebra.QuaternionF ori)
        {


        }
        /// <summary>
        /// Takes position and orientation together, matching the separate NewPosicionCharacter and
        /// NewOrientacionCharacter calls.
        /// </summary>
        public void NewPose(DigitalRune.Mathematics.Algebra.Vector3F pos, DigitalRune.Mathematics.Algebra.QuaternionF ori)
        {

        }

        public void ActualizaDatosCharacter(DigitalRune.Mathematics.Algebra.Vector3F pos, Vector2 yawPitch)
        {


          

        }

        public void ControlaZonasImpulso()
        {
           

        }





        public void UpdateControles(float deltaTime, GameTime gameTime, Matrix viewCamera, bool DebugActive)
        {
           
        }



        #region Animaciones Controles


        /// <summary>
        /// Each animation hook receives the current and previous right-trigger values, so a caller
        /// can tell a fresh press from a held trigger.
        /// </summary>
        public void AnimacionesParado(float newTriggersRight, float oldTriggersRight)
        {
          

        }


        public void AnimacionesEnMovimiento(float newTriggersRight, float oldTriggersRight, Vector2 newThumbSticksLeft)
        {

        }


        public void AnimacionesGatilloIzquierdoSuelto(float newTriggersRight, float oldTriggersRight)
        {

        }

        #endregion



        #endregion

        #region remoto player

        public void UpdateControlesRemoto(float deltaTime, GameTime gameTime)
        {

        }


        #endregion
        #region Funciones 

        public void InicializaCharacter(Vector3F position)
        {

             

        }

        public void encojeCabezaAvatar()
        {
        }
        #endregion
    }
}
