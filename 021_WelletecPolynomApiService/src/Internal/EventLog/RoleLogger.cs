namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <summary>
/// Journals role creation, property edits and deletion. The third identifier is always Guid.Empty.
/// </summary>
public class RoleLogger
{

    private readonly EventLogger _logger;

    public RoleLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Регистрация события создания роли.
    /// </summary>
    /// <param name="creatingFunc">Функция создания роли.</param>
    public IRole LogCreating(Func<IRole> creatingFunc)
    {
        try
        {
            var role = creatingFunc.Invoke();
            _logger.AddEventRecord(EventKind.RoleCreating, new[] { role.Name }, role.ObjectId, role.TypeId, Guid.Empty);
            return role;
        }
        catch (Exception ex)
        {
            // A failed creation has no role to identify, so only the message is recorded.
            _logger.AddErrorRecord(EventKind.RoleCreatingError, new[] { ex.Message });
            throw;
        }
    }

    /// <summary>
    /// Регистрация события изменения значения свойства роли.
    /// </summary>
    /// <param name="propertyEditingAction">Действие, в результате которого происходит изменение значения свойства роли.</param>
    /// <param name="role">Изменяемая роль.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditing<T>(Action<IRole, T, T> propertyEditingAction, IRole role, string displayPropertyName, T oldValue, T newValue)
    {
        // The role name is read before the edit, so a renamed role is journalled under its
        // previous name.
        var roleName = role.Name;

        try
        {
            propertyEditingAction.Invoke(role, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.RolePropertyEditing,
                new[] { displayPropertyName, roleName, oldValue?.ToString(), newValue?.ToString() },
                role.ObjectId, role.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(
                EventKind.RolePropertyEditingError,
                new[] { displayPropertyName, roleName, oldValue?.ToString(), newValue?.ToString(), ex.Message },
                role.ObjectId, role.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Регистрация события удаления роли.
    /// </summary>
    /// <param name="deletingAction">Действие, в результате которого, роль будет удалена.</param>
    /// <param name="role">Удаляемая роль.</param>
    public void LogDeleting(Action deletingAction, IRole role)
    {
        // The name is read before deletion, so it is still available for both the success record
        // and the error record.
        var roleName = role.Name;
        try
        {
            deletingAction.Invoke();
            _logger.AddEventRecord(EventKind.RoleDeleting, new[] { roleName }, role.ObjectId, role.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RoleDeletingError, new[] { roleName, ex.Message }, role.ObjectId, role.TypeId, Guid.Empty);
            throw;
        }
    }
}
