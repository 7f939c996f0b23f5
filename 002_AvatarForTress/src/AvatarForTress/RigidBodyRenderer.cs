/*
 * Draws the rigid bodies of the physics simulation with one BasicEffect, through DrawableShape
 * wrappers kept in each body's UserData. Update must run before Draw: for each body whose UserData
 * is null, it reuses the wrapper of another body with the same shape and scale, or builds a new
 * one. Draw then makes two passes over the same bodies. The first is opaque, in gray, or light
 * gray for static bodies. The second is alpha-blended, in gray, or dark red for triggers.
 * Afterwards it puts opaque blending and counterclockwise culling back on the device.
 */
#region Using Directives
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using DigitalRune.Physics;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
#endregion

namespace AvatarForTress
{
    public class RigidBodyRenderer
    {
        private GraphicsDevice _device;
        private BasicEffect _basicEffect;

        private Camera _camera;

        private Simulation _simulation;

        private readonly RasterizerState _wireFrameRenderingState = new RasterizerState
        {
            FillMode = FillMode.WireFrame,
        };

        /// <summary>
        /// Standard alpha blending, source colour weighted by its alpha over the destination
        /// weighted by one minus that alpha.
        /// </summary>
        private readonly BlendState _alphaBlendState = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Add,
            ColorBlendFunction = BlendFunction.Add,
            AlphaSourceBlend = Blend.SourceAlpha,
            ColorSourceBlend = Blend.SourceAlpha,
            AlphaDestinationBlend = Blend.InverseSourceAlpha,
            ColorDestinationBlend = Blend.InverseSourceAlpha,
            BlendFactor = new Color(0.5f, 0.5f, 0.5f),
        };

        private bool _drawWireFrame = true;

        public RigidBodyRenderer(Simulation simulacion, Camera camara, GraphicsDevice device)
        {
            _simulation = simulacion;
            _camera = camara;
            _device = device;

        }

        public void LoadContent()
        {
            // Needs the device passed to the constructor, so it must run before Draw uses
            // _basicEffect.
            _basicEffect = new BasicEffect(_device);
            _basicEffect.EnableDefaultLighting();
            _basicEffect.PreferPerPixelLighting = true;
            _basicEffect.SpecularColor = new Vector3(0.2f, 0.1f, 0.1f);
            _basicEffect.SpecularPower = 20.0f;
        }


        public void Update(GameTime gameTime)
        {

            foreach (var rigidBody in _simulation.RigidBodies)
            {
                // Get drawable object wrapper for rigid body.
                var drawable = rigidBody.UserData as DrawableShape;

                // Only bodies with null UserData get a wrapper; a body whose UserData holds
                // anything else, such as the team name strings set on character bodies, is left
                // alone and never drawn.
                if (drawable == null && rigidBody.UserData == null)
                {
                    // Maybe the shape has a drawable wrapper.
                    foreach (var other in _simulation.RigidBodies)
                        if (other.Shape == rigidBody.Shape 
                            && other.Scale == rigidBody.Scale
                            && other.UserData is DrawableShape)
                        {
                            // Sharing the wrapper makes bodies with equal shape and scale load
                            // their geometry only once.
                            drawable = (DrawableShape) other.UserData;
                            break;
                        }

                    if (drawable == null)
                    {
                        // Create drawable wrapper for the shape.
                        drawable = new DrawableShape();
                        drawable.LoadContent(_device, rigidBody);
                    }

                    // Once stored, UserData is no longer null, so later Update calls skip this
                    // body; the scan costs work only for new bodies.
                    rigidBody.UserData = drawable;
                }
            }
            
        }



        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            // Set common effect properties.
            _basicEffect.View = view;
            _basicEffect.Projection = projection;
            // Resets depth testing, which another renderer may have changed, so bodies hide each
            // other correctly.
            _device.DepthStencilState = DepthStencilState.Default;

            // ----- Normal pass
            foreach (var rigidBody in _simulation.RigidBodies)
            {
                // Draw object.
                var drawable = rigidBody.UserData as DrawableShape;
                if (drawable != null)
                {
                    var color = Color.Gray;
                    if (rigidBody.MotionType == MotionType.Static)
                        color = Color.LightGray;

                    drawable.Draw(_device, _basicEffect, rigidBody.Pose, color);
                }
            }
            
            // --------Transparent pass.
            _device.BlendState = _alphaBlendState;
            // Draws every wrapped body a second time with alpha blending on top of the opaque
            // pass, tinting trigger volumes dark red.
            foreach (var rigidBody in _simulation.RigidBodies)
            {
                // Draw object.
                var drawable = rigidBody.UserData as DrawableShape;
                if (drawable != null)
                {
                    var color = Color.Gray;
                    if (rigidBody.CollisionObject.Type == CollisionObjectType.Trigger)
                        color = Color.DarkRed;

                    drawable.Draw(_device, _basicEffect, rigidBody.Pose, color);
                }
            }
          

            // Restores the states the transparent pass changed, so later drawing starts from
            // opaque blending and counterclockwise culling.
            _device.BlendState = BlendState.Opaque;
            _device.RasterizerState = RasterizerState.CullCounterClockwise;
        }


    }
}
