/*
 * Contract for publishing an RSA public key as PEM and decrypting Base64-encoded passwords.
 */
namespace Infrastructure.SecurityManager.AspNetIdentity
{
    public interface IRsaKeyService
    {
        string GetPublicKeyPem();
        string DecryptPassword(string encryptedBase64);
    }
}
