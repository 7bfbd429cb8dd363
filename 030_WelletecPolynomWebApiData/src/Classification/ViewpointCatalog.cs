/*
 * Catalog of viewpoints with a string Id, a class id and a referenced object. Create sets id, name
 * and reference and fixes the type to ViewpointCatalog.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification;

public class ViewpointCatalog : ClassifiableCatalog, ILocateableObject
{
    public string Id { get; set; } = string.Empty;

    public IdentifiableObject Reference { get; set; }

    public string ClassId { get; set; }

    /// <summary>
    /// Leaves Id empty and ClassId null.
    /// </summary>
    public static ViewpointCatalog Create(int objectId, IdentifiableObject reference, string name)
    {
        return new ViewpointCatalog
        {
            ObjectId = objectId,
            TypeId = IdentifiableObjectType.ViewpointCatalog,
            Reference = reference,
            Name = name
        };
    }
}
