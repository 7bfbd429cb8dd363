using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IOpticValue" />
public class OpticValue : IOpticValue
{
  /// <inheritdoc />
  public double Ambient { get; set; }

  /// <inheritdoc />
  public double Diffuse { get; set; }

  /// <inheritdoc />
  public double Emission { get; set; }

  /// <inheritdoc />
  public double Shininess { get; set; }

  /// <inheritdoc />
  public double Specularity { get; set; }

  /// <inheritdoc />
  public double Transparency { get; set; }
}
