/*
 * Immutable event arguments carrying a PlayerIndex, set once in the constructor and read through
 * PlayerIndex. The confirmation box in LeaveSession uses this type for its Accepted handler.
 */
namespace NetworkStateManagement
{
    #region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    #endregion

	/// <summary>
	/// Event arguments that carry the index of the player who raised the event.
	/// </summary>
	class PlayerIndexEventArgs : EventArgs
	{
		PlayerIndex playerIndex;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PlayerIndexEventArgs(PlayerIndex playerIndex)
		{
			this.playerIndex = playerIndex;
		}

		/// <summary>
		/// Index of the player who raised the event.
		/// </summary>
		public PlayerIndex PlayerIndex
		{
			get { return playerIndex; }
		}
	}
}
