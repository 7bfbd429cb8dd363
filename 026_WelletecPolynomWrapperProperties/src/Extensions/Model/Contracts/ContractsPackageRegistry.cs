/*
 * Resolves contract property sources from a Guid, a core identifier or a data record, builds async
 * operations that toggle a source's uniqueness flag, and exposes three cached collections of all
 * sources. The indexable and public collections are calculated members: a derive function filters
 * and sorts every source record, and a subscribe function lists the publishers whose changes
 * trigger recalculation. Two search queries join property value owners through contract property
 * values to double property values to find owners using a given measure unit or any unit of a
 * measure entity. Init must run before the collections or operation factories are used, since they
 * read the properties registry it stores. The registry is itself an event publisher that forwards
 * events to its subscriptions manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
    public class ContractsPackageRegistry : ModelRegistry, IContractsPackageRegistry
    {
        /// <summary>
        /// Assigned only by Init and null until then, so the collection properties and the
        /// operation factories throw NullReferenceException if used earlier.
        /// </summary>
        private IPropertiesModelRegistry _registry;

        /// <summary>
        /// Cache slots passed by ref to the members factory so it can store the member it creates;
        /// being weak references, they do not keep that member alive on their own.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IContractPropertySource>> _allIndexableContractPropertySources;
        private WeakReference<ICalculatedCollectionMember<IContractPropertySource>> _allPublicContractPropertySources;
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _allContractPropertySources;

        public ContractsPackageRegistry(IContractsPackageFactory modelObjectsFactory, ICoreObjectManager objectManager,
            ISubscriptionsManager subscriptionsManager) : base(modelObjectsFactory, objectManager)
        {
            // Both properties are declared with new and hide the base members, so they are set
            // here to expose the typed factory and the given subscriptions manager.
            ModelObjectsFactory = modelObjectsFactory;
            SubscriptionsManager = subscriptionsManager;
        }

        /// <summary>
        /// Stores the properties registry that the collection properties and uniqueness operations
        /// depend on; call before using either.
        /// </summary>
        public void Init(IPropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public new IContractsPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// The operation receives the object manager's subscriptions manager, not the
        /// SubscriptionsManager property of this registry.
        /// </summary>
        public ISetIsUniquePropertyAsyncOperation CreateSetIsUniquePropertyAsyncOperation(IContractPropertySource contractPropertySource,
            Func<bool> getIsUniqueFunc, Action<bool> setIsUniqueFunc)
        {
            return new SetIsUniquePropertyAsyncOperation(_objectManager.SubscriptionsManager, contractPropertySource,
                _registry, getIsUniqueFunc, setIsUniqueFunc);
        }

        public IResetIsUniquePropertyAsyncOperation CreateResetIsUniquePropertyAsyncOperation(IContractPropertySource contractPropertySource,
            Func<bool> getIsUniqueFunc, Action<bool> setIsUniqueFunc)
        {
            return new ResetIsUniquePropertyAsyncOperation(_objectManager.SubscriptionsManager, contractPropertySource,
                _registry, getIsUniqueFunc, setIsUniqueFunc);
        }

        /// <summary>
        /// Searches only among the runtime implementors of the contract property source data
        /// interface; a found object of another type makes the cast throw InvalidCastException.
        /// </summary>
        public IContractPropertySource GetContractPropertySource(Guid id)
        {
            return (IContractPropertySource)GetAbleToHaveIdObject(id, IContractPropertySourceDataProxy.RunTimeInterface().Implementors);
        }

        public IContractPropertySource GetContractPropertySource(CoreObjectIdentifier identifier)
        {
            return (IContractPropertySource)GetObject(identifier);
        }

        public IContractPropertySource GetContractPropertySource(IContractPropertySourceData data)
        {
            return (IContractPropertySource)ModelObjectsFactory.Create(data);
        }

        /// <summary>
        /// Built on first access from the derive and subscribe functions below, and recalculated
        /// when any publisher returned by the subscribe function changes.
        /// </summary>
        public IModelCollection<IContractPropertySource> AllIndexableContractPropertySources =>
            _registry.CommonModelRegistry.MembersFactory
                .EnsureCalculatedCollectionMember(ref _allIndexableContractPropertySources, this, DeriveAllIndexableContractPropertySources,
                    SubscribeAllIndexableContractPropertySources, nameof(AllIndexableContractPropertySources)).Collection;
        public IModelCollection<IContractPropertySource> AllPublicContractPropertySources =>
            _registry.CommonModelRegistry.MembersFactory
                .EnsureCalculatedCollectionMember(ref _allPublicContractPropertySources, this, DeriveAllPublicContractPropertySources,
                    SubscribeAllPublicContractPropertySources, nameof(AllPublicContractPropertySources)).Collection;

        /// <summary>
        /// A stored collection over every contract property source record, with no filtering or
        /// ordering, unlike the two calculated collections above.
        /// </summary>
        public IModelCollection<IContractPropertySource> AllContractPropertySources =>
            _registry.CommonModelRegistry.MembersFactory.EnsureStoredCollectionMember(ref _allContractPropertySources,
                _objectManager.AllInstances<IContractPropertySourceData>(), this, nameof(AllContractPropertySources)).Collection;

        public INestedContractPropertySourceWrapper GetNestedContractPropertySourceWrapper(INestedContractPropertySourceWrapperData data)
        {
            return ModelObjectsFactory.CreateNestedContractPropertySourceWrapper(data);
        }
        
        /// <summary>
        /// Flattens the contract sources of each property source feeding the definition, in that
        /// order; duplicates are kept and an empty list is returned when there are none.
        /// </summary>
        public IList<IContractPropertySource> GetContractPropertySources(IPropertyDefinition propertyDefinition)
        {
            var sources = new List<IContractPropertySource>();
            foreach (var propertySource in propertyDefinition.InPropertySources)
                sources.AddRange(propertySource.ContractPropertySources);
            return sources;
        }

        /// <summary>
        /// Owners are joined to contract values on PropValueOwner equal to the owner Identifier,
        /// then to double values through PropValue, filtered by MeasureUnit. Distinct collapses an
        /// owner reached through several values, e.g. one owner with two metre values appears once;
        /// OfType drops created objects that are not property owners.
        /// </summary>
        public ISet<IPropertyOwner> GetPropertyOwnersUsingMeasureUnit(IMeasureUnit measureUnit)
        {
            return _objectManager.CreateSearchQuery(IPropertyValueOwnerDataProxy.RunTimeInterface()).Join(typeof(ContractPropValueData))
                .On("PropValueOwner", IPropertyValueOwnerDataProxy.RunTimeInterface().ClassifierType, "Identifier")
                .Join(typeof(DoublePropertyValueData))
                .On(typeof(ContractPropValueData), "PropValue").Where(typeof(DoublePropertyValueData), "MeasureUnit",
                    ComparisonMethod.Equal, measureUnit.Identifier).Execute<IPropertyValueOwnerData>().Distinct()
                .Select(ModelObjectsFactory.Create).OfType<IPropertyOwner>().ToHashSet();
        }

        public ISet<IPropertyOwner> GetPropertyOwnersUsingMeasureEntity(IMeasureEntity measureEntity)
        {
            // Lazy selection of unit identifiers, used as the value list of the In comparison
            // below.
            var unitIds = measureEntity.Units.Select(x => x.Identifier);
            return _objectManager.CreateSearchQuery(IPropertyValueOwnerDataProxy.RunTimeInterface()).Join(typeof(ContractPropValueData))
                .On("PropValueOwner", IPropertyValueOwnerDataProxy.RunTimeInterface().ClassifierType, "Identifier")
                .Join(typeof(DoublePropertyValueData))
                .On(typeof(ContractPropValueData), "PropValue").Where(typeof(DoublePropertyValueData), "MeasureUnit",
                    ComparisonMethod.In, unitIds).Execute<IPropertyValueOwnerData>().Distinct()
                .Select(ModelObjectsFactory.Create).OfType<IPropertyOwner>().ToHashSet();
        }

        /// <summary>
        /// Returns the all-instances enumeration itself, so adding or removing records triggers
        /// recalculation, plus for each source a hard proxy on its IsIndexable flag and on its
        /// contract's Name, the filter and first sort key of the derive function.
        /// </summary>
        private IList<IPublisher> SubscribeAllIndexableContractPropertySources()
        {
            var result = new List<IPublisher>();
            var allInstances = _objectManager.AllInstances<IContractPropertySourceData>();
            result.Add((IPublisherEnumerable<IContractPropertySourceData>)allInstances);
            result.AddRange(allInstances.SelectMany(data =>
            {
                var source = (IContractPropertySource)ModelObjectsFactory.Create(data);
                var contract = ((IFormulaTargetQualifier)source).Contract;
                return new[]
                {
                    new MemberProxy((IPublisher)source, nameof(IContractPropertySource.IsIndexable),
                        SubscriptionMode.Hard),
                    new MemberProxy((IPublisher)contract, nameof(IContract.Name), SubscriptionMode.Hard)
                };
            }));
            return result;
        }

        /// <summary>
        /// Same shape as the indexable subscription, but watches IsPublic, matching the filter of
        /// DeriveAllPublicContractPropertySources.
        /// </summary>
        private IList<IPublisher> SubscribeAllPublicContractPropertySources()
        {
            var result = new List<IPublisher>();
            var allInstances = _objectManager.AllInstances<IContractPropertySourceData>();
            result.Add((IPublisherEnumerable<IContractPropertySourceData>)allInstances);
            result.AddRange(allInstances.SelectMany(data =>
            {
                var source = (IContractPropertySource)ModelObjectsFactory.Create(data);
                var contract = ((IFormulaTargetQualifier)source).Contract;
                return new[]
                {
                    new MemberProxy((IPublisher)source, nameof(IContractPropertySource.IsPublic),
                        SubscriptionMode.Hard),
                    new MemberProxy((IPublisher)contract, nameof(IContract.Name), SubscriptionMode.Hard)
                };
            }));
            return result;
        }

        /// <summary>
        /// Lazy query re-run on each enumeration; sorts by contract name, then contract Id so two
        /// contracts sharing a name are not interleaved, then source display name.
        /// </summary>
        private IEnumerable<IContractPropertySource> DeriveAllIndexableContractPropertySources()
        {
            return _objectManager.AllInstances<IContractPropertySourceData>().Select(data => (IContractPropertySource)ModelObjectsFactory.Create(data)).
                Where(source => source.IsIndexable).OrderBy(source => ((IFormulaTargetQualifier)source).Contract.Name)
                .ThenBy(source => ((IFormulaTargetQualifier)source).Contract.Id).ThenBy(source => ((IFormulaTargetQualifier)source).DisplayName);
        }
        
        private IEnumerable<IContractPropertySource> DeriveAllPublicContractPropertySources()
        {
            return _objectManager.AllInstances<IContractPropertySourceData>().Select(data => (IContractPropertySource)ModelObjectsFactory.Create(data)).
                Where(source => source.IsPublic).OrderBy(source => ((IFormulaTargetQualifier)source).Contract.Name)
                .ThenBy(source => ((IFormulaTargetQualifier)source).Contract.Id).ThenBy(source => ((IFormulaTargetQualifier)source).DisplayName);
        }

        public new ISubscriptionsManager SubscriptionsManager { get; }

        /// <summary>
        /// Always reports true; assignments are accepted and discarded.
        /// </summary>
        public bool CanEmit
        {
            get => true;
            set => _ = value;
        }

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        /// <summary>
        /// Subscribers receive the event first; only a state change to Deleted then drops all
        /// subscriptions, so they still see the deletion.
        /// </summary>
        public void EmitEvent(Event anEvent)
        {
            SubscriptionsManager?.EmitEvent(this, anEvent);
            if ((anEvent as StateChangedEvent)?.NewState == ObjectState.Deleted)
                this.UnSubscribeAllSubscribers();
        }
    }
}
