/*
 * Decides whether two repository locations point at the same database. Locations that compare
 * equal match at once. Otherwise the providers must match ignoring case, and both parsed
 * connection strings must name the same data source and initial catalog, also ignoring case.
 */
using Welletec.Data;

namespace Welletec.Common.Web.Server.Administration;

static class RepositoryLocationExtensions
{
    public static bool IsSameDatabase(this RepositoryLocation current, RepositoryLocation other)
    {
        if (current == other)
            return true;

        if (!current.Provider.Equals(other.Provider, StringComparison.OrdinalIgnoreCase))
            return false;

        var cBuilder = DbConnectionStringBuilder.Parse(current);

        var oBuilder = DbConnectionStringBuilder.Parse(other);

        if (!cBuilder.DataSource.Equals(oBuilder.DataSource, StringComparison.OrdinalIgnoreCase))
            return false;

        if (!cBuilder.InitialCatalog.Equals(oBuilder.InitialCatalog, StringComparison.OrdinalIgnoreCase))
            return false;

        return true;
    }
}
