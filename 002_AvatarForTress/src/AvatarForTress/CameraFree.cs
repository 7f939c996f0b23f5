/*
 * A gamepad-driven free-fly camera: each Update reads player one's pad, turns the right stick into
 * yaw and pitch, and turns the left stick into movement along the current view. The accumulated
 * _yaw, _pitch and _position are the only state carried between frames; the write-only properties
 * and reset overwrite them, and the next Update continues from those values. Every frame ends by
 * building a Pose and handing it to the base Camera.
 */
using System.Linq;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Geometry;
using DigitalRune.Mathematics.Algebra;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarForTress
{
    public class CameraFree : Camera
    {

        #region Variables
        private Vector3F _position = new Vector3F(0, 0, 0);
        GamePadState _newGamePadState;
        private float LinearVelocityMagnitude = 10.0f;
        private float AngularVelocityMagnitude = 0.2f; // [rad/s]
        private float ThumbStickFactor = 15f;
        /// <summary>
        /// Replaced before the pose is built in every Update, so the value set in the constructor
        /// never reaches the pose.
        /// </summary>
        private QuaternionF _orientation;
        private float _yaw;
        private float _pitch;
        #endregion
        public Vector3F Position
        {
            set { _position = value; }
        }
        public float Yaw
        {
            set { _yaw = value; }
        }
        public float Pitch
        {
            set { _pitch = value; }
        }
        #region constructor
        
        public CameraFree(GraphicsDevice device)
            : base(device)
        {
            _orientation = QuaternionF.Zero;                        
        }
        #endregion



        /// <summary>
        /// Timing comes from gameTime.ElapsedGameTime; the ElapsedGameTime parameter is only passed
        /// on to the base.
        /// </summary>
        public override void Update(float ElapsedGameTime, GameTime gameTime)
        {

            _newGamePadState = GamePad.GetState(PlayerIndex.One);            
            // Example at full stick deflection: turning runs at 15 * 0.2 = 3 rad/s normally and 7
            // * 0.1 = 0.7 rad/s while the shoulder is held, and movement drops from 10 to 0.05
            // units per second.
            if (_newGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                LinearVelocityMagnitude = 0.05f; // [m/s]
                AngularVelocityMagnitude = 0.1f; // [rad/s]
                ThumbStickFactor = 7.0f;
            }
            else
            {
                LinearVelocityMagnitude = 10.0f; // [m/s]
                AngularVelocityMagnitude = 0.2f; // [rad/s]
                ThumbStickFactor = 15f;
            }

            float elapsedTimeInSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Negated so pushing the stick right lowers yaw, which turns the view right about the
            // up axis.
            float incX = -_newGamePadState.ThumbSticks.Right.X * ThumbStickFactor;
            _yaw += incX * elapsedTimeInSeconds * AngularVelocityMagnitude;

            // Spin around x axis.
            float incY = _newGamePadState.ThumbSticks.Right.Y * ThumbStickFactor;
            _pitch += incY * elapsedTimeInSeconds * AngularVelocityMagnitude;

            // Prevent camera from flipping upside down.
            _pitch = MathHelper.Clamp(_pitch, -MathHelper.PiOver2, MathHelper.PiOver2);

            // Compute rotation. QuaternionF order is important.
            _orientation = QuaternionF.CreateRotationY(_yaw) * QuaternionF.CreateRotationX(_pitch);
            
            // Stick up maps to -Z, the local forward direction. Rotating by the full orientation
            // makes forward motion follow the view, so looking up and pushing forward climbs. The
            // stick is not normalized, so a half push moves at half speed.
            Vector3F dir = Vector3F.Zero;            
            dir.X += _newGamePadState.ThumbSticks.Left.X;            
            dir.Z -= _newGamePadState.ThumbSticks.Left.Y;
            dir = _orientation.Rotate(dir);            
            
            Vector3F velocity = dir * LinearVelocityMagnitude * elapsedTimeInSeconds;
            _position = _position + velocity;

            // Set before base.Update so the base update sees this frame's position and
            // orientation.
            Pose = new Pose(_position, _orientation);

            base.Update(ElapsedGameTime, gameTime);
        }


        /// <summary>
        /// Jumps the camera to a new pose; pitch is clamped and orientation rebuilt on the next
        /// Update.
        /// </summary>
        public void reset(float pichtP, float yawP, Vector3F posiPlayer)
        {
            _position = posiPlayer;
            _pitch = pichtP;
            _yaw = yawP;

        
        }
       
    }
}
