/*
 * Both methods use the AES instance's default PKCS7 padding. The key must be 16, 24 or 32 bytes,
 * or setting it throws. Output of Encrypt is the 16-byte IV plus the padded cipher: a 5-byte input
 * gives 16 + 16 = 32 bytes.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Daldevel.Utils
{
    /// <summary>
    /// AES-CBC with a random 16-byte IV written before the cipher text.
    /// </summary>
    public static class EncryptionUtils
    {
        public static byte[] AesWithIVDecrypt(byte[] data, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;

                // The first 16 bytes are the IV and the rest the cipher text; input shorter than
                // 16 bytes makes AsSpan throw.
                return aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
            }
        }

        public static byte[] AesWithIVEncrypt(byte[] data, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;

                // The same instance IV is used for encryption and written in front, which Decrypt
                // relies on.
                return aes.IV.Concat(aes.EncryptCbc(data, aes.IV)).ToArray();
            }
        }
    }
}
