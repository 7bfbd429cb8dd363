using System.Net.Http.Json;
using System.Text.Json;
using Welletec.Polynom.Api;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.User;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Documents, their files and viewpoints through the V1 routes, as the Polynom user of the fixture's storage.
/// </summary>
[Collection("WebHost")]
public class DocumentApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static async Task<string> Text(HttpClient client, string route, object body)
    {
        var response = await client.PostAsJsonAsync("api/v1/" + route, body);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, route + ": " + text);
        return text;
    }

    private static async Task<JsonElement> Post(HttpClient client, string route, object body) =>
        JsonDocument.Parse(await Text(client, route, body)).RootElement;

    private static object Id(JsonElement item) =>
        new { objectId = item.GetProperty("objectId").GetInt32(), typeId = item.GetProperty("typeId") };

    /// <summary>A new reference (with its document and viewpoint catalogs), made through the client API.</summary>
    private async Task<object> NewReference()
    {
        var connection = ServiceConnectionFactory.Create();
        connection.Address = "127.0.0.1";
        connection.Port = fixture.AppServerPort.ToString();
        var storageId = Guid.Parse(await UserApi.StorageIdAsync(fixture));
        using var session = SessionFactory.Create(UserAccount.Create(UserApi.Login, UserApi.Password),
            SessionFactory.GetSessionDefinitions(connection).Single(d => d.StorageId == storageId), new SessionOptions(),
            ClientType.Client, false, SessionFactory.GetClientConnectionInfo());
        var transaction = session.Objects.StartTransaction();
        var reference = session.Objects.CreateReference("Reference " + Guid.NewGuid().ToString("N")[..8]);
        transaction.Commit();
        return new { objectId = reference.ObjectId, typeId = 48 };
    }

    [Fact]
    public async Task DocumentInGroupGetsFileThatDownloadsEqualAndIsRenamed()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var catalog = await Post(client, "DocumentCatalog/GetByReference", await NewReference());
        var group = await Post(client, "DocumentGroup/Create", new { parentGroup = Id(catalog), name = "Drawings" });
        var document = await Post(client, "Document/Create", new { parentGroup = Id(group), name = "Gear drawing" });
        Assert.Equal(["Gear drawing"], (await Post(client, "Document/GetByDocumentGroup", Id(group)))
            .EnumerateArray().Select(d => d.GetProperty("name").GetString()));

        var body = "gear: module 2, 40 teeth"u8.ToArray();
        var upload = new MultipartFormDataContent { { new ByteArrayContent(body), "file", "gear.txt" } };
        var uploaded = await client.PostAsync("api/v1/File/Upload", upload);
        Assert.True(uploaded.IsSuccessStatusCode, await uploaded.Content.ReadAsStringAsync());
        var temporaryFileName = (await uploaded.Content.ReadAsStringAsync()).Trim('"');
        await Text(client, "File/AddToDocument", new
        {
            document = Id(document), fileName = "gear.txt", temporaryFileName,
            creationDate = DateTime.UtcNow, modificationDate = DateTime.UtcNow
        });

        var file = Assert.Single((await Post(client, "File/GetByDocument", Id(document))).EnumerateArray());
        Assert.Equal("gear.txt", file.GetProperty("name").GetString());
        var downloadName = (await Text(client, "File/GetNameById", Id(file))).Trim('"');
        var download = await client.PostAsJsonAsync("api/v1/File/Download", new { fileName = downloadName });
        Assert.Equal(body, await download.Content.ReadAsByteArrayAsync());
        Assert.Equal("gear.txt", download.Content.Headers.ContentDisposition?.FileName?.Trim('"'));

        await Text(client, "File/Rename", new { file = Id(file), fileName = "gear-v2.txt" });
        Assert.Equal("gear-v2.txt", (await Post(client, "File/GetById", Id(file))).GetProperty("name").GetString());
    }

    [Fact]
    public async Task ViewpointCatalogOfReferenceIsFoundById()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var catalog = await Post(client, "ViewpointCatalog/GetByReference", await NewReference());

        var byId = await Post(client, "ViewpointCatalog/GetById", Id(catalog));
        Assert.Equal(catalog.GetProperty("objectId").GetInt32(), byId.GetProperty("objectId").GetInt32());
        Assert.Empty((await Post(client, "ViewpointGroup/GetByCatalog", Id(catalog))).EnumerateArray());
    }
}
