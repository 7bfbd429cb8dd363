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
/// Permission linked many-to-many to roles through IPermissionRole records. PermissionRole holds
/// the records and Roles the roles they reach. Ensure, Get and Remove work on one role at a time.
/// This link collection is declared with ReferentialConstraint.Ignore, but IRoleData.PermissionRole
/// uses Cascade, so the two ends are not symmetric. DefaultValue is a non-nullable bool, so every
/// permission holds true or false.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IPermissionData : IAbleToHaveCodeData, IAbleToHaveAbsoluteCodeData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IHavingSiblingsData, IAbleToHaveDescriptionData, IAbleToHaveNameData, IAbleToHaveIdData, IAwaiterOfRoleCreationEventData
{
	/// <summary>
	/// Код разрешения
	/// </summary>
	[Description("Код разрешения")]
	string Code { get; set; }

	/// <summary>
	/// H1 (служебное)
	/// </summary>
	[Description("H1 (служебное)")]
	int Code_H1 { get; set; }

	/// <summary>
	/// H2 (служебное)
	/// </summary>
	[Description("H2 (служебное)")]
	System.Guid Code_H2 { get; set; }

	/// <summary>
	/// Значение по умолчанию
	/// </summary>
	[Description("Значение по умолчанию")]
	bool DefaultValue { get; set; }

	/// <summary>
	/// Связи с ролями
	/// </summary>
	[AssociationInfo(2, nameof(Welletec.Polynom.Wrapper.Security.PermissionRole), "Permissions", ReferentialConstraint.Ignore, true, 2000u)]
	[Description("Связи с ролями")]
	ICoreObjectWrapperCollection<IPermissionRole> PermissionRole { get; }

	/// <summary>
	/// Роли
	/// </summary>
	[EntityInfo(true, "Permissions")]
	[Description("Роли")]
	ICoreObjectWrapperCollection<IRoleData> Roles { get; }

	/// <summary>
	/// Связать объект  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	IPermissionRole EnsureRoleRoles(IRoleData obj);

	/// <summary>
	/// Найти объект  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	IPermissionRole GetRoleRoles(IRoleData obj);

	/// <summary>
	/// Удалить связь с объектом  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	bool RemoveRoleRoles(IRoleData obj);
}
