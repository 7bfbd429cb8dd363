using System.Text.Json;
using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Compatible elements through a link definition's comparing condition; the formula tree and a formula evaluated on a property.</summary>
[Collection("WebHost")]
public class CompatibilityApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static int ObjectId(JsonElement item) => item.GetProperty("objectId").GetInt32();

    private static ApiObjectIdentifier Identifier(JsonElement item) => ApiObjectIdentifier.Create(ObjectId(item), item.GetProperty("typeId").GetInt32());

    [Fact]
    public async Task ElementOfTheSameNameIsCompatibleAtTheOtherEnd()
    {
        var client = await SignedInAsync(fixture);
        var (references, groups, elements) = (new List<JsonElement>(), new List<JsonElement>(), new List<JsonElement>());
        foreach (var names in new[] { new[] { "Bolt X" }, new[] { "Bolt X", "Nut Y" } })
        {
            references.Add(await Post(client, "Reference/Create", new { name = NewName("R") }));
            var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(references[^1]), name = "C" });
            groups.Add(await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G" }));
            foreach (var name in names)
                elements.Add(await Post(client, "Element/Create", new { parentGroup = Id(groups[^1]), name }));
        }
        var definition = await Post(client, "LinkDefinition/CreateLinkDefinition", new
            { parentLinkDefGroup = Id(await Post(client, "LinkDefinition/CreateLinkDefGroup", new { name = NewName("L") })), sourceName = "A", destinationName = "B" });
        // No V1 route sets an end's scope: each catalog's group becomes one end's scope through the client API.
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
        {
            var apiDefinition = session.Objects.Get(Identifier(definition));
            var transaction = session.Objects.StartTransaction();
            foreach (var (end, group) in new[] { ("Source", groups[0]), ("Destination", groups[1]) })
            {
                var linkEnd = apiDefinition.GetType().GetProperty(end)!.GetValue(apiDefinition)!;
                linkEnd.GetType().GetMethod("AddScope")!.Invoke(linkEnd, [session.Objects.Get(Identifier(group))]);
            }
            transaction.Commit();
        }
        // The comparing condition compares the name ("Наименование") at both ends.
        var qualifier = (await Post(client, "Search/GetDefaultSearchCondition")).GetProperty("searchConditionTargetQualifier");
        var comparing = await Post(client, "LinkDefinition/CreateComparingConditionDefinition", new { linkDefinition = Id(definition), name = "Same name" });
        foreach (var end in new[] { "source", "destination" })
            await Post(client, "LinkDefinition/AddPropertyQualifier", new { comparingConditionDefinitionEndId = ObjectId(comparing.GetProperty(end)), propertyQualifierIdentifier = qualifier });

        var (bolt, source, destination) = (ObjectId(elements[0]), ObjectId(definition.GetProperty("source")), ObjectId(definition.GetProperty("destination")));
        var found = await Post(client, "Search/GetCompabilityElements", new { elementId = bolt, linkDefinitionEndId = destination, pageNumber = 1, pageSize = 10 });
        Assert.Equal(ObjectId(elements[1]), ObjectId(Assert.Single(found.GetProperty("items").EnumerateArray())));

        // The tree lists the found element's reference, for each request anew.
        async Task<JsonElement> Root(int end) => Assert.Single((await Post(client, "Tree/GetCompabilityElements", new { elementId = bolt, linkDefinitionEndId = end, options = 1 })).GetProperty("items").EnumerateArray());
        Assert.Equal(ObjectId(references[0]), ObjectId((await Root(source)).GetProperty("nodeObject")));
        var reference = await Root(destination);
        Assert.Equal(ObjectId(references[1]), ObjectId(reference.GetProperty("nodeObject")));
        var catalogs = await Post(client, "Tree/GetCompabilityElementsNodeChildren", new { nodeObject = Id(reference), elementId = bolt, linkDefinitionEndId = destination, pageNumber = 1, pageSize = 10, options = 1 });
        Assert.Equal(["C"], Names(catalogs.GetProperty("items")));
    }

    [Fact]
    public async Task FormulaTreeListsAFormulaThatEvaluatesATicketProperty()
    {
        var client = await SignedInAsync(fixture);
        var ticket = await Post(client, "Ticket/Create", new { name = NewName("T"), description = "d" });
        object formula, source;
        var groupName = NewName("Formulas");
        // No V1 route creates a formula: it is made through the client API (see PropertyOwnerApiTests).
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
        {
            var transaction = session.Objects.StartTransaction();
            var catalog = session.Objects.FormulaCatalog;
            var formulas = (IFormulaGroup)catalog.GetType().GetMethod("CreateFormulaGroup")!.Invoke(catalog, [groupName, null, ObjectStorageType.Persistent])!;
            var created = formulas.CreateFormula("Sum", "1+1", "f" + Suffix());
            transaction.Commit();
            formula = new { objectId = created.Identifier.ObjectId, typeId = (int)created.Identifier.ObjectType };
            // The ticket's name, a string property of its concept.
            var name = ((IPropertyOwner)session.Objects.Get(Identifier(ticket))).Properties.First(p => p.ContractPropertySource != null).ContractPropertySource;
            source = new { objectId = name.Identifier.ObjectId, typeId = (int)name.Identifier.ObjectType };
        }
        var group = (await Post(client, "Tree/GetFormula", new { pageNumber = 1, pageSize = 100 })).GetProperty("items").EnumerateArray().Single(n => n.GetProperty("name").GetString() == groupName);
        Assert.Equal(groupName, (await Post(client, "Tree/GetFormulaNode", Id(group))).GetProperty("name").GetString());
        Assert.Equal(["Sum"], Names((await Post(client, "Tree/GetFormulaNodeChildren", new { nodeObject = Id(group), pageNumber = 1, pageSize = 10 })).GetProperty("items")));
        Assert.Equal("Sum", (await Post(client, "Tree/GetFormulaNode", formula)).GetProperty("name").GetString());

        Assert.Equal("2", (await Post(client, "Formula/EvaluateProperty", new { formula, conceptPropertySource = source, propertyOwner = Id(ticket) })).GetString());
    }
}
