/*
 * Holds six optical components as immutable doubles and implements the PropertyValueProxy contract
 * for them. Pattern matching compares the components one by one with exact equality and lets
 * option flags drop components from the test. Ordering, equality and byte form come from
 * OpticValueTools. Instance overrides forward to static methods, so the same logic works on any
 * IOpticValue passed as IPropertyValueCommon.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Optic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class OpticalPropertyValueProxy : PropertyValueProxy,
    IOpticValue
  {
    /// <summary>
    /// PropertyValue filled by zeroes
    /// </summary>
    public OpticalPropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(0, 0, 0, 0, 0, 0, commonModelRegistry)
    {
    }

    /// <summary>
    /// The arguments run ambient, diffuse, emission, shininess, specularity, transparency, which is
    /// not the order AsString writes them in.
    /// </summary>
    public OpticalPropertyValueProxy(
      double ambient, double diffuse, double emission, double shininess, double specularity, double transparency,
      ICommonModelRegistry commonModelRegistry,
      ValueHash? hash = null) : base(PropertyDefinitionType.Optical, commonModelRegistry, hash)
    {
      Ambient = ambient;
      Diffuse = diffuse;
      Emission = emission;
      Shininess = shininess;
      Specularity = specularity;
      Transparency = transparency;
    }

    public double Ambient { get; }

    public double Diffuse { get; }

    public double Transparency { get; }

    public double Specularity { get; }

    public double Shininess { get; }

    public double Emission { get; }

    /// <summary>
    /// The output order is Ambient, Diffuse, Transparency, Specularity, Shininess, Emission, joined
    /// by commas, and the numbers use the current culture's formatting.
    /// </summary>
    public override string AsString()
    {
      return string.Format("{0},{1},{2},{3},{4},{5}",
        Ambient,
        Diffuse,
        Transparency,
        Specularity,
        Shininess,
        Emission);
    }

    public static bool Suited(IPropertyValueCommon propValue, int operation, int options,
      IPropertyValueCommon pattern)
    {
      var value = (IOpticValue)propValue;
      var patternValue = (IOpticValue)pattern;

      var op = (OpticalComparisonOperation)operation;
      var comparisonOptions = (OpticalComparisonOptions)options;
      // anyOptions skips the flag tests when no option is set; ignoreAmbient repeats the same
      // check inline. Each ignore flag removes one component from the Equal test below.
      var anyOptions = 0 != comparisonOptions;
      var ignoreAmbient = (0 != comparisonOptions)
                          &&
                          comparisonOptions.HasFlag(OpticalComparisonOptions.IgnoreAmbient);
      var ignoreDiffuse = anyOptions && comparisonOptions.HasFlag(OpticalComparisonOptions.IgnoreDiffuse);
      var ignoreSpecular = anyOptions && comparisonOptions.HasFlag(OpticalComparisonOptions.IgnoreSpecular);
      var ignoreShininess = anyOptions && comparisonOptions.HasFlag(OpticalComparisonOptions.IgnoreShininess);
      var ignoreTransparency = anyOptions && comparisonOptions.HasFlag(OpticalComparisonOptions.IgnoreTransparency);
      var ignoreEmission = anyOptions && comparisonOptions.HasFlag(OpticalComparisonOptions.IgnoreEmission);
      switch (op)
      {
        case OpticalComparisonOperation.None:
          return false;
        // This is exact double equality per component, so a computed 0.1+0.2 does not match 0.3.
        // Example: if value and pattern differ only in Shininess (10 against 20), the result is
        // true with IgnoreShininess set and false without it.
        case OpticalComparisonOperation.Equal:
          return
            (ignoreAmbient || value.Ambient == patternValue.Ambient)
            &&
            (ignoreDiffuse || value.Diffuse == patternValue.Diffuse)
            &&
            (ignoreSpecular || value.Specularity == patternValue.Specularity)
            &&
            (ignoreShininess || value.Shininess == patternValue.Shininess)
            &&
            (ignoreTransparency || value.Transparency == patternValue.Transparency)
            &&
            (ignoreEmission || value.Emission == patternValue.Emission);
        case OpticalComparisonOperation.NotEqual:
          // NotEqual is the negation of Equal under the same options, so ignored components can
          // never make two values unequal.
          return !Suited(propValue, (int)OpticalComparisonOperation.Equal, options, pattern);
        case OpticalComparisonOperation.NullValue:
          return false;
        case OpticalComparisonOperation.AnyValue:
          return true;
        default:
          throw new System.ArgumentOutOfRangeException();
      }
    }

    public override bool Suited(
      int operation, int options,
      IPropertyValueCommon pattern)
    {
      return Suited(this, operation, options, pattern);
    }

    /// <summary>
    /// A null other returns 1; a non-null other that is not IOpticValue makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
    {
      var other = (IOpticValue)otherValue;
      if (null == other)
      {
        return 1;
      }

      return OpticValueTools.Compare((IOpticValue)propValue, other);
    }

    #region PropertyValue member overrides

    public override int CompareTo(IPropertyValueCommon otherValue)
    {
      return CompareTo(this, otherValue);
    }

    public override bool Equal(IPropertyValueCommon otherValue)
    {
      // A value of another kind gives false instead of throwing.
      var other = otherValue as IOpticValue;
      return (null != other) && OpticValueTools.Equal(this, other);
    }

    public override byte[] ToBytes()
    {
      return OpticValueTools.GetBytes(this);
    }

    #endregion
  }
}
