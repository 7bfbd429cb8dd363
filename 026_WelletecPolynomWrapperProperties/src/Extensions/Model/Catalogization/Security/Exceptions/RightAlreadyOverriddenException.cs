using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.Exceptions;

/// <summary>
/// Исключение, возникающее при попытке добавления полномочия для роли, если полномочие уже переопределено.
/// </summary>
public class RightAlreadyOverriddenException : WrappersException
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="args">Аргументы.</param>
    public RightAlreadyOverriddenException(string message, params object[] args)
        : base(message, args)
    {
    }
}
