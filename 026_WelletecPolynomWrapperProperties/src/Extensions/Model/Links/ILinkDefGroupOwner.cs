/*
 * Declares a model object that owns link-definition groups through the read-only LinkDefGroups
 * collection. It also inherits the group-owner, model-object, storage, identity, lifetime and
 * publish-subscribe contracts from the common model interfaces.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	public interface ILinkDefGroupOwner : Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie
	{
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefGroup> LinkDefGroups { get; }

	}
}
