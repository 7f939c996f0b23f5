using System;
using System.IO;

namespace Activation {

    /// <summary>
    /// The record's use counters and the time they were last saved, kept in the cache's page
    /// bytes.
    /// </summary>
    internal class CacheCounters {

        private readonly IsolatedFileCache owner;

        public int Used;
        public int Reserved;
        public int Minimum;
        public int Allocated;

        // When the counters were last saved.
        public DateTime ced32b4ffe0e1a2d8020696f37400617a = DateTime.MinValue;

        public CacheCounters(IsolatedFileCache owner) {
            this.owner = owner;
        }

        /// <summary>
        /// True when the clock now reads earlier than the last save, as after it was set back.
        /// </summary>
        public bool c5b9c99f77f42b87b97935fd78167b72e {
            get { return DateTime.Now < ced32b4ffe0e1a2d8020696f37400617a; }
        }

        public void Read(byte[] data) {
            if (ArrayUtil.c352aa377b2bb1402ecb10043063d52f1(data)) {
                return;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data))) {
                Used = reader.ReadInt32();
                Reserved = reader.ReadInt32();
                Minimum = reader.ReadInt32();
                Allocated = reader.ReadInt32();
                ced32b4ffe0e1a2d8020696f37400617a = new DateTime(reader.ReadInt64());
            }
        }

        public void Save() {
            ced32b4ffe0e1a2d8020696f37400617a = DateTime.Now;
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream)) {
                writer.Write(Used);
                writer.Write(Reserved);
                writer.Write(Minimum);
                writer.Write(Allocated);
                writer.Write(ced32b4ffe0e1a2d8020696f37400617a.Ticks);
            }
            owner.WritePageBytes(stream.ToArray());
            owner.OnChanged(new ChangedEventArgs());
        }
    }
}
