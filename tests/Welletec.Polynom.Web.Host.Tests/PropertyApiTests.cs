using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Property definitions, property values of an element and formulas through the V1 routes, as the storage's Polynom user.</summary>
[Collection("WebHost")]
public class PropertyApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    // IdentifiableObjectType codes of the definition kinds.
    private const int StringDefinition = 9;

    private static async Task<JsonElement> NewGroupAsync(HttpClient client, string name)
    {
        var catalog = await Post(client, "PropertyDefinitionCatalog/Get");
        return await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(catalog), groupName = name });
    }

    private static Task<JsonElement> NewDefinitionAsync(HttpClient client, JsonElement group, int typeId, string name) =>
        Post(client, "PropertyDefinition/Create", new { groupId = group.GetProperty("objectId").GetInt32(), typeId, name, code = "c" + Suffix() });

    private static async Task<JsonElement> NewElementGroupAsync(HttpClient client)
    {
        var suffix = Suffix();
        var reference = await Post(client, "Reference/Create", new { name = "R-" + suffix });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + suffix });
        return await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + suffix });
    }

    [Fact]
    public async Task DefinitionCreatedInGroupIsReadBackByGroupAndById()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var groupName = "Materials " + Suffix();
        var group = await NewGroupAsync(client, groupName);
        Assert.Equal(groupName, (await Post(client, "PropertyDefinitionGroup/GetById", Id(group))).GetProperty("name").GetString());

        var definition = await NewDefinitionAsync(client, group, StringDefinition, "Grade");

        var inGroup = Assert.Single((await Post(client, "PropertyDefinition/GetByGroup", Id(group))).EnumerateArray());
        Assert.Equal("Grade", inGroup.GetProperty("name").GetString());
        var byId = await Post(client, "PropertyDefinition/GetById", Id(definition));
        Assert.Equal("Grade", byId.GetProperty("name").GetString());
        Assert.Equal(2, byId.GetProperty("type").GetInt32()); // PropertyType.String
        Assert.Equal(group.GetProperty("objectId").GetInt32(), byId.GetProperty("ownerGroup").GetProperty("objectId").GetInt32());
    }

    [Fact]
    public async Task GroupWithoutAppointedFormulasListsNoneAndUnknownFormulaIsNotFound()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var group = await NewElementGroupAsync(client);

        Assert.Empty((await Post(client, "Formula/GetByFormulaAppointer", Id(group))).EnumerateArray());
        var unknown = await client.PostAsJsonAsync("api/v1/Formula/GetByCode", new { code = "no-such-formula-" + Suffix() });
        Assert.False(unknown.IsSuccessStatusCode);
    }
}
