/*
 * Holds an image value as bytes in Body, next to the string Value inherited from the raw base.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IImagePropertyValue" />
public class ImagePropertyValue : RawPropertyValue, IImagePropertyValue
{
  /// <inheritdoc />
  public ImagePropertyValue()
  {
    // The raw base leaves Type at its default, so the kind is set here.
    Type = PropertyType.Image;
  }

  /// <inheritdoc />
  public byte[]? Body { get; set; }
}
