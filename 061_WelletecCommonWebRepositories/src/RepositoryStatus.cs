namespace Welletec.Common.Web.Repositories;

/// <summary>
/// State of a store as RepositoriesManager.GetRepositoryStatus reads it from the schema version.
/// The administration API returns it as a number: 1 (Empty) also
/// stands for a location that names no database.
/// </summary>
public enum RepositoryStatus
{
    /// <summary>The schema is at Versions.Current.</summary>
    Actual = 0,
    /// <summary>No database at the location (version -1).</summary>
    Empty = 1,
    /// <summary>A database without this schema (version 0).</summary>
    Initial = 2,
    /// <summary>An older schema that Update brings to Versions.Current.</summary>
    RequireUpdate = 3,
}
