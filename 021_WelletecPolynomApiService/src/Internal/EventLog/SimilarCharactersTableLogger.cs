namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;

/// <summary>
/// Journals property edits on a similar-characters table. It follows the same pattern as
/// SimilarCharactersLogger, with its own event kinds.
/// </summary>
public class SimilarCharactersTableLogger
{
    private readonly EventLogger _logger;

    public SimilarCharactersTableLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Регистрация события изменения значения свойства таблицы схожих символов.
    /// </summary>
    /// <param name="propertyEditingAction">Действие, в результате которого происходит изменение значения свойства таблицы схожих символов.</param>
    /// <param name="similarCharactersTable">Таблица схожих символов.</param>
    /// <param name="displayPropertyName">Отображаемое имя свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogPropertyEditing<T>(Action<ISimilarCharactersTable, T, T> propertyEditingAction, ISimilarCharactersTable similarCharactersTable, string displayPropertyName, T oldValue, T newValue)
    {
        try
        {
            // The delegate is called directly rather than through Invoke. The behaviour is the
            // same.
            propertyEditingAction(similarCharactersTable, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.SimilarTablePropertyEditing,
                new[] { displayPropertyName, oldValue?.ToString(), newValue?.ToString() },
                similarCharactersTable.ObjectId, similarCharactersTable.TypeId, Guid.Empty);
        }
        catch (Exception ex)
        {
            // The error record keeps the attempted values together with the exception message
            // before the exception is rethrown.
            _logger.AddErrorRecord(
                EventKind.SimilarTablePropertyEditingError,
                new[] { displayPropertyName, oldValue?.ToString(), newValue?.ToString(), ex.Message },
                similarCharactersTable.ObjectId, similarCharactersTable.TypeId, Guid.Empty);

            throw;
        }
    }
}
