/*
 * Holds a gamer's avatar description, animation and renderer. LoadAvatarDescription is the
 * completion callback for the avatar request and stores either the gamer's description or a random
 * one in DataGame.avatarDescripcionJugador. SetDescriptionAvatar must run before Update or
 * renderAvatar, because both use the Animation and Renderer it creates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;


namespace AvatarForTress
{
    class RRAvatarHelp
    {
        private AvatarDescription avatarNewDescription;

        public Matrix View { get; private set; }

        public Vector3 CameraPos { get; private set; }

        public AvatarAnimation Animation { get; private set; }

        public AvatarRenderer Renderer { get; private set; }

        public Matrix World
        {
            get;
            set;
        }

        public AvatarDescription GetAvatarDescripcion { get { return avatarNewDescription; } }

        public RRAvatarHelp() { }

        public void LoadAvatarDescription(IAsyncResult result)
        {
            // Completes the asynchronous request begun with BeginGetFromGamer and runs inside its
            // callback.
            avatarNewDescription = AvatarDescription.EndGetFromGamer(result);

            // An invalid description is replaced by a random avatar, so the polling in PressStart
            // still receives a non-null value.
            if (!avatarNewDescription.IsValid)
            {
                DataGame.avatarDescripcionJugador = AvatarDescription.CreateRandom();
                return;
            }

            DataGame.avatarDescripcionJugador = avatarNewDescription;
        }

        public void SetDescriptionAvatar(AvatarDescription des)
        {
            Animation = new AvatarAnimation(AvatarAnimationPreset.Stand6);

            Renderer = new AvatarRenderer(des, false);
        }

        public void Update(GameTime gametime)
        {
            Animation.Update(gametime.ElapsedGameTime, true);
        }

        public void renderAvatar(Vector3 camera, GraphicsDevice device)
        {
            float aspectRation = (device.Viewport.AspectRatio);
            // 45 degree field of view, with near and far planes at 1 and 1000.
            Matrix projetion = Matrix.CreatePerspectiveFieldOfView(
       MathHelper.ToRadians(45), aspectRation, 1f, 1000f);
            View = Matrix.CreateLookAt(camera,
                              new Vector3(0.0f, 1.0f, 0.0f), Vector3.Up);
            Renderer.LightDirection = new Vector3(0.5f, -0.7f, 0.0f);
            // The camera looks at (0, 1, 0), while the avatar is moved to (-2.5, 0.8, 0), so it
            // appears left of the view center.
            Renderer.World = Matrix.CreateTranslation(new Vector3(-2.5f, 0.8f, 0.0f));
            Renderer.View = View;
            Renderer.Projection = projetion;
            Renderer.Draw(Animation);
        }
    }
    
}
