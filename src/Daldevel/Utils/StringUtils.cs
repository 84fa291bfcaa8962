/*
 * Hex conversion through Convert: bytes 0x0A, 0xFF give "0AFF" in upper case, and the reverse
 * accepts either case.
 */
using System;

namespace Daldevel.Utils
{
    public static class StringUtils
    {
        public static string ByteArrayToHexString(byte[] data)
        {
            return Convert.ToHexString(data);
        }

        public static byte[] HexStringToByteArray(string hex)
        {
            // An odd length or a non-hex character makes FromHexString throw FormatException.
            return Convert.FromHexString(hex);
        }
    }
}
