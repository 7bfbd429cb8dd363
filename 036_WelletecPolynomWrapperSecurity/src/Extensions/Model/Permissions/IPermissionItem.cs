/*
 * A stored link between a role and a permission that carries a boolean value.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;

public interface IPermissionItem : IStoreable
{
    IRole Role { get; }

    IPermission Permission { get; }

    bool Value { get; set; }
}
