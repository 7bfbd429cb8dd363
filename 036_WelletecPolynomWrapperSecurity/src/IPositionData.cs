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
using Welletec.Polynom.Wrapper.Common;

/// <summary>
/// A position sits in one Department. It links many-to-many to roles through IRolePosition and to
/// users through IUserPosition. Each link set has a collection of link records (RolePosition,
/// UserPosition) and a collection of far ends (Roles, Users). Its Ensure, Get and Remove operations
/// take one far-end object: Ensure and Get return the record, and Remove returns a bool. User links
/// are declared with ReferentialConstraint.Restrict both here and on IUserData.UserPosition. Role
/// links use Ignore.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IPositionData : ISecurityElementData, IAbleToHaveDescriptionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveNameData, IAbleToHaveIdData, IAbleToHaveExternalIdData
{
	/// <summary>
	/// Подразделение
	/// </summary>
	[AssociationInfo(2, nameof(DepartmentData), "UserDepartment", ReferentialConstraint.Ignore, false, 1000u)]
	[Description("Подразделение")]
	IDepartmentData Department { get; set; }

	/// <summary>
	/// Связи с ролями
	/// </summary>
	[AssociationInfo(2, nameof(Welletec.Polynom.Wrapper.Security.RolePosition), "Positions", ReferentialConstraint.Ignore, true, 1000u)]
	[Description("Связи с ролями")]
	ICoreObjectWrapperCollection<IRolePosition> RolePosition { get; }

	/// <summary>
	/// Роли
	/// </summary>
	[EntityInfo(true, "Positions")]
	[Description("Роли")]
	ICoreObjectWrapperCollection<IRoleData> Roles { get; }

	/// <summary>
	/// Связать объект  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	IRolePosition EnsureRoleRoles(IRoleData obj);

	/// <summary>
	/// Найти объект  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	IRolePosition GetRoleRoles(IRoleData obj);

	/// <summary>
	/// Удалить связь с объектом  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	bool RemoveRoleRoles(IRoleData obj);

	/// <summary>
	/// Связи с пользователями
	/// </summary>
	[AssociationInfo(2, nameof(Welletec.Polynom.Wrapper.Security.UserPosition), "Positions", ReferentialConstraint.Restrict, true, 2000u)]
	[Description("Связи с пользователями")]
	ICoreObjectWrapperCollection<IUserPosition> UserPosition { get; }

	/// <summary>
	/// Пользователи
	/// </summary>
	[EntityInfo(true, "Positions")]
	[Description("Пользователи")]
	ICoreObjectWrapperCollection<IUserData> Users { get; }

	/// <summary>
	/// Связать объект  [IUserData] по роли [Users]
	/// </summary>
	[ServiceOperation]
	IUserPosition EnsureRoleUsers(IUserData obj);

	/// <summary>
	/// Найти объект  [IUserData] по роли [Users]
	/// </summary>
	[ServiceOperation]
	IUserPosition GetRoleUsers(IUserData obj);

	/// <summary>
	/// Удалить связь с объектом  [IUserData] по роли [Users]
	/// </summary>
	[ServiceOperation]
	bool RemoveRoleUsers(IUserData obj);
}
