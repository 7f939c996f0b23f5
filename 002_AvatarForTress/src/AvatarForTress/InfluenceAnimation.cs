/*
 * Three-way selector (Top, Lower, All) that RRDescriptionAnimation stores in its influence field
 * alongside an avatar animation.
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
    public enum InfluenceAnimation
    {
        Top,
        Lower,
        All
    }
}
