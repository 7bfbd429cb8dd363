/*
 * Describes a link definition, a catalogued definition that owns its ends and comparing conditions
 * and sits in a group tree. Callers can read the Source and Destination ends one by one or read
 * the whole LinkDefinitionEnds collection. New ends and new conditions are added through the two
 * Create methods declared here. Placement in a group goes through OwnerGroup, MoveTo and
 * CanMoveTo, and UpdateAbsoluteCode recomputes the absolute code when asked.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Metamodel;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The interface inherits both ICatalogedDefinition and IDefinition plus many shared model
	/// contracts. Any implementation must therefore also meet the codification, naming, deletion,
	/// rights-calculation, group-membership and concept-appointing contracts.
	/// </summary>
	public interface ILinkDefinition : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.ICatalogedDefinition, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.IDefinition, Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification.ICodeableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification.IHavingSiblings, Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes.IStringAttributeOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions.IPersistentPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification.IAbsoluteCodeableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupMember, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer
	{
		// This is the underlying data record from the Properties layer. It has no setter, so the
		// data behind the wrapper cannot be replaced through this interface.
		Welletec.Polynom.Wrapper.Properties.ILinkDefinitionData Data { get; }

		LinkDefDirection Direction { get; set; }

		bool UseForFiltering { get; set; }

		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd> LinkDefinitionEnds { get; }

		// Source and Destination are read-only here. Each end also exposes its own IsSource flag.
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd Source { get; }

		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd Destination { get; }

		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComparingConditionDefinition> ComparingConditionDefinitions { get; }

		// OwnerGroup has a setter and also sits beside MoveTo, so there are two declared ways to
		// change the group.
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefGroup OwnerGroup { get; set; }

		System.Collections.Generic.IReadOnlyList<Welletec.Polynom.Wrapper.Common.Extensions.Statistic.IStatisticItem> Statistic { get; }

		CompatibilityDirection CompatibilityDirection { get; set; }

		// MoveTo and CanMoveTo take the same ILinkDefGroup argument, so a caller can test with
		// CanMoveTo and then move to that same group.
		void MoveTo(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefGroup defGroup);
		bool CanMoveTo(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefGroup defGroup);
		// ILinkDefinitionEnd declares a method with the same name, so the definition and each of
		// its ends can each have their absolute code recomputed.
		void UpdateAbsoluteCode();
		// Only id and name are required. Multiplicity defaults to a null Nullable and code
		// defaults to null, so callers may leave out either one.
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd CreateLinkDefinitionEnd(System.Guid id, string name, System.Nullable<LinkDefinitionEndMultiplicity> multiplicity = default(System.Nullable<LinkDefinitionEndMultiplicity>), string code = null);
		// Unlike CreateLinkDefinitionEnd, every argument here is required, including the
		// isMandatory flag.
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComparingConditionDefinition CreateComparingConditionDefinition(string name, string code, bool isMandatory);
	}
}
