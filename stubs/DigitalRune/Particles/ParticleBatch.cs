// Stand-in for DigitalRune Particles' ParticleBatch (DigitalRune.Particles.Renderers): draws nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DigitalRune.Particles.Renderers
{
    /// <summary>
    /// The constructor keeps none of its arguments, and Begin, Draw and End have empty bodies.
    /// </summary>
    public class ParticleBatch
    {
        public ParticleBatch(GraphicsDevice graphicsDevice, ContentManager content, int maxNumberOfParticles) { }

        public void Begin(Matrix view, Matrix projection) { }
        public void Draw(ParticleSystem particleSystem, bool ignoreVisibility) { }
        public void End() { }
    }
}
