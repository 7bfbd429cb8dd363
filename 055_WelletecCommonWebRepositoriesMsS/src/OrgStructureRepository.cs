// MS SQL store of the links between units, posts, users, roles and attribute values
// (tables from Names).
using Microsoft.Data.SqlClient;
using System.Data;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.MsSQL;

internal class OrgStructureRepository : IOrgStructureRepository
{
    private readonly Repository _Repository;

    public OrgStructureRepository(Repository repository)
    {
        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public Task<List<Post>> ReadAllUnitPostsAsync(Guid id, CancellationToken cancellationToken)
        => ReadAsync("SELECT * FROM Posts WHERE OrgUnitId = @Id ORDER BY Name", c => c.Parameters.AddWithValue("@Id", id), r => r.ReadPost(), cancellationToken);

    public Task<List<User>> ReadAllUnitUsersAsync(Guid id, CancellationToken cancellationToken)
        => ReadAsync("SELECT * FROM Users WHERE Id IN (SELECT UsersPosts.UserId FROM UsersPosts JOIN Posts ON Posts.Id = UsersPosts.PostId WHERE Posts.OrgUnitId = @Id) ORDER BY LastName, FirstName, MiddleName",
            c => c.Parameters.AddWithValue("@Id", id), r => r.ReadUser(), cancellationToken);

    public Task<List<User>> ReadAllUnitPostUsersAsync(Guid id, Guid postId, CancellationToken cancellationToken)
        => ReadAsync("SELECT * FROM Users WHERE Id IN (SELECT UsersPosts.UserId FROM UsersPosts JOIN Posts ON Posts.Id = UsersPosts.PostId WHERE Posts.OrgUnitId = @Id AND Posts.Id = @PostId) ORDER BY LastName, FirstName, MiddleName",
            c => { c.Parameters.AddWithValue("@Id", id); c.Parameters.AddWithValue("@PostId", postId); }, r => r.ReadUser(), cancellationToken);

    public Task<List<Guid>> ReadAllUnitPostUsersIdsAsync(Guid id, Guid postId, CancellationToken cancellationToken)
        => ReadAsync("SELECT UsersPosts.UserId FROM UsersPosts JOIN Posts ON Posts.Id = UsersPosts.PostId WHERE Posts.OrgUnitId = @Id AND Posts.Id = @PostId",
            c => { c.Parameters.AddWithValue("@Id", id); c.Parameters.AddWithValue("@PostId", postId); }, r => r.GetGuid(0), cancellationToken);

    public Task LinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken)
        => ExecuteAsync("INSERT INTO PostsRoles (PostId, RoleId) VALUES (@A, @B)", postId, roleId, cancellationToken);

    public Task UnlinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken)
        => ExecuteAsync("DELETE FROM PostsRoles WHERE PostId = @A AND RoleId = @B", postId, roleId, cancellationToken);

    public Task LinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken)
        => ExecuteAsync("INSERT INTO PostsDeputies (PostId, DeputyPostId) VALUES (@A, @B)", postId, deputyPostId, cancellationToken);

    public Task UnlinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken)
        => ExecuteAsync("DELETE FROM PostsDeputies WHERE PostId = @A AND DeputyPostId = @B", postId, deputyPostId, cancellationToken);

    public Task UnlinkPostWithAllDeputyPostsAsync(Guid postId, CancellationToken cancellationToken)
        => ExecuteAsync("DELETE FROM PostsDeputies WHERE PostId = @A", postId, Guid.Empty, cancellationToken);

    public Task LinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken)
        => ExecuteAsync("INSERT INTO UsersRoles (UserId, RoleId) VALUES (@A, @B)", userId, roleId, cancellationToken);

    public Task UnlinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken)
        => ExecuteAsync("DELETE FROM UsersRoles WHERE UserId = @A AND RoleId = @B", userId, roleId, cancellationToken);

    public async Task LinkUserWithPostAsync(Guid userId, Guid postId, bool asPrimary, CancellationToken cancellationToken)
    {
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand("INSERT INTO UsersPosts (PostId, UserId, IsPrimary) VALUES (@PostId, @UserId, 0)", connection);
        command.Parameters.AddWithValue("@PostId", postId);
        command.Parameters.AddWithValue("@UserId", userId);
        await command.ExecuteNonQueryAsync(cancellationToken);
        if (asPrimary)
            await SetUserPrimaryPostAsync(userId, postId, cancellationToken);
    }

    public Task UnlinkUserWithPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken)
        => ExecuteAsync("DELETE FROM UsersPosts WHERE UserId = @A AND PostId = @B", userId, postId, cancellationToken);

    public Task<bool> ReadLinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken)
        => ExistsAsync("SELECT 1 FROM PostsRoles WHERE PostId = @A AND RoleId = @B", postId, roleId, cancellationToken);

    public Task<bool> ReadLinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken)
        => ExistsAsync("SELECT 1 FROM PostsDeputies WHERE PostId = @A AND DeputyPostId = @B", postId, deputyPostId, cancellationToken);

    public Task<bool> ReadLinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken)
        => ExistsAsync("SELECT 1 FROM UsersRoles WHERE UserId = @A AND RoleId = @B", userId, roleId, cancellationToken);

    public Task<bool> ReadLinkUserWithPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken)
        => ExistsAsync("SELECT 1 FROM UsersPosts WHERE UserId = @A AND PostId = @B", userId, postId, cancellationToken);

    public Task<List<Role>> ReadAllPostRolesAsync(Guid postId, CancellationToken cancellationToken)
        => ReadAsync("SELECT Roles.* FROM Roles JOIN PostsRoles ON PostsRoles.RoleId = Roles.Id WHERE PostsRoles.PostId = @Id ORDER BY Roles.Name", c => c.Parameters.AddWithValue("@Id", postId), r => r.ReadRole(), cancellationToken);

    public Task<List<Guid>> ReadAllPostRolesIdsAsync(Guid postId, CancellationToken cancellationToken)
        => ReadAsync("SELECT RoleId FROM PostsRoles WHERE PostId = @Id", c => c.Parameters.AddWithValue("@Id", postId), r => r.GetGuid(0), cancellationToken);

    public Task<List<Post>> ReadAllPostDeputiesAsync(Guid postId, CancellationToken cancellationToken)
        => ReadAsync("SELECT Posts.* FROM Posts JOIN PostsDeputies ON PostsDeputies.DeputyPostId = Posts.Id WHERE PostsDeputies.PostId = @Id ORDER BY Posts.Name", c => c.Parameters.AddWithValue("@Id", postId), r => r.ReadPost(), cancellationToken);

    public Task<List<Guid>> ReadAllPostDeputiesIdsAsync(Guid postId, CancellationToken cancellationToken)
        => ReadAsync("SELECT DeputyPostId FROM PostsDeputies WHERE PostId = @Id", c => c.Parameters.AddWithValue("@Id", postId), r => r.GetGuid(0), cancellationToken);

    public Task<List<Post>> ReadAllRolePostsAsync(Guid roleId, CancellationToken cancellationToken)
        => ReadAsync("SELECT Posts.* FROM Posts JOIN PostsRoles ON PostsRoles.PostId = Posts.Id WHERE PostsRoles.RoleId = @Id ORDER BY Posts.Name", c => c.Parameters.AddWithValue("@Id", roleId), r => r.ReadPost(), cancellationToken);

    public Task<List<User>> ReadAllRoleUsersAsync(Guid roleId, CancellationToken cancellationToken)
        => ReadAsync("SELECT Users.* FROM Users JOIN UsersRoles ON UsersRoles.UserId = Users.Id WHERE UsersRoles.RoleId = @Id ORDER BY Users.LastName, Users.FirstName, Users.MiddleName", c => c.Parameters.AddWithValue("@Id", roleId), r => r.ReadUser(), cancellationToken);

    public Task<List<Post>> ReadAllUserPostsAsync(Guid userId, CancellationToken cancellationToken)
        => ReadAsync("SELECT Posts.* FROM Posts JOIN UsersPosts ON UsersPosts.PostId = Posts.Id WHERE UsersPosts.UserId = @Id ORDER BY UsersPosts.IsPrimary DESC, Posts.Name", c => c.Parameters.AddWithValue("@Id", userId), r => r.ReadPost(), cancellationToken);

    public Task<List<Guid>> ReadAllUserPostsIdsAsync(Guid userId, CancellationToken cancellationToken)
        => ReadAsync("SELECT PostId FROM UsersPosts WHERE UserId = @Id ORDER BY IsPrimary DESC", c => c.Parameters.AddWithValue("@Id", userId), r => r.GetGuid(0), cancellationToken);

    public async Task<Post> ReadUserPrimaryPostAsync(Guid userId, CancellationToken cancellationToken)
        => (await ReadAsync("SELECT Posts.* FROM Posts JOIN UsersPosts ON UsersPosts.PostId = Posts.Id WHERE UsersPosts.UserId = @Id AND UsersPosts.IsPrimary = 1", c => c.Parameters.AddWithValue("@Id", userId), r => r.ReadPost(), cancellationToken)).FirstOrDefault()!;

    public async Task<Guid?> ReadUserPrimaryPostIdAsync(Guid userId, CancellationToken cancellationToken)
        => (await ReadAsync("SELECT PostId FROM UsersPosts WHERE UserId = @Id AND IsPrimary = 1", c => c.Parameters.AddWithValue("@Id", userId), r => (Guid?)r.GetGuid(0), cancellationToken)).FirstOrDefault();

    public Task<List<Role>> ReadAllUserRolesAsync(Guid userId, CancellationToken cancellationToken)
        => ReadAsync("SELECT Roles.* FROM Roles JOIN UsersRoles ON UsersRoles.RoleId = Roles.Id WHERE UsersRoles.UserId = @Id ORDER BY Roles.Name", c => c.Parameters.AddWithValue("@Id", userId), r => r.ReadRole(), cancellationToken);

    public Task<List<Guid>> ReadAllUserRolesIdsAsync(Guid userId, CancellationToken cancellationToken)
        => ReadAsync("SELECT RoleId FROM UsersRoles WHERE UserId = @Id", c => c.Parameters.AddWithValue("@Id", userId), r => r.GetGuid(0), cancellationToken);

    // Inherited roles are those of the posts the user holds.
    public Task<List<Role>> ReadAllUserInheritedRolesAsync(Guid userId, CancellationToken cancellationToken)
        => ReadAsync("SELECT * FROM Roles WHERE Id IN (SELECT PostsRoles.RoleId FROM PostsRoles JOIN UsersPosts ON UsersPosts.PostId = PostsRoles.PostId WHERE UsersPosts.UserId = @Id) ORDER BY Name", c => c.Parameters.AddWithValue("@Id", userId), r => r.ReadRole(), cancellationToken);

    public Task<List<Guid>> ReadAllUserInheritedRolesIdsAsync(Guid userId, CancellationToken cancellationToken)
        => ReadAsync("SELECT DISTINCT PostsRoles.RoleId FROM PostsRoles JOIN UsersPosts ON UsersPosts.PostId = PostsRoles.PostId WHERE UsersPosts.UserId = @Id", c => c.Parameters.AddWithValue("@Id", userId), r => r.GetGuid(0), cancellationToken);

    public Task<List<AttributeValue>> ReadAllEntityAttributesValues(Guid entityId, CancellationToken cancellationToken)
        => ReadAsync("SELECT Name, OwnerId, Value FROM AttributesValues WHERE OwnerId = @Id ORDER BY Name", c => c.Parameters.AddWithValue("@Id", entityId), r => r.ReadAttributeValue(), cancellationToken);

    public Task SetUserPrimaryPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken)
        => ExecuteAsync("UPDATE UsersPosts SET IsPrimary = CASE WHEN PostId = @B THEN 1 ELSE 0 END WHERE UserId = @A", userId, postId, cancellationToken);

    public async Task SetEntityAttributesValues(Guid entityId, List<AttributeValue> attributes, CancellationToken cancellationToken)
    {
        // The entity's values are replaced as a whole.
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var transaction = (SqlTransaction)await connection.BeginTransactionAsync(cancellationToken);
        using (var delete = new SqlCommand("DELETE FROM AttributesValues WHERE OwnerId = @Id", connection, transaction))
        {
            delete.Parameters.AddWithValue("@Id", entityId);
            await delete.ExecuteNonQueryAsync(cancellationToken);
        }
        foreach (var attribute in attributes)
        {
            using var insert = new SqlCommand("INSERT INTO AttributesValues (Name, OwnerId, Value) VALUES (@Name, @Id, @Value)", connection, transaction);
            insert.Parameters.Add("@Name", SqlDbType.NVarChar).Value = attribute.Name;
            insert.Parameters.AddWithValue("@Id", entityId);
            insert.Parameters.Add("@Value", SqlDbType.NVarChar).Value = (object?)attribute.Value ?? DBNull.Value;
            await insert.ExecuteNonQueryAsync(cancellationToken);
        }
        await transaction.CommitAsync(cancellationToken);
    }

    public async Task DeleteAllEntitiesAttributeValues(EntityType entityType, string name, CancellationToken cancellationToken)
    {
        // Only the values of the entity kinds named in entityType are removed.
        var owners = new List<string>();
        if (entityType.HasFlag(EntityType.Unit)) owners.Add("SELECT Id FROM OrgUnits");
        if (entityType.HasFlag(EntityType.Post)) owners.Add("SELECT Id FROM Posts");
        if (entityType.HasFlag(EntityType.Role)) owners.Add("SELECT Id FROM Roles");
        if (entityType.HasFlag(EntityType.User)) owners.Add("SELECT Id FROM Users");
        if (owners.Count == 0)
            return;
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand($"DELETE FROM AttributesValues WHERE Name = @Name AND OwnerId IN ({string.Join(" UNION ", owners)})", connection);
        command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    private async Task<List<T>> ReadAsync<T>(string commandText, Action<SqlCommand> parameters, Func<SqlDataReader, T> read, CancellationToken cancellationToken)
    {
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand(commandText, connection);
        parameters(command);
        var result = new List<T>();
        using var reader = await command.ExecuteReaderAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
            result.Add(read(reader));
        return result;
    }

    private async Task<bool> ExistsAsync(string commandText, Guid a, Guid b, CancellationToken cancellationToken)
    {
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand(commandText, connection);
        command.Parameters.AddWithValue("@A", a);
        command.Parameters.AddWithValue("@B", b);
        return await command.ExecuteScalarAsync(cancellationToken) != null;
    }

    private async Task ExecuteAsync(string commandText, Guid a, Guid b, CancellationToken cancellationToken)
    {
        using var connection = await _Repository.OpenConnectionAsync(cancellationToken);
        using var command = new SqlCommand(commandText, connection);
        command.Parameters.AddWithValue("@A", a);
        command.Parameters.AddWithValue("@B", b);
        await command.ExecuteNonQueryAsync(cancellationToken);
    }
}
