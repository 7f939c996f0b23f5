namespace AvatarForTress
{
    using DigitalRune.Mathematics.Algebra;

    /// <summary>
    /// Describes which region of a texture a particle quad shows, and where the quad is anchored
    /// and how it is scaled.
    /// </summary>
    public struct ParticleTextureFrame
    {
        // Can be used to set the UVs of the quad. 
        // (TopLeft and BottomRight define the range of the UV coordinates.)

        /// <summary>
        /// The top-left corner of the texture portion to be mapped to the camera face.
        /// </summary>
        public Vector2F TopLeft;

        /// <summary>
        /// The bottom-right corner of the texture portion to be mapped to the camera face.
        /// </summary>
        public Vector2F BottomRight;

        /// <summary>
        /// The texture reference point. (0,0 = top-left corner, 1,1 = bottom-right corner.)
        /// </summary>
        public Vector2F ReferencePoint;

        /// <summary>
        /// The scale of the quad used for the particles.
        /// </summary>
        public Vector2F Scale;

        /// <summary>
        /// The instance that sets all fields to default values:
        /// TopLeft = (0, 0), BottomRight = (1, 1), ReferencePoint = (0.5, 0.5), Scale = (1, 1).
        /// </summary>
        public static readonly ParticleTextureFrame Default = new ParticleTextureFrame
        {
            TopLeft = new Vector2F(0, 0),
            BottomRight = new Vector2F(1, 1),
            ReferencePoint = new Vector2F(0.5f, 0.5f),
            Scale = new Vector2F(1, 1)
        };
    }
}
