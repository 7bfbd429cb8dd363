/*
 * Registers this SQL Server implementation under the provider key "mssql" and builds a new
 * repository or manager for each call.
 */
using Welletec.Common.Web.Repositories;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    internal class RepositoryEngine : IRepositoryEngine
    {
        public string Provider => "mssql";

        public IRepository OpenRepository(string connectionString) => new Repository(connectionString);

        public IRepositoryManager GetManager(string connectionString) => new RepositoryManager(connectionString);
    }
}
