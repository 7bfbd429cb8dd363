using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Jwt.Model.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;

namespace Welletec.Polynom.Web.Host;

/// <summary>
/// SignalR hub of the web API's clients; each connection joins the group of its sign-in session.
/// </summary>
[Authorize]
public class PolynomHub : Hub<IPolynomHub>
{
    public override async Task OnConnectedAsync()
    {
        var sessionId = Context.User?.FindFirst(JwtClaimNames.SessionId)?.Value;
        if (!string.IsNullOrEmpty(sessionId))
            await Groups.AddToGroupAsync(Context.ConnectionId, sessionId);
        await base.OnConnectedAsync();
    }
}

/// <summary>
/// Sends the API's events to one connection, or to the connections of the current request's session.
/// </summary>
public class PolynomApiEventsHub(IHubContext<PolynomHub, IPolynomHub> hub, IHttpContextService httpContextService) : IPolynomApiEventsHub
{
    // Read at each send: one instance serves every session (the API service, a singleton, takes it).
    private IPolynomHub Session => hub.Clients.Group(httpContextService.SessionId ?? string.Empty);

    public Task CheckClientActive(string connectionId) => hub.Clients.Client(connectionId).CheckClientActive();

    public Task SearchPrepareProgress(ProgressData info) => Session.SearchPrepareProgress(info);

    public Task ExportPrepareProgress(ProgressData info) => Session.ExportPrepareProgress(info);

    public Task BackgroundTaskProgress(string message) => Session.BackgroundTaskProgress(message);

    public Task SessionClosed(string connectionId) => hub.Clients.Client(connectionId).SessionClosed();

    public Task SessionFaulted(string connectionId, string errorMessage = null) =>
        hub.Clients.Client(connectionId).SessionFaulted(errorMessage);
}
