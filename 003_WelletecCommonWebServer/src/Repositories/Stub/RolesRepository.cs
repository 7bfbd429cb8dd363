/*
 * Serves roles from the UserRoles collection of the Repository given to the constructor, which
 * throws on null. Lookups match Id or Name exactly, and reads and searches hand back copies made
 * with a with expression, so editing a returned role leaves the stored one unchanged.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.Stub;

/// <summary>
/// Реализация репозитория ролей прав в учетной системе.
/// </summary>
/// <param name="repository">Репозиторий - модель базы данных в коде приложения.</param>
internal partial class RolesRepository(Repository repository) : IRolesRepository
{
    /// <summary>
    /// Репозиторий - модель базы данных в коде приложения.
    /// </summary>
    private readonly Repository _Repository = repository ?? throw new ArgumentNullException(nameof(repository));

    /// <inheritdoc/>
    public Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult(_Repository.UserRoles.Any(item => item.Id == id));
    }
    /// <inheritdoc/>
    public Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
    {
        return Task.FromResult(_Repository.UserRoles.Any(item => item.Name == name));
    }
    /// <inheritdoc/>
    public Task<Role?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        var result = _Repository.UserRoles.FirstOrDefault(item => item.Id == id);
        // The copy is shallow: a new record with the same property values, so any reference-typed
        // values inside it are still shared with the stored role.
        return Task.FromResult(result is null ? null : result with { });
    }
    /// <inheritdoc/>
    public Task<List<Role>> ReadAllAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(_Repository.UserRoles.Select(item => item with { }).ToList());
    }
    /// <inheritdoc/>
    public Task<List<Role>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
    {
        // Name.Contains is an ordinal, case-sensitive substring test: filter "adm" matches "admin"
        // but not "Admin", and an empty filter matches every role.
        var data = _Repository.UserRoles
            .Where(item => item.Name.Contains(options.Filter))
            .Select(item => item with { })
            .ToList();
        return Task.FromResult(data);
    }
}
