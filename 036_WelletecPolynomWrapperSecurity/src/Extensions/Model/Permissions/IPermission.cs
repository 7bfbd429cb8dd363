/*
 * Contract for a named, coded, stored permission that can be deleted. It has a default value and a
 * collection of permission items, each bound to a role, and it reports whether the current user
 * holds the permission.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;

public interface IPermission : ICodeableApiObject, IModelObject, IStoreable, IAbleToDie, IHavingSiblings, IAbleToHaveChangeableName,
    IAbleToHaveDescription, IAwaiterOfRoleCreationEvent, IAbleToHaveId
{
    IPermissionData Data { get; }

    IModelCollection<IPermissionItem> PermissionItems { get; }

    bool DefaultValue { get; set; }

    bool CurrentUserHasPermission { get; }

    void Delete();
}
