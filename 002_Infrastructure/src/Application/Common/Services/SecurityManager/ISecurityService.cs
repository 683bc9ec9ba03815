/*
 * Contract for sign-in and user administration. It covers password login, token refresh and
 * session restore, the caller's profile and avatar, role, user and permission lists, and user
 * create, update and delete. It also covers tablet pairing with silent login by tablet id and
 * secret. User ids are strings here except where a numeric userId or userGroupId is taken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Application.Common.Models;
using Application.Common.Models.Security;

namespace Application.Common.Services.SecurityManager
{
    public interface ISecurityService
    {
        Task<LoginResultDto> LoginAsync(string userName, string password, CancellationToken cancellationToken = default);
        Task<RefreshTokenResultDto> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken);
        Task<List<GetMyProfileListResultDto>> GetMyProfileListAsync(string userId, CancellationToken cancellationToken = default);
        Task UpdateMyProfileAsync(string userId, string firstName, string lastName, string companyName, CancellationToken cancellationToken);
        Task<List<GetRoleListResultDto>> GetRoleListAsync(CancellationToken cancellationToken);
        Task<List<GetUserListResultDto>> GetUserListAsync(CancellationToken cancellationToken);
        Task<List<GetUserNameListResultDto>> GetUserNameListAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Flags default to confirmed, not blocked and not deleted, and createdById to an empty
        /// string, so a short call asks for an active, confirmed user.
        /// </summary>
        Task<CreateUserResultDto> CreateUserAsync(
            string email, string phoneNumber, string password, string confirmPassword,
            string firstName, string lastName,
            bool emailConfirmed = true, bool phoneNumberConfirmed = true,
            bool isBlocked = false, bool isDeleted = false,
            string createdById = "", CancellationToken cancellationToken = default);
        /// <summary>
        /// These defaults are passed whenever a flag is omitted, whatever the user's current state,
        /// so an edit that leaves them out sends confirmed, not blocked and not deleted.
        /// </summary>
        Task<UpdateUserResultDto> UpdateUserAsync(
            string userId, string firstName, string lastName,
            bool emailConfirmed = true, bool PhoneNumberConfirmed = true,
            bool isBlocked = false, bool isDeleted = false,
            string updatedById = "", CancellationToken cancellationToken = default);
        Task<DeleteUserResultDto> DeleteUserAsync(string userId, string deletedById = "", CancellationToken cancellationToken = default);
        Task ChangeAvatarAsync(string userId, string avatar, CancellationToken cancellationToken);
        string GetPublicKey();
        Task<List<UserPermissionItemDto>> GetUserPermissionsAsync(int userGroupId, CancellationToken cancellationToken = default);
        Task<bool> CheckDeviceValidAsync(string tabletId, string tabletSecret, CancellationToken cancellationToken);
        /// <summary>
        /// Both cookie values are nullable, so the contract allows a call without them.
        /// </summary>
        Task<DeviceStatusResultDto> GetDeviceStatusAsync(string? cookieSerialNumber, string? cookieSerialSecret, CancellationToken cancellationToken);
        Task<PairDeviceResultDto> PairDeviceAsync(string serialNumber, int userId, CancellationToken cancellationToken);
        Task<DeviceUserResultDto?> GetDeviceUserAsync(string tabletId, CancellationToken cancellationToken);
        Task<LoginResultDto> SilentLoginAsync(string tabletId, string tabletSecret, CancellationToken cancellationToken);
        Task SetDeviceUserAsync(string tabletId, int userId, CancellationToken cancellationToken);
        Task ClearDeviceUserAsync(string tabletId, CancellationToken cancellationToken);
        /// <summary>
        /// Takes a refresh token and answers with a full LoginResultDto, whereas RefreshTokenAsync
        /// answers with the two tokens only.
        /// </summary>
        Task<LoginResultDto> RestoreSessionAsync(string refreshToken, CancellationToken cancellationToken);
    }
}
