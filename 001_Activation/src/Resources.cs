using System.Globalization;

namespace Activation {

    /// <summary>
    /// The library's strings are hidden behind numbers and are not part of this source. Each
    /// number stands for its own text, so messages and file names stay the same from run to run.
    /// </summary>
    internal static class Resources {

        public static string GetString(int id) {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
