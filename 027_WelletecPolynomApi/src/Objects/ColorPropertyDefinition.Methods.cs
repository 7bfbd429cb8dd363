/*
 * Converts System.Drawing.Color values to and from property value data for a color property
 * definition. Direct assignments wrap the color in ColorPropertyValueData and pass it to the
 * inherited AssignPropertyValue. With a wide operation, serialized ApiPropValueData goes to
 * AssignPropertyValueWide instead. Serialized data always carries PropertyType.Color and
 * ValueHash.EmptyHash.
 */
using System.Drawing;

namespace Welletec.Polynom.Api.Objects
{
  using Welletec.Polynom.Common.Values;
  using Welletec.Polynom.Common.Values.Color;
  using Welletec.Polynom.Api.DataContract.Objects;
  using Welletec.Polynom.Api.Metadata.Metas;

  internal class ColorPropertyDefinition : PropertyDefinition, IColorPropertyDefinition
  {
    public ColorPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
      : base(apiObjectMeta, objectId)
    {
    }

    public IColorPropertyValue AssignColorPropertyValue(IPropertyValueOwner owner, IContract contract, Color value)
    {
      return (IColorPropertyValue)AssignPropertyValue(owner, contract, CreateColorPropertyValueData(value));
    }

    public void AssignColorPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, Color value)
    {
      // A null wideOperation falls back to the direct overload, and the value it returns is
      // dropped because this overload returns void.
      if (wideOperation == null)
      {
        AssignColorPropertyValue(owner, contract, value);
      }
      else
      {
        // The wide path sends the serialized form from ColorToData, not the
        // IColorPropertyValueData object.
        AssignPropertyValueWide(wideOperation, this, owner, contract, ColorToData(value));
      }
    }

    public IColorPropertyValue AssignColorPropertyValue(IPropertyValueOwner owner, IContract contract, IColorPropertyValueData data)
    {
      return (IColorPropertyValue)AssignPropertyValue(owner, contract, data);
    }

    public IColorPropertyValueData CreateColorPropertyValueData(Color value)
    {
      return new ColorPropertyValueData(this, value);
    }

    public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
    {
      // Null input gives null; any other value is cast to IColorValue, so a value of another kind
      // throws InvalidCastException.
      if (propertyValue == null) return null;
      return ColorToData(((IColorValue)propertyValue).Color);
    }

    public ApiPropValueData ColorToData(Color value)
    {
      return ColorToData(this.CreateColorPropertyValueData(value));
    }

    public static ApiPropValueData ColorToData(IColorPropertyValueData colorPropertyValueData)
    {
      return new ApiPropValueData(PropertyType.Color, ValueHash.EmptyHash, colorPropertyValueData.Color);
    }

    public override IPropertyValueData GetDefaultPropertyValueData()
    {
      // A new default value is black.
      return new ColorPropertyValueData(this, Color.Black);
    }

    public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
    {
      // Unboxing to Color throws if the object is anything other than a boxed Color.
      return CreateColorPropertyValueData((Color)propertyValue);
    }
  }
}
