using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.Plugins.Core;

/// <summary>
/// Gives plugins the Polynom session behind a web API session.
/// </summary>
public interface IPolynomApiSessionProvider
{
    /// <summary>True when a session to the application server is open.</summary>
    bool HasSession { get; }

    /// <summary>The Polynom session; null when none is open.</summary>
    ISession? Session { get; }
}
