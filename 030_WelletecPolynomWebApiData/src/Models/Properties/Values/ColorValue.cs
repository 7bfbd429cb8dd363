using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IColorValue"/>
public class ColorValue : IColorValue
{
    /// <inheritdoc cref="IColorValue.R"/>
    public byte R { get; set; }

    /// <inheritdoc cref="IColorValue.G"/>
    public byte G { get; set; }

    /// <inheritdoc cref="IColorValue.B"/>
    public byte B { get; set; }

    /// <inheritdoc cref="IColorValue.A"/>
    public byte A { get; set; }
}
