/*
 * Contract for hashing passwords, checking them against stored hashes, and recognising
 * BCrypt-format stored values.
 */
namespace Infrastructure.SecurityManager.AspNetIdentity
{
    public interface IPasswordHasher
    {
        string HashPassword(string plainPassword);
        bool VerifyPassword(string plainPassword, string storedHash);
        bool IsBCryptHash(string storedValue);
    }
}
