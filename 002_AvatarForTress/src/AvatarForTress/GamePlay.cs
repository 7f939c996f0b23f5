/*
 * Declares a game screen with an empty constructor and no behaviour beyond the GameScreen base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using NetworkStateManagement;
using Microsoft.Xna.Framework.Input;

namespace AvatarFortress
{
    public class GamePlay : GameScreen
    {
        public GamePlay()
        {
        }
    }
}
