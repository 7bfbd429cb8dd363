/*
 * Describes one end of a link definition: the role an object plays in a link, with its
 * multiplicity, options and scopes, and the objects linked through it. Each end refers to its
 * owning Definition and to its OtherEnd. Methods that create, find or delete link instances
 * therefore take a pair of linkables, one for the other end and one for this end, usually in that
 * order. Scope restrictions are managed through AddScope and RemoveScope and their Can checks.
 * Several creation methods take a checkScopes flag that defaults to true.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
	using System.Collections.Generic;

	/// <summary>
	/// Besides the shared model contracts, this interface takes on codification with siblings,
	/// persistent publishing, rights calculation, and both the plain and the changeable naming
	/// contracts.
	/// </summary>
	public interface ILinkDefinitionEnd : Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification.ICodeableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification.IHavingSiblings, Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions.IPersistentPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification.IAbsoluteCodeableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription
	{
		Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData Data { get; }

		bool Aggregate { get; set; }

		string FullName { get; }

		string ShortName { get; }

		string InnerCode { get; set; }

		/// <summary>
		/// IsMultiple is read-only, while Multiplicity below it has a setter.
		/// </summary>
		bool IsMultiple { get; }

		bool IsSource { get; }

		/// <summary>
		/// Multiplicity is a non-nullable LinkDefinitionEndMultiplicity here. The create methods
		/// accept it as Nullable, so an end may be created without giving one.
		/// </summary>
		LinkDefinitionEndMultiplicity Multiplicity { get; set; }

		LinkDefinitionEndOptions Options { get; set; }

		string RefersAs { get; set; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IPropertySource> InPropertySources { get; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink> Links { get; }
		/// <summary>
		/// Definition has a setter on the end, whereas ILinkDefinition exposes its Source and
		/// Destination ends read-only.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition Definition { get; set; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEndScope> LinkDefinitionEndScopeData { get; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.ICompatibilityCondition> CompatibilityConditions { get; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable> LinkedItem { get; }
		/// <summary>
		/// OtherEnd returns an ILinkDefinitionEnd, so code can move from this role to the opposite
		/// one directly instead of going through the definition.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd OtherEnd { get; }
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope> Scopes { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope FinalScope { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComplexCondition ComplexConditionForScopesRestriction { get; }
		/// <summary>
		/// This trio is keyed by an ILinkable. The Ensure and Get methods return an ILink, and the
		/// Remove method reports its outcome as a bool.
		/// </summary>
		ILink EnsureRoleLinkedItem(Links.ILinkable obj);
		ILink GetRoleLinkedItem(Links.ILinkable obj);
		bool RemoveRoleLinkedItem(Links.ILinkable obj);

		/// <summary>
		/// This trio follows the same pattern but is keyed by an ILinkScope. It returns the
		/// ILinkDefinitionEndScope record whose two properties hold this end and that scope.
		/// </summary>
		ILinkDefinitionEndScope EnsureRoleScopes(Scopes.ILinkScope obj);
		ILinkDefinitionEndScope GetRoleScopes(Scopes.ILinkScope obj);
		bool RemoveRoleScopes(Scopes.ILinkScope obj);
		Links.IJoinPointsCount JoinPointsCount { get; }
		/// <summary>
		/// The single-concept form takes an explicit IContract last. The AllConcepts variant below
		/// drops it and keeps the two owner arguments in the same order: other end first, then this
		/// end.
		/// </summary>
		void AssignDefaultLinkedPropertyValuesInConcept(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner otherEndElement, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner thisEndElement, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract otherConcept);
		System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable> GetSources(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable thisEndElement);
		void UpdateAbsoluteCode();
		void AssignDefaultLinkedPropertyValuesInAllConcepts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner otherEndElement, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner thisEndElement);
		/// <summary>
		/// GetLinkMember has two overloads that both return ILinkInstance. This one takes two
		/// linkables, and a later one takes two ILink values.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance GetLinkMember(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable propertyValueOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable destinationPropertyValueOwner);

		/// <summary>
		/// This method returns nothing. ScopeContains, declared further down, takes the same owner
		/// and cache types and returns a bool.
		/// </summary>
		void CheckMemberInScopes(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner propertyOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);
		/// <summary>
		/// The arguments come in this order: the other-end linkable, the this-end linkable, then
		/// the scope cache object, with checkScopes defaulting to true.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance CreateLinkInstance(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndLinkable, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable thisEndLinkable, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation scopeTemporaryCacheInformation, bool checkScopes = true);
		/// <summary>
		/// This is the batch form: one other-end element paired with a sequence of this-end
		/// elements. Unlike the single form, it takes no scope cache argument.
		/// </summary>
		void CreateLinkInstances(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndElement, System.Collections.Generic.IEnumerable<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable> fewThisEndElements, bool checkScopes = true);
		/// <summary>
		/// Deletion mirrors creation, with a single pair here and one other-end item with many
		/// this-end items in the next overload. Neither deletion method takes a scope cache or a
		/// checkScopes flag.
		/// </summary>
		void DeleteLinkInstance(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndLinkableItem, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable thisEndElement);
		void DeleteLinkInstances(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndLinkableItem, System.Collections.Generic.IEnumerable<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable> thisEndLinkableItems);
		/// <summary>
		/// CanAddScope and CanRemoveScope take the same ILinkScope as AddScope and RemoveScope, so
		/// a caller can check before acting. The action methods also return a bool.
		/// </summary>
		bool CanAddScope(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope linkScope);
		bool CanRemoveScope(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope linkScope);
		bool AddScope(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope linkScope);
		bool RemoveScope(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope linkScope);
		/// <summary>
		/// Both first-member lookups take only the other-end linkable. One returns the linkable on
		/// this end, and the other returns the ILinkInstance.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable GetFirstMember(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndLinkable);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance GetFirstLinkMember(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndLinkable);
		bool Contains(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept concept);
		/// <summary>
		/// The getter takes an IContractPropertySource. The setter takes an IConceptPropertySource
		/// and a checkLinkScopes flag that has no default value.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable GetLinkedPropertyElement(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner otherEndPropertyOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource conceptPropertySource);
		void SetLinkedPropertyElement(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndLinkable, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable thisEndLinkableItem, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing.IConceptPropertySource conceptPropertySource, bool checkLinkScopes);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance GetLinkMember(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink link, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink otherLink);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink GetLink(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement element);
		bool ScopeContains(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner thisEndPropertyOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

		/// <summary>
		/// The two Can methods match CreateLinkInstance and CreateLinkInstances argument for
		/// argument, including the checkScopes default of true. A planned call can therefore be
		/// tested with the same arguments first.
		/// </summary>
		bool CanCreateLinkInstance(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndLinkable, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable thisEndLinkable, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation scopeTemporaryCacheInformation, bool checkScopes = true);
		bool CanCreateLinkInstances(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable otherEndElement, System.Collections.Generic.IEnumerable<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable> fewThisEndElements, bool checkScopes = true);
	}
}
