/*
 * Contract for issuing access tokens from a user and a claim list, and for creating, storing,
 * resolving and removing refresh tokens linked to user ids.
 */
using Infrastructure.SecurityManager.AspNetIdentity;
using System.Collections.Generic;
using System.Security.Claims;

namespace Infrastructure.SecurityManager.Tokens
{
    public interface ITokenService
    {
        string GenerateToken(ApplicationUser user, List<Claim> userClaims);
        string GenerateRefreshToken();
        void SaveRefreshToken(string refreshToken, string userId);
        string GetUserIdFromRefreshToken(string refreshToken);
        void RemoveRefreshToken(string refreshToken);
    }
}
