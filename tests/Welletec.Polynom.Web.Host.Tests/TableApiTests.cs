using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Table views through the V1 routes: a group's table settings and columns, the ticket table.</summary>
[Collection("WebHost")]
public class TableApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task GroupColumnsAreSetAndTicketTableIsRead()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = "R-" + Suffix() });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + Suffix() });
        var group = Id(await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + Suffix() }));
        var definitions = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get", new { })), groupName = "T-" + Suffix() });
        var definition = await Post(client, "PropertyDefinition/Create", new { groupId = definitions.GetProperty("objectId").GetInt32(), typeId = 9, name = "Grade", code = "c" + Suffix() });

        Assert.False((await Post(client, "Table/SetOverrideSettings", new { structureItem = group, isOverridden = false })).GetProperty("isOverridden").GetBoolean());
        Assert.False((await Post(client, "Table/GetSettings", new { structureItem = group })).GetProperty("isOverridden").GetBoolean());
        Assert.True((await Post(client, "Table/SetOverrideSettings", new { structureItem = group, isOverridden = true })).GetProperty("isOverridden").GetBoolean());
        var settings = await Post(client, "Table/CreateTableColumnDefinition", new { structureItem = group, tableColumnDefinition = Id(definition) });
        var column = Assert.Single(settings.GetProperty("tableColumnDefinitions").EnumerateArray());
        Assert.Equal(definition.GetProperty("objectId").GetInt32(), column.GetProperty("propertyQualifier").GetProperty("objectId").GetInt32());
        await Post(client, "Table/UpdatePositionOfColumns", new { structureItem = group, tableColumnDefinitions = new[] { Id(column) } });
        // Back on the catalog's settings (no columns), the user's own columns show in the group's table.
        await Post(client, "Table/SetOverrideSettings", new { structureItem = group, isOverridden = false });
        await Post(client, "Table/UpdateColumnsForUser", new { structureItem = group, tableColumnDefinitions = new[] { Id(definition) } });
        await Post(client, "Table/UpdatePositionOfColumnsForUser", new { structureItem = group, tableColumnDefinitions = new[] { Id(definition) } });
        var columns = (await Post(client, "Table/GetTable", new { structureItem = group, pageNumber = 1, pageSize = 50 })).GetProperty("columns");
        Assert.Equal(definition.GetProperty("objectId").GetInt32(), Assert.Single(columns.EnumerateArray()).GetProperty("propertyQualifier").GetProperty("objectId").GetInt32());

        var name = "Pump " + Suffix();
        await Post(client, "Ticket/Create", new { name, description = "Pump 3 leaks" });
        var table = await Post(client, "Ticket/GetTable", new { ticketTableType = 0, pageNumber = 1, pageSize = 50 });
        Assert.Contains(table.GetProperty("rows").EnumerateArray(), r => r.GetProperty("owner").GetProperty("name").GetString() == name);
        await Post(client, "Ticket/GetUniqueCellValues", Id(table.GetProperty("columns")[0].GetProperty("propertyQualifier")));
    }

    [Fact]
    public async Task UsersFirstColumnReorderAppliesTheNewOrder()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = "R-" + Suffix() });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + Suffix() });
        var group = Id(await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + Suffix() }));
        var definitions = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get", new { })), groupName = "T-" + Suffix() });
        var first = await Post(client, "PropertyDefinition/Create", new { groupId = definitions.GetProperty("objectId").GetInt32(), typeId = 9, name = "Grade", code = "c" + Suffix() });
        var second = await Post(client, "PropertyDefinition/Create", new { groupId = definitions.GetProperty("objectId").GetInt32(), typeId = 9, name = "Size", code = "c" + Suffix() });
        // The group's shared columns: first, second. The user has no settings of their own yet.
        await Post(client, "Table/SetOverrideSettings", new { structureItem = group, isOverridden = true });
        await Post(client, "Table/CreateTableColumnDefinition", new { structureItem = group, tableColumnDefinition = Id(first) });
        await Post(client, "Table/CreateTableColumnDefinition", new { structureItem = group, tableColumnDefinition = Id(second) });

        await Post(client, "Table/UpdatePositionOfColumnsForUser", new { structureItem = group, tableColumnDefinitions = new[] { Id(second), Id(first) } });

        var columns = (await Post(client, "Table/GetTable", new { structureItem = group, pageNumber = 1, pageSize = 50 })).GetProperty("columns");
        Assert.Equal(new[] { second.GetProperty("objectId").GetInt32(), first.GetProperty("objectId").GetInt32() },
            columns.EnumerateArray().Select(c => c.GetProperty("propertyQualifier").GetProperty("objectId").GetInt32()));
    }
}
