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
/// Role at the centre of three many-to-many links: permissions through IPermissionRole, positions
/// through IRolePosition, and users through IUserRole. Each link has a collection of records and a
/// collection of far ends. Its Ensure, Get and Remove operations take one far-end object and return
/// the record, or a bool for Remove. The record collections declare Cascade for permissions and
/// users but Ignore for positions. IUserData.UserRole is also Cascade, so that pair agrees at both
/// ends. The permission pair does not, since IPermissionData.PermissionRole uses Ignore. Like
/// IUserData, a role implements ISecurityAccessSubjectData.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IRoleData : ISecurityAccessSubjectData, ISecurityElementData, IAbleToHaveDescriptionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveNameData, IAbleToHaveIdData, IAbleToHaveExternalIdData
{
	/// <summary>
	/// Связи с разрешениями
	/// </summary>
	[AssociationInfo(3, nameof(Welletec.Polynom.Wrapper.Security.PermissionRole), "Roles", ReferentialConstraint.Cascade, true, 4000u)]
	[Description("Связи с разрешениями")]
	ICoreObjectWrapperCollection<IPermissionRole> PermissionRole { get; }

	/// <summary>
	/// Разрешения
	/// </summary>
	[EntityInfo(true, "Roles")]
	[Description("Разрешения")]
	ICoreObjectWrapperCollection<IPermissionData> Permissions { get; }

	/// <summary>
	/// Связать объект  [IPermissionData] по роли [Permissions]
	/// </summary>
	[ServiceOperation]
	IPermissionRole EnsureRolePermissions(IPermissionData obj);

	/// <summary>
	/// Найти объект  [IPermissionData] по роли [Permissions]
	/// </summary>
	[ServiceOperation]
	IPermissionRole GetRolePermissions(IPermissionData obj);

	/// <summary>
	/// Удалить связь с объектом  [IPermissionData] по роли [Permissions]
	/// </summary>
	[ServiceOperation]
	bool RemoveRolePermissions(IPermissionData obj);

	/// <summary>
	/// Должности
	/// </summary>
	[EntityInfo(true, "Roles")]
	[Description("Должности")]
	ICoreObjectWrapperCollection<IPositionData> Positions { get; }

	/// <summary>
	/// Связать объект  [IPositionData] по роли [Positions]
	/// </summary>
	[ServiceOperation]
	IRolePosition EnsureRolePositions(IPositionData obj);

	/// <summary>
	/// Найти объект  [IPositionData] по роли [Positions]
	/// </summary>
	[ServiceOperation]
	IRolePosition GetRolePositions(IPositionData obj);

	/// <summary>
	/// Удалить связь с объектом  [IPositionData] по роли [Positions]
	/// </summary>
	[ServiceOperation]
	bool RemoveRolePositions(IPositionData obj);

	/// <summary>
	/// Связи с должностями
	/// </summary>
	[AssociationInfo(2, nameof(Welletec.Polynom.Wrapper.Security.RolePosition), "Roles", ReferentialConstraint.Ignore, true, 5000u)]
	[Description("Связи с должностями")]
	ICoreObjectWrapperCollection<IRolePosition> RolePosition { get; }

	/// <summary>
	/// Связи с пользователями
	/// </summary>
	[AssociationInfo(2, nameof(Welletec.Polynom.Wrapper.Security.UserRole), "Roles", ReferentialConstraint.Cascade, true, 7000u)]
	[Description("Связи с пользователями")]
	ICoreObjectWrapperCollection<IUserRole> UserRole { get; }

	/// <summary>
	/// Пользователи
	/// </summary>
	[EntityInfo(true, "Roles")]
	[Description("Пользователи")]
	ICoreObjectWrapperCollection<IUserData> Users { get; }

	/// <summary>
	/// Связать объект  [IUserData] по роли [Users]
	/// </summary>
	[ServiceOperation]
	IUserRole EnsureRoleUsers(IUserData obj);

	/// <summary>
	/// Найти объект  [IUserData] по роли [Users]
	/// </summary>
	[ServiceOperation]
	IUserRole GetRoleUsers(IUserData obj);

	/// <summary>
	/// Удалить связь с объектом  [IUserData] по роли [Users]
	/// </summary>
	[ServiceOperation]
	bool RemoveRoleUsers(IUserData obj);
}
