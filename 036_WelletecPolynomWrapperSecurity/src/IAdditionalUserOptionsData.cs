/*
 * Describes a record that holds extra field configuration for a user options object and points to
 * one IUserOptionsData through its UserOptions property.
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
/// ServiceContract exposes the interface as a WCF service contract; its single association is
/// marked ReferentialConstraint.Cascade under the name AdditionalUserOptions, with its boolean flag
/// set to true.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IAdditionalUserOptionsData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Конфигурация полей объекта "Пользовательские опции"
	/// </summary>
	[AssociationInfo(1, nameof(UserOptionsData), "AdditionalUserOptions", ReferentialConstraint.Cascade, true, 1000u)]
	[Description("Конфигурация полей объекта \"Пользовательские опции\"")]
	IUserOptionsData UserOptions { get; set; }
}
