// Reader for the placeholder models of the content generator: a Model with no meshes whose Tag is the collision shape
// the game reads (stands in for the content processor that put DigitalRune shapes into Model.Tag).
// Payload: byte kind (0 none, 1 triangle mesh: int32 n and n x 9 float32, 2 box: 3 float32 extents, 3 sphere: float32 radius).
using System.Collections.Generic;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Stubs.Content
{
    public class PlaceholderModelReader : ContentTypeReader<Model>
    {
        protected override Model Read(ContentReader input, Model existingInstance)
        {
            var graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            var model = new Model(graphics.GraphicsDevice, new List<ModelBone>(), new List<ModelMesh>());
            switch (input.ReadByte())
            {
                case 1:
                    var mesh = new TriangleMesh();
                    for (int i = input.ReadInt32(); i > 0; i--)
                        mesh.Add(new Triangle(ReadVector(input), ReadVector(input), ReadVector(input)));
                    model.Tag = new TriangleMeshShape(mesh);
                    break;
                case 2:
                    model.Tag = new BoxShape(input.ReadSingle(), input.ReadSingle(), input.ReadSingle());
                    break;
                case 3:
                    model.Tag = new SphereShape(input.ReadSingle());
                    break;
            }
            return model;
        }

        private static Vector3F ReadVector(ContentReader input)
        {
            return new Vector3F(input.ReadSingle(), input.ReadSingle(), input.ReadSingle());
        }
    }
}
