/*
 * Wraps a stored link-definition record as a model object whose two ends, Source and Destination,
 * are the first and second entries of LinkDefinitionEnds. Name, Direction and Realizers are
 * calculated members: each pairs a derive callback with a subscribe callback that lists the
 * publishers whose changes should trigger a new derive. Direction also has a reverse callback that
 * writes the ends' Aggregate flags. Concept appointing is delegated to a behavior object created
 * in the constructor. Code is kept in a string attribute and is checked for validity and
 * uniqueness before it is assigned.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	public class LinkDefinition : CatalogedDefinition, ILinkDefinition
	{
		/// <summary>
		/// Created in the constructor with this instance; supplies code validation and the prefixed
		/// absolute code.
		/// </summary>
		private readonly ICodeableApiObjectBehavior _codeableApiObjectBehavior;
		private readonly IPropertiesModelRegistry _registry;

		/// <summary>
		/// Weak references passed by ref to the members factory, which fills or reuses them, so the
		/// wrapper can be collected and rebuilt later.
		/// </summary>
		private WeakReference<IStoredCollectionMember<ILinkDefinitionEnd>> _linkDefinitionEndsMember;
		private WeakReference<ICalculatedCollectionMember<IPropertyOwner>> _realizersMember;
		/// <summary>
		/// Created on the first CalculateRight call and reused afterwards, so the security data is
		/// subscribed only once.
		/// </summary>
		private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

		public LinkDefinition(ILinkDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, registry, subscriptionsManager)
		{
			_registry = registry;
			// Both behaviors receive this object before construction finishes, so they must not
			// rely on members that the constructor has not yet set.
			_codeableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveCodeBehavior(this);
			_conceptAppointerBehavior = _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptAppointerBehavior(this);
		}

		public static string LocationClassId
		{
			get { return "LinkDefinitionData"; }
		}

		public static IRunTimeClass LocationDataRunTimeClass
		{
			get { return LinkDefinitionData.RunTimeClass(); }
		}

		public ILinkDefinitionEnd Source
		{
			// ElementAt(0) throws when there are no ends; callers such as DeriveName check the
			// count first.
			get { return LinkDefinitionEnds.ElementAt(0); }
		}

		public ILinkDefinitionEnd Destination
		{
			// Needs at least two ends; with only one, ElementAt(1) throws.
			get { return LinkDefinitionEnds.ElementAt(1); }
		}

		private WeakReference<IStoredCollectionMember<IComparingConditionDefinition>> _comparingConditionDefinitionsMember;

		public IModelCollection<IComparingConditionDefinition> ComparingConditionDefinitions
		{
			get { return MembersFactory.EnsureStoredCollectionMember(ref _comparingConditionDefinitionsMember, Data.ComparingConditionDefinitions, this, "ComparingConditionDefinitions").Collection; }
		}

		/// <summary>
		/// Hides the base Data with the link-specific type; the cast holds because the constructor
		/// receives an ILinkDefinitionData.
		/// </summary>
		public new ILinkDefinitionData Data
		{
			get { return (ILinkDefinitionData)base.Data; }
		}

		public bool IsReverseOrder
		{
			get { return _conceptAppointerBehavior.IsReverseOrder; }
			set { _conceptAppointerBehavior.IsReverseOrder = value; }
		}

		#region IConceptAppointer Implementation

		private readonly IConceptAppointerBehavior _conceptAppointerBehavior;

		public IModelCollection<IAppointedConcept> AllAppointedConcepts => _conceptAppointerBehavior.AllAppointedConcepts;

		public IModelCollection<IAppointedConcept> AppointedConcepts => _conceptAppointerBehavior.AppointedConcepts;

		public IModelCollection<IAppointedConcept> CustomizedAppointedConcept => _conceptAppointerBehavior.CustomizedAppointedConcept;
		public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts => _conceptAppointerBehavior.EffectiveAppointedConcepts;

		public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData => _conceptAppointerBehavior.OverlappedAppointedConceptData;

		public IModelCollection<IConceptAppointer> SubAppointers
		{
			// Link definitions have no appointer hierarchy: sub-appointers are always empty and
			// SuperAppointer is null.
			get { return GetEmptyCollection<IConceptAppointer>(); }
		}

		public IModelCollection<IPropertyOwner> Realizers
		{
			get
			{
				// The result is cached in _realizersMember and recomputed through DeriveRealizers
				// whenever a publisher from SubscribeRealizers signals.
				return _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(
					ref _realizersMember, this, DeriveRealizers, SubscribeRealizers, "Realizers")
					.Collection;
			}
		}

		private IEnumerable<IPropertyOwner> DeriveRealizers()
		{
			// Flattens the linked instances of every link on the Source end, so an instance shared
			// by two links appears twice.
			return Source.Links.SelectMany(link => link.LinkedInstances);
		}

		/// <summary>
		/// Subscribes to the Source links collection so that adding or removing a link is noticed,
		/// and to each current link's LinkedInstances; the per-link entries cover only the links
		/// present when this runs.
		/// </summary>
		private IList<IPublisher> SubscribeRealizers()
		{
			var result = new List<IPublisher> { Source.Links };

			foreach (var link in Source.Links)
			{
				result.Add(link.LinkedInstances);
			}

			return result;
		}

		public IRunTimeClass RealizersRunTimeClass => LinkInstanceData.RunTimeClass();

		public IConceptAppointer SuperAppointer
		{
			get { return null; }
		}

		public IAppointedConcept AddConcept(IConcept concept)
		{
			// The single-argument overload always uses AutoAddToElements.
			return AddConcept(concept, AppointedConceptOptions.AutoAddToElements);
		}

		public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
		{
			return _conceptAppointerBehavior.AddConcept(concept, options);
		}

		public bool RemoveConcept(IConcept concept)
		{
			return _conceptAppointerBehavior.RemoveConcept(concept);
		}

		public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
		{
			return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);
		}


		public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
		{
			return _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept);
		}

		public void CustomizedAppointedConceptMove(int oldIndex, int index)
		{
			_conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index);
		}

		public IEnumerable<IConcept> GetAutoAppointedConcepts()
		{
			return _conceptAppointerBehavior.GetAutoAppointedConcepts();
		}

		public IAppointedConcept EnsureRoleConcept(IConcept obj)
		{
			return _conceptAppointerBehavior.EnsureRoleConcept(obj);
		}

		public IAppointedConcept GetRoleConcept(IConcept obj)
		{
			return _conceptAppointerBehavior.GetRoleConcept(obj);
		}

		public bool RemoveRoleConcept(IConcept obj)
		{
			return _conceptAppointerBehavior.RemoveRoleConcept(obj);
		}

		public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
		{
			return _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj);
		}

		public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj)
		{
			return _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj);
		}

		public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
		{
			return _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj);
		}

		public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
		{
			_conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort);
		}

		public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false)
		{
			_conceptAppointerBehavior.RemoveOverlapped(appointedConcept, remove);
		}

		public void MoveAppointedConcept(IAppointedConcept appointedConcept)
		{
			_conceptAppointerBehavior.MoveAppointedConcept(appointedConcept);
		}

		public IList<IConcept> GetPredefinedConcepts()
		{
			// Returns a new empty list on every call; a link definition has no predefined
			// concepts.
			return new List<IConcept>();
		}

		public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept)
		{
			return _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept);
		}

		public void AppointedConceptDataMove(int oldPosition, int newPosition)
		{
			_conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition);
		}

		public IAppointedConcept GetAppointedConcept(IConcept concept)
		{
			return _conceptAppointerBehavior.GetAppointedConcept(concept);
		}

		/// <summary>
		/// Change notifications are deliberately empty here because there are no sub-appointers to
		/// pass them to.
		/// </summary>
		public void OnAppointedConceptChangedRecursive() { }

		public void OnAppointedConceptChanged() { }

		public void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept) { }

		#endregion IConceptAppointer Implementation

		#region Direction

		private ICalculatedMember<LinkDefDirection> _directionMember;

		private ICalculatedMember<LinkDefDirection> DirectionMember
		{
			get
			{
				// Created lazily on first access and then kept; the reverse callback lets a
				// Direction assignment rewrite the ends' Aggregate flags.
				return _directionMember ?? (_directionMember = MembersFactory.CreateCalculatedMember(this, DeriveDirection, "Direction", SubscribeDirection, ReverseDeriveDirection));
			}
		}

		public LinkDefDirection Direction
		{
			get { return DirectionMember.Value; }
			set { DirectionMember.Value = value; }
		}

		#region SignalizesAboutChange implementation

		private ICalculatedMember<string> _nameMember;

		public override string Name
		{
			get { return NameMember.Value; }
			// Name is purely derived, so an assigned value is discarded.
			set { }
		}

		private ICalculatedMember<string> NameMember
		{
			get
			{
				return _nameMember ?? (_nameMember = MembersFactory.CreateCalculatedMember(this, DeriveName, "Name", SubscribeName));
			}
		}

		/// <summary>
		/// Builds "source-name refers-as sign destination-name". For example, Order, contains, with
		/// Aggregate in Source.Options, and Item give "Order contains → Item". The forward check
		/// comes first, so when both ends aggregate the sign is still "→".
		/// </summary>
		private string DeriveName()
		{
			// A definition still being set up can have fewer than two ends; an empty name avoids
			// the ElementAt failure.
			if (LinkDefinitionEnds.Count < 2)
			{
				return string.Empty;
			}

			var aggregateForward = (Source.Options & LinkDefinitionEndOptions.Aggregate) != 0;
			var aggregateBackward = (Destination.Options & LinkDefinitionEndOptions.Aggregate) != 0;
			var sign = aggregateForward
					? "→"
					: aggregateBackward
					? "←"
					: "↔";

			return $"{Source.Name} {Source.RefersAs} {sign} {Destination.Name}";
		}

		private IList<IPublisher> SubscribeName()
		{
			// The ends collection is always subscribed, so a count change to two or more triggers
			// a new derive that then adds the per-end proxies below.
			var subscribeList = new List<IPublisher> {LinkDefinitionEnds};
			if (LinkDefinitionEnds.Count < 2)
			{
				return subscribeList;
			}

			subscribeList.Add(new MemberProxy(Source, "Options"));
			subscribeList.Add(new MemberProxy(Destination, "Options"));

			subscribeList.Add(new MemberProxy(Source, "Name"));
			subscribeList.Add(new MemberProxy(Destination, "Name"));

			// Only Source.RefersAs appears in the name, so the destination's RefersAs is not
			// watched.
			subscribeList.Add(new MemberProxy(Source, "RefersAs"));

			return subscribeList;
		}

		#endregion SignalizesAboutChange implementation

		#endregion Direction

		public bool UseForFiltering
		{
			get { return Data.UseForFiltering; }
			set { Data.UseForFiltering = value; }
		}

		public IModelCollection<IConcept> Concepts
		{
			get { return _conceptAppointerBehavior.Concepts; }
		}

		/// <summary>
		/// Built from the statistic extension on each access; nothing is cached.
		/// </summary>
		public IReadOnlyList<IStatisticItem> Statistic => this.GetStatistic(StatisticOptions.Objects | StatisticOptions.Objects, LinkDefinitionDeleteStatisticOptions.All, _registry.CommonModelRegistry.ObjectIdGenerator, _registry.CommonModelRegistry).Items;

		public CompatibilityDirection CompatibilityDirection
		{
			get { return Data.CompatibilityDirection; }
			set { Data.CompatibilityDirection = value; }
		}

		public IModelCollection<ILinkDefinitionEnd> LinkDefinitionEnds
		{
			get { return CollectionWrappersFactory.EnsureStoredCollectionMember(ref _linkDefinitionEndsMember, Data.LinkDefinitionEnds, this, "LinkDefinitionEnds").Collection; }
		}

		public void CompleteCreate()
		{
			// A fresh GUID string gives a new definition a code that will not realistically
			// collide with existing ones.
			Code = Guid.NewGuid().ToString();
		}

		public override IEnumerable<ICodeableApiObject> Siblings
		{
			// Codes are compared for uniqueness against every link definition in the links
			// package.
			get { return _registry.LinksPackageRegistry.AllLinkDefinitions; }
		}

		public new ILinkDefGroup OwnerGroup
		{
			get { return (ILinkDefGroup)base.OwnerGroup; }
			set { base.OwnerGroup = value;}
		}

		public IBaseGroup OwnerBaseGroup
		{
			get { return OwnerGroup; }
			// Casting means a group that is not an ILinkDefinition group throws
			// InvalidCastException; null passes through.
			set { OwnerGroup = (ILinkDefGroup)value; }
		}

		public void MoveTo(ILinkDefGroup defGroup)
		{
			OwnerGroup = defGroup;
		}

		public bool CanMoveTo(ILinkDefGroup defGroup)
		{
			// Only moving to the current group is refused; the static Equals treats two nulls as
			// equal.
			return !Equals(OwnerGroup, defGroup);
		}

		public void UpdateAbsoluteCode()
		{
			AbsoluteCode = _codeableApiObjectBehavior.GetPrefixedCode(AbleToHaveCodeType.LinkDefinition);
		}

		public ILinkDefinitionEnd CreateLinkDefinitionEnd(Guid id, string name, LinkDefinitionEndMultiplicity? multiplicity = null, string code = null)
		{
			return _registry.LinksPackageRegistry.CreateLinkDefinitionEnd(id, this, name, multiplicity, code);
		}

		public IComparingConditionDefinition CreateComparingConditionDefinition(string name, string code, bool isMandatory)
		{
			// Permanent objects are read-only here, so creation is refused before anything is
			// made.
			if (StorageType == CoreObjectStorageType.Permanent)
			{
				throw new ChangePermanentObjectException();
			}

			var comparisonConditionDefinition = _registry.SearchPackageRegistry.CreateComparingConditionDefinition(this, name, code, isMandatory);
			var sourceCompatibilityConditions = Source.CompatibilityConditions;
			var destinationCompatibilityConditions = Destination.CompatibilityConditions;
			// Union drops duplicates, so a condition shared by both ends is processed only once.
			// Each condition is then given the chance to add the comparing condition that was just
			// created. This needs two ends to exist.
			foreach (var compatibilityCondition in sourceCompatibilityConditions.Union(destinationCompatibilityConditions))
			{
				compatibilityCondition.EnsureAbsentComparingConditions();
			}

			return comparisonConditionDefinition;
		}

		public Welletec.Polynom.Engine.Concurrency.Package.Right? CalculateRight()
		{
			if (_rightChangedEventProvider == null)
			{
				_rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
				_rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
			}
			// The right comes from the shared definitions security data, so every link definition
			// reports the same value.
			return _registry.DefinitionsSecurity.Data.Right;
		}

		#region Code

		protected override string DeriveCode()
		{
			var attribute = StringAttributeOwnerBehavior.GetAssignedStringAttribute("LinkDefinition.Code");

			// Null when no "LinkDefinition.Code" attribute is assigned.
			return attribute?.Value;
		}

		private LinkDefDirection DeriveDirection()
		{
			// Exactly two ends are needed; with any other count the direction is None.
			if (LinkDefinitionEnds.Count != 2)
			{
				return LinkDefDirection.None;
			}

			// The checks run in order, so if both ends aggregate the result is Forward; if neither
			// does, it is Equal.
			if (LinkDefinitionEnds.ElementAt(0).Aggregate)
			{
				return LinkDefDirection.Forward;
			}

			if (LinkDefinitionEnds.ElementAt(1).Aggregate)
			{
				return LinkDefDirection.Backward;
			}

			return LinkDefDirection.Equal;
		}

		protected override bool ReverseDeriveCode(string value)
		{
			// Format and uniqueness are both checked before the attribute is written, so a
			// rejected value leaves the old code unchanged.
			_codeableApiObjectBehavior.CheckCodeValid(value);
			StringAttributeOwnerBehavior.CheckAssignedStringAttributeUnique(_registry.CommonModelRegistry, "LinkDefinition.Code", value);

			var result = StringAttributeOwnerBehavior.AssignStringAttribute(_registry.CommonModelRegistry, "LinkDefinition.Code", value);

			// Absolute codes are refreshed after the assignment, first for this definition and
			// then for each end, so they are built from the new code.
			UpdateAbsoluteCode();
			foreach (var linkDefinitionEnd in LinkDefinitionEnds)
			{
				linkDefinitionEnd.UpdateAbsoluteCode();
			}

			return result;
		}

		private bool ReverseDeriveDirection(LinkDefDirection value)
		{
			// Without exactly two ends the value is ignored and nothing changes.
			if (LinkDefinitionEnds.Count != 2)
			{
				return false;
			}

			// Forward and Backward set Aggregate on one end and clear it on the other. Equal
			// clears both.
			switch (value)
			{
				// None describes a definition that lacks two ends; it cannot be applied, so
				// nothing is written.
				case LinkDefDirection.None:
					return false;
				case LinkDefDirection.Equal:
					foreach (var linkDefinitionEnd in LinkDefinitionEnds)
					{
						linkDefinitionEnd.Aggregate = false;
					}

					break;
				case LinkDefDirection.Forward:
					LinkDefinitionEnds.ElementAt(0).Aggregate = true;
					LinkDefinitionEnds.ElementAt(1).Aggregate = false;
					break;
				case LinkDefDirection.Backward:
					LinkDefinitionEnds.ElementAt(0).Aggregate = false;
					LinkDefinitionEnds.ElementAt(1).Aggregate = true;
					break;
				default:
					// Any value outside the four enum members is rejected.
					throw new ArgumentOutOfRangeException("value", value, null);
			}

			return false;
		}

		private IList<IPublisher> SubscribeDirection()
		{
			var result = new List<IPublisher> { LinkDefinitionEnds };
			// Direction depends on the ends' Aggregate flags and on the number of ends, so the
			// ends collection itself is subscribed as well.
			result.AddRange(LinkDefinitionEnds.Select(linkDefinitionEnd => new MemberProxy(linkDefinitionEnd, "Aggregate")));

			return result;
		}


		#endregion Code
		/// <summary>
		/// Gives the concept-appointer interface the same underlying data object as the typed Data
		/// property.
		/// </summary>
		IConceptAppointerData IConceptAppointer.Data => Data;

		public override void SignAllDerived()
		{
			base.SignAllDerived();
			// Runs after the base signing, which lazily creates the Direction member if needed and
			// subscribes it so it tracks the ends' Aggregate flags.
			DirectionMember.SubscribeValue();
		}

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			// A change to the stored UseForFiltering value is re-raised as a property change for
			// the wrapper property of the same name.
			if (memberName == nameof(UseForFiltering))
			{
				OnPropertyChanged(nameof(UseForFiltering));
			}
		}
	}
}
