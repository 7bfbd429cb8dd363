/*
 * Stores configuration profiles in SQL Server as a tree. Each profile is keyed by a product id and
 * an optional user id, and owns nodes that nest through a parent id. Each node holds named
 * parameters whose values are raw bytes tagged with a value type. Callers address nodes and
 * parameters by lists of names, which a private stored-procedure lookup joins into a slash path
 * and turns into a node id that most public methods start from. Each public method, past any early
 * return, opens its own connection, runs its statements on it in sequence and disposes it on
 * return, so no state is kept between calls.
 */
using Welletec.Common.Web.Repositories.DataModels;

using Microsoft.Data.SqlClient;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    /// <summary>
    /// Implements IProfilesRepository over the tables and stored procedure named in TableNames and
    /// Procedures. Values always travel as named command parameters, while table and column names
    /// come from the FieldNames and TableNames constants.
    /// </summary>
    internal class ProfilesRepository : IProfilesRepository
    {
        /// <summary>
        /// Source of open connections; this class never keeps a connection between calls and asks
        /// this object for a fresh one in each public method.
        /// </summary>
        private readonly Repository _Repository;

        /// <summary>
        /// Rejects a null repository at construction, so the failure shows here rather than on the
        /// first query.
        /// </summary>
        public ProfilesRepository(Repository repository)
        {
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        
        /// <summary>
        /// Reports whether a profile row matches the profile's product id and user id. It uses the
        /// same lookup that the write methods run before they throw ProfileNotFoundException.
        /// </summary>
        public async Task<bool> ExistsProfileAsync(Profile profile,
                                                   CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            return (await GetProfileIdAsync(profile,
                                            dbConnection,
                                            cancellationToken)) is not null;
        }

        /// <summary>
        /// Reports whether the stored-procedure lookup finds a node id for the path. No separate
        /// profile check is made, unlike CreateNodeAsync.
        /// </summary>
        public async Task<bool> ExistsNodeAsync(Profile profile,
                                                List<string> path,
                                                CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            return (await GetProfilesNodeIdByPathAsync(profile,
                                                       path,
                                                       dbConnection,
                                                       cancellationToken)) is not null;
        }

        /// <summary>
        /// Treats the path as node names followed by a parameter name. With ["Display",
        /// "Brightness"] it resolves node "/Display" and then looks for a parameter named
        /// "Brightness" under it. The path must hold at least one element, since the name is taken
        /// with TakeLast(1).First().
        /// </summary>
        public async Task<bool> ExistsParameterAsync(Profile profile,
                                                     List<string> path,
                                                     CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Take(Count - 1) drops the parameter name; for ["Brightness"] alone it is empty and
            // the parent looked up is "/".
            int? parentNodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                                   path.Take(path.Count - 1),
                                                                   dbConnection,
                                                                   cancellationToken);

            // If the parent node does not resolve, the parameter cannot exist, so false is
            // returned without querying the parameters table.
            if (parentNodeId is null)
                return false;

            string query = $"SELECT {FieldNames.Id} FROM {TableNames.ProfilesParameters}\n" +
                           $"                     WHERE ({FieldNames.NodeId} = {ParameterNames.NodeId} AND\n" +
                           $"                            {FieldNames.Name} = {ParameterNames.Name})";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = parentNodeId.Value;
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = path.TakeLast(1).First();

            // ExecuteScalarAsync yields null when no row matches, so the int test below doubles as
            // the existence check.
            object? id = await command.ExecuteScalarAsync(cancellationToken);

            return id is int;
        }

        /// <summary>
        /// Returns every profile row with no filter, each mapped by the reader's ReadProfile; the
        /// order is whatever the database returns.
        /// </summary>
        public async Task<List<Profile>> ReadAllProfiles(CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string query = $"SELECT * FROM {TableNames.Profiles}";

            using var command = new SqlCommand(query, dbConnection);

            List<Profile> result = new();

            using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);

            while (await reader.ReadAsync(cancellationToken))
                result.Add(reader.ReadProfile());

            return result;
        }

        /// <summary>
        /// Returns the profiles of one product across all users, including rows whose user id is
        /// NULL, since only the product column is filtered.
        /// </summary>
        public async Task<List<Profile>> ReadAllProfilesByProductId(Guid productId,
                                                                    CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string query = $"SELECT * FROM {TableNames.Profiles}\n" +
                           $"                     WHERE {FieldNames.ProductId} = {ParameterNames.ProductId}";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.ProductId, SqlDbType.UniqueIdentifier).Value = productId;

            List<Profile> result = new();

            using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);

            while (await reader.ReadAsync(cancellationToken))
                result.Add(reader.ReadProfile());

            return result;
        }

        /// <summary>
        /// Adds a child named name under the node at path, or a top-level node when path is empty.
        /// The profile is checked first, so a missing profile raises ProfileNotFoundException
        /// before any node lookup. Nothing here looks for an existing sibling with the same name.
        /// </summary>
        public async Task CreateNodeAsync(Profile profile,
                                          List<string> path,
                                          string name,
                                          CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? profileId = await GetProfileIdAsync(profile,
                                                     dbConnection,
                                                     cancellationToken);

            if (profileId is null)
                throw new ProfileNotFoundException();

            // An empty path puts the new node at the profile's top level. The insert leaves out
            // the parent column, and ReadAllNodesAsync and DeleteAllNodesAsync find such nodes
            // with ParentId IS NULL.
            if (path.Count == 0)
            {
                string query = $"INSERT INTO {TableNames.ProfilesNodes}({FieldNames.Name}, {FieldNames.ProfileId})\n" +
                               $"                       VALUES({ParameterNames.Name}, {ParameterNames.ProfileId})";

                using var command = new SqlCommand(query, dbConnection);
                command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = name;
                command.Parameters.Add(ParameterNames.ProfileId, SqlDbType.Int).Value = profileId.Value;

                await command.ExecuteNonQueryAsync(cancellationToken);
                return;
            }

            // Here the whole path names the parent; for example, ["Display"] with name "Colors"
            // creates "/Display/Colors".
            int? parentNodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                                   path,
                                                                   dbConnection,
                                                                   cancellationToken);

            // The message shows the requested parent path in slash form, e.g. "/Display".
            if (parentNodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            // Nested nodes carry the profile id as well as the parent id, matching what
            // ImportNodeAsync writes at every level.
            string queryOnExistingNode = $"INSERT INTO {TableNames.ProfilesNodes}({FieldNames.Name}, {FieldNames.ParentId}, {FieldNames.ProfileId})\n" +
                                          $"                       VALUES({ParameterNames.Name}, {ParameterNames.ParentId}, {ParameterNames.ProfileId})";

            using var commandOnExistingNode = new SqlCommand(queryOnExistingNode, dbConnection);
            commandOnExistingNode.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = name;
            commandOnExistingNode.Parameters.Add(ParameterNames.ParentId, SqlDbType.Int).Value = parentNodeId.Value;
            commandOnExistingNode.Parameters.Add(ParameterNames.ProfileId, SqlDbType.Int).Value = profileId.Value;

            await commandOnExistingNode.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Returns the names of the direct children of the node at path, or of the profile's
        /// top-level nodes when path is empty. Grandchildren are not included, and names come back
        /// in database order.
        /// </summary>
        public async Task<List<string>> ReadAllNodesAsync(Profile profile,
                                                          List<string> path,
                                                          CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // The top level has no node id to filter by, so the profile id is resolved first and
            // combined with a NULL parent.
            if (path.Count == 0)
            {
                int? profileId = await GetProfileIdAsync(profile,
                                                         dbConnection,
                                                         cancellationToken);

                if (profileId is null)
                    throw new ProfileNotFoundException();

                string query = $"SELECT {FieldNames.Name} FROM {TableNames.ProfilesNodes}\n" +
                               $"                       WHERE {FieldNames.ProfileId} = {ParameterNames.ProfileId} AND\n" +
                               $"                             {FieldNames.ParentId} IS NULL";

                using var command = new SqlCommand(query, dbConnection);
                command.Parameters.Add(ParameterNames.ProfileId, SqlDbType.Int).Value = profileId.Value;

                List<string> result = new();

                using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);

                // Column 0 is the only selected column, the node name.
                while (await reader.ReadAsync(cancellationToken))
                    result.Add(reader.GetString(0));

                return result;
            }
            else
            {
                // For a non-empty path the stored procedure resolves the node, and this branch
                // makes no separate profile check.
                int? parentId = await GetProfilesNodeIdByPathAsync(profile,
                                                                   path,
                                                                   dbConnection,
                                                                   cancellationToken);

                if (parentId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                          FormatPath(path)));

                // Filtering by parent id alone is enough here, since that id was already resolved
                // within this profile.
                string query = $"SELECT {FieldNames.Name} FROM {TableNames.ProfilesNodes}\n" +
                               $"                     WHERE {FieldNames.ParentId} = {ParameterNames.ParentId}";

                using var command = new SqlCommand(query, dbConnection);
                command.Parameters.Add(ParameterNames.ParentId, SqlDbType.Int).Value = parentId.Value;

                List<string> result = new();

                using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);

                while (await reader.ReadAsync(cancellationToken))
                    result.Add(reader.GetString(0));

                return result;
            }
        }

        /// <summary>
        /// Renames the node at path to name. Its id, parent and children stay as they are, so the
        /// paths of everything below it change with it.
        /// </summary>
        public async Task UpdateNodeAsync(Profile profile,
                                          List<string> path,
                                          string name,
                                          CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path,
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            string query = $"UPDATE {TableNames.ProfilesNodes} SET {FieldNames.Name} = {ParameterNames.Name}\n" +
                           $"                     WHERE {FieldNames.Id} = {ParameterNames.Id}";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = name;
            command.Parameters.Add(ParameterNames.Id, SqlDbType.Int).Value = nodeId.Value;

            // Only the Name column changes, and no check is made that a sibling already uses the
            // new name.
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Deletes the node at path by its id. The statement targets only that one row, so what
        /// happens to its children and parameters is left to the database schema.
        /// </summary>
        public async Task DeleteNodeAsync(Profile profile,
                                          List<string> path,
                                          CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path,
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            string query = $"DELETE FROM {TableNames.ProfilesNodes}\n" +
                           $"                     WHERE {FieldNames.Id} = {ParameterNames.Id}";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.Id, SqlDbType.Int).Value = nodeId.Value;

            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Deletes the direct children of the node at path but keeps the node itself. When path is
        /// empty, it deletes every top-level node of the profile instead.
        /// </summary>
        public async Task DeleteAllNodesAsync(Profile profile,
                                              List<string> path,
                                              CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // The profile check runs before either branch, so a missing profile raises
            // ProfileNotFoundException even when a path is given.
            int? profileId = await GetProfileIdAsync(profile,
                                                     dbConnection,
                                                     cancellationToken);

            if (profileId is null)
                throw new ProfileNotFoundException();

            if (path.Count == 0)
            {
                string query = $"DELETE FROM {TableNames.ProfilesNodes}\n" +
                               $"                     WHERE ({FieldNames.ParentId} IS NULL AND\n" +
                               $"                            {FieldNames.ProfileId} = {ParameterNames.ProfileId})";

                using var command = new SqlCommand(query, dbConnection);
                command.Parameters.Add(ParameterNames.ProfileId, SqlDbType.Int).Value = profileId.Value;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
            else
            {
                int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                                 path,
                                                                 dbConnection,
                                                                 cancellationToken);

                if (nodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                          FormatPath(path)));

                // Only rows whose ParentId equals the resolved node's id are removed; the node at
                // path stays.
                string query = $"DELETE FROM {TableNames.ProfilesNodes}\n" +
                               $"                     WHERE {FieldNames.ParentId} = {ParameterNames.ParentId}";

                using var command = new SqlCommand(query, dbConnection);
                command.Parameters.Add(ParameterNames.ParentId, SqlDbType.Int).Value = nodeId.Value;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Adds parameter under the node at path. Unlike the read, update and delete methods, path
        /// here names only the node, and the parameter's own Name supplies its name.
        /// </summary>
        public async Task CreateParameterAsync(Profile profile,
                                               List<string> path,
                                               ProfileParameter parameter,
                                               CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path,
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            string query = $"INSERT INTO {TableNames.ProfilesParameters}({FieldNames.Name},\n" +
                           $"                                                                 {FieldNames.NodeId},\n" +
                           $"                                                                 {FieldNames.ValueType},\n" +
                           $"                                                                 {FieldNames.Value})\n" +
                           $"                     VALUES({ParameterNames.Name},\n" +
                           $"                            {ParameterNames.NodeId},\n" +
                           $"                            {ParameterNames.ValueType},\n" +
                           $"                            {ParameterNames.Value})";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = parameter.Name;
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = nodeId.Value;
            // The value type is stored as its integer enum value and cast back in
            // ReadProfileParameter, so renumbering the enum would change how stored rows read.
            command.Parameters.Add(ParameterNames.ValueType, SqlDbType.Int).Value = (int)parameter.ValueType;
            // The value is written as raw bytes, the same form ReadProfileParameter reads back.
            command.Parameters.Add(ParameterNames.Value, SqlDbType.VarBinary).Value = parameter.Value;

            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Returns the parameter named by the last path element, under the node named by the
        /// elements before it. It returns null if that node has no such parameter, and throws if
        /// the node itself is missing.
        /// </summary>
        public async Task<ProfileParameter?> ReadParameterAsync(Profile profile,
                                                               List<string> path,
                                                               CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? parentNodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                                   path.Take(path.Count - 1),
                                                                   dbConnection,
                                                                   cancellationToken);

            // The message formats the full path including the parameter name, e.g.
            // "/Display/Brightness", although only "/Display" was looked up.
            if (parentNodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            // SELECT * feeds ReadProfileParameter, which reads by column position, so the table's
            // column order matters.
            string query = $"SELECT * FROM {TableNames.ProfilesParameters}\n" +
                           $"                     WHERE ({FieldNames.NodeId} = {ParameterNames.NodeId} AND\n" +
                           $"                            {FieldNames.Name} = {ParameterNames.Name})";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = parentNodeId.Value;
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = path.TakeLast(1).First();

            using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);

            // Only the first matching row is read; a second row with the same name would be
            // ignored.
            if (!await reader.ReadAsync(cancellationToken))
                return null;

            return ReadProfileParameter(reader);
        }

        /// <summary>
        /// Returns all parameters of the node at path, with the whole path naming the node. An
        /// empty list means the node exists but holds none.
        /// </summary>
        public async Task<List<ProfileParameter>> ReadAllParametersAsync(Profile profile,
                                                                        List<string> path,
                                                                        CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path,
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                     FormatPath(path)));

            string query = $"SELECT * FROM {TableNames.ProfilesParameters}\n" +
                           $"                     WHERE {FieldNames.NodeId} = {ParameterNames.NodeId}";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = nodeId.Value;

            List<ProfileParameter> result = new();

            using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);

            while (await reader.ReadAsync(cancellationToken))
                result.Add(ReadProfileParameter(reader));

            return result;
        }

        /// <summary>
        /// Replaces the name, value type and value of the parameter matched by the last path
        /// element; giving parameter a different Name renames it. The affected-row count is not
        /// checked, so a missing parameter under an existing node leads to no change and no
        /// exception.
        /// </summary>
        public async Task UpdateParameterAsync(Profile profile,
                                               List<string> path,
                                               ProfileParameter parameter, 
                                               CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // As in the other single-parameter methods, the last element is dropped to find the
            // node that holds the parameter.
            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path.Take(path.Count - 1),
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            // The old name is bound separately from the new one, so the WHERE clause still finds
            // the row while the SET clause renames it.
            string query = $"UPDATE {TableNames.ProfilesParameters}\n" +
                           $"                     SET {FieldNames.Name} = {ParameterNames.NewName},\n" +
                           $"                         {FieldNames.ValueType} = {ParameterNames.ValueType},\n" +
                           $"                         {FieldNames.Value} = {ParameterNames.Value}\n" +
                           $"                     WHERE ({FieldNames.NodeId} = {ParameterNames.NodeId} AND\n" +
                           $"                            {FieldNames.Name} = {ParameterNames.Name})";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.NewName, SqlDbType.NVarChar).Value = parameter.Name;
            command.Parameters.Add(ParameterNames.ValueType, SqlDbType.Int).Value = (int)parameter.ValueType;
            command.Parameters.Add(ParameterNames.Value, SqlDbType.VarBinary).Value = parameter.Value;
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = nodeId.Value;
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = path.TakeLast(1).First();

            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Overwrites only the stored bytes of the parameter named by the last path element,
        /// leaving its name and value type as they were. As with UpdateParameterAsync, a missing
        /// parameter under an existing node changes nothing.
        /// </summary>
        public async Task UpdateParameterValueAsync(Profile profile,
                                                    List<string> path,
                                                    byte[] value,
                                                    CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path.Take(path.Count - 1),
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            string query = $"UPDATE {TableNames.ProfilesParameters}\n" +
                           $"                     SET {FieldNames.Value} = {ParameterNames.Value}\n" +
                           $"                     WHERE ({FieldNames.NodeId} = {ParameterNames.NodeId} AND\n" +
                           $"                            {FieldNames.Name} = {ParameterNames.Name})";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.Value, SqlDbType.VarBinary).Value = value;
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = nodeId.Value;
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = path.TakeLast(1).First();

            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Removes the parameter named by the last path element from the node named by the rest. A
        /// missing parameter under an existing node deletes nothing and raises nothing.
        /// </summary>
        public async Task DeleteParameterAsync(Profile profile,
                                               List<string> path,
                                               CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path.Take(path.Count - 1),
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            string query = $"DELETE FROM {TableNames.ProfilesParameters}\n" +
                           $"                     WHERE ({FieldNames.NodeId} = {ParameterNames.NodeId} AND\n" +
                           $"                            {FieldNames.Name} = {ParameterNames.Name})";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = nodeId.Value;
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = path.TakeLast(1).First();

            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Removes every parameter of the node at path, with the whole path naming the node.
        /// </summary>
        public async Task DeleteAllParametersAsync(Profile profile,
                                                   List<string> path,
                                                   CancellationToken cancellationToken)
        {
            // An empty path returns before a connection is opened, so nothing is deleted and the
            // profile is not checked.
            if (path.Count == 0)
                return;

            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? nodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                             path,
                                                             dbConnection,
                                                             cancellationToken);

            if (nodeId is null)
                throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                      FormatPath(path)));

            string query = $"DELETE FROM {TableNames.ProfilesParameters}\n" +
                           $"                     WHERE ({FieldNames.NodeId} = {ParameterNames.NodeId})";

            using var command = new SqlCommand(query, dbConnection);
            command.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = nodeId.Value;

            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Copies a whole ProfileNode tree, with its parameters and descendants, into the profile
        /// under the node at path, or at the top level when path is empty. The profile is resolved
        /// once here, and its id is passed down so the recursive insert never looks it up again.
        /// </summary>
        public async Task ImportNodeAsync(Profile profile,
                                         List<string> path,
                                         ProfileNode node,
                                         CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            int? profileId = await GetProfileIdAsync(profile,
                                        dbConnection,
                                        cancellationToken);

            if (profileId is null)
                throw new ProfileNotFoundException();

            if (path.Count == 0)
            {
                // A null parent id makes the imported root a top-level node, as the private
                // overload writes it as DBNull.
                await ImportNodeAsync(profileId.Value, parentNodeId: null, node, dbConnection, cancellationToken);
            }
            else
            {
                int? parentNodeId = await GetProfilesNodeIdByPathAsync(profile,
                                                                       path,
                                                                       dbConnection,
                                                                       cancellationToken);

                if (parentNodeId is null)
                    throw new ProfilesNodeNotFoundException(string.Format(Resources.ProfileNodeNotFoundByPath_,
                                                                          FormatPath(path)));

                await ImportNodeAsync(profileId.Value, parentNodeId.Value, node, dbConnection, cancellationToken);
            }
        }


        /// <summary>
        /// Finds the profile's row id from product id and user id, returning null when no row
        /// matches. ExecuteScalarAsync takes the first column of the first row, so if several rows
        /// matched, one of them would be picked without error.
        /// </summary>
        private static async Task<int?> GetProfileIdAsync(Profile profile,
                                                          SqlConnection connection,
                                                          CancellationToken cancellationToken)
        {
            string query = $"SELECT {FieldNames.Id} FROM {TableNames.Profiles}\n" +
                           $"                     WHERE {FieldNames.ProductId} = {ParameterNames.ProductId} AND\n" +
                           $"                           {FieldNames.UserId} {(profile.UserId is not null ? $"= {ParameterNames.UserId}" : "IS NULL" )}";

            using var getNodeIdCommand = new SqlCommand(query, connection);
            getNodeIdCommand.Parameters.Add(ParameterNames.ProductId, SqlDbType.UniqueIdentifier).Value = profile.ProductId;

            // The user parameter is added only when the text above refers to it.
            if (profile.UserId is not null)
                getNodeIdCommand.Parameters.Add(ParameterNames.UserId, SqlDbType.UniqueIdentifier).Value = profile.UserId.Value;

            object? id = await getNodeIdCommand.ExecuteScalarAsync(cancellationToken);

            if (id is int value)
                return value;

            return null;
        }

        /// <summary>
        /// Resolves a node path to its id through the stored procedure, returning null when it
        /// yields no integer. The path is sent as one slash string; for example, ["Display",
        /// "Colors"] becomes "/Display/Colors" and an empty path becomes "/".
        /// </summary>
        private static async Task<int?> GetProfilesNodeIdByPathAsync(Profile profile,
                                                                     IEnumerable<string> path,
                                                                     SqlConnection connection,
                                                                     CancellationToken cancellationToken)
        {
            string query = Procedures.GetProfilesNodeIdByPath;

            using var getNodeIdCommand = new SqlCommand(query, connection) { CommandType = CommandType.StoredProcedure };
            getNodeIdCommand.Parameters.Add(ParameterNames.ProductId, SqlDbType.UniqueIdentifier).Value = profile.ProductId;
            // Unlike GetProfileIdAsync, the user id is always bound here, with DBNull for a
            // profile that has no user, and the procedure does the matching.
            getNodeIdCommand.Parameters.Add(ParameterNames.UserId, SqlDbType.UniqueIdentifier).Value = profile.UserId.HasValue ? profile.UserId.Value : DBNull.Value;
            getNodeIdCommand.Parameters.Add(ParameterNames.Path, SqlDbType.NVarChar).Value = FormatPath(path);

            object? id = await getNodeIdCommand.ExecuteScalarAsync(cancellationToken);

            if (id is int value)
                return value;

            return null;
        }

        /// <summary>
        /// Maps the current reader row to a ProfileParameter by column position: 1 is the name, 3
        /// the value type and 4 the bytes, matching the SELECT * queries on the parameters table.
        /// Positions 0 and 2 are not read.
        /// </summary>
        private static ProfileParameter ReadProfileParameter(SqlDataReader reader)
        {
            return new ProfileParameter()
            {
                Name = reader.GetString(1),
                ValueType = (ProfileParameterValueType)reader.GetInt32(3),
                Value = reader.GetSqlBytes(4).Value
            };
        }

        /// <summary>
        /// Builds the slash form used for both the stored-procedure lookup and the error messages:
        /// ["a", "b"] gives "/a/b" and [] gives "/".
        /// </summary>
        private static string FormatPath(IEnumerable<string> path)
        {
            return "/" + string.Join('/', path);
        }

        /// <summary>
        /// Inserts node and its subtree depth first: the node row, then its parameters, then each
        /// child in turn with the new node's id as parent. Each insert is its own command on the
        /// shared connection, so rows written before an exception or cancellation remain in place.
        /// </summary>
        private static async Task ImportNodeAsync(int profileId,
                                                  int? parentNodeId,
                                                  ProfileNode node,
                                                  SqlConnection connection,
                                                  CancellationToken cancellationToken)
        {
            // OUTPUT Inserted.Id returns the new row's Id as the scalar result, and that Id
            // becomes the parent id for the parameters and children below.
            string query = $"INSERT INTO {TableNames.ProfilesNodes}({FieldNames.Name}, {FieldNames.ParentId}, {FieldNames.ProfileId})\n" +
                           $"                     OUTPUT Inserted.{FieldNames.Id}\n" +
                           $"                     VALUES({ParameterNames.Name}, {ParameterNames.ParentId}, {ParameterNames.ProfileId})";

            using var command = new SqlCommand(query, connection);
            command.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = node.Name;
            // A null parent is sent as DBNull, so the node lands at the top level, where the
            // ParentId IS NULL queries find it.
            command.Parameters.Add(ParameterNames.ParentId, SqlDbType.Int).Value = parentNodeId.HasValue ? parentNodeId.Value : DBNull.Value;
            command.Parameters.Add(ParameterNames.ProfileId, SqlDbType.Int).Value = profileId;

            // The unboxing cast expects an int, which the OUTPUT clause supplies straight from the
            // inserted Id.
            int newNodeId = (int)await command.ExecuteScalarAsync(cancellationToken);

            foreach (ProfileParameter parameter in node.Parameters)
            {
                query = $"INSERT INTO {TableNames.ProfilesParameters}({FieldNames.Name},\n" +
                       $"                                                               {FieldNames.NodeId},\n" +
                       $"                                                               {FieldNames.ValueType},\n" +
                       $"                                                               {FieldNames.Value})\n" +
                       $"                   VALUES({ParameterNames.Name},\n" +
                       $"                          {ParameterNames.NodeId},\n" +
                       $"                          {ParameterNames.ValueType},\n" +
                       $"                          {ParameterNames.Value})";

                using var subCommand = new SqlCommand(query, connection);
                subCommand.Parameters.Add(ParameterNames.Name, SqlDbType.NVarChar).Value = parameter.Name;
                subCommand.Parameters.Add(ParameterNames.NodeId, SqlDbType.Int).Value = newNodeId;
                subCommand.Parameters.Add(ParameterNames.ValueType, SqlDbType.Int).Value = (int)parameter.ValueType;
                subCommand.Parameters.Add(ParameterNames.Value, SqlDbType.VarBinary).Value = parameter.Value;

                await subCommand.ExecuteNonQueryAsync(cancellationToken);

                // The token is checked again after each parameter insert and raises
                // OperationCanceledException once it is set, so a large import stops at the next
                // step.
                if (cancellationToken.IsCancellationRequested)
                    throw new OperationCanceledException(cancellationToken);
            }

            // Children are imported after all of this node's parameters, each recursing with
            // newNodeId as parent. For a tree Display > Colors, "Display" is inserted first, then
            // its parameters, then "Colors" with Display's new id.
            foreach(ProfileNode subNode in node.ChildNodes)
            {
                await ImportNodeAsync(profileId, newNodeId, subNode, connection, cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                    throw new OperationCanceledException(cancellationToken);
            }
        }
    }
}
