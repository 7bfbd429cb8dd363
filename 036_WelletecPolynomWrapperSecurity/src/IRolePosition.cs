/*
 * Represents one link between a position and a role. It is returned by
 * IPositionData.EnsureRoleRoles and IRoleData.EnsureRolePositions and is collected in each side's
 * RolePosition list.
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
/// Both ends name RolePosition, which is the collection on IPositionData and on IRoleData that
/// gathers these records; the role end is Cascade-constrained, and the position end is Ignore.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IRolePosition : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Должность
	/// </summary>
	[AssociationInfo(1, nameof(PositionData), "RolePosition", ReferentialConstraint.Ignore, true, 1000u)]
	[Description("Должность")]
	IPositionData Positions { get; set; }

	/// <summary>
	/// Роль
	/// </summary>
	[AssociationInfo(2, nameof(RoleData), "RolePosition", ReferentialConstraint.Cascade, true, 5000u)]
	[Description("Роль")]
	IRoleData Roles { get; set; }
}
