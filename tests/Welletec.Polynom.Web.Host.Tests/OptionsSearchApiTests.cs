using System.Net;
using System.Net.Http.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>The user's own options, a licence's release and the removal of rights through the V1 routes.</summary>
[Collection("WebHost")]
public class OptionsSearchApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task UsersNotificationAndRestrictedListOptionsChange()
    {
        var client = await UserApi.SignedInAsync(fixture);
        await Post(client, "UserOptions/SetUserNotificationsOptions", new { recievePopupTicketEvents = false, recieveEmailTicketEvents = true });
        var notifications = await Post(client, "UserOptions/GetUserNotificationsOptions");
        Assert.False(notifications.GetProperty("recievePopupTicketEvents").GetBoolean());
        Assert.True(notifications.GetProperty("recieveEmailTicketEvents").GetBoolean());
        await Post(client, "UserOptions/SetUserNotificationsOptions", new { recievePopupTicketEvents = true, recieveEmailTicketEvents = false });

        var options = await Post(client, "UserOptions/Update", new { isSuitableForAllRestrictedLists = true });
        Assert.True(options.GetProperty("additionalUserOptions").GetProperty("isSuitableForAllRestrictedLists").GetBoolean());
        await Post(client, "UserOptions/Update", new { isSuitableForAllRestrictedLists = false });
    }

    [Fact]
    public async Task AbsentLicenceIsReleasedQuietlyAndRightsAreNotRemovedWithoutSubject()
    {
        var client = await UserApi.SignedInAsync(fixture);
        // The licence stand-in refuses, so the session holds none; a release of an unknown one changes nothing.
        Assert.Empty((await Post(client, "License/GetAll")).EnumerateArray());
        await Post(client, "License/Release", new { objectId = 5 });

        var reference = await Post(client, "Reference/Create", new { name = NewName("R") });
        foreach (var route in new[] { "Security/RemoveRight", "Security/RemoveRightCatalog", "BackgroundTask/RemoveRightForReference" })
        {
            var response = await client.PostAsJsonAsync("api/v1/" + route, new { structureItem = Id(reference) });
            Assert.True(response.StatusCode == HttpStatusCode.BadRequest, route + ": " + await response.Content.ReadAsStringAsync());
        }
    }

    [Fact]
    public async Task RequestsWithoutTheirIdentifiersAreRefusedAsBadRequests()
    {
        var client = await UserApi.SignedInAsync(fixture);
        foreach (var (route, body) in new (string, object)[]
                 {
                     ("Element/Create", new { name = NewName("E") }),
                     ("ConceptPropertySource/Create", new { }),
                 })
        {
            var response = await client.PostAsJsonAsync("api/v1/" + route, body);
            Assert.True(response.StatusCode == HttpStatusCode.BadRequest, route + ": " + (int)response.StatusCode + " " + await response.Content.ReadAsStringAsync());
        }
    }
}
