/*
 * Gives a security element a string Code on top of a description; the department, position, role
 * and user data interfaces all inherit it, so a change to Code reaches each of them.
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
using Welletec.Polynom.Wrapper.Common;

[ServiceContract, ContainerMixin]
public interface ISecurityElementData : IAbleToHaveDescriptionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Код
	/// </summary>
	[Description("Код")]
	string Code { get; set; }
}
