using System.Text.Json;
using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// The V1 tree routes below their roots (scopes, search, favourites, definitions, links, security), the
/// table columns, and what a session reads after its own and another session's commits.
/// </summary>
[Collection("WebHost")]
public class TreeNodesApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static object Node(JsonElement node) => Id(node.GetProperty("nodeObject"));

    private static JsonElement Items(JsonElement page) => page.GetProperty("items");

    private static JsonElement Named(JsonElement page, string name) =>
        Items(page).EnumerateArray().Single(n => n.GetProperty("name").GetString() == name);

    /// <summary>Reference, catalog, group and element "R-", "C-", "G-", "E-" + suffix through the API.</summary>
    private static async Task<(string S, JsonElement Reference, JsonElement Catalog, JsonElement Group, JsonElement Element)> Classify(HttpClient client)
    {
        var s = Suffix();
        var reference = await Post(client, "Reference/Create", new { name = "R-" + s });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + s });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + s });
        return (s, reference, catalog, group, await Post(client, "Element/Create", new { parentGroup = Id(group), name = "E-" + s }));
    }

    [Fact]
    public async Task ScopeSearchViewpointAndFavouriteTreesShowTheElement()
    {
        var client = await SignedInAsync(fixture);
        var (s, reference, _, group, element) = await Classify(client);

        var classification = Items(await Post(client, "Tree/GetClassification", new { options = 2 }))[0];
        Named(await Post(client, "Tree/GetClassificationReference", new { parentNodeObject = Node(classification), pageNumber = 1, pageSize = 500, options = 2 }), "R-" + s);
        Assert.Equal("G-" + s, (await Post(client, "Tree/GetClassificationNode", Id(group))).GetProperty("name").GetString());
        Assert.Equal("E-" + s, (await Post(client, "Tree/FindNode", new { parentObject = Id(group), originalObject = Id(element) })).GetProperty("name").GetString());
        var scopes = new[] { new { identifier = Id(group) } };
        Assert.Equal("G-" + s, Assert.Single((await Post(client, "Tree/GetScopeClassificationFilterItems", new { scopes })).GetProperty("groups").EnumerateArray())
            .GetProperty("instance").GetProperty("name").GetString());
        var root = Items(await Post(client, "Tree/GetScopeClassification", new { scopes }))[0];
        Assert.Equal(["R-" + s], Names(Items(await Post(client, "Tree/GetScopeClassificationNodeChildren", new { scopes, parentNodeObject = Node(root), startIndex = 0, endIndex = 99 }))));
        Assert.Equal("G-" + s, (await Post(client, "Tree/GetScopeClassificationNode", new { nodeObject = Id(group) })).GetProperty("name").GetString());

        // The name condition of the default search condition, by the element's name.
        var condition = await Post(client, "Search/GetDefaultSearchCondition");
        var operation = condition.GetProperty("definitionMetaData").GetProperty("compareOperationsMetadata").EnumerateArray()
            .First(o => !o.GetProperty("isNullValue").GetBoolean()).GetProperty("operation").GetInt32();
        var search = new
        {
            ownerScope = Id(reference), options = 2,
            condition = new { enabled = true, intersectionType = 1, simpleConditions = new[] { new { enabled = true, searchConditionTargetQualifier = condition.GetProperty("searchConditionTargetQualifier"), operation, options = 0, value = new { objectId = -1, typeId = 25 } } } },
            values = new { stringProperties = new[] { new { objectId = -1, typeId = 25, value = "E-" + s } } }
        };
        var found = Named(await Post(client, "Tree/GetPropertySearch", search), "R-" + s);
        Assert.Equal(["C-" + s], Names(Items(await Post(client, "Tree/GetPropertySearchNodeChildren", new
            { search.ownerScope, search.options, search.condition, search.values, nodeObject = Node(found), pageNumber = 1, pageSize = 50 }))));

        var viewpoints = await Post(client, "ViewpointCatalog/GetByReference", Id(reference));
        await Post(client, "ViewpointGroup/Create", new { parentGroup = Id(viewpoints), name = "V-" + s });
        Assert.Equal(["V-" + s], Names(Items(await Post(client, "Tree/GetViewpointNode", new { nodeObject = Id(viewpoints), pageNumber = 1, pageSize = 50 }))));

        await Post(client, "Favorites/Add", new { owner = Id(await Post(client, "FavoritesCatalog/Get")), item = Id(element) });
        var favourites = Items(await Post(client, "Tree/GetFavorites"))[0];
        Assert.Equal(favourites.GetProperty("name").GetString(), (await Post(client, "Tree/GetFavoritesNode", Node(favourites))).GetProperty("name").GetString());
        Assert.Contains("E-" + s, Names(Items(await Post(client, "Tree/GetFavoritesNodeChildren", new { nodeObject = Node(favourites), pageNumber = 1, pageSize = 50 }))));
    }

    [Fact]
    public async Task DefinitionConceptMeasureAndLinkTreesAreBrowsed()
    {
        var client = await SignedInAsync(fixture);
        var s = Suffix();
        var concept = await Post(client, "Concept/Create", new { name = "K-" + s });
        var definitions = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get")), groupName = "PG-" + s });
        var power = await Post(client, "PropertyDefinition/Create", new { typeId = 9, name = "Power", code = "P" + s, groupId = definitions.GetProperty("objectId").GetInt32() });
        await Post(client, "ConceptPropertySource/Create", new { concept = Id(concept), propertyDefinition = Id(power) });

        var group = Named(await Post(client, "Tree/GetPropDefClassification", new { pageNumber = 1, pageSize = 500 }), "PG-" + s);
        Assert.Equal("PG-" + s, (await Post(client, "Tree/GetPropDefClassificationNode", Node(group))).GetProperty("name").GetString());
        Assert.Equal(["Power"], Names(Items(await Post(client, "Tree/GetPropDefClassificationNodeChildren", new { nodeObject = Node(group), pageNumber = 1, pageSize = 50 }))));
        Assert.Contains("K-" + s, Names(Items(await Post(client, "Tree/GetConceptClassification", new { pageNumber = 1, pageSize = 500 }))));
        Assert.Equal("K-" + s, (await Post(client, "Tree/GetConceptClassificationNode", Id(concept))).GetProperty("name").GetString());
        Assert.Equal(JsonValueKind.Array, Items(await Post(client, "Tree/GetConceptClassificationNodeChildren", new { nodeObject = Id(concept), pageNumber = 1, pageSize = 50 })).ValueKind);
        Assert.NotEmpty(Items(await Post(client, "Tree/GetConceptPropertySource", new { pageNumber = 1, pageSize = 50 })).EnumerateArray());
        Assert.Equal("K-" + s, (await Post(client, "Tree/GetConceptPropertySourceNode", Id(concept))).GetProperty("name").GetString());
        Assert.Equal(["Power"], Names(Items(await Post(client, "Tree/GetConceptPropertySourceNodeChildren", new { nodeObject = Id(concept), pageNumber = 1, pageSize = 50 }))));
        var catalog = (await Classify(client)).Catalog;
        Assert.NotEmpty(Items(await Post(client, "Tree/GetOwnConceptPropertySource", new { identifier = Id(catalog), pageNumber = 1, pageSize = 50 })).EnumerateArray());
        Assert.Equal(JsonValueKind.Array, Items(await Post(client, "Tree/GetFormula", new { pageNumber = 1, pageSize = 50 })).ValueKind);

        var entity = Items(await Post(client, "Tree/GetMeasureClassification", new { pageNumber = 1, pageSize = 500 }))[0];
        Assert.Equal(entity.GetProperty("name").GetString(), (await Post(client, "Tree/GetMeasureClassificationNode", Node(entity))).GetProperty("name").GetString());
        Assert.NotEmpty(Items(await Post(client, "Tree/GetMeasureClassificationNodeChildren", new { nodeObject = Node(entity), pageNumber = 1, pageSize = 50 })).EnumerateArray());

        var linkGroup = await Post(client, "LinkDefinition/CreateLinkDefGroup", new { name = "LG-" + s });
        await Post(client, "LinkDefinition/CreateLinkDefinition", new { parentLinkDefGroup = Id(linkGroup), sourceName = "Bolt", destinationName = "Nut" });
        var linkCatalog = Items(await Post(client, "Tree/GetLinkDefClassification"))[0];
        Assert.Contains("LG-" + s, Names(Items(await Post(client, "Tree/GetLinkDefClassificationNodeChildren", new { nodeObject = Node(linkCatalog), pageNumber = 1, pageSize = 50 }))));
        Assert.Equal("LG-" + s, (await Post(client, "Tree/GetLinkDefClassificationNode", Id(linkGroup))).GetProperty("name").GetString());
    }

    [Fact]
    public async Task SearchTreePageAfterAGroupsChildrenHoldsTheCatalogsNextGroup()
    {
        var client = await SignedInAsync(fixture);
        var s = Suffix();
        var reference = await Post(client, "Reference/Create", new { name = "R-" + s });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + s });
        foreach (var (name, count) in new[] { ("A-" + s, 2), ("B-" + s, 1), ("D-" + s, 1) })
        {
            var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name });
            for (var i = 0; i < count; i++)
                await Post(client, "Element/Create", new { parentGroup = Id(group), name = "E-" + s });
        }

        var condition = await Post(client, "Search/GetDefaultSearchCondition");
        var operation = condition.GetProperty("definitionMetaData").GetProperty("compareOperationsMetadata").EnumerateArray()
            .First(o => !o.GetProperty("isNullValue").GetBoolean()).GetProperty("operation").GetInt32();
        var search = new
        {
            ownerScope = Id(reference), options = 2,
            condition = new { enabled = true, intersectionType = 1, simpleConditions = new[] { new { enabled = true, searchConditionTargetQualifier = condition.GetProperty("searchConditionTargetQualifier"), operation, options = 0, value = new { objectId = -1, typeId = 25 } } } },
            values = new { stringProperties = new[] { new { objectId = -1, typeId = 25, value = "E-" + s } } }
        };
        Task<JsonElement> Children(JsonElement node, int pageNumber, int pageSize) => Post(client, "Tree/GetPropertySearchNodeChildren", new
            { search.ownerScope, search.options, search.condition, search.values, nodeObject = Node(node), pageNumber, pageSize, filterOptions = 1 });

        var found = Named(await Post(client, "Tree/GetPropertySearch", search), "R-" + s);
        var catalogNode = Items(await Children(found, 1, 50))[0];
        var groups = Names(Items(await Children(catalogNode, 1, 50))).ToList();
        Assert.Equal(3, groups.Count);

        // Page 1 of the catalog's groups, then page 1 of the first group's elements, then page 2 of the groups.
        var first = Items(await Children(catalogNode, 1, 1))[0];
        Assert.Equal(groups[0], first.GetProperty("name").GetString());
        Assert.Equal(["E-" + s], Names(Items(await Children(first, 1, 1))));
        Assert.Equal([groups[1]], Names(Items(await Children(catalogNode, 2, 1))));
    }

    [Fact]
    public async Task DefinitionTreeFilteredByCodeOrDescriptionMarksTheDefinitionThatMatches()
    {
        var client = await SignedInAsync(fixture);
        var s = Suffix();
        var definitions = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get")), groupName = "PG-" + s });
        await Post(client, "PropertyDefinition/Create", new { typeId = 9, name = "Power", code = "P" + s, description = "Rated shaft W" + s + " output", groupId = definitions.GetProperty("objectId").GetInt32() });

        // By code only (4), then by description only (2): "Power" matches through that field alone.
        foreach (var (filterString, filterOptions) in new[] { ("P" + s, 4), ("W" + s, 2) })
        {
            var group = Named(await Post(client, "Tree/GetPropDefClassification", new { pageNumber = 1, pageSize = 500, filterString, filterOptions }), "PG-" + s);
            var power = Named(await Post(client, "Tree/GetPropDefClassificationNodeChildren", new { nodeObject = Node(group), pageNumber = 1, pageSize = 50, filterString, filterOptions }), "Power");
            Assert.True(power.GetProperty("filterConditionApply").GetBoolean(), filterString);
        }
    }

    [Fact]
    public async Task LinkTreesOfAnElementListItsLinkAndEnds()
    {
        var client = await SignedInAsync(fixture);
        var (s, _, _, group, bolt) = await Classify(client);
        var nut = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "F-" + s });
        var linkGroup = await Post(client, "LinkDefinition/CreateLinkDefGroup", new { name = "LG-" + s });
        var definition = await Post(client, "LinkDefinition/CreateLinkDefinition", new { parentLinkDefGroup = Id(linkGroup), sourceName = "Bolt", destinationName = "Nut" });
        var source = definition.GetProperty("source");
        // No V1 route sets an end's scopes: the group becomes the scope of both ends through the client API.
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
        {
            var apiDefinition = session.Objects.Get(ApiObjectIdentifier.Create(definition.GetProperty("objectId").GetInt32(), definition.GetProperty("typeId").GetInt32()));
            var apiGroup = session.Objects.Get(ApiObjectIdentifier.Create(group.GetProperty("objectId").GetInt32(), group.GetProperty("typeId").GetInt32()));
            var transaction = session.Objects.StartTransaction();
            foreach (var end in new[] { "Source", "Destination" })
            {
                var linkEnd = apiDefinition.GetType().GetProperty(end)!.GetValue(apiDefinition)!;
                linkEnd.GetType().GetMethod("AddScope")!.Invoke(linkEnd, [apiGroup]);
            }
            transaction.Commit();
        }
        await Post(client, "LinkInstance/CreateLinkElements", new { linkDefinitionEnd = Id(source), element = Id(bolt), elementToLinks = new[] { Id(nut) } });
        int elementId = bolt.GetProperty("objectId").GetInt32(), endId = source.GetProperty("objectId").GetInt32();

        var link = Items(await Post(client, "Tree/GetElementLinks", new { elementId, pageNumber = 1, pageSize = 50 })).EnumerateArray()
            .Single(n => n.GetProperty("nodeObject").GetProperty("objectId").GetInt32() == endId);
        Assert.Equal(1, (await Post(client, "Tree/GetElementLinksNode", new { objectId = endId, typeId = source.GetProperty("typeId").GetInt32(), elementId, linkDefinitionEndId = endId })).GetProperty("count").GetInt32());
        // The linked element is reached from the end's node down its classification.
        var node = Items(await Post(client, "Tree/GetElementLinksNodeChildren", new { elementId, linkDefinitionEndId = endId, nodeObject = Node(link), pageNumber = 1, pageSize = 50 }))[0];
        Assert.Equal("R-" + s, node.GetProperty("name").GetString());

        Assert.Equal("LG-" + s, (await Post(client, "Tree/GetElementLinkableEndsNode", new { elementId, objectId = linkGroup.GetProperty("objectId").GetInt32(), typeId = linkGroup.GetProperty("typeId").GetInt32() })).GetProperty("name").GetString());
        var ends = Items(await Post(client, "Tree/GetElementLinkableEnds", new { elementId }))[0];
        Assert.Contains("LG-" + s, Names(Items(await Post(client, "Tree/GetElementLinkableEndsNodeChildren", new { elementId, nodeObject = Node(ends), pageNumber = 1, pageSize = 50 }))));
        Assert.Contains("Bolt  ↔ Nut: Bolt", Names(Items(await Post(client, "Tree/GetElementLinkableEndsNodeChildren", new { elementId, nodeObject = Id(linkGroup), pageNumber = 1, pageSize = 50 }))));
    }

    [Fact]
    public async Task SecurityTreeListsADepartmentAndItsPosition()
    {
        var s = Suffix();
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
        {
            var transaction = session.Objects.StartTransaction();
            session.SecurityManager.CreateDepartment("D-" + s).CreatePosition("P-" + s);
            transaction.Commit();
        }
        var client = await SignedInAsync(fixture);

        var department = Named(await Post(client, "Tree/GetSecurity", new { pageNumber = 1, pageSize = 50 }), "D-" + s);
        Assert.Equal("D-" + s, (await Post(client, "Tree/GetSecurityNode", Node(department))).GetProperty("name").GetString());
        Assert.Equal(["P-" + s], Names(Items(await Post(client, "Tree/GetSecurityNodeChildren", new { parentNodeObject = Node(department), pageNumber = 1, pageSize = 50 }))));
    }

    [Fact]
    public async Task ColumnGetsAMeasureUnitAndIsDeleted()
    {
        var client = await SignedInAsync(fixture);
        var (s, _, _, group, _) = await Classify(client);
        // A measure with more than one unit, and a real-number definition measured in it.
        var entity = Items(await Post(client, "Tree/GetMeasureClassification", new { pageNumber = 1, pageSize = 500 })).EnumerateArray().First(e => e.GetProperty("count").GetInt32() > 1);
        var unit = Items(await Post(client, "Tree/GetMeasureClassificationNodeChildren", new { nodeObject = Node(entity), pageNumber = 1, pageSize = 50 }))[1];
        var definitions = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get")), groupName = "PG-" + s });
        var mass = await Post(client, "PropertyDefinition/Create", new { typeId = 8, name = "Mass", code = "M" + s, groupId = definitions.GetProperty("objectId").GetInt32(), measureEntityId = entity.GetProperty("nodeObject").GetProperty("objectId").GetInt32() });
        var structureItem = Id(group);

        await Post(client, "Table/SetOverrideSettings", new { structureItem, isOverridden = true });
        var column = Assert.Single((await Post(client, "Table/CreateTableColumnDefinition", new { structureItem, tableColumnDefinition = Id(mass) })).GetProperty("tableColumnDefinitions").EnumerateArray());
        await Post(client, "Table/UpdateMeasureUnitOfColumn", new { tableColumnDefinition = Id(column), measureUnit = Node(unit) });
        var settings = await Post(client, "Table/GetSettings", new { structureItem });
        Assert.Equal(unit.GetProperty("name").GetString(), settings.GetProperty("tableColumnDefinitions")[0].GetProperty("measureUnit").GetProperty("name").GetString());
        Assert.Equal(JsonValueKind.Array, (await Post(client, "Table/GetColumnsInfo", new { group = structureItem })).GetProperty("contracts").ValueKind);
        Assert.Equal(JsonValueKind.Object, (await Post(client, "Table/GetFilterValues", new { propertyQualifier = Id(mass) })).ValueKind);
        await Post(client, "Table/SetInheritanceSettings", new { structureItem, inherit = false });
        Assert.False((await Post(client, "Table/GetSettings", new { structureItem })).GetProperty("inherit").GetBoolean());

        await Post(client, "Table/DeleteTableColumnDefinition", new { structureItem, tableColumnDefinition = Id(column) });
        Assert.Empty((await Post(client, "Table/GetSettings", new { structureItem })).GetProperty("tableColumnDefinitions").EnumerateArray());
        await Post(client, "Table/UpdateColumnsForUser", new { structureItem, tableColumnDefinitions = new[] { Id(mass) } });
        await Post(client, "Table/ResetSettingsForUser", new { structureItem });
    }

    [Fact]
    public async Task SessionReadsItsOwnRenameAndAnotherSessionsLaterRename()
    {
        var client = await SignedInAsync(fixture);
        var s = Suffix();
        int referenceId;
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
        {
            var transaction = session.Objects.StartTransaction();
            referenceId = session.Objects.CreateReference("R-" + s).ObjectId;
            transaction.Commit();
        }
        // A catalog another session made, renamed through the API and read back by the API's session.
        var reference = new { objectId = referenceId, typeId = 48 };
        var catalog = await Post(client, "ViewpointCatalog/GetByReference", reference);
        var renamed = await Post(client, "ViewpointCatalog/Update", new { objectId = catalog.GetProperty("objectId").GetInt32(), typeId = catalog.GetProperty("typeId"), name = "Sketches" });
        Assert.Equal("Sketches", renamed.GetProperty("name").GetString());
        Assert.Equal("Sketches", (await Post(client, "ViewpointCatalog/GetByReference", reference)).GetProperty("name").GetString());

        // An element the API made and another open session renames afterwards: the API's session follows.
        var elementCatalog = await Post(client, "ElementCatalog/Create", new { reference, name = "C-" + s });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(elementCatalog), name = "G-" + s });
        var element = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "E-" + s });
        Assert.Equal("E-" + s, (await Post(client, "Element/GetById", Id(element))).GetProperty("name").GetString());
        using (var session = UserSession(fixture, await StorageIdAsync(fixture)))
        {
            var apiElement = session.Objects.Get<IElement>(ApiObjectIdentifier.Create(element.GetProperty("objectId").GetInt32(), element.GetProperty("typeId").GetInt32()));
            var transaction = session.Objects.StartTransaction();
            apiElement.Name = "Renamed-" + s;
            transaction.Commit();
        }
        var name = "";
        // The sessions take others' commits every few seconds.
        for (var i = 0; i < 40 && name != "Renamed-" + s; i++, await Task.Delay(500))
            name = (await Post(client, "Element/GetById", Id(element))).GetProperty("name").GetString();
        Assert.Equal("Renamed-" + s, name);
    }
}
