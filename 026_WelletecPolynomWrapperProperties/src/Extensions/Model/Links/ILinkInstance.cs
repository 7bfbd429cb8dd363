/*
 * Describes one concrete link between two linkable objects. The link is itself a property owner
 * and a property value owner, so it can carry property values of its own. It exposes the linkable
 * and the ILink on each side, plus cloned property implementations.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

	public interface ILinkInstance : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteableWithPreparing, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight
	{
		Welletec.Polynom.Wrapper.Properties.ILinkInstanceData Data { get; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyImplementation> ClonedPropertyImpl { get; }
		/// <summary>
		/// The linkable on each side is read-only, while SourceLink and DestinationLink have
		/// setters.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable SourceLinkableItem { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable DestinationLinkableItem { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink SourceLink { get; set; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink DestinationLink { get; set; }
		void UpdateModifiedDateOfSources();
		/// <summary>
		/// GetOtherLinkedItem takes one linkable and returns the opposite one, and GetOtherLink
		/// does the same for ILink values. Callers can cross the instance from whichever side they
		/// already hold.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable GetOtherLinkedItem(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable linkable);
		Links.ILink GetOtherLink(Links.ILink link);
	}
}
