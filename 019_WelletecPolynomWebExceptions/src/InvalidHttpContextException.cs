/*
 * Exception for HTTP context errors. Every constructor leaves Code at Unknown (1); it never uses
 * InvalidHttpContext (700).
 */
using System;

namespace Welletec.Polynom.Web.Exceptions;

[Serializable()]
public class InvalidHttpContextException : AppException
{
    public InvalidHttpContextException() : base() { }

    public InvalidHttpContextException(string message)
       : base(ErrorCodes.Unknown, message) { }

    public InvalidHttpContextException(string message, Exception inner)
       : base(ErrorCodes.Unknown, message, inner) { }
}
