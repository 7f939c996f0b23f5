// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE profiles), which MonoGame does not have.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>A profile as the game sees it: its gamertag and the object the game hangs on it.</summary>
    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }
        public string DisplayName { get { return Gamertag; } }
        public object Tag { get; set; }
        public bool IsDisposed { get; protected set; }
    }
}
