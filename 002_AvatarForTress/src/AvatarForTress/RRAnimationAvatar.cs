/*
 * Keeps a keyed table of avatar animations and plays them on two independent slots, one for the
 * upper body and one for the lower body. A description's influence decides whether Play, PlayBlend
 * and Stop act on the top slot, the lower slot or both; when both, the two slots hold the same
 * animation instance. Each slot stores its key (-1 when idle), its speed and its loop flag.
 * UpdateAnimation advances only non-idle slots by the frame time scaled by that speed, and
 * IsPlayEnd compares slot positions against the speed's sign to detect the end of a forward or
 * reverse run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;


namespace AvatarForTress
{
    /// <summary>
    /// Animation class for the avatar's upper and lower body
    /// </summary>
    public class RRAnimationAvatar
    {
        #region Fields
        /// <summary>
        /// Maps caller-chosen keys to descriptions that give the animation, which body half it
        /// drives and whether it loops. Keys should not be -1, since that value marks an idle slot.
        /// </summary>
        private Dictionary<int, RRDescriptionAnimation> animationList;

        /// <summary>
        /// Reference to the Avatar's animation.
        /// </summary>
        IAvatarAnimation animationTop;
        /// <summary>
        /// When an All animation plays, this field and animationTop reference the same instance, so
        /// both slots share one position.
        /// </summary>
        IAvatarAnimation animationLower;

        /// <summary>
        /// Speed is held as a TimeSpan of milliseconds. A value of 16 plays at the frame's own
        /// rate, other values scale as traced in UpdateAnimation, and a negative value runs
        /// backward, which IsPlayEnd relies on.
        /// </summary>
        private TimeSpan speedAnimationTop;
        private TimeSpan speedAnimationLower;

        /// <summary>
        /// Key currently held by each slot, or -1 when the slot is idle. UpdateAnimation skips idle
        /// slots, and Play compares against these keys so it does not restart what is already
        /// playing.
        /// </summary>
        private int animationTopPlay;
        private int animationLowerPlay;

        /// <summary>
        /// Passed to IAvatarAnimation.Update each frame to decide whether the slot's animation
        /// wraps around at its end.
        /// </summary>
        private bool isLoopAnimationTop;
        private bool isLoopAnimationLower;
        #endregion


        #region Propiedades
        /// <summary>
        /// Devuelve la clave de la animacion actual de la parte superior
        /// del cuerpo
        /// </summary>
        public int GetKeyAnimationTop
        {
            get { return animationTopPlay; }
        }

        /// <summary>
        /// Devuelve la clave de la animacion actual de la parte inferior 
        /// del cuerpo
        /// </summary>
        public int GetKeyAnimationLower
        {
            get { return animationLowerPlay; }
        }

        /// <summary>
        /// Devuelve la animacion actual de la parte superior
        /// del cuerpo
        /// </summary>
        public IAvatarAnimation AnimationTop
        {
            get { return animationTop; }
            set { animationTop = value; }
        }

        /// <summary>
        /// Devuelve la animacion actual de la parte inferior 
        /// del cuerpo 
        /// </summary>
        public IAvatarAnimation AnimationLower
        {
            get { return animationLower; }
            set { animationLower = value; }
        }

        /// <summary>
        /// Obtiene el tiempo actual de la animcion de la parte superior
        /// del avatar
        /// </summary>
        public int GetTimeAnimationTop
        {
            // Reads the top slot's animation, so a Play that fills the top slot must have run
            // before this is read.
            get { return (int)animationTop.CurrentPosition.TotalMilliseconds; }
        }

        /// <summary>
        /// Obtiene el tiempo actual de la animacion de la parte infereior
        /// del avatar
        /// </summary>
        public int GetTimeAnimationLower
        {
            get { return (int)animationLower.CurrentPosition.TotalMilliseconds; }
        }

        /// <summary>
        /// Obtiene la longitud en milisegundso de la animación superior
        /// </summary>
        public int GetTimeLengthAnimationTop
        {
            get { return (int)animationTop.Length.TotalMilliseconds; }

        }

        /// <summary>
        /// Obtiene la longitud en milisegundso de la animación inferior
        /// </summary>
        public int GetTimeLengthAnimationLower
        {
            get { return (int)animationLower.Length.TotalMilliseconds; }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public RRAnimationAvatar()
        {
            animationList = new Dictionary<int, RRDescriptionAnimation>();

            // -1 marks both slots idle until the first Play, so UpdateAnimation advances nothing
            // until then.
            animationLowerPlay = -1;
            animationTopPlay = -1;

        }

        #endregion

        #region Metodos de manejo de animacione

        /// <summary>
        /// Añade una animacion a la lista de animaciones
        /// </summary>
        /// <param name="keyAnimation"> Clave para identificar la animaion</param>
        /// <param name="descriptionAnimation"> Descripcion de la animación</param>
        public void animation_Add(int keyAnimation, RRDescriptionAnimation descriptionAnimation)
        {
            // A duplicate key is ignored and the first description stays; remove the key first to
            // replace it.
            if (!animationList.ContainsKey(keyAnimation))
            {
                animationList.Add(keyAnimation, descriptionAnimation);
            }
        }

        /// <summary>
        /// Removes the animation from the list
        /// </summary>
        /// <param name="keyAnimation"> Clave de la animacion a eliminar</param>
        public void animation_Remove(int keyAnimation)
        {
            // Removing a key does not stop it: a slot already playing it keeps its animation and
            // key.
            if (animationList.ContainsKey(keyAnimation))
            {
                animationList.Remove(keyAnimation);
            }
        }

        /// <summary>
        /// Limpia la lista de animaciones
        /// </summary>
        public void animation_Clear()
        {
            // Like Remove, clearing the table leaves the slots and whatever they are playing
            // untouched.
            if (animationList.Count > 0)
            {
                animationList.Clear();
            }
        }

        /// <summary>
        /// Ejecuta la animación indicada
        /// </summary>
        /// <param name="keyAnimation">Clave de la animacion a ejecutar</param>
        /// <param name="speedAnimation">Velocidad en la que se ejecutara la animacion</param>
        public void animation_Play(int keyAnimation, int speedAnimation)
        {
            // Unknown keys are ignored, leaving both slots as they were.
            if (animationList.ContainsKey(keyAnimation))
            {
                switch (animationList[keyAnimation].influence)
                {

                    case InfluenceAnimation.All:
                        // The restart is skipped if the key already occupies either slot, so
                        // asking again for the animation that is playing does not rewind it.
                        if (keyAnimation != animationTopPlay && keyAnimation != animationLowerPlay)
                        {
                            animationTopPlay = keyAnimation;
                            // Top and lower receive the same instance, so resetting the position
                            // here and again below acts on one animation.
                            animationTop = animationList[keyAnimation].animation;
                            animationTop.CurrentPosition = TimeSpan.Zero;
                            // new TimeSpan(0, 0, 0, 0, speed) stores the speed as milliseconds;
                            // for example, 32 becomes 32 ms, which UpdateAnimation reads back.
                            speedAnimationTop = new TimeSpan(0, 0, 0, 0, speedAnimation);
                            isLoopAnimationTop = animationList[keyAnimation].Loop;

                            animationLowerPlay = keyAnimation;
                            animationLower = animationList[keyAnimation].animation;
                            animationLower.CurrentPosition = TimeSpan.Zero;
                            speedAnimationLower = new TimeSpan(0, 0, 0, 0, speedAnimation);
                            isLoopAnimationLower = animationList[keyAnimation].Loop;

                        }
                        break;
                    case InfluenceAnimation.Top:
                        // Only the top slot changes; the lower slot keeps whatever it was playing.
                        if (keyAnimation != animationTopPlay)
                        {
                            animationTopPlay = keyAnimation;
                            animationTop = animationList[keyAnimation].animation;
                            animationTop.CurrentPosition = TimeSpan.Zero;
                            speedAnimationTop = new TimeSpan(0, 0, 0, 0, speedAnimation);
                            isLoopAnimationTop = animationList[keyAnimation].Loop;
                        }
                        break;
                    case InfluenceAnimation.Lower:
                        // Only the lower slot changes; the top slot keeps its animation, speed and
                        // loop flag.
                        if (keyAnimation != animationLowerPlay)
                        {
                            animationLowerPlay = keyAnimation;
                            animationLower = animationList[keyAnimation].animation;
                            animationLower.CurrentPosition = TimeSpan.Zero;
                            speedAnimationLower = new TimeSpan(0, 0, 0, 0, speedAnimation);
                            isLoopAnimationLower = animationList[keyAnimation].Loop;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Ejecuta una animacion y realiza el blend con una animacion seleccionada
        /// </summary>
        /// <param name="keyAnimation"> Clave de la animacion a ejecutar</param>
        /// <param name="keyBlendAnimation">Clave de la animacion con la que realizaremos el blend</param>
        /// <param name="speedAnimation"> Velocidad en la que se ejecutara la animacion</param>
        public void animation_PlayBlend(int keyAnimation, int keyBlendAnimation, int speedAnimation)
        {
            if (animationList.ContainsKey(keyAnimation) && animationList.ContainsKey(keyBlendAnimation))
            {
                // The blend key's influence picks the slots to change, and keyAnimation must also
                // exist in the table for anything to happen.
                switch (animationList[keyBlendAnimation].influence)
                {

                    case InfluenceAnimation.All:
                        // The outgoing animation is kept so the incoming one starts at the same
                        // position; a walk at 400 ms hands over to a run starting at 400 ms. This
                        // reads animationTop, so an earlier Play must have filled the slot.
                        IAvatarAnimation animationToTop = animationTop;
                        // Unlike Play, there is no check against the current key, so blending to
                        // the animation already playing keeps its position instead of rewinding.
                        animationTopPlay = keyBlendAnimation;
                        animationTop = animationList[keyBlendAnimation].animation;
                        animationTop.CurrentPosition = animationToTop.CurrentPosition;
                        speedAnimationTop = new TimeSpan(0, 0, 0, 0, speedAnimation);
                        isLoopAnimationTop = animationList[keyBlendAnimation].Loop;

                        // Here animationLower is still the old lower animation, because only
                        // animationTop has been replaced so far; after both steps the two slots
                        // share the new instance.
                        IAvatarAnimation animationToLower = animationLower;
                        animationLowerPlay = keyBlendAnimation;
                        animationLower = animationList[keyBlendAnimation].animation;
                        animationLower.CurrentPosition = animationToLower.CurrentPosition;
                        speedAnimationLower = new TimeSpan(0, 0, 0, 0, speedAnimation);
                        isLoopAnimationLower = animationList[keyBlendAnimation].Loop;

                        break;
                    case InfluenceAnimation.Top:
                        IAvatarAnimation animationToTop2 = animationTop;
                        animationTopPlay = keyBlendAnimation;
                        animationTop = animationList[keyBlendAnimation].animation;
                        animationTop.CurrentPosition = animationToTop2.CurrentPosition;
                        speedAnimationTop = new TimeSpan(0, 0, 0, 0, speedAnimation);

                        isLoopAnimationTop = animationList[keyBlendAnimation].Loop;
                        break;
                    case InfluenceAnimation.Lower:
                        // Reads animationLower before replacing it, so the lower slot must already
                        // hold an animation.
                        IAvatarAnimation animationToLower2 = animationLower;
                        animationLowerPlay = keyBlendAnimation;
                        animationLower = animationList[keyBlendAnimation].animation;
                        animationLower.CurrentPosition = animationToLower2.CurrentPosition;
                        speedAnimationLower = new TimeSpan(0, 0, 0, 0, speedAnimation);
                        isLoopAnimationLower = animationList[keyBlendAnimation].Loop;
                        break;
                }
            }
        }

        /// <summary>
        /// Detiene la animacion
        /// </summary>
        /// <param name="keyAnimation">Clave de la animacion</param>
        public void animation_Stop(int keyAnimation)
        {
            // Stopping rewinds the animation to zero and marks the slot idle, but keeps the
            // animation reference, so UpdateTransforms and PlayBlend can still read it.
            if (animationList.ContainsKey(keyAnimation))
            {
                switch (animationList[keyAnimation].influence)
                {

                    case InfluenceAnimation.All:
                        // An All animation stops only while it holds both slots; if either slot
                        // has moved on to another key, nothing happens.
                        if (keyAnimation == animationTopPlay && keyAnimation == animationLowerPlay)
                        {
                            animationTop.CurrentPosition = TimeSpan.Zero;
                            animationTopPlay = -1;
                            animationLower.CurrentPosition = TimeSpan.Zero;
                            animationLowerPlay = -1;
                        }
                        break;
                    case InfluenceAnimation.Top:
                        if (keyAnimation == animationTopPlay)
                        {
                            animationTop.CurrentPosition = TimeSpan.Zero;
                            animationTopPlay = -1;
                        }
                        break;
                    case InfluenceAnimation.Lower:
                        if (keyAnimation == animationLowerPlay)
                        {
                            animationLower.CurrentPosition = TimeSpan.Zero;
                            animationLowerPlay = -1;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Comprueba si una animacion se esta ejecutando.
        /// </summary>
        /// <param name="keyAnimation">Clave de la animacion a comprobar</param>
        /// <returns>Devuelve true si se esta ejecutando la animacion.
        /// Devuelve false en caso contrario.
        /// </returns>
        public bool animation_IsPlay(int keyAnimation)
        {

            // Returns true when either slot holds the key, so an All animation that one slot has
            // left still counts as playing.
            if (keyAnimation == animationTopPlay || keyAnimation == animationLowerPlay)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Comprueba si se ha acabado de ejecutar esa animacion
        /// </summary>
        /// <param name="keyAnimation">Clave de la animacion</param>
        /// <returns>Devuelve true si la animacion se ha acabado de ejecutar
        /// Devuelve false en caso contrario</returns>
        public bool animation_IsPlayEnd(int keyAnimation)
        {

            // The indexer throws KeyNotFoundException for a key that was never added, whereas the
            // other methods ignore unknown keys.
            switch (animationList[keyAnimation].influence)
            {

                case InfluenceAnimation.All:
                    if (keyAnimation == animationTopPlay && keyAnimation == animationLowerPlay)
                    {
                        // An All animation takes its direction from the top speed alone, and both
                        // halves must reach their end before it counts as finished.
                        if (speedAnimationTop.TotalMilliseconds < 0)
                        {
                            // Reverse playback ends at zero: at speed -32, running back from 1000
                            // ms, the method returns true only once the position equals
                            // TimeSpan.Zero exactly.
                            if (animationTop.CurrentPosition == TimeSpan.Zero &&
                                          animationLower.CurrentPosition == TimeSpan.Zero)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Forward playback ends once the position reaches the length; for a
                            // 2000 ms clip that means a position of 2000 ms or more.
                            if (animationTop.CurrentPosition >= animationTop.Length &&
                                          animationLower.CurrentPosition >= animationLower.Length)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    break;
                case InfluenceAnimation.Top:
                    if (keyAnimation == animationTopPlay)
                    {
                        if (speedAnimationTop.TotalMilliseconds < 0)
                        {
                            if (animationTop.CurrentPosition == TimeSpan.Zero)
                            {
                                return true;

                            }
                            else
                            {
                                return false;
                            }

                        }
                        else
                        {
                            if (animationTop.CurrentPosition >= animationTop.Length)
                            {
                                return true;

                            }
                            else
                            {
                                return false;
                            }
                        }

                    }
                    break;
                case InfluenceAnimation.Lower:
                    if (keyAnimation == animationLowerPlay)
                    {
                        if (speedAnimationLower.TotalMilliseconds < 0)
                        {
                            if (animationLower.CurrentPosition == TimeSpan.Zero)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }

                        }
                        else
                        {
                            if (animationLower.CurrentPosition >= animationLower.Length)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }

                    }
                    break;
            }

            // This line is reached when the key does not hold the slots its influence needs, so an
            // animation that was stopped or replaced reports finished.
            return true;
        }


        /// <summary>
        /// Cambia la velocidad de la animacion
        /// </summary>
        /// <param name="keyAnimation"> Clave de la animacion</param>
        /// <param name="speed"> Velocidad de la animacion</param>
        public void SetSpeedAnimation(int keyAnimation, int speed)
        {
            // The speed changes only in slots that currently hold the key; for any other key
            // nothing is stored, and the next Play sets its own speed.
            if (animationTopPlay == keyAnimation)
            {
                speedAnimationTop = new TimeSpan(0, 0, 0, 0, speed);
            }

            if (animationLowerPlay == keyAnimation)
            {
                speedAnimationLower = new TimeSpan(0, 0, 0, 0, speed);
            }
        }

        /// <summary>
        /// Actualiza la animación del avatar.
        /// </summary>
        /// <param name="gametime"> GameTime.</param>
        public void UpdateAnimation(GameTime gametime)
        {

            if (animationTopPlay != -1)
            {


                //la velocidad de animaciones puede ser menor que 16
                // por lo que hay que multiplicarla por algo para que no sea
                // demasiado pequeña.
                if (speedAnimationTop.Milliseconds >= 16 || speedAnimationTop.Milliseconds <= -16)
                {

                    // The speed's millisecond part is divided by 16 using integer division, and
                    // the result scales only the millisecond part of the elapsed time. A 16 ms
                    // frame advances 16 * 2 = 32 ms at speed 32, 16 * 1 = 16 ms at speed 24, and
                    // -32 ms at speed -32, which runs backward.
                    animationTop.Update(new TimeSpan(gametime.ElapsedGameTime.Days,
                                       gametime.ElapsedGameTime.Hours,
                                       gametime.ElapsedGameTime.Minutes,
                                       gametime.ElapsedGameTime.Seconds,
                                        gametime.ElapsedGameTime.Milliseconds * (speedAnimationTop.Milliseconds / 16)),
                                        isLoopAnimationTop);
                }
                else
                {

                    // Speeds from -15 to 15 divide the elapsed milliseconds instead: a 16 ms frame
                    // advances 16 / 8 = 2 ms at speed 8 and -4 ms at speed -4. A speed of 0 throws
                    // DivideByZeroException, so callers must pass a nonzero speed.
                    animationTop.Update(new TimeSpan(gametime.ElapsedGameTime.Days,
                                    gametime.ElapsedGameTime.Hours,
                                    gametime.ElapsedGameTime.Minutes,
                                    gametime.ElapsedGameTime.Seconds,
                                     gametime.ElapsedGameTime.Milliseconds / speedAnimationTop.Milliseconds),
                                     isLoopAnimationTop);

                }
            }

            // The lower slot follows the same scaling rules, using its own speed and loop flag; an
            // instance the top slot already advanced (an All animation) is not advanced again.
            if (animationLowerPlay != -1 && (animationTopPlay == -1 || animationLower != animationTop))
            {



                //la velocidad de animaciones puede ser menor que 16
                // por lo que hay que multiplicarla por algo para que no sea
                // demasiado pequeña.
                if (speedAnimationLower.Milliseconds >= 16 || speedAnimationLower.Milliseconds <= -16)
                {

                    animationLower.Update(new TimeSpan(gametime.ElapsedGameTime.Days,
                                       gametime.ElapsedGameTime.Hours,
                                       gametime.ElapsedGameTime.Minutes,
                                       gametime.ElapsedGameTime.Seconds,
                                        gametime.ElapsedGameTime.Milliseconds * (speedAnimationLower.Milliseconds / 16)),
                                        isLoopAnimationLower);
                }
                else
                {

                    animationLower.Update(new TimeSpan(gametime.ElapsedGameTime.Days,
                                    gametime.ElapsedGameTime.Hours,
                                    gametime.ElapsedGameTime.Minutes,
                                    gametime.ElapsedGameTime.Seconds,
                                     gametime.ElapsedGameTime.Milliseconds / speedAnimationLower.Milliseconds),
                                     isLoopAnimationLower);

                }

            }
        }

        #endregion

    }
}
