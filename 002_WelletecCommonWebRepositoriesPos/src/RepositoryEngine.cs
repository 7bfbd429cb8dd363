/*
 * Maps the "pgsql" provider name to factories that build a Repository or RepositoryManager from a
 * connection string.
 */
namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  internal class RepositoryEngine: IRepositoryEngine
  {
    public string Provider => "pgsql";
    public IRepository OpenRepository(string connectionString)
      => new Repository(connectionString);
    public IRepositoryManager GetManager(string connectionString)
      => new RepositoryManager(connectionString);
  }
}
