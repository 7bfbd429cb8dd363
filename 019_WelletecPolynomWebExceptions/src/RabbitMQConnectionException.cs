using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

/// <summary>
/// Exception that is thrown when connection to Rabbit MQ is failed 
/// </summary>
public class RabbitMQConnectionException : AppException
{
    /// <summary>
    /// Constructor
    /// </summary>
    public RabbitMQConnectionException() : base(ErrorCodes.NotFound, ErrorStrings.ExternalAuthorizationFailedToConnectToRabbitMQServer) { }
}
