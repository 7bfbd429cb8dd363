/*
 * Authorization filter that requires the request's session id to name a stored session whose user
 * has Normal status. It throws UnauthorizedAccessException at the first check that fails and never
 * sets a result.
 */
using Welletec.Common.Web.DataModels;

using Microsoft.AspNetCore.Mvc.Filters;

namespace Welletec.Common.Web.Server;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
public class UserSessionAttribute : Attribute, IAsyncAuthorizationFilter
{
    public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
    {
        Guid sessionId = context.HttpContext.GetSessionId();

        // An empty Guid is treated the same as an absent session id.
        if (sessionId == Guid.Empty)
        {
            throw new UnauthorizedAccessException();
        }

        Repositories.IRepository repository = context.HttpContext.RequestServices.GetRequiredService<Repositories.IRepository>();
        Repositories.DataModels.Session? session = await repository.Sessions.ReadAsync(sessionId, context.HttpContext.RequestAborted);

        if (session is null)
        {
            throw new UnauthorizedAccessException();
        }

        UserStatus? status = await repository.Users.ReadStatusAsync(session.UserId, context.HttpContext.RequestAborted);

        // A null status fails this pattern just as any value other than Normal does.
        if (status is not UserStatus.Normal)
        {
            throw new UnauthorizedAccessException();
        }
    }
}
