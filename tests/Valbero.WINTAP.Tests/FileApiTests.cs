/*
 * Uploads four bytes as an image and as a document and downloads them by the returned name. It
 * then checks that exactly one table row records both the stored and the original file name, and
 * that an empty upload gets 400.
 */
using System.Net;
using System.Net.Http.Json;

namespace Valbero.WINTAP.Tests;

public class FileApiTests(ApiFixture api) : IClassFixture<ApiFixture>
{
    [Theory]
    [InlineData("FileImage", "imageName", "a.png")]
    [InlineData("FileDocument", "documentName", "a.pdf")]
    public async Task Upload_ThenDownloadTheSameBytes_EmptyFileRefused(string kind, string nameField, string fileName)
    {
        var user = await api.SignInNewUserAsync();
        byte[] bytes = [1, 2, 3, 4];

        var upload = await user.Client.PostAsync($"/api/{kind}", new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", fileName } });
        // The generated name comes back under imageName or documentName, matching the endpoint.
        var name = (await upload.Content.ReadFromJsonAsync<Dictionary<string, string>>())![nameField];
        Assert.Equal(bytes, await user.Client.GetByteArrayAsync($"/api/{kind}/{name}"));
        Assert.Equal(1, Convert.ToInt32(await api.ExecuteAsync($"SELECT COUNT(*) FROM [{kind}] WHERE FileName = @name AND OriginalFileName = @original",
            new Dictionary<string, object> { ["name"] = name, ["original"] = fileName })));

        var empty = await user.Client.PostAsync($"/api/{kind}", new MultipartFormDataContent { { new ByteArrayContent([]), "file", fileName } });
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
    }
}
