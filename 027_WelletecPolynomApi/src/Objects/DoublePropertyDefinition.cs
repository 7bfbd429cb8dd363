/*
 * Defines a numeric property with an optional measure entity and with values in simple, range,
 * tolerance or number-in-range form. Some Create overloads ask ProxyClient for value data, and the
 * Create…Data helpers build DoublePropertyValueData locally. Each Assign overload either passes
 * local data to AssignPropertyValue or, when given a non-null wide operation, converts the value
 * to ApiPropValueData through the …ToData helpers and hands it to AssignPropertyValueWide.
 * SetValue and GetValue first let the base class handle an index, then handle the MeasureEntity
 * slot. The serialize and deserialize overrides convert between IDoubleValue kinds and these
 * forms.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Double;
using System;

namespace Welletec.Polynom.Api.Objects;

internal class DoublePropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
    : PropertyDefinition(apiObjectMeta, objectId), IDoublePropertyDefinition
{
    #region Fields

    /// <summary>
    /// Backing field for MeasureEntity, read and written through RequestData and SendData by ref,
    /// and also set directly by SetValue.
    /// </summary>
    private IMeasureEntity _measureEntity;

    #endregion

    #region Properties

    /// <summary>
    /// Группа единиц измерения.
    /// </summary>
    public IMeasureEntity MeasureEntity
    {
        get => RequestData(Meta.DoublePropertyDefinition.MeasureEntity, ref _measureEntity);
        set => SendData(Meta.DoublePropertyDefinition.MeasureEntity, ref _measureEntity, value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// These four overloads go through ProxyClient. The Create…Data helpers further down build the
    /// same shapes locally with no call.
    /// </summary>
    public IDoublePropertyValueData CreateDoublePropertyValueData(double value, IMeasureUnit measureUnit = null)
        => ProxyClient.Execute<IDoublePropertyValueData, IDoublePropertyDefinition>(this, 
            Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByValueAndMeasureUnit, [value, measureUnit]);

    public IDoublePropertyValueData CreateDoublePropertyValueData(double minValue, double maxValue, IMeasureUnit measureUnit = null)
        => ProxyClient.Execute<IDoublePropertyValueData, IDoublePropertyDefinition>(this,
            Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByMinValueAndMaxValueAndMeasureUnit, [minValue, maxValue, measureUnit]);

    public IDoublePropertyValueData CreateDoublePropertyValueData(double value, double lowerTolerance, double upperTolerance, 
        IMeasureUnit measureUnit = null) =>
        ProxyClient.Execute<IDoublePropertyValueData, IDoublePropertyDefinition>(this,
            Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit,
            [value, lowerTolerance, upperTolerance, measureUnit]);

    /// <summary>
    /// The mode is sent as a byte.
    /// </summary>
    public IDoublePropertyValueData CreateDoublePropertyValueData(DoublePropertyMode mode, double value, double minValue, double maxValue, 
        IMeasureUnit measureUnit = null)
        => ProxyClient.Execute<IDoublePropertyValueData, IDoublePropertyDefinition>(this,
            Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByModeAndValueAndMinValueAndMaxValueAndMeasureUnit, [(byte)mode, value, minValue, maxValue, measureUnit]);

    public IAsyncOperation ChangeMeasureEntityAsync(IMeasureEntity measureEntity, IMeasureUnit measureUnit)
        => ProxyClient.Execute<IAsyncOperation, IDoublePropertyDefinition>(this, Meta.DoublePropertyDefinition.ChangeMeasureEntityAsyncByMeasureEntityAndMeasureUnit, [measureEntity, measureUnit]);

    /// <summary>
    /// Builds simple data locally, assigns it, and casts the result to IDoublePropertyValue.
    /// </summary>
    public IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract contract, double value, 
        IMeasureUnit measureUnit = null)
        => (IDoublePropertyValue)AssignPropertyValue(owner, contract, CreateDoublePropertyValueSimpleData(value, measureUnit));

    public void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, double value, 
        IMeasureUnit measureUnit = null)
    {
        // A null wide operation falls back to the immediate overload that returns a value.
        // Otherwise the value is serialized and passed on, and nothing is returned.
        if (wideOperation == null)
        {
            AssignDoublePropertyValue(owner, contract, value, measureUnit);
        }
        else
        {
            AssignPropertyValueWide(wideOperation, this, owner, contract, SimpleToData(value, measureUnit));
        }
    }

    public IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract contract, double minValue, double maxValue, 
        IMeasureUnit measureUnit = null)
        => (IDoublePropertyValue)AssignPropertyValue(owner, contract, CreateDoublePropertyValueRangeData(minValue, maxValue, measureUnit));

    public void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, 
        double minValue, double maxValue, IMeasureUnit measureUnit = null)
    {
        if (wideOperation == null)
        {
            AssignDoublePropertyValue(owner, contract, minValue, maxValue, measureUnit);
        }
        else
        {
            AssignPropertyValueWide(wideOperation, this, owner, contract, RangeToData(minValue, maxValue, measureUnit));
        }
    }

    public IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract contract, double value, double lowerTolerance, 
        double upperTolerance, IMeasureUnit measureUnit = null) 
        => (IDoublePropertyValue)AssignPropertyValue(owner, contract, CreateDoublePropertyValueToleranceData(value, lowerTolerance, 
            upperTolerance, measureUnit));

    /// <summary>
    /// The Tolerance mode reuses minValue and maxValue as the lower and upper tolerance. For
    /// example, mode Tolerance with value 10, min 0.1 and max 0.2 gives tolerances 0.1 and 0.2.
    /// Simple, Step and unknown modes ignore both bounds.
    /// </summary>
    public IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract contract, DoublePropertyMode mode, 
        double value, double minValue, double maxValue, IMeasureUnit measureUnit = null) 
        => (IDoublePropertyValue)AssignPropertyValue(owner, contract, mode switch
        {
            DoublePropertyMode.NumberInRange => CreateDoublePropertyValueNumberInRangeData(value, minValue, maxValue, measureUnit),
            DoublePropertyMode.Range => CreateDoublePropertyValueRangeData(minValue, maxValue, measureUnit),
            DoublePropertyMode.Tolerance => CreateDoublePropertyValueToleranceData(value, minValue, maxValue, measureUnit),
            _ => CreateDoublePropertyValueSimpleData(value, measureUnit)
        });

    public void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, double value, 
        double lowerTolerance, double upperTolerance, IMeasureUnit measureUnit = null)
    {
        if (wideOperation == null)
        {
            AssignDoublePropertyValue(owner, contract, value, lowerTolerance, upperTolerance, measureUnit);
        }
        else
        {
            AssignPropertyValueWide(wideOperation, this, owner, contract, ToleranceToData(value, lowerTolerance, upperTolerance, measureUnit));
        }
    }

    public void AssignDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, DoublePropertyMode mode, 
        double value, double minValue, double maxValue, IMeasureUnit measureUnit = null)
    {
        if (wideOperation == null)
        {
            AssignDoublePropertyValue(owner, contract, mode, value, minValue, maxValue, measureUnit);
        }
        else
        {
            // Mirrors the switch in the immediate overload but produces ApiPropValueData, so the
            // two switches must be changed together when a mode is added.
            switch (mode)
            {
                case DoublePropertyMode.NumberInRange:
                    AssignPropertyValueWide(wideOperation, this, owner, contract, NumberInRangeToData(value, minValue, maxValue, measureUnit));
                    break;
                case DoublePropertyMode.Range:
                    AssignPropertyValueWide(wideOperation, this, owner, contract, RangeToData(minValue, maxValue, measureUnit));
                    break;
                case DoublePropertyMode.Tolerance:
                    AssignPropertyValueWide(wideOperation, this, owner, contract, ToleranceToData(value, minValue, maxValue, measureUnit));
                    break;
                case DoublePropertyMode.Simple:
                case DoublePropertyMode.Step:
                default:
                    AssignPropertyValueWide(wideOperation, this, owner, contract, SimpleToData(value, measureUnit));
                    break;
            }
        }
    }

    /// <summary>
    /// Assigns caller-built data as is, with no conversion.
    /// </summary>
    public IDoublePropertyValue AssignDoublePropertyValue(IPropertyValueOwner owner, IContract contract, IDoublePropertyValueData data)
        => (IDoublePropertyValue)AssignPropertyValue(owner, contract, data);

    #endregion

    /// <summary>
    /// Local constructors with no ProxyClient call. The constructor overload that is chosen sets
    /// the value kind.
    /// </summary>
    public IDoublePropertyValueData CreateDoublePropertyValueSimpleData(double value, IMeasureUnit measureUnit = null)
        => new DoublePropertyValueData(this, value, measureUnit);

    public IDoublePropertyValueData CreateDoublePropertyValueRangeData(double minValue, double maxValue, IMeasureUnit measureUnit = null)
        => new DoublePropertyValueData(this, minValue, maxValue, measureUnit);

    public IDoublePropertyValueData CreateDoublePropertyValueToleranceData(double value, double lowerTolerance, double upperTolerance, 
        IMeasureUnit measureUnit = null) => new DoublePropertyValueData(this, value, lowerTolerance, upperTolerance, measureUnit);

    public IDoublePropertyValueData CreateDoublePropertyValueNumberInRangeData(double value, double minValue, double maxValue, IMeasureUnit measureUnit = null)
        => new DoublePropertyValueData(this, DoublePropertyMode.NumberInRange, value, minValue, maxValue, measureUnit);

    #region Internal

    /// <summary>
    /// The base class gets the first chance at the index. A false result means that neither the
    /// base class nor this class recognized it.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.DoublePropertyDefinition.MeasureEntity.Match(index))
        {
            _measureEntity = (IMeasureEntity)value;
            return true;
        }

        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.DoublePropertyDefinition.MeasureEntity.Match(index))
        {
            // Returns the field through GetStrongApiEntity rather than the raw reference.
            value = GetStrongApiEntity(_measureEntity);
            return true;
        }

        return false;
    }

    /// <summary>
    /// A null input returns null. The value must implement IDoubleValue or the cast throws. The
    /// measure unit is used only when the value is also IDoublePropertyValueData, otherwise null.
    /// Any other Kind throws ArgumentOutOfRangeException.
    /// </summary>
    public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
    {
        if (propertyValue == null)
        {
            return null;
        }

        IDoubleValue doubleValue = (IDoubleValue)propertyValue;
        IDoublePropertyValueData data = propertyValue as IDoublePropertyValueData;
        switch (doubleValue.Kind)
        {
            case DoubleValueKind.Simple:
                return SimpleToData(doubleValue.Value, data?.MeasureUnit);
            case DoubleValueKind.Range:
                return RangeToData(doubleValue.MinValue, doubleValue.MaxValue, data?.MeasureUnit);
            case DoubleValueKind.Tolerance:
                return ToleranceToData(doubleValue.Value, doubleValue.LowerTolerance, doubleValue.UpperTolerance, data?.MeasureUnit);
            case DoubleValueKind.NumberInRange:
                return NumberInRangeToData(doubleValue.Value, doubleValue.MinValue, doubleValue.MaxValue, data?.MeasureUnit);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public ApiPropValueData SimpleToData(double value, IMeasureUnit measureUnit)
        => DoubleToData(new DoublePropertyValueData(this, value, measureUnit));

    public ApiPropValueData RangeToData(double minValue, double maxValue, IMeasureUnit measureUnit)
        => DoubleToData(new DoublePropertyValueData(this, minValue, maxValue, measureUnit));

    public ApiPropValueData ToleranceToData(double value, double lowerTolerance, double upperTolerance, IMeasureUnit measureUnit)
        => DoubleToData(new DoublePropertyValueData(this, value, lowerTolerance, upperTolerance, measureUnit));

    public ApiPropValueData NumberInRangeToData(double value, double minValue, double maxValue, IMeasureUnit measureUnit)
        => DoubleToData(new DoublePropertyValueData(this, DoublePropertyMode.NumberInRange, value, minValue, maxValue, measureUnit));

    /// <summary>
    /// Every double value is wrapped with ValueHash.EmptyHash and carries DoubleValueData as its
    /// payload.
    /// </summary>
    public static ApiPropValueData DoubleToData(DoublePropertyValueData doublePropertyValueData)
        => new ApiPropValueData(PropertyType.Double, ValueHash.EmptyHash, doublePropertyValueData.DoubleValueData);

    public override IPropertyValueData GetDefaultPropertyValueData()
    {
        // A simple value of 0 in the measure entity's basic unit, or with no unit when
        // MeasureEntity is null. Reading MeasureEntity goes through RequestData.
        return new DoublePropertyValueData(this, 0, MeasureEntity?.BasicUnit);
    }

    public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
    {
        // Throws on any input that is not an IDoubleValue.
        var doubleValue = (IDoubleValue)propertyValue;
        // The cast via byte relies on DoubleValueKind and DoublePropertyMode sharing numeric
        // values. For example, Kind Range must map to mode Range. This overload makes a server
        // call and passes no measure unit. For Tolerance, LowerTolerance and UpperTolerance are
        // passed in place of MinValue and MaxValue.
        var isTolerance = doubleValue.Kind == DoubleValueKind.Tolerance;
        return CreateDoublePropertyValueData((DoublePropertyMode)(byte)doubleValue.Kind, doubleValue.Value, 
            isTolerance ? doubleValue.LowerTolerance : doubleValue.MinValue,
            isTolerance ? doubleValue.UpperTolerance : doubleValue.MaxValue);
    }

    #endregion
}
