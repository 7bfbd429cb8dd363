/*
 * Holds a double value with its format, hash and min/max bounds, with every property reading and
 * writing straight through to the data object. Member-change events from the data first get base
 * handling and are then re-raised as PropertyChanged under the matching property name. Instances
 * are what double property wrappers link to and subscribe on, and a single stored value can be
 * reused through the registry lookup.
 */
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using ICoreObject = Welletec.Polynom.Engine.Core.Interfaces.ICoreObject;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;

public class UnmeasuredDoublePropertyValue : ModelObject, IUnmeasuredDoublePropertyValue
{
  private readonly IPropertiesModelRegistry _registry;

  public UnmeasuredDoublePropertyValue(
    IUnmeasuredDoublePropertyValueData data,
    ISubscriptionsManager subscriptionsManager,
    IPropertiesModelRegistry registry
  ) : base((ICoreObject)data, subscriptionsManager, registry)
  {
    _registry = registry;
  }

  /// <inheritdoc cref="ModelObject.Data" />
  public new IUnmeasuredDoublePropertyValueData Data => (IUnmeasuredDoublePropertyValueData)base.Data;

  public PropValueDoubleFormat FormatType
  {
    get => Data.FormatType;
    set => Data.FormatType = value;
  }

  /// <summary>
  /// Hash is kept in the data like the other fields, but ProcessMemberChangedEvent raises no
  /// notification for it.
  /// </summary>
  public int Hash
  {
    get => Data.Hash;
    set => Data.Hash = value;
  }

  public double Value
  {
    get => Data.Value;
    set => Data.Value = value;
  }

  public double MinValue
  {
    get => Data.MinValue;
    set => Data.MinValue = value;
  }

  public double MaxValue
  {
    get => Data.MaxValue;
    set => Data.MaxValue = value;
  }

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
    }
  }
}
