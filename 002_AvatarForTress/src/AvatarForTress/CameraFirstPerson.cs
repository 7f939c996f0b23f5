/*
 * Computes a first-person camera pose each frame from the player's position, an eye height and a
 * head-bob offset. The main Update picks a bob rate from movement. While
 * DataGame.IsMiraPlayerLocal is set during play, it also runs a breath-holding routine. It then
 * smooths the bob and the vertical eye position against the previous frame, rotates the bob into
 * the player's facing and writes Pose. The bob phase, the last bob offset, the last camera
 * position and the breath timers carry over between calls, so Update is meant to run once per
 * frame in order. The second overload derives the pose from a world matrix instead.
 */
using System;
using Microsoft.Xna.Framework;
using DigitalRune.Geometry;
using Microsoft.Xna.Framework.Graphics;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Physics;
using DigitalRune.Physics.Materials;
using DigitalRune.Physics.Constraints;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Collisions.Algorithms;
using DigitalRune.Collections;
using DigitalRune.Physics.Specialized;
using DigitalRune.Physics.Specialized.ConstraintControl;
using DigitalRune.Physics.Specialized.Tunneling;
using DigitalRune.Physics.Specialized.RagdollFactories;
using DigitalRune.Physics.Specialized.RagdollPartTemplates;
using DigitalRune.Game.Input;
using DigitalRune.Game;
using DigitalRune.Animation;
using DigitalRune.Animation.Traits;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;


namespace AvatarForTress
{
    public class CameraFirstPerson : Camera
    {
        /// <summary>
        /// Orientation given at construction; it is used only for the initial Pose, since Update
        /// takes its orientation as a parameter.
        /// </summary>
        Matrix33F orientation;

        #region Fiels & Properties

        float eyeHeight;

        float animacionY;

        /// <summary>
        /// respiracionInspira allows the inhale cue to start, and respiracionEspira allows the
        /// exhale cue once air runs out; each is cleared after its cue plays.
        /// </summary>
        bool respiracionInspira = true;
        bool respiracionEspira;

        /// <summary>
        /// An XACT cue can be played only once, so a fresh cue is fetched from the sound bank
        /// before each Play. These fields keep the last cue for the IsPlaying checks.
        /// </summary>
        Cue inspira;
        Cue expira;

       
        /// <summary>
        /// Bob amplitude per unit of bob rate: at rate 6 the sideways swing peaks at 6 × 0.0003 =
        /// 0.0018 and the vertical one at 6 × 0.00024 = 0.00144.
        /// </summary>
        Vector2 bobScale = new Vector2(0.0003f, 0.00024f);

        Vector3F posicionPlayer;

        Vector2 bobOffset = new Vector2(0, 0);

        /// <summary>
        /// Bob phase in radians, advanced by elapsed seconds × rate and set to zero whenever the
        /// bob should restart.
        /// </summary>
        float mBobCicle;

        float bobSmoothFactor;

        /// <summary>
        /// Previous frame's smoothed bob offset, used as the Lerp target so the bob eases instead
        /// of jumping.
        /// </summary>
        Vector2 mLastBobOffset = new Vector2(0, 0);

        float verticalSmoothFactor;
        float horizontalSmoothFactor;
        
        /// <summary>
        /// Previous frame's smoothed eye position, taken before the bob is added; it starts at the
        /// constructor's eye point.
        /// </summary>
        Vector3 mLastCamPos = Vector3.Zero;

        //Tiempo maximo sin respirar
        TimeSpan tiempoMaximoAire = new TimeSpan(0, 0, 4);
        TimeSpan tiempoMaximoRecuperacion = new TimeSpan(0, 0, 4);

        /// <summary>
        /// Air starts at zero. The released-stick branch and the recovery branch both set it to
        /// tiempoMaximoAire, so the first hold begins with a refill.
        /// </summary>
        TimeSpan tiempoAire = TimeSpan.Zero;
        TimeSpan tiempoRecuperacion = TimeSpan.Zero;


        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the CameraFirstPerson class.
        /// </summary>
        public CameraFirstPerson(GraphicsDevice _device, float _viewDistance,
               Matrix33F _orientationPlayer,Vector3F _positionPlayer, float _eyeHeight)
            : base(_device, _viewDistance)
        {

            posicionPlayer = _positionPlayer;
            orientation = _orientationPlayer;
            eyeHeight = _eyeHeight;

            //posicion de los ojos
            Vector3F posicionOjos = new Vector3F(posicionPlayer.X, posicionPlayer.Y +eyeHeight,posicionPlayer.Z);

            // Seeds the vertical smoothing so the first Update eases from the eye point rather
            // than from the origin.
            this.mLastCamPos = posicionOjos.ToXna();

            this.Pose = new Pose(posicionOjos,orientation);
        }

        #endregion

        #region Updates
        public override void Update(GameTime gametime, float ElapsedGameTime, Vector3F posicion, Matrix33F orien,QuaternionF orientationOrigen,
            float velocidadPlayer, bool isMoventPlayer, bool isFloor)
        {

            Vector3 position = new Vector3(posicion.X, posicion.Y, posicion.Z);
            
            float mBobRate =0;

            // Rate is 9 only when the speed equals exactly 6, and 6 for any other speed while
            // moving in play. Otherwise it stays 0 and the walk bob does not run.
            if (isMoventPlayer && (DataGame.gamePlay == GameState.playGame))
            {
                if (velocidadPlayer == 6)
                {
                    mBobRate = 9;
                }
                else
                    mBobRate = 6;
            
            }
            else if (!DataGame.IsMiraPlayerLocal || DataGame.gamePlay != GameState.playGame)
            {
                // Standing still while not aiming, or out of play, restarts the phase. While
                // aiming the phase is kept, so the aiming sway continues smoothly.
                mBobCicle = 0;
            }


            // Airborne frames skip all bob and breath logic and only reset the phase, so bobbing
            // restarts from zero after landing.
            if (isFloor)
            {
                if (!DataGame.IsMiraPlayerLocal)
                {
                    if ((mBobRate > 0) && (DataGame.gamePlay == GameState.playGame))
                    {
                        if (DataGame.IsMiraPlayerLocal)
                        {
                            mBobCicle += ElapsedGameTime * mBobRate;
                            this.bobOffset.X = (float)(Math.Sin(mBobCicle) * mBobRate *(bobScale.X*4));
                            this.bobOffset.Y = (float)(Math.Sin(2.0f * mBobCicle) * mBobRate * (bobScale.Y*4));

                            if (mBobCicle < float.Epsilon)
                            {
                                mBobCicle = 0;
                            }
                        }
                        else
                        {
                            // Walk bob: the vertical term uses twice the phase, so the view makes
                            // two bounces for each sideways swing.
                            mBobCicle += ElapsedGameTime * mBobRate;
                            this.bobOffset.X = (float)(Math.Sin(mBobCicle) * mBobRate * bobScale.X);
                            this.bobOffset.Y = (float)(Math.Sin(2.0f * mBobCicle) * mBobRate * bobScale.Y);

                            if (mBobCicle < float.Epsilon)
                            {
                                mBobCicle = 0;
                            }
                        }
                    }
                }
                else if(DataGame.IsMiraPlayerLocal && DataGame.gamePlay == GameState.playGame)
                {
                    //aguanta la respiracion
                    if (GamePad.GetState(DataGame.playerIndex).Buttons.LeftStick == ButtonState.Pressed)
                    {
                        // Holding the left stick spends air by elapsed game time; while what is
                        // left stays above zero the player is holding breath.
                        tiempoAire -= gametime.ElapsedGameTime;

                        if (tiempoAire > TimeSpan.Zero)
                        {
                            if (respiracionInspira)
                            {
                                if (inspira == null)
                                {

                                    // First hold: fetch and play the inhale cue, then hand over to
                                    // the exhale step so that it plays once air runs out.
                                    inspira = AvatarForTress.soundBank.GetCue("inspirar");

                                    if (!inspira.IsPlaying)
                                    {
                                        inspira.Play();
                                        respiracionInspira = false;
                                        respiracionEspira = true;
                                    }
                                }
                                else
                                {
                                    // Later holds refetch the cue only after the previous inhale
                                    // has finished, so the inhale never overlaps itself.
                                    if (!inspira.IsPlaying)
                                    {
                                        inspira = AvatarForTress.soundBank.GetCue("inspirar");
                                        inspira.Play();
                                        respiracionInspira = false;
                                        respiracionEspira = true;
                                    }
                                }
                            }
                            // Reset on each frame the breath is held, so the recovery always runs
                            // its full four seconds after air runs out.
                            tiempoRecuperacion = tiempoMaximoRecuperacion;

                            // Holding breath stops the sway: the phase goes to zero and sin(0)
                            // makes both offsets 0, which steadies the view.
                            if (mBobCicle > 0)
                            {
                                mBobCicle = 0;

                                if (mBobCicle < float.Epsilon)
                                {
                                    mBobCicle = 0;
                                }

                                this.bobOffset.X = (float)(Math.Sin(mBobCicle) * 2 * (bobScale.X * 8));
                                this.bobOffset.Y = (float)(Math.Sin(2.0f * mBobCicle) * 2 * (bobScale.Y * 8));
                            }
                        }
                        else
                        {
                            // Air is used up: the inhale is cut short if still playing, and the
                            // exhale cue plays once.
                            if (respiracionEspira)
                            {
                                if (inspira != null)
                                {
                                    if (inspira.IsPlaying)
                                    {
                                        inspira.Stop(AudioStopOptions.Immediate);
                                    }
                                }

                                if (expira == null)
                                {

                                    expira = AvatarForTress.soundBank.GetCue("espirar");

                                    if (!expira.IsPlaying)
                                    {
                                        expira.Play();
                                        respiracionEspira = false;
                                    }

                                }
                                else
                                {
                                    if (!expira.IsPlaying)
                                    {
                                        expira = AvatarForTress.soundBank.GetCue("espirar");
                                        expira.Play();
                                        respiracionEspira = false;
                                    }
                                }
                            }

                            // Recovery counts down only while the stick stays pressed; releasing
                            // it goes to the reset branch instead.
                            tiempoRecuperacion -= gametime.ElapsedGameTime;

                            // Air is refilled only after recovery ends and the exhale cue, if any,
                            // has stopped, so a new inhale can't start over it.
                            if (tiempoRecuperacion <= TimeSpan.Zero)
                            {
                                if (expira == null)
                                {
                                    tiempoAire = tiempoMaximoAire;
                                    respiracionInspira = true;
                                    tiempoAire = tiempoMaximoAire;
                                }
                                else
                                {
                                    if (!expira.IsPlaying)
                                    {
                                        tiempoAire = tiempoMaximoAire;
                                        respiracionInspira = true;
                                    }
                                }
                            }

                            //cansancio
                            mBobCicle += ElapsedGameTime * 2;
                            // Tired sway during recovery: the phase grows at rate 2 and the
                            // amplitude is 2 × scale × 8, peaking at 0.0048 sideways and 0.00384
                            // vertically.
                            this.bobOffset.X = (float)(Math.Sin(mBobCicle) * 2 * (bobScale.X*8));
                            this.bobOffset.Y = (float)(Math.Sin(2.0f * mBobCicle) * 2 * (bobScale.Y*8));

                            if (mBobCicle < float.Epsilon)
                            {
                                mBobCicle = 0;
                            }
                        }
                    }
                    else
                    {
                        // Releasing the stick resets both timers and both flags, so the next hold
                        // starts with full air and a fresh inhale.
                        respiracionInspira = true;
                        respiracionEspira = false;
                        tiempoAire = tiempoMaximoAire;
                        tiempoRecuperacion = tiempoMaximoRecuperacion;

                        // The same slow sway as the tired state, running while aiming without
                        // holding breath.
                        mBobCicle += ElapsedGameTime * 2;
                        this.bobOffset.X = (float)(Math.Sin(mBobCicle) * 2 * (bobScale.X*8));
                        this.bobOffset.Y = (float)(Math.Sin(2.0f * mBobCicle) * 2 * (bobScale.Y*8));

                        if (mBobCicle < float.Epsilon)
                        {
                            mBobCicle = 0;
                        }
                    }
                }
                else
                {
                    // Aiming outside play resets only the breath state; the bob offsets keep their
                    // last values and are eased below.
                    respiracionInspira = true;
                    respiracionEspira = false;
                    tiempoAire = tiempoMaximoAire;
                    tiempoRecuperacion = tiempoMaximoRecuperacion;
                }
            }
            else
            {
                mBobCicle = 0f;
            }

           
            // Lerp(a, b, t) = a + (b − a)·t pulls the new offset t of the way back toward last
            // frame's. At 60 fps t = 0.005 / 0.0167 ≈ 0.3. With zero elapsed time the division is
            // infinite and smoothing is skipped.
            bobSmoothFactor = 0.005f / ElapsedGameTime;
            if (!float.IsInfinity(bobSmoothFactor))
            {
                bobOffset.X = MathHelper.Lerp(bobOffset.X, mLastBobOffset.X, bobSmoothFactor);
                bobOffset.Y = MathHelper.Lerp(bobOffset.Y, mLastBobOffset.Y, bobSmoothFactor);
                mLastBobOffset = bobOffset;
            }

            //Camera motion
            if (!isFloor)
            {
                // The eye height uses the same scheme. In the air t ≈ 0.003 / 0.0167 ≈ 0.18 at 60
                // fps, and on the floor ≈ 0.48, so vertical changes on the floor are eased more
                // heavily than in the air.
                verticalSmoothFactor = 0.003f / ElapsedGameTime;
            }
            else
            {
                verticalSmoothFactor = 0.008f / ElapsedGameTime;
            }

            if (!float.IsInfinity(verticalSmoothFactor) && !float.IsInfinity(horizontalSmoothFactor))
            {
                position.X = MathHelper.Lerp(position.X, mLastCamPos.X, horizontalSmoothFactor);

                // Eye height is added before blending, so mLastCamPos holds the eye point,
                // matching the constructor's seed.
                position.Y = MathHelper.Lerp(position.Y + eyeHeight, mLastCamPos.Y, verticalSmoothFactor);
                position.Z = MathHelper.Lerp(position.Z, mLastCamPos.Z, horizontalSmoothFactor);
              
                // Stored before the bob is added, so the bob doesn't feed back into next frame's
                // smoothing.
                mLastCamPos = position;
            }
            else
            {
                // No time has run, so there is nothing to smooth; the eyes stay at their height.
                position.Y += eyeHeight;
            }

            //Aplicacion del bobble
            Vector3F offSetBobble = Vector3F.Zero;

            offSetBobble.X = bobOffset.X;
            offSetBobble.Y = bobOffset.Y;
            offSetBobble.Z = 0;

            // The offset is built in camera-local X (sideways) and Y (up), then rotated into world
            // space by orientationOrigen, so the sway follows the player's facing.
            offSetBobble = orientationOrigen.Rotate(offSetBobble);

            position = position + offSetBobble.ToXna();


            // The final pose takes its view direction from orien, not from orientationOrigen.
            this.Pose = new Pose(Vector3F.FromXna(position), orien);
        }


        /// <summary>
        /// Ignores posicion and orien. The eye point is a fixed local offset carried through
        /// matrix, and the forward and up vectors are rotated by it (TransformNormal ignores
        /// translation). CreateWorld then builds the pose from these.
        /// </summary>
        public override void Update(float ElapsedGameTime, Vector3F posicion, Matrix33F orien, Microsoft.Xna.Framework.Matrix matrix)
        {

            Microsoft.Xna.Framework.Matrix viewMatrix =
            Microsoft.Xna.Framework.Matrix.CreateWorld(
            Microsoft.Xna.Framework.Vector3.Transform(
            new Microsoft.Xna.Framework.Vector3(-10.95f, 0.15f, -0.15f),
            matrix),
            Microsoft.Xna.Framework.Vector3.TransformNormal(
            new Microsoft.Xna.Framework.Vector3(0, -0.025f, 0.9f),
            matrix),
            Microsoft.Xna.Framework.Vector3.TransformNormal(
            Microsoft.Xna.Framework.Vector3.UnitY, matrix));

            this.Pose = Pose.FromMatrix(viewMatrix);
        }
        #endregion

    }
}
