/*
 * Stores per-profile settings in PostgreSQL as a tree. A profile is found by product id plus an
 * optional user id, nodes hang under a profile or under a parent node, and nodes hold named
 * parameters with a type code and a byte value. Each public method that does work opens its own
 * connection from the shared Repository and resolves either the profile id or a node id. Node ids
 * come from the database function get_profiles_node_id_by_path, which receives the path as a
 * slash-joined string. For single-parameter operations the last path segment is the parameter name
 * and the segments before it are the node path.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
    /// <summary>
    /// Keeps no state besides the Repository reference, so separate calls share nothing but the
    /// source of connections.
    /// </summary>
    internal class ProfilesRepository : IProfilesRepository
    {
        /// <summary>
        /// Source of connections; every method disposes the connection it opens when its using
        /// block ends.
        /// </summary>
        private readonly Repository _Repository;
        
        /// <summary>
        /// A null repository is rejected at once, so later calls can use _Repository without
        /// checking it.
        /// </summary>
        public ProfilesRepository(Repository repository)
        {
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        /// <summary>
        /// True when a profile row matches both the product id and the user id, where a null user
        /// id matches only rows whose user column is NULL.
        /// </summary>
        public async Task<bool> ExistsProfileAsync(Profile profile, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var id = await GetProfileIdAsync(profile, dbConnection, cancellationToken);

                return id != null;
            }
        }

        /// <summary>
        /// The whole list is the node path, so ["a","b"] asks for node "/a/b"; an empty list is
        /// sent to the lookup function as "/".
        /// </summary>
        public async Task<bool> ExistsNodeAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var id = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);

                return id != null;
            }
        }

        /// <summary>
        /// Returns false rather than throwing when the node part of the path is not found. The list
        /// must hold at least one segment, because the parameter name is taken from its last
        /// element.
        /// </summary>
        public async Task<bool> ExistsParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // Drops the last segment, which is the parameter name: ["net","proxy","port"]
                // looks up node "/net/proxy". Take with a count of -1 yields an empty sequence.
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path.Take(path.Count - 1), dbConnection, cancellationToken);

                if (nodeId == null)
                    return false;

                var query = 
                    $"SELECT {ProfileParameter.PropertyName.Id} FROM {ProfileParameter.Table}\n" +
                        "WHERE (" +
                            $"{ProfileParameter.Column.NodeId} = {ProfileParameter.Parameter.NodeId} AND\n" +
                            $"{ProfileParameter.Column.Name} = {ProfileParameter.Parameter.Name})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;
                    // The last segment is matched against the parameter name column, within the
                    // node resolved above.
                    command.Parameters.Add(ProfileParameter.Parameter.Name, NpgsqlDbType.Varchar).Value = path.TakeLast(1).First();

                    var result = await command.ExecuteScalarAsync(cancellationToken);

                    // ExecuteScalarAsync yields null when no row matches, so the type test turns
                    // "no row" into false.
                    return result is int;
                }
            }
        }

        /// <summary>
        /// Reads every profile row unfiltered, building each Profile from the current row with
        /// ReadProfile; an empty table gives an empty list.
        /// </summary>
        public async Task<List<Profile>> ReadAllProfiles(CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var query = $"SELECT * FROM {Profile.Table}";
                using(var command = new NpgsqlCommand(query, dbConnection))
                {
                    var result = new List<Profile>();
                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        while(await reader.ReadAsync(cancellationToken))
                        {
                            result.Add(reader.ReadProfile());
                        }
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Matches on product id alone, so the result holds the profile with no user and every
        /// per-user profile of that product.
        /// </summary>
        public async Task<List<Profile>> ReadAllProfilesByProductId(Guid productId, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var query = $"SELECT * FROM {Profile.Table}\n" +
                            $"WHERE {Profile.Column.ProductId} = {Profile.Parameter.ProductId}";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(Profile.Parameter.ProductId, NpgsqlDbType.Uuid).Value = productId;
                    
                    var result = new List<Profile>();
                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            result.Add(reader.ReadProfile());
                        }
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Adds a child named name under the node at path, or a top-level node when path is empty.
        /// The profile lookup runs first, so a missing profile throws ProfileNotFoundException
        /// before any node lookup.
        /// </summary>
        public async Task CreateNodeAsync(Profile profile, List<string> path, string name, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var profileId = await GetProfileIdAsync(profile, dbConnection, cancellationToken);
                if (profileId is null)
                    throw new ProfileNotFoundException();

                // Top-level insert: the parent column is left out of the column list, so the row
                // gets whatever default the table gives it.
                if (path.Count == 0)
                {
                    var query = 
                        $"INSERT INTO {ProfileNode.Table}({ProfileNode.Column.Name}, {ProfileNode.Column.ProfileId})\n" +
                        $"VALUES({ProfileNode.Parameter.Name}, {ProfileNode.Parameter.ProfileId})";

                    using (var command = new NpgsqlCommand(query, dbConnection))
                    {
                        command.Parameters.Add(ProfileNode.Parameter.Name, NpgsqlDbType.Varchar).Value = name;
                        command.Parameters.Add(ProfileNode.Parameter.ProfileId, NpgsqlDbType.Integer).Value = profileId.Value;

                        await command.ExecuteNonQueryAsync(cancellationToken);
                    }

                    return;
                }

                // Here the path names the parent: ["a"] with name "b" creates "/a/b". A missing
                // parent throws with the formatted path in the message.
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                {
                    // The parent id comes from the lookup and the profile id from the profile
                    // lookup, so the new node belongs to the same profile as its parent.
                    var query =
                        $"INSERT INTO {ProfileNode.Table}({ProfileNode.Column.Name}, {ProfileNode.Column.ParentId}, {ProfileNode.Column.ProfileId})\n" +
                        $"VALUES({ProfileNode.Parameter.Name}, {ProfileNode.Parameter.ParentId}, {ProfileNode.Parameter.ProfileId})";

                    using (var command = new NpgsqlCommand(query, dbConnection))
                    {
                        command.Parameters.Add(ProfileNode.Parameter.Name, NpgsqlDbType.Varchar).Value = name;
                        command.Parameters.Add(ProfileNode.Parameter.ParentId, NpgsqlDbType.Integer).Value = nodeId.Value;
                        command.Parameters.Add(ProfileNode.Parameter.ProfileId, NpgsqlDbType.Integer).Value = profileId.Value;

                        await command.ExecuteNonQueryAsync(cancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Returns only the names of direct children, not their ids or deeper descendants. Empty
        /// path lists the profile's top-level nodes; otherwise it lists the children of the node at
        /// path.
        /// </summary>
        public async Task<List<string>> ReadAllNodesAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // Top-level nodes are the profile's rows whose parent column IS NULL. The profile
                // id filter is needed here because no node id narrows the rows down.
                if (path.Count == 0)
                {
                    var profileId = await GetProfileIdAsync(profile, dbConnection, cancellationToken);
                    if (profileId is null)
                        throw new ProfileNotFoundException();

                    var query =
                        $"SELECT {ProfileNode.Column.Name} FROM {ProfileNode.Table}\n" +
                        $"WHERE {ProfileNode.Column.ProfileId} = {ProfileNode.Parameter.ProfileId} AND\n" +
                        $"      {ProfileNode.Column.ParentId} IS NULL";
                    using (var command = new NpgsqlCommand(query, dbConnection))
                    {
                        command.Parameters.Add(ProfileNode.Parameter.ProfileId, NpgsqlDbType.Integer).Value = profileId.Value;

                        var result = new List<string>();
                        using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                        {
                            while (await reader.ReadAsync(cancellationToken))
                            {
                                result.Add(reader.GetString(0));
                            }
                        }

                        return result;
                    }
                }
                else
                {
                    // The node id already belongs to this profile through the path lookup, so
                    // filtering children by parent id alone is enough.
                    var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                    if (nodeId is null)
                        throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                    var query =
                        $"SELECT {ProfileNode.Column.Name} FROM {ProfileNode.Table}\n" +
                        $"WHERE {ProfileNode.Column.ParentId} = {ProfileNode.Parameter.ParentId}";
                    using (var command = new NpgsqlCommand(query, dbConnection))
                    {
                        command.Parameters.Add(ProfileNode.Parameter.ParentId, NpgsqlDbType.Integer).Value = nodeId.Value;

                        var result = new List<string>();
                        using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                        {
                            while (await reader.ReadAsync(cancellationToken))
                            {
                                result.Add(reader.GetString(0));
                            }
                        }

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Renames the node the full path points at; its id, parent and parameters are untouched,
        /// and the path that reaches it changes to use the new name.
        /// </summary>
        public async Task UpdateNodeAsync(Profile profile, List<string> path, string name, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"UPDATE {ProfileNode.Table} " +
                        $"SET {ProfileNode.Column.Name} = {ProfileNode.Parameter.Name}\n" +
                    $"WHERE {ProfileNode.Column.Id} = {ProfileNode.Parameter.Id}";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileNode.Parameter.Name, NpgsqlDbType.Varchar).Value = name;
                    command.Parameters.Add(ProfileNode.Parameter.Id, NpgsqlDbType.Integer).Value = nodeId.Value;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Removes the single node row the path resolves to; what happens to its children or
        /// parameters is left to the database.
        /// </summary>
        public async Task DeleteNodeAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"DELETE FROM {ProfileNode.Table}\n" +
                    $"WHERE {ProfileNode.Column.Id} = {ProfileNode.Parameter.Id}";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileNode.Parameter.Id, NpgsqlDbType.Integer).Value = nodeId.Value;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Empty path deletes every top-level node of the profile; otherwise it deletes the direct
        /// children of the node at path, leaving that node itself in place.
        /// </summary>
        public async Task DeleteAllNodesAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var profileId = await GetProfileIdAsync(profile, dbConnection, cancellationToken);
                if (profileId is null)
                    throw new ProfileNotFoundException();

                // Both conditions are required: ParentId IS NULL alone would match the top-level
                // nodes of every profile.
                if (path.Count == 0)
                {
                    var query =
                        $"DELETE FROM {ProfileNode.Table}\n" +
                        $"WHERE ({ProfileNode.Column.ParentId} IS NULL AND\n" +
                        $"        {ProfileNode.Column.ProfileId} = {ProfileNode.Parameter.ProfileId})";
                    using (var command = new NpgsqlCommand(query, dbConnection))
                    {
                        command.Parameters.Add(ProfileNode.Parameter.ProfileId, NpgsqlDbType.Integer).Value = profileId.Value;

                        await command.ExecuteNonQueryAsync(cancellationToken);
                    }
                }
                else
                {
                    var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                    if (nodeId is null)
                        throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                    // The WHERE clause matches direct children only; rows further down are not
                    // named by it.
                    var query =
                        $"DELETE FROM {ProfileNode.Table}\n" +
                        $"WHERE {ProfileNode.Column.ParentId} = {ProfileNode.Parameter.ParentId}";
                    using (var command = new NpgsqlCommand(query, dbConnection))
                    {
                        command.Parameters.Add(ProfileNode.Parameter.ParentId, NpgsqlDbType.Integer).Value = nodeId.Value;

                        await command.ExecuteNonQueryAsync(cancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the single-parameter methods, the whole path is the node path here and the name
        /// comes from parameter.Name: path ["a"] plus a parameter "x" creates "/a/x".
        /// </summary>
        public async Task CreateParameterAsync(Profile profile, List<string> path, ProfileParameter parameter, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"INSERT INTO {ProfileParameter.Table}({ProfileParameter.Column.Name},\n" +
                    $"                                 {ProfileParameter.Column.NodeId},\n" +
                    $"                                 {ProfileParameter.Column.ValueType},\n" +
                    $"                                 {ProfileParameter.Column.Value})\n" +
                    $"VALUES({ProfileParameter.Parameter.Name},\n" +
                    $"       {ProfileParameter.Parameter.NodeId},\n" +
                    $"       {ProfileParameter.Parameter.ValueType},\n" +
                    $"       {ProfileParameter.Parameter.Value})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileParameter.Parameter.Name, NpgsqlDbType.Varchar).Value = parameter.Name;
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;
                    // The enum is stored as its integer value; ReadProfileParameter casts it back
                    // the same way.
                    command.Parameters.Add(ProfileParameter.Parameter.ValueType, NpgsqlDbType.Integer).Value = (Int32)parameter.ValueType;
                    command.Parameters.Add(ProfileParameter.Parameter.Value, NpgsqlDbType.Bytea).Value = parameter.Value;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Returns null when the node exists but has no parameter with the last segment's name, and
        /// throws when the node itself is missing.
        /// </summary>
        public async Task<ProfileParameter?> ReadParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path.Take(path.Count - 1), dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"SELECT * FROM {ProfileParameter.Table}\n" +
                        "WHERE (" +
                            $"{ProfileParameter.Column.NodeId} = {ProfileParameter.Parameter.NodeId} AND\n" +
                            $"{ProfileParameter.Column.Name} = {ProfileParameter.Parameter.Name})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;
                    command.Parameters.Add(ProfileParameter.Parameter.Name, NpgsqlDbType.Varchar).Value = path.TakeLast(1).First();

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        // Only the first matching row is read; any further rows with the same node
                        // and name are ignored.
                        if (!await reader.ReadAsync(cancellationToken))
                            return null;

                        return ReadProfileParameter(reader);
                    }
                }
            }
        }

        /// <summary>
        /// The whole path is the node path, as in CreateParameterAsync; a node without parameters
        /// gives an empty list.
        /// </summary>
        public async Task<List<ProfileParameter>> ReadAllParametersAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"SELECT * FROM {ProfileParameter.Table}\n" +
                        "WHERE (" +
                            $"{ProfileParameter.Column.NodeId} = {ProfileParameter.Parameter.NodeId})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;

                    var result = new List<ProfileParameter>();
                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            result.Add(ReadProfileParameter(reader));
                        }
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// The parameter is found by its old name (the last path segment) and rewritten with the
        /// name, type and value of parameter, so this can rename as well as change the value.
        /// </summary>
        public async Task UpdateParameterAsync(Profile profile, List<string> path, ProfileParameter parameter, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path.Take(path.Count - 1), dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                // The new name needs its own placeholder, @NewName, because the Name placeholder
                // already carries the old name used in the WHERE clause.
                var query =
                    $"UPDATE {ProfileParameter.Table}\n" +
                        $"SET {ProfileParameter.Column.Name} = @NewName,\n" +
                            $"{ProfileParameter.Column.ValueType} = {ProfileParameter.Parameter.ValueType},\n" +
                            $"{ProfileParameter.Column.Value} = {ProfileParameter.Parameter.Value}\n" +
                        "WHERE (" +
                            $"{ProfileParameter.Column.NodeId} = {ProfileParameter.Parameter.NodeId} AND\n" +
                            $"{ProfileParameter.Column.Name} = {ProfileParameter.Parameter.Name})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add("@NewName", NpgsqlDbType.Varchar).Value = parameter.Name;
                    command.Parameters.Add(ProfileParameter.Parameter.ValueType, NpgsqlDbType.Integer).Value = (Int32)parameter.ValueType;
                    command.Parameters.Add(ProfileParameter.Parameter.Value, NpgsqlDbType.Bytea).Value = parameter.Value;
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;
                    command.Parameters.Add(ProfileParameter.Parameter.Name, NpgsqlDbType.Varchar).Value = path.TakeLast(1).First();

                    // The affected-row count is discarded, so a name that matches no row makes
                    // this a silent no-op.
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Changes only the stored bytes; the name and type code stay as they were. Path splitting
        /// is the same as in UpdateParameterAsync.
        /// </summary>
        public async Task UpdateParameterValueAsync(Profile profile, List<string> path, byte[] value, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path.Take(path.Count - 1), dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"UPDATE {ProfileParameter.Table}\n" +
                        $"SET {ProfileParameter.Column.Value} = {ProfileParameter.Parameter.Value}\n" +
                        "WHERE (" +
                            $"{ProfileParameter.Column.NodeId} = {ProfileParameter.Parameter.NodeId} AND\n" +
                            $"{ProfileParameter.Column.Name} = {ProfileParameter.Parameter.Name})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileParameter.Parameter.Value, NpgsqlDbType.Bytea).Value = value;
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;
                    command.Parameters.Add(ProfileParameter.Parameter.Name, NpgsqlDbType.Varchar).Value = path.TakeLast(1).First();

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Removes the one parameter named by the last segment from the node named by the rest of
        /// the path.
        /// </summary>
        public async Task DeleteParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path.Take(path.Count - 1), dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"DELETE FROM {ProfileParameter.Table}\n" +
                        "WHERE (" +
                            $"{ProfileParameter.Column.NodeId} = {ProfileParameter.Parameter.NodeId} AND\n" +
                            $"{ProfileParameter.Column.Name} = {ProfileParameter.Parameter.Name})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;
                    command.Parameters.Add(ProfileParameter.Parameter.Name, NpgsqlDbType.Varchar).Value = path.TakeLast(1).First();

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Clears every parameter of the node named by the whole path, keeping the node and its
        /// children.
        /// </summary>
        public async Task DeleteAllParametersAsync(Profile profile, List<string> path, CancellationToken cancellationToken)
        {
            // An empty path returns before any connection is opened, so this method never touches
            // top-level data.
            if (path.Count == 0)
                return;

            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // The node is resolved from the whole path, in the same way as
                // ReadAllParametersAsync.
                var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                var query =
                    $"DELETE FROM {ProfileParameter.Table}\n" +
                        $"WHERE ({ProfileParameter.Column.NodeId} = {ProfileParameter.Parameter.NodeId})";
                using (var command = new NpgsqlCommand(query, dbConnection))
                {
                    command.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = nodeId.Value;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Copies a ProfileNode tree, with its parameters and all descendants, into the profile: at
        /// top level when path is empty, otherwise beneath the node at path.
        /// </summary>
        public async Task ImportNodeAsync(Profile profile, List<string> path, ProfileNode node, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var profileId = await GetProfileIdAsync(profile, dbConnection, cancellationToken);
                if (profileId is null)
                    throw new ProfileNotFoundException();

                // A null parent id makes the imported root a top-level node; otherwise the node
                // found by path becomes its parent.
                if (path.Count == 0)
                {
                    await ImportNodeAsync(profileId.Value, null, node, dbConnection, cancellationToken);
                }
                else
                {
                    var nodeId = await GetProfilesNodeIdByPathAsync(profile, path, dbConnection, cancellationToken);
                    if (nodeId is null)
                        throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_, FormatPath(path)));

                    await ImportNodeAsync(profileId.Value, nodeId.Value, node, dbConnection, cancellationToken);
                }
            }
        }
        
        /// <summary>
        /// Looks up the profile id over the caller's connection and returns null when no profile
        /// row matches.
        /// </summary>
        private static async Task<int?> GetProfileIdAsync(Profile profile, NpgsqlConnection connection, CancellationToken cancellationToken)
        {
            // In SQL "= NULL" is never true, so a profile without a user needs "IS NULL" in the
            // query text instead of a bound parameter.
            var query =
                $"SELECT {Profile.PropertyName.Id} FROM {Profile.Table}\n" +
                $"WHERE {Profile.Column.ProductId} = {Profile.Parameter.ProductId} AND\n" +
                      $"{Profile.Column.UserId} {(profile.UserId != null ? $"= {Profile.Parameter.UserId}" : "IS NULL")}";
            using (var getNodeIdCommand = new NpgsqlCommand(query, connection))
            {
                getNodeIdCommand.Parameters.Add(Profile.Parameter.ProductId, NpgsqlDbType.Uuid).Value = profile.ProductId;
                // The user id parameter is added only when the query text refers to it.
                if (profile.UserId != null)
                    getNodeIdCommand.Parameters.Add(Profile.Parameter.UserId, NpgsqlDbType.Uuid).Value = profile.UserId.Value;

                var nodeIdResult = await getNodeIdCommand.ExecuteScalarAsync(cancellationToken);
                // A missing row gives null from ExecuteScalarAsync, which fails the pattern and
                // falls through to the null return.
                if (nodeIdResult is int nodeId)
                {
                    return nodeId;
                }
            }

            return null;
        }

        /// <summary>
        /// Delegates path walking to the database function, passing the profile key and the
        /// formatted path, and returns the first column of the first row read, or null when no row
        /// is read.
        /// </summary>
        private static async Task<int?> GetProfilesNodeIdByPathAsync(Profile profile, IEnumerable<string> path, NpgsqlConnection connection, CancellationToken cancellationToken)
        {
            var query = "SELECT get_profiles_node_id_by_path(@product_id, @user_id, @node_path)";
            using (var getNodeIdCommand = new NpgsqlCommand(query, connection))
            {
                getNodeIdCommand.Parameters.Add("@product_id", NpgsqlDbType.Uuid).Value = profile.ProductId;
                // A profile without a user is passed as SQL NULL, so the function receives an
                // absent user id rather than a value.
                getNodeIdCommand.Parameters.Add("@user_id", NpgsqlDbType.Uuid).Value = profile.UserId != null ? profile.UserId.Value : DBNull.Value;
                // The list is sent as one string, e.g. ["a","b"] as "/a/b".
                getNodeIdCommand.Parameters.Add("@node_path", NpgsqlDbType.Varchar).Value = FormatPath(path);

                using (var reader = await getNodeIdCommand.ExecuteReaderAsync(cancellationToken))
                {
                    if (await reader.ReadAsync(cancellationToken))
                    {
                        return reader.GetInt32(0);
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Reads by position from a SELECT * row: ordinal 1 as the name, 3 as the type code and 4
        /// as the value. This depends on the table's column order.
        /// </summary>
        private static ProfileParameter ReadProfileParameter(NpgsqlDataReader reader)
        {
            var name = reader.GetString(1);
            var valueType = (ProfileParameterValueType)reader.GetInt32(3);
            // A value that is not a byte array, such as DBNull, is read as an empty array, so
            // Value is never null here.
            var value = reader.GetValue(4) as byte[] ?? Array.Empty<byte>();

            return new ProfileParameter
            {
                Name = name,
                ValueType = valueType,
                Value = value,
            };
        }
        
        /// <summary>
        /// Prefixes a slash and joins the segments with slashes: ["a","b"] gives "/a/b", and an
        /// empty sequence gives "/".
        /// </summary>
        private static string FormatPath(IEnumerable<string> path)
        {
            return "/" + string.Join('/', path);
        }

        /// <summary>
        /// Inserts one node, then its parameters, then recurses into each child, all over the
        /// caller's connection. Example: node A with parameters p1, p2 and child B inserts A (say
        /// id 10), p1 and p2 with node id 10, then B with parent 10.
        /// </summary>
        private static async Task ImportNodeAsync(int profileId, int? parentNodeId, ProfileNode node, NpgsqlConnection connection, CancellationToken cancellationToken)
        {
            // RETURNING makes the insert yield the new row's id, which the parameters and children
            // below need as their node or parent id.
            var query =
                $"INSERT INTO {ProfileNode.Table}({ProfileNode.Column.Name}, {ProfileNode.Column.ParentId}, {ProfileNode.Column.ProfileId})\n" +
                $"VALUES({ProfileNode.Parameter.Name}, {ProfileNode.Parameter.ParentId}, {ProfileNode.Parameter.ProfileId})\n" +
                $"RETURNING {ProfileNode.Column.Id}";
            using (var command = new NpgsqlCommand(query, connection))
            {
                command.Parameters.Add(ProfileNode.Parameter.Name, NpgsqlDbType.Varchar).Value = node.Name;
                // A null parent is sent as SQL NULL, which makes the node top-level.
                command.Parameters.Add(ProfileNode.Parameter.ParentId, NpgsqlDbType.Integer).Value = parentNodeId != null ? parentNodeId.Value : DBNull.Value;
                command.Parameters.Add(ProfileNode.Parameter.ProfileId, NpgsqlDbType.Integer).Value = profileId;

                // The scalar is the id produced by the RETURNING clause.
                var id = await command.ExecuteScalarAsync(cancellationToken);
                var newNodeId = (Int32?)(id) ?? 0; // Парараметры могут быть только у новой ноды

                // Parameters are inserted one command at a time, in the order node.Parameters
                // gives them.
                foreach (var parameter in node.Parameters)
                {
                    var subquery =
                        $"INSERT INTO {ProfileParameter.Table}({ProfileParameter.Column.Name},\n" +
                        $"                                 {ProfileParameter.Column.NodeId},\n" +
                        $"                                 {ProfileParameter.Column.ValueType},\n" +
                        $"                                 {ProfileParameter.Column.Value})\n" +
                        $"VALUES({ProfileParameter.Parameter.Name},\n" +
                        $"       {ProfileParameter.Parameter.NodeId},\n" +
                        $"       {ProfileParameter.Parameter.ValueType},\n" +
                        $"       {ProfileParameter.Parameter.Value})";
                    using (var subCommand = new NpgsqlCommand(subquery, connection))
                    {
                        subCommand.Parameters.Add(ProfileParameter.Parameter.Name, NpgsqlDbType.Varchar).Value = parameter.Name;
                        subCommand.Parameters.Add(ProfileParameter.Parameter.NodeId, NpgsqlDbType.Integer).Value = newNodeId;
                        subCommand.Parameters.Add(ProfileParameter.Parameter.ValueType, NpgsqlDbType.Integer).Value = (Int32)parameter.ValueType;
                        subCommand.Parameters.Add(ProfileParameter.Parameter.Value, NpgsqlDbType.Bytea).Value = parameter.Value;

                        await subCommand.ExecuteNonQueryAsync(cancellationToken);

                        // Checked after each insert so a cancelled import stops between rows, not
                        // only inside a database call.
                        if (cancellationToken.IsCancellationRequested)
                            throw new OperationCanceledException(cancellationToken);
                    }
                }

                // Depth-first: each child's whole subtree is written before the next sibling is
                // started, and each child gets the id just returned as its parent.
                foreach (var subnode in node.ChildNodes)
                {
                    await ImportNodeAsync(profileId, newNodeId, subnode, connection, cancellationToken);

                    if (cancellationToken.IsCancellationRequested)
                        throw new OperationCanceledException(cancellationToken);
                }
            }
        }
    }
}
