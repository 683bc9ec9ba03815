/*
 * Runs the sign-in, token, device-pairing and permission endpoints through the API that ApiFixture
 * hosts, with one fixture shared by every test of the class. Users are written straight into the
 * Users table under random names so that tests do not collide. They are identified to the API by
 * their id passed through Security.EncryptString. Each refresh or restore token is checked for
 * single use. Device pairing is checked through separate HttpClient instances, two of which set
 * their cookies by hand.
 */
using System.Net;
using System.Net.Http.Json;
using Application.Common.Models;
using Application.Common.Models.Security;
using Infrastructure.SecurityManager.AspNetIdentity;

namespace Valbero.WINTAP.Tests;

public class SecurityApiTests(ApiFixture api) : IClassFixture<ApiFixture>
{
    /// <summary>
    /// Inserts an active or inactive user in group 1 under a name with ten random hex characters
    /// and returns its key. The password column takes the given value as it stands, so callers pass
    /// a BCrypt hash or an EncryptString2 value.
    /// </summary>
    private Task<int> NewUserAsync(string password, bool active = true) => api.InsertAsync("Users", new
    {
        UserName = "u" + Guid.NewGuid().ToString("N")[..10], Password = password, Active = active, UserGroupID = 1
    });

    [Fact]
    public async Task SignIn_TakesBCryptAndLegacyPasswords_RefusesWrongPasswordAndBlockedUser()
    {
        var client = api.CreateClient();
        // Three users: one with a BCrypt hash, one with an EncryptString2 value, and an inactive
        // one whose hash is valid.
        var bcryptUser = await NewUserAsync(new PasswordHasher().HashPassword("right"));
        var legacyUser = await NewUserAsync(Security.EncryptString2("legacy"));
        var blockedUser = await NewUserAsync(new PasswordHasher().HashPassword("right"), active: false);

        // The login name is the encrypted user id, and the same encrypted form comes back as
        // UserId.
        var ok = await ApiFixture.LoginAsync(client, Security.EncryptString(bcryptUser.ToString()), "right");
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        var login = await ok.Content.ReadFromJsonAsync<LoginResultDto>();
        Assert.Equal(Security.EncryptString(bcryptUser.ToString()), login!.UserId);
        // The ledger detail page must appear among the children of the top-level menu entries.
        Assert.Contains(login.MenuNavigation.SelectMany(n => n.Children), n => n.Url == "/LedgerDetail/LedgerDetail");

        Assert.Equal(HttpStatusCode.OK, (await ApiFixture.LoginAsync(client, Security.EncryptString(legacyUser.ToString()), "legacy")).StatusCode);
        // The legacy value is kept as a BCrypt hash from then on.
        var stored = (string)(await api.ExecuteAsync("SELECT Password FROM Users WHERE ID = @id", new Dictionary<string, object> { ["id"] = legacyUser }))!;
        Assert.True(new PasswordHasher().IsBCryptHash(stored));
        // A second sign-in after the value was rewritten shows that the new BCrypt hash still
        // matches the same password.
        Assert.Equal(HttpStatusCode.OK, (await ApiFixture.LoginAsync(client, Security.EncryptString(legacyUser.ToString()), "legacy")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await ApiFixture.LoginAsync(client, Security.EncryptString(bcryptUser.ToString()), "wrong")).StatusCode);
        var blocked = await ApiFixture.LoginAsync(client, Security.EncryptString(blockedUser.ToString()), "right");
        Assert.Equal(HttpStatusCode.Unauthorized, blocked.StatusCode);
        // A blocked user is told so in the response body, not only by the status.
        Assert.Contains("blocked", await blocked.Content.ReadAsStringAsync());
        // No bearer token was set on this client, so the users list is refused.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/Security/users")).StatusCode);
    }

    [Fact]
    public async Task RefreshAndRestore_IssueNewTokensOnceForEachRefreshToken()
    {
        // Gives a new signed-in user with its client, encrypted id and refresh token.
        var user = await api.SignInNewUserAsync();
        var anonymous = api.CreateClient();

        var refreshed = await (await anonymous.PostAsJsonAsync("/api/Security/refresh", new { refreshToken = user.RefreshToken }))
            .Content.ReadFromJsonAsync<RefreshTokenResultDto>();
        Assert.False(string.IsNullOrEmpty(refreshed!.AccessToken));
        // Reusing the refresh token that was already spent is refused, so each token is accepted
        // once.
        Assert.Equal(HttpStatusCode.Unauthorized,
            (await anonymous.PostAsJsonAsync("/api/Security/refresh", new { refreshToken = user.RefreshToken })).StatusCode);

        // Restore takes the token returned by refresh, answers with the login of the same user,
        // and is also accepted only once.
        var restored = await anonymous.PostAsJsonAsync("/api/Security/restore", new { refreshToken = refreshed.RefreshToken });
        Assert.Equal(user.EncryptedId, (await restored.Content.ReadFromJsonAsync<LoginResultDto>())!.UserId);
        Assert.Equal(HttpStatusCode.Unauthorized,
            (await anonymous.PostAsJsonAsync("/api/Security/restore", new { refreshToken = refreshed.RefreshToken })).StatusCode);
    }

    [Fact]
    public async Task Device_StatusThenPairThenSilentSignIn()
    {
        var user = await api.SignInNewUserAsync();
        var device = api.CreateClient();

        // A client with no cookies is not paired, cannot sign in silently, and fails the device
        // check.
        var fresh = await device.GetFromJsonAsync<DeviceStatusResultDto>("/api/Security/device-status");
        Assert.False(fresh!.Paired);
        Assert.Equal(HttpStatusCode.Unauthorized, (await device.PostAsync("/api/Security/silent-login", null)).StatusCode);
        Assert.False(await device.GetFromJsonAsync<bool>("/api/Security/check-device"));
        // The serial the device shows is registered for it (the desktop program does this), then paired.
        await api.InsertAsync("Tablet", new { fresh.SerialNumber, IsExpire = false });
        // Pairing is sent by the signed-in user's client, not the device's, with the serial the
        // device was shown.
        var pair = await user.Client.PostAsJsonAsync("/api/Security/pair", new { fresh.SerialNumber });
        Assert.True((await pair.Content.ReadFromJsonAsync<PairDeviceResultDto>())!.Success);

        var paired = await device.GetFromJsonAsync<DeviceStatusResultDto>("/api/Security/device-status");
        Assert.True(paired!.Paired);
        Assert.Equal(fresh.SerialNumber, paired.SerialNumber);
        Assert.True(await device.GetFromJsonAsync<bool>("/api/Security/check-device"));
        var wrongSecret = api.CreateClient();
        // The right serial with a wrong secret fails the device check.
        wrongSecret.DefaultRequestHeaders.Add("Cookie", $"TabletId={paired.SerialNumber}; TabletSecret=wrong");
        Assert.False(await wrongSecret.GetFromJsonAsync<bool>("/api/Security/check-device"));
        // Once handed to the device, the secret is not given to another caller that knows only the serial.
        var serialOnly = api.CreateClient();
        serialOnly.DefaultRequestHeaders.Add("Cookie", $"TabletId={paired.SerialNumber}");
        var status = await serialOnly.GetFromJsonAsync<DeviceStatusResultDto>("/api/Security/device-status");
        Assert.True(status!.Paired);
        Assert.Null(status.SerialSecret);
        // Silent login on the paired device signs in the user who paired it.
        var silent = await device.PostAsync("/api/Security/silent-login", null);
        Assert.Equal(user.EncryptedId, (await silent.Content.ReadFromJsonAsync<LoginResultDto>())!.UserId);
    }

    [Fact]
    public async Task UserPermissions_AreThoseOfTheGroup()
    {
        var user = await api.SignInNewUserAsync();
        // A random group id of 1000 or more keeps rows written by other tests out of the result.
        var group = Random.Shared.Next(1000, int.MaxValue);
        await api.InsertAsync("UserGroupFormView", new { UserGroupID = group, LatinName = "frmTest", FarsiName = "آزمون", AddState = true }, key: null);

        var permissions = await user.Client.GetFromJsonAsync<List<UserPermissionItemDto>>($"/api/Security/permissions/{group}");

        // Only the inserted row comes back, and EditState, which the insert left unset, reads as
        // false.
        var permission = Assert.Single(permissions!);
        Assert.Equal(("frmTest", true, false), (permission.LatinName, permission.AddState, permission.EditState));
    }
}
