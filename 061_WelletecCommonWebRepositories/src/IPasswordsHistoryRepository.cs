/*
 * Keeps a history of passwords for each user: CreateAsync records one, ReadLastAsync reads the
 * last count, and DeleteOldestAsync trims the history to keepCount.
 */
namespace Welletec.Common.Web.Repositories;

public interface IPasswordsHistoryRepository
{
    Task CreateAsync(Guid userId, string password, CancellationToken cancellationToken);
    Task<List<string>> ReadLastAsync(Guid userId, int count, CancellationToken cancellationToken);
    Task DeleteOldestAsync(Guid userId, int keepCount, CancellationToken cancellationToken);
}
