using System.Net.Http.Json;
using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Documents, their files and viewpoints through the V1 routes, as the Polynom user of the fixture's storage.
/// </summary>
[Collection("WebHost")]
public class DocumentApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    /// <summary>A new reference (with its document and viewpoint catalogs), made through the client API.</summary>
    private async Task<object> NewReference()
    {
        using var session = UserSession(fixture, await UserApi.StorageIdAsync(fixture));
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
        // The name property definition, as the (concept's) viewpoint template lists it first.
        var nameDefinition = (await Post(client, "Viewpoint/GetTemplate", Id(group))).GetProperty("propertyOwner")
            .GetProperty("properties")[0].GetProperty("definition");
        var value = new { objectId = -1, typeId = 25 };
        await Post(client, "Document/CreateWithValues", new
        {
            documentGroup = Id(group), values = new { stringProperties = new[] { new { value.objectId, value.typeId, value = "Shaft drawing" } } },
            properties = new[] { new { definition = nameDefinition, value } }
        });
        Assert.Equal(["Gear drawing", "Shaft drawing"], Names(await Post(client, "Document/GetByDocumentGroup", Id(group))).Order());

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
    public async Task ViewpointCatalogGroupsAndViewpointsAreEditedAndLinkedToElement()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await NewReference();
        var catalog = await Post(client, "ViewpointCatalog/GetByReference", reference);
        await Post(client, "ViewpointCatalog/Update", new { objectId = catalog.GetProperty("objectId").GetInt32(), typeId = catalog.GetProperty("typeId"), name = "Sketches" });
        // The new name as the application server stores it.
        using (var session = UserSession(fixture, await UserApi.StorageIdAsync(fixture)))
            Assert.Equal("Sketches", session.Objects.Get<IViewpointCatalog>(Guid.Parse(catalog.GetProperty("id").GetString()!)).Name);
        var group = await Post(client, "ViewpointGroup/Create", new { parentGroup = Id(catalog), name = "Sections" });
        Assert.Equal(["Sections"], Names(await Post(client, "ViewpointGroup/GetByCatalog", Id(catalog))));
        await Post(client, "ViewpointGroup/Update", new { objectId = group.GetProperty("objectId").GetInt32(), typeId = group.GetProperty("typeId"), name = "Cuts" });
        Assert.Equal("Cuts", (await Post(client, "ViewpointGroup/GetById", Id(group))).GetProperty("name").GetString());

        var front = await Post(client, "Viewpoint/Create", new { parentGroup = Id(group), name = "Front" });
        await Post(client, "Viewpoint/Update", new { objectId = front.GetProperty("objectId").GetInt32(), typeId = front.GetProperty("typeId"), name = "Front cut" });
        // The name property of the template, given by value.
        var name = (await Post(client, "Viewpoint/GetTemplate", Id(group))).GetProperty("propertyOwner").GetProperty("properties")[0];
        var value = new { objectId = -1, typeId = 25 };
        await Post(client, "Viewpoint/CreateWithValues", new
        {
            viewpointGroup = Id(group), values = new { stringProperties = new[] { new { value.objectId, value.typeId, value = "Side" } } },
            properties = new[] { new { definition = name.GetProperty("definition"), contract = name.GetProperty("contract"), value } }
        });
        var viewpoints = await Post(client, "Viewpoint/GetByGroup", Id(group));
        Assert.Equal(["Front cut", "Side"], Names(viewpoints).Order());

        var elementCatalog = await Post(client, "ElementCatalog/Create", new { reference, name = "Parts" });
        var elementGroup = await Post(client, "ElementGroup/Create", new { parentGroup = Id(elementCatalog), name = "Shafts" });
        var element = await Post(client, "Element/Create", new { parentGroup = Id(elementGroup), name = "Shaft" });
        var linked = await Post(client, "Viewpoint/LinkViewpointsToElement",
            new { element = Id(element), viewpoints = viewpoints.EnumerateArray().Select(Id).ToArray() });
        Assert.Equal(["Front cut", "Side"], Names(linked).Order());
        var left = await Post(client, "Viewpoint/UnlinkViewpointsFromElement", new { element = Id(element), viewpoints = new[] { Id(front) } });
        Assert.Equal(["Side"], Names(left));
    }
}
