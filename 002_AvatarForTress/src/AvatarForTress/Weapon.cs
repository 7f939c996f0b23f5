using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DigitalRune.Geometry;



namespace AvatarFortress
{
    /// <summary>
    /// A value type: changes made to a copy do not reach the stored field.
    /// </summary>
    public struct Weapon
    {
        public Matrix WorldMatrix;
        public Matrix _matrixArma;
        public Vector3 posicionFogonazo;
    }
}
