/*
 * Keeps the record's named string values in a dictionary and turns them into bytes and back. The
 * layout is a count, then for each entry its key, a presence flag, and the value only when
 * present. Save hands the bytes to the owner's WriteBytes and raises Changed; Read rebuilds the
 * dictionary from such bytes.
 */
using System.Collections.Generic;
using System.IO;

namespace Activation {

    /// <summary>
    /// The record's named values, kept in the cache's main bytes.
    /// </summary>
    internal class CacheIntegrity {

        private readonly IsolatedFileCache owner;

        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public CacheIntegrity(IsolatedFileCache owner) {
            this.owner = owner;
        }

        // The count comes first, so bytes left behind by a longer earlier save are not read.
        public void Read(byte[] data) {
            // Clearing first means keys missing from the new data don't survive an earlier read;
            // null or empty data leaves the dictionary empty.
            Values.Clear();
            if (ArrayUtil.c352aa377b2bb1402ecb10043063d52f1(data)) {
                return;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data))) {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++) {
                    string key = reader.ReadString();
                    // The flag keeps null apart from an empty string: false reads back as null,
                    // true reads the string that follows.
                    Values[key] = reader.ReadBoolean() ? reader.ReadString() : null;
                }
            }
        }

        public void Save() {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream)) {
                writer.Write(Values.Count);
                foreach (KeyValuePair<string, string> pair in Values) {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value != null);
                    if (pair.Value != null) {
                        writer.Write(pair.Value);
                    }
                }
            }
            owner.WriteBytes(stream.ToArray());
            owner.OnChanged(new ChangedEventArgs());
        }
    }
}
