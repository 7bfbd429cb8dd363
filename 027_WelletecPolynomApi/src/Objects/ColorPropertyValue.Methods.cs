/*
 * Holds the color of a color property value object. It reads the color through RequestData and
 * takes pushed values through SetValue. Equality uses ColorPropertyValueData.EqualData, while byte
 * conversion and ordering use ColorValueTools.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Common.Values.Color;
using System;
using System.Drawing;

namespace Welletec.Polynom.Api.Objects
{
  using Welletec.Polynom.Api.Metadata.Meta;
  using Welletec.Polynom.Api.Metadata.Metas;

  internal class ColorPropertyValue : PropertyValue, IColorPropertyValue, IEquatable<ColorPropertyValue>
  {
    private System.Drawing.Color _color;

    public ColorPropertyValue(ApiObjectMeta apiObjectMeta, int objectId)
      : base(apiObjectMeta, objectId)
    {
    }

    public System.Drawing.Color Color
    {
      get { return RequestData<System.Drawing.Color>(Meta.ColorPropertyValue.Color, ref _color); }
    }

    public override IPropertyValueData ToValueData()
    {
      // Reads the Color property rather than _color, so the value passes through RequestData.
      return new ColorPropertyValueData(Definition, Color);
    }

    protected override bool SetValue(byte index, object value)
    {
      if (base.SetValue(index, value))
        return true;
      if (Meta.ColorPropertyValue.Color.Match(index))
      {
        _color = (System.Drawing.Color)value;
        return true;
      }
      return false;
    }

    public override byte[] ToBytes()
    {
      return ColorValueTools.GetBytes(this);
    }

    public bool Equals(ColorPropertyValue other)
    {
      // A null other gives false before EqualData is called.
      return other != null && ColorPropertyValueData.EqualData(this, other);
    }

    protected override bool InnerEquals(IPropertyValueData other)
    {
      // An other that is not color data becomes null through the as cast, and EqualData decides
      // the result.
      return ColorPropertyValueData.EqualData(this, other as IColorPropertyValueData);
    }

    protected override int InnerCompare(object other)
    {
      // The hard cast throws InvalidCastException for a non-null object that is not IColorValue.
      return ColorValueTools.Compare(this, (IColorValue)other);
    }
  }
}
