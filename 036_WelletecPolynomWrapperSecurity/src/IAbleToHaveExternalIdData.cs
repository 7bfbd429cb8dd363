/*
 * Adds one Guid ExternalId property as a shared contract; the department, position, role and user
 * data interfaces in this namespace all list it among their bases, so each of them exposes it.
 */
namespace Welletec.Polynom.Wrapper.Security;

using System;
using System.ServiceModel;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;

[ServiceContract, ContainerMixin]
public interface IAbleToHaveExternalIdData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Внешний идентификатор
	/// </summary>
	[Description("Внешний идентификатор")]
	System.Guid ExternalId { get; set; }
}
