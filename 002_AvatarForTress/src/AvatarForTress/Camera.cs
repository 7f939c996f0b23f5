#region File Description
//-----------------------------------------------------------------------------
// Camera
//
// Camera which stores the projection matrix, and its Pose in the world
//
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DigitalRune.Geometry;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Physics;
using DigitalRune.Animation.Traits;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// Only holds the projection, the pose and the child pose. The Update overloads and ChangeM32
    /// are empty here, so any per-frame movement of Pose comes from a derived camera's overrides.
    /// </summary>
    public abstract class Camera
    {
        private GraphicsDevice _device;
        /// <summary>
        /// Starts at 0, so calling ZoomCamera(0) on a new camera leaves the constructor's
        /// projection untouched.
        /// </summary>
        private float zoom;

        #region Pose y Pose Hijo
        private Pose _poseView;

        public Pose Pose
        {
            get { return _poseView; }
            set { _poseView = value; }
        }

        private Pose _poseChildren;

        public Pose PoseChildren
        {
            get { return _poseChildren; }
            set { _poseChildren = value; }
        }
        #endregion

        #region Projection

        public Matrix Projection { get; private set; }
        #endregion

        #region Constructor Alternativo

        //Constructor Alternativo CON View Distance...
        public Camera(GraphicsDevice device, float _viewDistance)
        {
            this._device = device;

            _poseView = Pose.Identity;

            // The far plane is the view distance given here instead of 1000. ZoomCamera always
            // rebuilds with a far plane of 1000, so the first zoom change drops this view distance.
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60.0f), device.Viewport.AspectRatio, 0.002f, _viewDistance);
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_device"></param>
        public Camera(GraphicsDevice _device)
        {
            this._device = _device;

            _poseView = Pose.Identity;

            // The aspect ratio is read once from the viewport, so a later viewport resize shows up
            // only when ZoomCamera rebuilds the matrix.
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60.0f), _device.Viewport.AspectRatio, 0.002f, 1000f);
        }

        public void ZoomCamera(float newZoom)
        {
            // Skips rebuilding the matrix when the zoom value is unchanged.
            if (zoom != newZoom)
            {
                zoom = newZoom;

                // Zoom is subtracted in radians from 60° (about 1.047). For example, zoom 0.5
                // gives about 0.547 rad, roughly 31°. XNA requires a field of view between 0 and
                // π, so zoom must stay between about -2.094 and 1.047 or the call throws.
                Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60.0f) - zoom, _device.Viewport.AspectRatio, 0.002f, 1000f);
            }
        }

        virtual public void Update(float ElapsedGameTime, GameTime gametime)
        {
        }

        virtual public void Update(GameTime gameTime, float ElapsedGameTime, Vector3F posicion, Matrix33F orien, QuaternionF orientationOrigen, float velocidadPlayer, bool isMoventPlayer, bool isFloor)
        {
        }

        virtual public void Update(float ElapsedGameTime, Vector3F posicion, Matrix33F orien, Matrix matrix)
        {
       
        }

        //FORCE Camara ThirdPerson
        virtual public void ChangeM32(float m)
        {
        }
    }
}
