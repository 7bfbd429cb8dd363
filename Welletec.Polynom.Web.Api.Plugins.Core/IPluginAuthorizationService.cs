namespace Welletec.Polynom.Web.Api.Plugins.Core;

/// <summary>
/// Authorization of the current web request, as plugins see it.
/// </summary>
public interface IPluginAuthorizationService
{
    /// <summary>True when the current request has an open session.</summary>
    bool IsAuthenticated { get; }

    /// <summary>Throws when the current request has no open session.</summary>
    void CheckAuthorization();

    /// <summary>The session provider of the current request.</summary>
    Task<IPolynomApiSessionProvider> GetSessionProvider(CancellationToken cancellationToken);

    /// <summary>Identifier of the signed-in user.</summary>
    Task<Guid> GetCurrentUserId(CancellationToken cancellationToken);
}
