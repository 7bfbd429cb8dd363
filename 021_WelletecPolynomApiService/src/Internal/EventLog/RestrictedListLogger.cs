namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <summary>
/// Journals changes to restricted lists. Records carry the list's object and type identifiers with
/// Guid.Empty in the third identifier slot.
/// </summary>
public class RestrictedListLogger
{

    private readonly EventLogger _logger;

    public RestrictedListLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Регистрация события создания списка по ограничению.
    /// </summary>
    /// <param name="creatingFunc">Функция создания списка по ограничению.</param>
    public IRestrictedList LogCreating(Func<IRestrictedList> creatingFunc)
    {
        // If creation fails, only the exception message is recorded, since no list exists to
        // identify.
        try
        {
            var restrictedLists = creatingFunc.Invoke();
            // The third identifier is always Guid.Empty for restricted lists, unlike reference
            // books, which pass their own Id.
            _logger.AddEventRecord(EventKind.RestrictedListCreating, new[] { restrictedLists.Name }, restrictedLists.ObjectId, restrictedLists.TypeId, Guid.Empty);
            return restrictedLists;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RestrictedListCreatingError, new[] { ex.Message });
            throw;
        }
    }

    /// <summary>
    /// Регистрация события изменения значения свойства списка по ограничению.
    /// </summary>
    /// <param name="propertyEditingAction">Действие, в результате которого происходит изменение значения свойства списка по ограничению.</param>
    /// <param name="restrictedList">Изменяемый список по ограничению.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditing<T>(Action<IRestrictedList, T, T> propertyEditingAction, IRestrictedList restrictedList, string displayPropertyName, T oldValue, T newValue)
    {
        // The name is captured before the edit, so a rename is journalled under the old name.
        var restrictedListName = restrictedList.Name;
        try
        {
            propertyEditingAction.Invoke(restrictedList, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.RestrictedListPropertyEditing,
                new[] { displayPropertyName, restrictedListName, oldValue?.ToString(), newValue?.ToString() },
                restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(
                EventKind.RestrictedListPropertyEditingError,
                new[] { displayPropertyName, restrictedListName, oldValue?.ToString(), newValue?.ToString(), ex.Message },
                restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Регистрация события изменения значения свойства списка по ограничению.
    /// </summary>
    /// <remarks>Старое и новое значения не записываются в лог.</remarks>
    /// <param name="propertyEditingAction">Действие, в результате которого происходит изменение значения свойства списка по ограничению.</param>
    /// <param name="restrictedList">Изменяемый наследник списка по ограничению.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditingWithoutValues<T>(
        Action<IRestrictedList, T, T> propertyEditingAction,
        IRestrictedList restrictedList,
        string displayPropertyName, T oldValue, T newValue)
    {
        // The old and new values reach the action but are kept out of the journal.
        var restrictedListName = restrictedList.Name;

        try
        {
            propertyEditingAction.Invoke(restrictedList, oldValue, newValue);
            _logger.AddEventRecord(EventKind.RestrictedListPropertyEditingWithoutValues, new[] { displayPropertyName, restrictedListName }, restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RestrictedListPropertyEditingWithoutValuesError, new[] { displayPropertyName, restrictedListName, ex.Message }, restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Регистрация события удаления наследника списка по ограничению.
    /// </summary>
    /// <param name="deletingAction">Действие, в результате которого, наследник списка по ограничению будет удалён.</param>
    /// <param name="restrictedList">Удаляемый наследник списка по ограничению.</param>
    public void LogDeleting(Action deletingAction, IRestrictedList restrictedList)
    {
        // The name is read before deletion, while the list is still intact.
        var restrictedListName = restrictedList.Name;
        try
        {
            deletingAction.Invoke();
            _logger.AddEventRecord(EventKind.RestrictedListDeleting, new[] { restrictedListName }, restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RestrictedListDeletingError, new[] { restrictedListName, ex.Message }, restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Регистрация изменения разрешения списка по ограничению для роли.
    /// </summary>
    /// <param name="changingAction">Действие, в результате которого изменяется разрешения списка по ограничению для роли.</param>
    /// <param name="restrictedList">Список по ограничению.</param>
    /// <param name="role">Роль.</param>
    /// <param name="oldValue">Старое значение.</param>
    /// <param name="newValue">Новое значение.</param>
    public void LogRestrictedListForRoleChanging(Action changingAction, IRestrictedList restrictedList, IRole role, bool oldValue, bool newValue)
    {
        // Both names are read before the action, so the record reflects the state before the
        // change. The boolean values are recorded as "True" or "False" through bool.ToString.
        var restrictedListName = restrictedList.Name;
        var roleName = role.Name;

        try
        {
            changingAction.Invoke();
            _logger.AddEventRecord(EventKind.RestrictedListForRoleChanging, new[] { restrictedListName, roleName, oldValue.ToString(), newValue.ToString() }, restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RestrictedListForRoleChangingError, new[] { restrictedListName, roleName, oldValue.ToString(), newValue.ToString(), ex.Message }, restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
            throw;
        }
    }

    /// <summary>
    /// Регистрация изменения разрешения списка по ограничению для владельца группы свойства.
    /// </summary>
    /// <param name="changingAction">Действие, в результате которого изменяется разрешения списка по ограничению для владельца группы свойства.</param>
    /// <param name="restrictedList">Список по ограничению.</param>
    /// <param name="groupPropertyOwner">Владелец группы свойства.</param>
    /// <param name="oldValue">Старое значение.</param>
    /// <param name="newValue">Новое значение.</param>
    public void LogRestrictedListForGroupPropertyOwnerChanging(Action changingAction, IRestrictedList restrictedList, IGroupPropertyOwner groupPropertyOwner, bool oldValue, bool newValue)
    {
        // Owners that are reference elements get the reference event kinds. Every other owner is
        // journalled as a role property group.
        var restrictedListName = restrictedList.Name;
        var groupPropertyOwnerName = groupPropertyOwner.Name;
        var isReference = groupPropertyOwner is Wrapper.Properties.Extensions.Model.StandardReferences.IElement;
        // This uses the same type test as isReference, so the success and error kinds always
        // belong to the same family.
        var eventKind = groupPropertyOwner is Wrapper.Properties.Extensions.Model.StandardReferences.IElement ? EventKind.RestrictedListForReferenceChanging : EventKind.RestrictedListForRolePropertyGroupChanging;
        var errorEventKind = isReference ? EventKind.RestrictedListForReferenceChangingError : EventKind.RestrictedListForRolePropertyGroupChangingError;
        try
        {
            changingAction.Invoke();
            _logger.AddEventRecord(
                eventKind,
                new[] { restrictedListName, groupPropertyOwnerName, oldValue.ToString(), newValue.ToString() },
                restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(
                errorEventKind,
                new[] { restrictedListName, groupPropertyOwnerName, oldValue.ToString(), newValue.ToString(), ex.Message },
                restrictedList.ObjectId, restrictedList.TypeId, Guid.Empty);
            throw;
        }
    }
}
