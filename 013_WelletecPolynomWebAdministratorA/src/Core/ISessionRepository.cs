/*
 * Asynchronous contract for listing, fetching and deleting sessions, with each call scoped to one
 * storage id; DeleteAll removes every session of that storage.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session;

namespace Welletec.Polynom.Web.Administrator.Api.Core
{
    public interface ISessionRepository
    {
        Task<List<ISessionInfo>> All(string storageId, CancellationToken cancellationToken);
        Task<ISessionInfo> GetById(string storageId, string sessionId, CancellationToken cancellationToken);
        Task Delete(string storageId, string sessionId, CancellationToken cancellationToken);
        Task DeleteAll(string storageId, CancellationToken cancellationToken);
    }
}
