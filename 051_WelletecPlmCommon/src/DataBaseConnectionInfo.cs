/*
 * Describes which database to connect to for each server type; each subclass fixes DbType, builds
 * ServerName from its own fields, and compares by value over DatabaseName plus those fields, so
 * equal settings also hash alike.
 */
namespace Welletec.Plm.Common;

public abstract class DbConnectionInfo
{
    public abstract DbServerType DbType { get; }
    public abstract string ServerName { get; }
    public string DatabaseName { get; set; }
}

public class SqlConnectionInfo : DbConnectionInfo
{
    public override DbServerType DbType => DbServerType.MsSqlServer;
    public string Server { get; set; }
    public override string ServerName => Server;

    public override bool Equals(object obj) => obj is SqlConnectionInfo other &&
        DatabaseName == other.DatabaseName &&
        Server == other.Server;

    /// <summary>
    /// A null DatabaseName or Server hashes as zero, as Equals accepts null values.
    /// </summary>
    public override int GetHashCode() => HashCodeCombiner.Combine(DatabaseName?.GetHashCode() ?? 0, Server?.GetHashCode() ?? 0);
}

public class PostgreSqlConnectionInfo : DbConnectionInfo
{
    public override DbServerType DbType => DbServerType.PostgreSql;
    public string Host { get; set; }
    public int Port { get; set; }
    /// <summary>
    /// Host and port are joined with a colon, e.g. Host "db" and Port 5432 give "db:5432"; a null
    /// Host gives ":5432".
    /// </summary>
    public override string ServerName => Host + ":" + Port;

    public override bool Equals(object obj) =>
        obj is PostgreSqlConnectionInfo other && DatabaseName == other.DatabaseName && Host == other.Host && Port == other.Port;

    /// <summary>
    /// Port is an int and never null, so only the two strings need the zero fallback.
    /// </summary>
    public override int GetHashCode() => HashCodeCombiner.Combine(DatabaseName?.GetHashCode() ?? 0, Host?.GetHashCode() ?? 0, Port.GetHashCode());
}
