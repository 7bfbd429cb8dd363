/*
 * Pairs a provider name with factories that open a repository, or its manager, from a connection
 * string.
 */
namespace Welletec.Common.Web.Repositories;

public interface IRepositoryEngine
{
    string Provider { get; }
    IRepository OpenRepository(string connectionString);
    IRepositoryManager GetManager(string connectionString);
}
