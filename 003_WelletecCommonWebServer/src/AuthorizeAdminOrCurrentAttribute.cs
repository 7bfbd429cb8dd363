/*
 * Authorization filter that lets a request through when the caller is an administrator, or when
 * the route's id value parses to the caller's own user id. It throws instead of setting a result,
 * and a caller with no user id is rejected before the role check.
 */
using Welletec.Common.Web.DataModels;

using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;

namespace Welletec.Common.Web.Server;

[AttributeUsage(AttributeTargets.Method)]
public class AuthorizeAdminOrCurrentAttribute : Attribute, IAuthorizationFilter
{
    public void OnAuthorization(AuthorizationFilterContext context)
    {
        Guid? currentId = context.HttpContext.GetUserId();

        if (currentId is null)
        {
            throw new UnauthorizedAccessException();
        }
        if (context.HttpContext.User.HasAdministratorsRole())
        {
            return;
        }

        RouteData routeData = context.HttpContext.GetRouteData();
        object? value = routeData.Values["id"];

        // A missing, non-string or unparsable route id denies non-administrators, as does a parsed
        // id that differs from the caller's.
        if (value is not string guidString || Guid.TryParse(guidString, out Guid routeId) is false)
        {
            throw new AccessDeniedException();
        }
        if (currentId != routeId)
        {
            throw new AccessDeniedException();
        }
    }
}
