/*
 * Checks administrator rights before a controller or action runs, in a fixed order of four steps.
 * First the user's claims must carry the administrators role, otherwise AccessDeniedException is
 * thrown. Then the request needs a user id and the stored user status must be Normal, otherwise
 * UnauthorizedAccessException is thrown. Last, the repository must confirm the administrators role
 * among the user's direct roles or, failing that, among the inherited roles.
 */
using System;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;

namespace Welletec.Common.Web.Server
{
  /// <summary>
  /// Атрибут авторизации администратора.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public class AuthorizeAdminAttribute : Attribute, IAsyncAuthorizationFilter
  {
    /// <inheritdoc/>
    public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
    {
      if (!context.HttpContext.User.HasAdministratorsRole())
      {
        throw new AccessDeniedException();
      }

      var userId = context.HttpContext.GetUserId() ?? throw new UnauthorizedAccessException();

      var repository = context.HttpContext.RequestServices.GetRequiredService<IRepository>();

      // A user with no stored status (null) is rejected the same way as one with any status other
      // than Normal.
      var userStatus = await repository.Users.ReadStatusAsync(userId, context.HttpContext.RequestAborted);
      if (userStatus == null || userStatus != UserStatus.Normal)
      {
        throw new UnauthorizedAccessException();
      }

      // Direct roles are read first so that the inherited roles are only queried when the direct
      // roles do not already grant access.
      var ids = await repository.OrgStructure.ReadAllUserRolesIdsAsync(userId, context.HttpContext.RequestAborted);
      if (ids.Contains(SystemElements.AdministratorsRoleId))
      {
        return;
      }

      ids = await repository.OrgStructure.ReadAllUserInheritedRolesIdsAsync(userId, context.HttpContext.RequestAborted);

      if (!ids.Contains(SystemElements.AdministratorsRoleId))
      {
        throw new AccessDeniedException();
      }
    }
  }
}
