/*
 * Walks a user through the admin endpoints under /api/Security/users and through the user's own
 * profile endpoints, against the shared ApiFixture host. An admin client creates the user, lists
 * it, blocks and updates it, sets its avatar and deletes it. A second client signs in as the new
 * user with a bearer token to read and change the profile. A random email keeps runs apart.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Application.Common.Models;

namespace Valbero.WINTAP.Tests;

public class UserApiTests(ApiFixture api) : IClassFixture<ApiFixture>
{
    [Fact]
    public async Task User_CreateListUpdateAvatarProfileDelete()
    {
        var admin = await api.SignInNewUserAsync();
        var email = Guid.NewGuid().ToString("N")[..10] + "@test";

        var created = await (await admin.Client.PostAsJsonAsync("/api/Security/users",
            new { email, password = "pw-12345", confirmPassword = "pw-12345", firstName = "سارا", lastName = "کریمی" }))
            .Content.ReadFromJsonAsync<CreateUserResultDto>();
        // The list holds every user in the database, so the new one is picked by the returned Id.
        var listed = (await admin.Client.GetFromJsonAsync<List<GetUserListResultDto>>("/api/Security/users"))!.Single(u => u.Id == created!.Id);
        Assert.Equal((email, "سارا کریمی", true), (listed.UserName, listed.FullName, listed.Active));

        // isBlocked true comes back as Active false, and the full name is built from first and
        // last name.
        var blocked = await (await admin.Client.PutAsJsonAsync("/api/Security/users",
            new { userId = created!.Id, firstName = "سارا", lastName = "محمدی", isBlocked = true })).Content.ReadFromJsonAsync<UpdateUserResultDto>();
        Assert.Equal(("سارا محمدی", false), (blocked!.FullName, blocked.Active));
        // Updating again without isBlocked makes the user active again, which the sign-in below
        // needs.
        await admin.Client.PutAsJsonAsync("/api/Security/users", new { userId = created.Id, firstName = "سارا", lastName = "محمدی" });
        await admin.Client.PutAsJsonAsync("/api/Security/users/avatar", new { userId = created.Id, avatar = "avatar.png" });

        // The new user signs in with the password given at creation and sees its own profile.
        var own = api.CreateClient();
        // created.Id is passed as the login name exactly as it was returned.
        var login = await (await ApiFixture.LoginAsync(own, created.Id, "pw-12345")).Content.ReadFromJsonAsync<ApiFixture.LoginResult>();
        own.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login!.AccessToken);
        var profile = Assert.Single((await own.GetFromJsonAsync<List<GetMyProfileListResultDto>>("/api/Security/profile"))!);
        Assert.Equal(("سارا محمدی", email, "avatar.png"), (profile.FullName, profile.UserName, profile.Avatar));
        await own.PutAsJsonAsync("/api/Security/profile", new { firstName = "سارا", lastName = "رضوی", companyName = "شرکت نمونه" });
        // The profile endpoint returns a list, and its first entry is the user's own profile.
        profile = (await own.GetFromJsonAsync<List<GetMyProfileListResultDto>>("/api/Security/profile"))![0];
        Assert.Equal(("سارا رضوی", "شرکت نمونه"), (profile.FullName, profile.CompanyName));

        // The id is escaped as it goes into the query string.
        var deleted = await (await admin.Client.DeleteAsync($"/api/Security/users?userId={Uri.EscapeDataString(created.Id)}"))
            .Content.ReadFromJsonAsync<DeleteUserResultDto>();
        Assert.Equal((created.Id, email), (deleted!.Id, deleted.UserName));
        Assert.DoesNotContain(await admin.Client.GetFromJsonAsync<List<GetUserListResultDto>>("/api/Security/users"), u => u.Id == created.Id);
    }

    [Fact]
    public async Task User_RefusedWhenThePasswordsDiffer()
    {
        var admin = await api.SignInNewUserAsync();

        var response = await admin.Client.PostAsJsonAsync("/api/Security/users",
            new { email = "x@test", password = "a", confirmPassword = "b", firstName = "x", lastName = "y" });

        // Mismatched passwords give 400, and the list shows that no user with that email was
        // created.
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.DoesNotContain(await admin.Client.GetFromJsonAsync<List<GetUserListResultDto>>("/api/Security/users"), u => u.UserName == "x@test");
    }
}
