using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.Exceptions;

/// <summary>
/// Исключение, возникающее при попытке обновления еще не переопределенного полномочия.
/// </summary>
public class RightMustBeOverriddenException : WrappersException
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="args">Аргументы.</param>
    public RightMustBeOverriddenException(string message, params object[] args)
        : base(message, args)
    {
    }
}
