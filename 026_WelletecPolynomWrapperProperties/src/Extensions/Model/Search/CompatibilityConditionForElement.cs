/*
 * Turns the property values of an element into a search condition for one end of a comparing
 * condition definition. GetConditionBy reads the values that the opposite end's qualifiers select
 * on Element, through GetPropertiesForConditionBy and GetValueForConditionBy. It builds either one
 * condition or a transient complex condition over several values. SubscribeCustomConditionOverride
 * publishes the properties found the same way, so that a change to them can rebuild the condition.
 * EnsureComparingCondition adds a comparing condition for a definition only when none matches it,
 * and MakePersistentClone copies the enabled flags onto a persistent copy by matching definitions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Filters;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class CompatibilityConditionForElement : CompatibilityCondition, ICompatibilityConditionForElement
    {
        public CompatibilityConditionForElement(ICompatibilityConditionData data, IPropertiesModelRegistry registry, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
        }

        public new ICompatibilityConditionForPropertyOwnerData Data
        {
            get { return (ICompatibilityConditionForPropertyOwnerData)base.Data; }
        }

        public IElement Element
        {
            // Each read asks the factory for a model object over the stored PropValueOwner data;
            // the setter keeps only the data of the given element.
            get { return (IElement)Registry.ModelObjectsFactory.Create(Data.PropValueOwner); }
            set { Data.PropValueOwner = value.Data; }
        }

        #region ICompatibilityConditionForPropValue Members

        public override ICustomCondition MakePersistentClone()
        {
            // The copy gets the same link definition end and element but persistent storage,
            // whatever this condition's StorageType is.
            ICompatibilityConditionForElement clone = Registry.SearchPackageRegistry.CreateCompatibilityConditionForElement(LinkDefinitionEnd, Element, CoreObjectStorageType.Persistent);
            clone.Enabled = Enabled;

            foreach (IComparingCondition sourceComparingCondition in ComparingConditions)
            {
                // The copy is expected to already hold a comparing condition for every definition;
                // First throws if the copy has no match, and only IsEnabled is carried over.
                clone.ComparingConditions.First(condition => condition.ComparingConditionDefinition == sourceComparingCondition.ComparingConditionDefinition).IsEnabled = sourceComparingCondition.IsEnabled;
            }

            return clone;
        }

        #endregion

        protected override void EnsureComparingCondition(IComparingConditionDefinition comparingConditionDefinition)
        {
            // A null result means no stored comparing condition refers to this definition yet, so
            // one is created with this condition's StorageType.
            if (GetComparingConditionForPropValue(comparingConditionDefinition) == null)
            {
                Registry.SearchPackageRegistry.CreateComparingConditionForElement(this, comparingConditionDefinition, StorageType);
            }
        }

        private IComparingConditionForElement GetComparingConditionForPropValue(IComparingConditionDefinition comparingConditionDefinition)
        {
            // The match compares the stored definition data with
            // comparingConditionDefinition.Data, and FirstOrDefault yields null when nothing
            // matches.
            IComparingConditionForPropertyOwnerData comparingConditionForElement = (IComparingConditionForPropertyOwnerData)Data.ComparingCondition
                    .FirstOrDefault(conditionData => conditionData.ComparingConditionDefinition == comparingConditionDefinition.Data);
            return Registry.SearchPackageRegistry.ModelObjectsFactory.CreateComparingConditionForElement(comparingConditionForElement);
        }

        /// <summary>
        /// Publishes the Value of every element property that the opposite end's qualifiers select,
        /// plus the opposite end's qualifier collection. A change to either should rebuild the condition.
        /// This is the same end GetConditionBy reads values from.
        /// </summary>
        protected override IEnumerable<IPublisher> SubscribeCustomConditionOverride(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
        {
            List<IPublisher> result = new List<IPublisher>();

            // Each property is wrapped in a MemberProxy on its Value member, so only value changes
            // of those properties are published.
            result.AddRange(GetPropertiesForConditionBy(comparingConditionDefinitionEnd.OppositeEnd.PropertyQualifiers)
                .Select(property => new MemberProxy(property, nameof(IProperty.Value))));

            result.Add(comparingConditionDefinitionEnd.OppositeEnd.PropertyQualifiers);

            return result;
        }

        protected override ICustomCondition GetConditionBy(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
        {
            IList<IPropertyValueCommon> valuesForCondition = GetValueForConditionBy(comparingConditionDefinitionEnd.OppositeEnd);
            // GetValueForConditionBy throws instead of returning an empty list, so the else branch
            // always handles two or more values.
            if (valuesForCondition.Count == 1)
            {
                return comparingConditionDefinitionEnd.CreateCondition(valuesForCondition.First());
            }
            else
            {
                IComplexCondition result = Registry.SearchPackageRegistry.CreateComplexCondition(CoreObjectStorageType.Transient);
                // With IntersectionType false the per-value conditions are not intersected; for
                // values 5, 7 and 9 the result holds three conditions, one per value.
                result.IntersectionType = false;
                foreach (ICustomCondition conditionByValue in valuesForCondition.Select(comparingConditionDefinitionEnd.CreateCondition))
                {
                    result.AddCondition(conditionByValue);
                }
                return result;
            }
        }

        private IEnumerable<IProperty> GetPropertiesForConditionBy(IModelCollection<IPropertyQualifier> propertyQualifiers)
        {
            foreach (IPropertyQualifier propertyQualifier in propertyQualifiers)
            {
                // OrderBy on the boolean IsOwn puts properties with IsOwn false ahead of own ones
                // within each qualifier's group, and the sequence is lazy, so Element is read
                // again while iterating.
                foreach (IProperty property in Element.GetAllSuitableProperties(propertyQualifier, OwnerPropertiesOptions.All).OrderBy(property => property.IsOwn))
                {
                    yield return property;
                }
            }
        }

        private IList<IPropertyValueCommon> GetValueForConditionBy(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
        {
            IModelCollection<IPropertyQualifier> modelQualifiers = comparingConditionDefinitionEnd.PropertyQualifiers;

            // Sorting again across the whole sequence groups every non-own property ahead of every
            // own one; the sort is stable, so qualifier order is kept within each group.
            var propertiesEnumerable = GetPropertiesForConditionBy(modelQualifiers).OrderBy(property => property.IsOwn);
            List<IPropertyValueCommon> values = new List<IPropertyValueCommon>();
            foreach (var property in propertiesEnumerable)
            {
                if (property.Value != null)
                {
                    values.Add(property.Value);
                }
            }

            // A property whose Value is null adds nothing, so this also fires when properties
            // exist but none has a value.
            if (values.Count == 0)
            {
                string linkName =
                    ((IAbleToHaveChangeableName)comparingConditionDefinitionEnd.ComparingConditionDefinition).Name;
                if (modelQualifiers.Count == 0)
                {
                    throw new
                        CannotCreateConditionObjectHasNoPropertyValueException(
                        string.Format(
                            StringResources.ComparingConditionDefinitionExceptionNoPropertyQualifiers,
                            linkName));
                }

                string point = GetNameForException(Element);
                // Aggregate needs at least one qualifier, which the check above guarantees;
                // qualifiers named A and B give "A, B".
                string propertyQualifiersList = modelQualifiers.Select(GetNameForException).Aggregate((left, right) => left + ", " + right);

                throw new
                    CannotCreateConditionObjectHasNoPropertyValueException(
                    string.Format(
                        StringResources.ComparingConditionDefinitionExceptionNoValues,
                        point,
                        linkName,
                        propertyQualifiersList));
            }
            return values;
        }

        private static string GetNameForException(object qualifier)
        {
            // The name is taken first, then the display name, then ToString; an IAbleToHaveName
            // whose Name is null also falls through to the next choice.
            return ((qualifier as IAbleToHaveName)?.Name) ?? ((qualifier as IContractPropertySource)?.DisplayName ?? qualifier.ToString());
        }
    }
}
