using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Tickets, property search and the event log tree through the V1 routes, as the Polynom user of the
/// fixture's storage.
/// </summary>
[Collection("WebHost")]
public class TicketSearchApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task TicketIsCreatedCommentedAndRead()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var name = NewName("Pump");
        var ticket = await Post(client, "Ticket/Create", new { name, description = "Pump 3 leaks" });
        var comment = await Post(client, "Ticket/CreateComment", new { source = Id(ticket), text = "Seal ordered" });
        Assert.Equal("Seal ordered", comment.GetProperty("body").GetString());

        var read = await Post(client, "Ticket/GetById", Id(ticket));
        Assert.Equal(name, read.GetProperty("name").GetString());
        Assert.Equal("Pump 3 leaks", read.GetProperty("description").GetString());
        var history = await Post(client, "Ticket/GetHistory", new
        {
            objectId = ticket.GetProperty("objectId").GetInt32(), typeId = ticket.GetProperty("typeId"), systemEvents = false, usersComments = true
        });
        Assert.Equal(["Seal ordered"], history.EnumerateArray().Select(m => m.GetProperty("body").GetString()));
    }

    [Fact]
    public async Task PropertySearchFindsElementByName()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = NewName("Reference") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Valves" });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Ball valves" });
        var name = NewName("Valve");
        var element = await Post(client, "Element/Create", new { parentGroup = Id(group), name });

        // The default condition is the name property; its first operation with an operand compares the name.
        var condition = await Post(client, "Search/GetDefaultSearchCondition", null);
        var operation = condition.GetProperty("definitionMetaData").GetProperty("compareOperationsMetadata").EnumerateArray()
            .First(o => !o.GetProperty("isNullValue").GetBoolean()).GetProperty("operation").GetInt32();
        var value = new { objectId = -1, typeId = 25 };
        var found = await Post(client, "Search/ExecutePropertySearch", new
        {
            ownerScope = Id(reference), pageNumber = 1, pageSize = 10,
            condition = new
            {
                enabled = true, intersectionType = 1,
                simpleConditions = new[]
                {
                    new { enabled = true, searchConditionTargetQualifier = condition.GetProperty("searchConditionTargetQualifier"), operation, options = 0, value }
                }
            },
            values = new { stringProperties = new[] { new { value.objectId, value.typeId, value = name } } }
        });
        Assert.Equal([element.GetProperty("objectId").GetInt32()],
            found.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("objectId").GetInt32()));
    }
}
