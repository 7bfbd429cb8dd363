/*
 * Represents a double-valued property as a link to an unmeasured double value object plus an
 * optional measure unit, both held in the data object. Format, value and bounds are read and
 * written through the linked object, and fall back to Simple or 0 when no object is linked. Init
 * finds a matching stored value in the ownership registry, or creates one, then swaps the link.
 * The swap moves the subscription to the new object and raises change notifications only for
 * fields that differ. Member-change events are re-raised as property notifications, and
 * comparison, matching and proxy conversion go through DoublePropertyValueProxy.
 */
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Common.Extensions;
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;

public class DoublePropertyValue : PropertyValue, IDoublePropertyValue
{
  /// <summary>
  /// Kept because the accessors reach into the ownership, measurements and common sub-registries.
  /// </summary>
  private readonly IPropertiesModelRegistry _registry;

  public DoublePropertyValue(IDoublePropertyValueData data, IPropertiesModelRegistry registry,
    ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
  {
    _registry = registry;
    // Subscribing here lets member changes of an already linked value reach this wrapper's
    // ProcessMemberChangedEvent.
    if (UnmeasuredDoublePropertyValue != null)
    {
      SubscribeTo(UnmeasuredDoublePropertyValue);
    }
  }

  public new IDoublePropertyValueData Data => (IDoublePropertyValueData)base.Data;

  /// <inheritdoc cref="IDoublePropertyValue.FormatType" />
  public PropValueDoubleFormat FormatType
  {
    get => UnmeasuredDoublePropertyValue?.FormatType ?? PropValueDoubleFormat.Simple;
    set => UnmeasuredDoublePropertyValue.FormatType = value;
  }

  public IUnmeasuredDoublePropertyValue? UnmeasuredDoublePropertyValue
  {
    // There is no backing field: each read asks the factory to wrap whatever data is currently
    // linked in Data, so the result follows the latest assignment to
    // Data.UnmeasuredDoublePropertyValue.
    get => _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUnmeasuredDoublePropertyValue
      (Data.UnmeasuredDoublePropertyValue);
    private set => UpdateUnmeasuredDoublePropertyValue(value);
  }

  /// <summary>
  /// Takes a snapshot of format, value, min and max before and after relinking (Simple and 0 when
  /// nothing is linked). Only the differing fields are notified: old Value 5 and new Value 5 raise
  /// nothing for Value, while old Max 9 and new Max 10 raise MaxValue.
  /// </summary>
  private void UpdateUnmeasuredDoublePropertyValue(IUnmeasuredDoublePropertyValue? value)
  {
    var oldFormatType = PropValueDoubleFormat.Simple;
    double oldValue = 0, oldMinValue = 0, oldMaxValue = 0;
    if (UnmeasuredDoublePropertyValue != null)
    {
      oldFormatType = UnmeasuredDoublePropertyValue.FormatType;
      oldValue = UnmeasuredDoublePropertyValue.Value;
      oldMinValue = UnmeasuredDoublePropertyValue.MinValue;
      oldMaxValue = UnmeasuredDoublePropertyValue.MaxValue;
      // This must happen before Data is changed, because afterwards the getter already returns the
      // new object and the old one could no longer be unsubscribed.
      UnsubscribeFrom(UnmeasuredDoublePropertyValue);
    }

    // Every read of UnmeasuredDoublePropertyValue after this line reflects the new link, which is
    // why the old snapshot is taken first.
    Data.UnmeasuredDoublePropertyValue = value?.Data;

    var newFormatType = PropValueDoubleFormat.Simple;
    double newValue = 0, newMinValue = 0, newMaxValue = 0;
    if (UnmeasuredDoublePropertyValue != null)
    {
      newFormatType = UnmeasuredDoublePropertyValue.FormatType;
      newValue = UnmeasuredDoublePropertyValue.Value;
      newMinValue = UnmeasuredDoublePropertyValue.MinValue;
      newMaxValue = UnmeasuredDoublePropertyValue.MaxValue;
      SubscribeTo(UnmeasuredDoublePropertyValue);
    }

    if (oldFormatType != newFormatType)
    {
      OnPropertyChanged(nameof(FormatType));
    }

    // The doubles are compared with AreAboutEqual instead of ==.
    if (!oldValue.AreAboutEqual(newValue))
    {
      OnPropertyChanged(nameof(Value));
    }

    if (!oldMinValue.AreAboutEqual(newMinValue))
    {
      OnPropertyChanged(nameof(MinValue));
    }

    if (!oldMaxValue.AreAboutEqual(newMaxValue))
    {
      OnPropertyChanged(nameof(MaxValue));
    }
  }

  public Measurements.Extensions.Model.IMeasureUnit? MeasureUnit
  {
    get => _registry.MeasurementsModelRegistry.ModelObjectsFactory.CreateMeasureUnit(Data.MeasureUnit);
    // Setting null clears the unit stored in Data.
    set => Data.MeasureUnit = value?.Data;
  }

  /// <summary>
  /// For the Tolerance format the tolerances replace min and max as the stored bounds. For example,
  /// Tolerance with min 1, max 9 and tolerances -0.1 and 0.2 looks up or creates the value with
  /// bounds -0.1 and 0.2. If no stored value matches, a new one is created with this property's
  /// StorageType.
  /// </summary>
  public void Init(PropValueDoubleFormat formatType, double value, double minValue, double maxValue,
    double lowerTolerance, double upperTolerance, CoreObjectIdentifier measureUnitId)
  {
    double min = formatType == PropValueDoubleFormat.Tolerance ? lowerTolerance : minValue;
    double max = formatType == PropValueDoubleFormat.Tolerance ? upperTolerance : maxValue;

    if (!_registry.OwnershipPackageRegistry.TryGetUnmeasuredDoublePropertyValue(formatType, value, min, max,
          out var foundData))
    {
      foundData = _registry.OwnershipPackageRegistry.CreateUnmeasuredDoublePropertyValue(StorageType, formatType,
        value, min, max);
    }

    UnmeasuredDoublePropertyValue = foundData;
    // The unit is resolved by identifier from the measurements registry and cast to the measure
    // unit interface.
    MeasureUnit = (Measurements.Extensions.Model.IMeasureUnit)((IModelRegistry)_registry.MeasurementsModelRegistry)
      .GetObject(measureUnitId);
  }

  #region IDoublePropertyValue Members

  /// <inheritdoc cref="IDoublePropertyValue.Value" />
  public double Value
  {
    get => UnmeasuredDoublePropertyValue?.Value ?? 0;
    set => UnmeasuredDoublePropertyValue.Value = value;
  }

  /// <inheritdoc cref="IDoublePropertyValue.MinValue" />
  public double MinValue
  {
    // The result is the GetMinValue extension applied to the linked minimum, or to 0 when nothing
    // is linked.
    get => this.GetMinValue(UnmeasuredDoublePropertyValue?.MinValue ?? 0);
    set => UnmeasuredDoublePropertyValue.MinValue = value;
  }

  /// <inheritdoc cref="IDoublePropertyValue.MaxValue" />
  public double MaxValue
  {
    get => this.GetMaxValue(UnmeasuredDoublePropertyValue?.MaxValue ?? 0);
    set => UnmeasuredDoublePropertyValue.MaxValue = value;
  }

  #endregion

  public override PropertyDefinitionType GetPropertyValueType()
  {
    return PropertyDefinitionType.Double;
  }

  public override PropertyValueProxy ToProxy()
  {
    // Each format uses the proxy constructor that fits it. Simple carries only Value, Range only
    // the bounds, Tolerance everything plus both tolerances, and NumberInRange the value and
    // bounds. Any other format throws.
    switch (FormatType)
    {
      case PropValueDoubleFormat.Simple:
        return new DoublePropertyValueProxy(Value, _registry.CommonModelRegistry);
      case PropValueDoubleFormat.Range:
        return new DoublePropertyValueProxy(MinValue, MaxValue, _registry.CommonModelRegistry);
      case PropValueDoubleFormat.Tolerance:
        return new DoublePropertyValueProxy(PropValueDoubleFormat.Tolerance, Value, MinValue, MaxValue,
          LowerTolerance, UpperTolerance, _registry.CommonModelRegistry);
      case PropValueDoubleFormat.NumberInRange:
        return new DoublePropertyValueProxy(Value, MinValue, MaxValue, _registry.CommonModelRegistry, FormatType);
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
  {
    return DoublePropertyValueProxy.Suited(this, operation, options, pattern);
  }

  public override bool Equal(IPropertyValueCommon otherValue)
  {
    if (otherValue is not IDoubleValue dv)
    {
      return false;
    }

    // Cheap hash comparison first, then the full DoubleValueTools comparison; values that are not
    // IDoubleValue are never equal.
    return Hash == otherValue.Hash && DoubleValueTools.Equal(this, dv);
  }

  #region IDoubleValueCommon Members

  /// <inheritdoc cref="IDoubleValue.Kind" />
  public DoubleValueKind Kind => (DoubleValueKind)FormatType;

  /// <inheritdoc cref="IDoubleValue.LowerTolerance" />
  public double LowerTolerance => this.GetLowerTolerance(UnmeasuredDoublePropertyValue?.MinValue ?? 0);

  /// <inheritdoc cref="IDoubleValue.UpperTolerance" />
  public double UpperTolerance => this.GetUpperTolerance(UnmeasuredDoublePropertyValue?.MaxValue ?? 0);

  /// <summary>
  /// Reports 0 when no measure unit is set.
  /// </summary>
  public int MeasureUnitObjectId => MeasureUnit?.ObjectId ?? 0;

  #endregion

  public override byte[] ToBytes()
  {
    return this.GetBytes();
  }

  /// <summary>
  /// Base handling runs first, then raw member names are mapped to property notifications. A
  /// MeasureUnit change re-notifies every numeric property together with the unit itself.
  /// </summary>
  protected override void ProcessMemberChangedEvent(string memberName)
  {
    base.ProcessMemberChangedEvent(memberName);
    switch (memberName)
    {
      case "FormatType":
        OnPropertyChanged(nameof(FormatType));
        break;
      case "Value":
        OnPropertyChanged(nameof(Value));
        break;
      case "MinValue":
        OnPropertyChanged(nameof(MinValue));
        break;
      case "MaxValue":
        OnPropertyChanged(nameof(MaxValue));
        break;
      case "MeasureUnit":
        OnPropertyChanged(nameof(MeasureUnit));
        OnPropertyChanged(nameof(Value));
        OnPropertyChanged(nameof(MinValue));
        OnPropertyChanged(nameof(MaxValue));
        OnPropertyChanged(nameof(LowerTolerance));
        OnPropertyChanged(nameof(UpperTolerance));
        break;
    }
  }

  public override int CompareTo(IPropertyValueCommon? otherValue)
  {
    return DoublePropertyValueProxy.CompareTo(this, otherValue);
  }

  public int CompareTo(object? obj)
  {
    // Casts obj to IPropertyValueCommon; an object of another type makes the cast throw
    // InvalidCastException.
    return CompareTo((IPropertyValueCommon?)obj);
  }
}
