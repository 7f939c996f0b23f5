/*
 * Bundles an IAvatarAnimation with its InfluenceAnimation selector and a Loop flag, as one plain
 * value type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace AvatarForTress
{
    public struct RRDescriptionAnimation
    {
        public InfluenceAnimation influence;
        public IAvatarAnimation animation;
        public bool Loop;
    }

}
