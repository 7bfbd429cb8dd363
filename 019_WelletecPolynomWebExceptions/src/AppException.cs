/*
 * Base exception that adds a numeric Code to the standard message and inner exception.
 * Constructors that take no code leave it at Unknown (1).
 */
using System;

namespace Welletec.Polynom.Web.Exceptions;

public class AppException : Exception
{
    /// <summary>
    /// The setter is public, so derived classes can replace the code after the base constructor has
    /// run.
    /// </summary>
    public int Code { get; set; } = ErrorCodes.Unknown;

    public AppException() : base() { }

    public AppException(int code, string? message) : base(message)
    {
        this.Code = code;
    }

    public AppException(int code, string? message, Exception? innerException) : base(message, innerException)
    {
        this.Code = code;
    }

    public AppException(string? message) : base(message)
    {
        Code = ErrorCodes.Unknown;
    }

    public AppException(string message, Exception? innerException) : base(message, innerException)
    {
        Code = ErrorCodes.Unknown;
    }
}
