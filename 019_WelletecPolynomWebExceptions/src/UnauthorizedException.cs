using System;
using System.Net;

using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

/// <summary>
/// Исключение для ошибки доступа 
/// </summary>
public class UnauthorizedException : ApiException
{
    /// <summary>
    /// Конструктор исключения
    /// </summary>
    public UnauthorizedException()
        : base(HttpStatusCode.Unauthorized, ErrorCodes.Unauthorized, ErrorStrings.UserNotUnauthorized) { }

    /// <summary>
    /// Конструктор исключения
    /// </summary>
    /// <param name="message">Текст ошибки</param>
    public UnauthorizedException(string message)
        : base(HttpStatusCode.Unauthorized, ErrorCodes.Unauthorized, message) { }

    /// <summary>
    /// Конструктор исключения
    /// </summary>
    /// <param name="exception">Исключение</param>
    public UnauthorizedException(Exception exception)
        : base(HttpStatusCode.Unauthorized, ErrorCodes.Unauthorized, ErrorStrings.UserNotUnauthorized, exception) { }

    /// <summary>
    /// Конструктор исключения
    /// </summary>
    /// <param name="code">Код ошибки</param>
    /// <param name="message">Текст ошибки</param>
    public UnauthorizedException(int code, string message)
        : base(HttpStatusCode.Unauthorized, code, message) { }

    /// <summary>
    /// Конструктор исключения
    /// </summary>
    /// <param name="code">Код ошибки</param>
    /// <param name="message">Текст ошибки</param>
    /// <param name="exception">Исключение</param>
    public UnauthorizedException(int code, string message, Exception exception)
        : base(HttpStatusCode.Unauthorized, code, message, exception) { }
}
