namespace Domain.Entities
{
    /// <summary>
    /// A row of the legacy users table that sign-in, the user list and the device calls read.
    /// </summary>
    public class Users
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public string? Password { get; set; }
        public bool Active { get; set; }
        public int? UserGroupID { get; set; }
        public string? FullName { get; set; }
        public string? Avatar { get; set; }
        public string? CompanyName { get; set; }
    }

    /// <summary>
    /// The user's group, as the group resolver reads it.
    /// </summary>
    public class AppUser
    {
        public int ID { get; set; }
        public int? UserGroupID { get; set; }
    }

    /// <summary>
    /// A paired device: its serial, its secret and the user signed in on it.
    /// </summary>
    public class Tablet
    {
        public int Id { get; set; }
        public string SerialNumber { get; set; }
        public string? SerialSecret { get; set; }
        public bool? IsExpire { get; set; }
        public int? UserId { get; set; }
    }
}
