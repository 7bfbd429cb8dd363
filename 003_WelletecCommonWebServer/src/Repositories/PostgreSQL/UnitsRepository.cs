/*
 * Stores and queries organisational units in a PostgreSQL table through Npgsql, with one class
 * that maps existence checks, inserts, reads, searches, updates and deletes onto SQL. Each method
 * opens its own connection from the shared Repository, builds one command from the table and
 * column names in DataColumns, binds typed parameters, and disposes connection, command and reader
 * when the method returns. Units form a tree through a nullable parent id column; callers pass
 * Guid.Empty to mean "no parent", and the code turns that into SQL NULL. Readers map each result
 * row to a Unit through ReadOrgUnit, and the hierarchy walks use recursive common table
 * expressions.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;
using Npgsql;

namespace Welletec.Common.Web.Server.Repositories.PostgreSQL;

internal class UnitsRepository : IUnitsRepository
{
    /// <summary>
    /// Set once by the constructor and shared by every method as the source of open connections.
    /// </summary>
    private readonly Repository? _Repository;

    public UnitsRepository(Repository repository)
    {
       // A null repository fails at construction rather than at the first query.
       _Repository = repository ?? throw new ArgumentNullException(nameof(repository)); 
    }

    public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        // LIMIT 1 lets the database stop after the first match, since only whether a row exists
        // matters.
        string commandText=$@"SELECT {DataColumns.UnitsColumns.Id} FROM {DataColumns.UnitsTable.Name}
                     WHERE {DataColumns.UnitsColumns.Id} = @{DataColumns.UnitsColumns.Id}
                   LIMIT 1";
        
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);

        // The parameter name is built from the same column constant as the placeholder in the SQL
        // text, so the two always agree.
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}", 
                NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        // ReadAsync returns true when the query produced at least one row, which is the whole
        // answer.
        bool result = await reader.ReadAsync(cancellationToken);

        return result;
    }

    /// <summary>
    /// Checks whether a sibling with the same name already exists under the given parent, where
    /// Guid.Empty stands for the top level.
    /// </summary>
    public async Task<bool> ExistsByNameAndParentIdAsync(string name, Guid parentId, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        // The ~~* operator is PostgreSQL's ILIKE, so the name comparison ignores case. The parent
        // test switches to IS NULL for Guid.Empty because "= NULL" never matches any row.
        string commandText = $@"SELECT {DataColumns.UnitsColumns.Id} FROM {DataColumns.UnitsTable.Name}
                     WHERE {DataColumns.UnitsColumns.Name} ~~* {$"@{DataColumns.UnitsColumns.Name}"} AND 
                           {DataColumns.UnitsColumns.ParentId} {(parentId != Guid.Empty? $"= @{DataColumns.UnitsColumns.ParentId}" : $"IS NULL")}
                   LIMIT 1";
        
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);

        command.Parameters.Add($"@{DataColumns.UnitsColumns.Name}", 
                                            NpgsqlTypes.NpgsqlDbType.Text).Value = name;

        // The parent parameter is added only when the SQL text contains its placeholder, mirroring
        // the condition used to build the query.
        if (parentId != Guid.Empty)
        {
            command.Parameters.Add($"@{DataColumns.UnitsColumns.ParentId}", 
                                            NpgsqlTypes.NpgsqlDbType.Uuid).Value = parentId;
        }

        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        bool result = await reader.ReadAsync(cancellationToken);

        return result;
    }

    /// <summary>
    /// Adds one row and returns nothing. Failures such as a duplicate key surface as exceptions
    /// from ExecuteNonQueryAsync.
    /// </summary>
    public async Task CreateAsync(Unit unit, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        // The INSERT gives no column list, so the seven values are taken in table column order and
        // must stay in the same order as the columns are defined.
        string commandText = $@"INSERT INTO {DataColumns.UnitsTable.Name} 
                     VALUES(@{DataColumns.UnitsColumns.Id}, @{DataColumns.UnitsColumns.Name}, @{DataColumns.UnitsColumns.Description},
                            @{DataColumns.UnitsColumns.ParentId}, @{DataColumns.UnitsColumns.Code},
                            @{DataColumns.UnitsColumns.Phone}, @{DataColumns.UnitsColumns.WebPage})";

        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}",
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = unit.Id;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.Name}", 
                                        NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Name;

        // Optional text fields are cast to object so the null-coalescing can fall back to
        // DBNull.Value, which Npgsql writes as SQL NULL.
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Description}", 
                                        NpgsqlTypes.NpgsqlDbType.Text).Value = (object?)unit.Description ?? DBNull.Value;

        // A missing parent and a Guid.Empty parent are both stored as NULL, which keeps top-level
        // units matchable by the IS NULL queries below.
        command.Parameters.Add($"@{DataColumns.UnitsColumns.ParentId}",
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = (unit.ParentId ?? Guid.Empty) == Guid.Empty ? DBNull.Value : unit.ParentId;
        
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Code}", 
                                        NpgsqlTypes.NpgsqlDbType.Text).Value = (object?)unit.Code ?? DBNull.Value;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.Phone}", 
                                        NpgsqlTypes.NpgsqlDbType.Varchar).Value = (object?)unit.Phone ?? DBNull.Value;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.WebPage}", 
                                        NpgsqlTypes.NpgsqlDbType.Varchar).Value = (object?)unit.WebPage ?? DBNull.Value;

        
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    /// <summary>
    /// Returns the single unit with the given id, or null when no row matches.
    /// </summary>
    public async Task<Unit?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        string commandText = $@"SELECT * FROM {DataColumns.UnitsTable.Name}
                     WHERE Id=@{DataColumns.UnitsColumns.Id}";

        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}", 
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
        
        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        bool hasRecord = await reader.ReadAsync(cancellationToken);
        if (!hasRecord) return null;

        // Maps the current row to a Unit through the ReadOrgUnit extension on the reader.
        return reader.ReadOrgUnit();
    }

    /// <summary>
    /// Returns every unit in table order, or an empty list when the table has no rows.
    /// </summary>
    public async Task<List<Unit>> ReadAllAsync(CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        string commandText = $@"SELECT * FROM {DataColumns.UnitsTable.Name}";
        
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        List<Unit> result = new List<Unit>();

        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        while(await reader.ReadAsync(cancellationToken))
        {
            result.Add(reader.ReadOrgUnit());
        }

        return result;
    }

    /// <summary>
    /// Returns the chain from the topmost ancestor down to the unit itself. The result is empty
    /// when the id is unknown.
    /// </summary>
    public async Task<List<Unit>> ReadPathAsync(Guid id, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        // The anchor selects the starting unit, and each recursive step joins the units whose Id
        // equals the ParentId of a row already found. The walk therefore climbs one level per step
        // and stops at a row whose ParentId is NULL.
        string commandText = $@"WITH RECURSIVE tree AS (
                      SELECT * FROM {DataColumns.UnitsTable.Name} 
                      WHERE {DataColumns.UnitsColumns.Id}=@{DataColumns.UnitsColumns.Id}
                      UNION ALL
                      SELECT ou.* FROM  {DataColumns.UnitsTable.Name} ou
                      JOIN tree t ON ou.{DataColumns.UnitsColumns.Id} = t.{DataColumns.UnitsColumns.ParentId})
                    SELECT * FROM tree";
        
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}", 
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

        List<Unit> result = new List<Unit>();
        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        while(await reader.ReadAsync(cancellationToken))
        {
            result.Add(reader.ReadOrgUnit());
        }
        // Rows are read starting from the unit and moving up through its parents. Reversing them
        // puts the root first. For example, a unit C under B under A is read as C, B, A and
        // returned as A, B, C.
        result.Reverse();
        return result;
    }

    /// <summary>
    /// Lists the direct children of a unit, one level deep only; Guid.Empty lists the top-level
    /// units, whose parent is NULL.
    /// </summary>
    public async Task<List<Unit>> ReadAllChildUnitsAsync(Guid parentId, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        string commandText = $@"SELECT * FROM {DataColumns.UnitsTable.Name}
                     WHERE {DataColumns.UnitsColumns.ParentId} {(parentId != Guid.Empty? $"= @{DataColumns.UnitsColumns.ParentId}" : $"IS NULL")}";

        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);

        // Added only when the SQL uses the placeholder, as in ExistsByNameAndParentIdAsync.
        if (parentId != Guid.Empty)
        {
            command.Parameters.Add($"@{DataColumns.UnitsColumns.ParentId}",
                                            NpgsqlTypes.NpgsqlDbType.Uuid).Value = parentId;
        }

        List<Unit> result = new List<Unit>();

        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        while(await reader.ReadAsync(cancellationToken))
        {
            result.Add(reader.ReadOrgUnit());
        }

        return result;
    }

    /// <summary>
    /// The subquery yields the parent id of the given unit, and the outer query loads that row. The
    /// method returns null when the unit does not exist or has no parent, because NULL in the IN
    /// list matches nothing.
    /// </summary>
    public async Task<Unit?> ReadParentUnitAsync(Guid id, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        string commandText = $@"SELECT * FROM {DataColumns.UnitsTable.Name}
                     WHERE {DataColumns.UnitsColumns.Id} IN
                           (SELECT {DataColumns.UnitsColumns.ParentId} FROM {DataColumns.UnitsTable.Name} WHERE {DataColumns.UnitsColumns.Id}=@{DataColumns.UnitsColumns.Id})";

        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}", 
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
        
        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        bool hasRecord = await reader.ReadAsync(cancellationToken);
        if (!hasRecord) return null;

        return reader.ReadOrgUnit();
    }

    /// <summary>
    /// Uses the same upward walk as ReadPathAsync but leaves out the starting unit, so only its
    /// ancestors are returned, root first.
    /// </summary>
    public async Task<List<Unit>> ReadAllParentUnitsAsync(Guid parentId, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        string commandText = $@"WITH RECURSIVE tree AS (
                      SELECT * FROM {DataColumns.UnitsTable.Name} 
                      WHERE {DataColumns.UnitsColumns.Id}=@{DataColumns.UnitsColumns.Id}
                      UNION ALL
                      SELECT ou.* FROM  {DataColumns.UnitsTable.Name} ou
                      JOIN tree t ON ou.{DataColumns.UnitsColumns.Id} = t.{DataColumns.UnitsColumns.ParentId})
                    SELECT * FROM tree WHERE {DataColumns.UnitsColumns.Id} != @{DataColumns.UnitsColumns.Id}";
        
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        // The parentId argument is bound as the starting unit id for the walk.
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}", 
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = parentId;

        List<Unit> result = new List<Unit>();
        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        while(await reader.ReadAsync(cancellationToken))
        {
            result.Add(reader.ReadOrgUnit());
        }
        // Reversed for the same reason as in ReadPathAsync. With C under B under A, starting at C
        // gives B, A as read and A, B as returned.
        result.Reverse();
        return result;
    }

    /// <summary>
    /// Finds units whose name contains the filter text, ignoring case, optionally limited to a set
    /// of ids.
    /// </summary>
    public async Task<List<Unit>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        // The filter is wrapped in % on both sides inside SQL, so it matches anywhere in the name.
        // An empty filter becomes '%%', which matches every non-null name. Any % or _ inside the
        // filter still works as a wildcard.
        string commandText = $@"SELECT * FROM {DataColumns.UnitsTable.Name}
                     WHERE {DataColumns.UnitsColumns.Name} ILIKE '%' || @{DataColumns.UnitsColumns.Name} || '%'";

        // With no ids, the search runs over the whole table.
        if (options.Ids.Count > 0)
        {
            // Each Guid is written as a quoted literal in its hyphenated "D" format rather than as
            // a parameter. For example, two ids produce Id IN ('…', '…'), with the quotes around
            // each formatted Guid.
            commandText += $@" AND ({DataColumns.UnitsColumns.Id} IN ({string.Join(", ", options.Ids.Select(item => $"'{item:D}'"))}))";
        }
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Name}", 
                                        NpgsqlTypes.NpgsqlDbType.Text).Value = options.Filter;
        List<Unit> result = new List<Unit>();

        using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        while(await reader.ReadAsync(cancellationToken))
        {
            result.Add(reader.ReadOrgUnit());
        }

        return result;
    }

    /// <summary>
    /// Overwrites every column except Id with the values from the given unit. A null optional field
    /// clears the stored value, so callers must pass a fully populated unit.
    /// </summary>
    public async Task UpdateAsync(Unit unit, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        string commandText = $@"UPDATE {DataColumns.UnitsTable.Name}
                     SET {DataColumns.UnitsColumns.Name} = @{DataColumns.UnitsColumns.Name},
                         {DataColumns.UnitsColumns.Description} = @{DataColumns.UnitsColumns.Description},
                         {DataColumns.UnitsColumns.ParentId} = @{DataColumns.UnitsColumns.ParentId}, 
                         {DataColumns.UnitsColumns.Code}=@{DataColumns.UnitsColumns.Code}, 
                         {DataColumns.UnitsColumns.Phone}=@{DataColumns.UnitsColumns.Phone}, 
                         {DataColumns.UnitsColumns.WebPage}=@{DataColumns.UnitsColumns.WebPage}
                     WHERE  {DataColumns.UnitsColumns.Id}=@{DataColumns.UnitsColumns.Id}";
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}", 
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = unit.Id;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.Name}", 
                                        NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Name;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.Description}", 
                                        NpgsqlTypes.NpgsqlDbType.Text).Value = (object?)unit.Description ?? DBNull.Value;

        // Uses the same Guid.Empty-to-NULL rule as CreateAsync, so setting ParentId to Guid.Empty
        // turns the unit into a top-level unit.
        command.Parameters.Add($"@{DataColumns.UnitsColumns.ParentId}", 
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = (unit.ParentId ?? Guid.Empty) == Guid.Empty ? DBNull.Value : unit.ParentId;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.Code}", 
                                        NpgsqlTypes.NpgsqlDbType.Text).Value = (object?)unit.Code ?? DBNull.Value;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.Phone}", 
                                        NpgsqlTypes.NpgsqlDbType.Varchar).Value = (object?)unit.Phone ?? DBNull.Value;

        command.Parameters.Add($"@{DataColumns.UnitsColumns.WebPage}", 
                                        NpgsqlTypes.NpgsqlDbType.Varchar).Value = (object?)unit.WebPage ?? DBNull.Value;

        // The affected-row count is discarded, so updating an id that does not exist finishes
        // without an error.
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    /// <summary>
    /// Removes the row with the given id. As with UpdateAsync, an unknown id matches no row and the
    /// method still returns normally.
    /// </summary>
    public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
        using NpgsqlConnection dbConnection = await _Repository!.OpenConnectionAsync(cancellationToken);

        string commandText = $@"DELETE FROM {DataColumns.UnitsTable.Name}
                     WHERE {DataColumns.UnitsColumns.Id} = @{DataColumns.UnitsColumns.Id}";
        
        using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
        command.Parameters.Add($"@{DataColumns.UnitsColumns.Id}", 
                                        NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

        await command.ExecuteNonQueryAsync(cancellationToken);
    }
}
