using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Net;


namespace DalriNo
{
    /// <summary>
    /// definition of an object that can synchronize itself online.
    /// </summary>
    public interface IOnlineSyncTarget
    {
        void startSynchronization();
        void endSynchronization();
        void prepareForSending();
        /// <summary>
        /// Returns a bool for each record written or read, so the caller can tell whether the
        /// object took part.
        /// </summary>
        bool writeTransferRecord(PacketWriter writer);
        bool readTransferRecord(PacketReader reader);
    }

    public delegate void AfterStopDelegate();
}
