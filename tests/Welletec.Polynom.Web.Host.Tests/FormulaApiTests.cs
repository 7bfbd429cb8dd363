using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// A formula's code and body through the V1 formula model, and a property-definition group found by its Guid.
/// </summary>
[Collection("WebHost")]
public class FormulaApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task FormulaShowsItsCodeAndBodyAndAGroupIsFoundByItsUid()
    {
        var client = await SignedInAsync(fixture);
        var code = "f" + Suffix();
        object id;
        // No V1 route creates a formula: it is made through the client API (see PropertyOwnerApiTests).
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
        {
            var transaction = session.Objects.StartTransaction();
            var catalog = session.Objects.FormulaCatalog;
            var formulas = (IFormulaGroup)catalog.GetType().GetMethod("CreateFormulaGroup")!.Invoke(catalog, [NewName("Formulas"), null, ObjectStorageType.Persistent])!;
            var created = formulas.CreateFormula("Power", "1+1", code);
            transaction.Commit();
            id = new { objectId = created.Identifier.ObjectId, typeId = (int)created.Identifier.ObjectType };
        }
        foreach (var formula in new[] { await Post(client, "Formula/GetById", id), await Post(client, "Formula/GetByCode", new { code }) })
        {
            Assert.Equal(code, formula.GetProperty("code").GetString());
            Assert.Equal("1+1", formula.GetProperty("body").GetString());
        }

        var group = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get")), groupName = NewName("Defs") });
        var uid = group.GetProperty("id").GetString();
        Assert.True(Guid.TryParse(uid, out _));
        Assert.Equal(group.GetProperty("objectId").GetInt32(), (await Post(client, "PropertyDefinitionGroup/GetByUid", new { id = uid })).GetProperty("objectId").GetInt32());
    }
}
