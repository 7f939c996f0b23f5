/*
 * Turns a DigitalRune geometric object into a flat-shaded XNA triangle list and draws it with a
 * BasicEffect. LoadContent must run first: it tessellates the shape, bakes the object's scale into
 * the vertices, gives each triangle its own three vertices and normals, and uploads them to a
 * vertex buffer. Draw then binds that buffer, places it with the pose and a diffuse color, and
 * issues one DrawPrimitives call per effect pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Mathematics.Algebra;


namespace AvatarForTress
{
    /// <summary>
    /// Wraps a vertex buffer and allows to draw primitives.
    /// </summary>
    public class DrawableShape
    {
        /// <summary>
        /// Stays null when the mesh was empty; Draw checks this and skips drawing.
        /// </summary>
        private VertexBuffer _vertexBuffer;
        private int _numberOfTriangles;


        /// <summary>
        /// Creates a <see cref="VertexBuffer"/> and fills it with the vertices of the triangle
        /// mesh.
        /// </summary>
        /// <param name="graphicsDevice">Graphics device.</param>
        /// <param name="geometricObject">The geometric object.</param>
        public void LoadContent(GraphicsDevice graphicsDevice,
                                         IGeometricObject geometricObject)
        {
            // Get triangle mesh.
            var mesh = geometricObject.Shape.GetMesh(0.01f, 3);
            if (mesh.Vertices.Count == 0)
            {
               
                // Some joints slipt into zero length bones.
                return;
            }

            // Scale triangle mesh.
            if (geometricObject.Scale != Vector3F.One)
                mesh.Transform(Matrix44F.CreateScale(geometricObject.Scale));

            // The scale is applied to the vertices here because Draw positions the shape only
            // through a Pose, which carries position and orientation.
            _numberOfTriangles = mesh.NumberOfTriangles;

            // Create flat triangle vertices:
            // We create a VertexPositionNormalTexture vertex for each vertex of the triangle mesh. Because 
            // a vertex in a triangle mesh can belong to multiple triangles and each triangle has a 
            // different surfce normal, we duplicate 'general' vertex. With the duplicated vertices we can 
            // create faceted normals (= non-smooth normals). This is one reason why drawing is not very
            // efficient. We could write a more memory efficient, but also more complicated code with index
            // buffers and dynamic normals.
            var vertices = new VertexPositionNormalTexture[mesh.NumberOfTriangles * 3];

            // normals per triangle
            Vector3F[] normals = mesh.ComputeNormals(false, MathHelper.ToRadians(70f));

            // Each triangle uses three array entries, so a 12-triangle mesh fills vertices[0..35]
            // and Draw asks for 12 primitives. Corners 1 and 2 are swapped together with their
            // normals, which reverses each triangle's winding relative to the mesh and decides
            // which side XNA's back-face culling keeps.
            for (int i = 0; i < _numberOfTriangles; i++)
            {
                Triangle t = mesh.GetTriangle(i);
                vertices[i * 3] = new VertexPositionNormalTexture((Vector3)t.Vertex0, (Vector3)normals[i * 3], Vector2.Zero);
                vertices[i * 3 + 1] = new VertexPositionNormalTexture((Vector3)t.Vertex2, (Vector3)normals[i * 3 + 2], Vector2.Zero);
                vertices[i * 3 + 2] = new VertexPositionNormalTexture((Vector3)t.Vertex1, (Vector3)normals[i * 3 + 1], Vector2.Zero);
            }

            // WriteOnly fits because the buffer is filled once and never read back.
            _vertexBuffer = new VertexBuffer(
                graphicsDevice,
                vertices[0].GetType(),
                vertices.Length,
                BufferUsage.WriteOnly);
            _vertexBuffer.SetData(vertices);
        }


        /// <summary>
        /// Draws the triangle mesh.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        /// <param name="effect">The <see cref="BasicEffect"/>.</param>
        /// <param name="pose">The pose of the object.</param>
        /// <param name="color">The color.</param>
        public void Draw(GraphicsDevice graphicsDevice,BasicEffect effect, Pose pose, Color color)
        {
            if (_vertexBuffer == null)
                return;

            graphicsDevice.SetVertexBuffer(_vertexBuffer);

            // Set effect parameters.
            effect.World = (Matrix)pose;
            // ToVector3 drops the alpha channel, so the color tints the shape but does not fade
            // it.
            effect.DiffuseColor = color.ToVector3();

            // Draw the specified primitives.
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Each pass draws all triangles starting from vertex 0.
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, _numberOfTriangles);
            }
        }
    }
}
