using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.Exceptions;

/// <summary>
/// Исключение, возникающее при попытке изменить полномочие без переопределения у предка.
/// </summary>
public class CannotReduceSeverityException : WrappersException
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="args">Аргументы.</param>
    public CannotReduceSeverityException(string message, params object[] args) : base(message, args)
    {
    }
}
