using System;
using System.Security.Cryptography;
using System.Text;

namespace Infrastructure.SecurityManager.AspNetIdentity
{
    /// <summary>
    /// Reversible, deterministic encryption of short strings (user ids, legacy stored passwords).
    /// EncryptString gives base64 and is undone by DecryptString; EncryptString2 is the second,
    /// older form (another key, hexadecimal), which is only ever compared.
    /// </summary>
    public static class Security
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("Valbero.WINTAP.Security"));
        private static readonly byte[] Key2 = SHA256.HashData(Encoding.UTF8.GetBytes("Valbero.WINTAP.Security2"));

        public static string EncryptString(string plainText) =>
            Convert.ToBase64String(Cipher(Key).EncryptCbc(Encoding.UTF8.GetBytes(plainText), Key.AsSpan(0, 16)));

        public static string EncryptString2(string plainText) =>
            Convert.ToHexString(Cipher(Key2).EncryptCbc(Encoding.UTF8.GetBytes(plainText), Key2.AsSpan(0, 16)));

        public static string DecryptString(string cipherText) =>
            Encoding.UTF8.GetString(Cipher(Key).DecryptCbc(Convert.FromBase64String(cipherText), Key.AsSpan(0, 16)));

        private static Aes Cipher(byte[] key)
        {
            var aes = Aes.Create();
            aes.Key = key;
            return aes;
        }
    }
}
