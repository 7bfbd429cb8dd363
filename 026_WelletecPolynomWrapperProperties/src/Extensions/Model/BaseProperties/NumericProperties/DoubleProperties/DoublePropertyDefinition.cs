/*
 * Defines the double-valued property definition, which turns integer and enum search values into
 * double conditions and builds quick-search queries over stored unmeasured double values. It also
 * converts double value proxies to and from a measure unit's basic unit, and controls which
 * measure entity the property is measured in. A null measure entity is read and written as the
 * registry's dimensionless entity. The plain setter changes the entity only while the property has
 * no values. ChangeMeasureEntity forces the change, then resets contract sources and every
 * assigned value to the chosen unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using Welletec.Polynom.Common.Values.Integer;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties.Exceptions;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties
{
    public class DoublePropertyDefinition : PropertyDefinition, IDoublePropertyDefinition
    {
        #region Ctors
        public DoublePropertyDefinition(IDoublePropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
        }
        #endregion

        #region Static Members

        /// <summary>
        /// Returns the literal name of the data class, "DoublePropertyDefinitionData", for use as a
        /// class identifier.
        /// </summary>
        public static string LocationClassId => nameof(DoublePropertyDefinitionData);

        public static IRunTimeClass LocationDataRunTimeClass => DoublePropertyDefinitionData.RunTimeClass();


        #endregion

        #region BO Members

        #region IHarmonyEntity Members

        /// <summary>
        /// Типизированный единичный объект хранения данных. Если объект создан, из которого получен данный идентификатор, доступен экземпляр <see cref="Data"/> этого объекта.
        /// </summary>
        public new IDoublePropertyDefinitionData Data => (IDoublePropertyDefinitionData)base.Data;

        #endregion

        #endregion

        /// <summary>
        /// Stands in for a missing measure entity in both the getter and the setter, so callers of
        /// MeasureEntity never see null from a stored null.
        /// </summary>
        private IMeasureEntity DimensionlessMeasureEntity => Registry.MeasurementsModelRegistry.DimensionlessMeasureEntity;

        #region IPropertyDefinition Members

        /// <summary>
        /// Only integer, enum-int and enum-double values are handled here; any other value type,
        /// including a double value, goes to the base implementation. For example, an IIntegerValue
        /// of 5 becomes a DoublePropertyValueProxy of 5.0, so an integer search value can be
        /// compared with double property values.
        /// </summary>
        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType, IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options, IPropertyValueCommon propertyValue)
        {
            double? val = null;
            if (propertyValue is IIntegerValue integerValue)
                val = integerValue.Value;
            else if (propertyValue is IEnumIntValue enumInt)
                val = enumInt.Item?.Value;
            else if (propertyValue is IEnumDoubleValue enumDouble)
                val = enumDouble.Item?.Value;
            else
                return base.MakeConditionBy(coreObjectStorageType, propertyQualifier, propertyQualifierAsDefinition, searchConditionTargetQualifier, operation, options, propertyValue);

            // An enum value with no selected item leaves val null, and the method returns no
            // condition rather than searching on a missing number.
            if (val == null)
                return null;

            var proxy = new DoublePropertyValueProxy(val.Value, Registry.CommonModelRegistry);

            return Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier, operation, options, proxy);
        }

        /// <summary>
        /// Returns null for a null proxy or one holding no value. The casts expect a
        /// DoublePropertyValueProxy and an operation code from DoubleComparisonOperation; any other
        /// proxy type throws an InvalidCastException.
        /// </summary>
        public override ISearchQuery GetQuickSearchQuery(IPropertyValueProxy proxy, int operation, int options)
        {
            if (proxy == null || proxy.IsNull)
                return null;

            DoubleComparisonOperation doubleOperation = (DoubleComparisonOperation)operation;
            DoublePropertyValueProxy typedProxy = (DoublePropertyValueProxy)proxy;
            // Only simple single-number values get a quick query; other value kinds return null.
            if (typedProxy.Kind != DoubleValueKind.Simple)
                return null;

            double value = typedProxy.Value;

            switch (doubleOperation)
            {
                // Each case joins the unmeasured value records through DoublePropertyValueData's
                // "UnmeasuredDoublePropertyValue" reference, then filters their "Value" column
                // with the matching comparison; only the comparison method differs between cases.
                case DoubleComparisonOperation.Less:

                    return GetDefaultSearchQuery()
                    .Join(typeof(UnmeasuredDoublePropertyValueData))
                    .On(typeof(DoublePropertyValueData), "UnmeasuredDoublePropertyValue")
                    .Where(typeof(UnmeasuredDoublePropertyValueData), "Value", ComparisonMethod.LessThan, value);
                case DoubleComparisonOperation.LessOrEqual:
                    return GetDefaultSearchQuery()
                    .Join(typeof(UnmeasuredDoublePropertyValueData))
                    .On(typeof(DoublePropertyValueData), "UnmeasuredDoublePropertyValue")
                    .Where(typeof(UnmeasuredDoublePropertyValueData), "Value", ComparisonMethod.LessThanOrEqual, value);
                case DoubleComparisonOperation.Greater:
                    return GetDefaultSearchQuery()
                    .Join(typeof(UnmeasuredDoublePropertyValueData))
                    .On(typeof(DoublePropertyValueData), "UnmeasuredDoublePropertyValue")
                    .Where(typeof(UnmeasuredDoublePropertyValueData), "Value", ComparisonMethod.GreaterThan, value);
                case DoubleComparisonOperation.GreaterOrEqual:
                    return GetDefaultSearchQuery()
                    .Join(typeof(UnmeasuredDoublePropertyValueData))
                    .On(typeof(DoublePropertyValueData), "UnmeasuredDoublePropertyValue")
                    .Where(typeof(UnmeasuredDoublePropertyValueData), "Value", ComparisonMethod.GreaterThanOrEqual, value);
                case DoubleComparisonOperation.Equal:
                    return GetDefaultSearchQuery()
                    .Join(typeof(UnmeasuredDoublePropertyValueData))
                    .On(typeof(DoublePropertyValueData), "UnmeasuredDoublePropertyValue")
                    .Where(typeof(UnmeasuredDoublePropertyValueData), "Value", ComparisonMethod.Equals, value);
                case DoubleComparisonOperation.NotEqual:
                    return GetDefaultSearchQuery()
                    .Join(typeof(UnmeasuredDoublePropertyValueData))
                    .On(typeof(DoublePropertyValueData), "UnmeasuredDoublePropertyValue")
                    .Where(typeof(UnmeasuredDoublePropertyValueData), "Value", ComparisonMethod.NotEquals, value);
                // Operation codes outside the six comparisons fall through to a null result,
                // meaning no quick query.
                default:
                    break;
            }
            return null;
        }


        #endregion

        #region IHarmonyObject Members
        /// <summary>
        /// Metadata for the Double property type is fetched once and cached in Metadata; later
        /// reads reuse the cached object.
        /// </summary>
        public override IPropertyDefinitionMetadata Meta => Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Double));

        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            return new DoublePropertyValueProxy(Registry.CommonModelRegistry);
        }
        #endregion

        #region Measurements

        #region Static Members

        /// <summary>
        /// Runs all five numbers of the proxy through the unit's ConvertToBasicUnit and keeps the
        /// format type. For a unit that converts by a factor of 1000, a value of 2 with range 1..3
        /// becomes 2000 with range 1000..3000. The new proxy carries measureUnit's identifier.
        /// </summary>
        public static DoublePropertyValueProxy CreateProxyToBasicMeasureUnit(DoublePropertyValueProxy doubleProxy, IMeasureUnit measureUnit, IPropertiesModelRegistry registry)
        {
            double value = measureUnit.ConvertToBasicUnit(doubleProxy.Value);
            double minValue = measureUnit.ConvertToBasicUnit(doubleProxy.MinValue);
            double maxValue = measureUnit.ConvertToBasicUnit(doubleProxy.MaxValue);
            double lowerTolerance = measureUnit.ConvertToBasicUnit(doubleProxy.LowerTolerance);
            double upperTolerance = measureUnit.ConvertToBasicUnit(doubleProxy.UpperTolerance);
            PropValueDoubleFormat valueType = doubleProxy.FormatType;

            return new DoublePropertyValueProxy(valueType, value, minValue, maxValue, lowerTolerance, upperTolerance, registry.CommonModelRegistry, measureUnitId: measureUnit.Identifier);
        }

        /// <summary>
        /// Mirror of CreateProxyToBasicMeasureUnit that applies ConvertFromBasicUnit to the same
        /// five numbers. It also keeps the format and tags the result with measureUnit's
        /// identifier.
        /// </summary>
        public static DoublePropertyValueProxy CreateProxyFromBasicMeasureUnit(DoublePropertyValueProxy doubleProxy, IMeasureUnit measureUnit, IPropertiesModelRegistry registry)
        {
            double value = measureUnit.ConvertFromBasicUnit(doubleProxy.Value);
            double minValue = measureUnit.ConvertFromBasicUnit(doubleProxy.MinValue);
            double maxValue = measureUnit.ConvertFromBasicUnit(doubleProxy.MaxValue);
            double lowerTolerance = measureUnit.ConvertFromBasicUnit(doubleProxy.LowerTolerance);
            double upperTolerance = measureUnit.ConvertFromBasicUnit(doubleProxy.UpperTolerance);
            PropValueDoubleFormat valueType = doubleProxy.FormatType;

            return new DoublePropertyValueProxy(valueType, value, minValue, maxValue, lowerTolerance, upperTolerance, registry.CommonModelRegistry, measureUnitId: measureUnit.Identifier);
        }
        #endregion
        /// <summary>
        /// Both arguments are cast without checks, so they must be double types. The proxy's
        /// format, five numbers and unit id are copied into the value with a single Init call.
        /// </summary>
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            DoublePropertyValueProxy proxy = (DoublePropertyValueProxy)valueProxy;
            ((IDoublePropertyValue)propertyValue).Init(proxy.FormatType, proxy.Value, proxy.MinValue, proxy.MaxValue, proxy.LowerTolerance, proxy.UpperTolerance, proxy.MeasureUnitId);
        }

        #region IMeasurableProperty

        /// <summary>
        /// Переменная измерения, из которой берется единица измерения по умолчанию.
        /// </summary>
        public IMeasureEntity MeasureEntity
        {
            // Resolves the stored data reference through the measurements registry; a null result
            // becomes the dimensionless entity.
            get
            {
                return AfterGetValueMeasureEntity(Registry.MeasurementsModelRegistry.GetMeasureEntity(Data.MeasureEntity));
            }
            set
            {
                SetMeasureEntity(value, false);
            }
        }

        /// <summary>
        /// Normalizes null to dimensionless, then compares with the current entity by reference, so
        /// assigning the same entity does nothing. When values exist and ignoreHasValues is false,
        /// the call returns silently without changing anything. A real change is written to Data
        /// and then pushes the new entity's basic unit to every contract source.
        /// </summary>
        private void SetMeasureEntity(IMeasureEntity value, bool ignoreHasValues)
        {
            var oldValue = MeasureEntity;
            var pureNewValue = BeforeSetValueMeasureEntity(value);
            if (!ReferenceEquals(oldValue, pureNewValue))
            {
                if (!ignoreHasValues && HasValues)
                    return;

                Data.MeasureEntity = pureNewValue?.Data;
                AfterValueChangedMeasureEntity();
            }
        }

        /// <summary>
        /// Collects direct property value data first and contract property values second.
        /// ChangeMeasureEntity emits a progress event on these same items, so the list lets callers
        /// subscribe to them in advance.
        /// </summary>
        public IList<IPublisher> GetChangingMeasureEntityProgressPublishers()
        {
            List<IPublisher> publishers = new List<IPublisher>();
            publishers.AddRange(DirectPropValueData);
            publishers.AddRange(ContractPropValues);
            return publishers;
        }

        /// <summary>
        /// Throws when the given unit does not belong to the given entity. Otherwise it changes the
        /// entity even if values exist and sets measureUnit as the default unit on each contract
        /// source. It then updates every assigned value and emits one
        /// AsyncOperationItemProcessedEvent per item.
        /// </summary>
        public void ChangeMeasureEntity(IMeasureEntity measureEntity, IMeasureUnit measureUnit)
        {
            if (!Equals(measureUnit.MeasureEntity, measureEntity))
                throw new CannotSetMeasureUnitInvalidMeasureEntityException(StringResources.CannotSetMeasureUnitInvalidMeasureEntityException);

            // Must be read before SetMeasureEntity runs, because afterwards MeasureEntity already
            // returns the new entity.
            bool valuesIsDimensionless = MeasureEntity == DimensionlessMeasureEntity;

            SetMeasureEntity(measureEntity, true);

            // Runs after SetMeasureEntity, which has just set each source's default to the basic
            // unit, and replaces that default with the requested unit.
            foreach (IContractPropertySource contractPropertySource in GetContractPropertySources())
            {
                contractPropertySource.DefaultMeasureUnit = measureUnit;
            }

            // Union drops items that appear in both collections, so each assigned value is
            // processed and reported once.
            foreach (IAssignedPropValue item in DirectPropValueData.Cast<IAssignedPropValue>().Union(ContractPropValues))
            {
                // Values stored while dimensionless are treated as numbers in measureUnit and
                // replaced by their basic-unit equivalents. Values that already had a measure
                // entity keep their numbers and only get the new unit.
                if (valuesIsDimensionless)
                {
                    var val = (IDoublePropertyValue)item.PropertyValue;
                    item.PropertyValue = CreateConvertedDoublePropertyValue(val, measureUnit);
                }
                item.MeasureUnit = measureUnit;
                ((IPublisher)item).EmitEvent(new AsyncOperationItemProcessedEvent());
            }
        }

        /// <summary>
        /// Builds a simple-value proxy tagged with the unit and passes it to
        /// Registry.EnsurePropValue with persistent storage. The range, tolerance and
        /// number-in-range factories below follow the same pattern.
        /// </summary>
        public IDoublePropertyValue CreateDoublePropertyValueSimpleData(double value, IMeasureUnit measureUnit)
        {
            var proxy = new DoublePropertyValueProxy(value, Registry.CommonModelRegistry, measureUnitId: measureUnit.Identifier);

            return (IDoublePropertyValue)Registry.EnsurePropValue(this, CoreObjectStorageType.Persistent, proxy);
        }

        public IDoublePropertyValue CreateDoublePropertyValueRangeData(double minValue, double maxValue, IMeasureUnit measureUnit)
        {
            var proxy = new DoublePropertyValueProxy(minValue, maxValue, Registry.CommonModelRegistry, measureUnitId: measureUnit.Identifier);

            return (IDoublePropertyValue)Registry.EnsurePropValue(this, CoreObjectStorageType.Persistent, proxy);
        }

        public IDoublePropertyValue CreateDoublePropertyValueToleranceData(double value, double lowerTolerance, double upperTolerance, IMeasureUnit measureUnit)
        {
            // The format is given explicitly as Tolerance, with the value and its lower and upper
            // tolerances.
            var proxy = new DoublePropertyValueProxy(value, lowerTolerance, upperTolerance, Registry.CommonModelRegistry, PropValueDoubleFormat.Tolerance, measureUnitId: measureUnit.Identifier);

            return (IDoublePropertyValue)Registry.EnsurePropValue(this, CoreObjectStorageType.Persistent, proxy);
        }

        public IDoublePropertyValue CreateDoublePropertyValueNumberInRangeData(double value, double minValue, double maxValue, IMeasureUnit measureUnit)
        {
            // Number-in-range values carry a value plus min and max; both tolerances are fixed at
            // zero.
            var proxy = new DoublePropertyValueProxy(PropValueDoubleFormat.NumberInRange, value, minValue, maxValue, 0, 0, Registry.CommonModelRegistry, measureUnitId: measureUnit.Identifier);

            return (IDoublePropertyValue)Registry.EnsurePropValue(this, CoreObjectStorageType.Persistent, proxy);
        }

        /// <summary>
        /// Converts all five numbers from measureUnit to the basic unit, as
        /// CreateProxyToBasicMeasureUnit does. The resulting value is ensured with the source
        /// value's storage type, not always as persistent.
        /// </summary>
        private IDoublePropertyValue CreateConvertedDoublePropertyValue(IDoublePropertyValue sourceValue, IMeasureUnit measureUnit)
        {
            var value = measureUnit.ConvertToBasicUnit(sourceValue.Value);
            var minValue = measureUnit.ConvertToBasicUnit(sourceValue.MinValue);
            var maxValue = measureUnit.ConvertToBasicUnit(sourceValue.MaxValue);
            var lowerTolerance = measureUnit.ConvertToBasicUnit(sourceValue.LowerTolerance);
            var upperTolerance = measureUnit.ConvertToBasicUnit(sourceValue.UpperTolerance);
            PropValueDoubleFormat valueType = sourceValue.FormatType;

            var proxy = new DoublePropertyValueProxy(valueType, value, minValue, maxValue, lowerTolerance, upperTolerance, Registry.CommonModelRegistry, measureUnitId: measureUnit.Identifier);

            return (IDoublePropertyValue)Registry.EnsurePropValue(this, sourceValue.StorageType, proxy);
        }

        #endregion

        #region IHaveConflict

        /// <summary>
        /// Exposes the definition's own data object as the conflict-tracking data.
        /// </summary>
        public IAbleToHaveConflictData AbleToHaveConflictData => Data;

        /// <summary>
        /// A conflict exists when any contract source's default unit belongs to a measure entity
        /// other than the current one; entities are compared by reference. With no contract
        /// sources, the result is false.
        /// </summary>
        public bool IsThereConflict()
        {
            var defMeasureUnitMeasureEntities = GetContractPropertySources().Select(cs => cs.DefaultMeasureUnit.MeasureEntity);
            
            return defMeasureUnitMeasureEntities.Any(me => me != MeasureEntity);
        }

        #endregion

        #region Value Operations

        private IMeasureEntity AfterGetValueMeasureEntity(IMeasureEntity value)
        {
            return value ?? DimensionlessMeasureEntity;
        }

        /// <summary>
        /// Runs only after a real entity change in SetMeasureEntity. It reads MeasureEntity again,
        /// so a null stored entity yields the dimensionless entity's basic unit.
        /// </summary>
        private void AfterValueChangedMeasureEntity()
        {
            foreach (IContractPropertySource contractPropertySource in GetContractPropertySources())
            {
                contractPropertySource.DefaultMeasureUnit = MeasureEntity.BasicUnit;
            }
        }

        private IMeasureEntity BeforeSetValueMeasureEntity(IMeasureEntity value)
        {
            return value ?? DimensionlessMeasureEntity;
        }

        #endregion

        #endregion

        /// <summary>
        /// nameof(Data.MeasureEntity) evaluates to "MeasureEntity", so a change to the stored
        /// reference is re-raised as a change of the resolved MeasureEntity property.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            if (memberName == nameof(Data.MeasureEntity))
                OnPropertyChanged(nameof(MeasureEntity));
        }

        /// <summary>
        /// Adds the UsedInModelFamiliesDefault flag to whatever options the base definition allows.
        /// </summary>
        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions => base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault;
    }
}
