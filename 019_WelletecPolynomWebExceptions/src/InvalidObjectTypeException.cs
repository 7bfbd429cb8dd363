/*
 * Exception for an unexpected object type. Every constructor fixes Code at InvalidObjectType
 * (800), and those without a message use the localized InvalidObjectType text.
 */
using System;

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

public class InvalidObjectTypeException : AppException
{
    public InvalidObjectTypeException()
        : base(ErrorCodes.InvalidObjectType, ErrorStrings.InvalidObjectType)
    { }

    public InvalidObjectTypeException(Exception ex)
        : base(ErrorCodes.InvalidObjectType, ErrorStrings.InvalidObjectType, ex)
    { }

    public InvalidObjectTypeException(string message)
        : base(ErrorCodes.InvalidObjectType, message)
    { }

    public InvalidObjectTypeException(string message, Exception ex)
        : base(ErrorCodes.InvalidObjectType, message, ex)
    { }

    /// <summary>
    /// string.Format renders the enum through ToString, which gives the member name for a defined
    /// value.
    /// </summary>
    public InvalidObjectTypeException(IdentifiableObjectType type)
        : base(ErrorCodes.InvalidObjectType, string.Format(ErrorStrings.InvalidObjectTypeOfValue, type))
    { }
}
