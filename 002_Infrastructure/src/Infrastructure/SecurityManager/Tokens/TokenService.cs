/*
 * Creates signed access tokens holding the user's id and name plus any given claims. It also
 * creates random refresh tokens that map back to a user id until they expire or are removed.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Infrastructure.SecurityManager.AspNetIdentity;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Infrastructure.SecurityManager.Tokens
{
    /// <summary>
    /// Signs access tokens (HMAC-SHA256) with the IdentitySettings key; keeps refresh tokens in the
    /// memory cache with their user id for RefreshTokenExpireInDays.
    /// </summary>
    public class TokenService : ITokenService
    {
        private readonly IdentitySettings _settings;
        private readonly IMemoryCache _cache;

        public TokenService(IOptions<IdentitySettings> settings, IMemoryCache cache)
        {
            _settings = settings.Value;
            _cache = cache;
        }

        /// <summary>
        /// The id and name claims come first, then userClaims; a null UserName becomes an empty
        /// name, and expiry is counted from UTC now.
        /// </summary>
        public string GenerateToken(ApplicationUser user, List<Claim> userClaims)
        {
            var claims = new List<Claim>
            {
                new(ClaimTypes.NameIdentifier, user.Id),
                new(ClaimTypes.Name, user.UserName ?? "")
            };
            claims.AddRange(userClaims);
            return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(claims),
                Issuer = _settings.Issuer,
                Audience = _settings.Audience,
                Expires = DateTime.UtcNow.AddMinutes(_settings.ExpireInMinute),
                SigningCredentials = new SigningCredentials(SigningKey(_settings), SecurityAlgorithms.HmacSha256)
            });
        }

        /// <summary>
        /// Checking a token needs the same key, the UTF-8 bytes of Key.
        /// </summary>
        public static SymmetricSecurityKey SigningKey(IdentitySettings settings) =>
            new(Encoding.UTF8.GetBytes(settings.Key));

        /// <summary>
        /// 48 random bytes encode to 64 Base64 characters with no padding.
        /// </summary>
        public string GenerateRefreshToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(48));

        /// <summary>
        /// Expiry is absolute, counted from now; saving the same token again replaces its user id
        /// and restarts the clock.
        /// </summary>
        public void SaveRefreshToken(string refreshToken, string userId) =>
            _cache.Set(CacheKey(refreshToken), userId, TimeSpan.FromDays(_settings.RefreshTokenExpireInDays));

        /// <summary>
        /// Returns null when the entry is missing, expired or removed.
        /// </summary>
        public string GetUserIdFromRefreshToken(string refreshToken) =>
            _cache.TryGetValue(CacheKey(refreshToken), out string userId) ? userId : null;

        public void RemoveRefreshToken(string refreshToken) => _cache.Remove(CacheKey(refreshToken));

        /// <summary>
        /// The prefix keeps these entries apart from other keys in the same cache.
        /// </summary>
        private static string CacheKey(string refreshToken) => "refresh_token_" + refreshToken;
    }
}
