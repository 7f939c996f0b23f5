namespace Activation {

    internal static class ByteScrambler {

        /// <summary>
        /// Returns a copy of the bytes each mixed with a stream drawn from the key, so the same
        /// key scrambles the same bytes the same way and scrambling twice gives them back.
        /// </summary>
        public static byte[] ce5f0615654bd80e731ced18842900ade(byte[] bytes, uint key) {
            byte[] result = new byte[bytes.Length];
            uint state = key;
            for (int i = 0; i < bytes.Length; i++) {
                state = state * 1103515245u + 12345u;
                result[i] = (byte)(bytes[i] ^ (state >> 16));
            }
            return result;
        }
    }
}
