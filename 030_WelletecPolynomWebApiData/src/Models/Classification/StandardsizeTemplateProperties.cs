/*
 * Identifiable settings for one property of a designation template: whether it is enabled, a text
 * prefix and a unit reference.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification
{
  /// <summary>
  /// Prefix starts empty, and each instance builds its own Unit object from id 1 and the Unit type.
  /// </summary>
  public class StandardsizeTemplateProperties : IdentifiableObject, IStandardsizeTemplateProperties
  {
    /// <inheritdoc/>
    public bool IsEnabled { get; set; }

    /// <inheritdoc/>
    public string Prefix { get; set; } = string.Empty;

    /// <inheritdoc/>
    public IIdentifiableObject Unit { get; set; } = IdentifiableObject.Create(1, IdentifiableObjectType.Unit);
  }
}
