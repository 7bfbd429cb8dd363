using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	/// <summary>
	/// One end of a link definition. Linkable items take part in it through their role link
	/// (ILink); a link instance joins a link at this end with a link at the other end. The items
	/// allowed at this end are those of its scopes, narrowed by the restricting complex condition.
	/// The end's code is its inner code; its absolute code is the definition's absolute code and
	/// the end's code joined by "::".
	/// </summary>
	public class LinkDefinitionEnd : ModelObject, ILinkDefinitionEnd
	{
		private const string QualifierDelimiter = "::";

		private readonly IPropertiesModelRegistry _registry;
		private readonly ICodeableApiObjectBehavior _codeableApiObjectBehavior;
		private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

		private WeakReference<IStoredCollectionMember<IPropertySource>> _inPropertySourcesMember;
		private WeakReference<IStoredCollectionMember<ILink>> _linksMember;
		private WeakReference<IStoredCollectionMember<ILinkDefinitionEndScope>> _linkDefinitionEndScopeDataMember;
		private WeakReference<IStoredCollectionMember<ICompatibilityCondition>> _compatibilityConditionsMember;
		private WeakReference<IStoredCollectionMember<ILinkScope>> _scopesMember;
		private WeakReference<ICalculatedCollectionMember<ILinkable>> _linkedItemMember;
		private ICalculatedMember<IPropertyOwnerScope> _finalScopeMember;
		private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
		private WeakReference<IStoredCollectionMember<IPersistentSubscriber>> _persistentSubscribersMember;
		private WeakReference<IStoredCollectionMember<IPersistentSubscription>> _persistentSubscriptionDataMember;

		public LinkDefinitionEnd(ILinkDefinitionEndData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, subscriptionsManager, registry)
		{
			_registry = registry;
			_codeableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveCodeBehavior(this);
			_locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
		}

		private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

		private ILinksPackageFactory LinksFactory => _registry.LinksPackageRegistry.ModelObjectsFactory;

		public new ILinkDefinitionEndData Data => (ILinkDefinitionEndData)base.Data;

		#region Stored members

		public Guid Id => Data.Id;

		public string Name
		{
			get => Data.Name;
			set => Data.Name = value;
		}

		public string Description
		{
			get => Data.Description;
			set => Data.Description = value;
		}

		public string RefersAs
		{
			get => Data.RefersAs;
			set => Data.RefersAs = value;
		}

		public string InnerCode
		{
			get => Data.InnerCode;
			set => Data.InnerCode = value;
		}

		/// <summary>
		/// The end's code is kept as its inner code; a new code is checked against the other ends of
		/// the definition, and the absolute code follows it.
		/// </summary>
		public string Code
		{
			get => Data.InnerCode;
			set
			{
				Data.InnerCode = _codeableApiObjectBehavior.BeforeSetValueCode(Data.InnerCode, value);
				UpdateAbsoluteCode();
			}
		}

		public string AbsoluteCode
		{
			get => Data.AbsoluteCode;
			set => Data.AbsoluteCode = value;
		}

		public LinkDefinitionEndMultiplicity Multiplicity
		{
			get => Data.Multiplicity;
			set => Data.Multiplicity = value;
		}

		public LinkDefinitionEndOptions Options
		{
			get => Data.Options;
			set => Data.Options = value;
		}

		public bool Aggregate
		{
			get => (Options & LinkDefinitionEndOptions.Aggregate) != 0;
			set => Options = value ? Options | LinkDefinitionEndOptions.Aggregate : Options & ~LinkDefinitionEndOptions.Aggregate;
		}

		/// <summary>
		/// Many items may be linked at this end unless its multiplicity allows at most one.
		/// </summary>
		public bool IsMultiple => Multiplicity is LinkDefinitionEndMultiplicity.OneOrMany or LinkDefinitionEndMultiplicity.ZeroOrMany;

		public ILinkDefinition Definition
		{
			get => LinksFactory.CreateLinkDefinition(Data.LinkDefinition);
			set => Data.LinkDefinition = value?.Data;
		}

		/// <summary>
		/// The first end of the definition is its source.
		/// </summary>
		public bool IsSource => Equals(Definition?.LinkDefinitionEnds.FirstOrDefault(), this);

		public ILinkDefinitionEnd OtherEnd => Definition?.LinkDefinitionEnds.FirstOrDefault(end => !Equals(end, this));

		public string ShortName => Name;

		public string FullName => Definition == null ? Name : $"{Definition.Name}: {Name}";

		public IJoinPointsCount JoinPointsCount
			=> Data.JoinPointsCount == null ? null : LinksFactory.CreateJoinPointsCount(Data.JoinPointsCount);

		public IComplexCondition ComplexConditionForScopesRestriction
			=> Data.ComplexConditionForScopesRestriction == null ? null
				: _registry.SearchPackageRegistry.ModelObjectsFactory.CreateComplexCondition(Data.ComplexConditionForScopesRestriction);

		public IModelCollection<IPropertySource> InPropertySources
			=> MembersFactory.EnsureStoredCollectionMember(ref _inPropertySourcesMember, Data.InPropertySources, this, nameof(InPropertySources)).Collection;

		public IModelCollection<ILink> Links
			=> MembersFactory.EnsureStoredCollectionMember(ref _linksMember, Data.Links, this, nameof(Links)).Collection;

		public IModelCollection<ILinkDefinitionEndScope> LinkDefinitionEndScopeData
			=> MembersFactory.EnsureStoredCollectionMember(ref _linkDefinitionEndScopeDataMember, Data.LinkDefinitionEndScopeData, this, nameof(LinkDefinitionEndScopeData)).Collection;

		public IModelCollection<ICompatibilityCondition> CompatibilityConditions
			=> MembersFactory.EnsureStoredCollectionMember(ref _compatibilityConditionsMember, Data.CompatibilityConditions, this, nameof(CompatibilityConditions)).Collection;

		public IModelCollection<ILinkScope> Scopes
			=> MembersFactory.EnsureStoredCollectionMember(ref _scopesMember, Data.Scopes, this, nameof(Scopes)).Collection;

		/// <summary>
		/// Items taking part in this end, one for each of its role links.
		/// </summary>
		public IModelCollection<ILinkable> LinkedItem
			=> MembersFactory.EnsureCalculatedCollectionMember(ref _linkedItemMember, this,
				() => Links.Select(link => link.SourceLinkedItem).Where(item => item != null),
				() => new List<IPublisher> { Links }, nameof(LinkedItem)).Collection;

		#endregion

		#region Roles

		public ILink EnsureRoleLinkedItem(ILinkable obj) => obj.EnsureRoleLinkDefEnd(this);

		public ILink GetRoleLinkedItem(ILinkable obj) => obj.GetRoleLinkDefEnd(this);

		public bool RemoveRoleLinkedItem(ILinkable obj) => obj.RemoveRoleLinkDefEnd(this);

		public ILinkDefinitionEndScope EnsureRoleScopes(ILinkScope obj) => LinksFactory.CreateLinkDefinitionEndScope(Data.EnsureRoleScopes(obj?.Data));

		public ILinkDefinitionEndScope GetRoleScopes(ILinkScope obj)
		{
			var data = Data.GetRoleScopes(obj?.Data);
			return data == null ? null : LinksFactory.CreateLinkDefinitionEndScope(data);
		}

		public bool RemoveRoleScopes(ILinkScope obj) => Data.RemoveRoleScopes(obj?.Data);

		#endregion

		#region Scopes

		public bool CanAddScope(ILinkScope linkScope) => linkScope != null && !Scopes.Contains(linkScope);

		public bool CanRemoveScope(ILinkScope linkScope) => linkScope != null && Scopes.Contains(linkScope);

		public bool AddScope(ILinkScope linkScope)
		{
			if (!CanAddScope(linkScope))
				return false;
			EnsureRoleScopes(linkScope);
			return true;
		}

		public bool RemoveScope(ILinkScope linkScope) => CanRemoveScope(linkScope) && RemoveRoleScopes(linkScope);

		public bool Contains(IConcept concept) => Scopes.Any(scope => scope.Contains(concept));

		/// <summary>
		/// The union of the end's scopes, intersected with the restricting condition when it holds
		/// any conditions.
		/// </summary>
		public IPropertyOwnerScope FinalScope
			=> (_finalScopeMember ??= MembersFactory.CreateCalculatedMember(this, DeriveFinalScope, nameof(FinalScope), SubscribeFinalScope)).Value;

		private IPropertyOwnerScope DeriveFinalScope()
		{
			IPropertyOwnerScope scope = new UnionPropertyOwnerScope(_registry, Scopes.Cast<IPropertyOwnerScope>());
			var restriction = ComplexConditionForScopesRestriction;
			if (restriction != null && restriction.Conditions.Count != 0)
				scope = scope.Intersect(restriction);
			return scope;
		}

		private IList<IPublisher> SubscribeFinalScope()
		{
			var publishers = new List<IPublisher> { Scopes };
			var restriction = ComplexConditionForScopesRestriction;
			if (restriction != null)
				publishers.Add(restriction.Conditions);
			return publishers;
		}

		public bool ScopeContains(IPropertyOwner thisEndPropertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
			=> FinalScope.Contains(thisEndPropertyOwner, scopeTemporaryCacheInformation);

		public void CheckMemberInScopes(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			if (!ScopeContains(propertyOwner, scopeTemporaryCacheInformation))
				throw new LinksException(StringResources.LinkMemberNotInScopesException);
		}

		#endregion

		#region Link instances

		public ILink GetLink(IElement element) => element.GetLink(this);

		/// <summary>
		/// The instance joining the other-end item's link with this end's item's link.
		/// </summary>
		public ILinkInstance GetLinkMember(ILinkable propertyValueOwner, ILinkable destinationPropertyValueOwner)
			=> propertyValueOwner.GetLinkInstance(destinationPropertyValueOwner, this);

		public ILinkInstance GetLinkMember(ILink link, ILink otherLink)
			=> link.LinkedInstances.FirstOrDefault(instance => Equals(instance.GetOtherLink(link), otherLink));

		public ILinkInstance GetFirstLinkMember(ILinkable otherEndLinkable)
		{
			var otherEnd = OtherEnd;
			return otherEnd == null ? null : otherEndLinkable.GetLink(otherEnd)?.LinkedInstances.FirstOrDefault();
		}

		public ILinkable GetFirstMember(ILinkable otherEndLinkable) => GetFirstLinkMember(otherEndLinkable)?.GetOtherLinkedItem(otherEndLinkable);

		/// <summary>
		/// Items at the other end linked with the given item of this end.
		/// </summary>
		public IList<ILinkable> GetSources(ILinkable thisEndElement)
			=> thisEndElement.GetLink(this)?.AllLinkedItems.ToList() ?? new List<ILinkable>();

		public bool CanCreateLinkInstance(ILinkable otherEndLinkable, ILinkable thisEndLinkable, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation, bool checkScopes = true)
		{
			if (otherEndLinkable == null || thisEndLinkable == null || OtherEnd == null)
				return false;
			if (checkScopes && (!ScopeContains(thisEndLinkable.LinkedElement, scopeTemporaryCacheInformation)
			                    || !OtherEnd.ScopeContains(otherEndLinkable.LinkedElement, scopeTemporaryCacheInformation)))
				return false;
			return !Equals(otherEndLinkable, thisEndLinkable);
		}

		public bool CanCreateLinkInstances(ILinkable otherEndElement, IEnumerable<ILinkable> fewThisEndElements, bool checkScopes = true)
		{
			var cache = new ScopeTemporaryCacheInformation();
			return fewThisEndElements.All(item => CanCreateLinkInstance(otherEndElement, item, cache, checkScopes));
		}

		/// <summary>
		/// Links the two items; an existing instance between them is returned as is.
		/// </summary>
		public ILinkInstance CreateLinkInstance(ILinkable otherEndLinkable, ILinkable thisEndLinkable, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation, bool checkScopes = true)
		{
			var otherEnd = OtherEnd;
			if (otherEndLinkable == null || thisEndLinkable == null || otherEnd == null)
				throw new ArgumentNullException();

			if (Equals(otherEndLinkable, thisEndLinkable))
				throw new LinksException(StringResources.LinkCannotObjectWithItself);

			var existing = GetLinkMember(otherEndLinkable, thisEndLinkable);
			if (existing != null)
				return existing;

			if (checkScopes)
			{
				CheckMemberInScopes(thisEndLinkable.LinkedElement, scopeTemporaryCacheInformation);
				otherEnd.CheckMemberInScopes(otherEndLinkable.LinkedElement, scopeTemporaryCacheInformation);
			}

			var thisLink = thisEndLinkable.EnsureRoleLinkDefEnd(this);
			var otherLink = otherEndLinkable.EnsureRoleLinkDefEnd(otherEnd);
			return IsSource ? thisLink.EnsureRoleDstLink(otherLink) : otherLink.EnsureRoleDstLink(thisLink);
		}

		public void CreateLinkInstances(ILinkable otherEndElement, IEnumerable<ILinkable> fewThisEndElements, bool checkScopes = true)
		{
			var cache = new ScopeTemporaryCacheInformation();
			foreach (var thisEndElement in fewThisEndElements)
				CreateLinkInstance(otherEndElement, thisEndElement, cache, checkScopes);
		}

		public void DeleteLinkInstance(ILinkable otherEndLinkableItem, ILinkable thisEndElement)
			=> GetLinkMember(otherEndLinkableItem, thisEndElement)?.Delete();

		public void DeleteLinkInstances(ILinkable otherEndLinkableItem, IEnumerable<ILinkable> thisEndLinkableItems)
		{
			foreach (var thisEndElement in thisEndLinkableItems.ToList())
				DeleteLinkInstance(otherEndLinkableItem, thisEndElement);
		}

		#endregion

		#region Linked properties

		/// <summary>
		/// The item of this end that gives the other-end owner its linked property values.
		/// </summary>
		public ILinkable GetLinkedPropertyElement(IPropertyOwner otherEndPropertyOwner, IContractPropertySource conceptPropertySource)
			=> otherEndPropertyOwner is ILinkable linkable ? GetFirstMember(linkable) : null;

		/// <summary>
		/// Makes the item the one linked with the owner; with an end of one item the previous link is
		/// removed first, and null only removes it.
		/// </summary>
		public void SetLinkedPropertyElement(ILinkable otherEndLinkable, ILinkable thisEndLinkableItem, IConceptPropertySource conceptPropertySource, bool checkLinkScopes)
		{
			var current = GetFirstMember(otherEndLinkable);
			if (Equals(current, thisEndLinkableItem))
				return;
			if (current != null && (!IsMultiple || thisEndLinkableItem == null))
				DeleteLinkInstance(otherEndLinkable, current);
			if (thisEndLinkableItem != null)
				CreateLinkInstance(otherEndLinkable, thisEndLinkableItem, new ScopeTemporaryCacheInformation(), checkLinkScopes);
		}

		/// <summary>
		/// Points the owner's linked properties of the concept that read through this end at the item
		/// of this end.
		/// </summary>
		public void AssignDefaultLinkedPropertyValuesInConcept(IPropertyOwner otherEndElement, IPropertyOwner thisEndElement, IContract otherConcept)
		{
			foreach (var contractPropertySource in otherConcept.GetLinkedContractPropertySources(Id))
				otherEndElement.StaticAssignLinked(contractPropertySource, thisEndElement);
		}

		public void AssignDefaultLinkedPropertyValuesInAllConcepts(IPropertyOwner otherEndElement, IPropertyOwner thisEndElement)
		{
			foreach (var contract in otherEndElement.AllContracts.ToList())
				AssignDefaultLinkedPropertyValuesInConcept(otherEndElement, thisEndElement, contract);
		}

		#endregion

		#region IPersistentPublisher

		IPersistentPublisherData IPersistentPublisher.Data => Data;

		public IModelCollection<IPersistentSubscriber> PersistentSubscribers
			=> MembersFactory.EnsureStoredCollectionMember(ref _persistentSubscribersMember, Data.PersistentSubscribers, this).Collection;

		public IModelCollection<IPersistentSubscription> PersistentSubscriptionData
			=> MembersFactory.EnsureStoredCollectionMember(ref _persistentSubscriptionDataMember, Data.PersistentSubscriptionData, this).Collection;

		public IPersistentSubscription EnsureRolePersistentSubscribers(IPersistentSubscriber obj)
			=> _registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentSubscription(Data.EnsureRolePersistentSubscribers(obj?.Data));

		public IPersistentSubscription GetRolePersistentSubscribers(IPersistentSubscriber obj)
			=> _registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentSubscription(Data.GetRolePersistentSubscribers(obj?.Data));

		public bool RemoveRolePersistentSubscribers(IPersistentSubscriber obj) => Data.RemoveRolePersistentSubscribers(obj?.Data);

		#endregion

		#region Codes, location, rights

		public IEnumerable<ICodeableApiObject> Siblings
			=> Definition?.LinkDefinitionEnds ?? Enumerable.Empty<ICodeableApiObject>();

		public void UpdateAbsoluteCode()
		{
			var definition = Definition;
			AbsoluteCode = definition == null ? Code : definition.AbsoluteCode + QualifierDelimiter + _codeableApiObjectBehavior.GetPrefixedCode(AbleToHaveCodeType.LinkDefinitionEnd);
		}

		/// <summary>
		/// A new end gets an empty condition that restricts its scopes.
		/// </summary>
		public void CompleteCreate()
		{
			if (Data.ComplexConditionForScopesRestriction == null)
				Data.ComplexConditionForScopesRestriction = _registry.SearchPackageRegistry.CreateComplexCondition(StorageType).Data;
		}

		public LocationableObjectInfo LocationableObjectInfo => new LinkDefinitionEndLocationableObjectInfo(this);

		public string GetDefaultLocation() => _locateableApiObjectBehavior.GetDefaultLocation();

		/// <summary>
		/// An end has the rights of the link definitions (the shared definitions security).
		/// </summary>
		public Right? CalculateRight()
		{
			if (_rightChangedEventProvider == null)
			{
				_rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
				_rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
			}
			return _registry.DefinitionsSecurity.Data.Right;
		}

		#endregion

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			switch (memberName)
			{
				case nameof(Data.Options):
					OnPropertyChanged(nameof(Options));
					OnPropertyChanged(nameof(Aggregate));
					break;
				case nameof(Data.InnerCode):
					OnPropertyChanged(nameof(InnerCode));
					OnPropertyChanged(nameof(Code));
					break;
				case nameof(Data.LinkDefinition):
					OnPropertyChanged(nameof(Definition));
					break;
				case nameof(Data.Name):
				case nameof(Data.Description):
				case nameof(Data.RefersAs):
				case nameof(Data.Multiplicity):
				case nameof(Data.AbsoluteCode):
					OnPropertyChanged(memberName);
					break;
			}
		}
	}
}
