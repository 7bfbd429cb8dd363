namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;

/// <summary>
/// Journals changes to a storage's Bk value. Records are not tied to any object: both numeric
/// identifiers are 0 and the Guid is empty.
/// </summary>
public class StorageLogger
{

    private readonly EventLogger _logger;

    public StorageLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Регистрация события изменения значения Bk хранилища.
    /// </summary>
    /// <param name="action">Действие, в результате которого устанавливается новое значение Bk.</param>
    /// <param name="storage">Хранилище.</param>
    /// <param name="oldBk">Старое значение Bk.</param>
    /// <param name="newBk">Новое значение Bk.</param>
    public void LogBkChanged(Action<IStorage, string> action, IStorage storage, string oldBk, string newBk)
    {
        try
        {
            // Only the new value is passed to the action. The old value is used solely for the
            // journal.
            action.Invoke(storage, newBk);
            _logger.AddEventRecord(EventKind.StorageBkChanged, new[] { oldBk, newBk }, 0, 0, Guid.Empty);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.StorageBkChangedError, new[] { oldBk, newBk, ex.Message }, 0, 0, Guid.Empty);
            // The exception is rethrown after journalling, so the caller still sees the failure.
            throw;
        }
    }
}
