using System.Net;

using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

/// <summary>
/// Exception that is thrown when external authorization is enabled 
/// </summary>
public class ExternalAuthorizationEnabledException : ApiException
{
    /// <summary>
    /// Constructor
    /// </summary>
    public ExternalAuthorizationEnabledException() 
        : base(HttpStatusCode.Forbidden, ErrorStrings.ExternalAuthorizationIsOnEditingIsForbidden)
    {
        // The base constructor leaves Code as Unknown, so it is replaced here after the 403 status
        // is set.
        Code = ErrorCodes.AccessDenied;
    }
}
