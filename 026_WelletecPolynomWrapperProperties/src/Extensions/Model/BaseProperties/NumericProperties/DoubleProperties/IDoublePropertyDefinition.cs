/*
 * Declares a property definition for double values. It holds a settable measure entity, and
 * ChangeMeasureEntity switches the entity and a unit together. It creates IDoublePropertyValue
 * objects through four factories, each taking a measure unit plus the numbers of one value layout.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties
{
  public interface IDoublePropertyDefinition : IPropertyDefinition, IAbleToHaveConflict
  {
    /// <summary>Внутренние данные объекта.</summary>
    IDoublePropertyDefinitionData Data { get; }
    IMeasureEntity MeasureEntity { get; set; }
    IList<IPublisher> GetChangingMeasureEntityProgressPublishers();

    /// <summary>
    /// Unlike the MeasureEntity setter, this call takes the new entity and a measure unit together.
    /// </summary>
    void ChangeMeasureEntity(IMeasureEntity measureEntity, IMeasureUnit measureUnit);

    IDoublePropertyValue CreateDoublePropertyValueSimpleData(double value, IMeasureUnit measureUnit);
    IDoublePropertyValue CreateDoublePropertyValueRangeData(double minValue, double maxValue, IMeasureUnit measureUnit);
    IDoublePropertyValue CreateDoublePropertyValueToleranceData(double value, double lowerTolerance, double upperTolerance, IMeasureUnit measureUnit);
    IDoublePropertyValue CreateDoublePropertyValueNumberInRangeData(double value, double minValue, double maxValue, IMeasureUnit measureUnit);
  }
}
