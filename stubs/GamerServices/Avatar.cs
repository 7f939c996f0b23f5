// Stand-in for XNA's avatar types (Microsoft.Xna.Framework.GamerServices, assembly Microsoft.Xna.Framework.Avatar),
// which MonoGame does not have.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
    }

    public class AvatarRenderer
    {
    }
}
