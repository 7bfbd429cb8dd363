namespace Welletec.Polynom.Api.Service.ExternalAuthorization;

/// <summary>
/// Runs the external-authorization consumers and producers until cancellation.
/// </summary>
public interface IExternalAuthorizationProcessor
{
    Task DoWorkAsync(CancellationToken cancellationToken);
}
