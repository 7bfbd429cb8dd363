namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;

/// <summary>
/// Journals property edits on similar characters. The records carry no object name, only the
/// property name and the values.
/// </summary>
public class SimilarCharactersLogger
{
    private readonly EventLogger _logger;

    public SimilarCharactersLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Регистрация события изменения значения свойства схожих символов.
    /// </summary>
    /// <param name="propertyEditingAction">Действие, в результате которого происходит изменение значения свойства схожих символов.</param>
    /// <param name="similarCharacters">Схожие символы.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditing<T>(Action<ISimilarCharacters, T, T> propertyEditingAction, ISimilarCharacters similarCharacters, string displayPropertyName, T oldValue, T newValue)
    {
        try
        {
            // The edit runs before any record is written, so a success record only ever follows a
            // completed edit.
            propertyEditingAction.Invoke(similarCharacters, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.SimilarCharactersPropertyEditing,
                new[] { displayPropertyName, oldValue?.ToString(), newValue?.ToString() },
                similarCharacters.ObjectId, similarCharacters.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            // The failed old and new values are kept alongside the message, so the attempted
            // change can be traced. The exception is then rethrown.
            _logger.AddErrorRecord(
                EventKind.SimilarCharactersPropertyEditingError,
                new[] { displayPropertyName, oldValue?.ToString(), newValue?.ToString(), ex.Message },
                similarCharacters.ObjectId, similarCharacters.TypeId, Guid.Empty);

            throw;
        }
    }
}
