namespace Infrastructure.SecurityManager.AspNetIdentity
{
    /// <summary>
    /// The JWT settings (section "IdentitySettings" of the configuration).
    /// </summary>
    public class IdentitySettings
    {
        public string Key { get; set; }
        public string Issuer { get; set; }
        public string Audience { get; set; }
        public int ExpireInMinute { get; set; } = 60;
        public int RefreshTokenExpireInDays { get; set; } = 7;
    }
}
