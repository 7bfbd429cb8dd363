/*
 * Resolves the administrator behind the current request. Authentication state and user id come
 * from the HTTP context service, and the user record is loaded from the administrator users set by
 * matching its Uid. The loaded record is cached, so the synchronous CurrentUser and the async
 * GetCurrentUserAsync share one database lookup per service instance. Callers who are not
 * authenticated get an UnauthorizedException before any query runs.
 */
using System.Threading;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;

using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Administrator.Core.Models;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Administrator.Identity;

/// <inheritdoc cref="IAdministratorAuthenticationService" />
internal class AdministratorAuthenticationService: IAdministratorAuthenticationService
{
    private readonly IHttpContextService _httpContextService;
    private readonly IWebAdministratorDbContext _context;
    /// <summary>
    /// Null until the first successful lookup. Both CurrentUser and GetCurrentUserAsync read and
    /// fill it.
    /// </summary>
    private AdministratorUser? _currentUser;

    /// <summary>
    /// Конструктор.
    /// </summary>
    public AdministratorAuthenticationService(IHttpContextService httpContextService,
                                              IWebAdministratorDbContext context)
    {
        _httpContextService = httpContextService;
        _context = context;
    }

    /// <inheritdoc cref="IAdministratorAuthenticationService.IsAuthenticated" />
    public bool IsAuthenticated
        => _httpContextService.IsAuthenticated;

    /// <inheritdoc cref="IAdministratorAuthenticationService.UserId" />
    public string? UserId
        => _httpContextService.UserUid;

    /// <inheritdoc cref="IAdministratorAuthenticationService.CurrentUser" />
    public AdministratorUser CurrentUser
        => _currentUser ??= GetCurrentUserAsync().GetAwaiter().GetResult();

    /// <inheritdoc cref="IAdministratorAuthenticationService.GetCurrentUserAsync" />
    public async Task<AdministratorUser> GetCurrentUserAsync(CancellationToken cancellationToken = default)
    {
        // This check runs before the cache is read, so even a cached user is not returned once
        // IsAuthenticated reports false.
        if (!IsAuthenticated)
            throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

        // SingleAsync throws unless exactly one row has the Uid. AsNoTracking returns a detached
        // entity, so edits to it are not saved through this context.
        return _currentUser ??= await _context.AdministratorUsers
                                              .Where(user => user.Uid == UserId)
                                              .AsNoTracking()
                                              .SingleAsync(cancellationToken);
    }

    /// <inheritdoc cref="IAdministratorAuthenticationService.CheckAuthorized" />
    public void CheckAuthorized()
    {
        // Unlike GetCurrentUserAsync, this passes the InvalidAccessToken error code and never
        // queries the database.
        if (!IsAuthenticated)
            throw new UnauthorizedException(ErrorCodes.InvalidAccessToken, ErrorStrings.UserNotUnauthorized);
    }
}
