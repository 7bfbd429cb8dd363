/*
 * Defines an exception with a fixed message about toggling logging while transactions are open.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog.Exceptions;

public class CannotChangeIsLoggingEnabledException : Exception
{
    public CannotChangeIsLoggingEnabledException() : base(
        "Невозможно включить или выключить логирование, если открыты транзакции")
    {
    }
}
