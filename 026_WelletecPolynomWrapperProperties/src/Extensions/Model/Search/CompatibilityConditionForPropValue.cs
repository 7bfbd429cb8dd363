/*
 * Builds a search condition for one end of a comparing condition definition from a property value
 * stored on the matching comparing condition, instead of from an element. The comparing condition
 * for each definition is found in Data.ComparingCondition by matching definition, and
 * EnsureComparingCondition creates it when it is absent. GetConditionBy and
 * SubscribeCustomConditionOverride both read that same stored value. MakePersistentClone copies
 * the enabled flags and the values into a persistent copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class CompatibilityConditionForPropValue : CompatibilityCondition, ICompatibilityConditionForPropValue
    {
        /// <summary>
        /// A weak reference lets the cached collection member be collected;
        /// EnsureStoredCollectionMember fills or refills it through the ref argument.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IComparingConditionForPropValue>> _comparingConditionsMember;

        public CompatibilityConditionForPropValue(ICompatibilityConditionForPropValueData data, IPropertiesModelRegistry registry, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
        }

        protected override ICustomCondition GetConditionBy(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
        {
            // This uses the comparing condition of this end's own definition and builds one
            // condition from its single stored PropertyValue, with no complex condition.
            IComparingConditionForPropValue condition = GetComparingConditionForPropertyValue(comparingConditionDefinitionEnd);
            return comparingConditionDefinitionEnd.CreateCondition(condition.PropertyValue);
        }

        private IComparingConditionForPropValue GetComparingConditionForPropertyValue(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
        {
            return GetComparingConditionForPropValue(comparingConditionDefinitionEnd.ComparingConditionDefinition);
        }

        protected override void EnsureComparingCondition(IComparingConditionDefinition comparingConditionDefinition)
        {
            // A null result means no stored comparing condition refers to this definition yet, so
            // one is created with this condition's StorageType.
            if (GetComparingConditionForPropValue(comparingConditionDefinition) == null)
            {
                Registry.SearchPackageRegistry.CreateComparingConditionForPropValue(this, comparingConditionDefinition, StorageType);
            }
        }

        private IComparingConditionForPropValue GetComparingConditionForPropValue(IComparingConditionDefinition comparingConditionDefinition)
        {
            // FirstOrDefault yields null data when no stored comparing condition matches the
            // definition's data.
            IComparingConditionForPropValueData comparingConditionForPropValue = (IComparingConditionForPropValueData)Data.ComparingCondition
                    .FirstOrDefault(conditionData => conditionData.ComparingConditionDefinition == comparingConditionDefinition.Data);
            return Registry.SearchPackageRegistry.ModelObjectsFactory.CreateComparingConditionForPropValue(comparingConditionForPropValue);
        }

        protected override IEnumerable<IPublisher> SubscribeCustomConditionOverride(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
        {
            // These publishers come from the same comparing condition whose value GetConditionBy
            // reads, so a change to that value can rebuild the condition.
            return GetComparingConditionForPropertyValue(comparingConditionDefinitionEnd).GetPublishersForPropertyValue();
        }

        public new ICompatibilityConditionForPropValueData Data
        {
            get { return (ICompatibilityConditionForPropValueData)base.Data; }
        }

        public IModelCollection<IComparingConditionForPropValue> ComparingConditions
        {
            // The collection is a view over Data.ComparingCondition, and the null-conditional
            // operator yields null if no member is returned.
            get => MembersFactory
                .EnsureStoredCollectionMember<IComparingConditionData, IComparingConditionForPropValue>(ref _comparingConditionsMember, Data.ComparingCondition, this)?.Collection;
        }

        #region ICompatibilityConditionForPropValue Members

        public override ICustomCondition MakePersistentClone()
        {
            ICompatibilityConditionForPropValue clone = Registry.SearchPackageRegistry.CreateCompatibilityConditionForPropValue(LinkDefinitionEnd, CoreObjectStorageType.Persistent);
            clone.Enabled = Enabled;

            foreach (IComparingConditionForPropValue sourceComparingCondition in ComparingConditions)
            {
                // First throws if the copy has no comparing condition for the same definition.
                IComparingConditionForPropValue comparingCondition = clone.ComparingConditions.First(condition => condition.ComparingConditionDefinition == sourceComparingCondition.ComparingConditionDefinition);
                comparingCondition.IsEnabled = sourceComparingCondition.IsEnabled;
                // Only a non-null value is copied, as a proxy and with the source's property
                // definition; otherwise the copy's value is left as created.
                if (sourceComparingCondition.PropertyValue != null)
                {
                    comparingCondition.AssignPropertyValue(sourceComparingCondition.GetPropertyDefinition(), null, sourceComparingCondition.PropertyValue.ToProxy());
                }
            }

            return clone;
        }

        #endregion
    }
}
