/*
 * Plain settings record for one database connection. The factory and the database services read
 * its provider, host, port, database, schema and credentials to build drivers.
 */
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.StorageService
{
    public class DatabaseConfiguration
    {
        public string Name { get; set; }
        public string ProviderType { get; set; }
        public string DataSource { get; set; }
        public int Port { get; set; }
        public string InitialCatalog { get; set; }
        public string SchemaName { get; set; }
        public AuthorizationInfo AuthorizationInfo { get; set; }
    }
}
