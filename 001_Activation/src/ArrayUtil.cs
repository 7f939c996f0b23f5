using System;
using System.Security.Cryptography;
using System.Text;

namespace Activation {

    internal static class ArrayUtil {

        /// <summary>
        /// A hash of the text in GUID form with braces, the same for the same text.
        /// </summary>
        public static string GetHashString(string text) {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToString("B");
        }

        /// <summary>
        /// True for a null or empty array.
        /// </summary>
        public static bool c352aa377b2bb1402ecb10043063d52f1(byte[] bytes) {
            return bytes == null || bytes.Length == 0;
        }
    }
}
