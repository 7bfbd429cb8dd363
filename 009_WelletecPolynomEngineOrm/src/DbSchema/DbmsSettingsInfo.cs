namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    /// <summary>
    /// Settings a driver starts from: dialect, server (Reference), port, database (BaseName),
    /// schema and credentials.
    /// </summary>
    internal class DbmsSettingsInfo
    {
        public Dialect Dialect { get; init; }

        public string Reference { get; init; }

        public int Port { get; init; }

        public string BaseName { get; init; }

        public string SchemaName { get; init; }

        public string UserId { get; init; }

        public string Password { get; init; }
    }
}
