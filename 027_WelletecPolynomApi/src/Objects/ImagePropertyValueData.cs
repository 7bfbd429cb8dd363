/*
 * Image value held as raw bytes. The base class supplies equality, hashing and ordering, and a
 * null array counts as null.
 */
namespace Welletec.Polynom.Api.Objects;

internal class ImagePropertyValueData : RawPropertyValueData, IImagePropertyValueData
{
    public ImagePropertyValueData(IPropertyDefinition propertyDefinition, byte[] value) :
        base(propertyDefinition, PropertyType.Image, value)
    {
    }

    #region properties

    public override bool IsNull => Value == null;

    #endregion
}
