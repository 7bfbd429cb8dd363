/*
 * Wraps a concept's data object and keeps a tree of concepts in which each concept stores both its
 * direct children and transitive lists of all its descendants and all its ancestors. Assigning
 * SuperConcept is the central flow. It checks for cycles and code clashes, detaches the concept
 * from its old parent, attaches it to the new one, and then reorders ancestors, recomputes
 * absolute codes, moves code attributes, updates root registration and rebuilds lookup
 * dictionaries. Concept property sources are indexed in four dictionaries, which are rebuilt
 * whenever the calculated ConceptPropertySources member derives. When used as a scope, the concept
 * decides which property owners belong to it through staged matching that records each answer in a
 * ScopeTemporaryCacheInformation. Contract, code and link-scope work is handed to behaviour
 * objects created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
    /// <summary>
    /// A concept object that is at once a node in the concept hierarchy, a contract owning property
    /// sources, and a property owner scope. Identity checks on related concepts use
    /// ReferenceEquals, and hierarchy membership uses the stored transitive lists.
    /// </summary>
    public class Concept : Definition, IConcept, IContractInner
    {
        /// <summary>
        /// Builds the absolute code by joining the parent's absolute code with this concept's
        /// prefixed code; used only inside UpdateAbsoluteCode.
        /// </summary>
        private readonly IAbsoluteCodeableApiObjectBehavior _absoluteCodeableApiObjectBehavior;
        /// <summary>
        /// Validates codes and prefixes them with the concept code type; it is created bound to
        /// this concept.
        /// </summary>
        private readonly ICodeableApiObjectBehavior _codeableApiObjectBehavior;
        /// <summary>
        /// Receives every scope operation that is not done here: link definition ends, set
        /// operations, enumeration and single-owner Contains.
        /// </summary>
        private readonly ILinkScopeBehavior _linkScopeBehavior;
        /// <summary>
        /// Indexes linked concept property sources by the Id of their link definition end. It is
        /// cleared and refilled only in DeriveConceptPropertySources.
        /// </summary>
        private readonly Dictionary<Guid, List<IConceptPropertySource>> _cpsByLinkDefEnd = new Dictionary<Guid, List<IConceptPropertySource>>();
        /// <summary>
        /// Maps a property definition identifier to its concept property sources.
        /// DeriveConceptPropertySources fills it, and
        /// GetConceptPropertySources(CoreObjectIdentifier) also adds entries on a miss, including
        /// empty lists.
        /// </summary>
        private readonly Dictionary<CoreObjectIdentifier, IList<IConceptPropertySource>> _cpsByPropDef = new Dictionary<CoreObjectIdentifier, IList<IConceptPropertySource>>();
        /// <summary>
        /// Maps a property definition code to the first concept property source found with that
        /// code, in stored order; later sources with the same code are not indexed.
        /// </summary>
        private readonly Dictionary<string, IConceptPropertySource> _cpsByPropDefCode = new Dictionary<string, IConceptPropertySource>();
        /// <summary>
        /// Maps a property source identifier to this concept's concept property source.
        /// GetInheritedFromConceptPropertySource can also add an entry on a miss, and that entry
        /// may hold null.
        /// </summary>
        private readonly Dictionary<CoreObjectIdentifier, IConceptPropertySource> _cpsByPropSrc = new Dictionary<CoreObjectIdentifier, IConceptPropertySource>();
        /// <summary>
        /// Returned by GetLinkedContractPropertySources when no concept property source is indexed
        /// for the requested link definition end.
        /// </summary>
        private readonly IList<IContractPropertySource> _emptyConceptPropertySources = new List<IContractPropertySource>();
        /// <summary>
        /// Like the other WeakReference member fields, this is passed by ref to an Ensure* factory
        /// call in the matching property, which supplies the member used to build the collection.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IConcept>> _allSubConceptsMember;
        private WeakReference<IStoredCollectionMember<IConcept>> _allSuperConceptsMember;
        private WeakReference<IStoredCollectionMember<IAppointedConcept>> _appointedConceptDataMember;
        private WeakReference<IStoredCollectionMember<IConceptClonedImpl>> _clonedConceptImplsMember;
        private WeakReference<ICalculatedCollectionMember<IConceptAppointer>> _appointersMember;
        private WeakReference<IStoredCollectionMember<IConceptAppointer>> _conceptAppointingMember;
        private WeakReference<IStoredCollectionMember<IStructureConceptSecurity>> _conceptSecurityDataMember;
        private WeakReference<ICalculatedCollectionMember<IConceptPropertySource>> _conceptPropertySourcesCalculator;
        private WeakReference<ICalculatedCollectionMember<IPropertySource>> _allPropertySourcesMember;
        private WeakReference<IStoredCollectionMember<IStructureSecurityStorable>> _structureSecurityMember;
        /// <summary>
        /// Caches IsSubFor answers keyed by the other concept's ObjectId. The dictionary is created
        /// on first use and emptied by ClearSubForAndSuperForCaches.
        /// </summary>
        private IDictionary<int, bool> _isSubForCache;
        /// <summary>
        /// Caches IsSuperFor answers keyed by the other concept's ObjectId, under the same lifetime
        /// rules as the IsSubFor cache.
        /// </summary>
        private IDictionary<int, bool> _isSuperForCache;
        /// <summary>
        /// Created by the first CalculateRight call and then reused, so the subscription to
        /// definitions security is made only once per concept.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
        private WeakReference<IStoredCollectionMember<IConcept>> _subConceptsMember;
        private readonly IContractBehavior _contractBehavior;
        /// <summary>
        /// Created lazily by IsHiddenMember; SignAllDerived forces its creation and subscription.
        /// </summary>
        private ICalculatedMember<bool> _isHiddenMember;

        /// <summary>
        /// Builds the four behaviours from the registry factories. The code, link-scope and
        /// contract behaviours receive this concept, so they must only be used after construction
        /// has finished.
        /// </summary>
        public Concept(IConceptData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _codeableApiObjectBehavior = Registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveCodeBehavior(this);
            _absoluteCodeableApiObjectBehavior = Registry.CommonModelRegistry.ModelObjectsFactory.CreateAbleToHaveAbsoluteCodeBehavior();
            _linkScopeBehavior = Registry.ScopesPackageRegistry.ModelObjectsFactory.CreateLinkScopeBehavior(this);
            _contractBehavior = Registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractBehavior(this);
        }

        #region Overriden methods of Main layer class

        /// <summary>
        /// Name is stored directly on the data object, with no calculated member in between.
        /// </summary>
        public override string Name
        {
            get => Data.Name;
            set
            {
                // The name is read back through Data before and after the write and compared, so
                // assigning the current name raises no persistent event.
                var oldName = Name;
                Data.Name = value;
                var newName = Name;
                if (oldName != newName)
                {
                    PublisherBehavior.RaisePersistentEvent(new PersistentPropertyChangedEventArgs(nameof(Name)));
                }
            }
        }

        #endregion

        /// <summary>
        ///     Вычислимый элемент для Data. Не сериализовать.
        /// </summary>
        public static string LocationClassId => nameof(ConceptData);

        /// <summary>
        ///     Вычислимое свойство для Data. Не сериализовать.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass => ConceptData.RunTimeClass();

        public IConceptData Data => (IConceptData)base.Data;

        /// <summary>
        /// Passes straight through to the data; ProcessMemberChangedEvent turns data changes of
        /// this member into PropertyChanged notifications.
        /// </summary>
        public int AbsCodeHash
        {
            get => Data.AbsCodeHash;
            set => Data.AbsCodeHash = value;
        }

        /// <summary>
        /// A calculated member derived from the Hidden flag of Options, subscribed to Options
        /// changes, and written back through ReverseDeriveIsHidden. Example: with Options holding
        /// Hidden, IsHidden reads true; setting it to false calls SetOption, which clears only that
        /// bit.
        /// </summary>
        private ICalculatedMember<bool> IsHiddenMember => _isHiddenMember
            ?? (_isHiddenMember = MembersFactory.CreateCalculatedMember(this, DeriveIsHidden, nameof(IsHidden), SubscribeIsHidden, ReverseDeriveIsHidden));

        public bool IsHidden
        {
            get => IsHiddenMember.Value;
            set => IsHiddenMember.Value = value;
        }

        /// <summary>
        /// Every write re-checks root registration, because whether a parentless concept is a root
        /// depends on the Hidden flag.
        /// </summary>
        public ConceptOptions Options
        {
            get => Data.Options;
            set
            {
                Data.Options = value;
                UpdateConceptsInConceptsManager();
            }
        }

        /// <summary>
        /// The member derives through DeriveConceptPropertySources, which also rebuilds the four
        /// lookup dictionaries, so any read that makes it derive refreshes those indexes as a side
        /// effect.
        /// </summary>
        public IModelCollection<IConceptPropertySource> ConceptPropertySources =>
            Registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _conceptPropertySourcesCalculator, this, DeriveConceptPropertySources, SubscribeConceptPropertySources).Collection;

        /// <summary>
        /// Yields the property sources of the whole ancestor chain first, starting at the root,
        /// followed by this concept's own.
        /// </summary>
        public IModelCollection<IPropertySource> AllPropertySources =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _allPropertySourcesMember, this, DeriveAllPropertySources, SubscribeAllPropertySources).Collection;

        /// <summary>
        /// The stored transitive list of descendants. It is kept current only through
        /// IncludeSubConcept and ExcludeSubConcept, which run while the parent is reassigned.
        /// </summary>
        public IModelCollection<IConcept> AllSubConcepts =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _allSubConceptsMember, Data.AllSubConcepts, this).Collection;

        /// <summary>
        /// Each role method passes obj?.Data, so a null argument reaches the data layer as null and
        /// is not rejected here.
        /// </summary>
        public IConceptToConcept EnsureRoleAllSubConcepts(IConcept obj) => Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptToConcept(Data.EnsureRoleAllSubConcepts(obj?.Data));

        public IConceptToConcept GetRoleAllSubConcepts(IConcept obj) => Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptToConcept(Data.GetRoleAllSubConcepts(obj?.Data));

        public bool RemoveRoleAllSubConcepts(IConcept obj) => Data.RemoveRoleAllSubConcepts(obj?.Data);

        /// <summary>
        /// The stored transitive list of ancestors. OrderAllSuperConcepts puts it in order from the
        /// parent upward after each parent change.
        /// </summary>
        public IModelCollection<IConcept> AllSuperConcepts =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _allSuperConceptsMember, Data.AllSuperConcepts, this).Collection;

        public IConceptToConcept EnsureRoleAllSuperConcepts(IConcept obj) => Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptToConcept(Data.EnsureRoleAllSuperConcepts(obj?.Data));

        public IConceptToConcept GetRoleAllSuperConcepts(IConcept obj) => Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptToConcept(Data.GetRoleAllSuperConcepts(obj?.Data));

        public bool RemoveRoleAllSuperConcepts(IConcept obj) => Data.RemoveRoleAllSuperConcepts(obj?.Data);

        public IModelCollection<IAppointedConcept> AppointedConceptData =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _appointedConceptDataMember, Data.AppointedConceptData, this).Collection;

        public IModelCollection<IConceptClonedImpl> ClonedConceptImpls =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _clonedConceptImplsMember, Data.ClonedConceptImpls, this).Collection;

        public IModelCollection<IConceptAppointer> ConceptAppointing =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _conceptAppointingMember, Data.ConceptAppointing, this).Collection;

        public IAppointedConcept EnsureRoleConceptAppointing(IConceptAppointer obj) => Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateAppointedConcept(Data.EnsureRoleConceptAppointing(obj?.Data));

        public IAppointedConcept GetRoleConceptAppointing(IConceptAppointer obj) => Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateAppointedConcept(Data.GetRoleConceptAppointing(obj?.Data));

        public bool RemoveRoleConceptAppointing(IConceptAppointer obj) => Data.RemoveRoleConceptAppointing(obj?.Data);

        /// <summary>
        /// Recomputed from ConceptAppointing, which is its only subscription source, and sorted by
        /// Name.
        /// </summary>
        public IModelCollection<IConceptAppointer> Appointers =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _appointersMember, this, DeriveAppointers, SubscribeAppointers).Collection;

        public IModelCollection<IContractRealization> ContractRealization => _contractBehavior.ContractRealization;

        public IConceptManager ConceptManager => Registry.ConceptsPackageRegistry.ConceptManager;

        /// <summary>
        /// The raw stored collection from the contract behaviour. It can include dead entries,
        /// unlike ConceptPropertySources, which keeps only live ones.
        /// </summary>
        public IModelCollection<IContractPropertySource> StoredContractPropertySources => _contractBehavior.ContractPropertySources;

        public IModelCollection<IStructureConceptSecurity> ConceptSecurityData =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _conceptSecurityDataMember, Data.StructureConceptSecurityData, this).Collection;

        public IModelCollection<IPropertyOwner> ContractRealizer => _contractBehavior.ContractRealizer;

        public IContractRealization EnsureRoleContractRealizer(IPropertyOwner obj) => _contractBehavior.EnsureRoleContractRealizer(obj);

        public IContractRealization GetRoleContractRealizer(IPropertyOwner obj) => _contractBehavior.GetRoleContractRealizer(obj);

        public bool RemoveRoleContractRealizer(IPropertyOwner obj) => _contractBehavior.RemoveRoleContractRealizer(obj);

        /// <summary>
        /// Reuses the stored entry whose PropertySource equals obj; when there is none, or the
        /// match is not a concept property source, the registry creates a new one for this concept
        /// and obj.
        /// </summary>
        public IConceptPropertySource EnsureRoleConceptPropertySource(IPropertySource obj) =>
            StoredContractPropertySources
                .FirstOrDefault(source => Equals(source.PropertySource, obj)) as IConceptPropertySource
                ?? Registry.ConceptsPackageRegistry.CreateConceptPropertySource(this, obj);

        /// <inheritdoc cref="EnsureRoleConceptPropertySource"/>
        IContractPropertySource IContract.EnsureRoleContractPropertySource(IPropertySource obj) => EnsureRoleConceptPropertySource(obj);

        /// <inheritdoc cref="GetRoleConceptPropertySource"/>
        IContractPropertySource IContract.GetRoleContractPropertySource(IPropertySource obj) => GetRoleConceptPropertySource(obj);

        /// <summary>
        /// Same search as EnsureRoleConceptPropertySource without creating anything; returns null
        /// when nothing matches.
        /// </summary>
        public IConceptPropertySource GetRoleConceptPropertySource(IPropertySource obj) =>
            StoredContractPropertySources.FirstOrDefault(source => Equals(source.PropertySource, obj)) as IConceptPropertySource;

        public bool RemoveRoleContractPropertySource(IPropertySource obj) => _contractBehavior.RemoveContractPropertySource(obj);

        public IModelCollection<ILinkDefinitionEnd> LinkDefinitionEnds => _linkScopeBehavior.LinkDefinitionEnds;

        public ILinkDefinitionEndScope EnsureRoleLinkDefinitionEnds(ILinkDefinitionEnd obj) => _linkScopeBehavior.EnsureRoleLinkDefinitionEnds(obj);

        public ILinkDefinitionEndScope GetRoleLinkDefinitionEnds(ILinkDefinitionEnd obj) => _linkScopeBehavior.GetRoleLinkDefinitionEnds(obj);

        public bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEnd obj) => _linkScopeBehavior.RemoveRoleLinkDefinitionEnds(obj);

        public IModelCollection<ILinkDefinitionEndScope> LinkDefinitionEndScopeData => _linkScopeBehavior.LinkDefinitionEndScopeData;

        public IModelCollection<IPropertySource> PropertySources => _contractBehavior.PropertySources;

        /// <summary>
        /// Both scope interfaces expose the same concept data object.
        /// </summary>
        IOwnerScopeData IOwnerScope.Data => Data;
        IScopeData ILinkScope.Data => Data;

        public IModelCollection<IStructureSecurityStorable> StructureSecurity =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _structureSecurityMember, Data.StructureSecurity, this).Collection;

        public IStructureConceptSecurity EnsureRoleStructureSecurity(IStructureSecurityStorable obj) => Registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.EnsureRoleStructureSecurity(obj?.Data));

        public IStructureConceptSecurity GetRoleStructureSecurity(IStructureSecurityStorable obj) => Registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateConceptSecurity(Data.GetRoleStructureSecurity(obj?.Data));

        public bool RemoveRoleStructureSecurity(IStructureSecurityStorable obj) => Data.RemoveRoleStructureSecurity(obj?.Data);

        public IModelCollection<IConcept> SubConcepts =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _subConceptsMember, Data.SubConcepts, this).Collection;

        /// <summary>
        /// Statistics are gathered for objects only, using the shared object id generator and
        /// common registry.
        /// </summary>
        public IReadOnlyList<IStatisticItem> Statistic => this.GetStatistic(StatisticOptions.Objects, ObjectIdGenerator, Registry.CommonModelRegistry).Items;

        private IObjectIdGenerator ObjectIdGenerator => Registry.CommonModelRegistry.ObjectIdGenerator;

        /// <summary>
        /// The getter builds a wrapper for the data's SuperConcept through the factory on each
        /// read; a null data parent gives whatever the factory returns for null.
        /// </summary>
        public IConcept SuperConcept
        {
            get => Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConcept(Data.SuperConcept);
            set
            {
                // The setter works in three steps: BeforeSetValueSuperConcept validates and moves
                // hierarchy membership, then the data field is written, then AfterSetSuperConcept
                // runs if the two wrapper reads differ by reference.
                var oldValue = SuperConcept;
                Data.SuperConcept = BeforeSetValueSuperConcept(oldValue, value)?.Data;
                var newValue = SuperConcept;
                if (!ReferenceEquals(oldValue, newValue))
                {
                    AfterSetSuperConcept(oldValue);
                }
            }
        }

        /// <summary>
        /// The order matters. Ancestors are sorted first, then absolute codes are rebuilt through
        /// the new parent chain and code attributes are moved to the new parent's attribute. Root
        /// registration is then re-evaluated, and the dictionaries of this concept and every
        /// descendant are refreshed.
        /// </summary>
        private void AfterSetSuperConcept(IConcept oldValue)
        {
            OrderAllSuperConcepts();
            UpdateAbsoluteCode();
            UpdateAttributesOnSuperConceptChanged();
            UpdateConceptsInConceptsManager();
            UpdateSelfAndSubConcepts();
            // Registry-wide IsSub/IsSuper caches are cleared unless the concept is still being
            // created and had no previous parent, so a first parent assignment during creation
            // skips that clearing.
            if (!Data.IsCreating || oldValue is not null)
            {
                Registry.ConceptsPackageRegistry.ClearIsSubConceptAndIsSuperConceptCaches();
            }
        }

        /// <summary>
        /// The code is set to a new GUID string through the Code setter, which validates it and
        /// updates the absolute code. The attach steps and after-steps then run for the current
        /// parent, with null as the old value.
        /// </summary>
        public void CompleteCreate()
        {
            Code = Guid.NewGuid().ToString();
            InitSuperConcept(SuperConcept);
            AfterSetSuperConcept(null);
        }

        /// <summary>
        /// Every contract realizer is derealized and every direct child is re-parented to this
        /// concept's parent, or made parentless when there is none. Both loops iterate ToList
        /// snapshots because each call changes the collection being walked.
        /// </summary>
        public void PrepareDelete()
        {
            foreach (var contractRealizer in ContractRealizer.ToList())
            {
                contractRealizer.DerealizeContract(this);
            }

            foreach (var subConcept in SubConcepts.ToList())
            {
                subConcept.SuperConcept = SuperConcept;
            }
        }

        /// <summary>
        /// True for this concept itself as well as for any descendant at any depth.
        /// </summary>
        public bool Contains(IConcept concept) => SelfAndAllSubConcepts.Contains(concept);

        /// <summary>
        /// Builds a new set on each read from this concept plus the lazily loaded all-sub-concepts
        /// role, so callers can change the returned set without affecting the hierarchy.
        /// </summary>
        public ISet<IConcept> SelfAndAllSubConcepts
        {
            get
            {
                var objects = new HashSet<IConcept> {this};
                foreach (var obj in Registry.GetLazyObjects<IConcept>(this, ConceptData.RoleAllSubConcepts))
                {
                    objects.Add(obj);
                }

                return objects;
            }
        }

        /// <summary>
        /// Mirror of SelfAndAllSubConcepts for the ancestor role; the set always contains this
        /// concept.
        /// </summary>
        public ISet<IConcept> SelfAndAllSuperConcepts
        {
            get
            {
                var objects = new HashSet<IConcept> {this};
                foreach (var obj in Registry.GetLazyObjects<IConcept>(this, ConceptData.RoleAllSuperConcepts))
                {
                    objects.Add(obj);
                }

                return objects;
            }
        }

        public bool DeletePropertySource(IPropertySource propertySource) => _contractBehavior.DeletePropertySource(propertySource);

        /// <summary>
        /// Removing a property source changes what concept security entries cover, so each of them
        /// is notified.
        /// </summary>
        public void OnPropertySourceDeleting() => UpdateConceptSecuritiesRights();

        private IDictionary<int, bool> IsSubForCache => _isSubForCache ?? (_isSubForCache = new Dictionary<int, bool>());

        /// <summary>
        /// Returns false for null and true for the concept itself. Otherwise it loads all ancestors
        /// through the registry and caches the answer under the other concept's ObjectId. Example:
        /// with P as parent of C, C.IsSubFor(P) returns true, and later calls for P are answered
        /// from the cache until it is cleared.
        /// </summary>
        public bool IsSubFor(IConcept other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var otherObjectId = other.ObjectId;
            if (!IsSubForCache.TryGetValue(otherObjectId, out var value))
            {
                // The prefetch makes sure the stored ancestor list is loaded before Contains is
                // checked against it.
                Registry.ConceptsPackageRegistry.FetchAllSuperConcepts(this);
                value = AllSuperConcepts.Contains(other);
                IsSubForCache[otherObjectId] = value;
            }

            return value;
        }

        private IDictionary<int, bool> IsSuperForCache => _isSuperForCache ?? (_isSuperForCache = new Dictionary<int, bool>());

        /// <summary>
        /// Mirror of IsSubFor over the descendant list: true when other is this concept or one of
        /// its descendants. The answer is cached per ObjectId in the separate IsSuperFor cache.
        /// </summary>
        public bool IsSuperFor(IConcept other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var otherObjectId = other.ObjectId;
            if (!IsSuperForCache.TryGetValue(otherObjectId, out var value))
            {
                Registry.ConceptsPackageRegistry.FetchAllSubConcepts(this);
                value = AllSubConcepts.Contains(other);
                IsSuperForCache[otherObjectId] = value;
            }

            return value;
        }

        /// <inheritdoc />
        public bool IsOrdered => false;

        /// <inheritdoc />
        public bool HasExtraData => false;

        /// <inheritdoc />
        public bool FastContains => true;

        /// <summary>
        /// Compares by reference with the registry's own concept, which several scope methods treat
        /// specially.
        /// </summary>
        public bool IsOwnConcept() => ReferenceEquals(this, Registry.ConceptsPackageRegistry.OwnConcept);

        public int CustomizedPropertySourceIndexOf(IContractPropertySource contractPropertySource) => _contractBehavior.CustomizedPropertySourceIndexOf(contractPropertySource);

        public IContractPropertySource CustomizedPropertySourceMove(int oldPosition, int newPosition) => _contractBehavior.CustomizedPropertySourceMove(oldPosition, newPosition);

        /// <summary>
        /// The per-request cache is checked first. For the own concept, the result is the number of
        /// direct property values whose DirectOwner is TPropertyOwner, and it is not stored in that
        /// cache. For any other concept, the registry counts contract realizations over the concept
        /// and its descendants, and the count is cached under this identifier.
        /// </summary>
        public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where TPropertyOwner : IPropertyOwner
        {
            var objectIdentifier = Identifier;
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(objectIdentifier, out var count))
            {
                return count;
            }

            if (IsOwnConcept())
            {
                return Registry.OwnershipPackageRegistry.AllDirectPropValues.Count(t => t.DirectOwner is TPropertyOwner);
            }

            count = Registry.ScopesPackageRegistry.RequestCountOfContractRealizationForConceptAndAllSubConcepts<TPropertyOwner>(this);
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(objectIdentifier, count);
            return count;
        }

        IPropertyOwnerScope IPropertyOwnerScope.Intersect(IPropertyOwnerScope inputScope) => _linkScopeBehavior.Intersect(inputScope);

        IPropertyOwnerScope IPropertyOwnerScope.Except(IPropertyOwnerScope inputScope) => _linkScopeBehavior.Except(inputScope);

        IPropertyOwnerScope IPropertyOwnerScope.Union(IPropertyOwnerScope inputScope) => _linkScopeBehavior.Union(inputScope);

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options) =>
            _linkScopeBehavior.LinkedWith(inputScope, options);

        /// <summary>
        /// The scope covers this concept's contract and the contracts of all its descendants, in
        /// set enumeration order.
        /// </summary>
        public IList<IContract> GetScopeContracts() => new List<IContract>(SelfAndAllSubConcepts);

        /// <summary>
        /// A lazy iterator that yields groups of scope items. outScopeItems is shared across all
        /// groups and HashSet.Add drops any owner already yielded, so an owner realizing several
        /// concepts appears once, in the first group that reaches it.
        /// </summary>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            var ownerType = new PropertyOwnerType(typeof(T));
            var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
            // IsSubFor is reflexive, so this branch also covers the name-and-description concept
            // itself. It yields a single group of every shown realizer of that contract, filtered
            // to type T.
            if (IsSubFor(Registry.ConceptsPackageRegistry.NameAndDescriptionConcept))
            {
                var objectsWithNameAndDescription = ownerType.FilterByType(Registry.GetAllContractRealizers(this).Select(t => t.Item)
                        .Where(t => Registry.MainObjectsFilter.ShouldBeShown(t.PropertyOwner)))
                    .Where(t => outScopeItems.Add(t))
                    .ToList();
                if (objectsWithNameAndDescription.Count > 0)
                {
                    yield return objectsWithNameAndDescription;
                }
            }
            else if (IsOwnConcept())
            {
                // The own concept yields the live, shown direct owners of all direct property
                // values as one group, even when the group is empty.
                var objectsForOwnConcept = Registry.OwnershipPackageRegistry.AllDirectPropValues.Select(t => t.DirectOwner)
                    .OfType<IPropertyOwner>()
                    .Where(t => t.IsAlive && (Registry.MainObjectsFilter.ShouldBeShown(t)));
                yield return new List<IPropertyOwnerScopeItem>(objectsForOwnConcept.Select(t => new PropertyOwnerScopeItem(t, ObjectIdGenerator)).Where(t => outScopeItems.Add(t)));
            }
            else
            {
                // The ContractRealizer role is fetched for all live concepts in one batch before
                // the loop, and then each concept yields its shown, live, type-filtered realizers
                // as a separate non-empty group.
                var conceptWithDescendants = SelfAndAllSubConcepts.Where(t => t.IsAlive).ToList();
                Registry.FetchRoleObjects(conceptWithDescendants, ConceptData.RoleContractRealizer);
                foreach (var concept in conceptWithDescendants)
                {
                    var objectsByConcept = ownerType.FilterByType(concept.ContractRealizer
                            .Where(t => t.IsAlive && Registry.MainObjectsFilter.ShouldBeShown(t))
                            .Select(t => new PropertyOwnerScopeItem(t, ObjectIdGenerator)))
                        .Where(t => outScopeItems.Add(t)).ToList();
                    if (objectsByConcept.Count > 0)
                    {
                        yield return objectsByConcept;
                    }
                }
            }
        }

        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner =>
            _linkScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner =>
            _linkScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);

        /// <inheritdoc />
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
            where T : class, IPropertyOwner =>
            GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());

        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner =>
            _linkScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);

        /// <summary>
        /// The shared cache is keyed by this concept's identifier, so the registry query for owners
        /// with this concept runs once per cache and later calls reuse its list.
        /// </summary>
        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner =>
            cache.GetOrCreate(Identifier, () => Registry.ScopesPackageRegistry.RequestPropertyValueOwnersWithConcept<T>(this));

        /// <summary>
        /// A lazy iterator that returns the given items belonging to this concept. Cached answers
        /// are used first, and the rest go through up to four stages: builtin or own-concept match,
        /// realized contract, auto-appointed concept, and element factory group. An item leaves the
        /// working set at the first stage that matches. Results come out in stage order, not input
        /// order, and false entries are written to the cache only once the caller has enumerated to
        /// the end.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // An empty input ends the iteration before any cache lookup or prefetch.
            if (scopeItems.Count == 0)
            {
                yield break;
            }

            // Keeps only the items with no cached answer. A cached true is yielded at once and a
            // cached false is dropped without further work.
            var items = new HashSet<IPropertyOwnerScopeItem>();
            foreach (var scopeItem in scopeItems)
            {
                if (scopeTemporaryCacheInformation.TryGetScopeContains(this, scopeItem.PropertyOwner, out var containsScope))
                {
                    if (containsScope)
                    {
                        yield return scopeItem;
                    }
                }
                else
                {
                    items.Add(scopeItem);
                }
            }

            // For the own concept, property data is prefetched for every input item, including
            // already cached ones, before the first stage reads PropDef.
            var isOwnConcept = IsOwnConcept();
            if (isOwnConcept)
            {
                Registry.ConceptsPackageRegistry.PrefetchOwnProperties(scopeItems);
            }

            foreach (var scopeItem in items.ToList())
            {
                var propValueOwner = scopeItem.PropertyOwner;
                // An item matches when this concept is one of the builtin concepts for the owner's
                // TypeId. For the own concept, any owner with at least one property definition
                // also matches.
                if (Registry.ConceptsPackageRegistry.GetBuiltinConcepts(propValueOwner.TypeId).Contains(this))
                {
                    yield return scopeItem;
                    items.Remove(scopeItem);
                    scopeTemporaryCacheInformation.SetScopeContains(this, propValueOwner, true);
                }
                else if (isOwnConcept && ((IPropertyValueOwner)propValueOwner).PropDef.Any())
                {
                    yield return scopeItem;
                    items.Remove(scopeItem);
                    scopeTemporaryCacheInformation.SetScopeContains(this, propValueOwner, true);
                }
            }

            // The realized-contract stage. The local isSuperForCache maps a concept to whether
            // this concept is it or one of its ancestors, and it is shared with the next stage so
            // each candidate concept is tested at most once per call.
            Registry.ConceptsPackageRegistry.PrefetchAssignedConcepts(items);
            var isSuperForCache = new Dictionary<IConcept, bool>();
            foreach (var scopeItem in items.ToList())
            {
                var propValueOwner = scopeItem.PropertyOwner;
                var assignedConcepts = propValueOwner.RealizedContract;
                var isFit = assignedConcepts.Contains(this);
                // Shortcut: if the owner realizes any concept already known to descend from this
                // one, no new IsSuperFor calls are needed. Example: once C is cached as true, a
                // second owner realizing C matches here.
                var isFitBySuper = isSuperForCache.Where(pair => pair.Value)
                    .Any(pair => assignedConcepts.Contains(pair.Key));
                if (!isFit && !isFitBySuper)
                {
                    // Only IConcept entries among the realized contracts are tested. The loop
                    // stops at the first descendant found, and each answer is stored for later
                    // items.
                    foreach (IConcept c in assignedConcepts.OfType<IConcept>())
                    {
                        if (!isSuperForCache.TryGetValue(c, out var isSuperFor))
                        {
                            isSuperFor = IsSuperFor(c);
                            isSuperForCache[c] = isSuperFor;
                        }

                        if (isSuperFor)
                        {
                            isFitBySuper = true;
                            break;
                        }
                    }
                }

                if (isFit || isFitBySuper)
                {
                    yield return scopeItem;
                    items.Remove(scopeItem);
                    scopeTemporaryCacheInformation.SetScopeContains(this, propValueOwner, true);
                }
            }

            // The same matching as the realized-contract stage, but against the owner's
            // auto-appointed concepts, after those are prefetched for the remaining items.
            Registry.ConceptsPackageRegistry.PrefetchAppointedConcepts(items);
            foreach (var scopeItem in items.ToList())
            {
                var propValueOwner = scopeItem.PropertyOwner;
                var appointedConcepts = propValueOwner.AutoAppointedConcepts;
                var isFit = appointedConcepts.Contains(this);
                var isFitBySuper = isSuperForCache.Where(pair => pair.Value)
                    .Any(pair => appointedConcepts.Contains(pair.Key));
                if (!isFit && !isFitBySuper)
                {
                    foreach (var concept in appointedConcepts)
                    {
                        if (!isSuperForCache.TryGetValue(concept, out var isSuperFor))
                        {
                            isSuperFor = IsSuperFor(concept);
                            isSuperForCache[concept] = isSuperFor;
                        }

                        if (isSuperFor)
                        {
                            isFitBySuper = true;
                            break;
                        }
                    }
                }

                if (isFit || isFitBySuper)
                {
                    yield return scopeItem;
                    items.Remove(scopeItem);
                    scopeTemporaryCacheInformation.SetScopeContains(this, propValueOwner, true);
                }
            }

            // Last stage, for element factory table rows only. It collects the row group's
            // concepts, all their ancestors and the group's appointed concepts, then checks
            // whether any direct child of this concept, or this concept itself, is among them.
            foreach (var scopeItem in items.ToList())
            {
                var propValueOwner = scopeItem.PropertyOwner;
                if (propValueOwner is IElementFactoryTableRow elementFactoryTableRow)
                {
                    var group = elementFactoryTableRow.OwnerGroup;
                    var concepts = group.Concepts.ToList();
                    concepts.AddRange(group.Concepts.SelectMany(s => s.AllSuperConcepts));
                    concepts.AddRange(group.AllAppointedConcepts.Select(s => s.Concept));
                    // When a direct child is found, the answer is cached for that child rather
                    // than for this concept, and the search stops at the first such child.
                    foreach (var subConcept in SubConcepts)
                    {
                        if (concepts.Contains(subConcept))
                        {
                            yield return scopeItem;
                            items.Remove(scopeItem);
                            // The item was already removed just above, so the check against this
                            // concept further down skips it.
                            scopeTemporaryCacheInformation.SetScopeContains(subConcept, propValueOwner, true);
                            break;
                        }
                    }

                    if (items.Contains(scopeItem) && concepts.Contains(this))
                    {
                        yield return scopeItem;
                        items.Remove(scopeItem);
                        scopeTemporaryCacheInformation.SetScopeContains(this, propValueOwner, true);
                        continue;
                    }
                }
            }

            // Everything still left matched no stage, so it is cached as not contained for this
            // concept.
            foreach (var scopeItem in items)
            {
                var propValueOwner = scopeItem.PropertyOwner;
                scopeTemporaryCacheInformation.SetScopeContains(this, propValueOwner, false);
            }
        }

        /// <summary>
        /// A narrower form of Contains that uses only realized contracts. Its own cache is
        /// consulted first, and a cached answer from the general Contains is accepted next. New
        /// answers are written only to the by-realized cache.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> ContainsByRealized(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            if (scopeItems.Count == 0)
            {
                yield break;
            }

            var items = new HashSet<IPropertyOwnerScopeItem>();
            foreach (var scopeItem in scopeItems)
            {
                if (scopeTemporaryCacheInformation.TryGetScopeContainsByRealized(this, scopeItem.PropertyOwner, out var value))
                {
                    if (value)
                    {
                        yield return scopeItem;
                    }
                }
                else if (scopeTemporaryCacheInformation.TryGetScopeContains(this, scopeItem.PropertyOwner, out var value1))
                {
                    if (value1)
                    {
                        yield return scopeItem;
                    }
                }
                else
                {
                    items.Add(scopeItem);
                }
            }

            // The same realized-contract matching as in Contains, with a local IsSuperFor cache
            // that lives for this call only.
            Registry.ConceptsPackageRegistry.PrefetchAssignedConcepts(items);
            var isSuperForCache = new Dictionary<IConcept, bool>();
            foreach (var scopeItem in items.ToList())
            {
                var propValueOwner = scopeItem.PropertyOwner;
                var assignedConcepts = propValueOwner.RealizedContract;
                var isFit = assignedConcepts.Contains(this);
                var isFitBySuper = isSuperForCache.Where(pair => pair.Value)
                    .Any(pair => assignedConcepts.Contains(pair.Key));
                if (!isFit && !isFitBySuper)
                {
                    foreach (IConcept c in assignedConcepts.OfType<IConcept>())
                    {
                        if (!isSuperForCache.TryGetValue(c, out var isSuperFor))
                        {
                            isSuperFor = IsSuperFor(c);
                            isSuperForCache[c] = isSuperFor;
                        }

                        if (isSuperFor)
                        {
                            isFitBySuper = true;
                            break;
                        }
                    }
                }

                if (isFit || isFitBySuper)
                {
                    yield return scopeItem;
                    items.Remove(scopeItem);
                    scopeTemporaryCacheInformation.SetScopeContainsByRealized(this, propValueOwner, true);
                }
            }

            // Leftover items are cached as not contained by realization, which happens only after
            // full enumeration.
            foreach (var scopeItem in items)
            {
                var propValueOwner = scopeItem.PropertyOwner;
                scopeTemporaryCacheInformation.SetScopeContainsByRealized(this, propValueOwner, false);
            }
        }

        public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) =>
            _linkScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);

        /// <summary>
        /// Each call creates a fresh temporary cache, so no answers are shared between separate
        /// calls.
        /// </summary>
        public bool Contains(IPropertyOwner propertyOwner) => Contains(propertyOwner, new ScopeTemporaryCacheInformation());
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner => GetEnumerable<T>(new ScopeTemporaryCacheInformation());

        public void Traverse(int level)
        {
            _linkScopeBehavior.Traverse(level);
        }

        /// <summary>
        /// Siblings are the parent's direct children, or the manager's root concepts for a concept
        /// with no parent; both include this concept.
        /// </summary>
        public override IEnumerable<ICodeableApiObject> Siblings => SuperConcept?.SubConcepts ?? Registry.ConceptsPackageRegistry.ConceptManager.RootConcepts;

        /// <summary>
        /// Rebuilds the dictionaries if the calculated member re-derives, then looks up by the
        /// property source identifier. Null input or a miss returns null.
        /// </summary>
        public IConceptPropertySource GetConceptPropertySource(IPropertySource propertySource)
        {
            if (propertySource is null)
            {
                return null;
            }

            RefreshDictionaries();
            if (!_cpsByPropSrc.TryGetValue(propertySource.Identifier, out var result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Null input returns an empty array and never touches the dictionaries.
        /// </summary>
        public IEnumerable<IConceptPropertySource> GetConceptPropertySources(IPropertyDefinition propertyDefinition)
        {
            if (propertyDefinition is null)
            {
                return Array.Empty<IConceptPropertySource>();
            }

            return GetConceptPropertySources(propertyDefinition.Identifier);
        }

        public IContractPropertySource GetContractPropertySource(IPropertySource customizedPropertySource) => _contractBehavior.GetContractPropertySource(customizedPropertySource);

        public IEnumerable<IContractPropertySource> GetContractPropertySources(IPropertyDefinition propertyDefinition) => GetConceptPropertySources(propertyDefinition);

        /// <summary>
        /// Looks up this concept's concept property source for the same property source as the
        /// argument. A miss searches the stored live entries and caches the result, even when it is
        /// null, until the next derive clears the dictionary. Unlike GetConceptPropertySource, it
        /// does not refresh first.
        /// </summary>
        public IConceptPropertySource GetInheritedFromConceptPropertySource(IConceptPropertySource conceptPropertySource)
        {
            var propertySource = conceptPropertySource.PropertySource;
            var propertySourceIdentifier = propertySource.Identifier;
            if (_cpsByPropSrc.TryGetValue(propertySourceIdentifier, out var value))
            {
                return value;
            }

            value = StoredContractPropertySources.Where(t => t.IsAlive && Equals(t.PropertySource, propertySource)).OfType<IConceptPropertySource>().FirstOrDefault();
            _cpsByPropSrc.Add(propertySourceIdentifier, value);
            return value;
        }

        /// <summary>
        /// Does not refresh first. On a miss it scans the stored live entries by definition
        /// identifier and caches the list, which may be empty; this also covers definitions without
        /// a code, which the derive step does not index.
        /// </summary>
        public IEnumerable<IConceptPropertySource> GetConceptPropertySources(CoreObjectIdentifier propertyDefinitionId)
        {
            if (_cpsByPropDef.TryGetValue(propertyDefinitionId, out var sources))
            {
                return sources;
            }

            sources = StoredContractPropertySources.Where(t => t.IsAlive && Equals(t.PropertySource.GetPropertyDefinition().Identifier, propertyDefinitionId)).OfType<IConceptPropertySource>().ToList();
            _cpsByPropDef.Add(propertyDefinitionId, sources);
            return sources;
        }

        /// <summary>
        /// Refreshes the dictionaries first, then returns a new cast copy of the indexed list, so
        /// callers can change the result without touching the index.
        /// </summary>
        public IList<IContractPropertySource> GetLinkedContractPropertySources(Guid linkDefEndId)
        {
            RefreshDictionaries();
            if (!_cpsByLinkDefEnd.TryGetValue(linkDefEndId, out var sources))
            {
                return _emptyConceptPropertySources;
            }

            IList<IContractPropertySource> result = sources.Cast<IContractPropertySource>().ToList();
            return result;
        }

        public IModelCollection<IContractPropertySource> ContractPropertySources => ConceptPropertySources;

        /// <summary>
        /// Flattens every linked list in the index into one new list, grouped by link definition
        /// end.
        /// </summary>
        public IEnumerable<IContractPropertySource> GetLinkedContractPropertySources()
        {
            RefreshDictionaries();
            return _cpsByLinkDefEnd.Values.SelectMany(t => t).Cast<IContractPropertySource>().ToList();
        }

        /// <summary>
        /// Returns the first concept property source indexed for the code, or null when the code is
        /// not present.
        /// </summary>
        public IContractPropertySource GetContractPropertySource(string propertyDefinitionCode)
        {
            RefreshDictionaries();
            if (!_cpsByPropDefCode.TryGetValue(propertyDefinitionCode, out var result))
            {
                return null;
            }

            return result;
        }

        public IConcept CreateSubConcept(Guid id, string name, string code = null) => Registry.ConceptsPackageRegistry.CreateConcept(this, id, name, code);

        public IConcept CreateSubConcept(string name, string code = null) => Registry.ConceptsPackageRegistry.CreateConcept(this, name, code);

        public IPropertySource GetPropertySource(string propertyDefinitionCode) => _contractBehavior.GetPropertySource(propertyDefinitionCode);

        /// <summary>
        /// Reading ConceptPropertySources makes sure the calculated member exists; the dictionaries
        /// are rebuilt only when that member runs DeriveConceptPropertySources.
        /// </summary>
        public void RefreshDictionaries()
        {
            _ = ConceptPropertySources;
        }

        /// <summary>
        /// Removes the concept and its whole subtree from this descendant list, then repeats on
        /// each ancestor through the parent chain. Example: for chain R, P, C with D under C,
        /// calling it on P for C removes C and D from P and then from R.
        /// </summary>
        public void ExcludeSubConcept(IConcept concept)
        {
            Data.AllSubConcepts.Remove(concept.Data);
            Data.AllSubConcepts.RemoveRange(concept.AllSubConcepts.Select(subConcept => subConcept.Data));
            SuperConcept?.ExcludeSubConcept(concept);
        }

        /// <summary>
        /// Mirror of ExcludeSubConcept: adds the concept and its descendants here and in every
        /// ancestor, so the transitive lists stay complete after a re-parent.
        /// </summary>
        public void IncludeSubConcept(IConcept concept)
        {
            Data.AllSubConcepts.Add(concept.Data);
            Data.AllSubConcepts.AddRange(concept.AllSubConcepts.Select(subConcept => subConcept.Data));
            SuperConcept?.IncludeSubConcept(concept);
        }

        public void UpdateAbsoluteCode() => UpdateAbsoluteCode(Code);

        // The code being set is passed in: Code still holds the old value while ReverseDeriveCode runs.
        private void UpdateAbsoluteCode(string code)
        {
            // The parent's absolute code is joined with this concept's prefixed code. Every live
            // concept property source and every direct child then updates in turn, so a change
            // cascades through the whole subtree.
            AbsoluteCode = _absoluteCodeableApiObjectBehavior.AggregateCodeQualifiers(
                SuperConcept?.AbsoluteCode,
                _codeableApiObjectBehavior.GetPrefixedCode(AbleToHaveCodeType.Concept, code));
            // From the data: the wrappers' collections are not refreshed while subscriptions are frozen (deploy).
            foreach (var conceptPropertySource in Data.ContractPropertySources.Select(Registry.ConceptsPackageRegistry.ModelObjectsFactory.Create).OfType<IConceptPropertySource>())
            {
                if (conceptPropertySource.IsAlive)
                {
                    conceptPropertySource.UpdateAbsoluteCode();
                }
            }

            // Each child recomputes from its own parent, which is this concept, so it reads the
            // AbsoluteCode just assigned above.
            foreach (var subConcept in SubConcepts)
            {
                subConcept.UpdateAbsoluteCode();
            }
        }

        #region Factory methods for inner contract property sources

        /// <summary>
        ///     Создает внутреннее свойство по грфнедефинишену.
        /// </summary>
        public IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, CoreObjectStorageType storageType) =>
            _contractBehavior.CreatePropertySource(propertyDefinition, linkDefinitionEnd, linkedConceptPropertySource, storageType);

        /// <inheritdoc cref="Concept.GetPropertySource(ILinkDefinitionEnd, IPropertyDefinition)" />
        public IPropertySource GetPropertySource(IPropertyDefinition propertyDefinition) => _contractBehavior.GetPropertySource(propertyDefinition);

        /// <summary>
        /// The creation checks and overloads in this region pass straight to the contract
        /// behaviour, which owns property source creation and updates.
        /// </summary>
        public bool CanCreatePropertySource(IPropertyDefinition propertyDefinition) => _contractBehavior.CanCreatePropertySource(propertyDefinition);

        /// <summary>
        ///     Создает внутреннее свойство.
        /// </summary>
        public IPropertySource CreatePropertySource(IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent) => _contractBehavior.CreatePropertySource(propertyDefinition, storageType);

        public void UpdatePropertySource(IPropertySource propertySource, IPropertyDefinition propertyDefinition) => _contractBehavior.UpdatePropertySource(propertySource, propertyDefinition);

        /// <summary>
        ///     Создает внутреннее свойство по графу и графнедефинишену.
        /// </summary>
        public IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent) => _contractBehavior.CreatePropertySource(linkDefinitionEnd, propertyDefinition, storageType);

        /// <summary>
        ///     Возвращает свойство соотвествующее графу и грфнедефинишену.
        /// </summary>
        /// <remarks> Должно использоваться только для Linked мест.</remarks>
        public IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition) => _contractBehavior.GetPropertySource(linkDefinitionEnd, propertyDefinition);

        public bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition) => _contractBehavior.CanCreatePropertySource(linkDefinitionEnd, propertyDefinition);

        public void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition) => _contractBehavior.UpdatePropertySource(propertySource, linkDefinitionEnd, propertyDefinition);

        /// <summary>
        ///     Возвращает свойство соотвествующее графу и линкде финишену.
        /// </summary>
        /// <remarks>Должно использоваться только для linked мест.</remarks>
        public IPropertySource GetPropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource) => _contractBehavior.GetPropertySource(linkDefinitionEnd, linkedConceptPropertySource);

        /// <inheritdoc />
        public bool AppointedConceptDataCanMove(int position, Direction direction) => Data.AppointedConceptData.CanMove(position, direction);

        /// <inheritdoc />
        public bool AppointedConceptDataMove(int position, Direction direction) => Data.AppointedConceptData.Move(position, direction);

        public bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource) =>
            _contractBehavior.CanCreatePropertySource(linkDefinitionEnd, linkedConceptPropertySource);

        /// <summary>
        ///     Создает внутреннее свойство по графу и грфнедефинишену.
        /// </summary>
        public IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent) =>
            _contractBehavior.CreatePropertySource(linkDefinitionEnd, linkedConceptPropertySource, storageType);

        public void UpdatePropertySource(IPropertySource propertySource, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource) => _contractBehavior.UpdatePropertySource(propertySource, linkDefinitionEnd, linkedConceptPropertySource);
        #endregion

        /// <summary>
        ///     Возвращает привязанный концепт к группе.
        /// </summary>
        public IAppointedConcept GetAppointedConcept(IGroup group) => group.GetRoleConcept(this);

        /// <summary>
        /// Because IsSubFor is reflexive, every concept counts as a kind of itself.
        /// </summary>
        public bool IsKindOf(IConcept otherConcept) => IsSubFor(otherConcept);

        public IContractRealization GetContractRealization(IPropertyOwner propertyOwner) => _contractBehavior.GetContractRealization(propertyOwner);

        /// <summary>
        /// The code index holds only concept property sources, so the cast succeeds; an unknown
        /// code gives null.
        /// </summary>
        public IConceptPropertySource GetConceptPropertySource(string propertyDefinitionCode) => (IConceptPropertySource)GetContractPropertySource(propertyDefinitionCode);

        /// <summary>
        ///     Чистит кеши подконцептов.
        /// </summary>
        /// <remarks>По определенным событиям очищает кеши коллекций.</remarks>
        public void ClearSubForAndSuperForCaches()
        {
            // Caches that were never created stay null and are not allocated here.
            _isSubForCache?.Clear();
            _isSuperForCache?.Clear();
        }

        /// <summary>
        /// Deletes depth-first, so children are removed before their parent. The children are taken
        /// as a snapshot because deleting changes SubConcepts.
        /// </summary>
        public void DeleteWithSubConcepts()
        {
            foreach (var subConcept in SubConcepts.ToList())
            {
                subConcept.DeleteWithSubConcepts();
            }

            Delete();
        }

        public void ValidateCyclicLinkedPropertySourceStructure(IPropertySource propertySource) => _contractBehavior.ValidateCyclicLinkedPropertySourceStructure(propertySource);

        public bool IsSpecialConcept() => Registry.ConceptsPackageRegistry.IsSpecialConcept(this);

        /// <inheritdoc />
        public IAbleToHaveConflictData AbleToHaveConflictData => Data;

        /// <summary>
        /// Repairs concept property sources first, as a side effect, and then reports a conflict
        /// when root membership disagrees with the root rule used by
        /// UpdateConceptsInConceptsManager.
        /// </summary>
        public bool IsThereConflict()
        {
            RepairConceptPropertySources();
            var rootConcepts = Registry.ConceptsPackageRegistry.ConceptManager.RootConcepts;
            if (SuperConcept is null && !IsHidden)
            {
                if (!rootConcepts.Contains(this))
                {
                    return true;
                }
            }
            else if (rootConcepts.Contains(this))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The right returned is the right of the global definitions security data, not a
        /// per-concept value. The provider is subscribed on the first call so that later changes
        /// there can be reported for this concept.
        /// </summary>
        public Right? CalculateRight()
        {
            if (_rightChangedEventProvider is null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(Registry.DefinitionsSecurity.Data);
            }

            return Registry.DefinitionsSecurity.Data.Right;
        }

        /// <summary>
        /// Both checks run before any change, so a thrown ContractException or
        /// CodificationException leaves the hierarchy as it was. Setting the current parent again
        /// returns at once.
        /// </summary>
        private IConcept BeforeSetValueSuperConcept(IConcept oldValue, IConcept value)
        {
            if (ReferenceEquals(oldValue, value))
            {
                return value;
            }

            if (value is not null)
            {
                // Making the concept its own parent, or a child of one of its descendants, would
                // create a cycle in the transitive lists.
                if (ReferenceEquals(this, value) || AllSubConcepts.Contains(value))
                {
                    throw new ContractException(string.Format(StringResources.ConceptContractLoopingException, value.Name));
                }

                // Codes only need to be unique among direct siblings under the new parent; an
                // empty or null code skips the check.
                var conceptCodes = value.SubConcepts.Select(item => item.Code);
                if (!string.IsNullOrEmpty(Code) && conceptCodes.Contains(Code))
                {
                    throw new CodificationException(string.Format(StringResources.ConceptCodificationException, Code));
                }
            }

            if (oldValue is not null)
            {
                // Detaching removes this subtree from every old ancestor and deletes the concept
                // property sources for every old inherited property source, here and in all
                // descendants.
                oldValue.ExcludeSubConcept(this);
                DeleteContractPropertySources(oldValue.AllPropertySources);
            }

            InitSuperConcept(value);
            return value;
        }

        /// <summary>
        /// Attaching adds this subtree to every new ancestor and creates concept property sources
        /// for all sources the parent exposes, including those it inherited itself.
        /// </summary>
        private void InitSuperConcept(IConcept value)
        {
            if (value is not null)
            {
                value.IncludeSubConcept(this);
                CreateContractPropertySources(value.ConceptPropertySources.Select(t => t.PropertySource));
            }
        }

        /// <summary>
        /// Prefetches, takes the live stored entries, clears all four dictionaries and re-indexes
        /// each entry whose property source is alive. The returned sequence still includes entries
        /// with a missing or dead property source, ordered by Position.
        /// </summary>
        private IEnumerable<IConceptPropertySource> DeriveConceptPropertySources()
        {
            var conceptsPackageRegistry = Registry.ConceptsPackageRegistry;
            conceptsPackageRegistry.PrefetchConceptPropertySources(new List<IConcept> {this});
            var sources = StoredContractPropertySources.Where(t => t.IsAlive)
                .OfType<IConceptPropertySource>()
                .ToArray();

            _cpsByPropSrc.Clear();
            _cpsByPropDef.Clear();
            _cpsByPropDefCode.Clear();
            _cpsByLinkDefEnd.Clear();
            foreach (var source in sources)
            {
                var propertySource = source.PropertySource;
                if (propertySource is not null && propertySource.IsAlive)
                {
                    _cpsByPropSrc.Add(source.PropertySource.Identifier, source);
                    // Linked sources are also grouped by link end Id, but only when that link end
                    // is alive.
                    if (propertySource.IsLinked)
                    {
                        var linkDefEnd = propertySource.LinkDefinitionEnd;
                        if (linkDefEnd is not null && linkDefEnd.IsAlive)
                        {
                            if (!_cpsByLinkDefEnd.TryGetValue(linkDefEnd.Id, out var linkSources))
                            {
                                linkSources = new List<IConceptPropertySource>();
                                _cpsByLinkDefEnd.Add(linkDefEnd.Id, linkSources);
                            }

                            linkSources.Add(source);
                        }
                    }

                    var propertyDefinition = propertySource.GetPropertyDefinition();
                    // Definitions without a code are left out of both the definition index and the
                    // code index.
                    if (propertyDefinition is not null && propertyDefinition.Code is not null)
                    {
                        if (!_cpsByPropDef.TryGetValue(propertyDefinition.Identifier, out var conceptPropertySources))
                        {
                            conceptPropertySources = new List<IConceptPropertySource>();
                            _cpsByPropDef.Add(propertyDefinition.Identifier, conceptPropertySources);
                        }

                        conceptPropertySources.Add(source);
                        // ContainsKey keeps the first source for a code, so a later duplicate
                        // never replaces it.
                        if (!_cpsByPropDefCode.ContainsKey(propertyDefinition.Code))
                        {
                            _cpsByPropDefCode.Add(propertyDefinition.Code, source);
                        }
                    }
                }
            }

            return sources.OrderBy(source => source.Position);
        }

        /// <summary>
        /// Recursion through the parent's AllPropertySources puts the root's sources first.
        /// Example: root has r1, the middle concept has m1 and this concept has t1, giving r1, m1,
        /// t1.
        /// </summary>
        private IEnumerable<IPropertySource> DeriveAllPropertySources()
        {
            PrefetchPropertySources();
            if (SuperConcept is not null)
            {
                foreach (var propertySource in SuperConcept.AllPropertySources)
                {
                    yield return propertySource;
                }
            }

            foreach (var propertySource in PropertySources)
            {
                yield return propertySource;
            }
        }

        /// <summary>
        ///     Выполняет префетчинг всех источников свойств концепта.
        /// </summary>
        private void PrefetchPropertySources()
        {
            var conceptsPackageRegistry = Registry.ConceptsPackageRegistry;
            conceptsPackageRegistry.PrefetchPropertySources(new List<IContract> {this});
        }

        /// <summary>
        /// The code is stored as a string attribute whose attribute code depends on the parent's
        /// Id, with Guid.Empty for a parentless concept.
        /// </summary>
        protected override string DeriveCode() => StringAttributeOwnerBehavior.GetAssignedStringAttribute(GetConceptCodeAttribute())?.Value;

        private IEnumerable<IConceptAppointer> DeriveAppointers() => ConceptAppointing.OfType<IAbleToHaveName>().OrderBy(appointing => appointing.Name).Cast<IConceptAppointer>();

        private bool DeriveIsHidden() => Options.HasFlag(ConceptOptions.Hidden);

        /// <summary>
        /// The value is checked for validity and uniqueness before it is assigned. The absolute
        /// code is then rebuilt from the incoming value, since Code has not changed yet at this
        /// point.
        /// </summary>
        protected override bool ReverseDeriveCode(string value)
        {
            _codeableApiObjectBehavior.CheckCodeValid(value);
            StringAttributeOwnerBehavior.CheckAssignedStringAttributeUnique(Registry.CommonModelRegistry, GetConceptCodeAttribute(), value);
            var result = StringAttributeOwnerBehavior.AssignStringAttribute(Registry.CommonModelRegistry, GetConceptCodeAttribute(), value);
            UpdateAbsoluteCode(value);
            return result;
        }

        private bool ReverseDeriveIsHidden(bool value)
        {
            SetOption(ConceptOptions.Hidden, value);
            return true;
        }

        /// <summary>
        /// The member re-derives when any of the following change: the stored entries, the ancestor
        /// list, the parent's concept property sources, any own property source's Definition, that
        /// definition's Code, or any stored entry's Position.
        /// </summary>
        private IList<IPublisher> SubscribeConceptPropertySources()
        {
            var publishers = new List<IPublisher>
            {
                StoredContractPropertySources,
                AllSuperConcepts,
            };
            if (SuperConcept is not null)
            {
                publishers.Add(SuperConcept.ConceptPropertySources);
            }

            var propertySources = PropertySources.ToArray();
            // Definitions for all own property sources are fetched in one batch before the loop
            // reads Definition on each of them.
            Registry.FetchPropertyDefinitionsByPropertySources(propertySources);
            foreach (var propertySource in propertySources)
            {
                publishers.Add(new MemberProxy(propertySource, nameof(propertySource.Definition)));

                var definition = propertySource.Definition;
                if (definition is not null)
                {
                    publishers.Add(new MemberProxy(definition, nameof(definition.Code)));
                }
            }

            foreach (var conceptPropertySource in StoredContractPropertySources)
            {
                publishers.Add(new MemberProxy(conceptPropertySource, nameof(conceptPropertySource.Position)));
            }

            return publishers;
        }

        /// <summary>
        /// Besides its own sources and the ancestor list, the member watches the SuperConcept
        /// member and the current parent's full list, so a re-parent or a change further up
        /// re-derives it.
        /// </summary>
        private IList<IPublisher> SubscribeAllPropertySources()
        {
            var list = new List<IPublisher>
            {
                PropertySources,
                AllSuperConcepts,
                new MemberProxy(this, nameof(SuperConcept)),
            };
            if (SuperConcept is not null)
            {
                list.Add(SuperConcept.AllPropertySources);
            }

            return list;
        }

        private IPublisher SubscribeAppointers() => ConceptAppointing;

        private IPublisher SubscribeIsHidden() => new MemberProxy(this, nameof(Options));

        /// <summary>
        /// The bit is set or cleared through the Options setter, so root registration is
        /// re-evaluated as well. Example: with Options as Hidden plus another flag, passing false
        /// for Hidden keeps only the other flag.
        /// </summary>
        private void SetOption(ConceptOptions option, bool value)
        {
            if (value)
            {
                Options |= option;
            }
            else
            {
                Options &= ~option;
            }
        }

        private void UpdateConceptSecuritiesRights()
        {
            foreach (var conceptSecurity in ConceptSecurityData)
            {
                conceptSecurity.ConceptOnPropertySourcesChanged();
            }
        }

        /// <summary>
        /// Builds an index of live, owned property sources from the full inherited list. It creates
        /// missing concept property sources, re-reads the stored entries, and deletes entries whose
        /// property source is not in that index. ToDictionary throws ArgumentException on a
        /// repeated identifier.
        /// </summary>
        private void RepairConceptPropertySources()
        {
            var sources = StoredContractPropertySources.ToArray();
            var allPropertySourcesByIdentifiers = AllPropertySources
                .Where(t => t is not null && t.IsAlive && t.OwnerContract is not null)
                .ToDictionary(t => t.Identifier, t => t);
            var conflictPropertySources = allPropertySourcesByIdentifiers.Values.Select(propertySource => new
                {
                    propertySource, conceptPropertySource = GetRoleConceptPropertySource(propertySource),
                })
                .Where(a => a.conceptPropertySource is null)
                .Select(a => a.propertySource)
                .ToList();
            if (conflictPropertySources.Count > 0)
            {
                CreateContractPropertySources(conflictPropertySources);
                sources = StoredContractPropertySources.ToArray();
            }

            var excessPropertySources = sources.Select(conceptPropertySource => new
                {
                    conceptPropertySource, propertySource = conceptPropertySource.PropertySource,
                })
                .Where(a => a.propertySource is not null &&
                    !allPropertySourcesByIdentifiers.ContainsKey(a.propertySource.Identifier))
                .Select(a => a.propertySource)
                .ToList();
            if (excessPropertySources.Count > 0)
            {
                DeleteContractPropertySources(excessPropertySources);
            }
        }

        /// <summary>
        /// For this concept and every descendant, it ensures a concept property source for each
        /// given property source and sets its position from the customized index. Inherited entries
        /// are then registered with the concept manager, copy the owner's default measure unit, and
        /// finally take the owner's position.
        /// </summary>
        public void CreateContractPropertySources(IEnumerable<IPropertySource> propertySources)
        {
            var propertySourcesArray = propertySources.ToArray();

            var inheritedConceptPropertySources = new List<IConceptPropertySource>();
            foreach (var concept in SelfAndAllSubConcepts)
            {
                foreach (var propertySource in propertySourcesArray)
                {
                    var conceptPropertySource = concept.EnsureRoleConceptPropertySource(propertySource);
                    conceptPropertySource.SetPositionDirectly(concept.CustomizedPropertySourceIndexOf(conceptPropertySource));
                    if (conceptPropertySource.IsInherited)
                    {
                        inheritedConceptPropertySources.Add(conceptPropertySource);
                    }
                }
            }

            if (inheritedConceptPropertySources.Count > 0)
            {
                var conceptManager = Registry.ConceptsPackageRegistry.ConceptManager;
                var conceptPropertySourceConflictDictionary = new Dictionary<IConceptPropertySource, IConceptPropertySource>();
                foreach (var inheritedConceptPropertySource in inheritedConceptPropertySources)
                {
                    var conceptPropertySourceConflict = RegisterInheritor(conceptManager, inheritedConceptPropertySource);
                    conceptPropertySourceConflictDictionary.Add(inheritedConceptPropertySource, conceptPropertySourceConflict);
                    inheritedConceptPropertySource.DefaultMeasureUnit = conceptPropertySourceConflict.DefaultMeasureUnit;
                }

                // Positions are copied in a second pass, after every inherited entry has been
                // registered.
                foreach (var conceptPropertySourceDictionary in conceptPropertySourceConflictDictionary)
                {
                    var position = conceptPropertySourceDictionary.Value.Position;
                    conceptPropertySourceDictionary.Key.Position = position;
                }
            }

            //Иначе получается что, при создании Catalog он сам себя заполняет, как ContractRealizer
            foreach (var concept in SelfAndAllSubConcepts)
            {
                foreach (var conceptClonedImpl in concept.ClonedConceptImpls)
                {
                    conceptClonedImpl.ClonedImpl.ChangeOwnPropertyValues();
                }
            }

            // For each distinct link end among the linked sources, links whose source element
            // realizes this concept and that have a link instance get default linked values
            // assigned in this concept and in every descendant.
            var linkSourcedPropertySources = propertySourcesArray.Where(t => t.IsLinked).Select(t => t.LinkDefinitionEnd).Distinct();
            foreach (var linkDefinitionEnd in linkSourcedPropertySources)
            {
                var linkData = PrefetchCreateContractPropertySourcesData(linkDefinitionEnd);
                foreach (var sourceLinkedItem in linkData.SourceLinkedItems)
                {
                    var link = (ILink)sourceLinkedItem.Key;
                    if (link.LinkedInstances.Any())
                    {
                        var sourceLinkedElement = ((ILinkable)sourceLinkedItem.Value).LinkedElement;
                        // Both the realized contracts and the link instances come from the batch
                        // prefetch, so the loop makes no further per-link loads here.
                        if (linkData.RealizedContracts[sourceLinkedElement].OfType<IContract>().ToList().Contains(this))
                        {
                            if (linkData.LinkInstances.TryGetValue(link, out var linkInstances))
                            {
                                // Only the first link instance of a link is used to find the
                                // element on the other side.
                                var linkInstance = linkInstances.OfType<ILinkInstance>().FirstOrDefault();
                                if (linkInstance is not null)
                                {
                                    var otherLinkedItem = linkInstance.GetOtherLinkedItem(sourceLinkedElement);
                                    foreach (var subConcept in SelfAndAllSubConcepts)
                                    {
                                        linkDefinitionEnd.AssignDefaultLinkedPropertyValuesInConcept(sourceLinkedElement, otherLinkedItem.LinkedElement, subConcept);
                                    }
                                }
                            }
                        }
                    }
                }

                // GC.KeepAlive keeps linkData and the fetched data it holds reachable until this
                // point of each iteration.
                GC.KeepAlive(linkData);
            }
        }

        /// <summary>
        /// Loads, in batches, everything the linked default-value assignment reads: linked items,
        /// realized contracts, source and destination link instances, element property and
        /// cataloging data, related items and their links, and the cloned implementations of
        /// matching contract realizations.
        /// </summary>
        private CreateContractPropertySourcesFetchedData PrefetchCreateContractPropertySourcesData(ILinkDefinitionEnd linkDefinitionEnd)
        {
            var fetchedData = new List<FetchedData>();

            var links = linkDefinitionEnd.Links;
            var sourceLinkedItems = Registry.FetchOneEndRoleObjects(links, LinkData.RoleLinkedItem);
            var realizedContractsByElement = Registry.FetchManyEndRoleObjects(sourceLinkedItems.Values.OfType<ILinkable>().Select(o => o.LinkedElement), ElementData.RoleRealizedContract);

            var linkInstances = Registry.FetchManyEndRoleObjects(links, LinkData.RoleLinkInstanceData_SrcLink);
            var dstLinkInstances = Registry.FetchManyEndRoleObjects(links, LinkData.RoleLinkInstanceData_DstLink);
            foreach (var pair in dstLinkInstances)
            {
                if (linkInstances.TryGetValue(pair.Key, out var srcLinkInstances))
                {
                    // Source and destination link instances are merged per link, so LinkInstances
                    // lists both directions.
                    linkInstances[pair.Key] = srcLinkInstances.Concat(pair.Value);
                }
                else
                {
                    linkInstances[pair.Key] = pair.Value;
                }
            }

            var sourceLinkedElements = sourceLinkedItems.Values.OfType<ILinkable>().Select(linkable => linkable.LinkedElement).ToList();

            var fetchedContractPropValueData = Registry.FetchByRoleAndGetFetchedData(sourceLinkedElements, ElementData.RoleContractPropValueData);
            fetchedData.Add(fetchedContractPropValueData);

            var fetchedContractPropertySource = Registry.FetchByRoleAndGetFetchedData(sourceLinkedElements, ElementData.RoleContractPropertySource);
            fetchedData.Add(fetchedContractPropertySource);

            var fetchedMultiCatalogedItemData = Registry.FetchByRoleAndGetFetchedData(sourceLinkedElements, ElementData.RoleMultiCatalogedItemData);
            fetchedData.Add(fetchedMultiCatalogedItemData);

            var linkInstanceLinks = Registry.FetchOneEndRoleObjects(linkInstances.SelectMany(pair => pair.Value).OfType<ILinkInstance>(), LinkInstanceData.RoleSrcLink);
            var dstLinkInstanceLinks = Registry.FetchOneEndRoleObjects(linkInstances.SelectMany(pair => pair.Value).OfType<ILinkInstance>(), LinkInstanceData.RoleDstLink);
            // Each link instance ends up with one link. Where both roles return an entry for the
            // same key, the destination link replaces the source link.
            foreach (var keyValuePair in dstLinkInstanceLinks)
            {
                linkInstanceLinks[keyValuePair.Key] = keyValuePair.Value;
            }

            var relatedLinkedItems = Registry.FetchOneEndRoleObjects(linkInstanceLinks.Select(pair => pair.Value), LinkData.RoleLinkedItem);
            var relatedElements = relatedLinkedItems.Values.OfType<ILinkable>().Select(linkable => linkable.LinkedElement).Distinct().ToList();
            // Related linked items that are not elements themselves are loaded through their links
            // with HardAndReact.
            var relatedMultiCatalogedItems = relatedLinkedItems.Values.Except(relatedElements).ToList();
            var multiCatalogedItemLinks = Registry.FetchManyEndRoleObjects(relatedMultiCatalogedItems, ILinkableDataProxy.RoleLinks, DataObjectLoadType.HardAndReact);
            var fetchedMultiCatalogedItemLinks = Registry.FetchByRoleAndGetFetchedData(multiCatalogedItemLinks.SelectMany(pair => pair.Value), LinkData.RoleDstLink, DataObjectLoadType.HardAndReact);
            fetchedData.Add(fetchedMultiCatalogedItemLinks);
            var multiCatalogedItemsByElement = Registry.FetchManyEndRoleObjects(relatedElements, ElementData.RoleMultiCatalogedItemData);
            var fetchedMultiCatalogedItemsLinks = Registry.FetchByRoleAndGetFetchedData(multiCatalogedItemsByElement.SelectMany(pair => pair.Value), MultiCatalogedItemData.RoleLinks);
            fetchedData.Add(fetchedMultiCatalogedItemsLinks);
            var contractRealizationsByElement = Registry.FetchManyEndRoleObjects(sourceLinkedElements, ElementData.RoleContractRealizationData);

            // For each linked concept property source in this concept or a descendant, cloned
            // implementations are fetched for the contract realizations that point at that
            // source's contract.
            foreach (var contract in SelfAndAllSubConcepts)
            {
                foreach (var conceptPropertySource in contract.GetLinkedContractPropertySources(linkDefinitionEnd.Id))
                {
                    var conceptPropertySourceConcept = conceptPropertySource.Contract;
                    var itemWithConceptContractRealization = contractRealizationsByElement.Select(pair => (item: pair.Key, contractRealization: pair.Value.OfType<IContractRealization>().FirstOrDefault(o => o.Contract == conceptPropertySourceConcept))).Where(tuple => tuple.contractRealization != null).ToList();
                    var fetchedContractRealizationData = Registry.FetchByRoleAndGetFetchedData(itemWithConceptContractRealization.Select(tuple => tuple.contractRealization), ContractRealizationData.RoleClonedImpl);
                    fetchedData.Add(fetchedContractRealizationData);
                }
            }

            return new CreateContractPropertySourcesFetchedData(fetchedData, multiCatalogedItemsByElement, multiCatalogedItemLinks, contractRealizationsByElement, realizedContractsByElement, sourceLinkedItems, linkInstances);
        }

        /// <summary>
        /// Holds the prefetch results. The constructor stores multiCatalogedItemsByElement,
        /// multiCatalogedItemLinks and contractRealizationsByElement in FetchedMultiCatalogedItems,
        /// FetchedDataAllLinks and FetchedDataRealizedContract, in that order.
        /// CreateContractPropertySources reads RealizedContracts, SourceLinkedItems and
        /// LinkInstances.
        /// </summary>
        private class CreateContractPropertySourcesFetchedData
        {
            public CreateContractPropertySourcesFetchedData(IList<FetchedData> fetchedData, Dictionary<IModelObject, IEnumerable<IModelObject>> fetchedMultiCatalogedItems,
                Dictionary<IModelObject, IEnumerable<IModelObject>> fetchedDataAllLinks, Dictionary<IModelObject, IEnumerable<IModelObject>> fetchedDataRealizedContract,
                Dictionary<IModelObject, IEnumerable<IModelObject>> realizedContracts, Dictionary<IModelObject, IModelObject> sourceLinkedItems, Dictionary<IModelObject, IEnumerable<IModelObject>> linkInstances)
            {
                RealizedContracts = realizedContracts;
                SourceLinkedItems = sourceLinkedItems;
                LinkInstances = linkInstances;

                FetchedData = fetchedData;
                FetchedMultiCatalogedItems = fetchedMultiCatalogedItems;
                FetchedDataAllLinks = fetchedDataAllLinks;
                FetchedDataRealizedContract = fetchedDataRealizedContract;
            }

            public Dictionary<IModelObject, IEnumerable<IModelObject>> RealizedContracts { get;}
            public Dictionary<IModelObject, IModelObject> SourceLinkedItems { get;}
            public Dictionary<IModelObject, IEnumerable<IModelObject>> LinkInstances { get; }
            public IList<FetchedData> FetchedData { get; }
            public Dictionary<IModelObject, IEnumerable<IModelObject>> FetchedMultiCatalogedItems { get; }
            public Dictionary<IModelObject, IEnumerable<IModelObject>> FetchedDataAllLinks { get; }
            public Dictionary<IModelObject, IEnumerable<IModelObject>> FetchedDataRealizedContract { get; }
        }

        /// <summary>
        /// For this concept and every descendant, each matching concept property source is
        /// unregistered from the manager before it is deleted; sources with no match are skipped.
        /// </summary>
        public void DeleteContractPropertySources(IEnumerable<IPropertySource> propertySources)
        {
            var propertySourcesArray = propertySources.ToArray();
            var conceptManager = Registry.ConceptsPackageRegistry.ConceptManager;
            foreach (var concept in SelfAndAllSubConcepts)
            {
                foreach (var propertySource in propertySourcesArray)
                {
                    var conceptPropertySource = concept.GetRoleConceptPropertySource(propertySource);
                    if (conceptPropertySource is not null)
                    {
                        conceptManager.UnregisterInheritor(conceptPropertySource);
                        conceptPropertySource.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// A concept is a root exactly when it has no parent and is not hidden. It is added or
        /// removed only when its current membership disagrees with that rule.
        /// </summary>
        private void UpdateConceptsInConceptsManager()
        {
            var conceptManager = Registry.ConceptsPackageRegistry.ConceptManager;
            var rootConcepts = conceptManager.RootConcepts;
            if (SuperConcept is null && !IsHidden)
            {
                if (!rootConcepts.Contains(this))
                {
                    conceptManager.AddRootConcept(this);
                }
            }
            else if (rootConcepts.Contains(this))
            {
                conceptManager.RemoveRootConcept(this);
            }
        }

        private void UpdateSelfAndSubConcepts()
        {
            foreach (var concept in SelfAndAllSubConcepts)
            {
                concept.RefreshDictionaries();
            }
        }

        private string GetConceptCodeAttribute() => Registry.ConceptsPackageRegistry.GetConceptCodeAttribute(SuperConcept?.Id ?? Guid.Empty);

        /// <summary>
        /// Every string attribute value is reassigned under the attribute code for the new parent,
        /// with ToList as a snapshot because assignment changes StringAttributes.
        /// </summary>
        private void UpdateAttributesOnSuperConceptChanged()
        {
            var attributeCode = GetConceptCodeAttribute();
            foreach (var stringAttribute in StringAttributes.ToList())
            {
                StringAttributeOwnerBehavior.AssignStringAttribute(Registry.CommonModelRegistry, attributeCode, stringAttribute.Value);
            }
        }

        /// <summary>
        /// Moves ancestors to the front of the stored list in order: parent, grandparent, and so
        /// on. Example: [G, P] with P as parent becomes [P, G] by Move(1, 0); G then already sits
        /// at index 1. The loop stops one short of Count because the last ancestor falls into the
        /// final slot.
        /// </summary>
        private void OrderAllSuperConcepts()
        {
            var ancestor = SuperConcept;
            if (ancestor is null)
            {
                return;
            }

            var index = 0;
            var indexOfAncestor = Data.AllSuperConcepts.IndexOf(ancestor.Data);
            for (var count = Data.AllSuperConcepts.Count - 1; index < count; index++)
            {
                if (indexOfAncestor != index)
                {
                    Data.AllSuperConcepts.Move(indexOfAncestor, index);
                }

                ancestor = ancestor.SuperConcept;
                if (ancestor is null)
                {
                    break;
                }

                indexOfAncestor = Data.AllSuperConcepts.IndexOf(ancestor.Data);
            }
        }

        /// <summary>
        /// For an inherited entry, this looks up the owning concept's own entry for the same
        /// property source, registers the pair with the manager and returns that owner entry. It
        /// returns null when the entry is not inherited or the source has no owner contract.
        /// </summary>
        private IConceptPropertySource RegisterInheritor(IConceptManager conceptManager, IConceptPropertySource conceptPropertySource)
        {
            if (!conceptPropertySource.IsInherited)
            {
                return null;
            }

            var propertySource = conceptPropertySource.PropertySource;
            var contract = (IConcept)propertySource?.OwnerContract;
            if (contract is null)
            {
                return null;
            }

            var inheritedConceptPropertySource = contract.GetRoleConceptPropertySource(propertySource);
            conceptManager.RegisterInheritor(conceptPropertySource, contract, inheritedConceptPropertySource);
            return inheritedConceptPropertySource;
        }

        IContractData IContract.Data => Data;

        public void RecalculateContractPropertySourcesPositions(IContractPropertySource initiator, bool exceptInitiator) => _contractBehavior.RecalculateContractPropertySourcesPositions(initiator, exceptInitiator);

        /// <summary>
        /// Subscribing IsHidden here keeps it reacting to Options changes even if nothing has read
        /// it yet.
        /// </summary>
        public override void SignAllDerived()
        {
            base.SignAllDerived();
            IsHiddenMember.SubscribeValue();
        }

        /// <summary>
        /// After the base class handles the change, data changes of these four members are raised
        /// as PropertyChanged under the same names; other names pass through without a notification
        /// here.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(AbsCodeHash):
                    OnPropertyChanged(nameof(AbsCodeHash));
                    break;
                case nameof(Options):
                    OnPropertyChanged(nameof(Options));
                    break;
                case nameof(SuperConcept):
                    OnPropertyChanged(nameof(SuperConcept));
                    break;
                case nameof(Name):
                    OnPropertyChanged(nameof(Name));
                    break;
            }
        }
    }
}
