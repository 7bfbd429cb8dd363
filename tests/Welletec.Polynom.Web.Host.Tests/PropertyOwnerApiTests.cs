using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Property owners, definitions and their groups, formulas and measures through the V1 routes. Own properties are
/// shown on a ticket: an element's own and concept properties are hidden by the licence check (the client refuses
/// every group property owner's protection).
/// </summary>
[Collection("WebHost")]
public class PropertyOwnerApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static async Task<(JsonElement Group, Func<int, string, Task<JsonElement>> Define)> DefinitionsAsync(HttpClient client)
    {
        var group = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get")), groupName = NewName("Defs") });
        return (group, (typeId, name) => Post(client, "PropertyDefinition/Create",
            new { groupId = group.GetProperty("objectId").GetInt32(), typeId, name, code = "c" + Suffix() }));
    }

    private static async Task<(JsonElement Group, JsonElement Element)> ElementAsync(HttpClient client)
    {
        var reference = await Post(client, "Reference/Create", new { name = NewName("R") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = NewName("C") });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = NewName("G") });
        return (group, await Post(client, "Element/Create", new { parentGroup = Id(group), name = NewName("E") }));
    }

    private static IEnumerable<JsonElement> Properties(JsonElement response) =>
        response.GetProperty("propertyOwner").GetProperty("properties").EnumerateArray();

    [Fact]
    public async Task TicketOwnPropertiesAreAddedFilledAsATableAndRemoved()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (_, define) = await DefinitionsAsync(client);
        var text = await define(9, "Grade");
        var table = await define(157, "Sizes");
        var drawing = await define(14, "Drawing");
        await Post(client, "PropertyDefinition/AddColumn", new { identifier = Id(table), columnIdentifier = Id(text) });
        var ticket = Id(await Post(client, "Ticket/Create", new { name = NewName("T"), description = "d" }));

        await Post(client, "PropertyOwner/AddManyOwnProperties", new { owner = ticket, items = new[] { Id(text), Id(table), Id(drawing) } });
        Assert.NotEmpty(await Text(client, "PropertyOwner/GetBinaryPropertyValue", new { owner = ticket, definition = Id(drawing) }));
        Assert.Single(Properties(await Post(client, "PropertyOwner/SetExternalFormula", new { owner = ticket, definition = Id(text) })));
        Assert.Single(Properties(await Post(client, "PropertyOwner/GetProperty", new { owner = ticket, definition = Id(text) })));
        var rows = new { owner = ticket, definition = Id(table) };
        await Post(client, "PropertyOwner/AddTablePropertyRow", rows);
        await Post(client, "PropertyOwner/AddTablePropertyRow", rows);
        // Rows without values: their cells are empty (null).
        Assert.Equal(2, (await Post(client, "PropertyOwner/GetProperty", rows)).GetProperty("values").GetProperty("tableProperties")[0].GetProperty("value").GetProperty("rows").GetArrayLength());
        await Post(client, "PropertyOwner/SetTablePropertyValues", new
        {
            owner = ticket, definition = Id(table),
            cells = new[] { new { row = 1, column = 0, value = new { objectId = -1, typeId = 25 } } },
            values = new { stringProperties = new[] { new { objectId = -1, typeId = 25, value = "M8" } } }
        });
        await Post(client, "PropertyOwner/ReplaceTablePropertyRow", new { owner = ticket, definition = Id(table), targetRow = 1, newPosition = 0 });
        await Post(client, "PropertyOwner/RemoveTablePropertyRow", new { owner = ticket, definition = Id(table), targetRow = 1 });
        var values = (await Post(client, "PropertyOwner/GetProperty", rows)).GetProperty("values");
        var row = Assert.Single(Assert.Single(values.GetProperty("tableProperties").EnumerateArray()).GetProperty("value").GetProperty("rows").EnumerateArray());
        var cell = row.GetProperty("cellValues")[0].GetProperty("objectId").GetInt32();
        Assert.Equal("M8", values.GetProperty("stringProperties").EnumerateArray().Single(v => v.GetProperty("objectId").GetInt32() == cell).GetProperty("value").GetString());

        await Post(client, "PropertyOwner/RemoveManyOwnProperties", new { owner = ticket, identifiers = new[] { Id(text) } });
        var left = Properties(await Post(client, "PropertyOwner/GetProperties", new { owner = ticket })).Select(p => p.GetProperty("definition").GetProperty("objectId").GetInt32());
        Assert.DoesNotContain(text.GetProperty("objectId").GetInt32(), left);
        Assert.Contains(table.GetProperty("objectId").GetInt32(), left);
    }

    [Fact]
    public async Task DefinitionIsUpdatedAndReadBackWithItsItemsColumnsAndUnits()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (group, define) = await DefinitionsAsync(client);
        var text = await define(9, "Grade");
        var updated = await Post(client, "PropertyDefinition/Update", new { objectId = text.GetProperty("objectId").GetInt32(), typeId = 9, name = "Steel grade", description = "EN 10027" });
        Assert.Equal("Steel grade", updated.GetProperty("name").GetString());
        // The V1 definition model carries no description: it is read back through the client API.
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
            Assert.Equal("EN 10027", ((IAbleToHaveRtfDescription)session.Objects.Get(ApiObjectIdentifier.Create(text.GetProperty("objectId").GetInt32(), 9))).Description.ToPlainText());

        var kind = await define(17, "Kind");
        foreach (var item in new[] { "Bolt", "Nut" })
            await Post(client, "PropertyDefinition/AddItem", new { identifier = Id(kind), stringValue = item });
        await Post(client, "PropertyDefinition/RemoveItem", new { identifier = Id(kind), stringValue = "Bolt" });
        Assert.Equal(["Nut"], (await Post(client, "PropertyDefinition/GetById", Id(kind))).GetProperty("enumItems").EnumerateArray().Select(i => i.GetProperty("value").GetString()));

        var table = await define(157, "Sizes");
        await Post(client, "PropertyDefinition/AddColumn", new { identifier = Id(table), columnIdentifier = Id(text) });
        await Post(client, "PropertyDefinition/UpdateColumn", new { identifier = Id(table), columnIdentifier = Id(text), nameInTable = "Grade", isMandatory = true });
        Assert.Equal(["Steel grade"], Names((await Post(client, "PropertyDefinition/GetById", Id(table))).GetProperty("tableColumns")));
        Assert.Equal(table.GetProperty("objectId").GetInt32(), Assert.Single((await Post(client, "PropertyDefinition/GetUsage", Id(text))).GetProperty("contracts").EnumerateArray()).GetProperty("objectId").GetInt32());
        await Post(client, "PropertyDefinition/RemoveColumn", new { identifier = Id(table), columnIdentifier = Id(text) });
        Assert.Empty((await Post(client, "PropertyDefinition/GetById", Id(table))).GetProperty("tableColumns").EnumerateArray());

        // A length: a measure entity with its basic unit, and a double definition of it lists the unit.
        var entity = await Post(client, "MeasureEntity/Create");
        var unit = await Post(client, "MeasureUnit/Create", Id(entity));
        await Post(client, "MeasureUnit/Update", new { objectId = unit.GetProperty("objectId").GetInt32(), typeId = 6, name = "metre", code = "m" + Suffix(), designation = "m" });
        Assert.Equal(unit.GetProperty("objectId").GetInt32(), (await Post(client, "MeasureEntity/Update", new { objectId = entity.GetProperty("objectId").GetInt32(), typeId = 5, name = NewName("Length"), basicUnit = Id(unit) }))
            .GetProperty("basicUnit").GetProperty("objectId").GetInt32());
        var length = await Post(client, "PropertyDefinition/Create", new { groupId = group.GetProperty("objectId").GetInt32(), typeId = 8, name = "Length", code = "c" + Suffix(), measureEntityId = entity.GetProperty("objectId").GetInt32() });
        Assert.Equal(["metre"], Names((await Post(client, "PropertyDefinition/GetById", Id(length))).GetProperty("measureUnits")));
        var other = await Post(client, "MeasureEntity/Create");
        await Post(client, "MeasureUnit/Delete", Id(await Post(client, "MeasureUnit/Create", Id(other))));
        await Post(client, "MeasureEntity/Delete", Id(other));
    }

    [Fact]
    public async Task DefinitionsAndGroupsAreFoundMovedAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (group, _) = await DefinitionsAsync(client);
        var code = "c" + Suffix();
        var text = await Post(client, "PropertyDefinition/Create", new { groupId = group.GetProperty("objectId").GetInt32(), typeId = 9, name = "Grade", code });
        Assert.Equal("Grade", (await Post(client, "PropertyDefinition/GetByAbsoluteCode", new { absoluteCode = "pd:" + code })).GetProperty("name").GetString());
        var sub = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(group), groupName = NewName("Sub") });
        await Post(client, "PropertyDefinitionGroup/Update", new { objectId = sub.GetProperty("objectId").GetInt32(), typeId = 20, name = "Steels", description = "d" });
        Assert.Equal(["Steels"], Names(await Post(client, "PropertyDefinitionGroup/GetByGroup", Id(group))));

        Assert.True((await Post(client, "PropertyDefinition/GetMoveToGroup", new { identifier = Id(text), group = Id(sub) })).GetBoolean());
        await Post(client, "PropertyDefinition/SetMoveToGroup", new { identifier = Id(text), group = Id(sub) });
        Assert.Equal(["Grade"], Names(await Post(client, "PropertyDefinition/GetByGroup", Id(sub))));
        await Post(client, "PropertyDefinition/Delete", Id(text));
        Assert.Empty((await Post(client, "PropertyDefinition/GetByGroup", Id(sub))).EnumerateArray());

        var other = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/GetById", Id(await Post(client, "PropertyDefinitionCatalog/Get")))), groupName = NewName("Other") });
        await Post(client, "PropertyDefinitionGroup/Delete", Id(sub));
        await Post(client, "PropertyDefinitionGroup/DeleteMany", new { groupIds = new[] { other.GetProperty("objectId").GetInt32() } });
        var all = Names(await Post(client, "PropertyDefinitionGroup/GetAllInCatalog")).ToList();
        Assert.Contains(group.GetProperty("name").GetString(), all);
        Assert.DoesNotContain(other.GetProperty("name").GetString(), all);
    }

    [Fact]
    public async Task ElementIsFoundByUidLocationAndGroupAndRealizesAConcept()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (group, element) = await ElementAsync(client);
        var concept = await Post(client, "Concept/Create", new { name = NewName("Pump") });
        var objectId = element.GetProperty("objectId").GetInt32();
        var uid = element.GetProperty("id").GetString();

        Assert.Equal(objectId, (await Post(client, "PropertyOwner/GetByUid", new { id = uid })).GetProperty("propertyOwner").GetProperty("objectId").GetInt32());
        var catalog = await Post(client, "ElementCatalog/GetById", Id(group.GetProperty("parentCatalog")));
        var located = await client.PostAsync("api/v1/PropertyOwner/GetByLocation", new StringContent(catalog.GetProperty("id").GetString() + "/" + uid, Encoding.UTF8, "text/plain"));
        Assert.Equal(objectId, (await Json(located)).GetProperty("propertyOwner").GetProperty("objectId").GetInt32());
        var page = await Post(client, "PropertyOwner/GetByGroup", new { parentGroup = Id(group), pageNumber = 1, pageSize = 10 });
        Assert.Equal(objectId, Assert.Single(page.GetProperty("items").EnumerateArray()).GetProperty("objectId").GetInt32());

        bool Realized(JsonElement owner) => owner.GetProperty("allContracts").EnumerateArray().Any(c => c.GetProperty("objectId").GetInt32() == concept.GetProperty("objectId").GetInt32());
        await Post(client, "PropertyOwner/Realizes", new { owner = Id(element), concepts = new[] { new { identifier = Id(concept) } } });
        Assert.True(Realized(await Post(client, "PropertyOwner/GetById", Id(element))));
        await Post(client, "PropertyOwner/RemoveManyOwnConcepts", new { owner = Id(element), identifiers = new[] { Id(concept) } });
        Assert.False(Realized(await Post(client, "PropertyOwner/GetById", Id(element))));
        await Post(client, "PropertyOwner/AddManyOwnConcepts", new { owner = Id(element), items = new[] { Id(concept) } });
        Assert.True(Realized(await Post(client, "PropertyOwner/GetById", Id(element))));

        Assert.Equal("null", await Text(client, "PropertyOwner/GetTileImage", Id(element)));
        await Post(client, "PropertyOwner/ReevaluateGroupFormulas", Id(group));
        await Post(client, "PropertyOwner/ReevaluateElementFormulas", Id(element));
    }

    [Fact]
    public async Task FormulaIsAppointedToAGroupFoundAmongRecentAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (group, _) = await ElementAsync(client);
        var concept = await Post(client, "Concept/Create", new { name = NewName("Pump") });
        var (_, define) = await DefinitionsAsync(client);
        var source = await Post(client, "ConceptPropertySource/Create", new { concept = Id(concept), propertyDefinition = Id(await define(7, "Power")) });

        // No V1 route creates a formula: it is made through the client API, as the desktop client does.
        (object Id, string Uid, string Code) formula;
        using (var session = UserSession(fixture, await UserApi.StorageIdAsync(fixture)))
        {
            var transaction = session.Objects.StartTransaction();
            var catalog = session.Objects.FormulaCatalog;
            // The client's formula catalog carries CreateFormulaGroup; 027's interface does not declare it.
            var formulas = (IFormulaGroup)catalog.GetType().GetMethod("CreateFormulaGroup")!.Invoke(catalog, [NewName("Formulas"), null, ObjectStorageType.Persistent])!;
            var created = formulas.CreateFormula("Power", "1+1", "f" + Suffix());
            transaction.Commit();
            formula = (new { objectId = created.Identifier.ObjectId, typeId = (int)created.Identifier.ObjectType }, created.Id.ToString(), created.Code);
        }
        var id = formula.Id;
        Assert.Equal("Power", (await Post(client, "Formula/GetById", id)).GetProperty("name").GetString());
        Assert.Equal("Power", (await Post(client, "Formula/GetByUid", new { id = formula.Uid })).GetProperty("name").GetString());
        Assert.Equal("Power", (await Post(client, "Formula/GetByCode", new { code = formula.Code })).GetProperty("name").GetString());

        await Post(client, "Formula/AddToFormulaAppointer", new { formulaAppointer = Id(group), formulaTargetQualifier = Id(source), formula = id });
        var appointed = Assert.Single(Assert.Single((await Post(client, "Formula/GetByFormulaAppointer", Id(group))).EnumerateArray()).GetProperty("appointedFormulas").EnumerateArray());
        Assert.Equal("Power", appointed.GetProperty("formula").GetProperty("name").GetString());
        Assert.Equal(["Power"], Names(await Post(client, "Formula/GetRecent", Id(source))));
        Assert.Equal(["Power"], Names((await Post(client, "Formula/GetRecentList", new { evaluatedAttribute = Id(source), pageNumber = 1, pageSize = 10 })).GetProperty("items")));
        await Post(client, "Formula/Delete", id);
        Assert.False((await client.PostAsJsonAsync("api/v1/Formula/GetById", id)).IsSuccessStatusCode);
    }
}
