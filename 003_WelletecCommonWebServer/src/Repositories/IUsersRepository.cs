/*
 * Declares asynchronous storage for User records keyed by Guid and also found by login. Besides
 * full create, read, update and delete, it offers narrow reads and writes of single fields:
 * status, Flac, Mfa and its data, password, photo and Lldt. Lists can be filtered by a set of
 * UserStatus values, on their own or combined with SearchOptions.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

public interface IUsersRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByLoginAsync(string login, CancellationToken cancellationToken);		
    Task CreateAsync(User user, CancellationToken cancellationToken);
    Task<User> ReadAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// The Minimum reads, by id or by login, return a User through a separate method from
    /// ReadAsync.
    /// </summary>
    Task<User> ReadMinimumByIdAsync(Guid id, CancellationToken cancellationToken);
    Task<User> ReadMinimumByLoginAsync(string login, CancellationToken cancellationToken);
    Task<List<User>> ReadAllAsync(CancellationToken cancellationToken);
    Task<List<User>> ReadAllWithStatusAsync(List<UserStatus> statuses, CancellationToken cancellationToken);
    /// <summary>
    /// UserStatus? and byte? allow these reads to return null, and callers must handle that case
    /// apart from any stored value.
    /// </summary>
    Task<UserStatus?> ReadStatusAsync(Guid id, CancellationToken cancellationToken);
    Task<byte?> ReadFlacAsync(Guid id, CancellationToken cancellationToken);
    Task<byte?> ReadMfaAsync(Guid id, CancellationToken cancellationToken);
    Task<string> ReadMfaFullNameAsync(Guid id, CancellationToken cancellationToken);
    Task<byte[]> ReadMfaDataAsync(Guid id, CancellationToken cancellationToken);
    Task<List<User>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken);
    Task<List<User>> SearchAllWithStatusesAsync(SearchOptions options, List<UserStatus> statuses, CancellationToken cancellationToken);
    Task UpdateAsync(User user, CancellationToken cancellationToken);
    /// <summary>
    /// Takes password and passwordData as two separate strings in one call.
    /// </summary>
    Task UpdatePasswordAsync(Guid id, string password, string passwordData, CancellationToken cancellationToken);
    Task UpdatePhotoAsync(Guid id, byte[] photo, CancellationToken cancellationToken);
    Task UpdateStatusAsync(Guid id, UserStatus status, CancellationToken cancellationToken);
    Task UpdateFlacAsync(Guid id, byte flac, CancellationToken cancellationToken);
    Task UpdateMfaAsync(Guid id, byte mfa, CancellationToken cancellationToken);
    Task UpdateMfaDataAsync(Guid id, byte[] data, CancellationToken cancellationToken);
    Task UpdateLldtAsync(Guid id, DateTime dateTime, CancellationToken cancellationToken);
    /// <summary>
    /// Unlike the other updates, this takes a DateTime instead of a user id and returns a List of
    /// Guid. Its name also lacks the Async suffix even though it returns a task.
    /// </summary>
    Task<List<Guid>> UpdateAllInactive(DateTime dateTime, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
