/*
 * Handles sign-in, token refresh, user and profile maintenance, group permissions and tablet
 * pairing, all over the shared DataContext. LoginAsync, SilentLoginAsync and RestoreSessionAsync
 * all end in BuildLoginResultAsync, which issues the access token and stores a new refresh token.
 * Devices move through states kept in the Tablets table: GetDeviceStatusAsync offers a serial,
 * PairDeviceAsync binds it to a user, and the next status call issues the device secret.
 * CheckDeviceValidAsync and SilentLoginAsync then require that secret. User ids leave this class
 * encrypted with Security.EncryptString, while methods taking a userId string compare it with
 * ID.ToString() and so expect the plain number.
 */
using Application.Common.Models.Security;
using Application.Common.Services.EmailManager;
using Application.Common.Services.SecurityManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

using Domain.Entities;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Infrastructure.SecurityManager.AspNetIdentity;
using Infrastructure.SecurityManager.NavigationMenu;
using Infrastructure.SecurityManager.Tokens;
using System.Security.Claims;

using Application.Common.Models;
using System.Linq;
namespace Application.Features.SecurityManager;

public class SecurityService : ISecurityService
{
    private readonly ITokenService _tokenService;
    private readonly DataContext _context;
    private readonly IdentitySettings _identitySettings;
    private readonly IEmailService _emailService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly RoleManager<IdentityRole> _roleManager;
    private readonly IConfiguration _configuration;
    private readonly IRsaKeyService _rsaKeyService;
    private readonly IPasswordHasher _passwordHasher;
    /// <summary>
    /// Holds device-validity results from CheckDeviceValidAsync for a short time, keyed by method
    /// name, serial and secret.
    /// </summary>
    private readonly IMemoryCache _cache;

    public SecurityService(
        UserManager<ApplicationUser> userManager,
        SignInManager<ApplicationUser> signInManager,
        ITokenService tokenService,
        DataContext context,
        IOptions<IdentitySettings> identitySettings,
        IEmailService emailService,
        IHttpContextAccessor httpContextAccessor,
        RoleManager<IdentityRole> roleManager, 
        IConfiguration configuration,
        IRsaKeyService rsaKeyService,
        IPasswordHasher passwordHasher,
        IMemoryCache cache)
    {     
        _tokenService = tokenService;
        _context = context;
        // The settings are read once here, so later changes to the bound options are not seen by
        // this instance.
        _identitySettings = identitySettings.Value;
        _emailService = emailService;
        _httpContextAccessor = httpContextAccessor;
        _roleManager = roleManager;
        _configuration = configuration;
        _rsaKeyService = rsaKeyService;
        _passwordHasher = passwordHasher;
        _cache = cache;
    }

    public async Task<LoginResultDto> LoginAsync(string userName, string password, CancellationToken cancellationToken = default)
    {
        // The userName argument carries an encrypted numeric user id rather than a name;
        // Convert.ToInt32 throws if the decrypted text is not a number, and that exception is not
        // turned into the generic login message.
        var id = Convert.ToInt32(Security.DecryptString(userName));
        string plainPassword;
        try
        {
            // The password arrives RSA-encrypted with the key whose public half GetPublicKey
            // returns.
            plainPassword = _rsaKeyService.DecryptPassword(password);
        }
        catch
        {
            // Any decryption failure gives the same message as an unknown user, so the caller
            // cannot tell which step failed.
            throw new Exception("Invalid login credentials.");
        }

        // The projection returns an untracked anonymous object, and a missing FullName falls back
        // to a fixed default name.
        var data = await _context.Users
            .Where(d => d.ID == id)
            .Select(d => new { d.ID, d.UserName, d.Password, d.Active, d.UserGroupID, FullName = d.FullName ?? "کاربر" })
            .FirstOrDefaultAsync(cancellationToken);
        if (data is null)
            throw new Exception("Invalid login credentials.");
        if (!data.Active)
            throw new Exception("User is blocked.");

        // A null stored password becomes empty, so the hash check and the comparisons below never
        // receive null.
        var storedHash = data.Password ?? "";
        bool passwordMatch;
        if (_passwordHasher.IsBCryptHash(storedHash))
        {
            passwordMatch = _passwordHasher.VerifyPassword(plainPassword, storedHash);
        }
        else
        {
            var encryptedInput  = Security.EncryptString(plainPassword);
            var encryptedInput2 = Security.EncryptString2(plainPassword);
            // A legacy value is accepted in three forms: either of the two Security encryptions of
            // the input, or the plain input itself.
            passwordMatch = storedHash == encryptedInput || storedHash == encryptedInput2 || storedHash == plainPassword;
            // A legacy value that matched is replaced by its BCrypt hash, so it is kept no longer in a readable form.
            if (passwordMatch)
            {
                // The row is loaded again as a tracked entity because the projection above cannot
                // be saved.
                var user = await _context.Users.SingleAsync(d => d.ID == data.ID, cancellationToken);
                user.Password = _passwordHasher.HashPassword(plainPassword);
                await _context.SaveChangesAsync(cancellationToken);
            }
        }

        if (!passwordMatch)
            throw new Exception("Invalid login credentials. NotSucceeded.");

        // A user with no group gets group 0 in the token claim and the result.
        var result = await BuildLoginResultAsync(data.ID, data.UserName, data.FullName, data.UserGroupID ?? 0);

        // When the request has a TabletId cookie, that device is bound to this user; without the
        // cookie, tabletId is null and SetDeviceUserAsync returns at once.
        var tabletId = _httpContextAccessor.HttpContext?.Request.Cookies.TryGetValue("TabletId", out var tid) == true ? tid : null;
        await SetDeviceUserAsync(tabletId, data.ID, cancellationToken);

        return result;
    }

    private async Task<LoginResultDto> BuildLoginResultAsync(
        int userId, string userName, string fullName, int userGroupId)
    {
        // This ApplicationUser is built in memory only, to give the token service an encrypted id
        // and the names; it is never saved.
        var user = new ApplicationUser
        {
            Id        = Security.EncryptString(userId.ToString()),
            Email     = userName,
            UserName  = userName,
            FirstName = fullName,
            LastName  = "",
        };

        var additionalClaims = new List<Claim> { new("UserGroupId", userGroupId.ToString()) };
        var accessToken  = _tokenService.GenerateToken(user, additionalClaims);
        var refreshToken = _tokenService.GenerateRefreshToken();
        // The refresh token is stored against the plain numeric id, which is what
        // RefreshTokenAsync and RestoreSessionAsync later match with ID.ToString().
        _tokenService.SaveRefreshToken(refreshToken, userId.ToString());

        return new LoginResultDto
        {
            UserId            = Security.EncryptString(userId.ToString()),
            Email             = userName,
            PhoneNumber       = "",
            FirstName         = fullName,
            Avatar            = "",
            AccessToken       = accessToken,
            RefreshToken      = refreshToken,
            UserGroupId       = userGroupId,
            MenuNavigation    = NavigationTreeStructure.GetCompleteMenuNavigationTreeNode(),
            Roles = new() { "Dashboards","Profiles","CodingList","LedgerDetail","InvoicePage",
                "Sales","InvoiceDocument","KalaInventory","ReceiptVoucher","OrdersListPage",
                "ProformaListPage","WaybillListPage","InvoiceListPage","ProductProfile","Invoicedocumentedit" }
        };
    }

    public async Task<RefreshTokenResultDto> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken)
    {
        // A null lookup result, meaning unknown or expired, becomes an exception.
        var userId = _tokenService.GetUserIdFromRefreshToken(refreshToken)
            ?? throw new Exception("Invalid or expired refresh token.");

        var data = await _context.Users
            .Where(d => d.ID.ToString() == userId)
            .Select(d => new { d.ID, d.UserName, d.FullName, d.Active })
            .FirstOrDefaultAsync(cancellationToken)
            ?? throw new Exception("User not found or blocked.");

        if (!data.Active) throw new Exception("User not found or blocked.");

        var user        = new ApplicationUser
        {
            Id        = Security.EncryptString(data.ID.ToString()),
            Email     = data.UserName,
            UserName  = data.UserName,
            FirstName = data.FullName ?? "",
            LastName  = ""
        };
        // The new access token gets no extra claims, so it carries no UserGroupId claim, unlike
        // tokens built by BuildLoginResultAsync.
        var newToken    = _tokenService.GenerateToken(user, new List<Claim>());
        var newRefresh  = _tokenService.GenerateRefreshToken();
        // The new refresh token is saved before the old one is removed, so a failure between the
        // two calls leaves the old token still usable.
        _tokenService.SaveRefreshToken(newRefresh, userId);
        _tokenService.RemoveRefreshToken(refreshToken);

        return new RefreshTokenResultDto { AccessToken = newToken, RefreshToken = newRefresh };
    }

    public async Task<List<GetMyProfileListResultDto>> GetMyProfileListAsync(
        string userId, CancellationToken cancellationToken = default)
    {
        // Returns an empty list, not an error, when no user has this id.
        return await _context.Users.Where(x => x.ID.ToString() == userId)
            .Select(x => new GetMyProfileListResultDto
            {
                FullName = x.FullName,
                UserName = x.UserName,
                Avatar = x.Avatar,
                CompanyName = x.CompanyName
            })
            .ToListAsync(cancellationToken);
    }

    public async Task UpdateMyProfileAsync(
        string userId, string firstName, string lastName,
        string companyName, CancellationToken cancellationToken)
    {
        var user = await _context.Users.Where(x => x.ID.ToString() == userId).SingleOrDefaultAsync(cancellationToken)
            ?? throw new Exception("Unable to load user with id: " + userId);
        // The two name parts are joined with a space and trimmed, so an empty last name leaves no
        // trailing space.
        user.FullName = $"{firstName} {lastName}".Trim();
        user.CompanyName = companyName;
        await _context.SaveChangesAsync();
    }

    public async Task<List<GetRoleListResultDto>> GetRoleListAsync(CancellationToken cancellationToken)
    {
        return await _roleManager.Roles
            .Select(x => new GetRoleListResultDto { Id = x.Id, Name = x.Name ?? string.Empty })
            .ToListAsync(cancellationToken);
    }

    public async Task<List<GetUserListResultDto>> GetUserListAsync(CancellationToken cancellationToken)
    {
        // Because this is the final projection, EF Core runs Security.EncryptString on the client
        // for each row it reads.
        return await _context.Users.Select(x => new GetUserListResultDto
        {
            Id = Security.EncryptString(x.ID.ToString()),
            UserName = x.UserName,
            FullName = x.FullName,
            Active = x.Active,
            UserGroupId = x.UserGroupID
        }).ToListAsync(cancellationToken);
    }

    public async Task<List<GetUserNameListResultDto>> GetUserNameListAsync(CancellationToken cancellationToken)
    {
        var query = _context.Users.Select(x => new GetUserNameListResultDto
        {
            Id = Security.EncryptString(x.ID.ToString() ),
            UserName = x.UserName
        });

        return await query.ToListAsync(cancellationToken);
    }

    public async Task<CreateUserResultDto> CreateUserAsync(
        string email, string phoneNumber, string password, string confirmPassword,
        string firstName, string lastName,
        bool emailConfirmed = true, bool phoneNumberConfirmed = true,
        bool isBlocked = false, bool isDeleted = false,
        string createdById = "", CancellationToken cancellationToken = default)
    {
        // The comparison is ordinal and case-sensitive.
        if (!password.Equals(confirmPassword))
            throw new Exception("Password and ConfirmPassword is different.");

        // Only the BCrypt hash is stored, and a blocked user is created inactive.
        var user = new Users
        {
            UserName = email,
            Password = _passwordHasher.HashPassword(password),
            FullName = $"{firstName} {lastName}".Trim(),
            Active = !isBlocked
        };
        _context.Users.Add(user);
        await _context.SaveChangesAsync(cancellationToken);

        // user.ID is read after SaveChangesAsync, which is where EF Core fills in a
        // store-generated key.
        return new CreateUserResultDto { Id = Security.EncryptString(user.ID.ToString()), UserName = user.UserName, FullName = user.FullName };
    }

    public async Task<UpdateUserResultDto> UpdateUserAsync(
        string userId, string firstName, string lastName,
        bool emailConfirmed = true, bool PhoneNumberConfirmed = true,
        bool isBlocked = false, bool isDeleted = false,
        string updatedById = "", CancellationToken cancellationToken = default)
    {
        var user = await _context.Users.Where(x => x.ID.ToString() == userId).SingleOrDefaultAsync(cancellationToken)
            ?? throw new Exception("Unable to load user with id: " + userId);

        user.FullName = $"{firstName} {lastName}".Trim();
        // Blocking and deleting both come down to one flag here: the row is kept and only marked
        // inactive.
        user.Active = !isBlocked && !isDeleted;
        await _context.SaveChangesAsync(cancellationToken);

        return new UpdateUserResultDto { Id = Security.EncryptString(user.ID.ToString()), FullName = user.FullName, Active = user.Active };
    }

    public async Task<DeleteUserResultDto> DeleteUserAsync(
        string userId, string deletedById = "", CancellationToken cancellationToken = default)
    {
        var user = await _context.Users.Where(x => x.ID.ToString() == userId).SingleOrDefaultAsync(cancellationToken)
            ?? throw new Exception("Unable to load user with id: " + userId);

        // This is a hard delete of the row.
        _context.Users.Remove(user);
        await _context.SaveChangesAsync(cancellationToken);

        return new DeleteUserResultDto { Id = Security.EncryptString(user.ID.ToString()), UserName = user.UserName };
    }

    public async Task ChangeAvatarAsync(string userId, string avatar, CancellationToken cancellationToken)
    {
        var user = await _context.Users.Where(x => x.ID.ToString() == userId).SingleOrDefaultAsync(cancellationToken)
            ?? throw new Exception("Unable to load user with id: " + userId);

        user.Avatar = avatar;
        await _context.SaveChangesAsync(cancellationToken);
    }

    public string GetPublicKey() => _rsaKeyService.GetPublicKeyPem();

    public async Task<List<UserPermissionItemDto>> GetUserPermissionsAsync(
        int userGroupId, CancellationToken cancellationToken = default)
    {
        var result = new List<UserPermissionItemDto>();
        // The EF Core connection is reused; it is opened only if it was closed, and only then
        // closed again in finally, so a connection the context already had open stays open.
        var connection = _context.Database.GetDbConnection();
        var shouldClose = connection.State != System.Data.ConnectionState.Open;
        if (shouldClose) await connection.OpenAsync(cancellationToken);
        try
        {
            using var command = connection.CreateCommand();
            // Reads the per-form rights of one user group, with the group id passed as a parameter
            // rather than joined into the text.
            command.CommandText = @"
            SELECT LatinName, FarsiName, ShowState, AddState, EditState, DeleteState,
                   ShowListState, PrintState, PrintListState, TakmiliPrintState
            FROM UserGroupFormView
            WHERE UserGroupID = @UserGroupID";

            var param = command.CreateParameter();
            param.ParameterName = "@UserGroupID"; param.Value = userGroupId;
            command.Parameters.Add(param);

            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                result.Add(new UserPermissionItemDto
                {
                    LatinName = reader["LatinName"] as string,
                    FarsiName = reader["FarsiName"] as string,
                    ShowState = Convert.ToBoolean(reader["ShowState"]),
                    AddState = Convert.ToBoolean(reader["AddState"]),
                    EditState = Convert.ToBoolean(reader["EditState"]),
                    DeleteState = Convert.ToBoolean(reader["DeleteState"]),
                    ShowListState = Convert.ToBoolean(reader["ShowListState"]),
                    PrintState = Convert.ToBoolean(reader["PrintState"]),
                    PrintListState = Convert.ToBoolean(reader["PrintListState"]),
                    TakmiliPrintState = Convert.ToBoolean(reader["TakmiliPrintState"])
                });
            }
        }
        finally
        {
            if (shouldClose) await connection.CloseAsync();
        }
        return result;
    }

    public async Task<bool> CheckDeviceValidAsync(string tabletId, string tabletSecret, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(tabletId)) return false;
        // The secret is part of the key, so each serial and secret pair is cached on its own.
        var cacheKey = (nameof(CheckDeviceValidAsync), tabletId, tabletSecret);
        if (_cache.TryGetValue(cacheKey, out bool cachedResult)) return cachedResult;
        
        var tablet = await _context.Tablets.AsNoTracking()
            .FirstOrDefaultAsync(t => t.SerialNumber == tabletId, cancellationToken);
        // A device is valid only if its row exists, is not expired, and its stored secret equals
        // the given one, with both secrets non-empty.
        var isValid = tablet != null && tablet.IsExpire != true
            && !string.IsNullOrEmpty(tablet.SerialSecret) && !string.IsNullOrEmpty(tabletSecret)
            && tablet.SerialSecret == tabletSecret;
            
        // Both true and false results are kept for ten seconds, so a pairing or expiry change can
        // take up to that long to show here.
        _cache.Set(cacheKey, isValid, TimeSpan.FromSeconds(10));
        return isValid;
    }

    public async Task<DeviceStatusResultDto> GetDeviceStatusAsync(
        string? cookieSerialNumber, string? cookieSerialSecret, CancellationToken cancellationToken)
    {
        // With no serial cookie, a fresh serial is offered; it is checked against existing rows
        // but not saved here.
        if (string.IsNullOrWhiteSpace(cookieSerialNumber))
        {
            var newSerial = await GenerateUniqueSerialNumberAsync(cancellationToken);
            return new DeviceStatusResultDto { Paired = false, SerialNumber = newSerial, SerialSecret = null };
        }

        var tablet = await _context.Tablets.FirstOrDefaultAsync(t => t.SerialNumber == cookieSerialNumber, cancellationToken);
        if (tablet is null)
        {
            var newSerial = await GenerateUniqueSerialNumberAsync(cancellationToken);
            return new DeviceStatusResultDto { Paired = false, SerialNumber = newSerial, SerialSecret = null };
        }

        // An expired row is left as it is and a new serial is offered in its place.
        if (tablet.IsExpire == true)
        {
            var newSerial = await GenerateUniqueSerialNumberAsync(cancellationToken);
            return new DeviceStatusResultDto { Paired = false, SerialNumber = newSerial, SerialSecret = null };
        }

        // A known serial with no user yet keeps its serial, so the device can wait for
        // PairDeviceAsync.
        if (tablet.UserId is null)
        {
            return new DeviceStatusResultDto { Paired = false, SerialNumber = tablet.SerialNumber, SerialSecret = null };
        }

        if (string.IsNullOrEmpty(tablet.SerialSecret))
        {
            // This is the only place a secret is created: a paired row with no secret gets one,
            // and the response carries it to the device.
            tablet.SerialSecret = GenerateSerialSecret();
            await _context.SaveChangesAsync(cancellationToken);
            return new DeviceStatusResultDto { Paired = true, SerialNumber = tablet.SerialNumber, SerialSecret = tablet.SerialSecret };
        }

        // A paired device with no secret cookie is told it is paired, but the secret is not sent
        // again.
        if (string.IsNullOrEmpty(cookieSerialSecret))
        {
            return new DeviceStatusResultDto { Paired = true, SerialNumber = tablet.SerialNumber, SerialSecret = null };
        }

        if (tablet.SerialSecret == cookieSerialSecret)
        {
            return new DeviceStatusResultDto { Paired = true, SerialNumber = tablet.SerialNumber, SerialSecret = tablet.SerialSecret };
        }

        // Cookie/server mismatch -> expire this device row and issue a fresh serial.
        tablet.IsExpire = true;
        // The row is expired, its secret cleared and its user unbound, so the old serial can no
        // longer pass CheckDeviceValidAsync or SilentLoginAsync.
        tablet.SerialSecret = null;
        tablet.UserId = null;
        await _context.SaveChangesAsync(cancellationToken);

        var replacement = await GenerateUniqueSerialNumberAsync(cancellationToken);
        return new DeviceStatusResultDto { Paired = false, SerialNumber = replacement, SerialSecret = null };
    }

    public async Task<PairDeviceResultDto> PairDeviceAsync(string serialNumber, int userId, CancellationToken cancellationToken)
    {
        // Pairing needs an existing row; this method does not create one.
        var tablet = await _context.Tablets.FirstOrDefaultAsync(t => t.SerialNumber == serialNumber, cancellationToken);
        if (tablet is null)
        {
            return new PairDeviceResultDto { Success = false, Message = "شناسه یافت نشد." };
        }
        if (tablet.IsExpire == true)
        {
            return new PairDeviceResultDto { Success = false, Message = "این شناسه غیرفعال شده است." };
        }

        // The secret is issued once, to the device's next status call, which finds none stored.
        tablet.SerialSecret = null;
        // Pairing overwrites any earlier user on this device.
        tablet.UserId = userId;
        await _context.SaveChangesAsync(cancellationToken);
        return new PairDeviceResultDto { Success = true, Message = "با موفقیت ثبت شد." };
    }

    public async Task<DeviceUserResultDto?> GetDeviceUserAsync(string tabletId, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(tabletId)) return null;
        var tablet = await _context.Tablets.FirstOrDefaultAsync(t => t.SerialNumber == tabletId, cancellationToken);
        // An unpaired, expired or unknown device yields null, the same as a blank id.
        if (tablet?.UserId == null || tablet.IsExpire == true) return null;
        var user = await _context.Users.Where(u => u.ID == tablet.UserId!.Value)
            .Select(u => new { u.ID, u.UserName, FullName = u.FullName ?? "کاربر" })
            .FirstOrDefaultAsync(cancellationToken);
        if (user is null) return null;
        return new DeviceUserResultDto
        {
            UserId = Security.EncryptString(user.ID.ToString()),
            UserName = user.UserName,
            FullName = user.FullName
        };
    }

    public async Task<LoginResultDto> SilentLoginAsync(string tabletId, string tabletSecret, CancellationToken cancellationToken)
    {
        // Only paired, unexpired devices are looked up; IsExpire != true also accepts a null flag.
        var tablet = await _context.Tablets.FirstOrDefaultAsync(t => t.SerialNumber == tabletId && t.UserId != null && t.IsExpire != true, cancellationToken);
        if (tablet is null)
            throw new Exception("Silent login not available for this device.");
        
        // Both failure cases throw the same message, so the caller cannot tell an unknown device
        // from a wrong secret.
        if (string.IsNullOrEmpty(tablet.SerialSecret) || string.IsNullOrEmpty(tabletSecret) || tablet.SerialSecret != tabletSecret)
            throw new Exception("Silent login not available for this device.");

        var user = await _context.Users.Where(d => d.ID == tablet.UserId!.Value)
            .Select(d => new { d.ID, d.UserName, d.Active, d.UserGroupID, FullName = d.FullName ?? "کاربر" })
            .FirstOrDefaultAsync(cancellationToken);
        if (user is null || !user.Active)
            throw new Exception("User not found or blocked.");

        // A successful silent login goes through the same token and refresh-token path as a
        // password login.
        return await BuildLoginResultAsync(user.ID, user.UserName, user.FullName, user.UserGroupID ?? 0);
    }

    public async Task SetDeviceUserAsync(string tabletId, int userId, CancellationToken cancellationToken)
    {
        // A blank id or an unknown device is ignored without error.
        if (string.IsNullOrWhiteSpace(tabletId)) return;
        var tablet = await _context.Tablets.FirstOrDefaultAsync(t => t.SerialNumber == tabletId, cancellationToken);
        if (tablet is null) return;

        // Unlike PairDeviceAsync, this leaves the stored secret and the expiry flag untouched.
        tablet.UserId = userId;
        await _context.SaveChangesAsync(cancellationToken);
    }

    public async Task ClearDeviceUserAsync(string tabletId, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(tabletId)) return;
        var tablet = await _context.Tablets.FirstOrDefaultAsync(t => t.SerialNumber == tabletId, cancellationToken);
        if (tablet is null) return;

        // Only the user binding is cleared; the serial and secret stay, so GetDeviceStatusAsync
        // will then report the device as unpaired.
        tablet.UserId = null;
        await _context.SaveChangesAsync(cancellationToken);
    }

    private async Task<string> GenerateUniqueSerialNumberAsync(CancellationToken cancellationToken)
    {
        // At most ten random candidates are tried against existing rows; with 32^8 =
        // 1,099,511,627,776 possible values, running out is unlikely unless the table is very
        // large.
        for (var attempt = 0; attempt < 10; attempt++)
        {
            var candidate = GenerateSerialNumber();
            var exists = await _context.Tablets.AnyAsync(t => t.SerialNumber == candidate, cancellationToken);
            if (!exists) return candidate;
        }
        throw new Exception("Unable to generate a unique device serial number.");
    }

    private static string GenerateSerialNumber()
    {
        // The alphabet has 32 characters and leaves out I, O, 0 and 1.
        const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        var bytes = System.Security.Cryptography.RandomNumberGenerator.GetBytes(8);
        var sb = new System.Text.StringBuilder();
        for (var i = 0; i < 8; i++)
        {
            // Since 256 is a multiple of 32, each byte maps evenly onto the alphabet: a byte of 37
            // gives 37 % 32 = 5, which is F.
            sb.Append(chars[bytes[i] % chars.Length]);
            // The dash after the fourth character gives a nine-character value shaped like
            // ABCD-EFGH.
            if (i == 3) sb.Append('-');
        }
        return sb.ToString();
    }

    private static string GenerateSerialSecret()
    {
        var bytes = System.Security.Cryptography.RandomNumberGenerator.GetBytes(32);
        // 32 random bytes become 64 uppercase hex characters.
        return Convert.ToHexString(bytes);
    }

    public async Task<LoginResultDto> RestoreSessionAsync(string refreshToken, CancellationToken cancellationToken)
    {
        // Works like RefreshTokenAsync, but it returns a full login result, including group, menu
        // and roles, instead of only the token pair.
        var userId = _tokenService.GetUserIdFromRefreshToken(refreshToken)
            ?? throw new Exception("Invalid or expired refresh token.");

        var data = await _context.Users
            .Where(d => d.ID.ToString() == userId)
            .Select(d => new { d.ID, d.UserName, d.FullName, d.Active, d.UserGroupID })
            .FirstOrDefaultAsync(cancellationToken);

        if (data is null || !data.Active)
            throw new Exception("User not found or blocked.");

        // A missing full name falls back to the same fixed default name that LoginAsync uses.
        var result = await BuildLoginResultAsync(data.ID, data.UserName, data.FullName ?? "کاربر", data.UserGroupID ?? 0);
        // The old refresh token is removed only after BuildLoginResultAsync has stored its
        // replacement.
        _tokenService.RemoveRefreshToken(refreshToken);
        return result;
    }

}
