/*
 * TypeWeapon starts at 1, so Pistola through Sniper are 1 to 5 and zero matches no member.
 * WeaponAdvantageType starts at vacio (0), which is the default for Weapon's advantage fields.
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
    public enum TypeWeapon
    {
        Pistola = 1,
        RifleB,
        RifleC,
        Gun,
        Sniper
    }

    public enum WeaponAdvantageType
    {
        vacio,
        municionDoble,
        cargaRapida,
        mayorImpacto,
        mayorPrecision,
        cambioRapido
    }
}
