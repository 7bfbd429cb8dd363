/*
 * Builds access-denied errors on top of AppException. The constructors pair a code with a default,
 * caller-supplied or caller-wrapped message. The static factories always pass
 * ErrorCodes.AccessDenied together with a delete or write refusal text, and return the new
 * instance for the caller to throw.
 */
using System;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

[Serializable]
public class AccessDeniedException : AppException
{
    public AccessDeniedException() :
        base(ErrorCodes.AccessDenied, ErrorStrings.AccessDenied)
    {
    }

    public AccessDeniedException(string message) :
        base(ErrorCodes.AccessDenied, message)
    {
    }

    public AccessDeniedException(string message, Exception inner) :
        base(ErrorCodes.AccessDenied, message, inner)
    {
    }

    /// <summary>
    /// The only constructor that lets the caller choose the code; the factories below still pass
    /// ErrorCodes.AccessDenied through it.
    /// </summary>
    public AccessDeniedException(int code, string message):
        base(code, message)
    {
    }

    /// <summary>
    /// string.Format puts name into whatever placeholders the DeleteAccessDenied template holds; a
    /// null name formats as an empty string.
    /// </summary>
    public static AccessDeniedException Delete(string name)
    {
        return new AccessDeniedException(ErrorCodes.AccessDenied,
            string.Format(ErrorStrings.DeleteAccessDenied, name));
    }

    public static AccessDeniedException WriteDocument()
    {
        return new AccessDeniedException(ErrorCodes.AccessDenied, ErrorStrings.WriteDocumentAccesDenied);
    }

    public static AccessDeniedException WriteStandardSpecifications()
    {
        return new AccessDeniedException(ErrorCodes.AccessDenied, ErrorStrings.WriteStandardSpecificationsAccesDenied);
    }
}
