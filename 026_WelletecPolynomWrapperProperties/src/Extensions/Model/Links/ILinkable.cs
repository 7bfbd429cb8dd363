/*
 * Describes an object that can take part in links, exposing its linked element, its owner group
 * and three collections of ILink values. Links are looked up per link definition end through
 * GetLink and the Ensure, Get and Remove role trio. Link instances are reached either from an
 * ILink or from another linkable together with an end.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Metamodel;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

	public interface ILinkable : Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie
	{
		Welletec.Polynom.Wrapper.Properties.ILinkableData Data { get; }

		Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement LinkedElement { get; }

		Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup OwnerGroup { get; }

		/// <summary>
		/// LinksStored is the only one of the three ILink collections that ILinkableBehavior also
		/// declares.
		/// </summary>
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink> LinksStored { get; }

		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink> Links { get; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink> LinksIncludingEmptyAndUnordered { get; }

		/// <summary>
		/// This trio is keyed by an ILinkDefinitionEnd. The Ensure and Get methods return an ILink,
		/// and the Remove method returns a bool.
		/// </summary>
		ILink EnsureRoleLinkDefEnd(Links.ILinkDefinitionEnd obj);
		ILink GetRoleLinkDefEnd(Links.ILinkDefinitionEnd obj);
		bool RemoveRoleLinkDefEnd(Links.ILinkDefinitionEnd obj);
		/// <summary>
		/// GetLink takes the same ILinkDefinitionEnd argument as GetRoleLinkDefEnd and returns the
		/// same ILink type.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink GetLink(Links.ILinkDefinitionEnd linkDefinitionEnd);
		/// <summary>
		/// GetLinkInstance is overloaded: one form takes an ILink, the other takes another linkable
		/// plus an end. Only the second form also appears on ILinkableBehavior.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance GetLinkInstance(Links.ILink link);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance GetLinkInstance(Links.ILinkable otherLinkable, Links.ILinkDefinitionEnd linkDefinitionEnd);
	}
}
