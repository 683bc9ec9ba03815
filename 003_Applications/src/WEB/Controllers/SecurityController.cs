/*
 * Request records bind the JSON bodies, and SecurityController forwards them to ISecurityService.
 * Sign-in, refresh, restore, user creation and silent login run through Refuse, which turns any
 * exception into 401 or 400 with its message. The other actions let exceptions reach the global
 * handler in Program.cs. DeviceStatus is the only action here that writes the device cookies; the
 * check, silent-login and device-user actions only read them.
 */
using Application.Common.Models;
using Application.Common.Models.Security;
using Application.Common.Services.SecurityManager;
using Infrastructure.SecurityManager.AspNetIdentity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Valbero.WINTAP.Web.Controllers;

public record LoginRequest(string UserName, string Password);
public record RefreshTokenRequest(string RefreshToken);
/// <summary>
/// PhoneNumber may be left out; CreateUser passes an empty string in its place. IsBlocked is false
/// when it is not sent.
/// </summary>
public record CreateUserRequest(string Email, string? PhoneNumber, string Password, string ConfirmPassword,
    string FirstName, string LastName, bool IsBlocked = false);
/// <summary>
/// UserId is in the encrypted form the user list hands out; it is decrypted before the service sees
/// it.
/// </summary>
public record UpdateUserRequest(string UserId, string FirstName, string LastName, bool IsBlocked = false, bool IsDeleted = false);
public record ChangeAvatarRequest(string UserId, string Avatar);
public record UpdateProfileRequest(string FirstName, string LastName, string CompanyName);
public record PairDeviceRequest(string SerialNumber);

/// <summary>
/// Sign-in, users and profiles, and paired devices. The user ids the lists hand out are encrypted;
/// the device calls keep the device in the TabletId and TabletSecret cookies.
/// </summary>
public class SecurityController(ISecurityService service) : ApiControllerBase
{
    /// <summary>
    /// These names are used both when reading and when writing cookies, so the reads below find
    /// exactly what DeviceStatus sets.
    /// </summary>
    private const string TabletIdCookie = "TabletId", TabletSecretCookie = "TabletSecret";

    /// <summary>
    /// Null when the request has no such cookie. Most callers replace null with an empty string,
    /// but DeviceStatus passes null on.
    /// </summary>
    private string? TabletId => Request.Cookies[TabletIdCookie];
    private string? TabletSecret => Request.Cookies[TabletSecretCookie];

    /// <summary>
    /// Anonymous, so it can be fetched before signing in.
    /// </summary>
    [AllowAnonymous, HttpGet("public-key")]
    public string PublicKey() => service.GetPublicKey();

    [AllowAnonymous, HttpGet("user-names")]
    public Task<List<GetUserNameListResultDto>> UserNames(CancellationToken ct) => service.GetUserNameListAsync(ct);

    /// <summary>
    /// Any exception from LoginAsync, whatever its cause, becomes 401 with the exception's message
    /// rather than a 500 from the global handler.
    /// </summary>
    [AllowAnonymous, HttpPost("login")]
    public Task<IActionResult> Login(LoginRequest request, CancellationToken ct) =>
        Refuse(StatusCodes.Status401Unauthorized, async () => Ok(await service.LoginAsync(request.UserName, request.Password, ct)));

    [AllowAnonymous, HttpPost("refresh")]
    public Task<IActionResult> Refresh(RefreshTokenRequest request, CancellationToken ct) =>
        Refuse(StatusCodes.Status401Unauthorized, async () => Ok(await service.RefreshTokenAsync(request.RefreshToken, ct)));

    /// <summary>
    /// Takes the same body as Refresh (a refresh token) but calls RestoreSessionAsync.
    /// </summary>
    [AllowAnonymous, HttpPost("restore")]
    public Task<IActionResult> Restore(RefreshTokenRequest request, CancellationToken ct) =>
        Refuse(StatusCodes.Status401Unauthorized, async () => Ok(await service.RestoreSessionAsync(request.RefreshToken, ct)));

    [HttpGet("roles")]
    public Task<List<GetRoleListResultDto>> Roles(CancellationToken ct) => service.GetRoleListAsync(ct);

    [HttpGet("permissions/{userGroupId:int}")]
    public Task<List<UserPermissionItemDto>> Permissions(int userGroupId, CancellationToken ct) =>
        service.GetUserPermissionsAsync(userGroupId, ct);

    [HttpGet("users")]
    public Task<List<GetUserListResultDto>> Users(CancellationToken ct) => service.GetUserListAsync(ct);

    /// <summary>
    /// A refusal here answers 400, not 401. createdById is the caller's id as a string.
    /// </summary>
    [HttpPost("users")]
    public Task<IActionResult> CreateUser(CreateUserRequest r, CancellationToken ct) =>
        Refuse(StatusCodes.Status400BadRequest, async () => Ok(await service.CreateUserAsync(r.Email, r.PhoneNumber ?? "", r.Password,
            r.ConfirmPassword, r.FirstName, r.LastName, isBlocked: r.IsBlocked, createdById: CurrentUserId.ToString(), cancellationToken: ct)));

    /// <summary>
    /// Not wrapped in Refuse, so an exception from decrypting or from the service goes to the
    /// global handler. That handler answers 400 only for a ValidationException and 500 otherwise.
    /// </summary>
    [HttpPut("users")]
    public Task<UpdateUserResultDto> UpdateUser(UpdateUserRequest r, CancellationToken ct) =>
        service.UpdateUserAsync(Security.DecryptString(r.UserId), r.FirstName, r.LastName, isBlocked: r.IsBlocked,
            isDeleted: r.IsDeleted, updatedById: CurrentUserId.ToString(), cancellationToken: ct);

    /// <summary>
    /// userId is read from the query string, still encrypted, as in DELETE users?userId=....
    /// </summary>
    [HttpDelete("users")]
    public Task<DeleteUserResultDto> DeleteUser([FromQuery] string userId, CancellationToken ct) =>
        service.DeleteUserAsync(Security.DecryptString(userId), CurrentUserId.ToString(), ct);

    /// <summary>
    /// Returns a bare Task, so success is an empty response.
    /// </summary>
    [HttpPut("users/avatar")]
    public Task ChangeAvatar(ChangeAvatarRequest r, CancellationToken ct) =>
        service.ChangeAvatarAsync(Security.DecryptString(r.UserId), r.Avatar, ct);

    [HttpGet("profile")]
    public Task<List<GetMyProfileListResultDto>> Profile(CancellationToken ct) =>
        service.GetMyProfileListAsync(CurrentUserId.ToString(), ct);

    [HttpPut("profile")]
    public Task UpdateProfile(UpdateProfileRequest r, CancellationToken ct) =>
        service.UpdateMyProfileAsync(CurrentUserId.ToString(), r.FirstName, r.LastName, r.CompanyName, ct);

    /// <summary>
    /// Anonymous, so a device that has not signed in can learn its status and get its cookies.
    /// </summary>
    [AllowAnonymous, HttpGet("device-status")]
    public async Task<DeviceStatusResultDto> DeviceStatus(CancellationToken ct)
    {
        var status = await service.GetDeviceStatusAsync(TabletId, TabletSecret, ct);
        // The serial number is always written back, so the TabletId cookie exists after the first
        // call. With default options these cookies carry no expiry.
        Response.Cookies.Append(TabletIdCookie, status.SerialNumber);
        // A null secret removes any stored TabletSecret. After that, the check and silent login
        // send an empty string for it.
        if (status.SerialSecret is null)
            Response.Cookies.Delete(TabletSecretCookie);
        else
            Response.Cookies.Append(TabletSecretCookie, status.SerialSecret);
        return status;
    }

    /// <summary>
    /// Needs a signed-in user; the caller's id is passed along with the serial number.
    /// </summary>
    [HttpPost("pair")]
    public Task<PairDeviceResultDto> Pair(PairDeviceRequest r, CancellationToken ct) => service.PairDeviceAsync(r.SerialNumber, CurrentUserId, ct);

    /// <summary>
    /// Missing cookies are sent as empty strings, not null.
    /// </summary>
    [AllowAnonymous, HttpGet("check-device")]
    public Task<bool> CheckDevice(CancellationToken ct) => service.CheckDeviceValidAsync(TabletId ?? "", TabletSecret ?? "", ct);

    /// <summary>
    /// A null device user answers 404.
    /// </summary>
    [HttpGet("device-user")]
    public async Task<IActionResult> DeviceUser(CancellationToken ct) =>
        await service.GetDeviceUserAsync(TabletId ?? "", ct) is { } user ? Ok(user) : NotFound();

    [HttpPost("device-user")]
    public Task SetDeviceUser(CancellationToken ct) => service.SetDeviceUserAsync(TabletId ?? "", CurrentUserId, ct);

    [HttpDelete("device-user")]
    public Task ClearDeviceUser(CancellationToken ct) => service.ClearDeviceUserAsync(TabletId ?? "", ct);

    /// <summary>
    /// Reads no body; it depends only on the two device cookies.
    /// </summary>
    [AllowAnonymous, HttpPost("silent-login")]
    public Task<IActionResult> SilentLogin(CancellationToken ct) =>
        Refuse(StatusCodes.Status401Unauthorized, async () => Ok(await service.SilentLoginAsync(TabletId ?? "", TabletSecret ?? "", ct)));

    /// <summary>
    /// The sign-in and user calls throw when they refuse; that answers the given status with the reason.
    /// </summary>
    private async Task<IActionResult> Refuse(int statusCode, Func<Task<IActionResult>> call)
    {
        // Every exception type is caught, including an OperationCanceledException from ct, so a
        // cancelled request also answers the given status.
        try
        {
            // The await must stay inside the try. If the task were returned without awaiting, a
            // failure would surface outside this catch.
            return await call();
        }
        catch (Exception e)
        {
            return StatusCode(statusCode, new { message = e.Message });
        }
    }
}
