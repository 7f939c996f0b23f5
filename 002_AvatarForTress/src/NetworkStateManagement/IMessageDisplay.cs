using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    /// <summary>
    /// Component that shows notification messages on screen.
    /// </summary>
    interface IMessageDisplay : IDrawable, IUpdateable
    {
        void ShowMessage(string message, params object[] parameters);
    }
}
