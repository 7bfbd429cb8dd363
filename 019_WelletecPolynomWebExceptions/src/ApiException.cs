/*
 * Defines an API error that carries an HTTP status alongside the numeric code from AppException.
 * Constructors without a status use 400 Bad Request, and those without a code use
 * ErrorCodes.Unknown (1). The static factories pair a code with a localized message.
 */
using System;
using System.Net;

using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

public class ApiException : AppException
{
    public HttpStatusCode Status { get; }
    /// <summary>
    /// Every constructor sets this to the string it was given, so it returns that exact text.
    /// </summary>
    public override string Message { get; }
    /// <summary>
    /// Example: new ApiException("x") gives Code 1 and Status 400.
    /// </summary>
    public ApiException(string message)
        : base(ErrorCodes.Unknown, message)
    {
        this.Message = message;
        this.Status = HttpStatusCode.BadRequest;
    }
    public ApiException(int code, string message)
        : base(code, message)
    {
        this.Message = message;
        this.Status = HttpStatusCode.BadRequest;
    }
    public ApiException(string message, Exception ex)
        : base(ErrorCodes.Unknown, message, ex)
    {
        this.Message = message;
        this.Status = HttpStatusCode.BadRequest;
    }
    /// <summary>
    /// Status is chosen by the caller, but Code stays Unknown (1).
    /// </summary>
    public ApiException(HttpStatusCode status, string message)
        : base(ErrorCodes.Unknown, message)
    {
        this.Message = message;
        this.Status = status;
    }
    public ApiException(HttpStatusCode status, int code, string message)
        : base(code, message)
    {
        this.Message = message;
        this.Status = status;
    }
    public ApiException(HttpStatusCode status, int code, string message, Exception ex)
        : base(code, message, ex)
    {
        this.Message = message;
        this.Status = status;
    }

    /// <summary>
    /// Uses the int-and-string constructor, so the result has Code 700 and the default Status 400.
    /// </summary>
    public static ApiException FailedToSaveObject() => new(ErrorCodes.InvalidHttpContext, ErrorStrings.FailedToSaveObject);

    public static ApiException CreateAllPartSizesElementError() =>
        new(ErrorCodes.BadRequest, ErrorStrings.CreateAllPartSizesElementError);
}
