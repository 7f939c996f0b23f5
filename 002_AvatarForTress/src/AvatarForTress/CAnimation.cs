/*
 * Defines the animation state enums and CAnimation, which pairs a Cintura and a Pies
 * IAvatarAnimation so two clips can drive different bones. Each clip has its own loop flag and a
 * per-update step in milliseconds. UpdateAnimations advances both clips by that fixed step, not by
 * elapsed game time, and sets a play/stop status from the Cintura clip alone. SentidoAnimaciones
 * flips the sign of either step to play backward, and AvatarPlayer reads the two clips'
 * BoneTransforms to blend the avatar.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarFortress
{
    /// <summary>
    /// Only UpdateAnimations sets stop; SentidoAnimaciones and UpdateAnimations set play.
    /// </summary>
    public enum AnimationStatus{
        stop,
        play
    }

    /// <summary>
    /// AvatarPlayer casts these values to int to index its animations array, so reordering members
    /// changes which animation each one refers to.
    /// </summary>
    public enum AnimationType
    {
        parado,
        pistolaCaderaAniApuntarParado,
        pistolaCaderaAniApuntarAndar,
        pistolaCaderaAniApuntarCorrer,
        pistolaCaderaAniApuntarAndarAtras,
        pistolaCaderaAniApuntarCorrerAtras,
        pistolaCaderaAniDesApuntarParado,
        pistolaCaderaAniDesApuntarAndar,
        pistolaCaderaAniDesApuntarCorrer,
        pistolaCaderaAniDesApuntarAndarAtras,
        pistolaCaderaAniDesApuntarCorrerAtras,
        pistolaCaderaAniDisparar,
        pistolaCaderaAniApuntarRifleParado,
        pistolaCaderaAniApuntarRifleAndar,
        pistolaCaderaAniApuntarRifleCorrer,
        pistolaCaderaAniApuntarRifleAndarAtras,
        pistolaCaderaAniApuntarRifleCorrerAtras,
        pistolaCaderaAniDesApuntarRifleParado,
        pistolaCaderaAniDesApuntarRifleAndar,
        pistolaCaderaAniDesApuntarRifleCorrer,
        pistolaCaderaAniDesApuntarRifleAndarAtras,
        pistolaCaderaAniDesApuntarRifleCorrerAtras,
        pistolaCaderaAniDispararRifle,
        Idle2,
        Idle3,
        Idle4,
        andado,
        andadoAtras,
        corriendo,
        PistolaAndarCadera,
        apuntaPistolaCinturaParado,
        PistolaCaderaDisparo,
        PistolaApuntarDisparo,
        PistolaRecarga,
        CambioArma,
        disparaArmaLarga,
        ApuntaFranco,
        DisparaFranco,
        saltado,
        nada
    }

    public enum EstadoCintura
    {
        parado,
        andando,
        corriendo,
        andandoAtras,
        CorriendoAtras,
        disparandoCintura,
        apuntando,
        desapuntando,
        disparando,
        cambioArma,
        finAnimacion,
        recargandoPistola,
        recargandoRifle
    }

    /// <summary>
    /// AvatarPlayer.AplicaAnimacion dispatches on this enum; only andando, andandoAtras and parado
    /// have a case there.
    /// </summary>
    public enum EstadoPies
    {
        andando,
        andandoAtras,
        corriendo,
        corriendoAtras,
        parado
    }

	/// <summary>
	/// Steps are stored twice: timeFrame* holds positive milliseconds and timeSpan* holds the
	/// signed step that is actually applied.
	/// </summary>
	public class CAnimation
	{
        private Dictionary<int, IAvatarAnimation> animaciones;
        public TimeSpan GetTimeAnimationPies{
            get { return animationPiernas.CurrentPosition; }
        }
        public TimeSpan GetTimeAnimationCintura{
            get { return animationCintura.CurrentPosition; }
        }
        public bool AnimationLoopCintura{
            get { return animationLoopCintura; }
            set { animationLoopCintura = value; }
        }
        public bool AnimationLoopPies
        {
            get { return animationLoopPies; }
            set { animationLoopPies = value; }
        }
        public int TimeFrameCintura
        {
            get { return timeFrameCintura; }
            // Setting a frame time rebuilds the step as positive, which undoes a backward
            // direction chosen by SentidoAnimaciones; TimeFramePies behaves the same way.
            set { timeFrameCintura = value; 
                timeSpanCintura = new TimeSpan(0, 0, 0, 0, value); 
            }
        }
        public int TimeFramePies
        {
            get { return timeFramePies; }
            set { timeFramePies = value;
                timeSpanPies = new TimeSpan(0, 0, 0, 0, value);
            }
        }
        public IAvatarAnimation AnimationCintura{
            get { return animationCintura; }
            set { animationCintura = value; }
        }
        public IAvatarAnimation AnimationPies
        {
            get { return animationPiernas; }
            set { animationPiernas = value; }
        }
        public AnimationStatus AnimationState
        {
            get { return animationsState; }
        }
        private IAvatarAnimation animationCintura;
        private IAvatarAnimation animationPiernas;
        private AnimationType animationType = AnimationType.nada;
        private AnimationStatus animationsState = AnimationStatus.play;
        private bool animationLoopCintura;
        private bool animationLoopPies;
        private TimeSpan timeSpanPies = TimeSpan.Zero;
        private TimeSpan timeSpanCintura = TimeSpan.Zero;
        private int timeFrameCintura;
        private int timeFramePies;
        private bool pingPong;
        private bool realizaMitadAnimacion;
        private TimeSpan timeMitadAnimacion = TimeSpan.Zero;

        public AnimationType GetAnimationType{
            get{
                return animationType;
            }
        }

		/// <summary>
		/// Rewinds both clips to zero, so building a CAnimation also resets any IAvatarAnimation it
		/// shares with other CAnimation objects.
		/// </summary>
		public CAnimation(AnimationType type, 
            IAvatarAnimation animacionC, 
            IAvatarAnimation animacionP, 
            bool IsLoopC, 
            bool IsLoopP,
            int timeC, int timeP)
        {
            this.animationType = type;
            this.animationCintura = animacionC;
            this.animationPiernas = animacionP;
            this.animationLoopCintura = IsLoopC;
            this.animationLoopPies = IsLoopP;
            this.timeFrameCintura = timeC;
            this.timeFramePies = timeP;
            this.timeSpanCintura = new TimeSpan(0, 0, 0, 0, timeFrameCintura);
            this.timeSpanPies    = new TimeSpan(0, 0, 0, 0, timeFramePies);
            this.pingPong = false;
            this.realizaMitadAnimacion = false;
            ResetTodasLasAnimaciones();
        }


        /// <summary>
        /// Initialises the same fields as the six-argument constructor and rewinds both clips.
        /// </summary>
        public CAnimation(AnimationType type, 
            IAvatarAnimation animacionC, 
            IAvatarAnimation animacionP, 
            bool IsLoopC, 
            bool IsLoopP,
            int timeC, int timeP,
            bool pgpon)
        {
            this.animationType = type;
            this.animationCintura = animacionC;
            this.animationPiernas = animacionP;
            this.animationLoopCintura = IsLoopC;
            this.animationLoopPies = IsLoopP;
            this.timeFrameCintura = timeC;
            this.timeFramePies = timeP;
            this.timeSpanCintura = new TimeSpan(0, 0, 0, 0, timeFrameCintura);
            this.timeSpanPies = new TimeSpan(0, 0, 0, 0, timeFramePies);
            this.pingPong = false;
            ResetTodasLasAnimaciones();
        }

        public void ResetAnimationCintura()
        {
            animationCintura.CurrentPosition = TimeSpan.Zero;
        }

        public void ResetAnimationPies()
        {
            animationPiernas.CurrentPosition = TimeSpan.Zero;
        }

        public void ResetTodasLasAnimaciones()
        {
            animationCintura.CurrentPosition = TimeSpan.Zero;
            animationPiernas.CurrentPosition = TimeSpan.Zero;
        }

        /// <summary>
        /// Each call moves the clips by a fixed step, whatever the frame time. With timeC of 40 ms
        /// and a 1000 ms non-looping Cintura clip, the status turns to stop after 25 calls. The
        /// Pies clip never affects the status.
        /// </summary>
        public void UpdateAnimations()
        {
            animationPiernas.Update(timeSpanPies, animationLoopPies);
            animationCintura.Update(timeSpanCintura, animationLoopCintura);
            // A non-looping Cintura clip stops at either end: at Length when playing forward, or
            // at zero when playing backward. With a zero step it stays at zero and reports stop.
            if (animationCintura.CurrentPosition >= animationCintura.Length && !animationLoopCintura)
            {
                animationsState = AnimationStatus.stop;
            }
            else if (animationCintura.CurrentPosition <= TimeSpan.Zero && !animationLoopCintura)
            {
                animationsState = AnimationStatus.stop;
            }
            else
            {
                animationsState = AnimationStatus.play;
            }

        }

        /// <summary>
        /// true keeps that clip's step forward and false makes it negative. In either case the
        /// status is set to play until the next UpdateAnimations recomputes it.
        /// </summary>
        public void SentidoAnimaciones(bool c, bool p)
        { 
            if (c)
            {
                this.timeSpanCintura = new TimeSpan(0, 0, 0, 0, timeFrameCintura);
                animationsState = AnimationStatus.play;
            }
            else
            {
                this.timeSpanCintura = new TimeSpan(0, 0, 0, 0, -timeFrameCintura);
                animationsState = AnimationStatus.play;
            }
            if (p)
            {
                this.timeSpanPies = new TimeSpan(0, 0, 0, 0, timeFramePies);
                animationsState = AnimationStatus.play;
            }
            else
            {
                this.timeSpanPies = new TimeSpan(0, 0, 0, 0, -timeFramePies);
                animationsState = AnimationStatus.play;
            }
        }


	}
}
