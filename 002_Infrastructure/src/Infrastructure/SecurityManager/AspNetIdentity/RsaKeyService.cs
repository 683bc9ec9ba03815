using System;
using System.Security.Cryptography;
using System.Text;

namespace Infrastructure.SecurityManager.AspNetIdentity
{
    /// <summary>
    /// One RSA key for the life of the process: the browser encrypts the password with its public
    /// key (RSA-OAEP with SHA-256, as WebCrypto does) and only this process can read it.
    /// </summary>
    public class RsaKeyService : IRsaKeyService
    {
        private readonly RSA _rsa = RSA.Create(2048);

        public string GetPublicKeyPem() => _rsa.ExportSubjectPublicKeyInfoPem();

        public string DecryptPassword(string encryptedBase64) =>
            Encoding.UTF8.GetString(_rsa.Decrypt(Convert.FromBase64String(encryptedBase64), RSAEncryptionPadding.OaepSHA256));
    }

    public class PasswordHasher : IPasswordHasher
    {
        public string HashPassword(string plainPassword) => BCrypt.Net.BCrypt.HashPassword(plainPassword);

        public bool VerifyPassword(string plainPassword, string storedHash) => BCrypt.Net.BCrypt.Verify(plainPassword, storedHash);

        public bool IsBCryptHash(string storedValue) =>
            storedValue != null && (storedValue.StartsWith("$2a$") || storedValue.StartsWith("$2b$") || storedValue.StartsWith("$2y$"));
    }
}
