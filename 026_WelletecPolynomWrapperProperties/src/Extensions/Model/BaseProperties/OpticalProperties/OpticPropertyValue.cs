/*
 * A property value whose six optical channels, Ambient through Transparency, read and write
 * straight through to an IOpticPropertyValueData store. Matching and ordering are delegated to
 * static helpers on OpticalPropertyValueProxy. Equality and byte serialisation use
 * OpticValueTools, treating this object as an IOpticValue. Member-change notifications coming from
 * the data are passed on as PropertyChanged events under the same names.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Optic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties;
/// <summary>
/// Value for optics property.
/// </summary>
public class OpticPropertyValue : PropertyValue, IOpticPropertyValue
{
  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="data">Data storage.</param>
  /// <param name="registry">Model registry.</param>
  /// <param name="subscriptionsManager">Subscriptions functionality.</param>
  /// <exception cref="ArgumentNullException">data or registry is null.</exception>
  public OpticPropertyValue(IOpticPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) 
    : base(data, registry, subscriptionsManager) { }

  /// <summary>
  /// Narrows the base data to the optic data interface passed to the constructor.
  /// </summary>
  public new IOpticPropertyValueData Data => (IOpticPropertyValueData)base.Data;

  /// <inheritdoc/>
  public double Ambient { get => Data.Ambient; set => Data.Ambient = value; }

  /// <inheritdoc/>
  public double Diffuse { get => Data.Diffuse; set => Data.Diffuse = value; }

  /// <inheritdoc/>
  public double Emission { get => Data.Emission; set => Data.Emission = value; }

  /// <inheritdoc/>
  public double Shininess { get => Data.Shininess; set => Data.Shininess = value; }

  /// <inheritdoc/>
  public double Specularity { get => Data.Specularity; set => Data.Specularity = value; }

  /// <inheritdoc/>
  public double Transparency { get => Data.Transparency; set => Data.Transparency = value; }

  /// <inheritdoc />
  public override PropertyDefinitionType GetPropertyValueType()
  {
    // This tag is the Optical kind that the optic definition also uses to look up its metadata.
    return PropertyDefinitionType.Optical;
  }

  /// <inheritdoc />
  public override PropertyValueProxy ToProxy()
  {
    // The arguments are positional and all of type double, so their order must match the proxy
    // constructor's parameters; a swap would silently exchange channels.
    return new OpticalPropertyValueProxy(
      Ambient,
      Diffuse,
      Emission,
      Shininess,
      Specularity,
      Transparency,
      Registry.CommonModelRegistry
    );
  }

  /// <inheritdoc />
  public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
  {
    // Passes this value as the first operand, so the helper compares it against pattern.
    return OpticalPropertyValueProxy.Suited(this, operation, options, pattern);
  }

  /// <inheritdoc />
  public override int CompareTo(IPropertyValueCommon otherValue)
  {
    return OpticalPropertyValueProxy.CompareTo(this, otherValue);
  }

  /// <inheritdoc />
  public override bool Equal(IPropertyValueCommon otherValue)
  {
    // The type test is false for null and for any value that is not an IOpticValue, so those cases
    // return false without calling OpticValueTools.
    return otherValue is IOpticValue otherOpticValue && OpticValueTools.Equal(this, otherOpticValue);
  }

  /// <inheritdoc />
  public override byte[] ToBytes()
  {
    // OpticValueTools derives the bytes from the six channel values read through this object.
    return OpticValueTools.GetBytes(this);
  }

  /// <inheritdoc />
  protected override void ProcessMemberChangedEvent(string memberName)
  {
    // The base handling runs first; a name that matches none of the cases below is handled only by
    // the base.
    base.ProcessMemberChangedEvent(memberName);
    // For example, memberName "Shininess" raises PropertyChanged("Shininess"); a data member whose
    // name differs from these property names raises nothing extra.
    switch (memberName)
    {
      case nameof(Ambient):
        OnPropertyChanged(nameof(Ambient));
        break;
      case nameof(Diffuse):
        OnPropertyChanged(nameof(Diffuse));
        break;
      case nameof(Emission):
        OnPropertyChanged(nameof(Emission));
        break;
      case nameof(Shininess):
        OnPropertyChanged(nameof(Shininess));
        break;
      case nameof(Specularity):
        OnPropertyChanged(nameof(Specularity));
        break;
      case nameof(Transparency):
        OnPropertyChanged(nameof(Transparency));
        break;
    }
  }
}
