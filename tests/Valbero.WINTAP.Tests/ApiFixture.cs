using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using Infrastructure.SecurityManager.AspNetIdentity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Valbero.WINTAP.Tests;

/// <summary>
/// The real web program over the SQL Server stand-in (bash stubs/SqlServer/start.sh), with helpers
/// that write a test's own rows and sign a new user in.
/// </summary>
public class ApiFixture : WebApplicationFactory<Valbero.WINTAP.Web.Controllers.ApiControllerBase>
{
    public record SignedIn(HttpClient Client, int UserId, string EncryptedId, string RefreshToken);

    private string ConnectionString => Services.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")!;

    /// <summary>
    /// Inserts one row built from the properties of an anonymous object; returns its key when the
    /// table has a generated one.
    /// </summary>
    public async Task<int> InsertAsync(string table, object row, string? key = "ID")
    {
        var values = row.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(row) ?? DBNull.Value);
        var sql = $"INSERT INTO [{table}] ({string.Join(", ", values.Keys.Select(k => $"[{k}]"))}) " +
                  (key is null ? "" : $"OUTPUT INSERTED.[{key}] ") + $"VALUES ({string.Join(", ", values.Keys.Select(k => "@" + k))})";
        return Convert.ToInt32(await ExecuteAsync(sql, values) ?? 0);
    }

    public async Task<object?> ExecuteAsync(string sql, IDictionary<string, object>? parameters = null)
    {
        await using var connection = new SqlConnection(ConnectionString);
        await connection.OpenAsync();
        await using var command = new SqlCommand(sql, connection);
        foreach (var (name, value) in parameters ?? new Dictionary<string, object>())
            command.Parameters.AddWithValue("@" + name, value);
        return await command.ExecuteScalarAsync();
    }

    /// <summary>
    /// A new active user of a new group, with a BCrypt password; signed in through the API.
    /// </summary>
    public async Task<SignedIn> SignInNewUserAsync(string password = "secret-1")
    {
        var group = Random.Shared.Next(1000, int.MaxValue);
        var id = await InsertAsync("Users", new
        {
            UserName = "u" + Guid.NewGuid().ToString("N")[..10], Password = new PasswordHasher().HashPassword(password),
            Active = true, UserGroupID = group, FullName = "کاربر آزمون"
        });
        var client = CreateClient();
        var response = await LoginAsync(client, Security.EncryptString(id.ToString()), password);
        var login = await response.Content.ReadFromJsonAsync<LoginResult>();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login!.AccessToken);
        return new SignedIn(client, id, login.UserId, login.RefreshToken);
    }

    public record LoginResult(string UserId, string AccessToken, string RefreshToken, int UserGroupId);

    /// <summary>
    /// Signs in as the sign-in screen does: the password encrypted with the server's public key.
    /// </summary>
    public static async Task<HttpResponseMessage> LoginAsync(HttpClient client, string encryptedUserId, string password)
    {
        using var rsa = RSA.Create();
        rsa.ImportFromPem(await client.GetStringAsync("/api/Security/public-key"));
        var encryptedPassword = Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(password), RSAEncryptionPadding.OaepSHA256));
        return await client.PostAsJsonAsync("/api/Security/login", new { userName = encryptedUserId, password = encryptedPassword });
    }
}
