namespace Welletec.Polynom.Api.Service.Internal.EventLog;

/// <summary>
/// Логгер транзакции интерфейса.
/// </summary>
public class TransactionLogger
{

    /// <summary>
    /// Thin forwarder to the shared event logger. Only committing wraps an action; beginning and
    /// rollback simply record the event.
    /// </summary>
    private readonly EventLogger _eventLogger;

    public TransactionLogger(EventLogger eventLogger)
    {
        _eventLogger = eventLogger;
    }

    /// <summary>
    /// Регистрация события открытия транзакции.
    /// </summary>
    public void LogTransactionBeginning()
    {
        _eventLogger.LogTransactionBeginning();
    }

    /// <summary>
    /// Регистрация события подтверждения транзакции.
    /// </summary>
    /// <param name="action">Действие подтверждения транзакции.</param>
    public void LogTransactionCommiting(Action action)
    {
        _eventLogger.LogTransactionCommiting(action);
    }

    /// <summary>
    /// Регистрация события отката транзакции.
    /// </summary>
    public void LogTransactionRollingBack()
    {
        _eventLogger.LogTransactionRollingBack();
    }
}
