/*
 * Filter settings for standard sizes: an optional material, a filter text with its mode, and a
 * condition on assortment instances.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification
{
  /// <summary>
  /// No property has an initializer, so Material and FilterString start null.
  /// </summary>
  public class StandardsizeFilter : IStandardsizeFilter
  {
    /// <inheritdoc/>
    public IIdentifiableObject? Material { get; set; }

    /// <inheritdoc/>
    public string? FilterString { get; set; }

    /// <inheritdoc/>
    public FilterMode FilterMode { get; set; }

    /// <inheritdoc/>
    public Optional<bool> HasAssortmentInstances { get; set; }
  }
}
