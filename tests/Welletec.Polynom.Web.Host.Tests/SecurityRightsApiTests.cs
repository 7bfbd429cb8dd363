using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Security rights, background rights tasks, roles, permissions and user editing through the V1 routes.</summary>
[Collection("WebHost")]
public class SecurityRightsApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static int ObjectId(JsonElement item) => item.GetProperty("objectId").GetInt32();

    private static async Task<JsonElement> Role(HttpClient client, string name) =>
        (await Post(client, "Role/GetAll")).EnumerateArray().First(r => r.GetProperty("name").GetString() == name);

    private static async Task<List<int>> Subjects(HttpClient client, string route, JsonElement item) =>
        (await Post(client, route, Id(item))).EnumerateArray()
            .Select(r => ObjectId(r.TryGetProperty("subject", out var subject) ? subject : r)).ToList();

    [Fact]
    public async Task CatalogAndReferenceRightsAreAddedAndRemoved()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = NewName("R") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Secured" });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G" });
        var role = await Role(client, "Администраторы");
        async Task<List<int>> GroupSubjects() => (await Post(client, "Security/GetGroupRights", Id(group))).GetProperty("rights")
            .EnumerateArray().Select(r => ObjectId(r.GetProperty("subject"))).ToList();

        // The server's operations finish and the calls come back (the client raises their Finish); the group inherits the right.
        await Post(client, "Security/AddRightCatalog", new { structureItem = Id(catalog), accessSubject = Id(role) });
        Assert.Contains(ObjectId(role), await Subjects(client, "Security/GetCatalogRights", catalog));
        Assert.Contains(ObjectId(role), await GroupSubjects());
        await Post(client, "Security/RemoveRightCatalog", new { structureItem = Id(catalog), accessSubject = Id(role) });
        Assert.DoesNotContain(ObjectId(role), await Subjects(client, "Security/GetCatalogRights", catalog));
        Assert.DoesNotContain(ObjectId(role), await GroupSubjects());

        var experts = await Role(client, "Эксперты");
        await Post(client, "Security/AddRight", new { structureItem = Id(reference), accessSubject = Id(experts) });
        Assert.Contains(ObjectId(experts), await Subjects(client, "Security/GetRolesByReference", reference));
        await Post(client, "Security/RemoveRight", new { structureItem = Id(reference), accessSubject = Id(experts) });
        Assert.DoesNotContain(ObjectId(experts), await Subjects(client, "Security/GetRolesByReference", reference));

        // A request without the access subject is refused by its validator.
        var noSubject = await client.PostAsJsonAsync("api/v1/Security/AddRight", new { structureItem = Id(reference) });
        Assert.Equal(HttpStatusCode.BadRequest, noSubject.StatusCode);
    }

    [Fact]
    public async Task BackgroundTasksAddAndRemoveAReferenceRight()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = NewName("R") });
        var experts = await Role(client, "Эксперты");
        var request = new { structureItem = Id(reference), accessSubject = Id(experts) };

        async Task<List<int>> Statuses() => (await Post(client, "BackgroundTask/GetAll")).EnumerateArray().Select(t => t.GetProperty("status").GetInt32()).ToList();

        async Task RunAsync(string route, bool listed)
        {
            var tasks = (await Statuses()).Count + 1;
            await Post(client, "BackgroundTask/" + route, request);
            // The task is listed once it has started and becomes Ready (2) once its operation has finished.
            for (var i = 0; i < 100 && (await Statuses()) is var statuses && (statuses.Count < tasks || statuses.Contains(0)); i++)
                await Task.Delay(100);
            var finished = await Statuses();
            Assert.True(finished.Count >= tasks);
            Assert.All(finished, status => Assert.Equal(2, status));
            // The session reads the changed rights once their events have reached it.
            for (var i = 0; i < 100 && (await Subjects(client, "Security/GetRolesByReference", reference)).Contains(ObjectId(experts)) != listed; i++)
                await Task.Delay(100);
            Assert.Equal(listed, (await Subjects(client, "Security/GetRolesByReference", reference)).Contains(ObjectId(experts)));
        }

        await RunAsync("AddRightForReference", true);
        await RunAsync("RemoveRightForReference", false);

        var task = (await Post(client, "BackgroundTask/GetAll")).EnumerateArray().First();
        await Post(client, "BackgroundTask/Cancel", new { backgroundTaskId = task.GetProperty("id").GetString() });
    }

    [Fact]
    public async Task GroupRightsAndConceptSecurityAreEdited()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = NewName("R") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C" });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G" });
        var concept = await Post(client, "Concept/Create", new { name = NewName("K") });

        var right = (await Post(client, "Security/GetGroupRights", Id(group))).GetProperty("rights")
            .EnumerateArray().First(r => !r.GetProperty("isOverridden").GetBoolean());
        var subject = Id(right.GetProperty("subject"));
        await Post(client, "Security/UpdateGroupRightSettings", new
        {
            groupIdentifier = Id(group), structureRight = new { subject, isOverridden = true, read = true, readWrite = false, creatingDeleting = false }
        });
        var rights = (await Post(client, "Security/GetGroupRights", Id(group))).GetProperty("rights").EnumerateArray();
        Assert.True(rights.Single(r => ObjectId(r.GetProperty("subject")) == ObjectId(right.GetProperty("subject"))).GetProperty("isOverridden").GetBoolean());
        var noRight = await client.PostAsJsonAsync("api/v1/Security/UpdateGroupRightSettings", new { groupIdentifier = Id(group) });
        Assert.Equal(HttpStatusCode.BadRequest, noRight.StatusCode);

        // The group's security for a concept: added, its right overridden, removed.
        var conceptId = ObjectId(concept);
        Assert.Equal(conceptId, ObjectId(await Post(client, "Security/AddConcept", new { groupIdentifier = Id(group), conceptId })));
        var security = (await Post(client, "Security/GetGroupRights", Id(group))).GetProperty("securityConcepts").EnumerateArray().Single();
        var conceptRight = security.GetProperty("rights").EnumerateArray().First();
        await Post(client, "Security/UpdateConceptRightSettings", new
        {
            groupIdentifier = Id(group), conceptId, right = new { subject = Id(conceptRight.GetProperty("subject")), isOverridden = true, read = true, readWrite = false }
        });
        security = (await Post(client, "Security/GetGroupRights", Id(group))).GetProperty("securityConcepts").EnumerateArray().Single();
        Assert.True(security.GetProperty("rights").EnumerateArray()
            .Single(r => ObjectId(r.GetProperty("subject")) == ObjectId(conceptRight.GetProperty("subject"))).GetProperty("isOverridden").GetBoolean());
        await Post(client, "Security/RemoveConcept", new { groupIdentifier = Id(group), conceptId });
        Assert.Empty((await Post(client, "Security/GetGroupRights", Id(group))).GetProperty("securityConcepts").EnumerateArray());
    }

    [Fact]
    public async Task RolesAndPermissionsAreReadById()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var role = await Role(client, "Эксперты");
        Assert.Equal("Эксперты", (await Post(client, "Role/GetById", Id(role))).GetProperty("name").GetString());
        Assert.Equal("Эксперты", (await Post(client, "Role/GetByUid", new { id = role.GetProperty("id").GetString() })).GetProperty("name").GetString());

        var permission = (await Post(client, "Permission/GetAll")).EnumerateArray().First();
        Assert.Equal(permission.GetProperty("code").GetString(), (await Post(client, "Permission/GetById", Id(permission))).GetProperty("code").GetString());
        Assert.All((await Post(client, "Permission/GetItemsById", Id(permission))).EnumerateArray(),
            item => Assert.Equal(ObjectId(permission), ObjectId(item.GetProperty("permission"))));
        // A permission granted to the administrators' role (the signed-in user's) is listed for the login.
        var granted = await Post(client, "Permission/Create");
        var code = "P" + Suffix();
        var item = (await Post(client, "Permission/GetItemsById", Id(granted))).EnumerateArray()
            .First(i => i.GetProperty("role").ValueKind == JsonValueKind.Object && i.GetProperty("role").GetProperty("name").GetString() == "Администраторы");
        await Post(client, "Permission/Update", new { objectId = ObjectId(granted), typeId = granted.GetProperty("typeId").GetInt32(), code,
            permissionItems = new[] { new { objectId = ObjectId(item), typeId = item.GetProperty("typeId").GetInt32(), value = true } } });
        Assert.Contains(code, (await Post(client, "Permission/GetByLogin")).EnumerateArray().Select(p => p.GetProperty("code").GetString()));
        await Post(client, "Permission/Delete", Id(granted));
    }

    [Fact]
    public async Task UserIsEditedWithRolesPositionsPhotoAndPassword()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var login = "u_" + Suffix();
        var user = await Post(client, "User/Create", new { login, password = "Secret-4" });
        var userId = ObjectId(user);

        var updated = await Post(client, "User/Update", new { identifier = Id(user), firstName = "Ivan", lastName = "Petrov", email = "ivan@example.org" });
        Assert.Equal(("Ivan", "Petrov", "ivan@example.org"),
            (updated.GetProperty("firstName").GetString(), updated.GetProperty("lastName").GetString(), updated.GetProperty("email").GetString()));
        Assert.Equal(login, (await Post(client, "User/GetByUid", new { id = user.GetProperty("id").GetString() })).GetProperty("login").GetString());

        // Roles: the users' role admits the user, whose new password then signs in.
        var users = await Role(client, "Пользователи");
        await Post(client, "User/AddRole", new { identifier = Id(user), roleIdentifier = Id(users) });
        Assert.Contains(ObjectId(users), (await Post(client, "User/GetById", Id(user))).GetProperty("roles").EnumerateArray().Select(ObjectId));
        await Post(client, "User/ChangePassword", new { identifier = Id(user), password = "Secret-5" });
        var storageId = await UserApi.StorageIdAsync(fixture);
        Assert.True((await SignInAsync(fixture.Factory.CreateClient(), storageId, login, "Secret-5")).IsSuccessStatusCode);
        await Post(client, "User/RemoveRole", new { userId, roleId = ObjectId(users) });
        Assert.Empty((await Post(client, "User/GetById", Id(user))).GetProperty("roles").EnumerateArray());
        var noRole = await client.PostAsJsonAsync("api/v1/User/AddRole", new { identifier = Id(user) });
        Assert.Equal(HttpStatusCode.BadRequest, noRole.StatusCode);

        // Positions: no V1 route makes one, the client API does.
        int positionId;
        using (var session = UserSession(fixture, storageId))
        {
            var transaction = session.Objects.StartTransaction();
            var position = session.SecurityManager.CreateDepartment(NewName("D")).CreatePosition("Engineer");
            transaction.Commit();
            positionId = ((IApiObject)position).Identifier.ObjectId;
        }
        await Post(client, "User/AddPosition", new { identifier = Id(user), positionIdentifier = new { objectId = positionId, typeId = 21 } });
        Assert.Equal(["Engineer"], Names((await Post(client, "User/GetById", Id(user))).GetProperty("positions")));
        await Post(client, "User/RemovePosition", new { userId, positionId });
        Assert.Empty((await Post(client, "User/GetById", Id(user))).GetProperty("positions").EnumerateArray());

        var photo = new MultipartFormDataContent { { new ByteArrayContent([1, 2, 3]), "file", "photo.png" } };
        (await client.PostAsync("api/v1/User/SetPhoto?userId=" + userId, photo)).EnsureSuccessStatusCode();
        Assert.Equal([1, 2, 3], await (await client.PostAsJsonAsync("api/v1/User/GetPhoto", Id(user))).Content.ReadAsByteArrayAsync());
        await Post(client, "User/RemovePhoto", Id(user));
        Assert.False((await Post(client, "User/GetById", Id(user))).GetProperty("hasPhoto").GetBoolean());

        await Post(client, "User/Delete", Id(user));
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsJsonAsync("api/v1/User/GetById", Id(user))).StatusCode);
    }
}
