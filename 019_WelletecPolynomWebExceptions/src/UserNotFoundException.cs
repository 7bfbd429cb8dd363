namespace Welletec.Polynom.Web.Exceptions;

using System;

using Welletec.Polynom.Web.Api.Plugins.Contracts;
using Welletec.Polynom.Web.Localization.Resources;

/// <summary>
/// The exception that is thrown when the user from the session is unknow on the server.
/// </summary>
public class UserNotFoundException : NotFoundException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
    /// </summary>
    public UserNotFoundException()
        :base(
            ErrorCodes.UserNotFoundException,
            ErrorStrings.UserNotUnauthorized)
    {

    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
    /// </summary>
    /// <param name="message">The message</param>
    public UserNotFoundException(string message)
        : base(
            ErrorCodes.Unauthorized,
            message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
    /// </summary>
    /// <param name="exception">The exception.</param>
    public UserNotFoundException(Exception exception)
        : base(
            ErrorCodes.Unauthorized,
            ErrorStrings.UserNotUnauthorized,
            exception)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserNotFoundException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="exception">The exception.</param>
    public UserNotFoundException(
        string message,
        Exception exception)
        : base(
            ErrorCodes.Unauthorized,
            message,
            exception)
    {
    }
}
