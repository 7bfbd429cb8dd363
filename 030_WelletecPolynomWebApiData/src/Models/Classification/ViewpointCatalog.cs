/*
 * Classifiable catalog of viewpoints that points to a referenced object; the Create factory sets
 * id, type, reference and name in one step.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification
{
  /// <summary>
  /// Reference is initialized with null!, so instances built without Create hold null there until
  /// it is assigned.
  /// </summary>
  public class ViewpointCatalog : ClassifiableCatalog, IViewpointCatalog
  {
    /// <inheritdoc/>
    public IIdentifiableObject Reference { get; set; } = null!;

    /// <inheritdoc/>
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// TypeId is always set to ViewpointCatalog here, and Id keeps its empty default.
    /// </summary>
    public static IViewpointCatalog Create(int objectId, IIdentifiableObject reference, string name)
    {
      return new ViewpointCatalog
      {
        ObjectId = objectId,
        TypeId = IdentifiableObjectType.ViewpointCatalog,
        Reference = reference,
        Name = name,
      };
    }

    /// <summary>
    /// Obsolete; using it raises a compiler warning.
    /// </summary>
    [Obsolete]
    public static IViewpointCatalog DefaultObject
    {
      // Each access returns a new catalog whose Reference is still null.
      get { return new ViewpointCatalog(); }
    }
  }
}
