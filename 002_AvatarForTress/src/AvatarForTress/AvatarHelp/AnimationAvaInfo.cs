/*
 * Declares AnimationAvaInfo, a class with only a parameterless constructor and no state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarFortress.AvatarHelp
{
    public class AnimationAvaInfo
    {
        public AnimationAvaInfo()
        {
        }
    }
}
