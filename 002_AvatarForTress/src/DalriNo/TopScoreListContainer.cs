using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace DalriNo
{
    /// <summary>
    /// A set of score tables, each kept ranked by score (highest first) and cut to its maximum
    /// size. The tables are saved to and read back from the game's save file.
    /// </summary>
    public class TopScoreListContainer
    {
        List<TopScoreEntry>[] lists;
        int maxEntries;

        public TopScoreListContainer(int listCount, int maxEntries)
        {
            this.maxEntries = maxEntries;
            this.lists = new List<TopScoreEntry>[listCount];
            for (int i = 0; i < listCount; i++)
                this.lists[i] = new List<TopScoreEntry>();
        }

        /// <summary>Reads back what save wrote.</summary>
        public TopScoreListContainer(BinaryReader reader)
            : this(reader.ReadInt32(), reader.ReadInt32())
        {
            foreach (List<TopScoreEntry> list in lists)
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    list.Add(new TopScoreEntry(reader));
            }
        }

        public void save(BinaryWriter writer)
        {
            writer.Write(lists.Length);
            writer.Write(maxEntries);
            foreach (List<TopScoreEntry> list in lists)
            {
                writer.Write(list.Count);
                foreach (TopScoreEntry entry in list)
                    entry.save(writer);
            }
        }

        /// <summary>
        /// Puts the entry after every entry with a score at least as high; an entry that falls
        /// past the table's size is dropped.
        /// </summary>
        public void addEntry(int listIndex, TopScoreEntry entry, SignedInGamer gamer)
        {
            List<TopScoreEntry> list = lists[listIndex];
            int place = 0;
            while (place < list.Count && list[place].Score >= entry.Score)
                place++;

            list.Insert(place, entry);
            if (list.Count > maxEntries)
                list.RemoveAt(maxEntries);
        }

        public int getFullListSize(int listIndex)
        {
            return lists[listIndex].Count;
        }

        /// <summary>
        /// Copies page number pageIndex (pages as long as the buffer) into the buffer from index
        /// 0, with null after the last entry, and records each entry's rank.
        /// </summary>
        public void fillPageFromFullList(int listIndex, int pageIndex, TopScoreEntry[] page)
        {
            List<TopScoreEntry> list = lists[listIndex];
            for (int i = 0; i < page.Length; i++)
            {
                int rank = pageIndex * page.Length + i;
                page[i] = rank < list.Count ? list[rank] : null;
                if (page[i] != null)
                    page[i].RankAtLastPageFill = rank + 1;
            }
        }

        public bool containsEntryForGamertag(int listIndex, string gamertag)
        {
            return lists[listIndex].Exists(e => e.Gamertag == gamertag);
        }

        public void RemoveEntry(int listIndex, string gamertag)
        {
            lists[listIndex].RemoveAll(e => e.Gamertag == gamertag);
        }
    }
}
