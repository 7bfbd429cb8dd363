/*
 * Classifiable viewpoint that carries a string Id and an owner group reference, both set to empty
 * values at construction.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification
{
  public class Viewpoint : ClassifiableObject, IViewpoint
  {
    /// <inheritdoc/>
    public string Id { get; set; } = string.Empty;

    /// <inheritdoc/>
    public IIdentifiableObject OwnerGroup { get; set; } = new IdentifiableObject();

    /// <summary>
    /// Marked obsolete, so using it raises a compiler warning.
    /// </summary>
    [Obsolete]
    public static IViewpoint DefaultObject
    {
      // Every access builds a new Viewpoint, so callers never share one instance.
      get { return new Viewpoint(); }
    }
  }
}
