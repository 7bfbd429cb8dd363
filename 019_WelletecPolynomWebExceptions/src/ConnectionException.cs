/*
 * Connection failures as an AppException type; the parameterless constructor leaves code and
 * message to AppException's defaults, and the others forward them unchanged.
 */
using System;

namespace Welletec.Polynom.Web.Exceptions;

public class ConnectionException : AppException
{
    public ConnectionException()
    {
    }

    public ConnectionException(int code, string message) : base(code, message)
    {
    }
        
    public ConnectionException(int code, string message, System.Exception innerException) : base(
        code, message, innerException)
    {
    }
}
