/*
 * Declares a record that links a cloned contract realization to the concept and realization it was
 * cloned from. It is built on the shared model-object, storage, identity and subscription
 * contracts.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;

	/// <summary>
	/// Клонированное представление на конкретной открытой вершине.
	/// </summary>
	public interface IConceptClonedImpl : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie
	{
		/// <summary>
		/// Клонированное представление на конкретной открытой вершине.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.IConceptClonedImplData Data { get; }
        /// <summary>
        /// All three references have setters. ClonedImpl and OriginImpl share the
        /// IContractRealization type, so the compiler does not tell them apart.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractRealization ClonedImpl { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept OriginConcept { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractRealization OriginImpl { get; set; }
	}
}
