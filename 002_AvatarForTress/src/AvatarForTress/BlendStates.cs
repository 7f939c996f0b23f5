/*
 * Maps one of four fixed names to XNA's built-in BlendState of the same name, so a blend mode can
 * be picked by a string. Matching is exact and case-sensitive, and any other string, null
 * included, throws ArgumentException.
 */
using Microsoft.Xna.Framework.Graphics;

namespace AvatarForTress
{
    public class BlendStates
    {
       public const string AdditiveName = "Additive";
       public const string AlphaBlendName = "AlphaBlend";
       public const string NonPremultipliedName = "NonPremultiplied";
       public const string OpaqueName = "Opaque";
       
       public static BlendState GetBlendStateByName(string name)
       {
          switch(name)
          {
             case AdditiveName:
                return BlendState.Additive;
             case AlphaBlendName:
                return BlendState.AlphaBlend;
             case NonPremultipliedName:
                return BlendState.NonPremultiplied;
             case OpaqueName:
                return BlendState.Opaque;

             default:
                throw new System.ArgumentException("Invalid BlendState name: '" + name + "'");
          }
       }
    }
}
