using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Core.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Tests;

/// <summary>The current web request, as the identity services read it.</summary>
internal sealed class FakeHttpContext : IHttpContextService
{
    public string GetRemoteIpAddress() => "127.0.0.1";
    public bool IsAuthenticated => false;
    public bool HasAccessToken => false;
    public AccessTokenPublishers? AccessTokenPublisher => null;
    public bool UseSso => false;
    public string AccessToken => string.Empty;
    public string UserUid => string.Empty;
    public string PrincipalUserName => string.Empty;
    public string SessionId { get; set; } = string.Empty;
    public string StorageName => string.Empty;
}

/// <summary>Open application-server sessions, by id (no server behind them).</summary>
internal sealed class FakePolynomApiService : IPolynomApiService
{
    public HashSet<string> Sessions { get; } = [];
    public int Count => Sessions.Count;
    public bool Contains(string sessionId) => Sessions.Contains(sessionId);
    public bool TryGet(string sessionId, out IPolynomApi api) { api = null!; return false; }
    public IPolynomApi Create(string sessionId = null!) => throw new NotSupportedException();
    public void Clear() => Sessions.Clear();
    public void Clean() { }
    public bool Remove(string sessionId) => Sessions.Remove(sessionId);
}

internal sealed class FakeAnonymousPolynomApiService : IAnonymousPolynomApiService
{
    public IAnonymousPolynomApi GetApi(string storageName) => throw new NotSupportedException();
}
