namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <summary>
/// Пользователи. Логгер событий журнала.
/// </summary>
public class UserLogger
{
    /// <summary>
    /// Every journal entry from this class passes through this logger, and every entry is written
    /// only after the wrapped action has returned or thrown.
    /// </summary>
    private readonly EventLogger _logger;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="logger">Логгер событий.</param>
    public UserLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Создание пользователя.
    /// </summary>
    /// <param name="creatingFunc">Действие.</param>
    /// <returns>Пользователь.</returns>
    public IUser LogCreating(Func<IUser> creatingFunc)
    {
        try
        {
            // The user does not exist until the function returns, so the name and identifiers can
            // be read only here, inside the try block.
            var user = creatingFunc();
            var userName = GetUserName(user);
            _logger.AddEventRecord(EventKind.UserCreating, [userName], user.ObjectId, user.TypeId, Guid.Empty);
            return user;
        }
        catch (Exception ex)
        {
            // No user object exists when creation fails, so the entry carries 0, 0 and an empty
            // Guid instead of identifiers, with only the exception message.
            _logger.AddErrorRecord(EventKind.UserCreatingError, [ex.Message], 0, 0, Guid.Empty);
            // A bare throw keeps the original stack trace; callers still see the failure after it
            // has been journalled.
            throw;
        }
    }

    /// <summary>
    /// Изменение свойства пользователя.
    /// </summary>
    /// <typeparam name="T">Тип свойства пользователя.</typeparam>
    /// <param name="propertyEditingAction">Действие.</param>
    /// <param name="user">Пользователь.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditing<T>(
        Action<IUser, T, T> propertyEditingAction,
        IUser user,
        string displayPropertyName,
        T oldValue, T newValue)
    {
        // The name is read before the action runs, so the entry shows the name the user had before
        // the edit, even if the edited property is the display name itself.
        var userName = GetUserName(user);
        try
        {
            propertyEditingAction(user, oldValue, newValue);
            // A null old or new value is stored as a null argument rather than as text, because of
            // the ?. operator.
            _logger.AddEventRecord(EventKind.UserProperyEdit,
                [displayPropertyName, userName, oldValue?.ToString(), newValue?.ToString()],
                user.ObjectId, user.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.UserProperyEditError,
                [displayPropertyName, userName, oldValue?.ToString(), newValue?.ToString(), ex.Message],
                user.ObjectId, user.TypeId, Guid.Empty);

            throw;
        }
    }

    /// <summary>
    /// Изменение свойства пользователя без сведений о старом и новом значениях.
    /// </summary>
    /// <typeparam name="T">Тип свойства пользователя.</typeparam>
    /// <param name="propertyEditingAction">Действие изменения свойства пользователя.</param>
    /// <param name="user">Пользователь.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditingWithoutValues<T>(
        Action<IUser, T, T> propertyEditingAction,
        IUser user, string displayPropertyName,
        T oldValue, T newValue)
    {
        // The values are still passed through to the action but are never written to the journal,
        // for properties whose content must not appear in entries.
        var userName = GetUserName(user);
        try
        {
            propertyEditingAction(user, oldValue, newValue);
            _logger.AddEventRecord(EventKind.UserProperyEditWithoutValues, [displayPropertyName, userName],
                user.ObjectId, user.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.UserProperyEditWithoutValuesError, [displayPropertyName, userName, ex.Message],
                user.ObjectId, user.TypeId, Guid.Empty);

            throw;
        }
    }

    /// <summary>
    /// Удаление пользователя.
    /// </summary>
    /// <param name="deletingAction">Действие удаления пользователя.</param>
    /// <param name="user">Пользователь.</param>
    public void LogDeleting(Action deletingAction, IUser user)
    {
        // The name is captured before deletion, because the user may no longer be readable once
        // the action has run.
        var userName = GetUserName(user);
        try
        {
            deletingAction();
            _logger.AddEventRecord(EventKind.UserDeleting, [userName], user.ObjectId, user.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            // The error entry has one more argument than the success entry: the exception message
            // is always last.
            _logger.AddErrorRecord(EventKind.UserDeletingError, [userName, ex.Message], user.ObjectId, user.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Добавление роли пользователю.
    /// </summary>
    /// <param name="addingAction">Действие.</param>
    /// <param name="user">Пользователь.</param>
    /// <param name="role">Pоль.</param>
    public void LogRoleAdding(Action<IUser, IRole> addingAction, IUser user, IRole role)
    {
        var userName = GetUserName(user);
        // Both names are read outside the try block, so a failure while reading them throws
        // without any journal entry.
        var roleName = role.Name;
        try
        {
            addingAction(user, role);
            _logger.AddEventRecord(EventKind.AddingRoleUser, [userName, roleName], user.ObjectId, user.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.AddingRoleUserError, [userName, roleName, ex.Message],
                user.ObjectId, user.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Удаление роли у пользователя.
    /// </summary>
    /// <param name="removingAction">Дейстиве.</param>
    /// <param name="user">Пользователь.</param>
    /// <param name="role">Pоль.</param>
    public void LogRoleRemoving(Action<IUser, IRole> removingAction, IUser user, IRole role)
    {
        var userName = GetUserName(user);
        var roleName = role.Name;
        try
        {
            removingAction(user, role);
            _logger.AddEventRecord(EventKind.RemovingRoleUser, [userName, roleName], user.ObjectId, user.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RemovingRoleUserError, [userName, roleName, ex.Message],
                user.ObjectId, user.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Смена пароля пользователя.
    /// </summary>
    /// <param name="changingAction">Действие смены пароля пользователя.</param>
    /// <param name="user">Пользователь.</param>
    public void LogPasswordChanging(Action<IUser> changingAction, IUser user)
    {
        var userName = GetUserName(user);
        try
        {
            // No password value is passed to the logger; the entry holds only the user name.
            changingAction(user);
            _logger.AddEventRecord(EventKind.ChangingPassword, [userName], user.ObjectId, user.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ChangingPasswordError, [userName, ex.Message], user.ObjectId, user.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// This is the single place that decides which user name appears in every entry of this class.
    /// </summary>
    private string GetUserName(IUser user)
    {
        return user.DisplayName;
    }
}
