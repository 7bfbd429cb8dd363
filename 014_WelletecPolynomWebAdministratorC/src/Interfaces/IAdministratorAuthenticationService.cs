/*
 * Declares how callers learn whether a request is authenticated and which administrator made it,
 * through synchronous properties or a cancellable asynchronous lookup, and how they demand
 * authorization.
 */
using System.Security.Claims;

using Welletec.Polynom.Web.Administrator.Core.Models;

namespace Welletec.Polynom.Web.Administrator.Core.Interfaces;

public interface IAdministratorAuthenticationService
{
    bool IsAuthenticated { get; }

    string? UserId { get; }

    AdministratorUser CurrentUser { get; }

    void CheckAuthorized();

    Task<AdministratorUser> GetCurrentUserAsync(CancellationToken cancellationToken = default);
}
