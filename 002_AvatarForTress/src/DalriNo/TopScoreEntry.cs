using System.IO;

namespace DalriNo
{
    /// <summary>
    /// One line of a score table: the gamertag, its score and the match figures shown beside it.
    /// </summary>
    public class TopScoreEntry
    {
        public string Gamertag { get; private set; }
        public int Score { get; private set; }
        public int Muertes { get; private set; }
        public int Abatidos { get; private set; }
        public int Prestigio { get; private set; }
        public int Rango { get; private set; }

        /// <summary>The 1-based place the entry had when a page was last filled with it.</summary>
        public int RankAtLastPageFill { get; internal set; }

        public TopScoreEntry(string gamertag, int score, int muertes, int abatidos, int prestigio, int rango)
        {
            Gamertag = gamertag;
            Score = score;
            Muertes = muertes;
            Abatidos = abatidos;
            Prestigio = prestigio;
            Rango = rango;
        }

        internal TopScoreEntry(BinaryReader reader)
            : this(reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
        {
        }

        internal void save(BinaryWriter writer)
        {
            writer.Write(Gamertag);
            writer.Write(Score);
            writer.Write(Muertes);
            writer.Write(Abatidos);
            writer.Write(Prestigio);
            writer.Write(Rango);
        }
    }
}
