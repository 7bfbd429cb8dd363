/*
 * Models an organisational department as a security element that takes its code from
 * ISecurityElementData along with the other listed bases, and adds phone and web fields.
 * Departments form a tree: SuperDepartment points to the parent, and SubDepartments collects the
 * children. Positions gathers the positions placed in the department.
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
using Welletec.Polynom.Wrapper.Common;

/// <summary>
/// Both tree ends share the association string FkDepartmentSuperDepartmentId, and Positions shares
/// UserDepartment with IPositionData.Department, so each pair must be renamed together; the parent
/// link is Null-constrained on both sides.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IDepartmentData : ISecurityElementData, IAbleToHaveDescriptionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveNameData, IAbleToHaveIdData, IAbleToHaveExternalIdData
{
	/// <summary>
	/// Телефон
	/// </summary>
	[Description("Телефон")]
	string Phone { get; set; }

	/// <summary>
	/// Web-адрес
	/// </summary>
	[Description("Web-адрес")]
	string Web { get; set; }

	/// <summary>
	/// Должности
	/// </summary>
	[AssociationInfo(3, nameof(PositionData), "UserDepartment", ReferentialConstraint.Ignore, true, 1000u)]
	[EntityInfo(true, "UserPosition")]
	[Description("Должности")]
	ICoreObjectWrapperCollection<IPositionData> Positions { get; }

	/// <summary>
	/// Подразделения-потомки
	/// </summary>
	[AssociationInfo(2, nameof(DepartmentData), "FkDepartmentSuperDepartmentId", ReferentialConstraint.Null, false, 10000u)]
	[EntityInfo(true, "SubDepartments")]
	[Description("Подразделения-потомки")]
	ICoreObjectWrapperCollection<IDepartmentData> SubDepartments { get; }

	/// <summary>
	/// Вышестоящее подразделение
	/// </summary>
	[AssociationInfo(1, nameof(DepartmentData), "FkDepartmentSuperDepartmentId", ReferentialConstraint.Null, true, 1000u)]
	[Description("Вышестоящее подразделение")]
	IDepartmentData SuperDepartment { get; set; }
}
