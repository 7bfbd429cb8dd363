using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.Exceptions;

/// <summary>
/// Исключение, выбрасываемое при попытке смены модели доступа в контейнере на Определённую.
/// </summary>
public class CannotChangeInheritedRightException : WrappersException
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="args">Параметры сообщения.</param>
    public CannotChangeInheritedRightException(string message, params object[] args) : base(message, args)
    {
    }
}
