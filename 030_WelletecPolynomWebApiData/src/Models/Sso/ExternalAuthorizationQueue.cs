using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

namespace Welletec.Polynom.Web.Api.Data.Models.Sso;

/// <inheritdoc cref="IExternalAuthorizationQueue"/>
public class ExternalAuthorizationQueue : IExternalAuthorizationQueue
{
    /// <inheritdoc cref="IExternalAuthorizationQueue.QueueName"/>
    public string QueueName { get; set; }
}
