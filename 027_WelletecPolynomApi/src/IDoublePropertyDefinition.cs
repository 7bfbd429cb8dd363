/*
 * Declares the definition of a floating-point property and the ways to give an owner a value of
 * it. The definition can be tied to a measure entity. A value can be a single number, a min–max
 * range, a number with lower and upper tolerances, or a number within a range, and the most
 * general overloads pick the shape through DoublePropertyMode. A caller can build an
 * IDoublePropertyValueData first and assign that, or assign straight from raw numbers. The
 * overloads that take an IWideOperation return nothing, while the others return the assigned
 * value.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Api;

public interface IDoublePropertyDefinition
    : IPropertyDefinition, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier
{
    IMeasureEntity? MeasureEntity { get; set; }

    /// <summary>
    /// The four overloads below are marked obsolete. The named Create…Data methods at the end of
    /// the interface build the same four shapes.
    /// </summary>
    [Obsolete("Became obsolete in version 23")]
    IDoublePropertyValueData CreateDoublePropertyValueData(double value, IMeasureUnit? measureUnit = null);

    [Obsolete("Became obsolete in version 23")]
    IDoublePropertyValueData CreateDoublePropertyValueData(double minValue, double maxValue, IMeasureUnit? measureUnit = null);

    [Obsolete("Became obsolete in version 23")]
    IDoublePropertyValueData CreateDoublePropertyValueData(double value, double lowerTolerance, double upperTolerance, IMeasureUnit? measureUnit = null);

    [Obsolete("Became obsolete in version 23")]
    IDoublePropertyValueData CreateDoublePropertyValueData(DoublePropertyMode mode, double value, double minValue, double maxValue, IMeasureUnit? measureUnit = null);

    /// <summary>
    /// Changing the measure entity returns an asynchronous operation rather than completing in the
    /// call. The unit argument is nullable.
    /// </summary>
    IAsyncOperation ChangeMeasureEntityAsync(IMeasureEntity measureEntity, IMeasureUnit? measureUnit);
    /// <summary>
    /// The contract is nullable, so a value can be assigned without one. Every raw-number overload
    /// defaults measureUnit to null, while the data overload takes its unit from the data.
    /// </summary>
    IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract? contract, double value, IMeasureUnit? measureUnit = null);
    void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, double value, IMeasureUnit? measureUnit = null);
    IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract? contract, double minValue, double maxValue, IMeasureUnit? measureUnit = null);
    void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, double minValue, double maxValue, IMeasureUnit? measureUnit = null);
    IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract? contract, double value, double lowerTolerance, double upperTolerance, IMeasureUnit? measureUnit = null);
    IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract? contract, DoublePropertyMode mode, double value, double minValue, double maxValue, IMeasureUnit? measureUnit = null);
    void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, double value, double lowerTolerance, double upperTolerance, IMeasureUnit? measureUnit = null);
    void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, DoublePropertyMode mode, double value, double minValue, double maxValue, IMeasureUnit? measureUnit = null);
    IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract? contract, IDoublePropertyValueData data);
    /// <summary>
    /// Each of these four builders matches one value shape: simple, range, tolerance, and number in
    /// range. Their results can be passed to the data-taking AssignDoublePropertyValue.
    /// </summary>
    IDoublePropertyValueData CreateDoublePropertyValueSimpleData(double value, IMeasureUnit? measureUnit = null);
    IDoublePropertyValueData CreateDoublePropertyValueRangeData(double minValue, double maxValue, IMeasureUnit? measureUnit = null);
    IDoublePropertyValueData CreateDoublePropertyValueToleranceData(double value, double lowerTolerance, double upperTolerance, IMeasureUnit? measureUnit = null);
    IDoublePropertyValueData CreateDoublePropertyValueNumberInRangeData(double value, double minValue, double maxValue, IMeasureUnit? measureUnit = null);
}
