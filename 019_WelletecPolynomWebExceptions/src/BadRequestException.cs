/*
 * Describes rejected client requests through ApiException, passing HttpStatusCode.BadRequest from
 * every constructor except the one that takes an inner exception. Static factories pair an
 * ErrorCodes value with an ErrorStrings text. Some of them add a property definition name before
 * or after that text, or format a size limit into it. Each returns a new instance for the caller
 * to throw.
 */
using System.Net;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

public class BadRequestException :
    ApiException
{
    /// <summary>
    /// With no arguments the message is the RequestCannotBeNull text, the same default that
    /// RequestNullException's parameterless constructor uses.
    /// </summary>
    public BadRequestException() : base(HttpStatusCode.BadRequest, ErrorStrings.RequestCannotBeNull)
    {
    }

    public BadRequestException(string message) : base(HttpStatusCode.BadRequest, message)
    {
    }
        
    /// <summary>
    /// Passes no HttpStatusCode, so on this path the status is whatever ApiException's (message,
    /// inner) constructor sets.
    /// </summary>
    public BadRequestException(string message, System.Exception ex) : base(message, ex)
    {
    }

    /// <summary>
    /// Keeps BadRequest as the HTTP status and lets the application code vary; every static factory
    /// below goes through this overload.
    /// </summary>
    public BadRequestException(int code, string message) : base(HttpStatusCode.BadRequest, code, message)
    {
    }

    #region Static

    public static BadRequestException InvalidIdentifier()
    {
        return new BadRequestException(ErrorCodes.BadRequest, ErrorStrings.InvalidIdentifier);
    }

    public static BadRequestException IncorrectTicketType()
    {
        return new BadRequestException(ErrorCodes.NotFound, ErrorStrings.IncorrectTicketType);
    }

    public static BadRequestException IncorrectType()
    {
        return new BadRequestException(ErrorCodes.BadRequest, ErrorStrings.IncorrectType);
    }

    public static BadRequestException RequestCannotBeProcessed()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext, ErrorStrings.RequestCannotBeProcessed);
    }

    /// <summary>
    /// string.Format inserts limit into the FileSizeLimitExceeded template; with a plain {0}
    /// placeholder, a limit of 10485760 appears as those digits, with no unit conversion.
    /// </summary>
    public static BadRequestException FileSizeLimitExceeded(long limit)
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.FileSizeLimitExceeded, limit));
    }

    /// <summary>
    /// Here and in the next factories string.Format gets no arguments, so the template comes back
    /// unchanged except that doubled braces such as {{ collapse to one.
    /// </summary>
    public static BadRequestException PropertyQualifierCannotBeAdded()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.PropertyQualifierCannotBeAdded));
    }
        
    public static BadRequestException PropertyQualifierCannotBeDeleted()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.PropertyQualifierCannotBeDeleted));
    }

    public static BadRequestException IncorrectPropertyDefinitionType()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.IncorrectPropertyDefinitionType));
    }

    public static BadRequestException DoubleValueIsNull()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.DoubleValueIsNull));
    }

    public static BadRequestException IncorrectDoubleValueMode()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.IncorrectDoubleValueMode));
    }

    public static BadRequestException NotLocateableObject()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.NotLocateableObject));
    }
    public static BadRequestException InvalidComparingOperation()
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.InvalidComparingOperation));
    }
    /// <summary>
    /// The name is joined directly after the resource text with no separator, so any spacing must
    /// come from the resource: text T and name Length give T immediately followed by Length.
    /// </summary>
    public static BadRequestException InvalidValueReference(string propertyDefinitionName)
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.InvalidValueReference) + propertyDefinitionName);
    }

    /// <summary>
    /// Same layout as InvalidValueReference: the WrongValue text first, then the name with nothing
    /// between.
    /// </summary>
    public static BadRequestException WrongValue(string propertyDefinitionName)
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            string.Format(ErrorStrings.WrongValue) + propertyDefinitionName);
    }

    /// <summary>
    /// Here the name comes first: for Diameter the message reads "Diameter: " followed by the
    /// InvalidGuidString text.
    /// </summary>
    public static BadRequestException IncorrectGuid(string propertyDefinitionName)
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext,
            propertyDefinitionName + ": " + string.Format(ErrorStrings.InvalidGuidString));
    }

    /// <summary>
    /// errorMessage becomes the whole message verbatim, with no resource text around it.
    /// </summary>
    public static BadRequestException WrongFormula(string errorMessage)
    {
        return new BadRequestException(ErrorCodes.InvalidHttpContext, errorMessage);
    }
    #endregion
}
