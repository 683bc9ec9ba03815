/*
 * Results of ISecurityService calls: the sign-in answer with tokens, group, roles and menu, token
 * refresh, role and user lists, user create, update and delete, the caller's profile, and device
 * pairing status.
 */
using System.Collections.Generic;
using Infrastructure.SecurityManager.NavigationMenu;

namespace Application.Common.Models
{
    public class LoginResultDto
    {
        public string UserId { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string FirstName { get; set; }
        public string Avatar { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// A plain int here, while GetUserListResultDto.UserGroupId is nullable, so a user without
        /// a group must get some value before it fits this result.
        /// </summary>
        public int UserGroupId { get; set; }
        /// <summary>
        /// Holds NavigationTreeNode trees, the type NavigationTreeStructure builds its menu from.
        /// </summary>
        public List<NavigationTreeNode> MenuNavigation { get; set; }
        public List<string> Roles { get; set; }
    }

    public class RefreshTokenResultDto
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }

    public class GetRoleListResultDto
    {
        /// <summary>
        /// Ids are strings here, as on an IdentityUser, while other services take numeric user ids.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class GetUserNameListResultDto
    {
        public string Id { get; set; }
        public string UserName { get; set; }
    }

    public class GetUserListResultDto
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string? FullName { get; set; }
        public bool Active { get; set; }
        public int? UserGroupId { get; set; }
    }

    public class CreateUserResultDto
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string? FullName { get; set; }
    }

    public class UpdateUserResultDto
    {
        public string Id { get; set; }
        public string? FullName { get; set; }
        public bool Active { get; set; }
    }

    public class DeleteUserResultDto
    {
        public string Id { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// GetMyProfileListAsync returns a list of these even though it takes a single user id.
    /// </summary>
    public class GetMyProfileListResultDto
    {
        public string? FullName { get; set; }
        public string UserName { get; set; }
        public string? Avatar { get; set; }
        public string? CompanyName { get; set; }
    }

    public class DeviceStatusResultDto
    {
        public bool Paired { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// SerialSecret may be null, while SerialNumber is declared non-nullable.
        /// </summary>
        public string? SerialSecret { get; set; }
    }

    public class PairDeviceResultDto
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class DeviceUserResultDto
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
    }
}
