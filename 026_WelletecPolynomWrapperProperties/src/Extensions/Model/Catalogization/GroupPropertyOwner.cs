/*
 * Base for catalog entries that hold property values. It wraps an IGroupPropertyOwnerData record
 * and hands nearly all property, contract, formula and protection work to a property-value-owner
 * behavior. Favorites and location go to two more behaviors, all three built in the constructor.
 * Derived collections (parent groups, all parent nodes, auto-appointed concepts and formulas,
 * scopes, restricted lists) are built lazily by the members factory: each pairs a Derive method
 * that computes its contents with a Subscribe method naming the publishers that force a
 * recalculation. Name and Description writes are mirrored into conceptual properties, and
 * OnPropertyValueChanged mirrors them back. Rights come from the owner group, with a subscription
 * re-armed on every calculation.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Exceptions;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    /// <summary>
    /// Subclasses supply the tile image, contract rights, moving between groups, scopes and the
    /// concrete name and description property objects; everything else is shared here.
    /// </summary>
    public abstract class GroupPropertyOwner : ModelObject, IGroupPropertyOwner, 
        IClassificationItem, Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject
    {
        public abstract IProperty TileImage { get; }

        /// <summary>
        /// Gives the right this entry grants over the property reached through one contract
        /// property source.
        /// </summary>
        public abstract Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource);

        /// <summary>
        /// Publishers whose events mean the right returned by
        /// GetRightForPropertyByContractPropertySource for the same source may have changed.
        /// </summary>
        public abstract IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource);

        public abstract void MoveTo(IMultiGroup value);

        public abstract bool CanMoveTo(IMultiGroup value);

        /// <summary>
        /// Computes the contents of Scopes; SubscribeScopes names what triggers recomputation.
        /// </summary>
        protected abstract IEnumerable<IOwnerScope> DeriveScopes();

        protected abstract IList<IPublisher> SubscribeScopes();

        /// <summary>
        /// Read on every access of NameProperty, which the Name setter assigns into when the stored
        /// name changes.
        /// </summary>
        protected abstract IConceptualProperty GetNameProperty();

        protected abstract IConceptualProperty GetDescriptionProperty();


        /// <summary>
        /// Built once in the constructor; serves the favorites region (membership member, moves
        /// between favorites folders).
        /// </summary>
        private readonly IAbleToBeFavoriteBehavior _ableToBeFavoriteBehavior;
        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
        /// <summary>
        /// Kept for the lifetime of the object; every factory, package registry and security lookup
        /// in this class goes through it.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Protected so subclasses reach the same behavior that the many one-line delegating
        /// members below use.
        /// </summary>
        protected readonly IPropertyValueOwnerBehavior PropertyValueOwnerBehavior;
        
        /// <summary>
        /// _registry is assigned first because the three behavior factories are reached through it.
        /// The behaviors receive this before any derived constructor body has run.
        /// </summary>
        protected GroupPropertyOwner(IGroupPropertyOwnerData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            PropertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
            _ableToBeFavoriteBehavior = _registry.FavoritesPackageRegistry.ModelObjectsFactory.CreateAbleToBeFavtoriteBehavior(this);
        }

        /// <summary>
        /// Resolved on each read from the common model registry rather than cached.
        /// </summary>
        protected IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        /// <summary>
        /// The collection members below are passed by ref to the members factory's Ensure methods,
        /// which create them on first access and reuse them afterwards. Most are held through
        /// WeakReference.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IMultiGroup>> _allParentNodesMember;
        private WeakReference<ICalculatedCollectionMember<IConcept>> _autoAppointedConceptsMember;
        private WeakReference<ICalculatedCollectionMember<IAppointedFormula>> _autoAppointedFormulasMember;
        /// <summary>
        /// Held strongly, unlike the weak-referenced members, and created once on first read of
        /// IsInFavorites.
        /// </summary>
        private ICalculatedMember<bool> _isInFavoritesMember;
        private WeakReference<IStoredCollectionMember<IMultiCatalogedItem>> _multiCatalogedItemsMember;

        private WeakReference<IStoredCollectionMember<IMultiGroup>> _multiCatalogNodeMember;
        /// <summary>
        /// Held strongly and created once on first read of OwnerFavoritesStructureItem.
        /// </summary>
        private IStoredCollectionMember<IFavoritesStructureItem> _ownerFavoritesGroupsMember;
        private WeakReference<ICalculatedCollectionMember<IMultiGroup>> _parentGroupsMember;

        private WeakReference<ICalculatedCollectionMember<IRestrictedListGroupPropertyOwnerItem>> _restrictedListGroupPropertyOwnerItemsMember;

        private WeakReference<ICalculatedCollectionMember<IOwnerScope>> _scopesMember;

        /// <summary>
        /// Groups the entry is cataloged in besides its owner group. DeriveParentGroups unions them
        /// with the owner, and DeriveAutoAppointedFormulas skips the owner when walking them.
        /// </summary>
        protected IModelCollection<IMultiGroup> MultiCatalogNode => MembersFactory.EnsureStoredCollectionMember(ref _multiCatalogNodeMember, Data.MultiCatalogNode, this).Collection;

        /// <summary>
        /// Stored member over the link records themselves (one per extra group), as opposed to
        /// MultiCatalogNode, which exposes the groups.
        /// </summary>
        public IModelCollection<IMultiCatalogedItem> MultiCatalogedItems => MembersFactory.EnsureStoredCollectionMember(ref _multiCatalogedItemsMember, Data.MultiCatalogedItemData, this).Collection;

        /// <summary>
        /// Wraps the data layer's link record for the given group. If that record reports itself as
        /// newly created and still has an empty Id, a fresh Guid is assigned, so every new link
        /// gets its own identity. An existing link keeps its Id. A null group passes null data
        /// through.
        /// </summary>
        public IMultiCatalogedItem EnsureRoleMultiCatalogNode(IMultiGroup obj)
        {
            var catalogedNode = _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateMultiCatalogedItem(Data.EnsureRoleMultiCatalogNode(obj?.Data));
            if (catalogedNode.Data.IsCreated && catalogedNode.Data.Id == Guid.Empty)
            {
                catalogedNode.Data.Id = Guid.NewGuid();
            }

            return catalogedNode;
        }

        /// <summary>
        /// Same wrapping as EnsureRoleMultiCatalogNode but without creating a link or assigning an
        /// Id; the result reflects whatever the data layer returns for the group.
        /// </summary>
        public IMultiCatalogedItem GetRoleMultiCatalogNode(IMultiGroup obj) => _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateMultiCatalogedItem(Data.GetRoleMultiCatalogNode(obj?.Data));

        public bool RemoveRoleMultiCatalogNode(IMultiGroup obj) => Data.RemoveRoleMultiCatalogNode(obj?.Data);

        /// <summary>
        /// Hides the base Data with the typed record; every member here reads and writes through
        /// this cast.
        /// </summary>
        public new IGroupPropertyOwnerData Data => (IGroupPropertyOwnerData)base.Data;

        public string Name
        {
            get => Data.Name;
            // The stored value is read back after the write, so the comparison uses what the data
            // layer actually kept. Only a real change is pushed into NameProperty as a string
            // proxy; setting "A" when the name is already "A" assigns nothing.
            set
            {
                var oldName = Name;
                Data.Name = value;
                var newName = Name;
                if (oldName != newName)
                {
                    NameProperty.Assign(new StringPropertyValueProxy(newName, _registry.CommonModelRegistry));
                }
            }
        }

        /// <summary>
        /// These three calls pass straight to the data record's realized-contract notification
        /// switches and reset event.
        /// </summary>
        public void DisableNotificationsRealizedContract()
            => Data.DisableNotificationsRealizedContract();

        public void EnableNotificationsRealizedContract()
            => Data.EnableNotificationsRealizedContract();

        public void EmitEventRealizedContractReset()
            => Data.EmitEventRealizedContractReset();

        IPropertyValueOwnerData IPropertyOwner.Data => Data;

        /// <summary>
        /// Stored by the property-value-owner behavior; a "Hash" member-change event from the data
        /// is turned into a PropertyChanged("Hash") in ProcessMemberChangedEvent.
        /// </summary>
        public int Hash
        {
            get => PropertyValueOwnerBehavior.Hash;
            set => PropertyValueOwnerBehavior.Hash = value;
        }

        public string Description
        {
            get => Data.Description;
            // Same pattern as Name, but the new text is wrapped in an RTF proxy and assigned to
            // DescriptionProperty only when the stored description changed.
            set
            {
                var oldDescription = Description;
                Data.Description = value;
                var newDescription = Description;
                if (oldDescription != newDescription)
                {
                    DescriptionProperty.Assign(new RtfPropertyValueProxy(newDescription, _registry.CommonModelRegistry));
                }
            }
        }

        public IModelCollection<IContract> AllContracts => PropertyValueOwnerBehavior.AllContracts;

        /// <summary>
        /// Every ancestor group, not just direct parents; see DeriveAllParentNodes and
        /// SubscribeAllParentNodes.
        /// </summary>
        public IModelCollection<IMultiGroup> AllParentNodes => MembersFactory.EnsureCalculatedCollectionMember(ref _allParentNodesMember, this, DeriveAllParentNodes, SubscribeAllParentNodes).Collection;

        public IModelCollection<IContract> RealizedContract => PropertyValueOwnerBehavior.RealizedContract;

        public IContractRealization EnsureRoleRealizedContract(IContract obj) => PropertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);

        public IContractRealization GetRoleRealizedContract(IContract obj) => PropertyValueOwnerBehavior.GetRoleRealizedContract(obj);

        public bool RemoveRoleRealizedContract(IContract obj) => PropertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);

        public IModelCollection<IContract> RealizedContracts => PropertyValueOwnerBehavior.RealizedContracts;

        /// <summary>
        /// Concepts this entry gets without manual appointment: its builtin ones plus those
        /// inherited from parent groups.
        /// </summary>
        public IModelCollection<IConcept> AutoAppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts, SubscribeAutoAppointedConcepts).Collection;

        /// <summary>
        /// Formulas picked up from the owner group and the other catalog groups; see
        /// DeriveAutoAppointedFormulas for which one wins per target.
        /// </summary>
        public IModelCollection<IAppointedFormula> AutoAppointedFormulas => MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedFormulasMember, this, DeriveAutoAppointedFormulas, SubscribeAutoAppointedFormulas).Collection;


        public IModelCollection<IContractRealization> ContractRealization => PropertyValueOwnerBehavior.ContractRealization;

        public IModelCollection<IContractPropertySource> ContractPropertySource => PropertyValueOwnerBehavior.ContractPropertySource;

        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj) => PropertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);

        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj) => PropertyValueOwnerBehavior.GetRoleContractPropertySource(obj);

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj) => PropertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);

        public IModelCollection<IContractPropValue> ContractPropValueData => PropertyValueOwnerBehavior.ContractPropValueData;

        public IModelCollection<IContractPropertySource> DirectFormulaSource => PropertyValueOwnerBehavior.DirectFormulaSource;

        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj) => PropertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);

        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj) => PropertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj) => PropertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);

        public IModelCollection<IDirectPropValue> DirectPropValueData => PropertyValueOwnerBehavior.DirectPropValueData;

        public IModelCollection<IConcept> InheritedConcepts => PropertyValueOwnerBehavior.InheritedConcepts;

        public IModelCollection<IOwnerFormula> OwnerFormulaData => PropertyValueOwnerBehavior.OwnerFormulaData;

        public IMultiGroup OwnerGroup
        {
            // A model object is built from Data.OwnerNode on every read, and the cast assumes it
            // is an IMultiGroup.
            get => (IMultiGroup)_registry.ModelObjectsFactory.Create(Data.OwnerNode);
            // Null is accepted only when it is the same reference as the current owner (both
            // null). Replacing a real owner with null throws CatalogizationException. Otherwise
            // the new group's data is stored. The before and after wrappers are compared by
            // reference, and only on a change does the new group run
            // CheckCanMoveElementToThisGroup, after Data.OwnerNode has already been written.
            set
            {
                var oldValue = OwnerGroup;
                Data.OwnerNode = (ReferenceEquals(oldValue, value) ? value : value ?? throw new CatalogizationException(StringResources.CatalogizationNotInitParentGroupException))?.Data;
                var newValue = OwnerGroup;
                if (oldValue != newValue)
                {
                    newValue.CheckCanMoveElementToThisGroup(this);
                }
            }
        }

        /// <summary>
        /// The owner group plus the extra catalog groups; see DeriveParentGroups.
        /// </summary>
        public IModelCollection<IMultiGroup> ParentGroups => MembersFactory.EnsureCalculatedCollectionMember(ref _parentGroupsMember, this, DeriveParentGroups, SubscribeParentGroups).Collection;

        public IModelCollection<IPropertyDefinition> PropDef => PropertyValueOwnerBehavior.PropDef;

        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj) => PropertyValueOwnerBehavior.EnsureRolePropDef(obj);

        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj) => PropertyValueOwnerBehavior.GetRolePropDef(obj);

        public bool RemoveRolePropDef(IPropertyDefinition obj) => PropertyValueOwnerBehavior.RemoveRolePropDef(obj);

        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy) => PropertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);

        public IModelCollection<IPropertyImplementation> PropertyImplementationData => PropertyValueOwnerBehavior.PropertyImplementationData;

        public IModelCollection<IPropertyQualifier> PropertyQualifier => PropertyValueOwnerBehavior.PropertyQualifier;

        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj) => PropertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj) => PropertyValueOwnerBehavior.GetRolePropertyQualifier(obj);

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj) => PropertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);

        /// <summary>
        /// Contents and triggers come from the abstract DeriveScopes and SubscribeScopes.
        /// </summary>
        public IModelCollection<IOwnerScope> Scopes => MembersFactory.EnsureCalculatedCollectionMember(ref _scopesMember, this, DeriveScopes, SubscribeScopes).Collection;

        public List<IProperty> Properties => PropertyValueOwnerBehavior.Properties;

        /// <summary>
        /// Virtual so subclasses can extend realization; the base only delegates.
        /// </summary>
        public virtual IContractRealization RealizeContract(IContract contract) => PropertyValueOwnerBehavior.RealizeContract(contract);

        public bool CanRealizeContract(IContract contract) => PropertyValueOwnerBehavior.CanRealizeContract(contract);

        public bool CanDerealizeContract(IContract contract) => PropertyValueOwnerBehavior.CanDerealizeContract(contract);

        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

        /// <summary>
        /// Reverse of the Name and Description setters. When the change belongs to one of this
        /// type's builtin concepts and concerns the name or description definition, the new value
        /// is written straight to the data field, not through the setter, so no property assignment
        /// is made again. A null new value stores null. The entry is registered as auto-modified
        /// for every change, builtin or not.
        /// </summary>
        public virtual void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
        {
            if (_registry.ConceptsPackageRegistry.GetBuiltinConcepts(TypeId).Contains(concept))
            {
                if (ReferenceEquals(propDef, _registry.PropertyDefinitionsPackageRegistry.NamePropDef))
                {
                    Data.Name = ((IStringPropertyValue)newPropertyValue)?.Value;
                }
                else if (ReferenceEquals(propDef, _registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef))
                {
                    Data.Description = ((IRtfPropertyValue)newPropertyValue)?.Value;
                }
            }

            _registry.RegisterAutoModifiedObject(this);
        }

        public virtual bool DerealizeContract(IContract contract) => PropertyValueOwnerBehavior.DerealizeContract(contract);

        public IProperty NameProperty => GetNameProperty();

        public IProperty DescriptionProperty => GetDescriptionProperty();

        /// <summary>
        /// A new conceptual property is built on each read for the applicability concept and
        /// definition, using the no-events options.
        /// </summary>
        public IProperty ApplicabilityProperty => _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateConceptualProperty(this, _registry.ConceptsPackageRegistry.ApplicabilityConcept, _registry.PropertyDefinitionsPackageRegistry.ApplicabilityPropDef, OwnerPropertyOptions.DefaultNoEvents);

        /// <summary>
        /// The copy is created in the target group with an empty name and the source's protection,
        /// then filled by CopyGroupPropertyOwner. The callback and scope flag are passed on for
        /// overrides of that method.
        /// </summary>
        public IGroupPropertyOwner CopyTo(IMultiGroup multiGroup, string nameOfTheCopy, ClassificationItemCopyingOptions coreOptions, ICheckProtectionCallback checkProtectionCallback, bool checkScopes)
        {
            IGroupPropertyOwner copyOfGroupPropertyOwner = multiGroup.CreateGroupPropertyOwner(string.Empty, PropertyValueOwnerBehavior.GetProtection());
            CopyGroupPropertyOwner(copyOfGroupPropertyOwner, nameOfTheCopy, coreOptions, checkProtectionCallback, checkScopes);

            return copyOfGroupPropertyOwner;
        }

        /// <summary>
        /// Membership is read from the data record's role link to the list; no link means not a
        /// member.
        /// </summary>
        public bool IsInRestrictedList(IRestrictedList restrictedList) => Data.GetRoleRestrictedLists(restrictedList.Data) != null;

        /// <summary>
        /// Checks by reference against the cached set of lists visible to the current user.
        /// </summary>
        public bool IsRestrictedListAvailableForCurrentUser(IRestrictedList restrictedList)
            => AvailableForCurrentUserRestrictedLists.Any(item => ReferenceEquals(item, restrictedList));

        /// <summary>
        /// One item per visible restricted list, sorted by list name; recomputed on the same
        /// triggers as the visible-list set.
        /// </summary>
        public IModelCollection<IRestrictedListGroupPropertyOwnerItem> RestrictedListItems
            => MembersFactory
            .EnsureCalculatedCollectionMember(ref _restrictedListGroupPropertyOwnerItemsMember,
                this,
                DeriveRestrictedListGroupPropertyOwnerItems,
                SubscribeRestrictedLists)
            .Collection;

        /// <summary>
        /// Subscribes to the collection of all lists, catching additions and removals, and to each
        /// list in it, catching changes inside a list. Both restricted-list members share these
        /// triggers.
        /// </summary>
        private IList<IPublisher> SubscribeRestrictedLists()
        {
            List<IPublisher> result = new List<IPublisher>();
            var availableRestrictedLists = _registry.RestrictedListPackageRegistry.AllRestrictedLists;
            result.Add(availableRestrictedLists);
            result.AddRange(availableRestrictedLists);

            return result;
        }

        /// <summary>
        /// Recalculated only when the lists collection or a list publishes; the triggers name no
        /// user or role member.
        /// </summary>
        private IModelCollection<IRestrictedList> AvailableForCurrentUserRestrictedLists
            => MembersFactory
            .EnsureCalculatedCollectionMember(ref _availableForCurrentUserRestrictedListsMember,
                this,
                DeriveAvailableForCurrentUserRestrictedLists,
                SubscribeRestrictedLists)
            .Collection;

        private WeakReference<ICalculatedCollectionMember<IRestrictedList>> _availableForCurrentUserRestrictedListsMember;

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents) => PropertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);

        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents) => PropertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);

        public IPropertyValue GetPropertyValue(string propDefCode) => PropertyValueOwnerBehavior.GetPropertyValue(propDefCode);

        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents) => PropertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);

        public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents) => PropertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);

        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options) => PropertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);

        public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default) => PropertyValueOwnerBehavior.GetProperties(options);

        /// <summary>
        /// Plain flag with no logic here; nothing in this class reads it.
        /// </summary>
        public bool Prefetched { get; set; }

        public void SetProtection(byte protection) => PropertyValueOwnerBehavior.SetProtection(protection);

        public bool TryGetProtection(out byte protection) => PropertyValueOwnerBehavior.TryGetProtection(out protection);

        public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null) => PropertyValueOwnerBehavior.GetAllContracts(conceptAppointer);

        public void ClonePropertyValue(IConceptPropertySource conceptPropertySource) => PropertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);

        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier) => PropertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);

        public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null)
            => PropertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);

        public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit)
            => PropertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);

        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource) => PropertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);

        public void ClonePropertyValues(IContract contract) => PropertyValueOwnerBehavior.ClonePropertyValues(contract);

        public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null)
            => PropertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);

        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier) => PropertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);

        public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier)
            => PropertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);

        public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner)
            => PropertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);

        public void CopyPropertyValues(IPropertyOwner dstOwner) => PropertyValueOwnerBehavior.CopyPropertyValues(dstOwner);

        public void AddDynamicProperty(IContractPropertySource contractPropertySource) => PropertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);

        /// <summary>
        /// Maps to the behavior's manual realization lookup; GetActualContractRealization below is
        /// the other lookup.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract) => PropertyValueOwnerBehavior.GetManualContractRealization(contract);

        public IContractRealization GetActualContractRealization(IContract contract) => PropertyValueOwnerBehavior.GetActualContractRealization(contract);

        public byte GetProtection() => PropertyValueOwnerBehavior.GetProtection();

        public ISet<IContract> GetRealizedContracts() => PropertyValueOwnerBehavior.GetRealizedContracts();

        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource) => PropertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);

        public bool Realizes(IContract contract) => PropertyValueOwnerBehavior.Realizes(contract);

        public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null)
            => PropertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);

        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts() => PropertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();

        /// <summary>
        /// Administrators see every list. Other users see a list when any of their roles has a role
        /// link on it. A HashSet keeps a list once even when several roles match: a user with roles
        /// R1 and R2, both linked to list L, yields L once. The set imposes no order, so callers
        /// that need one sort it, as DeriveRestrictedListGroupPropertyOwnerItems does by name.
        /// </summary>
        private IEnumerable<IRestrictedList> DeriveAvailableForCurrentUserRestrictedLists()
        {
            HashSet<IRestrictedList> result = new HashSet<IRestrictedList>();
            IUser currentUser = _registry.SecurityModelRegistry.SecurityManager.CurrentUser;
            foreach (var restrictedList in _registry.RestrictedListPackageRegistry.AllRestrictedLists)
            {
                if (currentUser.IsAdministrator)
                {
                    result.Add(restrictedList);
                }
                else
                {
                    foreach (IRole role in currentUser.AllRoles)
                    {
                        if (restrictedList.Data.GetRoleRoles(role.Data) != null)
                        {
                            result.Add(restrictedList);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// An iterator: the visible lists are read and ordered only when the member factory
        /// enumerates it.
        /// </summary>
        private IEnumerable<IRestrictedListGroupPropertyOwnerItem> DeriveRestrictedListGroupPropertyOwnerItems()
        {
            foreach (var restrictedList in AvailableForCurrentUserRestrictedLists.OrderBy(x => x.Name))
            {
                yield return _registry.RestrictedListPackageRegistry.ModelObjectsFactory.CreateRestrictedListGroupPropertyOwnerItem(this, restrictedList);
            }
        }

        /// <summary>
        /// The role data of all parent groups is fetched in one call before walking them. The
        /// result unions the direct parents with each parent's own AllParentNodes, so the walk
        /// continues through each parent's calculated member. Example: an entry in G, with G under
        /// H and H under R, gives {G, H, R}.
        /// </summary>
        private IEnumerable<IMultiGroup> DeriveAllParentNodes()
        {
            _registry.FetchRoleObjects(ParentGroups, MultiGroupData.RoleAllParentNodes, DataObjectLoadType.Default);
            return ParentGroups.Union(ParentGroups.SelectMany(t => t.AllParentNodes).OfType<IMultiGroup>()).Distinct();
        }

        /// <summary>
        /// Builtin high-independent concepts come first; Union then adds each parent's
        /// auto-appointed concepts, dropping repeats.
        /// </summary>
        private IEnumerable<IConcept> DeriveAutoAppointedConcepts() => PropertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts().Union(ParentGroups.SelectMany(t => t.GetAutoAppointedConcepts()));

        /// <summary>
        /// With no owner group the result is empty, even if extra catalog groups exist.
        /// </summary>
        private IEnumerable<IAppointedFormula> DeriveAutoAppointedFormulas()
        {
            if (OwnerGroup is null)
            {
                yield break;
            }

            // With only an owner group, its formulas are returned unchanged (else branch).
            if (MultiCatalogNode.Any())
            {
                // With extra groups, formulas are keyed by target qualifier, seeded from the
                // owner. ToDictionary throws ArgumentException if the owner's own list repeats a
                // qualifier.
                var collector = OwnerGroup.AllAppointedFormulas.ToDictionary(t => t.FormulaTargetQualifier, t => t);
                foreach (IMultiGroup classificationItem in MultiCatalogNode)
                {
                    // The owner may also appear among the extra groups; it was already used as the
                    // seed.
                    if (ReferenceEquals(classificationItem, OwnerGroup))
                    {
                        continue;
                    }

                    foreach (var appointedFormula in classificationItem.AllAppointedFormulas)
                    {
                        // First formula per target wins: the owner's take precedence, then groups
                        // in MultiCatalogNode order. Example: owner has F1 for Q1; group A has F2
                        // for Q1 and F3 for Q2; the result is F1 and F3.
                        if (!collector.ContainsKey(appointedFormula.FormulaTargetQualifier))
                        {
                            collector.Add(appointedFormula.FormulaTargetQualifier, appointedFormula);
                        }
                    }
                }

                foreach (var formula in collector.Values)
                {
                    yield return formula;
                }
            }
            else
            {
                foreach (var formula in OwnerGroup.AllAppointedFormulas)
                {
                    yield return formula;
                }
            }
        }

        /// <summary>
        /// The owner role is fetched before reading OwnerGroup. No owner gives an empty result even
        /// when extra groups are linked. Otherwise the owner comes first, followed by the lazily
        /// loaded extra groups; Union drops an extra group equal to the owner.
        /// </summary>
        private IEnumerable<IMultiGroup> DeriveParentGroups()
        {
            _registry.LazyFetchOneEndRole(this, GroupPropertyOwnerData.RoleOwnerNode);
            IMultiGroup ownerCatalogNode = OwnerGroup;
            if (ownerCatalogNode is null)
            {
                return Array.Empty<IMultiGroup>();
            }

            var lazyArray = new IMultiGroup[] { ownerCatalogNode };
            var multiCatalogNode = _registry.GetLazyObjects<IMultiGroup>(this, GroupPropertyOwnerData.RoleMultiCatalogNode);

            return lazyArray.Union(multiCatalogNode);
        }

        /// <summary>
        /// Turns data member-change names into PropertyChanged notifications for bound properties;
        /// names not listed only reach the base.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case "Hash":

                    OnPropertyChanged("Hash");

                    break;
                case "Name":

                    OnPropertyChanged("Name");

                    break;
                case "Description":

                    OnPropertyChanged("Description");

                    break;
                // OwnerGroup and OwnerBaseGroup both read Data.OwnerNode, so one data change
                // raises both.
                case "OwnerNode":

                    OnPropertyChanged("OwnerGroup");
                    OnPropertyChanged("OwnerBaseGroup");

                    break;
            }
        }

        /// <summary>
        /// Recalculates when the direct parent set changes or when any parent's ancestor set
        /// changes, so a move anywhere up the chain is picked up.
        /// </summary>
        private IList<IPublisher> SubscribeAllParentNodes()
        {
            List<IPublisher> result = new List<IPublisher>
            {
                ParentGroups,
            };

            result.AddRange(ParentGroups.Select(t => t.AllParentNodes));

            return result;
        }

        /// <summary>
        /// Besides the parent set and each parent's effective appointed concepts, each appointed
        /// concept's IsMandatory member is watched, since derivation follows parents'
        /// auto-appointed concepts.
        /// </summary>
        private IList<IPublisher> SubscribeAutoAppointedConcepts()
        {
            List<IPublisher> result = new List<IPublisher>
            {
                ParentGroups
            };

            var parentConceptAppointers = ParentGroups.Select(t => t.EffectiveAppointedConcepts).ToList();

            result.AddRange(parentConceptAppointers);
            result.AddRange(parentConceptAppointers.SelectMany(t => t).Select(t => new MemberProxy(t, nameof(IAppointedConcept.IsMandatory))));

            return result;
        }

        /// <summary>
        /// Tracks the parent set and each parent's full appointed-formula collection, the inputs
        /// DeriveAutoAppointedFormulas reads.
        /// </summary>
        private IList<IPublisher> SubscribeAutoAppointedFormulas()
        {
            List<IPublisher> result = new List<IPublisher>
            {
                ParentGroups
            };

            result.AddRange(ParentGroups.Select(t => t.AllAppointedFormulas));

            return result;
        }

        /// <summary>
        /// The owner-group member and the extra-group collection are the two inputs of
        /// DeriveParentGroups.
        /// </summary>
        private IList<IPublisher> SubscribeParentGroups() => new List<IPublisher>
            {
                new MemberProxy(this, nameof(OwnerGroup)),
                MultiCatalogNode
            };

        /// <summary>
        /// The description is copied first, then contracts and property values as the option flags
        /// ask. nameOfTheCopy is written after those steps, so it is the last name this method sets
        /// on the copy. Restricted lists come last.
        /// </summary>
        protected virtual void CopyGroupPropertyOwner(IGroupPropertyOwner copyOfGroupPropertyOwner, string nameOfTheCopy, ClassificationItemCopyingOptions options, ICheckProtectionCallback checkProtectionCallback, bool checkScopes)
        {
            copyOfGroupPropertyOwner.Description = Description;
            if (options.HasFlag(ClassificationItemCopyingOptions.RealizedContracts))
            {
                foreach (var contract in RealizedContract)
                {
                    copyOfGroupPropertyOwner.RealizeContract(contract);
                }
            }

            if (options.HasFlag(ClassificationItemCopyingOptions.PropertyValues))
            {
                PropertyValueOwnerBehavior.CopyPropertyValues(copyOfGroupPropertyOwner);
            }

            copyOfGroupPropertyOwner.Name = nameOfTheCopy;

            if (options.HasFlag(ClassificationItemCopyingOptions.RestrictedLists))
            {
                // Only lists the current user can see are copied. The copy joins those of the
                // visible lists that the source entry belongs to.
                foreach (var availableForCurrentUserRestrictedList in AvailableForCurrentUserRestrictedLists)
                {
                    if (IsInRestrictedList(availableForCurrentUserRestrictedList))
                    {
                        availableForCurrentUserRestrictedList.AddOwner(copyOfGroupPropertyOwner);
                    }
                }
            }
        }

        /// <summary>
        /// A new location-info object is built on each read.
        /// </summary>
        public Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.LocationableObjectInfo LocationableObjectInfo => new MultiCatalogedElementLocationableObjectInfo(this);

        public string GetDefaultLocation() => _locateableApiObjectBehavior.GetDefaultLocation();

        /// <summary>
        /// The subscription is re-armed before reading the right, so later changes to the owner are
        /// watched. Without an owner the class default for this type id is returned; otherwise the
        /// owner's data right is used.
        /// </summary>
        public Right? CalculateRight()
        {
            ResubscribeForRightMustBeChanged();
            IMultiGroup ownerNode = OwnerGroup;
            if (ownerNode is null)
            {
                return _registry.GetDefaultRightForClass(TypeId);
            }

            return ownerNode.Data.Right;
        }

        /// <summary>
        /// Created once on first CalculateRight and reused; only its publisher list changes.
        /// </summary>
        private MemberEventHandler _subscriber;
        /// <summary>
        /// The setter casts to IMultiGroup, so a base group of another kind throws
        /// InvalidCastException; null passes through to OwnerGroup's null rules.
        /// </summary>
        public IBaseGroup OwnerBaseGroup { get => OwnerGroup; set => OwnerGroup = (IMultiGroup)value; }

        #region IAbleToHaveId members

        /// <inheritdoc />
        public Guid Id
        {
            get => Data.Id;
            set => Data.Id = value;
        }

        #endregion IAbleToHaveId members



        #region IAbleToBeFavorite Members

        IAbleToBeFavoriteData IAbleToBeFavorite.Data => Data;

        /// <summary>
        /// The member is built by the favorites behavior on first read and then reused.
        /// </summary>
        public IModelCollection<IFavoritesStructureItem> OwnerFavoritesStructureItem
        {
            get
            {
                if (_ownerFavoritesGroupsMember == null)
                {
                    _ownerFavoritesGroupsMember = _ableToBeFavoriteBehavior.CreateOwnerFavoritesGroupsMember();
                }

                return _ownerFavoritesGroupsMember.Collection;
            }
        }

        /// <summary>
        /// Computed member built by the favorites behavior on first read; each read returns its
        /// current value.
        /// </summary>
        public bool IsInFavorites
        {
            get
            {
                if (_isInFavoritesMember == null)
                {
                    _isInFavoritesMember = _ableToBeFavoriteBehavior.CreateIsInFavoritesMember();
                }

                return _isInFavoritesMember.Value;
            }
        }

        /// <summary>
        /// Moves within the favorites structure; moving between catalog groups is the abstract
        /// MoveTo(IMultiGroup).
        /// </summary>
        public void MoveTo(IFavoritesStructureItem favoritesStructureItem) => _ableToBeFavoriteBehavior.MoveTo(favoritesStructureItem);

        public bool CanMoveTo(IFavoritesStructureItem favoritesStructureItem) => _ableToBeFavoriteBehavior.CanMoveTo(favoritesStructureItem);

        #endregion IAbleToBeFavorite Members

        #region IClassificationItem

        /// <inheritdoc />
        IClassificationItemData IClassificationItem.Data => Data;

        #endregion IClassificationItem

        /// <summary>
        /// Runs at lowest priority. The publisher list is replaced on every call, so the watched
        /// group is whichever was owner at the last CalculateRight. The owner's IsAlive and
        /// WriteAccess members are watched, plus this entry's OwnerGroup member, which catches a
        /// change of owner even with no owner at the time.
        /// </summary>
        private void ResubscribeForRightMustBeChanged()
        {
            if (_subscriber is null)
            {
                _subscriber = new MemberEventHandler(SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.Lowest), OnRightMustBeUpdated);
            }

            List<IPublisher> publishers = new List<IPublisher>();
            IMultiGroup ownerNode = OwnerGroup;

            if (ownerNode != null)
            {
                publishers.Add(new MemberProxy(ownerNode, nameof(ownerNode.IsAlive)));
                publishers.Add(new MemberProxy(ownerNode, nameof(ownerNode.WriteAccess)));
            }

            publishers.Add(new MemberProxy(this, nameof(OwnerGroup)));
            _subscriber.SetPublishers(publishers, default);
        }

        /// <summary>
        /// The old right is captured before ResetRight and the new one read after it, so the change
        /// event carries both values.
        /// </summary>
        private void OnRightMustBeUpdated()
        {
            Right oldRight = Data.Right;
            Data.ResetRight();
            Right newRight = Data.Right;
            Data.NotifyRightChangedEvent(oldRight, newRight);
        }
    }
}
