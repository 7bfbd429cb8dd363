using Npgsql;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Data;
using Xunit;

namespace Welletec.Common.Web.Repositories.Tests;

public class RepositoriesManagerTests
{
    private static async Task<RepositoryLocation> NewDatabaseAsync()
    {
        var server = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
            ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set");
        var name = "welletec_061_" + Guid.NewGuid().ToString("N");
        await using (var connection = new NpgsqlConnection(server))
        {
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand($"CREATE DATABASE \"{name}\"", connection);
            await command.ExecuteNonQueryAsync();
        }
        var b = new NpgsqlConnectionStringBuilder(server);
        return new RepositoryLocation($"pgsql://Server={b.Host};Port={b.Port};Database={name};User Id={b.Username};Password={b.Password}");
    }

    [Fact]
    public async Task CreatesSchemaAndStoresTheOrganization()
    {
        RepositoriesManager.Initialize();
        var location = await NewDatabaseAsync();
        Assert.Equal(RepositoryStatus.Initial, await RepositoriesManager.GetRepositoryStatusAsync(location));

        await RepositoriesManager.CreateRepositoryAsync(location, null, CancellationToken.None);
        Assert.Equal(RepositoryStatus.Actual, await RepositoriesManager.GetRepositoryStatusAsync(location));

        var repository = RepositoriesManager.OpenRepository(location);
        var ct = CancellationToken.None;
        var unit = new Unit { Id = Guid.NewGuid(), Name = "Отдел", ParentId = null };
        await repository.Units.CreateAsync(unit, ct);
        var post = new Post { Id = Guid.NewGuid(), OrgUnitId = unit.Id, Name = "Инженер" };
        await repository.Posts.CreateAsync(post, ct);
        var user = new User { Id = Guid.NewGuid(), Login = "ivanov", FirstName = "Иван", LastName = "Иванов", Status = UserStatus.Normal };
        await repository.Users.CreateAsync(user, ct);
        await repository.OrgStructure.LinkUserWithPostAsync(user.Id, post.Id, true, ct);

        Assert.True(await repository.Users.ExistsByLoginAsync("IVANOV", ct));
        var found = await repository.Users.SearchAllWithStatusesAsync(new SearchOptions { Filter = "иван" }, [UserStatus.Normal], ct);
        Assert.Equal(user.Id, Assert.Single(found).Id);
        Assert.Equal(post.Id, await repository.OrgStructure.ReadUserPrimaryPostIdAsync(user.Id, ct));
        Assert.Equal(user.Id, Assert.Single(await repository.OrgStructure.ReadAllUnitUsersAsync(unit.Id, ct)).Id);

        await repository.Users.UpdateLldtAsync(user.Id, DateTime.UtcNow.AddDays(-10), ct);
        Assert.Equal([user.Id], await repository.Users.UpdateAllInactive(DateTime.UtcNow.AddDays(-5), ct));
        Assert.Equal(UserStatus.Blocked, await repository.Users.ReadStatusAsync(user.Id, ct));
    }

    [Fact]
    public async Task DeletingAnAttributeKeepsOneWhoseNameHasAnotherCharacterForItsUnderscore()
    {
        RepositoriesManager.Initialize();
        var location = await NewDatabaseAsync();
        var ct = CancellationToken.None;
        await RepositoriesManager.CreateRepositoryAsync(location, null, ct);
        var repository = RepositoriesManager.OpenRepository(location);
        await repository.Attributes.CreateAsync(new DataModels.Attribute { Name = "tab_number", Applicability = 8 }, ct);
        await repository.Attributes.CreateAsync(new DataModels.Attribute { Name = "tab-number", Applicability = 8 }, ct);

        await repository.Attributes.DeleteAsync("tab_number", ct);

        Assert.Equal("tab-number", Assert.Single(await repository.Attributes.ReadAllAsync(ct)).Name);
    }
}
