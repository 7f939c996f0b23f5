/*
 * Static helpers that turn gamepad and keyboard state into character-controller commands and
 * camera view matrices, keeping their state in static fields between frames.
 * HandleCharacterControllerInput drives one controller per call and accumulates a shared look
 * up/down angle. GetCharacterControllerView later applies that angle to the eye, so the handler
 * should run before the view is built each frame. GetFreeCameraView integrates its own stored
 * position and yaw/pitch/roll from input and builds a look-at matrix. Keyboard input is ignored
 * while the SunBurn editor is attached.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SynapseGaming.LightingSystem.Collision.Controllers;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Collision;

namespace AvatarFortress {
    public static class Input {
        static bool
          _FirstMouseSample = true;
        static float
          _CharacterLookUpDownAngle = 0f;
        static float
          _FreeCameraMoveSpeed = 100;
        static Vector3
          _FreeCameraViewPosition =
            new Vector3(-170.1023f, 77.35044f, -21.65618f),
          _FreeCameraViewRotation = new Vector3(-1.57f, 0f, 0f);

        /// <summary>
        /// Each direction helper accepts a WASD key or its numeric-keypad counterpart.
        /// </summary>
        static bool IsKeyboardForwardPressed(KeyboardState keyboard) {
            return ((keyboard.IsKeyDown(Keys.W)) ||
                    keyboard.IsKeyDown(Keys.NumPad8));
        }

        static bool IsKeyboardBackwardPressed(KeyboardState keyboard) {
            return ((keyboard.IsKeyDown(Keys.S)) ||
                    keyboard.IsKeyDown(Keys.NumPad2));
        }

        static bool IsKeyboardLeftPressed(KeyboardState keyboard) {
            return ((keyboard.IsKeyDown(Keys.A)) ||
                    keyboard.IsKeyDown(Keys.NumPad4));
        }

        static bool IsKeyboardRightPressed(KeyboardState keyboard) {
            return ((keyboard.IsKeyDown(Keys.D)) ||
                    keyboard.IsKeyDown(Keys.NumPad6));
        }

        public static void HandleCharacterControllerInput(GameTime gametime,
                               ICharacterController controller,
            IManagerServiceProvider sceneinterface) {
            // The gamepad for the controller's own player index takes priority; the keyboard is
            // used only when that pad is disconnected.
            GamePadState gamepad = GamePad.GetState(controller.PlayerIndex);

            if (gamepad.IsConnected) {

                controller.Move(
                  new Vector2(gamepad.ThumbSticks.Left.X, 0f));
                controller.Move(
                  new Vector2(0f, gamepad.ThumbSticks.Left.Y));
                      
                // Right-stick X is scaled by -1.5, so pushing the stick right gives a negative
                // turn value.
                controller.Turn(gamepad.ThumbSticks.Right.X * -1.5f);

                GamePadButtons buttons = gamepad.Buttons;

                if (buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    controller.Jump();

                controller.Crouch = (gamepad.Buttons.B ==
                  Microsoft.Xna.Framework.Input.ButtonState.Pressed);

                // Scaled by elapsed seconds, so holding the stick fully for 0.5 s adds 0.75
                // radians before the clamp.
                _CharacterLookUpDownAngle +=
                  (gamepad.ThumbSticks.Right.Y * 1.5f) *
                  (float)gametime.ElapsedGameTime.TotalSeconds;
            }
            else if (controller.PlayerIndex == PlayerIndex.One) {
                // The keyboard serves only player one, and this path returns early while the
                // editor is attached so editor keys don't move the character; that early return
                // also skips the clamp below.
                SynapseGaming.LightingSystem.Editor.SunBurnEditor _Editor =
                  sceneinterface.GetManager(SceneInterface.EditorType, false) as
                    SynapseGaming.LightingSystem.Editor.SunBurnEditor;

                if (_Editor != null && _Editor.EditorAttached)
                    return;

                KeyboardState keyboard = Keyboard.GetState();

                Vector2 direction = Vector2.Zero;

                if (IsKeyboardForwardPressed(keyboard)) direction.Y += 1f;
                if (IsKeyboardBackwardPressed(keyboard)) direction.Y -= 1f;
                if (IsKeyboardLeftPressed(keyboard)) direction.X -= 1f;
                if (IsKeyboardRightPressed(keyboard)) direction.X += 1f;

                // Both speeds stay zero, so the keyboard path never turns the character or changes
                // the look angle.
                float TurnSpeed = 0, UpDownSpeed = 0;

                controller.Move(new Vector2(direction.X, 0f));
                controller.Move(new Vector2(0f, direction.Y));
                controller.Turn(-TurnSpeed);

                if (keyboard.IsKeyDown(Keys.Space)) controller.Jump();

                controller.Crouch = keyboard.IsKeyDown(Keys.C);

                _CharacterLookUpDownAngle += UpDownSpeed;
            }

            // The clamp runs after either input path, e.g. an accumulated 1.3 becomes 1.
            _CharacterLookUpDownAngle =
              MathHelper.Clamp(_CharacterLookUpDownAngle, -1, 1);
        }

        /// <summary>
        /// Generates an inverse view matrix for the viewpoint controlled
        /// by a specific CharacterController.
        /// </summary>
        public static Matrix GetCharacterControllerView(
          ICharacterController controller,
          IManagerServiceProvider sceneinterface) {
            ICollisionObject parent = controller.ParentObject;

            Vector3 look = Vector3.Normalize(parent.World.Forward);

            // The eye sits at the horizontal center of the world bounding box and 90% of its
            // height above the bottom; a box from Y 0 to 240 puts the eye at 216.
            BoundingBox bounds = parent.WorldBoundingBox;
            Vector3 center = Vector3.Zero;
            center.X = ((bounds.Max.X + bounds.Min.X) * 0.5f);
            center.Z = ((bounds.Max.Z + bounds.Min.Z) * 0.5f);
            center.Y = ((bounds.Max.Y - bounds.Min.Y) * 0.9f + bounds.Min.Y);

            // Pitch is applied in the local frame before the world transform, and inverting the
            // resulting camera world matrix yields the view matrix.
            return Matrix.Invert(Matrix.CreateRotationX(_CharacterLookUpDownAngle) *
              Matrix.CreateWorld(center, look, Vector3.Up));
        }

        /// <summary>
        /// Generates a view matrix for a free-moving camera.
        /// </summary>
        public static Matrix GetFreeCameraView(GameTime gametime,
            IManagerServiceProvider sceneinterface) {
            SynapseGaming.LightingSystem.Editor.SunBurnEditor Editor =
             sceneinterface.GetManager(SceneInterface.EditorType, false) as
              SynapseGaming.LightingSystem.Editor.SunBurnEditor;

            // With the editor attached, no input is read and the stored pose is returned
            // unchanged.
            if (Editor == null || !Editor.EditorAttached) {
                GamePadState gamepad = GamePad.GetState(PlayerIndex.One);
                KeyboardState keyboard = Keyboard.GetState();

                float elapsed = (float)gametime.ElapsedGameTime.TotalSeconds;
                // Rotation runs at 3 radians per second and movement at _FreeCameraMoveSpeed units
                // per second, both scaled by the frame time.
                float RotationSpeed = 3f * elapsed;
                float MoveSpeed = elapsed * _FreeCameraMoveSpeed;

                if (gamepad.IsConnected) {
                    // The right trigger slows the camera: fully pressed gives a factor of 1 - 0.5
                    // = 0.5.
                    RotationSpeed *= 1f - (gamepad.Triggers.Right * 0.5f);
                    MoveSpeed *= 1f - (gamepad.Triggers.Right * 0.5f);
                }

                if (gamepad.IsConnected)
                    _FreeCameraViewRotation -= (new Vector3(
                      gamepad.ThumbSticks.Right.X * RotationSpeed,
                      gamepad.ThumbSticks.Right.Y * RotationSpeed, 0f));

                // Pitch stays 0.01 inside ±π/2 so the look direction never becomes parallel to
                // Vector3.Up, which would leave CreateLookAt without a usable up axis.
                if (_FreeCameraViewRotation.Y > MathHelper.PiOver2 - 0.01f)
                    _FreeCameraViewRotation.Y = MathHelper.PiOver2 - 0.01f;
                else if (_FreeCameraViewRotation.Y < -MathHelper.PiOver2 + 0.01f)
                    _FreeCameraViewRotation.Y = -MathHelper.PiOver2 + 0.01f;

                Quaternion q = Quaternion.CreateFromYawPitchRoll(
                  _FreeCameraViewRotation.X, _FreeCameraViewRotation.Y, _FreeCameraViewRotation.Z);

                // The component-wise product keeps only the X and Z stick axes. Left-stick X is
                // negated to match the keyboard, where left adds +X. The result is rotated into
                // camera space by q.
                if (gamepad.IsConnected)
                    _FreeCameraViewPosition += Vector3.Transform(new Vector3(
                      MoveSpeed, 0f, MoveSpeed) * (new Vector3(
                        -gamepad.ThumbSticks.Left.X, 0f, gamepad.ThumbSticks.Left.Y)), q);
                else {
                    Vector3 direction = Vector3.Zero;

                    if (IsKeyboardForwardPressed(keyboard)) direction.Z += 1f;
                    if (IsKeyboardBackwardPressed(keyboard)) direction.Z -= 1f;
                    if (IsKeyboardLeftPressed(keyboard)) direction.X += 1f;
                    if (IsKeyboardRightPressed(keyboard)) direction.X -= 1f;

                    _FreeCameraViewPosition += Vector3.Transform(new Vector3(
                      MoveSpeed, 0f, MoveSpeed) * direction, q);
                }
            }

            Matrix rot = Matrix.CreateFromYawPitchRoll(
              _FreeCameraViewRotation.X, _FreeCameraViewRotation.Y, _FreeCameraViewRotation.Z);
            // Vector3.Backward is +Z, so the target lies one unit along the rotated +Z axis from
            // the camera position.
            Vector3 target = _FreeCameraViewPosition +
              Vector3.Transform(Vector3.Backward, rot);

            return Matrix.CreateLookAt(_FreeCameraViewPosition, target, Vector3.Up);
        }
    }
}
