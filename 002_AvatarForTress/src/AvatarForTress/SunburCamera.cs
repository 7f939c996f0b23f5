/*
 * The camera of the SunBurn starter classes (SunburManager, StarterGame): the projection they set.
 * Neither class is started by the game, which uses CameraFirstPerson.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarFortress
{
    public class SunburCamera
    {
        public Matrix projection;

        public SunburCamera(Game game, GraphicsDevice graphicsDevice)
        {
        }
    }
}
