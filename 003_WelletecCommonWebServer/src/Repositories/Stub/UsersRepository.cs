/*
 * Serves exactly one user, the User object held by the Repository given to the constructor. Each
 * lookup compares the requested Id or Login with that object and, on an exact match, returns it or
 * a value derived from it, otherwise null, false or an empty list. Reads hand out copies made with
 * a with expression, while UpdateFlacAsync writes straight into the held object, so the change
 * shows in later reads but not in copies already returned.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.Stub;

/// <summary>
/// Реализация репозитория пользователей учетной системы.
/// </summary>
/// <param name="repository">Репозиторий - модель базы данных в коде приложения.</param>
internal partial class UsersRepository(Repository repository) : IUsersRepository
{
    /// <summary>
    /// Репозиторий - модель базы данных в коде приложения.
    /// </summary>
    private readonly Repository _Repository = repository ?? throw new ArgumentNullException(nameof(repository));

    /// <inheritdoc/>
    public Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult(_Repository.User.Id == id);
    }
    /// <inheritdoc/>
    public Task<bool> ExistsByLoginAsync(string login, CancellationToken cancellationToken)
    {
        // Login comparison is ordinal and case-sensitive: "Admin" does not match "admin".
        return Task.FromResult(_Repository.User.Login == login);
    }
    /// <inheritdoc/>
    public Task<User?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        User? result = null;
        if (_Repository.User.Id == id)
        {
            result = _Repository.User with { };
        }
        return Task.FromResult(result);
    }
    /// <inheritdoc/>
    public Task<User?> ReadMinimumByLoginAsync(string login, CancellationToken cancellationToken)
    {
        User? result = null;
        if (_Repository.User.Login == login)
        {
            // The full record is copied here, the same as in ReadAsync.
            result = _Repository.User with { };
        }
        return Task.FromResult(result);
    }
    /// <inheritdoc/>
    public Task<List<User>> ReadAllAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<User> { _Repository.User with { } });
    }
    /// <inheritdoc/>
    public Task<List<User>> ReadAllWithStatusAsync(List<UserStatus> statuses, CancellationToken cancellationToken)
    {
        // The single user always counts as Normal, so it is listed only when that status is
        // requested; a list holding only other statuses gives an empty result.
        if (statuses.Contains(UserStatus.Normal))
        {
            return Task.FromResult(new List<User> { _Repository.User with { } });
        }
        return Task.FromResult(new List<User>());
    }
    /// <inheritdoc/>
    public Task<UserStatus?> ReadStatusAsync(Guid id, CancellationToken cancellationToken)
    {
        UserStatus? result = null;
        if (_Repository.User.Id == id)
        {
            // Status is fixed at Normal for the held user rather than read from it.
            result = UserStatus.Normal;
        }
        return Task.FromResult(result);
    }
    /// <inheritdoc/>
    public Task<byte?> ReadFlacAsync(Guid id, CancellationToken cancellationToken)
    {
        byte? result = null;
        if (_Repository.User.Id == id)
        {
            result = _Repository.User.Flac;
        }
        return Task.FromResult(result);
    }
    /// <inheritdoc/>
    public Task<byte?> ReadMfaAsync(Guid id, CancellationToken cancellationToken)
    {
        byte? result = null;
        if (_Repository.User.Id == id)
        {
            // ReadMfaAsync always yields 0 for the held user, ReadMfaFullNameAsync an empty
            // string, and ReadMfaDataAsync null for every id.
            result = 0;
        }
        return Task.FromResult(result);
    }
    /// <inheritdoc/>
    public Task<string?> ReadMfaFullNameAsync(Guid id, CancellationToken cancellationToken)
    {
        string? result = null;
        if (_Repository.User.Id == id)
        {
            result = string.Empty;
        }
        return Task.FromResult(result);
    }
    /// <inheritdoc/>
    public Task<byte[]?> ReadMfaDataAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult<byte[]?>(null);
    }
    /// <inheritdoc/>
    public Task<List<User>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
    {
        // An empty filter matches the single user; otherwise the filter must be a case-sensitive
        // substring of its login, such as "dm" for login "admin".
        if (_Repository.User.Login.Contains(options.Filter))
        {
            return Task.FromResult(new List<User> { _Repository.User with { } });
        }
        return Task.FromResult(new List<User>());
    }
    /// <inheritdoc/>
    public Task<List<User>> SearchAllWithStatusesAsync(SearchOptions options, List<UserStatus> statuses, CancellationToken cancellationToken)
    {
        // The status check comes first, so without Normal the filter is never evaluated.
        if (!statuses.Contains(UserStatus.Normal))
        {
            return Task.FromResult(new List<User>());
        }
        if (_Repository.User.Login.Contains(options.Filter))
        {
            return Task.FromResult(new List<User> { _Repository.User with { } });
        }
        return Task.FromResult(new List<User>());
    }
    /// <inheritdoc/>
    public Task UpdateFlacAsync(Guid id, byte flac, CancellationToken cancellationToken)
    {
        if (_Repository.User.Id == id)
        {
            // Only the held object's Flac changes; any copy returned earlier keeps its old value.
            _Repository.User.Flac = flac;
        }
        return Task.CompletedTask;
    }
    /// <inheritdoc/>
    public Task UpdateLldtAsync(Guid id, DateTime dateTime, CancellationToken cancellationToken)
    {
        // The date is discarded; nothing about the user is updated.
        return Task.CompletedTask;
    }
    /// <inheritdoc/>
    public Task<List<Guid>> UpdateAllInactive(DateTime dateTime, CancellationToken cancellationToken)
    {
        // No user is marked inactive, so the returned list of ids is always empty.
        return Task.FromResult(new List<Guid>());
    }
}
