/*
 * Describes the record that ties one link definition end to one link scope and carries options for
 * that pairing. It is built on the shared model-object, storage, identity and subscription
 * contracts.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

	public interface ILinkDefinitionEndScope : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie
	{
		Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndScopeData Data { get; }
		LinkDefinitionEndScopeOptions Options { get; set; }
		/// <summary>
		/// Despite their plural names, LinkDefinitionEnds and LinkScopes each hold a single object,
		/// and both have setters.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd LinkDefinitionEnds { get; set; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope LinkScopes { get; set; }

	}
}
