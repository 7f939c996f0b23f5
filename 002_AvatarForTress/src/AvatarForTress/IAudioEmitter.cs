using Microsoft.Xna.Framework;


namespace AvatarForTress
{
    /// <summary>
    /// Anything that plays positional sound; the four vectors supply what 3D audio needs to place
    /// and Doppler-shift it.
    /// </summary>
    public interface IAudioEmitter
    {
        /// <summary>
        /// Obtiene la posición del emisor.
        /// </summary>
        Vector3 Position { get; }

        /// <summary>
        /// Obtiene la orientación hacia adelante del emisor.
        /// </summary>
        Vector3 Forward { get; }

        /// <summary>
        /// Obtiene la orientación hacia arriba del emisor.
        /// </summary>
        Vector3 Up { get; }

        /// <summary>
        /// Obtiene la velocidad del emisor.
        /// </summary>
        Vector3 Velocity { get;}
    }
}
