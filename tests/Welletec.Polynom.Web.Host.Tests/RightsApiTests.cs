using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Permissions, catalog right settings and an element's multi-classification through the V1 routes.</summary>
[Collection("WebHost")]
public class RightsApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task PermissionIsCreatedUpdatedWithItsDescriptionAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var permission = await Post(client, "Permission/Create");
        var code = "P" + Guid.NewGuid().ToString("N")[..8];

        var updated = await Post(client, "Permission/Update", new
        {
            objectId = permission.GetProperty("objectId").GetInt32(), typeId = permission.GetProperty("typeId").GetInt32(),
            name = "Sign drawings", description = "Signs the pump drawings", code
        });
        Assert.Equal(("Sign drawings", code), (updated.GetProperty("name").GetString(), updated.GetProperty("code").GetString()));
        Assert.Equal("Signs the pump drawings", (await Post(client, "Permission/GetById", Id(permission))).GetProperty("description").GetString());
        Assert.Contains(code, (await Post(client, "Permission/GetAll")).EnumerateArray().Select(p => p.GetProperty("code").GetString()));

        await Post(client, "Permission/Delete", Id(permission));
        Assert.DoesNotContain(code, (await Post(client, "Permission/GetAll")).EnumerateArray().Select(p => p.GetProperty("code").GetString()));
    }

    [Fact]
    public async Task ElementListsItsMultiClassificationGroups()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var suffix = Guid.NewGuid().ToString("N")[..8];
        var reference = await Post(client, "Reference/Create", new { name = "R-" + suffix });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + suffix });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + suffix });
        var element = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "E-" + suffix });

        var linked = await Post(client, "ClassificationObject/GetMultiClassificationElements", Id(element));
        Assert.Equal("E-" + suffix, linked.GetProperty("name").GetString());
        Assert.Equal(JsonValueKind.Array, linked.GetProperty("multiCatalogedItems").ValueKind);
    }

    [Fact]
    public async Task CatalogRightSettingsAreUpdated()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = "R-" + Guid.NewGuid().ToString("N")[..8] });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Secured" });
        // A request without the right is refused by its validator.
        var noRight = await client.PostAsJsonAsync("api/v1/Security/UpdateCatalogRightSettings", new { catalogIdentifier = Id(catalog) });
        Assert.Equal(HttpStatusCode.BadRequest, noRight.StatusCode);
        // The users' role reads the new catalog; it is given write access.
        var right = (await Post(client, "Security/GetCatalogRights", Id(catalog))).EnumerateArray().First(r => !r.GetProperty("readWrite").GetBoolean());
        await Post(client, "Security/UpdateCatalogRightSettings", new
        {
            catalogIdentifier = Id(catalog),
            right = new { subject = Id(right.GetProperty("subject")), read = true, readWrite = true, creatingDeleting = false }
        });
        var updated = (await Post(client, "Security/GetCatalogRights", Id(catalog))).EnumerateArray()
            .Single(r => r.GetProperty("subject").GetProperty("objectId").GetInt32() == right.GetProperty("subject").GetProperty("objectId").GetInt32());
        Assert.True(updated.GetProperty("readWrite").GetBoolean());
    }
}
