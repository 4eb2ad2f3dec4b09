/*
 * Converts between byte arrays and uppercase hex strings that have no separators.
 */
using System;

namespace GalviDex.Base
{
    public static class Hashing
    {
        public static string ToHexString(byte[] bytes)
        {
            // BitConverter gives "0A-FF"; removing the hyphens gives "0AFF".
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        public static byte[] ToByteArray(string hex)
        {
            // Each byte takes two characters, so an odd trailing character is ignored.
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }
    }
}
