/*
 * Represents one link between a permission and a role. It is the record type returned by
 * IPermissionData.EnsureRoleRoles and IRoleData.EnsureRolePermissions, and each record holds one
 * permission and one role.
 */
namespace Welletec.Polynom.Wrapper.Security;

using System;
using System.Linq.Expressions;
using System.ServiceModel;
using Welletec.Polynom;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;

/// <summary>
/// The Permissions end names PermissionRole, which is the collection on IPermissionData that holds
/// these records; the Roles end is Cascade-constrained, while the Permissions end is Ignore.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IPermissionRole : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Разрешение
	/// </summary>
	[AssociationInfo(1, nameof(PermissionData), "PermissionRole", ReferentialConstraint.Ignore, true, 1000u)]
	[Description("Разрешение")]
	IPermissionData Permissions { get; set; }

	/// <summary>
	/// Роль
	/// </summary>
	[AssociationInfo(2, nameof(RoleData), "RolePermission", ReferentialConstraint.Cascade, true, 2000u)]
	[Description("Роль")]
	IRoleData Roles { get; set; }
}
