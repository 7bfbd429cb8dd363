using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// The classifier through the V1 routes (references, element catalogs, groups, elements, restricted lists), as the
/// Polynom user of the fixture's storage.
/// </summary>
[Collection("WebHost")]
public class ClassificationApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task ElementInGroupIsReadByIdAndLocationAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = NewName("Reference") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Fasteners" });
        Assert.Equal("Fasteners", (await Post(client, "ElementCatalog/GetById", Id(catalog))).GetProperty("name").GetString());
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Bolts" });
        Assert.Equal(["Bolts"], Names(await Post(client, "ElementGroup/GetByCatalog", Id(catalog))));
        var element = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Bolt M8" });

        var byId = await Post(client, "Element/GetById", Id(element));
        Assert.Equal("Bolt M8", byId.GetProperty("name").GetString());
        Assert.Equal(["Bolt M8"], Names(await Post(client, "Element/GetByGroup", Id(group))));
        Assert.Equal(1, (await Post(client, "ElementGroup/GetStatistics", Id(group))).GetProperty("objectsCount").GetInt32());

        var location = (await Post(client, "ClassificationObject/GetLocations", new { identifiers = new[] { Id(element) } }))
            .GetProperty("objects")[0].GetProperty("location").GetString()!;
        var byLocation = await client.PostAsync("api/v1/Element/GetByLocation", new StringContent(location, Encoding.UTF8, "text/plain"));
        var byLocationText = await byLocation.Content.ReadAsStringAsync();
        Assert.True(byLocation.IsSuccessStatusCode, byLocationText);
        Assert.Equal(element.GetProperty("objectId").GetInt32(),
            JsonDocument.Parse(byLocationText).RootElement.GetProperty("objectId").GetInt32());

        var deleted = await Post(client, "Element/Delete", new
        {
            objectId = element.GetProperty("objectId").GetInt32(), typeId = element.GetProperty("typeId"), deleteWithViewpoints = true
        });
        Assert.Contains(deleted.EnumerateArray(), d => d.GetProperty("objectId").GetInt32() == element.GetProperty("objectId").GetInt32());
        Assert.Empty((await Post(client, "Element/GetByGroup", Id(group))).EnumerateArray());
    }

    [Fact]
    public async Task ReferenceIsRenamedListsItsCatalogAndIsDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = NewName("Reference") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Pipes" });

        var renamed = NewName("Renamed");
        await Post(client, "Reference/Update", new
        {
            objectId = reference.GetProperty("objectId").GetInt32(), typeId = reference.GetProperty("typeId"), name = renamed
        });
        Assert.Equal(renamed, (await Post(client, "Reference/GetById", Id(reference))).GetProperty("name").GetString());
        Assert.Contains(renamed, Names(await Post(client, "Reference/GetAll", null)));
        Assert.Contains("Pipes", Names(await Post(client, "Reference/GetEntries", Id(reference))));
        Assert.Equal(reference.GetProperty("objectId").GetInt32(),
            (await Post(client, "Reference/GetOwnerReference", Id(catalog))).GetProperty("objectId").GetInt32());

        await Text(client, "Reference/Delete", Id(reference));
        Assert.DoesNotContain(renamed, Names(await Post(client, "Reference/GetAll", null)));
    }

    [Fact]
    public async Task RestrictedListIsCreatedFoundByCodeAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var list = await Post(client, "RestrictedList/Create", null);
        var code = "RL" + Guid.NewGuid().ToString("N")[..8];
        var updated = await Post(client, "RestrictedList/Update", new
        {
            objectId = list.GetProperty("objectId").GetInt32(), typeId = list.GetProperty("typeId"),
            name = "Export control", code, isMandatory = true
        });
        Assert.True(updated.GetProperty("isMandatory").GetBoolean());

        var byCode = await Post(client, "RestrictedList/GetByCode", new { code });
        Assert.Equal("Export control", byCode.GetProperty("name").GetString());
        var all = await Post(client, "RestrictedList/GetAll", new { pageNumber = 0, pageSize = 0, filterString = "Export" });
        Assert.Contains(code, all.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("code").GetString()));

        await Text(client, "RestrictedList/Delete", Id(list));
        var missing = await client.PostAsJsonAsync("api/v1/RestrictedList/GetByCode", new { code });
        Assert.False(missing.IsSuccessStatusCode);
    }
}
