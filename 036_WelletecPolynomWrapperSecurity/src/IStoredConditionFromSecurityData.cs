/*
 * Ties a named stored condition to a user's options through a single UserOptions reference; the
 * name comes from the IAbleToHaveNameData base.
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
/// The association is Null-constrained under the name StoredConditions, and its boolean flag is
/// false, matching IFavoritesCatalogFromSecurityData's link to the same user options type.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IStoredConditionFromSecurityData : IAbleToHaveNameData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Пользовательские опции
	/// </summary>
	[AssociationInfo(1, nameof(UserOptionsData), "StoredConditions", ReferentialConstraint.Null, false, 1000u)]
	[Description("Пользовательские опции")]
	IUserOptionsData UserOptions { get; set; }
}
