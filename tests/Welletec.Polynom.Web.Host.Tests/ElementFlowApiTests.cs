using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>A use check through the V1 routes: an element with two property values, a file and a search.</summary>
[Collection("WebHost")]
public class ElementFlowApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task ElementGetsTwoValuesAndAFileAndIsFoundByItsValue()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var suffix = Guid.NewGuid().ToString("N")[..8];

        // Classification: reference, catalog, group and element, browsed from the tree's root down to the element.
        var reference = await Post(client, "Reference/Create", new { name = "R-" + suffix });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + suffix });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + suffix });
        var element = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "E-" + suffix });
        var node = (await Post(client, "Tree/GetClassification", new { options = 2 })).GetProperty("items")[0];
        foreach (var nodeName in new[] { "R-", "C-", "G-", "E-" }.Select(prefix => prefix + suffix))
            node = (await Post(client, "Tree/GetClassificationNodeChildren",
                    new { parentNodeObject = Id(node.GetProperty("nodeObject")), pageNumber = 1, pageSize = 1000, options = 2 }))
                .GetProperty("items").EnumerateArray().Single(n => n.GetProperty("name").GetString() == nodeName);
        Assert.Equal(1, (await Post(client, "Table/GetTable", new { structureItem = Id(group), pageNumber = 1, pageSize = 10 })).GetProperty("totalCount").GetInt32());

        // Two values: a new name and a restricted applicability. (The element's own properties are hidden by the
        // licence check that refuses every group property owner's protection, so they take no values here.)
        var properties = await Post(client, "PropertyOwner/GetProperties", new { owner = Id(element) });
        var owned = properties.GetProperty("propertyOwner").GetProperty("properties").EnumerateArray().ToList();
        var nameValue = properties.GetProperty("values").GetProperty("stringProperties").EnumerateArray()
            .Single(v => v.GetProperty("value").GetString() == "E-" + suffix).GetProperty("objectId").GetInt32();
        var name = owned.Single(p => p.GetProperty("value") is { ValueKind: JsonValueKind.Object } v
                                     && v.GetProperty("objectId").GetInt32() == nameValue && v.GetProperty("typeId").GetInt32() == 25);
        var applicability = owned.Single(p => p.GetProperty("definition").GetProperty("typeId").GetInt32() == 17);
        var restricted = (await Post(client, "PropertyDefinition/GetById", Id(applicability.GetProperty("definition"))))
            .GetProperty("enumItems")[1].GetProperty("value").GetString();
        await Post(client, "PropertyOwner/SetPropertyValues", new
        {
            owner = Id(element),
            properties = new[]
            {
                new { definition = Id(name.GetProperty("definition")), contract = Id(name.GetProperty("contract")), value = new { objectId = -1, typeId = 25 } },
                new { definition = Id(applicability.GetProperty("definition")), contract = Id(applicability.GetProperty("contract")), value = new { objectId = -2, typeId = 32 } }
            },
            values = new
            {
                stringProperties = new[] { new { objectId = -1, typeId = 25, value = "N-" + suffix } },
                enumProperties = new[] { new { objectId = -2, typeId = 32, value = restricted } }
            }
        });
        var values = (await Post(client, "PropertyOwner/GetProperties", new { owner = Id(element) })).GetProperty("values");
        Assert.Contains("N-" + suffix, values.GetProperty("stringProperties").EnumerateArray().Select(v => v.GetProperty("value").GetString()));
        Assert.Contains(restricted, values.GetProperty("enumProperties").EnumerateArray().Select(v => v.GetProperty("value").GetString()));

        // A file: uploaded into a document of the reference's document catalog that the element owns, and read back.
        var documentGroup = await Post(client, "DocumentGroup/Create",
            new { parentGroup = Id(await Post(client, "DocumentCatalog/GetByReference", Id(reference))), name = "Drawings" });
        var document = await Post(client, "Document/Create", new { parentGroup = Id(documentGroup), name = "Gear drawing" });
        var body = "gear: module 2, 40 teeth"u8.ToArray();
        var uploaded = await client.PostAsync("api/v1/File/Upload", new MultipartFormDataContent { { new ByteArrayContent(body), "file", "gear.txt" } });
        var temporaryFileName = (await uploaded.Content.ReadAsStringAsync()).Trim('"');
        Assert.True(uploaded.IsSuccessStatusCode, temporaryFileName);
        await Text(client, "File/AddToDocument", new
        {
            document = Id(document), fileName = "gear.txt", temporaryFileName, creationDate = DateTime.UtcNow, modificationDate = DateTime.UtcNow
        });
        await Post(client, "DocumentOwner/LinkDocuments", new { documentOwnerObject = Id(element), documentObjects = new[] { Id(document) } });
        var ownedDocument = Assert.Single((await Post(client, "OwnedDocument/GetByElement", Id(element))).EnumerateArray());
        Assert.Equal("Gear drawing", ownedDocument.GetProperty("document").GetProperty("name").GetString());
        var file = Assert.Single((await Post(client, "File/GetByDocument", Id(document))).EnumerateArray());
        var download = await client.PostAsJsonAsync("api/v1/File/Download", new { fileName = (await Text(client, "File/GetNameById", Id(file))).Trim('"') });
        Assert.Equal(body, await download.Content.ReadAsByteArrayAsync());

        // Property search: the reference's elements with the new name.
        var condition = await Post(client, "Search/GetDefaultSearchCondition");
        var operation = condition.GetProperty("definitionMetaData").GetProperty("compareOperationsMetadata").EnumerateArray()
            .First(o => !o.GetProperty("isNullValue").GetBoolean()).GetProperty("operation").GetInt32();
        var found = await Post(client, "Search/ExecutePropertySearch", new
        {
            ownerScope = Id(reference), pageNumber = 1, pageSize = 10,
            condition = new
            {
                enabled = true, intersectionType = 1,
                simpleConditions = new[] { new { enabled = true, searchConditionTargetQualifier = condition.GetProperty("searchConditionTargetQualifier"), operation, options = 0, value = new { objectId = -1, typeId = 25 } } }
            },
            values = new { stringProperties = new[] { new { objectId = -1, typeId = 25, value = "N-" + suffix } } }
        });
        Assert.Equal([element.GetProperty("objectId").GetInt32()], found.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("objectId").GetInt32()));
    }
}
