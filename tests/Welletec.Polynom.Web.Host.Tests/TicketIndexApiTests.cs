using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Tickets found by the full-text index (their name and number are indexable properties of the ticket concept)
/// and a ticket revoked by its creator, through the V1 routes.
/// </summary>
[Collection("WebHost")]
public class TicketIndexApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static int ObjectId(JsonElement item) => item.GetProperty("objectId").GetInt32();

    [Fact]
    public async Task TicketIsFoundByItsNameAndNumber()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var ticket = await Post(client, "Ticket/Create", new { name = NewName("Leakage"), description = "Pump 5" });
        for (var i = 0; i < 60 && (await Post(client, "Search/GetStatus")).GetProperty("status").ToString() is not ("2" or "Ready"); i++)
            await Task.Delay(500);

        var name = NewName("Vibration");
        await Post(client, "Ticket/Update", new { objectId = ObjectId(ticket), typeId = 218, name });
        var found = await Post(client, "Ticket/ExecuteSearch", new { searchText = name, pageNumber = 1, pageSize = 10 });
        Assert.Equal([ObjectId(ticket)], found.GetProperty("items").EnumerateArray().Select(ObjectId));
        var byNumber = await Post(client, "Search/ExecuteTicketSearch", new { searchText = ticket.GetProperty("number").GetString(), pageNumber = 1, pageSize = 10 });
        Assert.Equal([ObjectId(ticket)], byNumber.EnumerateArray().Select(ObjectId));
    }

    [Fact]
    public async Task CreatorRevokesTicketHandedToAnotherUser()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var other = await Post(client, "User/Create", new { login = "u_" + Suffix(), password = "Secret-4" });
        var ticket = await Post(client, "Ticket/Create", new { name = NewName("Repair"), description = "Seal" });
        var id = ObjectId(ticket);
        // A ticket still with its creator can't be revoked; handed to another user it can.
        Assert.False(ticket.GetProperty("canRevoke").GetBoolean());
        await Post(client, "Ticket/ExecuteBusinessProcessCommand", new { ticketId = id, commandNumber = 1, note = "ok" });
        var commands = await Post(client, "Ticket/GetBusinessProcessCommands", Id(ticket));
        await Post(client, "Ticket/ExecuteBusinessProcessCommand", new { ticketId = id, commandNumber = commands.GetArrayLength(), note = "yours", userId = ObjectId(other) });
        var handed = await Post(client, "Ticket/GetById", Id(ticket));
        Assert.Equal(ObjectId(other), ObjectId(handed.GetProperty("currentAccountableUser")));
        Assert.True(handed.GetProperty("canRevoke").GetBoolean());

        await Post(client, "Ticket/Revoke", new { ticketId = id, note = "back to me" });
        var revoked = await Post(client, "Ticket/GetById", Id(ticket));
        Assert.Equal(ObjectId(ticket.GetProperty("creator")), ObjectId(revoked.GetProperty("currentAccountableUser")));
        Assert.False(revoked.GetProperty("canRevoke").GetBoolean());
    }
}
