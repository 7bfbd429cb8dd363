/*
 * Models one group node in a reference catalog tree. The same node serves as a property owner, a
 * document owner, a link scope and a formula scope. Most property, contract and qualifier calls
 * are forwarded to a property-value-owner behavior that the constructor obtains from registry
 * factories; link-scope work goes to a second behavior and location lookup to a third. Derived
 * values are built lazily through MembersFactory and recomputed when their publishers fire:
 * documents, scopes, elements, the tile image and the element-factory flag. Change notifications
 * walk down ChildNodes and end in the registry's auto-modified registration, while moves, copies
 * and scope queries read the parent group and parent catalog.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Statistic;
using Welletec.Polynom.Common.Cache;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    /// <summary>
    /// Adds property ownership, documents, scopes and element creation to the tree behavior
    /// inherited from MultiGroup. Both the interface members and the overrides below read and write
    /// the same IGroupData.
    /// </summary>
    public class Group : MultiGroup, IGroup
    {
        /// <summary>
        /// Link-scope behavior bound to this group. It serves the LinkDefinitionEnds roles and
        /// builds the table-property-row scope items used by GetScopeItems and
        /// GetFormulaAppointedOwners.
        /// </summary>
        private readonly ILinkScopeBehavior _linkScopeBehavior;
        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
        /// <summary>
        /// Receives almost every property, contract and protection call made on this group, so most
        /// public members are one-line redirects to it.
        /// </summary>
        private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;
        /// <summary>
        /// Entry point to every package registry, factory, query system and object filter used
        /// below. It is assigned before the behaviors because the constructor reaches their
        /// factories through it.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Collection members held through weak references. Each field is passed by ref to a
        /// MembersFactory.Ensure... call, so the factory can store the member it builds in that
        /// field.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IOwnedDocument>>? _allDocumentsMember;
        private WeakReference<ICalculatedCollectionMember<IConcept>>? _autoAppointedConceptsMember;
        private WeakReference<IStoredCollectionMember<IGroup>>? _childNodesMember;
        private WeakReference<IStoredCollectionMember<IDocument>>? _documentMember;
        private WeakReference<ICalculatedCollectionMember<IElement>>? _elementsMember;
        private WeakReference<IStoredCollectionMember<IGroup>>? _groupsMember;
        /// <summary>
        /// Held strongly rather than weakly and built on first use by HasElementFactoryMember.
        /// SignAllDerived also touches it so that it gets subscribed.
        /// </summary>
        private ICalculatedMember<bool>? _hasElementFactoryMember;
        private WeakReference<IStoredCollectionMember<IOwnedDocument>>? _ownerDocumentsDataMember;
        private WeakReference<ICalculatedCollectionMember<IOwnerScope>>? _scopesMember;
        /// <summary>
        /// Strong, lazily filled cache for the tile image member, which is built by
        /// TileImageMember.
        /// </summary>
        private ICalculatedMember<IProperty>? _tileImageMember;
        /// <summary>
        /// Caches the direct picture property, so DeriveTileImage and SubscribeTileImage return the
        /// same instance.
        /// </summary>
        private IDirectProperty? _tileImageProperty;

        /// <summary>
        /// Runs the base constructor first, then keeps the registry and creates the three
        /// behaviors. Each behavior receives this instance as its owner.
        /// </summary>
        public Group(IGroupData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
            
            _propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
            
            _linkScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreateLinkScopeBehavior(this);

            _locateableApiObjectBehavior =
                _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
        }

        /// <summary>
        /// Class identifier in Location database (product or documents) of the element
        /// </summary>
        public static string LocationClassId => "GroupData";

        /// <summary>
        /// Runtime class of the object in Location (product or documents)
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass => GroupData.RunTimeClass();

        /// <summary>
        /// Builds the member once, with three callbacks: a derive function that reads the current
        /// factory, a subscription on the data's ElementFactory member, and a reverse-derive
        /// function. The reverse-derive callback is what turns a write to HasElementFactory into
        /// creating or deleting a factory.
        /// </summary>
        private ICalculatedMember<bool> HasElementFactoryMember
        {
            get
            {
                if (_hasElementFactoryMember is null)
                {
                    _hasElementFactoryMember = MembersFactory.CreateCalculatedMember<bool>(this,
                        DeriveHasElementFactory, "HasElementFactory", SubscribeHasElementFactory,
                        ReverseDeriveHasElementFactory);
                }

                return _hasElementFactoryMember;
            }
        }

        /// <summary>
        /// Each read asks the factory for a conceptual property tied to the group concept and the
        /// name definition. Nothing is cached in this class.
        /// </summary>
        private IConceptualProperty NameProperty => CreateReferenceCatalogNodeConceptualProperty(
            _registry.PropertyDefinitionsPackageRegistry.NamePropDef);

        /// <summary>
        /// Built in the same way as NameProperty, but with the description definition.
        /// AfterSetDescriptionAttribute uses it to mirror the data value into the property.
        /// </summary>
        private IConceptualProperty DescriptionProperty => CreateReferenceCatalogNodeConceptualProperty(
            _registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef);

        /// <summary>
        /// Bound to the applicability concept rather than the group concept.
        /// AfterSetValueApplicability assigns through it whenever the Applicability setter actually
        /// changes the stored value.
        /// </summary>
        private IConceptualProperty ApplicabilityProperty => CreateConceptualProperty(
            _registry.ConceptsPackageRegistry.ApplicabilityConcept,
            _registry.PropertyDefinitionsPackageRegistry.ApplicabilityPropDef);

        /// <summary>
        /// Combines documents owned by this group with those owned by its ancestor groups;
        /// DeriveAllDocuments and SubscribeAllDocuments supply the values and the change sources.
        /// </summary>
        private ICalculatedCollectionMember<IOwnedDocument> AllDocumentsMember =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _allDocumentsMember, this, DeriveAllDocuments,
                SubscribeAllDocuments, nameof(AllDocuments));

        /// <summary>
        /// The direct picture property is created once with default options and reused on every
        /// later read.
        /// </summary>
        private IProperty TileImageProperty => _tileImageProperty ??= _registry.OwnershipPackageRegistry
            .ModelObjectsFactory.CreateDirectProperty(this,
                _registry.PropertyDefinitionsPackageRegistry.PicturePropDef, OwnerPropertyOptions.Default);

        /// <summary>
        /// A calculated member whose value and change source are both the cached picture property.
        /// </summary>
        private ICalculatedMember<IProperty> TileImageMember => _tileImageMember ??=
            MembersFactory.CreateCalculatedMember<IProperty>(this, DeriveTileImage, nameof(TileImage),
                SubscribeTileImage);

        /// <summary>
        /// Wraps the inherited AllFilteredElements collection. That collection is cast element by
        /// element to IElement and is also the only publisher, so the collection refreshes when the
        /// filtered set changes.
        /// </summary>
        public IModelCollection<IElement> Elements =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _elementsMember, this,
                CalculateElements, GetPublishersForElementsCollection, nameof(Elements)).Collection;

        /// <summary>
        /// Reading derives whether a live factory exists. Writing goes through
        /// ReverseDeriveHasElementFactory, which creates or deletes the factory.
        /// </summary>
        public bool HasElementFactory
        {
            get => HasElementFactoryMember.Value;
            set => HasElementFactoryMember.Value = value;
        }

        /// <summary>
        /// Passes this group's own settings, so the recursive method treats the call as one for
        /// this node's settings; forceRecursive can push the change to the children even if these
        /// settings do not inherit.
        /// </summary>
        public override void OnTableSettingsChanged(bool forceRecursive)
        {
            OnGroupTableSettingsChangedRecursive(TableSettingsStorable, forceRecursive);
        }

        /// <summary>
        /// Hides the base Data with the concrete IGroupData type; the cast assumes the base stores
        /// IGroupData, as the constructor requires.
        /// </summary>
        public new IGroupData Data => (IGroupData) base.Data;

        public override IInheritableTableSettings TableSettingsStorable
        {
            get => base.TableSettingsStorable;
            // The value is stored in the base first, then propagated from this node, so every
            // child reading the base property already sees the new settings.
            set
            {
                base.TableSettingsStorable = value;
                OnGroupTableSettingsChangedRecursive(TableSettingsStorable);
            }
        }

        /// <summary>
        /// Decides whether this node is notified and whether the change descends further. Suppose
        /// parent P passes its settings S. Child A has no settings and is notified; the change also
        /// descends into A's children. Child B has its own settings with Inherit true; B is not
        /// notified and the walk stops at B. Child C has its own settings with Inherit false; C is
        /// not notified, but the walk continues into C's children carrying S.
        /// </summary>
        public void OnGroupTableSettingsChangedRecursive(IInheritableTableSettings inheritableTableSettings,
            bool forceRecursive = false)
        {
            var setState = true;
            var notifyGroup = true;

            // Compares references, because the operands are interface-typed. If the argument and
            // the node's own settings are both null, the result is true; a node with no settings
            // is then notified and continues the walk, as in the else branch.
            var isChildInheritableSettings = inheritableTableSettings == TableSettingsStorable;
            // A node without stored settings counts as inheriting.
            var inheritCurrentTableSettings = TableSettingsStorable?.Inherit ?? true;

            if (isChildInheritableSettings)
            {
                if (!inheritCurrentTableSettings)
                {
                    setState = false;
                }
            }
            else
            {
                if (TableSettingsStorable is not null)
                {
                    notifyGroup = false;
                    if (inheritCurrentTableSettings)
                    {
                        setState = false;
                    }
                }
            }

            // forceRecursive only overrides the stopping rule at the first level. The recursive
            // call below omits it, so it falls back to false for descendants.
            if (forceRecursive)
            {
                setState = true;
            }

            if (notifyGroup)
            {
                OnGroupChanged();
            }

            if (setState)
            {
                // The children always receive the settings that started the walk, not their own.
                // That is what makes the comparison at the top false for children that store their
                // own settings.
                foreach (var group in ChildNodes)
                {
                    group.OnGroupTableSettingsChangedRecursive(inheritableTableSettings);
                }
            }
        }

        /// <summary>
        /// Objects realized from this group are elements, so the runtime class reported is
        /// ElementData's.
        /// </summary>
        public override IRunTimeClass RealizersRunTimeClass => ElementData.RunTimeClass();
        /// <summary>
        /// An inheritable concept reaches the whole subtree through
        /// OnGroupChangedRecursive(concept). A non-inheritable one marks only this group as
        /// modified.
        /// </summary>
        public override void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept)
        {
            if (concept.IsInheritable)
            {
                OnGroupChangedRecursive(concept);
            }
            else
            {
                OnGroupChanged();
            }
        }

        public override void OnAppointedConceptChangedRecursive()
        {
            OnGroupChangedRecursive();
        }

        public override void OnAppointedConceptChanged()
        {
            OnGroupChanged();
        }

        /// <summary>
        /// Marks this group and then every descendant in pre-order, with no filtering and no
        /// inheritance checks.
        /// </summary>
        public void OnGroupChangedRecursive()
        {
            OnGroupChanged();
            foreach (var group in ChildNodes)
            {
                group.OnGroupChangedRecursive();
            }
        }

        /// <summary>
        /// Lists this group's elements first, then the table property rows that the link-scope
        /// behavior finds for this group and its direct GroupElements.
        /// </summary>
        public override IReadOnlyCollection<IPropertyOwner> GetFormulaAppointedOwners()
        {
            var formulaAppointedOwners = new List<IPropertyOwner>();
            
            formulaAppointedOwners.AddRange(Elements);
            formulaAppointedOwners.AddRange(_linkScopeBehavior.GetTablePropertyRowsForPropertyOwners(GetScopeMembersPropertyOwners()));

            return formulaAppointedOwners;
        }

        /// <summary>
        /// Walks the subtree through Groups, which wraps the same Data.ChildNodes as ChildNodes.
        /// Each node marks itself modified before passing the formula on to its children.
        /// </summary>
        public override void OnAppointedFormulaChanged(IAppointedFormula appointedFormula)
        {
            OnGroupChanged();
            foreach (var group in Groups)
            {
                group.OnAppointedFormulaChanged(appointedFormula);
            }
        }

        /// <summary>
        /// Recomputed on every read, counting objects with no delete options, through the
        /// registry's id generator.
        /// </summary>
        public override IReadOnlyList<IStatisticItem> Statistic => GroupStatisticExtensions
            .GetStatistic(this, StatisticOptions.Objects, GroupDeleteStatisticOptions.None,
                _registry.CommonModelRegistry.ObjectIdGenerator, _registry.CommonModelRegistry).Items;

        /// <summary>
        /// Despite the name, the registry is asked for an element under this group. The Guid
        /// overload keeps the caller's id; the other overload lets the registry choose one.
        /// </summary>
        public override IGroupPropertyOwner CreateGroupPropertyOwner(Guid id, string name, byte protection)
        {
            return _registry.StandardReferencesPackageRegistry.CreateElement(id, this, name, protection);
        }

        public override IGroupPropertyOwner CreateGroupPropertyOwner(string name, byte protection)
        {
            return _registry.StandardReferencesPackageRegistry.CreateElement(this, name, protection);
        }

        /// <summary>
        /// Narrows the base catalog to ICatalog. Reference-related code such as DerivedReference
        /// and IsDestinationCatalogSuitableForMoving relies on this cast.
        /// </summary>
        public new ICatalog ParentCatalog
        {
            get => (ICatalog) base.ParentCatalog;
            set => base.ParentCatalog = value;
        }

        /// <summary>
        /// Wraps BaseParentGroup. A null value means the group sits directly under its catalog;
        /// CanMoveTo and MoveTo depend on this.
        /// </summary>
        public IGroup ParentGroup
        {
            get => (IGroup) base.BaseParentGroup;
            set => base.BaseParentGroup = value;
        }

        /// <summary>
        /// Each read wraps the data's factory object through the model factory, so two reads may
        /// yield two wrapper instances.
        /// </summary>
        public IElementFactory ElementFactory =>
            (IElementFactory) _registry.ModelObjectsFactory.Create(Data.ElementFactory);


        /// <summary>
        /// A stored collection over Data.ChildNodes. Every recursive notification and scope walk in
        /// this class goes through it.
        /// </summary>
        public IModelCollection<IGroup> ChildNodes => MembersFactory
            .EnsureStoredCollectionMember(ref _childNodesMember, Data.ChildNodes, this, nameof(ChildNodes)).Collection;

        #region IPropertyValueOwner implementation

        #region IPropertyOwner implementation

        IPropertyValueOwnerData IPropertyOwner.Data => Data;

        /// <summary>
        /// Stored and read by the property-value-owner behavior. ProcessMemberChangedEvent relays
        /// data-side Hash changes as Hash property changes.
        /// </summary>
        public int Hash
        {
            get => _propertyValueOwnerBehavior.Hash;
            set => _propertyValueOwnerBehavior.Hash = value;
        }

        public ApplicabilityKind Applicability
        {
            // Read straight from the data object, so a value written through
            // SetApplicabilityDirectly is visible at once.
            get => ((IApplicableApiObjectData) Data).Applicability;
            set
            {
                // The old value and the new value are both read back from the data, not taken from
                // the argument. The mirroring Assign runs only on a real change, which also stops
                // OnPropertyValueChanged and this setter from triggering each other again.
                var oldValue = Applicability;
                SetApplicabilityDirectly(value);
                var newValue = Applicability;

                if (oldValue != newValue)
                {
                    AfterSetValueApplicability(newValue);
                }
            }
        }

        public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;

        #endregion

        #region IDocumentOwner implementation

        IDocumentOwnerData IDocumentOwner.Data => Data;

        public IModelCollection<IOwnedDocument> AllDocuments => AllDocumentsMember.Collection;

        #endregion

        #region IContractRoleSourceObject implementation

        public IModelCollection<IContract> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;

        #region IContractRoleObject implementation

        public IContractRealization EnsureRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);
        }

        public IContractRealization GetRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);
        }

        public bool RemoveRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);
        }

        #endregion

        public IModelCollection<IContract> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;

        #endregion

        public IModelCollection<IConcept> AutoAppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(
            ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts,
            SubscribeAutoAppointedConcepts, nameof(AutoAppointedConcepts)).Collection;

        public IModelCollection<IAppointedFormula> AutoAppointedFormulas => GetEmptyCollection<IAppointedFormula>();

        public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;

        #region IContractRoleSourceObject implementation

        public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;

        #region IContractRoleObject implementation

        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);
        }

        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);
        }

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);
        }

        #endregion

        public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;

        #endregion

        /// <summary>
        /// Follows the parent catalog's reference; it is null when there is no parent catalog.
        /// </summary>
        public override IReference? DerivedReference => ParentCatalog?.Reference;

        #region IContractRoleSourceObject implementation

        public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;

        #region IContractRoleObject implementation

        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);
        }

        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);
        }

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);
        }

        #endregion

        public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

        #endregion

        /// <summary>
        /// A stored collection over the data's Document collection, distinct from
        /// OwnerDocumentsData, which holds the owner-document link objects.
        /// </summary>
        public IModelCollection<IDocument> Documents => MembersFactory.EnsureStoredCollectionMember(ref _documentMember,
            ((IDocumentOwnerData)Data).Document, this, nameof(Documents)).Collection;

        /// <summary>
        /// A null document is passed on to the data layer as null data. The returned link object is
        /// wrapped by the documents package factory.
        /// </summary>
        public IOwnedDocument EnsureRoleDocument(IDocument? obj)
        {
            return _registry.DocumentsPackageRegistry.ModelObjectsFactory
                .CreateOwnerDocuments(((IDocumentOwnerData) Data).EnsureRoleDocument(obj?.Data));
        }

        public IOwnedDocument? GetRoleDocument(IDocument obj)
        {
            return _registry.DocumentsPackageRegistry.ModelObjectsFactory
                .CreateOwnerDocuments(((IDocumentOwnerData) Data).GetRoleDocument(obj?.Data));
        }

        public bool RemoveRoleDocument(IDocument? obj)
        {
            return ((IDocumentOwnerData) Data).RemoveRoleDocument(obj?.Data);
        }

        public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;

        public IModelCollection<ILinkDefinitionEnd> LinkDefinitionEnds => _linkScopeBehavior.LinkDefinitionEnds;

        public ILinkDefinitionEndScope EnsureRoleLinkDefinitionEnds(ILinkDefinitionEnd obj)
        {
            return _linkScopeBehavior.EnsureRoleLinkDefinitionEnds(obj);
        }

        public ILinkDefinitionEndScope GetRoleLinkDefinitionEnds(ILinkDefinitionEnd obj)
        {
            return _linkScopeBehavior.GetRoleLinkDefinitionEnds(obj);
        }

        public bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEnd obj)
        {
            return _linkScopeBehavior.RemoveRoleLinkDefinitionEnds(obj);
        }

        public IModelCollection<ILinkDefinitionEndScope> LinkDefinitionEndScopeData =>
            _linkScopeBehavior.LinkDefinitionEndScopeData;

        /// <summary>
        /// Link objects between this group and its documents. DeriveAllDocuments reads them for
        /// this group and for each ancestor group.
        /// </summary>
        public IModelCollection<IOwnedDocument> OwnerDocumentsData => MembersFactory
            .EnsureStoredCollectionMember(ref _ownerDocumentsDataMember,
                ((IDocumentOwnerData) Data).OwnedDocumentData, this, nameof(OwnerDocumentsData)).Collection;

        public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;

        public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;

        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
        {
            return _propertyValueOwnerBehavior.EnsureRolePropDef(obj);
        }

        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj)
        {
            return _propertyValueOwnerBehavior.GetRolePropDef(obj);
        }

        public bool RemoveRolePropDef(IPropertyDefinition obj)
        {
            return _propertyValueOwnerBehavior.RemoveRolePropDef(obj);
        }

        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy)
        {
            return _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);
        }

        public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;

        public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;

        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);
        }

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);
        }

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);
        }

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);
        }

        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);
        }

        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);
        }

        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);
        }

        public IProperty? GetProperty(IPropertyQualifier qualifier, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);
        }

        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
        {
            return _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);
        }

        #endregion

        #region IScopeContainer implementation

        #region IOwnerObject implementation

        IOwnerScopeData IOwnerScope.Data => Data;
        IScopeData ILinkScope.Data => Data;

        /// <summary>
        /// Calculated from the ancestor groups, the parent catalog and its reference
        /// (DeriveScopes), and refreshed by the publishers in SubscribeScopes.
        /// </summary>
        public IModelCollection<IOwnerScope> Scopes => MembersFactory.EnsureCalculatedCollectionMember(ref _scopesMember, this, DeriveScopes, SubscribeScopes, nameof(Scopes)).Collection;

        #endregion

        #endregion

        #region IPropertyValueOwner implementation

        public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;

        #endregion

        #region IDeleteableApiObject implementation

        /// <summary>
        /// Removes the registry sequence keyed by this group's Id and, when there is a parent
        /// group, registers that parent as auto-modified with the flag set to true.
        /// </summary>
        public void PrepareDelete()
        {
            _registry.CommonModelRegistry.DeleteSequence(Id);

            if (ParentGroup is not null)
            {
                _registry.RegisterAutoModifiedObject(ParentGroup, true);
            }
        }

        #endregion

        #region IPropertyValueOwnerBehavior redirect methods

        public IContractRealization? RealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.RealizeContract(contract);
        }

        public bool CanRealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.CanRealizeContract(contract);
        }

        public bool CanDerealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.CanDerealizeContract(contract);
        }

        public bool Contains(IConcept concept)
        {
            // not applicable
            return false;
        }

        #endregion

        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

        /// <summary>
        /// Only values of the built-in reference-node concepts are mirrored back into the data:
        /// name, description and applicability, each cast to its expected value type. A null new
        /// value writes null through the Set...Directly methods. Every call, built-in or not, ends
        /// by marking the group modified.
        /// </summary>
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue,
            IContract concept, IPropertyDefinition propDef)
        {
            if (BuiltInConcepts().Contains(concept))
            {
                if (propDef == _registry.PropertyDefinitionsPackageRegistry.NamePropDef)
                {
                    SetNameDirectly(((IStringPropertyValue?) newPropertyValue)?.Value);
                }
                else if (propDef == _registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef)
                {
                    SetDescriptionDirectly(((IRtfPropertyValue?) newPropertyValue)?.Value);
                }
                else if (propDef == _registry.PropertyDefinitionsPackageRegistry.ApplicabilityPropDef)
                {
                    // Goes through the public setter, so a changed value is assigned back to
                    // ApplicabilityProperty. The old/new check in that setter ends the round trip
                    // once both sides agree.
                    Applicability = _registry.ApplicablePackageRegistry.GetApplicabilityKind(newPropertyValue);
                }
            }

            OnGroupChanged();
        }
        
        public bool DerealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.DerealizeContract(contract);
        }

        /// <summary>
        /// Tree-level node creation always produces a group, through the same registry call as
        /// CreateGroup.
        /// </summary>
        public override IBaseGroup CreateNode(string name)
        {
            return CreateGroup(name);
        }

        public IGroup CreateGroup(string name)
        {
            return _registry.StandardReferencesPackageRegistry.CreateGroup(this, name);
        }

        /// <summary>
        /// Sets Applicability after base initialization, so the setter's change check can also fill
        /// the applicability property when the stored value differs from Allowed.
        /// </summary>
        public override void Init(string name)
        {
            base.Init(name);
            Applicability = ApplicabilityKind.Allowed;
        }

        /// <summary>
        /// Returns the count cached for this identifier and owner type when one exists. Otherwise
        /// it unions every search query for owners scoped by this group and stores the result. With
        /// queries A, B and C, the count comes from A.UnionWith(B).UnionWith(C). With no queries
        /// the count is 0, and that 0 is cached as well.
        /// </summary>
        public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var coreObjectIdentifier = Identifier;
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(coreObjectIdentifier,
                    out var scopeCount))
            {
                return scopeCount;
            }

            var query = _registry.QueriesSystem.RequestGroupAsScopeQueriesWhereGroupIsIn<TPropertyOwner>(new List<IGroup>() {this}).ToList();

            var resultSearchQuery = !query.Any() 
                ? null 
                : query.Skip(1)
                    .Aggregate(query.First(), (current, searchQuery) => current.UnionWith(searchQuery, false));

            scopeCount = resultSearchQuery?.Count() ?? 0;

            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(coreObjectIdentifier, scopeCount);
            return scopeCount;
        }

        public override IList<IContract> GetScopeContracts()
        {
            return _registry.QueriesSystem.RequestGroupScopeContracts(this);
        }

        public IProperty? TileImage => TileImageMember.Value;

        /// <summary>
        /// An iterator: nothing is computed until the caller enumerates, and the sections run in
        /// the order elements, groups, link instances, table rows. outScopeItems spans the whole
        /// enumeration, so an item yielded in an earlier batch is dropped from every later one.
        /// Empty batches are never yielded.
        /// </summary>
        public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var ownerType = new PropertyOwnerType(typeof(T));
            var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
            var objectIdGenerator = _registry.CommonModelRegistry.ObjectIdGenerator;

            if (ownerType.IsInterface || ownerType.IsElement)
            {
                // The Where clause adds each item to the shared set as a side effect, and ToList
                // forces that to happen before the next section reads the set.
                var formulaElementScopeItems = GetChildElementsForGetScopeItems()
                    .Select(t => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(t, objectIdGenerator))
                    .Where(t => outScopeItems.Add(t))
                    .ToList();

                if (formulaElementScopeItems.Count > 0)
                {
                    yield return formulaElementScopeItems;
                }

                // Descendant groups contribute their own batches, filtered again against this
                // call's set.
                foreach (var formulaElementScopeItems1 in GetScopeItemsFromChildren<IElement>(outScopeItems))
                {
                    yield return formulaElementScopeItems1;
                }
            }

            if (ownerType.IsInterface || ownerType.IsGroup)
            {
                var groupScopeItems = GetChildGroupsForGetScopeItems()
                    .Select(t => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(t, objectIdGenerator))
                    .Where(t => outScopeItems.Add(t))
                    .ToList();

                if (groupScopeItems.Count > 0)
                {
                    yield return groupScopeItems;
                }

                foreach (var formulaGroupScopeItems in GetScopeItemsFromChildren<IGroup>(outScopeItems))
                {
                    yield return formulaGroupScopeItems;
                }
            }

            if (ownerType.IsInterface || ownerType.IsLinkInstance)
            {
                // Produces one batch per element, holding the live instances of that element's
                // links. An element whose links carry no new instances produces nothing.
                foreach (var linkInstanceScopeItems in GetChildLinkInstancesForGetScopeItems(GetChildElementsForGetScopeItems()))
                {
                    var formulaLinkInstanceScopeItems = linkInstanceScopeItems
                        .Select(linkInstance => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(linkInstance, objectIdGenerator))
                        .Where(scopeItem => outScopeItems.Add(scopeItem)).ToList();

                    if (formulaLinkInstanceScopeItems.Count > 0)
                    {
                        yield return formulaLinkInstanceScopeItems;
                    }
                }

                foreach (var formulaLinkInstanceScopeItems in GetScopeItemsFromChildren<ILinkInstance>(outScopeItems))
                {
                    yield return formulaLinkInstanceScopeItems;
                }
            }

            if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
            {
                // Materialized because the elements are read twice, for the link instances and for
                // the union. Union drops owners that compare equal.
                var elements = GetChildElementsForGetScopeItems().ToList();
                var linkInstances = GetChildLinkInstancesForGetScopeItems(elements).SelectMany(instances => instances);
                var groups = GetChildGroupsForGetScopeItems();
                var propertyOwners = elements
                    .Union<IPropertyOwner>(linkInstances)
                    .Union(groups)
                    .ToList();

                // The batches from concept-assigned rows and from directly assigned rows come
                // straight from the link-scope behavior, without the shared set. Only the
                // descendants' rows are filtered through outScopeItems.
                foreach (var tablePropertyRowScopeItem in _linkScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(propertyOwners))
                {
                    if (tablePropertyRowScopeItem.Count > 0)
                    {
                        yield return tablePropertyRowScopeItem;
                    }
                }

                foreach (var tablePropertyRowScopeItem in _linkScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(propertyOwners))
                {
                    if (tablePropertyRowScopeItem.Count > 0)
                    {
                        yield return tablePropertyRowScopeItem;
                    }
                }

                foreach (var formulaGroupScopeItems in GetScopeItemsFromChildren<ITablePropertyRow>(outScopeItems))
                {
                    yield return formulaGroupScopeItems;
                }
            }
        }

        /// <summary>
        /// Caches, per identifier, the identifiers returned by each scope query for this group.
        /// Each query is de-duplicated by Distinct and the results are appended in order, so an
        /// identifier found by two queries appears twice in the list.
        /// </summary>
        public override IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return cache.GetOrCreate(Identifier, ()=>
            {
                var ownerIdentifiers = new List<CoreObjectIdentifier>();

                var queriesSystem = _registry.QueriesSystem;
                var searchQueries = queriesSystem.RequestGroupAsScopeQueriesWhereGroupIsIn<T>(new List<IGroup>(){this});

                foreach (var searchQuery in searchQueries)
                {
                    ownerIdentifiers.AddRange(searchQuery.Distinct().Execute());
                }

                return ownerIdentifiers;
            });
        }

        /// <summary>
        /// A lazy filter: each item is tested by ContainsPropertyValueOwner only when the result is
        /// enumerated.
        /// </summary>
        public override IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
        }

        /// <summary>
        /// Trace: a target equal to the current parent returns false. A null target means "move to
        /// the catalog root" and is allowed only when the group now has a parent. Any other target
        /// must belong to a catalog with the same Reference, must not be this group, and must not
        /// have this group among its ancestors, so a group cannot move under itself.
        /// </summary>
        public override bool CanMoveTo(IBaseGroup parentNode)
        {
            if (parentNode == ParentGroup)
            {
                return false;
            }

            if (parentNode is null)
            {
                return ParentGroup is not null;
            }

            return IsDestinationCatalogSuitableForMoving(parentNode.BaseCatalog) && parentNode != this && !parentNode.AllParentNodes.Contains(this);
        }

        public IElementFactory? CreateElementFactory()
        {
            return _registry.ElementFactoriesPackageRegistry.CreateElementFactory(this);
        }

        /// <summary>
        /// Allowed only toward a catalog sharing the current catalog's Reference, and not when the
        /// group already sits at the root of that same catalog.
        /// </summary>
        public bool CanMoveTo(ICatalog? destinationCatalog)
        {
            var isSuitableCatalog = IsDestinationCatalogSuitableForMoving(destinationCatalog);
            var isAlreadyInCatalog = Equals(destinationCatalog, ParentCatalog) && ParentGroup == null;

            return isSuitableCatalog && !isAlreadyInCatalog;
        }

        /// <summary>
        /// The catalog is set before the parent group is cleared, and the old parent is remembered
        /// so that it can be marked modified after detaching. OnCatalogChange then resets the
        /// catalog serial numbers of all elements now in scope.
        /// </summary>
        public bool MoveTo(ICatalog? destinationCatalog)
        {
            if (!CanMoveTo(destinationCatalog))
            {
                return false;
            }

            ParentCatalog = destinationCatalog;

            var baseGroup = ParentGroup;
            ParentGroup = null;

            OnGroupChanged();
            if (baseGroup is not null)
            {
                _registry.RegisterAutoModifiedObject(baseGroup, false);
            }

            OnCatalogChange();

            return true;
        }

        /// <summary>
        /// The old catalog and old parent are captured before the base move changes them. After the
        /// move, the group, the new parent and the old parent are registered as modified. Serial
        /// numbers are reset only when the catalog reference actually changed.
        /// </summary>
        public override bool MoveTo(IBaseGroup parentNode)
        {
            var oldParentCatalog = ParentCatalog;
            var oldbaseGroup = ParentGroup;

            if (!base.MoveTo(parentNode))
            {
                return false;
            }

            OnGroupChanged();
            if (parentNode is not null)
            {
                _registry.RegisterAutoModifiedObject(parentNode, false);
            }

            if (oldbaseGroup is not null)
            {
                _registry.RegisterAutoModifiedObject(oldbaseGroup, false);
            }

            if (oldParentCatalog != ParentCatalog)
            {
                OnCatalogChange();
            }

            return true;
        }

        /// <summary>
        /// Every contract property source gets the same right: the access right stored on the
        /// group's data.
        /// </summary>
        public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
        {
            return ((IAccessControlObject) Data).Right;
        }

        /// <summary>
        /// The data object is the single publisher to watch for right changes, matching
        /// GetRightForPropertyByContractPropertySource.
        /// </summary>
        public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
        {
            return new List<IPublisher>() {Data};
        }

        public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
        {
            return _propertyValueOwnerBehavior.GetProperties(options);
        }

        public bool Prefetched { get; set; }

        public void SetProtection(byte protection)
        {
            _propertyValueOwnerBehavior.SetProtection(protection);
        }

        public bool TryGetProtection(out byte protection)
        {
            return _propertyValueOwnerBehavior.TryGetProtection(out protection);
        }

        public IEnumerable<IContract> GetAllContracts(IConceptAppointer? conceptAppointer = null)
        {
            return _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);
        }

        public void ClonePropertyValue(IConceptPropertySource conceptPropertySource)
        {
            _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);
        }

        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier)
        {
            return _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);
        }

        public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue? propertyValue,
            IMeasureUnit? measureUnit, IContractRealization? contractRealization = null)
        {
            _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit,
                contractRealization);
        }

        public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue,
            IMeasureUnit measureUnit)
        {
            return _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);
        }

        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
        {
            return _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);
        }

        public void ClonePropertyValues(IContract contract)
        {
            _propertyValueOwnerBehavior.ClonePropertyValues(contract);
        }

        public void StaticDelete(IContractPropertySource conceptPropertySource,
            IContractRealization? contractRealization = null)
        {
            _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);
        }

        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
        {
            return _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);
        }

        public IPropertyImplementation? CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier)
        {
            return _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier,
                targetPropertyOwner,
                clonedPropertyQualifier);
        }

        public void StaticAssignLinked(IContractPropertySource contractPropertySource,
            IPropertyOwner destinationPropertyOwner)
        {
            _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);
        }

        public void CopyPropertyValues(IPropertyOwner dstOwner)
        {
            _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);
        }

        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);
        }

        /// <summary>
        /// Forwards to the behavior's manual realization lookup.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract)
        {
            return _propertyValueOwnerBehavior.GetManualContractRealization(contract);
        }

        public byte GetProtection()
        {
            return _propertyValueOwnerBehavior.GetProtection();
        }

        public ISet<IContract> GetRealizedContracts()
        {
            return _propertyValueOwnerBehavior.GetRealizedContracts();
        }

        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
        {
            _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);
        }

        public bool Realizes(IContract contract)
        {
            return _propertyValueOwnerBehavior.Realizes(contract);
        }

        public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue,
            IMeasureUnit? measureUnit,
            IContractRealization? contractRealization = null)
        {
            return _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit,
                contractRealization);
        }

        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
        {
            return _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();
        }

        public IGroup CreateGroup(Guid id, string name)
        {
            return _registry.StandardReferencesPackageRegistry.CreateGroup(id, this, name);
        }

        public IElement CreateElement(Guid id, string name, byte protection)
        {
            return _registry.StandardReferencesPackageRegistry.CreateElement(id, this, name, protection);
        }

        public IElement CreateElement(string name, byte protection)
        {
            return _registry.StandardReferencesPackageRegistry.CreateElement(this, name, protection);
        }

        #region ILocateableApiObject implementation

        /// <summary>
        /// Built anew on every access from this node.
        /// </summary>
        LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo =>
            new ReferenceCatalogNodeLocationableObjectInfo(this);

        #endregion ILocateableApiObject implementation

        public string GetDefaultLocation()
        {
            return _locateableApiObjectBehavior.GetDefaultLocation();
        }

        IStructureItemData IStructureItem.Data => Data;

        /// <summary>
        /// Reading the two getters creates the tile image and element-factory members if needed,
        /// then subscribes them, in addition to whatever the base signs.
        /// </summary>
        public override void SignAllDerived()
        {
            base.SignAllDerived();
            TileImageMember.SubscribeValue();
            HasElementFactoryMember.SubscribeValue();
        }

        /// <summary>
        /// Wraps the same Data.ChildNodes as ChildNodes but keeps its own member field, so the two
        /// properties return separate collection objects over the same data.
        /// </summary>
        public IModelCollection<IGroup> Groups => MembersFactory.EnsureStoredCollectionMember(ref _groupsMember, Data.ChildNodes, this, nameof(Groups)).Collection;

        private IEnumerable<IElement> CalculateElements()
        {
            return AllFilteredElements.Cast<IElement>();
        }

        private IPublisher GetPublishersForElementsCollection()
        {
            return AllFilteredElements;
        }

        /// <summary>
        /// This group is marked modified unless the overlapped appointed concept exists and is
        /// disabled; a null lookup still marks it. Children receive the IfInheritable variant, so a
        /// non-inheritable concept marks them but goes no deeper.
        /// </summary>
        public void OnGroupChangedRecursive(IAppointedConcept concept)
        {
            if(GetOverlappedAppointedConcept(concept)?.IsDisabled != true)
            {
                OnGroupChanged();
            }

            foreach (var group in ChildNodes)
            {
                group.OnAppointedConceptChangedRecursiveIfInheritable(concept);
            }
        }

        /// <summary>
        /// The single place where a group reports its own change to the registry; the false flag
        /// differs from the true used for the parent in PrepareDelete.
        /// </summary>
        public void OnGroupChanged()
        {
            _registry.RegisterAutoModifiedObject(this, false);
        }

        /// <summary>
        /// Same union as the instance GetCount, over several groups at once and without a cache. An
        /// empty list returns 0 before any query is requested.
        /// </summary>
        public static int GetCount<TPropertyOwner>(IPropertiesModelRegistry registry, IList<IGroup> groups) where TPropertyOwner : IPropertyOwner
        {
            if (groups.Count == 0)
            {
                return 0;
            }

            var query = registry.QueriesSystem.RequestGroupAsScopeQueriesWhereGroupIsIn<TPropertyOwner>(groups).ToList();

            var resultSearchQuery = !query.Any()
                ? null
                : query.Skip(1)
                    .Aggregate(query.First(), (current, searchQuery) => current.UnionWith(searchQuery, false));

            return resultSearchQuery is null ? 0 : resultSearchQuery.Count();
        }

        /// <summary>
        /// The tile image is the picture property itself, not its value. The same object also
        /// serves as the publisher in SubscribeTileImage.
        /// </summary>
        private IProperty DeriveTileImage()
        {
            return TileImageProperty;
        }

        private IPublisher? SubscribeTileImage()
        {
            return TileImageProperty;
        }

        /// <summary>
        /// Only child groups that are alive and pass the main object filter take part in scope
        /// items.
        /// </summary>
        private IEnumerable<IGroup> GetChildGroupsForGetScopeItems()
        {
            return ChildNodes.Where(t => t.IsAlive).Where(t => _registry.MainObjectsFilter.ShouldBeShown(t));
        }

        /// <summary>
        /// Returns one sequence per element, covering every link (including empty and unordered
        /// ones) and keeping only live linked instances.
        /// </summary>
        private static IEnumerable<IEnumerable<ILinkInstance>> GetChildLinkInstancesForGetScopeItems(IEnumerable<IElement> elements)
        {
            return elements.Select(element => element.LinksIncludingEmptyAndUnordered.SelectMany(link => link.LinkedInstances)
                .Where(instance => instance.IsAlive));
        }

        /// <summary>
        /// Narrows the group's element list to live elements that the main object filter allows.
        /// </summary>
        private IEnumerable<IElement> GetChildElementsForGetScopeItems()
        {
            return GetAllGroupElements().OfType<IElement>().Where(element => element.IsAlive)
                .Where(element => _registry.MainObjectsFilter.ShouldBeShown(element));
        }

        /// <summary>
        /// One temporary cache is shared by all children during this call. Each child runs its own
        /// GetScopeItems&lt;T&gt; with its own de-duplication set, and each resulting batch is then
        /// filtered again against the parent's set. Batches that end up empty are removed.
        /// </summary>
        private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsFromChildren<T>(HashSet<IPropertyOwnerScopeItem> outScopeItems) 
            where T : class, IPropertyOwner
        {
            var scopesCache = new ScopeTemporaryCacheInformation();

            return ChildNodes
                .Where(t => t.IsAlive)
                .Where(t => _registry.MainObjectsFilter.ShouldBeShown(t))
                .SelectMany(childNode => ((IPropertyOwnerScope)childNode).GetScopeItems<T>(scopesCache),
                    (_, childItems) => childItems
                        .Where(outScopeItems.Add)
                        .ToList())
                .Where(items => items.Count > 0);
        }

        /// <summary>
        /// Decides scope membership by owner kind. Elements, and both ends of a link instance, are
        /// checked through the inherited ContainsMultiElement. A group counts when this group
        /// appears among its AllParentNodes. A table row counts when its owner does; for a row, the
        /// check recurses on the owner. Any other owner kind is outside the scope.
        /// </summary>
        private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            switch (propValueOwner)
            {
                case IElement element: // свойства, принадлежащие данному элементу или любому вложенному в него уровню иерархии
                    return ContainsMultiElement(element);
                case ILinkInstance linkInstance: // свойства, принадлежащие связанным объектам
                    return ContainsMultiElement(linkInstance.SourceLinkableItem.LinkedElement)
                        || ContainsMultiElement(linkInstance.DestinationLinkableItem.LinkedElement);
                case IGroup group: // свойства, принадлежащие данной группе и любой вложенной в нее группе объектов
                    return ((IBaseGroup) group).AllParentNodes.Contains(this);
                case ITablePropertyRow tablePropertyRow: // свойства, принадлежащие объекту, который является владельцем строки свойств таблицы (ссылка на объект в строке свойств)
                    return ContainsPropertyValueOwner(tablePropertyRow.Owner);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Collects the element scope items of this group and its descendants and clears the
        /// catalog flag in each element's serial numbers. With T as IElement only element batches
        /// are produced, so each owner is cast to IElement.
        /// </summary>
        private void OnCatalogChange()
        {
            foreach (var scopeItem in this.GetScopeItems<IElement>(new ScopeTemporaryCacheInformation()).SelectMany(t => t))
            {
                ((IElement)scopeItem.PropertyOwner).SetSerialNumbers(SerialNumberFlags.Catalog, false);
            }
        }

        /// <summary>
        /// Writes the data only. It skips the change check and the property mirroring done by the
        /// Applicability setter.
        /// </summary>
        private void SetApplicabilityDirectly(ApplicabilityKind value)
        {
            ((IApplicableApiObjectData)Data).Applicability = value;
        }

        private void AfterSetValueApplicability(ApplicabilityKind value)
        {
            ApplicabilityProperty.Assign(_registry.ApplicablePackageRegistry.GetEnumPropertyValueProxy(value));
        }

        /// <summary>
        /// Yields this group's visible documents first, then those of each ancestor that is a
        /// group, in AllParentNodes order. Visibility is decided by the main object filter on each
        /// link's Document.
        /// </summary>
        private IEnumerable<IOwnedDocument> DeriveAllDocuments()
        {
            foreach (var ownedDocument in OwnerDocumentsData.Where(t =>
                         _registry.MainObjectsFilter.ShouldBeShown(t.Document)))
            {
                yield return ownedDocument;
            }

            foreach (var ownedDocument in AllParentNodes.OfType<IGroup>().SelectMany(item =>
                         item.OwnerDocumentsData.Where(t=>_registry.MainObjectsFilter.ShouldBeShown(t.Document))))
            {
                yield return ownedDocument;
            }
        }

        /// <summary>
        /// Derived from the built-in reference-node concepts alone, through the concepts registry.
        /// </summary>
        private IEnumerable<IConcept> DeriveAutoAppointedConcepts()
        {
            return _registry.ConceptsPackageRegistry.GetHighIndependentConcepts(BuiltInConcepts());
        }

        /// <summary>
        /// Yields the ancestor groups, then the parent catalog, then that catalog's reference. This
        /// order matches the change sources listed in SubscribeScopes.
        /// </summary>
        private IEnumerable<IOwnerScope> DeriveScopes()
        {
            foreach (var scopeContainer in AllParentNodes.OfType<IGroup>())
            {
                yield return scopeContainer;
            }

            var catalog = ParentCatalog;
            yield return catalog;
            yield return catalog.Reference;
        }

        /// <summary>
        /// Example: with two ancestor groups, the list starts with this group's document links and
        /// AllParentNodes, then adds two ancestor link collections and the filter option
        /// publishers. Finally it adds per-document filter publishers for every non-null document
        /// found in those link collections.
        /// </summary>
        private IList<IPublisher> SubscribeAllDocuments()
        {
            var allObjects = new List<IPublisher>()
            {
                OwnerDocumentsData,
                AllParentNodes
            };
            allObjects.AddRange(AllParentNodes.OfType<IGroup>().Select(t => t.OwnerDocumentsData));
            allObjects.AddRange(_registry.MainObjectsFilter.GetFilterOptionsPublishers());

            // Only entries that are owned-document collections are opened here; AllParentNodes and
            // the filter publishers fall out through OfType.
            var allFilteredObjects = allObjects.OfType<IModelCollection<IOwnedDocument>>()
                .SelectMany(x => x.Where(t=>t.Document is not null).Select(t => t.Document)).OfType<IModelObject>().ToList();

            allObjects.AddRange(_registry.MainObjectsFilter.GetFilteredObjectsPublishers(allFilteredObjects));
            return allObjects;
        }

        /// <summary>
        /// No publishers are returned for the auto-appointed concepts member.
        /// </summary>
        private IList<IPublisher> SubscribeAutoAppointedConcepts()
        {
            return Array.Empty<IPublisher>();
        }

        /// <summary>
        /// This group followed by its direct GroupElements; GetFormulaAppointedOwners uses the list
        /// to find table property rows.
        /// </summary>
        private IList<IPropertyOwner> GetScopeMembersPropertyOwners()
        {
            var propertyOwners = new List<IPropertyOwner>() {this};
            propertyOwners.AddRange(GroupElements);

            return propertyOwners;
        }

        /// <summary>
        /// A parent change is seen through AllParentNodes, and the catalog and its reference are
        /// watched through member proxies. These match the values yielded by DeriveScopes.
        /// </summary>
        private IList<IPublisher> SubscribeScopes()
        {
            return new IPublisher[]
            {
                AllParentNodes, // Изменение родительского справочника/группы
                new MemberProxy(this, nameof(ParentCatalog)), // Изменение родительского справочника (проверки типов Scope)
                new MemberProxy(ParentCatalog, nameof(ParentCatalog.Reference)) // Изменение родительского справочника/группы (проверки типов Scope)
            };
        }

        /// <summary>
        /// Translates data-side member names into the wrapper's property names. Hash and
        /// Applicability keep their names, and a change to the data's ElementFactory is reported as
        /// ElementFactory. Other names get only the base handling.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Data.Hash):
                    OnPropertyChanged(nameof(Hash));
                    break;
                case nameof(Data.Applicability):
                    OnPropertyChanged(nameof(Applicability));
                    break;
                case nameof(Data.ElementFactory):
                    OnPropertyChanged(nameof(ElementFactory));
                    break;
            }
        }

        /// <summary>
        /// The base copy runs first. Then each option flag adds one part: the class id,
        /// multi-catalog entries for this group's elements, links from this group's documents to
        /// the copy, and the group's own property values. The copy becomes an entry of its
        /// catalog's reference whenever the source group has an entry in its own reference.
        /// </summary>
        protected override void CopyDataToCopiedCatalogNode(IBaseGroup copyOfTheBaseGroup, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback)
        {
            base.CopyDataToCopiedCatalogNode(copyOfTheBaseGroup, options, checkProtectionCallback);

            var copyOfTheGroup = (IGroup)copyOfTheBaseGroup;
            var catalogCopyReference = copyOfTheGroup.ParentCatalog.Reference;

            if (options.HasFlag(ClassificationCopyingOptions.ClassId))
            {
                copyOfTheGroup.ClassId = ClassId;
            }

            if (options.HasFlag(ClassificationCopyingOptions.Elements))
            {
                foreach (var element in GroupElements)
                {
                    copyOfTheGroup.CreateMultiCatalogedElement(element);
                }
            }

            if (options.HasFlag(ClassificationCopyingOptions.GroupDocuments))
            {
                foreach (var document in Documents)
                {
                    document.LinkDocumentToOwner(copyOfTheGroup);
                }
            }

            if (options.HasFlag(ClassificationCopyingOptions.OwnProperties))
            {
                _propertyValueOwnerBehavior.CopyPropertyValues(copyOfTheGroup);
            }

            if (ParentCatalog.Reference.GetRoleEntry(this) != null)
            {
                catalogCopyReference.EnsureRoleEntry(copyOfTheGroup);
            }
        }

        /// <summary>
        /// Moving is allowed only between catalogs that share the same Reference. A null target, or
        /// one that is not an ICatalog, is rejected.
        /// </summary>
        private bool IsDestinationCatalogSuitableForMoving(IBaseCatalog? baseCatalog)
        {
            var sourceCatalogReference = ParentCatalog.Reference;
            var destinationCatalog = (baseCatalog as ICatalog)?.Reference;

            if (destinationCatalog is null)
            {
                return false;
            }

            return Equals(sourceCatalogReference, destinationCatalog);
        }

        /// <summary>
        /// OnPropertyValueChanged and DeriveAutoAppointedConcepts both use this list of built-in
        /// concepts.
        /// </summary>
        private IList<IConcept> BuiltInConcepts()
        {
            return _registry.ConceptsPackageRegistry.GetReferenceCatalogNodeBuiltinConcepts();
        }

        private IConceptualProperty CreateReferenceCatalogNodeConceptualProperty(IPropertyDefinition propertyDefinition)
        {
            return CreateConceptualProperty(_registry.ConceptsPackageRegistry.GroupConcept,
                propertyDefinition);
        }

        /// <summary>
        /// Properties are created with the DefaultNoEvents options, unlike the Default options used
        /// for the tile image property.
        /// </summary>
        private IConceptualProperty CreateConceptualProperty(IConcept concept, IPropertyDefinition propertyDefinition)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateConceptualProperty(this,
                concept,
                propertyDefinition,
                OwnerPropertyOptions.DefaultNoEvents);
        }

        /// <summary>
        /// After the base stores a new name, the value is mirrored into the conceptual name
        /// property. A null name becomes a string value proxy holding null.
        /// </summary>
        protected override void AfterSetNameAttribute(string? value)
        {
            NameProperty.Assign(new StringPropertyValueProxy(value, _registry.CommonModelRegistry));
        }

        /// <summary>
        /// The description is mirrored as an RTF value proxy. OnPropertyValueChanged reads it back
        /// with the matching IRtfPropertyValue cast.
        /// </summary>
        protected override void AfterSetDescriptionAttribute(string? value)
        {
            DescriptionProperty.Assign(new RtfPropertyValueProxy(value, _registry.CommonModelRegistry));
        }

        private IEnumerable<IPublisher> GetApplicableChildNodesPublishers()
        {
            yield return ChildNodes;

            foreach (var publisher in _registry.MainObjectsFilter.GetFilterOptionsPublishers())
            {
                yield return publisher;
            }

            foreach (var publisher in
                _registry.MainObjectsFilter.GetFilteredObjectsPublishers(ChildNodes.OfType<IModelObject>().ToList()))
            {
                yield return publisher;
            }
        }

        /// <summary>
        /// True only for an existing, live factory. The property is read twice, and each read wraps
        /// the data object again.
        /// </summary>
        private bool DeriveHasElementFactory()
        {
            return ElementFactory != null && ElementFactory.IsAlive;
        }

        /// <summary>
        /// Watches the data's ElementFactory member, so the flag is derived again whenever the
        /// factory reference on the data changes.
        /// </summary>
        private IPublisher? SubscribeHasElementFactory()
        {
            return new MemberProxy(Data, nameof(ElementFactory));
        }

        /// <summary>
        /// Returns false when the requested state already holds. Otherwise, true creates a factory
        /// whose Code is a fresh GUID string, and false deletes the current factory if there is
        /// one. It returns true after either action.
        /// </summary>
        private bool ReverseDeriveHasElementFactory(bool arg)
        {
            if (HasElementFactory == arg)
            {
                return false;
            }

            if (arg)
            {
                _registry.ElementFactoriesPackageRegistry.CreateElementFactory(this).Code = $"{Guid.NewGuid()}";
            }
            else
            {
                ElementFactory?.Delete();
            }

            return true;
        }

        /// <summary>
        /// The explicit interface member routes IDeleteable deletes to the base Delete.
        /// </summary>
        void IDeleteable.Delete()
        {
            base.Delete();
        }
    }
}
