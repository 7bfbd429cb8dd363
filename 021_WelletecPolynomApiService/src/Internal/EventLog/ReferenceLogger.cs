using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;

using StandardReferences = Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Api.Service.Internal.EventLog;

/// <summary>
/// Wraps reference-book operations so that each success or failure lands in the event journal. The
/// operation always runs first, and its exception is always rethrown after the error record is
/// written.
/// </summary>
public class ReferenceLogger
{

    private readonly EventLogger _logger;

    public ReferenceLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Регистрация события создания справочника.
    /// </summary>
    /// <param name="creatingFunc">Функция создания справочника.</param>
    public StandardReferences.IReference LogCreating(Func<StandardReferences.IReference> creatingFunc)
    {
        // Creation has no reference before it succeeds, so the error record carries only the
        // exception message and no object identifiers.
        try
        {
            var reference = creatingFunc.Invoke();
            // The success record is written only after the function returns, so a failed creation
            // never leaves a creating event.
            _logger.AddEventRecord(EventKind.ReferenceCreating, new[] { reference.Name }, reference.ObjectId, reference.TypeId, reference.Id);
            return reference;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ReferenceCreatingError, new[] { ex.Message });
            // A bare throw keeps the original stack trace for the caller.
            throw;
        }
    }

    /// <summary>
    /// Регистрация события изменения значения свойства справочника.
    /// </summary>
    /// <param name="propertyEditingAction">Действие, в результате которого происходит изменение значения свойства справочника.</param>
    /// <param name="reference">Изменяемый справочник.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditing<T>(
        Action<StandardReferences.IReference, T, T> propertyEditingAction,
        StandardReferences.IReference reference,
        string displayPropertyName, T oldValue, T newValue)
    {
        // The name is read before the action runs, so the journal shows the name the reference had
        // before the edit, even when the edited property is the name itself.
        var referenceName = reference.Name;

        try
        {
            propertyEditingAction.Invoke(reference, oldValue, newValue);
            // Null old or new values go into the record as null entries rather than throwing,
            // because of the null-conditional ToString.
            _logger.AddEventRecord(
                EventKind.ReferencePropertyEditing,
                new[] { displayPropertyName, referenceName, oldValue?.ToString(), newValue?.ToString() },
                reference.ObjectId, reference.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(
                EventKind.ReferencePropertyEditingError,
                new[] { displayPropertyName, referenceName, oldValue?.ToString(), newValue?.ToString(), ex.Message },
                reference.ObjectId, reference.TypeId, reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Регистрация события изменения значения свойства справочника.
    /// </summary>
    /// <remarks>Старое и новое значения не записываются в лог.</remarks>
    /// <param name="propertyEditingAction">Действие, в результате которого происходит изменение значения свойства справочника.</param>
    /// <param name="reference">Изменяемый справочник.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditingWithoutValues<T>(
        Action<StandardReferences.IReference, T, T> propertyEditingAction,
        StandardReferences.IReference reference,
        string displayPropertyName, T oldValue, T newValue)
    {
        // The name is captured first for the same reason as in LogPropertyEditing. The values are
        // passed to the action but never written to the journal.
        var referenceName = reference.Name;

        try
        {
            propertyEditingAction.Invoke(reference, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.ReferencePropertyEditingWithoutValues,
                new[] { displayPropertyName, referenceName },
                reference.ObjectId, reference.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(
                EventKind.ReferencePropertyEditingWithoutValuesError,
                new[] { displayPropertyName, referenceName, ex.Message },
                reference.ObjectId, reference.TypeId, reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Регистрация события удаления справочника.
    /// </summary>
    /// <param name="deletingAction">Действие удаления справочника.</param>
    /// <param name="reference">Удаляемый справочник.</param>
    public void LogDeleting(Action deletingAction, StandardReferences.IReference reference)
    {
        // The name is captured before deletion, because the reference may not be readable once it
        // is deleted.
        var referenceName = reference.Name;
        try
        {
            deletingAction.Invoke();
            _logger.AddEventRecord(EventKind.ReferenceDeleting, new[] { referenceName }, reference.ObjectId, reference.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ReferenceDeletingError, new[] { referenceName, ex.Message }, reference.ObjectId, reference.TypeId, reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Регистрация события копирования справочника.
    /// </summary>
    /// <param name="copyingFunc">Функция копирования справочника.</param>
    /// <param name="reference">Исходный справочник.</param>
    public StandardReferences.IReference LogCopying(
        Func<StandardReferences.IReference, StandardReferences.IReference> copyingFunc,
        StandardReferences.IReference reference)
    {
        try
        {
            // The success record is tied to the copy's identifiers. The error record uses the
            // source's identifiers, because no copy exists then.
            var copiedReference = copyingFunc.Invoke(reference);
            _logger.AddEventRecord(EventKind.ReferenceCopying, new[] { reference.Name, copiedReference.Name }, copiedReference.ObjectId, copiedReference.TypeId, copiedReference.Id);
            return copiedReference;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ReferenceCopyingError, new[] { reference.Name, ex.Message }, reference.ObjectId, reference.TypeId, reference.Id);
            throw;
        }
    }


}
