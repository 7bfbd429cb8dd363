/*
 * Represents one search condition on a single property. The target qualifier in its data points at
 * a contract property source, which supplies the property source, definition and contract unless
 * the data overrides them. Property-value ownership is delegated to a behavior object built in the
 * constructor. The compared value lives in a direct property created lazily under a lock.
 * Searching and counting go through a lazily created PropertyConditionScope, with counts cached in
 * the caller's temporary cache. Changes to Operation and Options, and Definition changes from the
 * main property source, are re-raised as property-changed notifications.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using ISimpleConditionData = Welletec.Polynom.Wrapper.Properties.ISimpleConditionData;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class SimpleCondition : CustomCondition, ISimpleCondition
    {
        /// <summary>
        /// Chunk size passed to SplitSequence when GetScopeItems hands out search results.
        /// </summary>
        private const int BufferSize = 10;
        private readonly ISinglePropertyValueOwnerBehavior _singlePropertyValueOwnerBehavior;
        /// <summary>
        /// Guards the lazy creation of the assigned value property so that concurrent readers
        /// create it only once.
        /// </summary>
        private readonly object _lockProp = new object();
        private IDirectProperty _assignedPropValueProperty;
        private PropertyConditionScope _conditionScope;

        public SimpleCondition(ISimpleConditionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _singlePropertyValueOwnerBehavior = Registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateSinglePropertyValueOwnerBehavior(this);

            // Subscribes to the main property source so that its Definition changes reach
            // EventProcessingHandlerOverride. A condition without such a source gets no such
            // events.
            if (MainPropertySource != null)
            {
                SubscribeTo(MainPropertySource);
            }
        }

        public new ISimpleConditionData Data => (ISimpleConditionData)base.Data;

        public int Operation { get => Data.Operation; set => Data.Operation = value; }

        public int Options { get => Data.Options; set => Data.Options = value; }

        /// <summary>
        /// The target qualifier is either a contract property source itself or a nested wrapper
        /// whose NestedItem is used. Anything else yields null, which makes MainPropertySource null
        /// too.
        /// </summary>
        private IContractPropertySource MainContractPropertySource => SearchConditionTargetQualifier as IContractPropertySource ?? (SearchConditionTargetQualifier as INestedContractPropertySourceWrapper)?.NestedItem;

        private IPropertySource MainPropertySource => MainContractPropertySource?.PropertySource;

        /// <summary>
        /// A contract stored in the data wins. Otherwise the target's contract is used, or null
        /// when there is no target contract property source.
        /// </summary>
        public IContract Contract => Data.Contract == null
            ? MainContractPropertySource?.Contract
            : (IContract)Registry.ModelObjectsFactory.Create(Data.Contract);

        public ILinkDefinitionEnd LinkDefinitionEnd => MainPropertySource?.LinkDefinitionEnd;

        public IModelCollection<IDirectPropValue> DirectPropValueData => _singlePropertyValueOwnerBehavior.DirectPropValueData;
        public IModelCollection<IPropertyDefinition> PropDef => _singlePropertyValueOwnerBehavior.PropDef;
        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj) => _singlePropertyValueOwnerBehavior.EnsureRolePropDef(obj);
        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj) => _singlePropertyValueOwnerBehavior.GetRolePropDef(obj);
        public bool RemoveRolePropDef(IPropertyDefinition obj) => _singlePropertyValueOwnerBehavior.RemoveRolePropDef(obj);
        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy) => _singlePropertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);

        public IPropertyDefinition Definition
        {
            get
            {
                // Lookup order is an explicit definition in the data, then the concept property
                // source's own definition, then the main property source's definition. The last
                // step throws NullReferenceException if there is no main property source.
                if (Data.PropertyDefinition!= null)
                {
                    return Registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreatePropertyDefinition(Data.PropertyDefinition);
                }
 
                if (MainContractPropertySource is IConceptPropertySource conceptPropertySource)
                {
                    return conceptPropertySource.GetPropertyDefinition();
                }

                return MainPropertySource.Definition;
            }
        }
        ISinglePropertyValueOwnerData ISinglePropertyValueOwner.Data => Data;
        public bool CanAssignPropertyValue() => true;
        public void DeletePropertyValue() => _singlePropertyValueOwnerBehavior.DeletePropertyValue();
        public void EnsurePropertyValue() => _singlePropertyValueOwnerBehavior.EnsurePropertyValue();
        public IPropertyDefinition GetPropertyDefinition() => Definition;
        public void AssignPropertyValue(IPropertyValueCommon proxy) => _singlePropertyValueOwnerBehavior.AssignPropertyValue(proxy);
        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
        {
        }

        public IProperty AssignedPropValueProperty
        {
            get
            {
                // Both the check and the creation run inside the lock. The first access creates
                // and evaluates the property, and later accesses return the cached instance.
                lock (_lockProp)
                {
                    if (_assignedPropValueProperty != null)
                    {
                        return _assignedPropValueProperty;
                    }
                    InnerCreateAssignedPropValueProperty();
                    return _assignedPropValueProperty;
                }
            }
        }

        /// <summary>
        /// Reading Value creates and evaluates the assigned property on first use.
        /// </summary>
        public IPropertyValue Value => AssignedPropValueProperty.Value;

        /// <summary>
        /// Created on first access without locking, unlike AssignedPropValueProperty. Delete
        /// replaces it with a fresh instance.
        /// </summary>
        public PropertyConditionScope ConditionScope => _conditionScope ?? (_conditionScope = new PropertyConditionScope(this, Registry));


        /// <summary>
        /// The factory is called with the stored target data on every access, and the derived Main
        /// properties re-read it each time too.
        /// </summary>
        public ISearchConditionTargetQualifier SearchConditionTargetQualifier =>
          (ISearchConditionTargetQualifier)Registry.ModelObjectsFactory.Create(Data.SearchConditionTarget);

        public override ICustomCondition MakePersistentClone()
        {
            // The clone is persistent and has the same enabled flag, definition, contract and
            // target. Operation, the value with its measure unit, and options are then copied.
            // Reading clone.AssignedPropValueProperty creates the clone's value property.
            var clone = Registry.SearchPackageRegistry.CreateSimpleCondition(CoreObjectStorageType.Persistent, Enabled, Definition, Contract, SearchConditionTargetQualifier);
            clone.Operation = Operation;
            clone.AssignedPropValueProperty.Assign(Value, AssignedPropValueProperty.MeasureUnit);
            clone.Options = Options;

            return clone;
        }

        public override void Delete()
        {
            // Replaces the scope before the base deletion, so later ConditionScope reads get a
            // fresh instance instead of the previous one.
            _conditionScope = new PropertyConditionScope(this, Registry);
            base.Delete();
        }

        public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // Counts are cached per condition Identifier and owner type. On a miss the scope
            // computes the count and stores it for later calls that use the same cache.
            if (!scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(Identifier, out var scopeCount))
            {
                scopeCount = ConditionScope.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation);
                scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(Identifier, scopeCount);
            }
            return scopeCount;
        }

        /// <summary>
        /// Search results are handed out in chunks through SplitSequence with BufferSize, which is
        /// 10.
        /// </summary>
        public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) => 
            ConditionScope.Search<T>(scopeTemporaryCacheInformation).SplitSequence(BufferSize);

        public override IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) =>  ConditionScope.Contains(scopeItems, scopeTemporaryCacheInformation);

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Only Operation and Options are re-raised here; other members are left to the base
            // handling.
            if (memberName == nameof(Operation))
            {
                OnPropertyChanged(nameof(Operation));
            }
            else if (memberName == nameof(Options))
            {
                OnPropertyChanged(nameof(Options));
           }
        }

        protected override void EventProcessingHandlerOverride(IPublisher publisher, ISubscriber subscriber, Event @event)
        {
            base.EventProcessingHandlerOverride(publisher, subscriber, @event);
            // Only events published by the main property source are considered. Of these, only a
            // Definition change is forwarded, because Definition can fall back to that source's
            // definition.
            if (Equals(MainPropertySource, publisher))
            {
                if (@event is PropertyChangedEvent changedEvent)
                {
                    if (changedEvent.PropertyName == nameof(Definition))
                    {
                        OnPropertyChanged(nameof(Definition));
                    }
                }
            }
        }

        private void InnerCreateAssignedPropValueProperty()
        {
            // The property is owned by this condition and typed by its current definition.
            // Evaluate runs at once so the first reader gets a computed value.
            _assignedPropValueProperty = Registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateDirectProperty(this, GetPropertyDefinition(), OwnerPropertyOptions.Default);
            ((IProperty) _assignedPropValueProperty).Evaluate();
        }
    }
}
