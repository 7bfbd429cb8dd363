/*
 * Abstract base for property definitions that wraps an `IPropertyDefinitionData` object and
 * exposes its stored collections as model collections. Each collection wrapper is created on first
 * access by a factory call that receives a weak-reference field by `ref`. The role methods pass
 * the owner's `Data` to the data layer and wrap the result through the ownership package factory.
 * Two calculated collections each pair a derive function with a function that lists the publishers
 * the collection subscribes to. The code is read from a string attribute and written back after
 * validation and a uniqueness check, and search conditions are built by first sorting the
 * qualifier into a definition or a contract source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
    public abstract class PropertyDefinition : CatalogedDefinition, IPropertyDefinition
    {
        /// <summary>
        /// Created in the constructor and used by ReverseDeriveCode to validate a new code and by
        /// UpdateAbsoluteCode to build the prefixed code.
        /// </summary>
        private readonly ICodeableApiObjectBehavior _codeableApiObjectBehavior;
        /// <summary>
        /// These weak-reference fields are handed by `ref` to the Ensure…Member factory calls,
        /// which store and reuse the collection wrapper in them; each one belongs to exactly one
        /// collection property below.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropertyValueOwner>> _directOwnerMember;
        private WeakReference<IStoredCollectionMember<IDirectPropValue>> _directPropValuesMember;
        private WeakReference<IStoredCollectionMember<IPropertySource>> _inPropertySourcesMember;
        private WeakReference<IStoredCollectionMember<IPropertyImplementation>> _propertyImplementationMember;
        private WeakReference<IStoredCollectionMember<IPropertyOwner>> _propertyValueOwnerImplMember;
        private WeakReference<IStoredCollectionMember<IPropertyValue>> _propValuesMember;
        /// <summary>
        /// Stays null until the first CalculateRight call, which creates it and subscribes it once.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
        private WeakReference<IStoredCollectionMember<ITableSettings>> _structureItemTableSettingsMember;
        private WeakReference<IStoredCollectionMember<ITableColumnDefinition>> _tableColumnDefinitionsMember;

        protected IPropertyDefinitionMetadata Metadata;

        public abstract IPropertyDefinitionMetadata Meta { get; }

        public abstract IPropertyValueProxy CreateDefaultPropertyValueProxy();

        public abstract void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy);

        /// <summary>
        /// Private monitor object used only by EnterLock and ExitLock.
        /// </summary>
        private readonly object _lock = new object();

        protected PropertyDefinition(IPropertyDefinitionData data, IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            // Registry is read here after the base constructor has run; the behavior is given
            // `this`, so it is bound to this definition.
            var modelObjectsFactory = Registry.CommonModelRegistry.ModelObjectsFactory;
            _codeableApiObjectBehavior = modelObjectsFactory.CreateAbleToHaveCodeBehavior(this);
        }

        public override string Name
        {
            get { return Data.Name; }
            set
            {
                // The name is read back through the getter before and after the write, so the
                // persistent event fires only when the stored value really changes; setting "A"
                // over "A" raises nothing.
                var oldName = Name;
                Data.Name = value;
                var newName = Name;
                if (oldName != newName) PublisherBehavior.RaisePersistentEvent(
                    new PersistentPropertyChangedEventArgs("Name"));
            }
        }

        public new IPropDefGroup OwnerGroup
        {
            get { return (IPropDefGroup) base.OwnerGroup; }
            set { base.OwnerGroup = value; }
        }

        public bool HasValues
        {
            get
            {
                // Direct values are checked first and short-circuit; only when there are none is
                // each property source asked, and with no direct values and no sources the result
                // is false.
                var hasOwnerValue = DirectPropValueData.Any();
                if (hasOwnerValue)
                    return true;
                var hasContractValue = InPropertySources.Any(ps => ps.HasValues());
                return hasContractValue;
            }
        }

        #region контрактные значения свойства

        private WeakReference<ICalculatedCollectionMember<IContractPropValue>> _contractPropValues;

        /// <summary>
        /// The calculated member is built on first access with DeriveContractPropValues as its
        /// content and SubscribeContractPropValues as its publisher list.
        /// </summary>
        public IModelCollection<IContractPropValue> ContractPropValues =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _contractPropValues, this,
                DeriveContractPropValues, SubscribeContractPropValues, "ContractPropValues").Collection;

        private IEnumerable<IContractPropValue> DeriveContractPropValues()
        {
            // Flattens three levels: property sources, their contract property sources, then the
            // value data of each; for example 2 sources each holding 1 contract source with 3
            // values yield 6 values.
            return
                from source in InPropertySources
                from contractPropertySource in source.ContractPropertySources
                from contractPropValue in contractPropertySource.ContractPropValueData
                select contractPropValue;
        }

        private IList<IPublisher> SubscribeContractPropValues()
        {
            // The list covers every level the derivation walks: the source collection, each
            // ContractPropertySources collection, and each value collection plus every value in
            // it. A change at any level can therefore reach the calculated member. It is built
            // from the elements present at call time.
            var publishers = new List<IPublisher> {InPropertySources};
            foreach (var source in InPropertySources)
            {
                var contractPropertySources = source.ContractPropertySources;
                publishers.Add(contractPropertySources);
                foreach (var contractPropertySource in contractPropertySources)
                {
                    publishers.Add(contractPropertySource.ContractPropValueData);
                    publishers.AddRange(contractPropertySource.ContractPropValueData);
                }
            }

            return publishers;
        }

        #endregion

        #region контракты нетто

        private WeakReference<ICalculatedCollectionMember<IContract>> _contractsWhereThisPropertyDefinitionIsUsedMember;

        /// <summary>
        /// Calculated member of the distinct contracts that own any property source of this
        /// definition; it recomputes through the publishers from
        /// SubscribeContractsWhereThisPropertyDefinitionIsUsed.
        /// </summary>
        public IModelCollection<IContract> ContractsWhereThisPropertyDefinitionIsUsed =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _contractsWhereThisPropertyDefinitionIsUsedMember, this,
                DeriveContractsWhereThisPropertyDefinitionIsUsed,
                SubscribeContractsWhereThisPropertyDefinitionIsUsed,
                "ContractsWhereThisPropertyDefinitionIsUsed")
                .Collection;

        public IReadOnlyList<IStatisticItem> Statistic
        {
            get
            {
                // Computed anew on every get, with object statistics and all delete-statistic
                // options; nothing is cached.
                return
                    this.GetStatistic(
                            Registry,
                            StatisticOptions.Objects,
                            PropertyDefinitionDeleteStatisticOptions.All,
                            Registry.CommonModelRegistry.ObjectIdGenerator)
                        .Items;
            }
        }

        private IEnumerable<IContract> DeriveContractsWhereThisPropertyDefinitionIsUsed()
        {
            // Sources without an owner contract are dropped, duplicates are removed, and the rest
            // is sorted by name; sources owned by B, A, B and none give A, B.
            return InPropertySources
                .Select(item => item.OwnerContract)
                .Where(concept => concept != null)
                .Distinct()
                .OrderBy(concept => concept.Name);
        }

        private IList<IPublisher> SubscribeContractsWhereThisPropertyDefinitionIsUsed()
        {
            // Besides the collection itself, each source is listed so that a change of a source's
            // owner contract also reaches the calculated member.
            var result = new List<IPublisher> {InPropertySources};
            result.AddRange(InPropertySources);
            return result;
        }

        #endregion

        #region является ссылочным типом данных

        /// <summary>
        /// The base type reports false; derived definitions that hold references override it.
        /// </summary>
        public virtual bool IsReferenceType => false;

        #endregion

        #region владельцы прямых значений

        /// <summary>
        /// Stored collection of the owners that hold direct values of this definition, wrapped from
        /// Data.DirectOwner.
        /// </summary>
        public IModelCollection<IPropertyValueOwner> DirectOwner =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<ICustomPropertyValueOwnerData, IPropertyValueOwner>(
                ref _directOwnerMember,
                Data.DirectOwner, this, "DirectOwner").Collection;

        public IDirectPropValue EnsureRoleDirectOwner(IPropertyValueOwner obj)
        {
            // `obj?.Data` lets a null owner reach the data layer as null; whatever the data layer
            // returns is wrapped as a direct value by the ownership factory.
            return Registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreateDirectPropValue(Data.EnsureRoleDirectOwner(obj?.Data));
        }


        public IDirectPropValue GetRoleDirectOwner(IPropertyValueOwner obj)
        {
            return Registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreateDirectPropValue(Data.GetRoleDirectOwner(obj?.Data));
        }

        public bool RemoveRoleDirectOwner(IPropertyValueOwner obj)
        {
            // Returns the data layer's result for removing the role with this owner.
            return Data.RemoveRoleDirectOwner(obj?.Data);
        }

        #endregion

        #region прямые значения

        /// <summary>
        /// Stored collection of direct values; HasValues tests it before looking at property
        /// sources.
        /// </summary>
        public IModelCollection<IDirectPropValue> DirectPropValueData =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<IDirectPropValueData, IDirectPropValue>(
                ref _directPropValuesMember,
                Data.DirectPropValueData, this, "DirectPropValueData").Collection;

        /// <summary>
        /// Stored collection of the property sources that use this definition; both calculated
        /// collections and GetContractPropertySources start from it.
        /// </summary>
        public IModelCollection<IPropertySource> InPropertySources =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<IPropertySourceData, IPropertySource>(
                ref _inPropertySourcesMember,
                Data.InPropertySources, this, "InPropertySources").Collection;

        #endregion

        #region .

        /// <summary>
        /// Explicit interface member that returns the same Data object typed as qualifier data.
        /// </summary>
        IPropertyQualifierData IPropertyQualifier.Data => Data;

        public IModelCollection<IPropertyImplementation> PropertyImplementationData =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<IPropertyImplementationData, IPropertyImplementation>(
                ref _propertyImplementationMember,
                ((IPropertyQualifierData) Data).PropertyImplementationData, this, "PropertyImplementationData").Collection;

        public IModelCollection<IPropertyOwner> PropValueOwnerImpl =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<IPropertyValueOwnerData, IPropertyOwner>(
                ref _propertyValueOwnerImplMember,
                ((IPropertyQualifierData) Data).PropValueOwnerImpl, this, "PropValueOwnerImpl").Collection;

        public IPropertyImplementation EnsureRolePropValueOwnerImpl(IPropertyOwner obj)
        {
            // Same pattern as the direct-owner role methods: pass `obj?.Data`, then wrap the data
            // result as a property implementation.
            return Registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreatePropertyImplementation(((IPropertyQualifierData) Data).EnsureRolePropValueOwnerImpl(obj?.Data));
        }


        public IPropertyImplementation GetRolePropValueOwnerImpl(IPropertyOwner obj)
        {
            return Registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreatePropertyImplementation(((IPropertyQualifierData) Data).GetRolePropValueOwnerImpl(obj?.Data));
        }

        public bool RemoveRolePropValueOwnerImpl(IPropertyOwner obj)
        {
            return ((IPropertyQualifierData) Data).RemoveRolePropValueOwnerImpl(obj?.Data);
        }

        /// <summary>
        /// Stored collection of property values, wrapped from Data.PropValues.
        /// </summary>
        public IModelCollection<IPropertyValue> PropValues =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<IPropValueData, IPropertyValue>(ref _propValuesMember, Data.PropValues,
                this, "PropValues").Collection;

        #endregion

        #region

        public IModelCollection<ITableSettings> StructureItemTableSettings =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<ITableSettingsData, ITableSettings>(
                ref _structureItemTableSettingsMember,
                ((IPropertyQualifierData) Data).StructureItemTableSettings, this, "StructureItemTableSettings").Collection;

        public ITableColumnDefinition EnsureRoleStructureItemTableSettings(ITableSettings obj)
        {
            var value = Registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreateTableColumnDefinition(((IPropertyQualifierData) Data).EnsureRoleStructureItemTableSettings(obj?.Data));

            // Only a column definition whose data is newly created and still has an empty Id gets
            // a fresh Guid; existing ones keep their Id, and GetRoleStructureItemTableSettings
            // never assigns one.
            if (value.Data.IsCreated && value.Data.Id == Guid.Empty) value.Data.Id = Guid.NewGuid();

            return value;
        }


        public ITableColumnDefinition GetRoleStructureItemTableSettings(ITableSettings obj)
        {
            return Registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreateTableColumnDefinition(((IPropertyQualifierData) Data).GetRoleStructureItemTableSettings(obj?.Data));
        }

        public bool RemoveRoleStructureItemTableSettings(ITableSettings obj)
        {
            return ((IPropertyQualifierData) Data).RemoveRoleStructureItemTableSettings(obj?.Data);
        }

        public IModelCollection<ITableColumnDefinition> TableColumnDefinitionData =>
            CollectionWrappersFactory.EnsureStoredCollectionMember<ITableColumnDefinitionData, ITableColumnDefinition>(
                ref _tableColumnDefinitionsMember,
                ((IPropertyQualifierData) Data).TableColumnDefinitionData, this, "TableColumnDefinitionData").Collection;

        #endregion

        #region концепт

        /// <summary>
        /// Every definition returns the registry's own concept, so this value is the same for all
        /// instances sharing a registry.
        /// </summary>
        public IConcept Concept => Registry.ConceptsPackageRegistry.OwnConcept;

        public IPropertyDefinition GetPropDef()
        {
            return this;
        }

        #endregion

        public void CompleteCreate()
        {
            // Gives a newly created definition a new Guid string as its code.
            Code = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Read from the abstract Meta, so each subclass's metadata decides the type.
        /// </summary>
        public PropertyDefinitionType Type => Meta.PropertyDefinitionType;


        #region IContractPropertySource Members

        public virtual ContractPropertySourceOptions AvailableConceptPropertySourceOptions
        {
            get
            {
                // The base type offers all nine options; subclasses can override to offer fewer.
                return ContractPropertySourceOptions.Mandatory | ContractPropertySourceOptions.Unique |
                       ContractPropertySourceOptions.Hidden | ContractPropertySourceOptions.DefaultIfEmpty |
                       ContractPropertySourceOptions.Dynamic | ContractPropertySourceOptions.SetBeforeApplying |
                       ContractPropertySourceOptions.DisplayedForSelection | ContractPropertySourceOptions.ReadOnly |
                       ContractPropertySourceOptions.Public;
            }
        }

        #endregion

        #region Реализация ICodeableObject

        /// <summary>
        /// Siblings are every property definition in the package registry, not only those in the
        /// same group.
        /// </summary>
        public override IEnumerable<ICodeableApiObject> Siblings =>
            Registry.PropertyDefinitionsPackageRegistry.AllPropertyDefinitions;

        #endregion

        public void MoveTo(IPropDefGroup destinationOwnerNode)
        {
            // Assigns the new owner group directly and does not call CanMoveTo itself.
            OwnerGroup = destinationOwnerNode;
        }

        public bool CanMoveTo(IDefinitionGroup destinationDefinitionGroup)
        {
            // True only when the destination's catalog is a property-definition catalog and the
            // destination is not already the owner group; moving into the current group returns
            // false.
            var nodeIsPropDefKT = destinationDefinitionGroup.DefinitionCatalog is IPropDefCatalog;
            var newOwner = !Equals(OwnerGroup, destinationDefinitionGroup);
            return nodeIsPropDefKT && newOwner;
        }

        /// <summary>
        /// Hides the base Data with a typed view of the same object.
        /// </summary>
        public new IPropertyDefinitionData Data => (IPropertyDefinitionData) base.Data;

        public ISearchQuery GetDefaultSearchQuery()
        {
            return Registry.GetDefaultSearchQuery(this);
        }

        /// <summary>
        /// The base type returns null; subclasses that support quick search override it.
        /// </summary>
        public virtual ISearchQuery GetQuickSearchQuery(IPropertyValueProxy proxy, int operation, int options)
        {
            return null;
        }

        public virtual IPropertyValue EnsurePropValue(IProperty property,
            CoreObjectStorageType storageType, IPropertyValueProxy proxy)
        {
            // Delegates to the registry with this definition, the storage type and the proxy;
            // MakeValueBy makes the same call.
            return Registry.EnsurePropValue(this, storageType, proxy);
        }

        public IPropertyValue MakeValueBy(IPropertyValueProxy proxy, CoreObjectStorageType storageType)
        {
            return Registry.EnsurePropValue(this, storageType, proxy);
        }

        public ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType,
            IPropertyQualifier propertyQualifier, int operation, int options, IPropertyValueCommon propertyValue)
        {
            // Необходимо разделить тип определения и его аспекта, так как в нормальном случае контракт qualifier одним из его значений имеет propertyDefinition.
            // Таким образом, в случае прямого поиска всегда будет передаваться qualifier = null и контрактный поиск отработать не сможет.
            IPropertyDefinition propertyQualifierAsDefinition = null;
            ISearchConditionTargetQualifier searchConditionTargetQualifier = null;
            // A contract property source is tried first, so an object implementing both interfaces
            // is treated as a contract source. Only one of the two locals is set. Any other
            // qualifier, including null, throws ArgumentOutOfRangeException.
            switch (propertyQualifier)
            {
                case IContractPropertySource contractPropertySource:
                    searchConditionTargetQualifier = contractPropertySource;
                    break;
                case IPropertyDefinition propertyDefinition:
                    propertyQualifierAsDefinition = propertyDefinition;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }


            // The raw qualifier is passed along with both sorted values, so overriding subclasses
            // can see which case applied.
            return MakeConditionBy(coreObjectStorageType, propertyQualifier, propertyQualifierAsDefinition,
                searchConditionTargetQualifier, operation, options, propertyValue);
        }

        #region ILockableObject

        public void EnterLock()
        {
            // Uses Monitor semantics: each EnterLock must be matched by ExitLock on the same
            // thread, and ExitLock without a held lock throws SynchronizationLockException.
            Monitor.Enter(_lock);
        }

        public void ExitLock()
        {
            Monitor.Exit(_lock);
        }

        #endregion

        protected virtual ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType,
            IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            int operation, int options, IPropertyValueCommon propertyValue)
        {
            // The default condition is a simple one built by the search package from the
            // definition or the contract target.
            return Registry.SearchPackageRegistry.CreateSimpleCondition(
                coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier, operation, options,
                propertyValue);
        }

        public Right? CalculateRight()
        {
            // The provider is created and subscribed to the definitions security data only on the
            // first call; later calls reuse it.
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider =
                    new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(
                    Registry.DefinitionsSecurity.Data);
            }

            // The right comes from the shared definitions security data, not from this
            // definition's own data.
            return Registry.DefinitionsSecurity.Data.Right;
        }

        protected override string DeriveCode()
        {
            // Returns the value of the assigned code attribute, or null when no such attribute is
            // assigned.
            return StringAttributeOwnerBehavior.GetAssignedStringAttribute(
                Registry.PropertyDefinitionsPackageRegistry.PropertyDefinitionCodeAttribute)?.Value;
        }

        #region Overrides of PropDef

        protected override bool ReverseDeriveCode(string value)
        {
            // The format check and the uniqueness check run before the attribute is written, and
            // the absolute code is refreshed only after the write.
            _codeableApiObjectBehavior.CheckCodeValid(value);
            var attr = Registry.PropertyDefinitionsPackageRegistry.PropertyDefinitionCodeAttribute;
            StringAttributeOwnerBehavior.CheckAssignedStringAttributeUnique(Registry.CommonModelRegistry, attr, value);

            var result = StringAttributeOwnerBehavior.AssignStringAttribute(Registry.CommonModelRegistry, attr, value);
            UpdateAbsoluteCode();
            return result;
        }

        private void UpdateAbsoluteCode()
        {
            // The absolute code is the behavior's prefixed form of the code for the
            // property-definition kind, so it must be recomputed after every code change.
            AbsoluteCode = _codeableApiObjectBehavior.GetPrefixedCode(AbleToHaveCodeType.PropertyDefinition);
        }

        #endregion

        #region Реализация IPropertyDefinition

        public IBaseGroup OwnerBaseGroup
        {
            get => OwnerGroup;
            // The value is cast to IPropDefGroup, so a group of another kind throws
            // InvalidCastException, while null passes through.
            set => OwnerGroup = (IPropDefGroup) value;
        }

        protected IEnumerable<IContractPropertySource> GetContractPropertySources()
        {
            // Lazy iterator over the same two levels that DeriveContractPropValues walks, stopping
            // before the values.
            foreach (var propertySource in InPropertySources)
            foreach (var contractPropertySource in propertySource.ContractPropertySources)
                yield return contractPropertySource;
        }

        #endregion

        #region Overrides of ModelObject

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // After base processing, a changed Name member is also reported through
            // OnPropertyChanged.
            if (memberName == "Name")
                OnPropertyChanged("Name");
        }

        #endregion
    }
}
